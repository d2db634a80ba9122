/*
 * Builds and runs the heads-up display and popup menus shown while the player is in the shared
 * world. Reset must run first. It creates the menus that stay for the whole session, initialises
 * the HUD regions, fills the widgets from PlayerModel and subscribes to player, inventory and
 * debug-console events; Dispose tears all of that down and removes the subscriptions. Other menus
 * are made when asked for: most are loaded synchronously through TryLoadMenu, which records one
 * AssetLoadProxy per asset id in assetLoadProxyMap, and their Hide or hidden callbacks dispose the
 * menu, destroy it and release that load through TryUnloadProxy. Building action alerts load
 * asynchronously and are tracked in two maps, keyed by follow target and by load proxy. Button
 * handlers mostly forward to DispatchEvent, GlobalEventDispatcher or the world's action state
 * machine, and the hudEnabled and buttonsEnabled flags decide whether show requests take effect.
 */
using System;
using System.Collections.Generic;
using BestHTTP.Futures;
using Core;
using Core.AssetManager;
using Core.Logging;
using Core.Timing;
using Kitty.DebugConsole;
using Kitty.DebugConsole.Managers;
using Kitty.DataModel;
using Kitty.DataModel.Buildings;
using Kitty.GameStates.World;
using Kitty.GameStates.World.Actions;
using Kitty.GameStates.World.Buildings;
using Kitty.GameStates.World.Fishing;
using Kitty.GameStates.World.Placeables;
using Kitty.GameStates.World.UI;
using Kitty.GameStates.World.UI.Sales;
using Kitty.GameStates.World.UI.Settings;
using Kitty.GameStates.WorldViewer.Tooltips;
using Kitty.GameStates.WorldViewer.UI;
using Kitty.Managers;
using Kitty.Social;
using Kitty.Social.Chat;
using Kitty.Timing;
using Kitty.UI;
using Kitty.UI.State;
using Kitty.UI.Tooltips;
using Kitty.UI.Transitions;
using Kitty.UI.Utils;
using Kitty.UI.WorldHUD;
using Kitty.Utils;
using TMPro;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The UI that is used while in the shared world.
	/// </summary>
	public class WorldUI : WorldViewerUI
	{
		/// <summary>
		/// Debug flag for editing terrain within the game itself instead of in the tool.
		/// </summary>
		public const string DEBUG_TERRAIN_EDITING_ENABLED = "terrain-editing-enabled";
		
		/// <summary>
		/// Event names raised through DispatchEvent. The modal pair marks the period when the city
		/// name menu is open, and ON_VISIT_WORLD_EVENT carries the world and user to visit.
		/// </summary>
		public const string ON_SHOW_QUEST_MENU = "OnShowQuestMenu";
		public const string ON_HIDE_QUEST_MENU = "OnHideQuestMenu";
		public const string ON_PLACEABLE_SHOP_OPENED = "OnPlaceableShopOpened";
		public const string ON_PLACEABLE_SHOP_CLOSED = "OnPlaceableShopClosed";
		public const string ON_SHOW_FIRE_AND_FORGET_POPUP = "OnShowFireAndForgetPopup";
		public const string ON_VISIT_WORLD_EVENT = "OnVisitWorld";
		/// <summary>
		/// States given to shopButtonUIStateController by UpdatePlaceableShopBadge: Normal when the
		/// badging total is zero or less, NewItems otherwise.
		/// </summary>
		public const string STATE_SHOP_BUTTON_NORMAL = "Normal";
		public const string STATE_SHOP_BUTTON_NEWITEMS = "NewItems";
		public const string ON_SHOW_MODAL_UI = "OnShowModalUI";
		public const string ON_HIDE_MODAL_UI = "OnHideModalUI";
		
		/// <summary>
		/// Inspector references. Reset calls Init on most of these without checking for null, so
		/// they must be assigned on the prefab.
		/// </summary>
		[Header("UI Variables")]
		[SerializeField] private LevelProgressWidget levelProgressWidget;
		[SerializeField] private Transform questLogViewContainer;
		[Tooltip("Panel containing the soft and hard currency game objects")]
		[SerializeField] private UIPanel foregroundPanel;
		/// <summary>
		/// Cleared by UpdateClientInfoString each time the client identity changes.
		/// </summary>
		[SerializeField] private TextMeshPro buildNumberLabel;
		/// <summary>
		/// Set from the localized "soft-currency-max" string with {CURRENCY} replaced by
		/// PlayerModel.CoinCapacity, in Reset and again in OnMaxSoftCurrencyChanged.
		/// </summary>
		[SerializeField] private TextMeshPro softCurrencyCapLabel;
		/// <summary>
		/// Holds the shop button's visual state, and shopButtonBadgeLabel shows the badging total.
		/// UpdatePlaceableShopBadge sets both.
		/// </summary>
		[SerializeField] private UIStateController shopButtonUIStateController;
		[SerializeField] private TextMeshPro shopButtonBadgeLabel;
		[Tooltip("Manager for invalid action popups")]
		[SerializeField] private InvalidActionManager invalidActionManager;
		/// <summary>
		/// Initialised in Reset and disposed in Dispose; neither call checks for null.
		/// </summary>
		[SerializeField] private TerrainDrawer terrainDrawer;

		/// <summary>
		/// HideButtons, ShowButtons, HideHud and ShowHud show and hide these regions. Dispose
		/// disposes each one and clears its field.
		/// </summary>
		[Header("HUD Regions")]
		[SerializeField] private BasicHudRegion levelProgressRegion;
		[SerializeField] private BasicHudRegion currencyStorageRegion;
		[SerializeField] private BasicHudRegion settingsRegion;
		[SerializeField] private BasicHudRegion shopRegion;
		[SerializeField] private SocialHudRegion socialRegion;
		[SerializeField] private QuestLogRegion questLogRegion;
		[SerializeField] private BasicHudRegion addHCRegion;
		[SerializeField] private BasicHudRegion rewardedVideoRegion;
		[SerializeField] private SalesHudRegion salesHudRegion;
		
		/// <summary>
		/// Made on the first ShowPlaceableShop and then reused through Unhide. Closing or hiding
		/// keeps it, and only Dispose releases it.
		/// </summary>
		private PlaceableShop placeableShop;
		
		//info button
		private GameObject placeableInfoButtonGO;
		
		/// <summary>
		/// Disposed and emptied by CleanupTooltips at the start of Dispose.
		/// </summary>
		private List<TooltipReceiver> tooltipReceivers = new List<TooltipReceiver>();
		
		/// <summary>
		/// When false, ShowHud, ShowQuestLog and ShowButtons return at once. Only the HudEnabled
		/// setter changes it.
		/// </summary>
		private bool hudEnabled = true;
		/// <summary>
		/// Latched false by HideButtons(true) and set back to true only by ShowButtons(true). While
		/// it is false, plain ShowButtons() and ShowHud() leave the buttons hidden.
		/// </summary>
		private bool buttonsEnabled = true;

		/// <summary>
		/// OnUpdate compares this with ServerIdentityManager.ClientIdentity every frame. Reset
		/// empties it, so the next identity that differs causes one label refresh.
		/// </summary>
		private string lastKnownClientId = string.Empty;
		
		/// <summary>
		/// These menus and widgets up to fishingShopMenu are built in Reset or on their first Show
		/// and kept by reference here, so Hide methods and Dispose can find them.
		/// </summary>
		private InstantCompleteTimerWidget instantCompleteTimerWidget;
		
		private ProductionBuildingMenu productionBuildingMenu;

		private AnimalProductionBuildingMenu animalProductionBuildingMenu;

		private DebrisBuildingMenu debrisBuildingMenu;
		
		/// <summary>
		/// Made on the first ShowBuildingSwipeMenu and kept afterwards. It is instantiated without
		/// TryLoadMenu, so it has no entry in assetLoadProxyMap.
		/// </summary>
		private BuildingSwipeMenu buildingSwipeMenu;

		private TownHallBuildingMenu townHallBuildingMenu;

		private StorageBuildingMenu storageBuildingMenu;
		
		/// <summary>
		/// Replaced on each ShowTimedOrdersWorldMenu and cleared by OnTimedOrdersWorldMenuHidden
		/// when the menu reports it has hidden.
		/// </summary>
		private TimedOrdersWorldMenu timedOrdersWorldMenu;
		
		private FishingShopMenu fishingShopMenu;
		
		private HarvestableTreeBuildingMenu harvestableTreeBuildingMenu;
		/// <summary>
		/// Alerts whose asynchronous load has finished. HideButtons and ShowButtons hide and show
		/// each of them together with the HUD buttons.
		/// </summary>
		private List<InWorldAlertUI> inWorldAlerts = new List<InWorldAlertUI>();
		/// <summary>
		/// Maps a completed alert load to the alert it produced. It is filled only inside the load
		/// callback in ShowBuildingActionAlert.
		/// </summary>
		private Dictionary<AssetLoadProxy, InWorldAlertUI> assetLoadProxyToInWorldAlertMap = new Dictionary<AssetLoadProxy, InWorldAlertUI>();
		/// <summary>
		/// Maps each follow target to its alert load, pending or done. An entry means an alert is
		/// wanted; removing it before the load finishes makes the callback drop the result.
		/// </summary>
		private Dictionary<GameObject, AssetLoadProxy> followTargetToAssetLoadingProxyMap = new Dictionary<GameObject, AssetLoadProxy>();
		private FishingUI fishingUI;
		private EditPlaceableMenu editPlaceableMenu;
		
		/// <summary>
		/// This menu and the kitten description, rush harvest, social and settings menus below
		/// follow the same pattern: made by their Show method, released by their Hide method or
		/// hidden callback, and left null when absent.
		/// </summary>
		private RegionUnlockMenu regionUnlockMenu;
		private KittenDescriptionMenu kittenDescriptionMenu;

		private FarmBuildingRushHarvestMenu rushHarvestMenu;

		private SocialVH socialVH;
		private ClanVH clanVH;
		private CompetitionVH competitionHub;

		private ClanChatMenu clanChatMenu;
		private SettingsMenu settingsMenu;
		private AdditionalSettingsMenu additionalSettingsMenu;
		private LanguageSelectorMenu languageSelectorMenu;
		private LockboxRevealMenu lockboxRevealMenu;
		private ChangeCityNameUI cityNameMenu;
		
		private QuestLogView questLogView;
		private LoadingMenu loadingPanel;
		
		public override InvalidActionManager InvalidActionManager
		{
			get
			{
				return invalidActionManager;
			}
		}

		[SerializeField] private StorageDeltaWidget goodsStorageDeltaWidget;
		[SerializeField] private StorageDeltaWidget buildingMaterialsDeltaWidget;
		[SerializeField] private SoftCurrencyWidget softCurrencyWidget;
		[SerializeField] private HardCurrencyWidget hardCurrencyWidget;
		
		private StarterPackPopup starterPackPopup;

		private EditRepeatableBuildingUI editRepeatableBuildingUI;

		/// <summary>
		/// Asset id to load proxy for every menu loaded through TryLoadMenu that has not been
		/// released yet. There is at most one proxy per id, and Dispose unloads whatever is still
		/// in it.
		/// </summary>
		private Dictionary<string, AssetLoadProxy> assetLoadProxyMap = new Dictionary<string, AssetLoadProxy>();

		private static gs.log.Logger logger = gs.LoggerFactory.GetLogger<WorldUI>();
		
		/// <summary>
		/// Order matters here. Menus are created before HideEditPlaceablePanel uses
		/// editPlaceableMenu, and widgets get their starting values before the event subscriptions
		/// that queue later deltas on top of them. Each subscription made here is removed in
		/// Dispose, so the two calls must be paired.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			
			lastKnownClientId = string.Empty;
			UpdateClientInfoString();

			// Each permanent menu follows the same pattern: instantiate the asset by id, take its
			// component, parent it under this UI with worldPositionStays false so it keeps its
			// prefab-local layout, then Init it. None of these go through TryLoadMenu.
			instantCompleteTimerWidget =
				AssetManager.Instance.Instantiate<GameObject>("InstantCompleteTimerWidget").GetComponent<
					InstantCompleteTimerWidget>();
			instantCompleteTimerWidget.transform.SetParent(transform, false);
			instantCompleteTimerWidget.Init();

			productionBuildingMenu =
				AssetManager.Instance.Instantiate<GameObject>("productionbuildingmenu").GetComponent<ProductionBuildingMenu>();
			productionBuildingMenu.transform.SetParent(transform, false);
			productionBuildingMenu.Init();

			animalProductionBuildingMenu =
				AssetManager.Instance.Instantiate<GameObject>("animalproductionbuildingmenu").GetComponent<AnimalProductionBuildingMenu>();
			animalProductionBuildingMenu.transform.SetParent(transform, false);
			animalProductionBuildingMenu.Init();

			harvestableTreeBuildingMenu =
				AssetManager.Instance.Instantiate<GameObject>("HarvestableTreeBuildingUI").GetComponent<
					HarvestableTreeBuildingMenu>();
			harvestableTreeBuildingMenu.transform.SetParent(transform, false);
			harvestableTreeBuildingMenu.Init();
			
			debrisBuildingMenu =
				AssetManager.Instance.Instantiate<GameObject>("debrisbuildingmenu").GetComponent<DebrisBuildingMenu>();
			debrisBuildingMenu.transform.SetParent(transform, false);
			debrisBuildingMenu.Init();

			editPlaceableMenu = AssetManager.Instance.Instantiate<GameObject>("editplaceablemenu").GetComponent<EditPlaceableMenu>();
			editPlaceableMenu.transform.SetParent(transform, false);
			// The four callbacks turn the edit menu's rotate, store, cancel and confirm buttons
			// into the matching dispatched events further down.
			editPlaceableMenu.Init(OnRotatePlaceable, OnStorePlaceable, OnCancelPlaceableEdit, OnConfirmPlaceableEdit);
			
			clanChatMenu = AssetManager.Instance.Instantiate<GameObject>("ClanChatUI").GetComponent<Kitty.Social.Chat.ClanChatMenu>();
			clanChatMenu.transform.SetParent(transform, false);
			clanChatMenu.Init();

			// The quest log is the one permanent menu parented to its own container instead of to
			// this UI.
			questLogView = AssetManager.Instance.Instantiate<GameObject>(QuestLogView.ASSET_ID).GetComponent<QuestLogView>();
			questLogView.transform.SetParent(questLogViewContainer, false);
			questLogView.Init();

			loadingPanel = AssetManager.Instance.Instantiate<GameObject>("GlobalLoadingUI").GetComponent<LoadingMenu>();
			loadingPanel.transform.SetParent(transform, false);
			loadingPanel.Init(null);
			
			rushHarvestMenu = AssetManager.Instance.Instantiate<GameObject>("FarmPlotStatusTooltip").GetComponent<FarmBuildingRushHarvestMenu>();
			rushHarvestMenu.transform.SetParent(transform, false);
			rushHarvestMenu.Init();
			terrainDrawer.Init();

			// The click handler is wired only if the region exists and carries a UIButton.
			// EventDelegate.Set replaces any handlers already on onClick.
			if (settingsRegion != null)
			{
				UIButton button = settingsRegion.GetComponent<UIButton>();
				if (button != null)
				{
					EventDelegate.Set(button.onClick, OnSettingsButtonClicked);
				}
			}

			goodsStorageDeltaWidget.Init("goods");
			buildingMaterialsDeltaWidget.Init("build-mat");

			hardCurrencyWidget.Init();
			softCurrencyWidget.Init();
			levelProgressWidget.Init();

			levelProgressRegion.Init();
			currencyStorageRegion.Init();
			settingsRegion.Init();
			socialRegion.Init();
			shopRegion.Init();
			addHCRegion.Init();
			rewardedVideoRegion.Init();
			salesHudRegion.Init();

			// Starts with placeable editing off. This depends on editPlaceableMenu having been
			// created above.
			HideEditPlaceablePanel();
			
			// Sets the widgets to the current totals directly. The soft and premium balances and
			// the coin capacity are cast to uint for the widget setters.
			SetLevelWidgetProgress(PlayerModel.Instance.Xp);
			SetSoftCurrencyWidgetBalance(
				(uint)PlayerModel.Instance.CurrencyBalance("soft", null),
				(uint)PlayerModel.Instance.CoinCapacity);
			SetHardCurrencyWidgetBalance((uint)PlayerModel.Instance.CurrencyBalance("premium", null));
			UpdateStorageWidgets();
			
			PlayerModel.Instance.XpChangedEvent += OnXpChanged;
			PlayerModel.Instance.CurrencyChangedEvent += OnCurrencyChanged;
			PlayerModel.Instance.SoftCurrencyCapacityChangedEvent += OnMaxSoftCurrencyChanged;
			AccountLevelRewardsManager.LevelUpRewardsClaimed += OnLevelUpRewardsClaimed;
			PlayerModel.Instance.GoodsStorageCapacityChangedEvent += OnGoodsStorageCapacityChanged;
			PlayerModel.Instance.BuildingMaterialsStorageCapacityChangedEvent += OnBuildingMaterialsStorageCapacityChanged;
			// From here on, XP, currency, capacity and inventory changes arrive as deltas queued
			// on the widgets instead of direct value sets.
			InventoryManager.OnInventoryModified += OnInventoryModified;
			
			InitTooltips();

			softCurrencyCapLabel.text = LocalizationUtils.Get(
				"soft-currency-max", new Dictionary<string, string>
				{
					{ "{CURRENCY}", PlayerModel.Instance.CoinCapacity.ToString() }
				});

			DebugConsole.DebugConsole.PropertyUpdated += OnDebugConsolePropertyUpdated;
		}

		/// <summary>
		/// Always sets the build number label to an empty string. Reset and OnUpdate call it.
		/// </summary>
		public void UpdateClientInfoString()
		{
			buildNumberLabel.text = string.Empty;
		}

		public override void Begin()
		{
			base.Begin();
			// Refreshes the shop button badge each time the state begins, on top of the refreshes
			// done on level-up and kitten inventory changes.
			UpdatePlaceableShopBadge();
		}

		/// <summary>
		/// Polls the client identity every frame. For example, if the identity changes from an
		/// empty string to a new value, the label is refreshed once and later frames compare equal
		/// and do nothing.
		/// </summary>
		public override void OnUpdate(float elapsed)
		{
			base.OnUpdate(elapsed);
			
			if (ServerIdentityManager.ClientIdentity != lastKnownClientId)
			{
				lastKnownClientId = ServerIdentityManager.ClientIdentity;
				UpdateClientInfoString();
			}
		}

		/// <summary>
		/// Tears down in this order: tooltips, HUD regions, menus, widgets, event subscriptions,
		/// any asset loads still tracked, and finally base.Dispose. Each field is set to null after
		/// disposal, so the null checks skip anything already released. Some menus only get Dispose
		/// here while others are also destroyed.
		/// </summary>
		public override void Dispose()
		{
			CleanupTooltips();

			if (levelProgressRegion != null)
			{
				levelProgressRegion.Dispose();
				levelProgressRegion = null;
			}
			if (currencyStorageRegion != null)
			{
				currencyStorageRegion.Dispose();
				currencyStorageRegion = null;
			}
			if (settingsMenu != null)
			{
				settingsMenu.Dispose();
				settingsMenu = null;
			}
			if (settingsRegion != null)
			{
				settingsRegion.Dispose();
				settingsRegion = null;
			}
			if (socialRegion != null)
			{
				socialRegion.Dispose();
				socialRegion = null;
			}
			if (shopRegion != null)
			{
				shopRegion.Dispose();
				shopRegion = null;
			}
			if (addHCRegion != null)
			{
				addHCRegion.Dispose();
				addHCRegion = null;
			}
			if (rewardedVideoRegion != null)
			{
				rewardedVideoRegion.Dispose();
				rewardedVideoRegion = null;
			}
			if (salesHudRegion != null)
			{
				salesHudRegion.Dispose();
				salesHudRegion = null;
			}
			if (placeableShop != null)
			{
				placeableShop.Dispose();
				placeableShop = null;
			}
			// Disposed without a null check, so terrainDrawer must still be assigned.
			terrainDrawer.Dispose();
			if (instantCompleteTimerWidget != null)
			{
				instantCompleteTimerWidget.Dispose();
				instantCompleteTimerWidget = null;
			}
			if (productionBuildingMenu != null)
			{
				productionBuildingMenu.Dispose();
				productionBuildingMenu = null;
			}
			if (animalProductionBuildingMenu != null)
			{
				animalProductionBuildingMenu.Dispose();
				animalProductionBuildingMenu = null;
			}
			if (harvestableTreeBuildingMenu != null)
			{
				harvestableTreeBuildingMenu.Dispose();
				Destroy(harvestableTreeBuildingMenu.gameObject);
				harvestableTreeBuildingMenu = null;
			}
			if (debrisBuildingMenu != null)
			{
				debrisBuildingMenu.Dispose();
				debrisBuildingMenu = null;
			}
			if (buildingSwipeMenu != null)
			{
				buildingSwipeMenu.Dispose();
				buildingSwipeMenu = null;
			}
			if (townHallBuildingMenu != null)
			{
				townHallBuildingMenu.Dispose();
				townHallBuildingMenu = null;
			}
			if (editPlaceableMenu != null)
			{
				editPlaceableMenu.Dispose();
				editPlaceableMenu = null;
			}
			if (storageBuildingMenu != null)
			{
				storageBuildingMenu.Dispose();
				storageBuildingMenu = null;
			}
			// A component whose GameObject was already destroyed compares equal to null, so it is
			// not disposed again.
			if (competitionHub != null)
			{
				competitionHub.Dispose();
				competitionHub = null;
			}
			if (clanVH != null)
			{
				clanVH.Dispose();
				clanVH = null;
			}
			if (socialVH != null)
			{
				socialVH.Dispose();
				socialVH = null;
			}
			if (clanChatMenu != null)
			{
				clanChatMenu.Dispose();
				clanChatMenu = null;
			}
			if (rushHarvestMenu != null)
			{
				rushHarvestMenu.Dispose();
				rushHarvestMenu = null;
			}
			// Disposes and destroys the fishing UI if one exists, then clears the field.
			DestroyFishingUI();
			if (goodsStorageDeltaWidget != null)
			{
				goodsStorageDeltaWidget.Dispose();
				goodsStorageDeltaWidget = null;
			}
			if (buildingMaterialsDeltaWidget != null)
			{
				buildingMaterialsDeltaWidget.Dispose();
				buildingMaterialsDeltaWidget = null;
			}
			if (hardCurrencyWidget != null)
			{
				hardCurrencyWidget.Dispose();
				hardCurrencyWidget = null;
			}
			if (softCurrencyWidget != null)
			{
				softCurrencyWidget.Dispose();
				softCurrencyWidget = null;
			}
			if (levelProgressWidget != null)
			{
				levelProgressWidget.Dispose();
				levelProgressWidget = null;
			}
			if (regionUnlockMenu != null)
			{
				regionUnlockMenu.Dispose();
				Destroy(regionUnlockMenu.gameObject);
				regionUnlockMenu = null;
			}
			if (fishingUI != null)
			{
				Destroy(fishingUI.gameObject);
				fishingUI = null; 
			}
			if (questLogView != null)
			{
				questLogView.Dispose();
				Destroy(questLogView.gameObject);
				questLogView = null;
			}	
			if (loadingPanel != null)
			{
				loadingPanel.Dispose();
				Destroy(loadingPanel.gameObject);
				loadingPanel = null;
			}
			if (starterPackPopup != null)
			{
				starterPackPopup.Dispose();
				Destroy(starterPackPopup.gameObject);
				starterPackPopup = null;
			}

			// Removes exactly the handlers that Reset added.
			PlayerModel.Instance.XpChangedEvent -= OnXpChanged;
			PlayerModel.Instance.CurrencyChangedEvent -= OnCurrencyChanged;
			PlayerModel.Instance.SoftCurrencyCapacityChangedEvent -= OnMaxSoftCurrencyChanged;
			AccountLevelRewardsManager.LevelUpRewardsClaimed -= OnLevelUpRewardsClaimed;
			PlayerModel.Instance.GoodsStorageCapacityChangedEvent -= OnGoodsStorageCapacityChanged;
			PlayerModel.Instance.BuildingMaterialsStorageCapacityChangedEvent -= OnBuildingMaterialsStorageCapacityChanged;
			InventoryManager.OnInventoryModified -= OnInventoryModified;

			DebugConsole.DebugConsole.PropertyUpdated -= OnDebugConsolePropertyUpdated;

			// Releases loads for menus that were still open or were never hidden, for example the
			// starter pack popup or an open settings menu.
			foreach (var assetLoadProxy in assetLoadProxyMap.Values)
			{
				AssetManager.Instance.UnloadAssets(assetLoadProxy.LoadId);
			}
			assetLoadProxyMap.Clear();

			base.Dispose();
		}

		/// <summary>
		/// Loads the asset synchronously before a caller instantiates it by the same id. On failure
		/// it logs and returns false, and the caller skips building the menu. On success the proxy
		/// is stored under the id so the matching Hide can release it.
		/// </summary>
		private bool TryLoadMenu(string assetId)
		{
			SyncAssetLoadResult result = AssetManager.Instance.LoadAssetSync(assetId);
			if (!result.Success)
			{
				logger.Error("Unable to load {0} menu.", assetId);
				return false;
			}
			
			AddLoadProxy(assetId, result.AssetLoadProxy);
			return true;
		}

		/// <summary>
		/// Unloads and forgets the proxy stored for this id. For an id that was never loaded, or
		/// was already released, it does nothing.
		/// </summary>
		private void TryUnloadProxy(string assetId)
		{
			AssetLoadProxy assetLoadProxy;
			if (assetLoadProxyMap.TryGetValue(assetId, out assetLoadProxy))
			{
				AssetManager.Instance.UnloadAssets(assetLoadProxy.LoadId);
				assetLoadProxyMap.Remove(assetId);
			}
		}

		/// <summary>
		/// If the same proxy is already stored, nothing is unloaded. In every case the map ends
		/// holding the new proxy for the id.
		/// </summary>
		private void AddLoadProxy(string assetId, AssetLoadProxy assetLoadProxy)
		{
			// Overwriting an existing load is not expected. It means the load request was either
			// leaked or not resolved. This will unload the asset and update the proxy.
			AssetLoadProxy expectedProxy;
			if (assetLoadProxyMap.TryGetValue(assetId, out expectedProxy) && expectedProxy != assetLoadProxy)
			{
				AssetManager.Instance.UnloadAssets(expectedProxy.LoadId);
			}
			assetLoadProxyMap[assetId] = assetLoadProxy;
		}

		private void InitTooltips()
		{
		}
		
		/// <summary>
		/// Disposes every registered tooltip receiver, then empties the list so a later cleanup
		/// finds nothing.
		/// </summary>
		private void CleanupTooltips()
		{
			for (int i = 0; i < tooltipReceivers.Count; ++i)
			{
				tooltipReceivers[i].Dispose();
			}
			tooltipReceivers.Clear();
		}

		/// <summary>
		/// Hides the button regions and every loaded in-world alert. Passing true also latches
		/// buttonsEnabled off. For example, HideButtons(true) followed by ShowHud() leaves the
		/// buttons hidden until ShowButtons(true) is called.
		/// </summary>
		public void HideButtons(bool disableButtons = false)
		{
			if (disableButtons)
			{
				buttonsEnabled = false;
			}
			
			socialRegion.Hide(false);
			shopRegion.Hide(false);
			settingsRegion.Hide(false);
			addHCRegion.Hide(false);
			rewardedVideoRegion.Hide(false);
			salesHudRegion.Hide(false);
			
			foreach (var inWorldAlert in inWorldAlerts)
			{
				inWorldAlert.Hide();
			}
		}

		/// <summary>
		/// Passing true clears the latch before the checks. The buttons and alerts are shown only
		/// when both hudEnabled and buttonsEnabled are true.
		/// </summary>
		public void ShowButtons(bool enableButtons = false)
		{
			if (enableButtons)
			{
				buttonsEnabled = true;
			}

			if (!hudEnabled || !buttonsEnabled)
			{
				return;
			}
			
			socialRegion.Show(false);
			shopRegion.Show(false);
			settingsRegion.Show(false);
			addHCRegion.Show(false);
			rewardedVideoRegion.Show(false);
			salesHudRegion.Show(false);
			
			foreach (var inWorldAlert in inWorldAlerts)
			{
				inWorldAlert.Show();
			}
		}

		/// <summary>
		/// Each flag picks one optional part to hide. The buttons and alerts are always hidden, and
		/// hudEnabled is left unchanged.
		/// </summary>
		public void HideHud(
			bool includeCurrency = true,
			bool includeQuestLog = true,
			bool includeLevelProgressBar = true)
		{
			if (includeLevelProgressBar)
			{
				levelProgressRegion.Hide(false);
			}
			if (includeCurrency)
			{
				currencyStorageRegion.Hide(false);
			}
			if (includeQuestLog)
			{
				HideQuestLog();
			}
			HideButtons();
		}

		/// <summary>
		/// Does nothing while the HUD is disabled. Otherwise it shows the level progress region,
		/// optionally the currency region, the quest log and the buttons; the last two still apply
		/// their own checks.
		/// </summary>
		public void ShowHud(bool includeCurrency = true, bool immediate = false)
		{
			if (!hudEnabled)
			{
				return;
			}
			
			levelProgressRegion.Show(immediate);
			if (includeCurrency)
			{
				currencyStorageRegion.Show(immediate);
			}
			ShowQuestLog();
			ShowButtons();
		}
		
		public void ShowQuestLog()
		{
			if (!hudEnabled)
			{
				return;
			}
			// TryShow leaves the decision to show the quest log to the view itself.
			questLogView.TryShow();
		}

		public void HideQuestLog()
		{
			questLogView.Hide(false);
		}

		public override void ShowLoadingPanel()
		{
			loadingPanel.Show();
		}

		public override void HideLoadingPanel()
		{
			loadingPanel.Hide(false);
		}
		
		/// <summary>
		/// Disposes the menu and destroys its GameObject if the reference is not null.
		/// </summary>
		private void DestroyBaseMenu(BaseMenu menu)
		{
			if (menu != null)
			{
				menu.Dispose();
				Destroy(menu.gameObject);
				menu = null;
			}
		}

		/// <summary>
		/// Turns on editing for the given placeable and sets its valid or invalid state before
		/// announcing globally that the edit menu opened.
		/// </summary>
		public void ShowEditPlaceablePanel(Transform placeableTransform, bool validPosition)
		{
			editPlaceableMenu.EnableEditing(placeableTransform);
			editPlaceableMenu.SetEditingState(validPosition);
			GlobalEventDispatcher.DispatchEvent("EDIT_PLACEABLE_MENU_OPENED", null);
		}

		public void HideEditPlaceablePanel()
		{
			editPlaceableMenu.DisableEditing();
		}
		
		/// <summary>
		/// Forwards all arguments to the widget created in Reset.
		/// </summary>
		public void ShowInstantCompleteTimerWidget(int totalTimeToCompletion,
			ITimer timer, string itemLabelText, string costIconAssetId, string rushCategory, Action instantCompleteCallback)
		{
			instantCompleteTimerWidget.EnableMenu(
				totalTimeToCompletion, timer, itemLabelText, costIconAssetId, rushCategory, instantCompleteCallback);
		}

		public void HideInstantCompleteTimerWidget()
		{
			instantCompleteTimerWidget.DisableMenu();
		}

		/// <summary>
		/// Returns false while the menu is still closing, so the caller can tell the request was
		/// ignored. It returns true once the menu has been enabled for the building.
		/// </summary>
		public bool ShowProductionBuildingMenu(ProductionBuilding building, Transform placeableTransform)
		{
			// The production building menu is disabling. Ignore input until it finishes.
			if (productionBuildingMenu.MenuDisabling)
			{
				return false;
			}

			productionBuildingMenu.EnableMenu(building, placeableTransform);
			return true;
		}
		
		public void HideProductionBuildingMenu()
		{
			productionBuildingMenu.DisableMenu(false);
		}

		/// <summary>
		/// Uses the same check as ShowProductionBuildingMenu, applied to the animal production
		/// menu.
		/// </summary>
		public bool ShowAnimalProductionBuildingMenu(ProductionBuilding building, Transform placeableTransform)
		{
			// The production building menu is disabling. Ignore input until it finishes.
			if (animalProductionBuildingMenu.MenuDisabling)
			{
				return false;
			}

			animalProductionBuildingMenu.EnableMenu(building, placeableTransform);
			return true;
		}
		
		public void HideAnimalProductionBuildingMenu()
		{
			animalProductionBuildingMenu.DisableMenu(false);
		}
		
		/// <summary>
		/// The harvestable tree menu is created in Reset, so it is always present here.
		/// </summary>
		public void ShowHarvestableTreeBuildingMenu(HarvestableTreeBuilding building, Transform placeableTransform)
		{
			harvestableTreeBuildingMenu.EnableMenu(building, placeableTransform);
		}
		
		public void HideHarvestableTreeBuildingMenu()
		{
			harvestableTreeBuildingMenu.DisableMenu(false);
		}
		
		/// <summary>
		/// Replaces any open description. Hiding first releases the previous load, then the asset
		/// is loaded again. If the load fails, kittenDescriptionMenu stays null.
		/// </summary>
		public void ShowKittenDescriptionMenu(Kitten kitten)
		{
			if (kittenDescriptionMenu != null)
			{
				HideKittenDescriptionMenu();
			}

			if (TryLoadMenu("KittenDescriptionToolTip"))
			{
				kittenDescriptionMenu =
					AssetManager.Instance.Instantiate<GameObject>("KittenDescriptionToolTip").GetComponent<KittenDescriptionMenu>();
				kittenDescriptionMenu.transform.SetParent(transform, false);
				kittenDescriptionMenu.Init(kitten, null);
			}
		}
		
		/// <summary>
		/// Disposes and destroys the menu, then releases its load. It does nothing if no
		/// description is open.
		/// </summary>
		public void HideKittenDescriptionMenu()
		{
			if (kittenDescriptionMenu != null)
			{
				kittenDescriptionMenu.Dispose();
				Destroy(kittenDescriptionMenu.gameObject);
				kittenDescriptionMenu = null;
				TryUnloadProxy("KittenDescriptionToolTip");
			}
		}

		/// <summary>
		/// Enables the debris menu created in Reset with the building and its callback.
		/// </summary>
		public void ShowDebrisBuildingMenu(DebrisBuilding building, Transform placeableTransform, Action destroyDebrisCallback)
		{
			debrisBuildingMenu.EnableMenu(building, placeableTransform, destroyDebrisCallback);
		}
		
		public void HideDebrisBuildingMenu(bool immediate)
		{
			debrisBuildingMenu.DisableMenu(immediate);
		}
		
		/// <summary>
		/// Builds the swipe menu on first use and reuses it afterwards. HideBuildingSwipeMenu needs
		/// this to have run at least once, because buildingSwipeMenu is only created here.
		/// </summary>
		public void ShowBuildingSwipeMenu(BaseBuilding building, Transform placeableTransform, Action buildingMuckClearedCallback)
		{
			if (buildingSwipeMenu == null)
			{
				buildingSwipeMenu =
					AssetManager.Instance.Instantiate<GameObject>("BuildingSwipeMenu").GetComponent<BuildingSwipeMenu>();
				buildingSwipeMenu.transform.SetParent(transform, false);
				buildingSwipeMenu.Init();
			}
			buildingSwipeMenu.EnableMenu(building, placeableTransform, buildingMuckClearedCallback);
		}
		
		public void HideBuildingSwipeMenu()
		{
			buildingSwipeMenu.DisableMenu(true);
		}

		/// <summary>
		/// The storage menu is loaded and built only when none exists, and is reused while it is
		/// open. It calls OnStorageBuildingMenuHidden when it hides, which removes it and its load,
		/// so the next show loads it again.
		/// </summary>
		public void ShowStorageBuildingMenu(StorageBuildingMenu.ShowArguments showArgs)
		{
			if (storageBuildingMenu == null)
			{
				if (!TryLoadMenu(StorageBuildingMenu.ASSET_ID))
				{
					return;
				}
				
				storageBuildingMenu =
					AssetManager.Instance.Instantiate<GameObject>(StorageBuildingMenu.ASSET_ID).GetComponent<StorageBuildingMenu>();
				storageBuildingMenu.transform.SetParent(transform, false);
				storageBuildingMenu.Init(OnStorageBuildingMenuHidden);
			}

			storageBuildingMenu.EnableMenu(showArgs);
		}

		/// <summary>
		/// Hidden callback given to the storage menu's Init. It disposes and destroys the menu,
		/// clears the field and releases the asset load.
		/// </summary>
		private void OnStorageBuildingMenuHidden()
		{
			if (storageBuildingMenu != null)
			{
				storageBuildingMenu.Dispose();
				Destroy(storageBuildingMenu.gameObject);
				storageBuildingMenu = null;
				
				TryUnloadProxy(StorageBuildingMenu.ASSET_ID);
			}
		}

		/// <summary>
		/// Asks any existing menu to hide immediately, then builds a new one. Multicast delegates
		/// run in subscription order, so on hide the UI's cleanup runs before the caller's
		/// onClosedCallback.
		/// </summary>
		public void ShowTimedOrdersWorldMenu(Action onClosedCallback)
		{
			HideTimedOrdersWorldMenu(true);
			
			timedOrdersWorldMenu = AssetManager.Instance.Instantiate<GameObject>("TimedOrdersWorldUI").GetComponent<TimedOrdersWorldMenu>();
			timedOrdersWorldMenu.transform.SetParent(transform, false);
			timedOrdersWorldMenu.Init();
			timedOrdersWorldMenu.callbacksToCallOnHidden += OnTimedOrdersWorldMenuHidden;
			timedOrdersWorldMenu.callbacksToCallOnHidden += onClosedCallback;
		}
		
		/// <summary>
		/// Does nothing when no timed orders menu exists.
		/// </summary>
		public void HideTimedOrdersWorldMenu(bool immediate)
		{
			if(timedOrdersWorldMenu != null)
			{
				timedOrdersWorldMenu.Hide(immediate);
			}
		}
		
		/// <summary>
		/// Disposes and destroys the timed orders menu after it reports it has hidden, then clears
		/// the field.
		/// </summary>
		private void OnTimedOrdersWorldMenuHidden()
		{
			if(timedOrdersWorldMenu != null)
			{
				timedOrdersWorldMenu.Dispose();
				Destroy(timedOrdersWorldMenu.gameObject);
				timedOrdersWorldMenu = null;
			}
		}

		/// <summary>
		/// Works like ShowTimedOrdersWorldMenu. OnFishingShopHidden goes to Init, the caller's
		/// callback is added to the hidden callbacks, and this menu is shown explicitly.
		/// </summary>
		public void ShowFishingShopMenu(string fishingToolId, Action onCompleteCallback)
		{
			HideFishingShopMenu(true);
			
			fishingShopMenu = AssetManager.Instance.Instantiate<GameObject>("FishingShopUI").GetComponent<FishingShopMenu>();
			fishingShopMenu.transform.SetParent(transform, false);
			fishingShopMenu.Init(fishingToolId, OnFishingShopHidden);
			fishingShopMenu.callbacksToCallOnHidden += onCompleteCallback;
			fishingShopMenu.Show();
		}
		
		public void HideFishingShopMenu(bool immediate)
		{
			if(fishingShopMenu != null)
			{
				fishingShopMenu.Hide(immediate);
			}
		}
		
		/// <summary>
		/// Disposes and destroys the fishing shop once it has hidden, then clears the field.
		/// </summary>
		private void OnFishingShopHidden()
		{
			if(fishingShopMenu != null)
			{
				fishingShopMenu.Dispose();
				Destroy(fishingShopMenu.gameObject);
				fishingShopMenu = null;
			}
		}

		/// <summary>
		/// Makes at most one alert per follow target. It returns early if a load is already
		/// recorded or a loaded alert already follows the target. The alert is built only when the
		/// asynchronous load reports back.
		/// </summary>
		public void ShowBuildingActionAlert(GameObject followTarget, Vector3 offset)
		{
			if (followTargetToAssetLoadingProxyMap.ContainsKey(followTarget))
			{
				return;
			}

			foreach (var currentlyOpenAlert in inWorldAlerts)
			{
				if (currentlyOpenAlert.FollowTarget() == followTarget)
				{
					return;
				}
			}

			// Declared before the call so the callback lambda can capture it and compare it with
			// the proxy that is recorded for the target.
			AssetLoadProxy inWorldAlertLoadProxy = null;
			
			inWorldAlertLoadProxy = AssetManager.Instance.LoadAssetAsync("InWorldAlert", (loadProxy) =>
			{
				AssetLoadProxy recordedProxy;
				// The result is dropped if the load returned nothing, if the target's entry was
				// removed by DestroyBuildingActionAlert, or if the target now maps to a different
				// load.
				if (loadProxy == null || !followTargetToAssetLoadingProxyMap.TryGetValue(followTarget, out recordedProxy) || recordedProxy != inWorldAlertLoadProxy)
				{
					return;
				}

				InWorldAlertUI inWorldAlert =
					AssetManager.Instance.Instantiate<GameObject>("InWorldAlert").GetComponent<InWorldAlertUI>();
				inWorldAlert.transform.SetParent(transform, false);
				inWorldAlert.Init(followTarget, offset);
				inWorldAlerts.Add(inWorldAlert);
				assetLoadProxyToInWorldAlertMap.Add(inWorldAlertLoadProxy, inWorldAlert);
			}, null, false);
			
			// Records the pending load for the target, so repeat requests return early and the
			// callback can check that its load is still the one wanted.
			followTargetToAssetLoadingProxyMap.Add(followTarget, inWorldAlertLoadProxy);
		}

		/// <summary>
		/// Handles both stages of an alert. If the load is still pending, only the target's entry
		/// is dropped. If the alert has loaded, it is removed from the list, disposed and
		/// destroyed, its asset is unloaded, and both map entries are cleared.
		/// </summary>
		public void DestroyBuildingActionAlert(GameObject followTarget)
		{
			if (followTargetToAssetLoadingProxyMap.ContainsKey(followTarget) == false)
			{
				return;
			}

			AssetLoadProxy assetLoadProxy = followTargetToAssetLoadingProxyMap[followTarget];

			// If the load has not finished yet there is no alert to destroy; the target's entry is
			// removed, so the alert is not built when the load completes.
			if (assetLoadProxyToInWorldAlertMap.ContainsKey(assetLoadProxy) == false)
			{
				followTargetToAssetLoadingProxyMap.Remove(followTarget);
				return;
			}

			InWorldAlertUI removedAlert = assetLoadProxyToInWorldAlertMap[assetLoadProxy];
			
			if (inWorldAlerts.Contains(removedAlert) == true)
			{
				inWorldAlerts.Remove(removedAlert);
			}
			
			// Destroy the UI
			removedAlert.Dispose();
			Destroy(removedAlert.gameObject);
			
			AssetManager.Instance.UnloadAssets(assetLoadProxy.LoadId);
			
			
			followTargetToAssetLoadingProxyMap.Remove(followTarget);
			assetLoadProxyToInWorldAlertMap.Remove(assetLoadProxy);
		}

		/// <summary>
		/// Returns the fishing UI, creating and parenting it on first use. Init is not called here.
		/// </summary>
		public FishingUI CreateGetFishingUI()
		{
			if (fishingUI == null)
			{
				fishingUI = AssetManager.Instance.Instantiate<GameObject>("FishingUI").GetComponent<FishingUI>();
				fishingUI.transform.SetParent(transform, false);
			}

			return fishingUI;
		}
		
		public void DestroyFishingUI()
		{
			if (fishingUI != null)
			{
				fishingUI.Dispose();
				Destroy(fishingUI.gameObject);
				fishingUI = null;
			}
		}

		/// <summary>
		/// Replaces any open region unlock menu. The new one is parented under cachedTransform and
		/// is not loaded through TryLoadMenu.
		/// </summary>
		public void ShowRegionUnlockMenu(string regionId, Action onComplete)
		{
			HideRegionUnlockMenu();

			regionUnlockMenu = AssetManager.Instance.Instantiate<GameObject>("RegionUnlockUI").GetComponent<RegionUnlockMenu>();
			regionUnlockMenu.transform.SetParent(cachedTransform, false);
			regionUnlockMenu.Init(onComplete, regionId);
		}

		public void HideRegionUnlockMenu()
		{
			if (regionUnlockMenu != null)
			{
				regionUnlockMenu.Dispose();
				Destroy(regionUnlockMenu.gameObject);
				regionUnlockMenu = null;
			}
		}

		/// <summary>
		/// The first call instantiates the shop prefab, finds the child named "PlaceableShop",
		/// initialises it and raises the opened event. Later calls only Unhide it with the new data
		/// and raise no event.
		/// </summary>
		public void ShowPlaceableShop(PropertyContainer data = null)
		{
			if (placeableShop == null)
			{
				GameObject placeableMenuObject = AssetManager.Instance.Instantiate<GameObject>("PlaceableShop");
				placeableMenuObject.transform.SetParent(cachedTransform, false);
				placeableShop = GameObjectUtils.FindChildComponent<PlaceableShop>(placeableMenuObject.transform, "PlaceableShop");
				placeableShop.Init(data);
				DispatchEvent(ON_PLACEABLE_SHOP_OPENED, null);
			}
			else
			{
				placeableShop.Unhide(data);
			}
		}

		/// <summary>
		/// Raises the closed event on every call while the shop exists. The shop object is kept for
		/// reuse by ShowPlaceableShop.
		/// </summary>
		public void ClosePlaceableShop(bool shopItemSelected = false, Action onCloseCompleteCallback = null)
		{
			if (placeableShop != null)
			{
				placeableShop.Close(shopItemSelected, onCloseCompleteCallback);
				DispatchEvent(ON_PLACEABLE_SHOP_CLOSED, null);
			}
		}

		/// <summary>
		/// Hides the shop without raising the closed event.
		/// </summary>
		public void HidePlaceableShop()
		{
			if (placeableShop != null)
			{
				placeableShop.Hide();
			}
		}

		/// <summary>
		/// overrideCost defaults to -1 and is passed to the menu unchanged.
		/// </summary>
		public void ShowRushHarvestMenu(
			FarmPlot farmPlot,
			Action onRushHarvestCallback,
			Action onCancelHarvestCallback,
			int overrideCost = -1)
		{
			rushHarvestMenu.EnableMenu(farmPlot, onRushHarvestCallback, onCancelHarvestCallback, overrideCost);
		}

		/// <summary>
		/// The two global events come before and after DisableMenu, so listeners hear "closing"
		/// before the menu is disabled and "closed" after.
		/// </summary>
		public void HideRushHarvestMenu()
		{
			GlobalEventDispatcher.DispatchEvent("FARM_MENU_CLOSING");
			rushHarvestMenu.DisableMenu();
			GlobalEventDispatcher.DispatchEvent("FARM_MENU_CLOSED");
		}

		/// <summary>
		/// Same pattern as the other loaded menus: hide and release any existing one, load,
		/// instantiate, Init with its own Hide as the close callback, then Show.
		/// </summary>
		public void ShowSettingsMenu()
		{
			HideSettingsMenu();

			if (TryLoadMenu(SettingsMenu.ASSET_ID))
			{
				settingsMenu = AssetManager.Instance.Instantiate<GameObject>(SettingsMenu.ASSET_ID).GetComponent<SettingsMenu>();
				settingsMenu.transform.SetParent(transform, false);
				settingsMenu.Init(HideSettingsMenu);
				settingsMenu.Show();
			}
		}

		public void HideSettingsMenu()
		{
			if (settingsMenu != null)
			{
				settingsMenu.Dispose();
				Destroy(settingsMenu.gameObject);
				settingsMenu = null;
				
				TryUnloadProxy(SettingsMenu.ASSET_ID);
			}
		}
		
		/// <summary>
		/// Follows the same load, build and show steps as ShowSettingsMenu, for the additional
		/// settings menu.
		/// </summary>
		public void ShowAdditionalSettingsMenu()
		{
			HideAdditionalSettingsMenu();

			if (TryLoadMenu(AdditionalSettingsMenu.ASSET_ID))
			{
				additionalSettingsMenu = AssetManager.Instance.Instantiate<GameObject>(AdditionalSettingsMenu.ASSET_ID).GetComponent<AdditionalSettingsMenu>();
				additionalSettingsMenu.transform.SetParent(transform, false);
				additionalSettingsMenu.Init(HideAdditionalSettingsMenu);
				additionalSettingsMenu.Show();
			}
		}

		public void HideAdditionalSettingsMenu()
		{
			if (additionalSettingsMenu != null)
			{
				additionalSettingsMenu.Dispose();
				Destroy(additionalSettingsMenu.gameObject);
				additionalSettingsMenu = null;

				TryUnloadProxy(AdditionalSettingsMenu.ASSET_ID);
			}
		}
		
		/// <summary>
		/// The caller's callback is added to LanguageChangedEvent on each new menu. Hiding destroys
		/// the menu, so the subscription does not carry over to the next one.
		/// </summary>
		public void ShowLanguageSelectorMenu(Action languageChangedCallback)
		{
			HideLanguageSelectorMenu();

			if (TryLoadMenu(LanguageSelectorMenu.ASSET_ID))
			{
				languageSelectorMenu = AssetManager.Instance.Instantiate<GameObject>(LanguageSelectorMenu.ASSET_ID).GetComponent<LanguageSelectorMenu>();
				languageSelectorMenu.transform.SetParent(transform, false);
				languageSelectorMenu.Init(HideLanguageSelectorMenu);
				languageSelectorMenu.LanguageChangedEvent += languageChangedCallback;
				languageSelectorMenu.Show();
			}
		}
		
		public void HideLanguageSelectorMenu()
		{
			if (languageSelectorMenu != null)
			{
				languageSelectorMenu.Dispose();
				Destroy(languageSelectorMenu.gameObject);
				languageSelectorMenu = null;

				TryUnloadProxy(LanguageSelectorMenu.ASSET_ID);
			}
		}
		
		/// <summary>
		/// The lockbox id, completion callback and the three tracking values go straight to the
		/// menu's Init.
		/// </summary>
		public void ShowLockboxRevealMenu(string lockboxId, Action onComplete, string trackingCategory, string trackingAction, string trackingSrc)
		{
			HideLockboxRevealMenu();

			if (TryLoadMenu(LockboxRevealMenu.ASSET_ID))
			{
				lockboxRevealMenu = AssetManager.Instance.Instantiate<GameObject>(LockboxRevealMenu.ASSET_ID).GetComponent<LockboxRevealMenu>();
				lockboxRevealMenu.transform.SetParent(transform, false);
				lockboxRevealMenu.Init(lockboxId, onComplete, trackingCategory, trackingAction, trackingSrc);
				lockboxRevealMenu.Show();
			}
		}
		
		public void HideLockboxRevealMenu()
		{
			if (lockboxRevealMenu != null)
			{
				lockboxRevealMenu.Dispose();
				Destroy(lockboxRevealMenu.gameObject);
				lockboxRevealMenu = null;

				TryUnloadProxy(LockboxRevealMenu.ASSET_ID);
			}
		}

		/// <summary>
		/// ON_SHOW_MODAL_UI is raised only after the load succeeds. HideCityNameMenu raises
		/// ON_HIDE_MODAL_UI only when a menu existed, so the two events stay paired.
		/// </summary>
		public void ShowCityNameMenu(Action onComplete)
		{
			HideCityNameMenu();

			if (TryLoadMenu(ChangeCityNameUI.ASSET_ID))
			{
				DispatchEvent(ON_SHOW_MODAL_UI);

				cityNameMenu =
					AssetManager.Instance.Instantiate<GameObject>(ChangeCityNameUI.ASSET_ID).GetComponent<ChangeCityNameUI>();
				cityNameMenu.transform.SetParent(transform, false);
				// The current name and its allowed length range come from CityPropertiesManager.
				CityNameParams showArgs = new CityNameParams
				{
					CityName = CityPropertiesManager.CityName,
					MinCityNameLength = CityPropertiesManager.MinCityNameLength,
					MaxCityNameLength = CityPropertiesManager.MaxCityNameLength,
				};
				// On completion the menu is removed first and the caller's callback runs after
				// that. A null onComplete is skipped.
				cityNameMenu.Show(showArgs, true, () =>
				{
					HideCityNameMenu();
					if (onComplete != null)
					{
						onComplete();
					}
				});
			}
		}

		/// <summary>
		/// The chat menu is created in Reset, so this only shows or hides it.
		/// </summary>
		public void ShowClanChatWindow(Action closeCallback)
		{
			clanChatMenu.Show(closeCallback);
		}

		public void HideClanChatWindow()
		{
			clanChatMenu.Hide();
		}

		/// <summary>
		/// Disposes and destroys the city name menu, raises the modal-hidden event, then releases
		/// the asset load.
		/// </summary>
		public void HideCityNameMenu()
		{
			if (cityNameMenu != null)
			{
				cityNameMenu.Dispose();
				Destroy(cityNameMenu.gameObject);
				cityNameMenu = null;

				DispatchEvent(ON_HIDE_MODAL_UI);
				TryUnloadProxy(ChangeCityNameUI.ASSET_ID);
			}
		}

		/// <summary>
		/// This menu is loaded through TryLoadMenu; HideTownHallMenu releases the load.
		/// </summary>
		public void ShowTownHallMenu(Action onComplete)
		{
			HideTownHallMenu();

			// Unlike most loaded menus, this one is parented under cachedTransform.
			if (TryLoadMenu("townhallbuildingmenu"))
			{
				townHallBuildingMenu =
					AssetManager.Instance.Instantiate<GameObject>("townhallbuildingmenu").GetComponent<TownHallBuildingMenu>();
				townHallBuildingMenu.transform.SetParent(cachedTransform, false);
				townHallBuildingMenu.Init(onComplete);
			}
		}

		public void HideTownHallMenu()
		{
			if (townHallBuildingMenu != null)
			{
				townHallBuildingMenu.Dispose();
				Destroy(townHallBuildingMenu.gameObject);
				townHallBuildingMenu = null;
				TryUnloadProxy("townhallbuildingmenu");
			}
		}

		/// <summary>
		/// Forwards the selection progress value for the given placeable to the edit menu.
		/// </summary>
		public void UpdateEditPlaceableProgressBar(Transform placeableTransform, float value)
		{
			editPlaceableMenu.UpdateSelectProgressBar(placeableTransform, value);
		}

		#region old HUD UI

		/// <summary>
		/// Read-only access to menus and widgets. Lazily built ones return null until they are
		/// shown.
		/// </summary>
		public PlaceableShop PlaceableShop
		{
			get { return placeableShop; }
		}

		public TerrainDrawer TerrainDrawer
		{
			get { return terrainDrawer; }
		}

		public EditPlaceableMenu EditPlaceableMenu
		{
			get { return editPlaceableMenu; }
		}

		public InstantCompleteTimerWidget InstantCompleteTimerWidget
		{
			get { return instantCompleteTimerWidget; }
		}

		public TimedOrdersWorldMenu TimedOrdersBuildingmenu
		{
			get { return timedOrdersWorldMenu; }
		}
		
		/// <summary>
		/// Uses an as-cast of the shared base instance, so it returns null whenever that instance
		/// is not a WorldUI.
		/// </summary>
		public static new WorldUI Instance
		{
			get { return WorldViewerUI.instance as WorldUI; }
		}

		public StorageBuildingMenu StorageBuildingMenu
		{
			get { return storageBuildingMenu; }
		}

		public BuildingSwipeMenu BuildingSwipeMenu
		{
			get { return buildingSwipeMenu; }
		}

		public StorageDeltaWidget GoodsStorageDeltaWidget
		{
			get { return goodsStorageDeltaWidget; }
		}

		public StorageDeltaWidget BuildingMaterialsStorageWidget
		{
			get { return buildingMaterialsDeltaWidget; }
		}

		public QuestLogView QuestLogView
		{
			get { return questLogView; }
		}

		public ProductionBuildingMenu ProductionBuildingMenu
		{
			get { return productionBuildingMenu; }
		}

		public AnimalProductionBuildingMenu AnimalProductionBuildingMenu
		{
			get { return animalProductionBuildingMenu; }
		}

		public KittenDescriptionMenu KittenDescriptionMenu
		{
			get { return kittenDescriptionMenu; }
		}

		public FarmBuildingRushHarvestMenu RushHarvestMenu
		{
			get { return rushHarvestMenu; }
		}
		
		public HarvestableTreeBuildingMenu HarvestableTreeBuildingMenu
		{
			get { return harvestableTreeBuildingMenu; }
		}

		/// <summary>
		/// Setting true shows the whole HUD including currency. Setting false hides every part.
		/// buttonsEnabled is left as it is, so a latched HideButtons(true) still holds after
		/// re-enabling.
		/// </summary>
		public bool HudEnabled
		{
			get { return hudEnabled; }
			set
			{
				hudEnabled = value;
				
				if (hudEnabled)
				{
					ShowHud(true);
				}
				else
				{
					HideHud();
				}
			}
		}

		/// <summary>
		/// The getter reports the shop region's IsActive. The setter calls Show or Hide with their
		/// default arguments.
		/// </summary>
		public bool PlaceableShopButtonEnabled
		{
			get { return shopRegion.IsActive; }
			set
			{
				if (value)
				{
					shopRegion.Show();
				}
				else
				{
					shopRegion.Hide();
				}
			}
		}

		public BasicHudRegion LevelProgressRegion
		{
			get { return levelProgressRegion; }
		}

		public BasicHudRegion CurrencyStorageRegion
		{
			get { return currencyStorageRegion; }
		}

		public BasicHudRegion SettingsRegion
		{
			get { return settingsRegion; }
		}

		public BasicHudRegion ShopRegion
		{
			get { return shopRegion; }
		}

		public SocialHudRegion SocialRegion
		{
			get { return socialRegion; }
		}

		public BasicHudRegion AddHCRegion
		{
			get { return addHCRegion; }
		}

		public BasicHudRegion RewardedVideoRegion
		{
			get { return rewardedVideoRegion; }
		}

		public SalesHudRegion SalesHudRegion
		{
			get { return salesHudRegion; }
		}

		/// <summary>
		/// Targets for reward animations: XP goes to the level widget, currencies to their widgets
		/// and storage items to the delta widgets.
		/// </summary>
		public override IDooberReceiver XpDooberReceiver
		{
			get { return levelProgressWidget; }
		}

		public override IDooberReceiver PremiumCurrencyDooberReceiver
		{
			get { return hardCurrencyWidget; }
		}

		public override IDooberReceiver SoftCurrencyDooberReceiver
		{
			get { return softCurrencyWidget; }
		}

		public override IDooberReceiver GoodsStorageDooberReceiver
		{
			get { return goodsStorageDeltaWidget; }
		}

		public override IDooberReceiver BuildingMaterialsStorageDooberReceiver
		{
			get { return buildingMaterialsDeltaWidget; }
		}

		/// <summary>
		/// Looked up with GetComponent on this object at every access.
		/// </summary>
		public override UIPanel BackgroundPanel
		{
			get
			{
				return GetComponent<UIPanel>();
			}
		}

		public override UIPanel ForegroundPanel
		{
			get
			{
				return foregroundPanel;
			}
		}

		/// <summary>
		/// Searched for by child name "Veil" at every access.
		/// </summary>
		public override UIPanel VeilPanel
		{
			get
			{
				return GameObjectUtils.FindChildComponent<UIPanel>(transform, "Veil");
			}
		}

		/// <summary>
		/// Built lazily on first access. If the load fails, it returns null and later accesses try
		/// to load again. Its load is released by the map cleanup in Dispose.
		/// </summary>
		public StarterPackPopup StarterPackPopup
		{
			get
			{
				if (starterPackPopup == null && TryLoadMenu("StarterPack"))
				{
					starterPackPopup =
						AssetManager.Instance.Instantiate<GameObject>("StarterPack")
							.GetComponent<StarterPackPopup>();
					starterPackPopup.transform.SetParent(transform, false);
				}

				return starterPackPopup;
			}
		}

		#endregion

		#region Debug Console Hooks

		/// <summary>
		/// False when no debug console instance exists. Otherwise it reads the console bool,
		/// defaulting to false.
		/// </summary>
		public bool TerrainEditingEnabled =>
			DebugConsole.DebugConsole.Instance != null &&
			DebugConsole.DebugConsole.Instance.GetConsoleBool(DEBUG_TERRAIN_EDITING_ENABLED, false);

		private void OnDebugConsolePropertyUpdated(string propertyName, string propertyValue)
		{
			switch (propertyName)
			{
				case DEBUG_TERRAIN_EDITING_ENABLED:
					bool newEditingEnabled;
					if (bool.TryParse(propertyValue, out newEditingEnabled))
					{
					}
					break;
			}
		}

		#endregion

		/// <summary>
		/// Replaces any open instance and then loads, builds and initialises the UI before
		/// positioning and showing it.
		/// </summary>
		public void ShowEditRepeatableBuildingUI(Action onComplete, BuildingDef buildingDef)
		{
			if (editRepeatableBuildingUI != null)
			{
				HideEditRepeatableBuildingUI();
			}

			if (TryLoadMenu("EditRepeatableBuildingUI"))
			{
				editRepeatableBuildingUI = AssetManager.Instance.Instantiate<GameObject>("EditRepeatableBuildingUI").GetComponent<EditRepeatableBuildingUI>();
				editRepeatableBuildingUI.transform.SetParent(transform, false);
				editRepeatableBuildingUI.Init(onComplete, buildingDef);

				// Places the UI against the panel's bottom-left world corner (index 0), offset by half
				// the widget bounds so that its edge lines up with that corner; x and z are fixed at
				// 0.
				Bounds menuBounds = NGUIMath.CalculateAbsoluteWidgetBounds(editRepeatableBuildingUI.transform);
				Vector3[] panelWorldCorners = GetComponent<UIPanel>().worldCorners;
				Vector3 bottomLeftCorner = panelWorldCorners[0];

				// For example, a bottom-left corner at y = -1.0 and bounds extents.y = 0.2 put the
				// UI's centre at y = -0.8, so its lower edge sits on the panel's bottom edge.
				editRepeatableBuildingUI.transform.position = new Vector3(0, bottomLeftCorner.y + menuBounds.extents.y, 0);

				editRepeatableBuildingUI.Show();
			}
		}

		/// <summary>
		/// Disposes and destroys the UI, then releases its load.
		/// </summary>
		public void HideEditRepeatableBuildingUI()
		{
			if (editRepeatableBuildingUI != null)
			{
				editRepeatableBuildingUI.Dispose();
				Destroy(editRepeatableBuildingUI.gameObject);
				editRepeatableBuildingUI = null;

				TryUnloadProxy("EditRepeatableBuildingUI");
			}
		}

		/// <summary>
		/// Wired to the settings region's button in Reset.
		/// </summary>
		public void OnSettingsButtonClicked()
		{
			ShowSettingsMenu();
		}

		/// <summary>
		/// Every XP change is queued on the level widget. The shop badge is refreshed only when the
		/// level rises, that is when DeltaLevel is above zero.
		/// </summary>
		private void OnXpChanged(XpDeltaContext context)
		{
			EnqueueLevelWidgetProgress(context);

			if (context.DeltaLevel > 0)
			{
				UpdatePlaceableShopBadge();
			}
		}

		/// <summary>
		/// Passes the reward popup properties on as a fire-and-forget popup event.
		/// </summary>
		private void OnLevelUpRewardsClaimed(PropertyContainer popupProperties)
		{
			DispatchEvent(ON_SHOW_FIRE_AND_FORGET_POPUP, popupProperties);
		}

		private void EnqueueLevelWidgetProgress(XpDeltaContext context)
		{
			levelProgressWidget.EnqueueDelta(context);
		}

		/// <summary>
		/// Sets the current and target XP to the same value, so the widget holds that amount with
		/// nothing pending.
		/// </summary>
		private void SetLevelWidgetProgress(long xp)
		{
			levelProgressWidget.SetXp(xp);
			levelProgressWidget.SetTargetXp(xp);
		}

		/// <summary>
		/// Soft and premium changes are queued on their widgets. Any other currency type is ignored
		/// here.
		/// </summary>
		private void OnCurrencyChanged(CurrencyDeltaContext context)
		{
			if (context.CurrencyType == "soft")
			{
				EnqueueSoftCurrencyWidgetBalance(context);
			}
			else if (context.CurrencyType == "premium")
			{
				EnqueueHardCurrencyWidgetBalance(context);
			}
		}

		private void EnqueueHardCurrencyWidgetBalance(CurrencyDeltaContext context)
		{
			hardCurrencyWidget.EnqueueDelta(context);
		}

		private void SetHardCurrencyWidgetBalance(uint balance)
		{
			hardCurrencyWidget.SetValue(balance);
		}

		private void EnqueueSoftCurrencyWidgetBalance(CurrencyDeltaContext context)
		{
			softCurrencyWidget.EnqueueDelta(context);
		}

		private void SetSoftCurrencyWidgetBalance(uint balance, uint capacity)
		{
			softCurrencyWidget.SetValues(balance, capacity);
		}

		/// <summary>
		/// The widget gets the current soft balance together with the new capacity from the
		/// argument, while the label text reads PlayerModel.CoinCapacity.
		/// </summary>
		private void OnMaxSoftCurrencyChanged(int capacity)
		{
			softCurrencyWidget.SetValues((uint)PlayerModel.Instance.CurrencyBalance("soft", null), (uint)capacity);

			softCurrencyCapLabel.text = LocalizationUtils.Get(
				"soft-currency-max", new Dictionary<string, string>
				{
					{ "{CURRENCY}", PlayerModel.Instance.CoinCapacity.ToString() }
				});
		}

		/// <summary>
		/// Uses the region's default Hide and Show arguments, unlike HideHud and ShowHud.
		/// </summary>
		public void HideCurrencies()
		{
			currencyStorageRegion.Hide();
		}

		public void ShowCurrencies()
		{
			currencyStorageRegion.Show();
		}

		/// <summary>
		/// Both capacity handlers refresh both storage widgets from InventoryManager counts and
		/// PlayerModel capacities.
		/// </summary>
		private void OnGoodsStorageCapacityChanged(int capacity)
		{
			UpdateStorageWidgets();
		}
		
		private void OnBuildingMaterialsStorageCapacityChanged(int capacity)
		{
			UpdateStorageWidgets();
		}
		
		/// <summary>
		/// Chooses the widget by the item's storage type, "goods" or "build-mat"; other storage
		/// types queue nothing. Any change to kitten items also refreshes the shop badge.
		/// </summary>
		public void OnInventoryModified(ItemDef.ItemType itemType, string itemId, long itemQuantity, ItemDeltaContext context)
		{
			var itemDef = ItemManager.GetItemDef(itemId);
			var storageType = itemDef.StorageType;

			if (storageType == "goods")
			{
				goodsStorageDeltaWidget.EnqueueDelta(context);
			}
			else if (storageType == "build-mat")
			{
				buildingMaterialsDeltaWidget.EnqueueDelta(context);
			}
			
			if (itemType == ItemDef.ItemType.KITTEN)
			{
				UpdatePlaceableShopBadge();
			}
		}

		/// <summary>
		/// Sets each storage widget to its current stored count against its capacity from
		/// PlayerModel.
		/// </summary>
		public void UpdateStorageWidgets()
		{
			goodsStorageDeltaWidget.UpdateState(InventoryManager.GetStorageInventoryCount("goods"), PlayerModel.Instance.GoodsStorageCapacity);	
			buildingMaterialsDeltaWidget.UpdateState(InventoryManager.GetStorageInventoryCount("build-mat"), PlayerModel.Instance.BuildingMaterialsStorageCapacity);
		}

		/// <summary>
		/// Both storage icons are shown through their delta widgets, optionally with the
		/// full-storage warning animation.
		/// </summary>
		public override void ShowGoodsStorageIcon(bool showWarningFullAnim = false)
		{
			goodsStorageDeltaWidget.Show(showWarningFullAnim);
		}

		public override void ShowBuildingMaterialsStorageIcon(bool showWarningFullAnim = false)
		{
			buildingMaterialsDeltaWidget.Show(showWarningFullAnim);
		}

		/// <summary>
		/// For example, a total of 3 selects NewItems and shows "3". A total of 0 selects Normal,
		/// and the label still shows "0".
		/// </summary>
		private void UpdatePlaceableShopBadge()
		{
			var badgingTotal = ShopManager.GetBadgingContributionTotal();
			shopButtonUIStateController.ChangeState(badgingTotal <= 0 ? STATE_SHOP_BUTTON_NORMAL : STATE_SHOP_BUTTON_NEWITEMS);
			shopButtonBadgeLabel.text = badgingTotal.ToString();
		}

		/// <summary>
		/// Passed to the social and clan hubs as their visit callback. It hides the clan hub, then
		/// raises the visit event with alternating keys and values: worldName "default", userId and
		/// extraData.
		/// </summary>
		private void OnVisitPlayer(string userId, IDictionary<string, object> extraData = null)
		{
			HideclanVH();
			DispatchEvent(ON_VISIT_WORLD_EVENT, new PropertyContainer(new object[] {"worldName", "default", "userId", userId, "extraData", extraData}));
		}
		
		#region Social

		/// <summary>
		/// Does nothing outside WorldState, or when clan chat is already the current action, so a
		/// second chat action is not started.
		/// </summary>
		public void OnChatButtonClicked()
		{
			WorldState worldState = KittyGameStateController.Instance.CurrentState as WorldState;
			if (worldState == null)
			{
				return;
			}

			if (worldState.ActionStateMachine.CurrentState is ClanChatAction)
			{
				return;
			}

			worldState.ActionStateMachine.HandleChangeAction(new ClanChatAction(), null);
		}

		/// <summary>
		/// These button handlers only raise named events. The world state listening to this UI acts
		/// on them.
		/// </summary>
		public void OnExitClicked()
		{
			DispatchEvent("exit_world_event");
		}
		
		public void OnOpenShopClicked()
		{
			DispatchEvent("add_placeable_event");
		}

		public void OnOpenTerrainEditorClicked()
		{
			DispatchEvent("begin_terrain_edit_event");
		}

		/// <summary>The HUD's fishing button: the pond opens over the world.</summary>
		public void OnFishingButtonClicked()
		{
			((WorldState)KittyGameStateController.Instance.CurrentState).ActionStateMachine.HandleChangeAction(new FishingAction(), null);
		}

		public void OnCloseTerrainEditorClicked()
		{
			DispatchEvent("end_terrain_edit_event");
		}

		/// <summary>
		/// These four were given to editPlaceableMenu.Init in Reset as its button callbacks.
		/// </summary>
		public void OnRotatePlaceable()
		{
			DispatchEvent("rotate_placeable_event");
		}

		public void OnStorePlaceable()
		{
			DispatchEvent("store_placeable_event");
		}

		public void OnCancelPlaceableEdit()
		{
			DispatchEvent("cancel_placeable_edit_event");
		}

		public void OnConfirmPlaceableEdit()
		{
			DispatchEvent("confirm_placeable_edit_event");
		}

		/// <summary>
		/// Adds 100 soft currency with "soft" as the source string and applies the change at once.
		/// </summary>
		public void OnAddSoftCurrencyClicked()
		{
			PlayerModel.Instance.CurrencyAdd("soft", 100, "soft").Apply();
		}

		public void OnAddHardCurrencyClicked()
		{
			IAPShopMenu.Show((Action)null);
		}

		/// <summary>
		/// Announces the button press globally before showing the social hub.
		/// </summary>
		public void OnSocialButtonClicked()
		{
			GlobalEventDispatcher.DispatchEvent("SOCIAL_HUB_BTN_PRESSED");
			ShowSocialVH();
		}

		/// <summary>
		/// The hub is loaded and built once and then kept. Every call shows it again with
		/// OnVisitPlayer and the requested tab, where -1 is the default.
		/// </summary>
		public void ShowSocialVH(int targetTab = -1)
		{
			if (socialVH == null)
			{
				if (!TryLoadMenu("SocialHubContainerSmall"))
				{
					return;
				}
				
				socialVH = AssetManager.Instance.Instantiate<UnityEngine.GameObject>("SocialHubContainerSmall").GetComponent<SocialVH>();
				socialVH.transform.SetParent(transform, false);
				socialVH.Init(null);
			}
			
			socialVH.Show(OnVisitPlayer, targetTab);
		}

		public SocialVH SocialVH
		{
			get { return socialVH; }
		}

		public void OnGuildButtonClicked()
		{
			ShowClanVH(ClanVH.ClanVHStates.Clan);
		}

		/// <summary>
		/// The hub is loaded and built on first use. Each Show passes OnClanVHHidden, which
		/// disposes, destroys and unloads it, so a later show loads it again.
		/// </summary>
		public void ShowClanVH(ClanVH.ClanVHStates initialState, int initialTab = 0, PropertyContainer data = null)
		{
			if (clanVH == null)
			{
				if (!TryLoadMenu("ClanVH"))
				{
					return;
				}

				clanVH = AssetManager.Instance.Instantiate<GameObject>("ClanVH").GetComponent<ClanVH>();
				clanVH.transform.SetParent(transform, false);
				clanVH.Init();
			}
			
			clanVH.Show(initialState, initialTab, data, OnClanVHHidden, OnVisitPlayer);
		}

		private void OnClanVHHidden()
		{
			if(clanVH != null)
			{
				clanVH.Dispose();
				UnityEngine.Object.Destroy(clanVH.gameObject);
				clanVH = null;
				
				TryUnloadProxy("ClanVH");
			}
		}

		/// <summary>
		/// Only asks the hub to hide. The teardown happens when the hub calls OnClanVHHidden.
		/// </summary>
		public void HideclanVH()
		{
			if (clanVH != null)
			{
				clanVH.Hide();
			}
		}

		/// <summary>
		/// Works like ShowClanVH, except the hidden callback goes to Init once rather than to every
		/// Show.
		/// </summary>
		public void OnCompetitionButtonClicked()
		{
			if (this.competitionHub == null)
			{
				if (!TryLoadMenu("SocialCompetitionContainer"))
				{
					return;
				}

				this.competitionHub = AssetManager.Instance.Instantiate<UnityEngine.GameObject>("SocialCompetitionContainer").GetComponent<CompetitionVH>();
				this.competitionHub.transform.SetParent(this.transform, false);
				this.competitionHub.Init(this.OnCompetitionHubHidden);
			}
			
			this.competitionHub.Show();
		}
		
		/// <summary>
		/// Disposes and destroys the competition hub once it has hidden, clears the field and
		/// releases its load.
		/// </summary>
		private void OnCompetitionHubHidden()
		{
			if(this.competitionHub != null)
			{
				this.competitionHub.Dispose();
				UnityEngine.Object.Destroy(this.competitionHub.gameObject);
				this.competitionHub = null;
				
				TryUnloadProxy("SocialCompetitionContainer");
			}
		}

		/// <summary>
		/// Only asks the hub to hide. The teardown happens through OnCompetitionHubHidden.
		/// </summary>
		public void HideCompetitionHub()
		{
			if (competitionHub != null)
			{
				competitionHub.Hide(false);
			}
		}

		#endregion
	}
}
