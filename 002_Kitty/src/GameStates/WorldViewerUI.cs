/*
 * Base container for world UIs. It exposes itself through a static Instance, loads menus on demand
 * and lazily creates a shared character dialog. Reset registers the instance and hands the
 * subclass's panels to PanelManager. Dispose releases the dialog and its loaded asset and clears
 * Instance. LoadAndShow shows a loading panel, then loads and instantiates a menu asset. It lets
 * the caller wire the menu up with a completion action, and that action destroys the menu, unloads
 * the asset and reports success.
 */
using System;
using Core;
using Core.AssetManager;
using gs;
using gs.log;
using Kitty.GameStates.World;
using Kitty.GameStates.World.UI;
using Kitty.GameStates.World.UI.Dialog;
using Kitty.GameStates.WorldViewer;
using Kitty.GameStates.WorldViewer.UI;
using Kitty.Managers;
using Kitty.Tracking;
using Kitty.UI;
using UnityEngine;

namespace Kitty.GameStates
{
	/// <summary>
	/// Base UI container for states that show the game world.
	/// </summary>
	public abstract class WorldViewerUI : BaseGameStateContainer
	{
		#region Public implementation methods

		public override void Reset()
		{
			base.Reset();
			
			instance = this;
			cachedTransform = transform;
			
			PanelManager.Init(BackgroundPanel, ForegroundPanel, KittyGameStateController.Instance.OverlayContainer.GetComponent<UIPanel>(), VeilPanel);
		}
		
		public override void Dispose()
		{
			base.Dispose();

			if (characterDialogLoadProxy != null)
			{
				AssetManager.Instance.UnloadAssets(characterDialogLoadProxy.LoadId);
				characterDialogLoadProxy = null;
			}

			if (characterDialog != null && characterDialog.gameObject != null)
			{
				characterDialog.Dispose();
				characterDialog.transform.SetParent(null);
				Destroy(characterDialog.gameObject);
			}

			characterDialog = null;

			// Clears the static reference only if it still points here, so disposing an older
			// container does not clear a newer one.
			if (instance == this)
			{
				instance = null;
			}
		}

		#endregion
		
		#region Public methods
		public void GiveFocus(IFocusHandler focusHandler)
		{
			// Listeners read the handler under the "focusHandler" key.
			DispatchEvent(ON_GIVE_FOCUS, new PropertyContainer("focusHandler", focusHandler));
		}

		public void LoadAndShow<T>(string assetId, Action<T, Action> init, Action<bool> onCompleted) where T : BaseMenu
		{
			ShowLoadingPanel();

			AssetManager.Instance.LoadAssetAsync(
				assetId,
				proxy =>
				{
					HideLoadingPanel();
					
					// The menu is parented without keeping its world position, so it takes this
					// container's transform.
					var menu = AssetManager.Instance.Instantiate<GameObject>(assetId).GetComponent<T>();
					menu.transform.SetParent(transform, false);
					// init runs before Show, so handlers such as Completed are attached before the
					// menu appears. The callback passed to init is the only place that destroys
					// the menu and unloads its asset.
					init(menu, () =>
					{
						Destroy(menu.gameObject);
						AssetManager.Instance.UnloadAssets(proxy.LoadId);
						onCompleted(true);
					});
					
					menu.Show();
				},
				err =>
				{
					// On failure no menu exists, so init never runs and the caller only receives
					// onCompleted(false).
					logger.Error("Unable to load menu of type {0}: {1}", typeof(T).Name, err);
					HideLoadingPanel();

					onCompleted(false);
				});
		}

		#endregion
		
		#region Public properties
		
		public static WorldViewerUI Instance
		{
			get
			{
				return instance;
			}
		}

		public abstract InvalidActionManager InvalidActionManager { get; }
		public abstract IDooberReceiver XpDooberReceiver { get; }
		public abstract IDooberReceiver PremiumCurrencyDooberReceiver { get; }
		public abstract IDooberReceiver SoftCurrencyDooberReceiver { get; }
		public abstract IDooberReceiver GoodsStorageDooberReceiver { get; }
		public abstract IDooberReceiver BuildingMaterialsStorageDooberReceiver { get; }
		public CharacterDialog CharacterDialog
		{
			get
			{
				// The dialog is loaded synchronously on first access. If any step fails, whatever
				// was already loaded or instantiated is released and null is returned, so a later
				// access tries again.
				if (characterDialog == null)
				{
					SyncAssetLoadResult syncAssetLoadResult = AssetManager.Instance.LoadAssetSync("CharacterDialog");
					if (!syncAssetLoadResult.Success)
					{
						logger.Error("Unable to load {0} with error {1}.", "CharacterDialog", syncAssetLoadResult.AssetLoadError.Message);
						return null;
					}
					
					GameObject characterDialogObject;
					if (!AssetManager.Instance.TryInstantiate("CharacterDialog", out characterDialogObject))
					{
						logger.Error("Could not instantiate object with asset id '{0}'", "CharacterDialog");
						AssetManager.Instance.UnloadAssets(syncAssetLoadResult.AssetLoadProxy.LoadId);
						return null;
					}

					characterDialog = characterDialogObject.GetComponent<CharacterDialog>();
					if (characterDialog == null)
					{
						logger.Error("Could not find CharacterDialog component on instantiated object with asset id '{0}'", "CharacterDialog");
						Destroy(characterDialogObject);
						AssetManager.Instance.UnloadAssets(syncAssetLoadResult.AssetLoadProxy.LoadId);
						return null;
					}

					// Kept so Dispose can unload the dialog's asset.
					characterDialogLoadProxy = syncAssetLoadResult.AssetLoadProxy;
				}
				
				return characterDialog;
			}
		}

		#endregion
		
		#region Implementation methods
	
		public abstract void ShowLoadingPanel();
		public abstract void HideLoadingPanel();
		public abstract void ShowBuildingMaterialsStorageIcon(bool showWarningFullAnim = false);
		public abstract void ShowGoodsStorageIcon(bool showWarningFullAnim = false);

		public abstract UIPanel BackgroundPanel { get; }
		public abstract UIPanel ForegroundPanel { get; }
		public abstract UIPanel VeilPanel { get; }

		#endregion
		
		#region Private / Protected properties
		
		protected Transform cachedTransform;
		
		#endregion
		
		#region Private / Protected implementation methods
		
		public const string ON_GIVE_FOCUS = "OnGiveFocus";
		public const string ON_MANAGE_FEEDING = "OnManageFeeding";
		
		private CharacterDialog characterDialog;
		private AssetLoadProxy characterDialogLoadProxy;

		protected static WorldViewerUI instance;

		private static readonly gs.log.Logger logger = LoggerFactory.GetLogger<WorldViewerUI>();
		
		#endregion
		
	}
}
