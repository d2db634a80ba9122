/*
 * Drives the world game state end to end through the test harness. Tests boot into the world, act
 * through UI events, model changes, taps and queued pointer input, then pump engine frames. They
 * assert on the action state machine's current state, on HUD texts read from the host's scene
 * dump, on balances and on captured log output. Small nested classes stand in for an event
 * listener, a focus handler and a grid. The expected numbers rest on the boot data: level 1, 0 of
 * 10 XP, 1000 of 5000 coins and 50 gems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core;
using Example;
using gs.data;
using Kitty.DataModel;
using Kitty.GameStates;
using Kitty.GameStates.World;
using Kitty.GameStates.World.Actions;
using Kitty.GameStates.World.Doobers;
using Kitty.GameStates.WorldViewer;
using Kitty.Managers;
using Kitty.Social;
using Kitty.UI;
using Kitty.Utils;
using UnityEngine;
using Xunit;

namespace Kitty.Tests
{
	public class WorldTests
	{
		// Records the global events of the given types until disposed.
		class Events : IEventHandler, IDisposable
		{
			/// <summary>
			/// Seen and Data grow in step, so index i of each belongs to the same event.
			/// </summary>
			public readonly List<string> Seen = new List<string>();
			public readonly List<object> Data = new List<object>();
			readonly string[] types;
			/// <summary>
			/// Subscribes on construction; tests hold it in a using block so Dispose unsubscribes
			/// even when an assert throws, and no stale listener reaches later code.
			/// </summary>
			public Events(params string[] types) { this.types = types; foreach (string t in types) GlobalEventDispatcher.Subscribe(t, this); }
			public void HandleEvent(string e, object d) { Seen.Add(e); Data.Add(d); }
			public void Dispose() { foreach (string t in types) GlobalEventDispatcher.Unsubscribe(t, this); }
		}

		class Focus : IFocusHandler
		{
			/// <summary>
			/// Starts as an empty delegate so End can raise it with no subscriber.
			/// </summary>
			public event EventHandler FocusEnded = delegate { };
			public string Log = "";
			public void OnBeginFocus() { Log += "begin;"; }
			public void OnEndFocus() { Log += "end;"; }
			/// <summary>
			/// Raising FocusEnded is what takes the world out of FocusAction; CameraActions expects
			/// the log "begin;end;" and a return to IdleAction.
			/// </summary>
			public void End() { FocusEnded(this, EventArgs.Empty); }
		}

		class Grid : IGrid
		{
			public int Width { get; set; }
			public int Height { get; set; }
			public IList<ICell> Cells { get; set; }
			/// <summary>
			/// Identity orientation, so a cell's index is its position in Cells.
			/// </summary>
			public int GetOrientedCellIndex(int index) { return index; }
		}

		class Cell : ICell { public int I; }

		/// <summary>
		/// Both properties read Game.World on every use, so they follow a world that is rebuilt
		/// after leaving and coming back.
		/// </summary>
		static WorldUI UI { get { return Game.World.Container; } }
		static object Current { get { return Game.World.ActionStateMachine.CurrentState; } }

		/// <summary>
		/// Reads a private field by name through Game.Field.
		/// </summary>
		static T F<T>(object target, string field)
		{
			return Game.Field<T>(target, field);
		}

		/// <summary>
		/// HUD label paths relative to UIRoot/WorldUI.
		/// </summary>
		const string Level = "levelProgressWidget/levelLabel", Xp = "levelProgressWidget/progressBarWidget/valuesWidget/label",
			Coins = "softCurrencyWidget/progressBarWidget/valuesWidget/label", Gems = "hardCurrencyWidget/fixedTimeTweeningTextWidget/label",
			Cap = "softCurrencyCapLabel", Goods = "goodsStorageDeltaWidget/label", Mats = "buildingMaterialsDeltaWidget/label";

		// The texts of the HUD labels under these paths, joined by '|'.
		static string Labels(params string[] paths)
		{
			List<string> dump = Host.Dump();
			// Dump lines look like "path: text". First throws if a label is missing, and splitting
			// at the first ": " keeps colons inside the text, so "Max coins: 5000" stays whole.
			return string.Join("|", paths.Select(p => dump.First(l => l.StartsWith("UIRoot/WorldUI/" + p + ": ")).Split(": ", 2)[1]));
		}

		static SoftCurrencyWidget CoinWidget { get { return F<SoftCurrencyWidget>(UI, "softCurrencyWidget"); } }

		/// <summary>
		/// Runs n engine frames, each Host.FrameSeconds long.
		/// </summary>
		static void Frames(int n) { EngineLoop.Run(n, Host.FrameSeconds); }

		/// <summary>
		/// Takes key, value pairs and needs an even count; Globals("a", 1, "b", true) sets
		/// globals.a to 1 and globals.b to true in the config.
		/// </summary>
		static void Globals(params object[] pairs) { for (int i = 0; i < pairs.Length; i += 2) Data.Set(KittyDataManager.Config, "globals." + pairs[i], pairs[i + 1]); }

		// Queues pointer positions (x, y pairs), held down; with release the last one lets go.
		static void Pointer(bool release, params float[] xy)
		{
			// Every pair is held except, with release, the last one; Pointer(true, 140, 100) has
			// one pair, i is 0, and 0 < 0 fails, so that position lets go.
			for (int i = 0; i < xy.Length; i += 2) EngineLoop.SetPointer(new Vector2(xy[i], xy[i + 1]), !release || i < xy.Length - 2);
		}

		[Fact]
		public void EnterTheWorld()
		{
			string log;
			using (Events events = new Events("WORLD_INITIALIZED"))
			{
				// Output.Of captures the log printed during boot.
				log = Output.Of(Game.Boot);
				// The world announces WORLD_INITIALIZED exactly once per boot.
				Assert.Single(events.Seen);
			}
			Assert.Same(UI, WorldViewerUI.Instance);
			Assert.NotNull(Game.World.World);
			Assert.Equal("mus_gameloop", AudioManager.CurrentMusic);
			// Keeps FLOW log lines, takes the fourth quote-delimited field as the step name, and
			// tags START lines with + and all others with -.
			List<string> flow = log.Split('\n').Where(l => l.Contains("\"item_type\":\"FLOW\"")).Select(l => l.Split('"')[3] + (l.Contains("START") ? "+" : "-")).ToList();
			// Steps before worldoninit starts are skipped; the world step opens before and closes
			// after the nested asset, quest and init steps.
			Assert.Equal(new[] { "worldoninit+", "worldoninit-", "world+", "worldassets+", "worldassets-", "worldquest+", "worldquest-", "initworld+", "initworld-", "world-" }, flow.SkipWhile(f => f != "worldoninit+"));
			// One character is loaded per entry under world.characters in the state.
			Assert.Equal(Data.Get<IDictionary<string, object>>(KittyDataManager.State, "world.characters").Count, Kitty.Characters.CharacterManager.AllCharacters.Count);
		}

		[Fact]
		public void IntroWaitsForTheCutsceneWhenAsked()
		{
			Game.Boot();
			// Enters World again, this time asking it to wait for the cutscene event.
			KittyGameStateController.Instance.ChangeState("World", new PropertyContainer("worldName", "Default", "waitForCutsceneEvent", true));
			Game.RunUntil(() => Game.World.Container != null && Current != null);
			Frames(40);
			// Forty frames later the intro is still held in IntroPrepAction, waiting for the
			// transition event.
			Assert.IsType<IntroPrepAction>(Current);
			// The transition event moves straight to IntroAction without a frame running.
			UI.DispatchEvent("EnterWorldStateTransition.TRANSITION_FINISHED_EVENT");
			Assert.IsType<IntroAction>(Current);
			Game.RunUntil(() => Current is IdleAction);
		}

		[Fact]
		public void HudValuesOnEntry()
		{
			Game.Boot();
			// Boot values: level 1, 0 of 10 XP, 1000 of 5000 coins with a cap of 5000, 50 gems, 8
			// of 50 goods, and the shop badge total.
			Assert.Equal("1|0 of 10|1000 of 5000|Max 5000|Max coins: 5000|50|8 of 50|" + ShopManager.GetBadgingContributionTotal(),
				Labels(Level, Xp, Coins, "softCurrencyWidget/maxLabel", Cap, Gems, Goods, "shopButtonBadgeLabel"));
		}

		[Fact]
		public void HudFollowsTheModel()
		{
			Game.Boot();
			PlayerModel player = PlayerModel.Instance;
			string log = Output.Of(() =>
			{
				// 50 boot gems plus 7 makes the 57 checked below.
				player.CurrencyAdd("premium", 7, null).Apply();
				Frames(1);
				// Spending 200 coins plays the spend animation and no coin-receive sound.
				player.CurrencyAdd("soft", -200, null).Apply();
				InventoryManager.AddLootInventoryItem("bread", 3, null, null, null).Apply();
				InventoryManager.AddLootInventoryItem("planks", 2, null, null, null).Apply();
				// 12 XP against the 10 needed for level 2 gives level 2 with 2 of 20.
				player.XpAdd(12).Apply();
				Frames(20);
			});
			Func<string, string> held = storage => InventoryManager.GetStorageInventoryCount(storage) + " of 50";
			Assert.Equal("57|" + held("goods") + "|" + held("build-mat") + "|2|2 of 20", Labels(Gems, Goods, Mats, Level, Xp));
			// The bar targets 1000 − 200 = 800 before any level-up coins arrive.
			Assert.Equal(800, F<ProgressBarWidget>(CoinWidget, "progressBarWidget").DesiredValue);
			Assert.Contains("HUDCurrencySpend", F<Animation>(CoinWidget, "currencyAnimation").PlayedClips);
			Assert.True(log.Contains("Play sfx_collect_gems") && log.Contains("Play sfx_receive_xp") && !log.Contains("Play sfx_receive_coin"));
			// A capacity change re-sets the coin bar and the cap label.
			Data.Set(KittyDataManager.State, "account.coincapacity", 6000);
			player.UpdateAttributes();
			// The level-up's 100 coins are claimed with the XP; the bar shows them once the popup's doobers land.
			Assert.Equal("Max coins: 6000|900 of 6000", Labels(Cap, Coins));
		}

		[Fact]
		public void AddHundredCoins()
		{
			Game.Boot();
			// A drag at 0, 0 on a button taps it.
			string log = Output.Of(() => Host.Drag("addSoftCurrencyButton", 0, 0));
			// The balance changes at once, but the label only reaches 1100 after the frames below.
			Assert.Equal(1100, PlayerModel.Instance.CurrencyBalance("soft"));
			Frames(30);
			Assert.Equal("1100 of 5000", Labels(Coins));
			Assert.Contains("Play sfx_receive_coin", log);
		}

		[Fact]
		public void HudVisibility()
		{
			Game.Boot();
			BasicHudRegion level = UI.LevelProgressRegion;
			Assert.True(level.IsActive && UI.PlaceableShopButtonEnabled);
			UI.HideHud();
			Assert.False(level.IsActive || UI.PlaceableShopButtonEnabled);
			Assert.Equal("HUDAnimSectionOut", F<Animation>(level, "regionAnimation").PlayedClips.Last());
			// While HudEnabled is false, ShowHud and ShowButtons leave the HUD hidden; setting it
			// back to true shows it again.
			UI.HudEnabled = false;
			UI.ShowHud();
			UI.ShowButtons(true);
			Assert.False(level.IsActive || UI.PlaceableShopButtonEnabled);
			UI.HudEnabled = true;
			Assert.True(level.IsActive && UI.PlaceableShopButtonEnabled);
			// After HideButtons(true), a plain ShowButtons keeps the shop button off; only
			// ShowButtons(true) brings it back.
			UI.HideButtons(true);
			UI.ShowButtons();
			Assert.False(UI.PlaceableShopButtonEnabled);
			UI.ShowButtons(true);
			Assert.True(UI.PlaceableShopButtonEnabled);
			// The quest log region stays inactive throughout.
			Assert.False(F<QuestLogRegion>(UI, "questLogRegion").IsActive);
		}

		[Fact]
		public void SocialHudRegionFollowsGatesAndCounts()
		{
			Game.Boot();
			SocialHudRegion region = F<SocialHudRegion>(UI, "socialRegion");
			Globals("social-hub-unlock-level", 2, "clan-feature-enabled", true);
			UI.ShowButtons();
			// At level 1 with an unlock level of 2, the hub button stays hidden while the clan
			// button shows; chat is off.
			Assert.Equal("False,True,False", string.Join(",", new[] { "socialHubButton", "clanButton", "chatButton" }.Select(b => F<GameObject>(region, b).activeSelf)));
			SocialNotificationCenter.Instance.SetNotificationCount(SocialNotificationType.SocialHub, 3);
			Assert.True(F<GameObject>(region, "socialNotificationGO").activeSelf);
			Assert.Equal("3", Labels("socialRegion/socialNotificationGO/socialNotificationLabel"));
			// A count of zero hides the badge, and its label with it.
			SocialNotificationCenter.Instance.SetNotificationCount(SocialNotificationType.SocialHub, 0);
			// The count goes with its badge.
			Assert.DoesNotContain(Host.Dump(), l => l.Contains("socialNotificationLabel"));
			// Lowering the unlock level to 1 and showing the buttons again makes the hub button
			// pressable.
			Globals("social-hub-unlock-level", 1);
			UI.ShowButtons();
			using (Events events = new Events("SOCIAL_HUB_BTN_PRESSED"))
			{
				Host.Drag("socialHubButton", 0, 0);
				Assert.Single(events.Seen);
			}
		}

		[Fact]
		public void FeatureGates()
		{
			Game.Boot();
			// A missing switch is off.
			Data.Del(KittyDataManager.Config, "globals.visiting-feature-enabled");
			Assert.False(SocialGate.VisitingFeatureEnabled);
			Globals("clan-feature-enabled", false, "clan-chat-feature-enabled", true, "clan-comp-enabled", true);
			// Clan chat and clan competition stay off while the clan feature itself is off,
			// whatever their own switches say.
			Assert.False(SocialGate.ClanChatFeaturedEnabled || SocialGate.ClanCompFeatureEnabled);
			Globals("clan-feature-enabled", true);
			Assert.True(SocialGate.ClanChatFeaturedEnabled && SocialGate.ClanCompFeatureEnabled && SocialGate.ClanFeatureUnlocked);
			Data.Set(KittyDataManager.State, "world.buildings.clubhouse.state", "Constructing");
			// A clubhouse still under construction keeps the clan feature locked.
			Assert.False(SocialGate.ClanFeatureUnlocked);
			// An empty required quest id means helping needs no completed quest.
			Globals("helping-feature-enabled", true, "social-help-required-completed-quest-id", "");
			Assert.True(SocialGate.HelpingFeatureEnabled);
			Globals("social-help-required-completed-quest-id", "quest-never-done");
			// A required quest the player has not completed turns helping off.
			Assert.False(SocialGate.HelpingFeatureEnabled);
		}

		[Fact]
		public void ActionMachineFollowsUiEvents()
		{
			Game.Boot();
			using (Events events = new Events("WILL_CHANGE_ACTION_EVENT", "ACTION_CHANGED_EVENT"))
			{
				UI.DispatchEvent(WorldUI.ON_SHOW_MODAL_UI);
				ModalUiAction modal = Assert.IsType<ModalUiAction>(Current);
				Assert.Equal(new[] { "WILL_CHANGE_ACTION_EVENT", "ACTION_CHANGED_EVENT" }, events.Seen);
				// Both events carry the new action as their data.
				Assert.All(events.Data, d => Assert.Same(modal, d));
				// Away from idle a change replaces the current action and keeps the stack below.
				UI.DispatchEvent(WorldViewerUI.ON_MANAGE_FEEDING, new PropertyContainer("centerOnBuildingId", "bakery-1"));
				ManageFeedingBuildingAction feeding = Assert.IsType<ManageFeedingBuildingAction>(Current);
				PropertyContainer feedingData = F<PropertyContainer>(feeding, "stateData");
				Assert.Equal("bakery-1", feedingData.Get<string>("centerOnBuildingId"));
				// focusCameraOnBuilding was not passed in and reads false.
				Assert.False(feedingData.Get<bool>("focusCameraOnBuilding"));
				UI.DispatchEvent(WorldUI.ON_HIDE_MODAL_UI);
				Assert.IsType<IdleAction>(Current);
				Assert.Equal(4, events.Seen.Count);
			}
			Host.Drag("shopButton", 0, 0);
			// The shop button starts placing a new item.
			Assert.IsType<AddPlaceableAction>(Current);
		}

		[Fact]
		public void QueuedActionsRunFirstInFirstOut()
		{
			Game.Boot();
			// The modal action is current, so queued actions must wait.
			UI.DispatchEvent(WorldUI.ON_SHOW_MODAL_UI);
			ModalUiAction first = new ModalUiAction();
			Game.World.QueueAction(first, null);
			// Passing true skips an action whose type is already queued, so the queue holds only
			// ModalUiAction and IntroAction.
			Game.World.QueueAction(new ModalUiAction(), null, true);
			Game.World.QueueAction(new IntroAction(), null, true);
			Assert.Equal(new[] { typeof(ModalUiAction), typeof(IntroAction) }, Game.World.QueuedActions.Select(q => q.Action.GetType()));
			Frames(1);
			// Nothing leaves the queue while the modal UI is up.
			Assert.Equal(2, Game.World.QueuedActions.Count);
			UI.DispatchEvent(WorldUI.ON_HIDE_MODAL_UI);
			Frames(1);
			// Hiding the modal runs the oldest queued action first and leaves IntroAction waiting.
			Assert.Same(first, Current);
			Assert.Single(Game.World.QueuedActions);
		}

		[Fact]
		public void LevelUpRewardsAreClaimedAndShown()
		{
			Game.Boot();
			// 30 XP from 0 of 10 crosses two levels, and two actions are queued.
			PlayerModel.Instance.XpAdd(30).Apply();
			Assert.Equal(2, Game.World.QueuedActions.Count);
			Frames(1);
			Assert.IsType<ShowFireAndForgetPopupAction>(Current);
			Assert.Equal(new[] { "levelLabel: Level 2", "rewardIcons0/quantityLabel: 100", "rewardIcons1/quantityLabel: 5" }, Game.Shown("UIRoot/levelup/"));
			Game.TapPopupButton("button");
			Frames(20);
			Assert.Equal("levelLabel: Level 3", Game.Shown("UIRoot/levelup/")[0]);
			Game.TapPopupButton("button");
			Frames(20);
			// Each level pays 100 coins and 5 gems: 1000 + 200 = 1200 coins and 50 + 10 = 60 gems.
			Assert.Equal(new[] { 1200, 60 }, new[] { "soft", "premium" }.Select(c => PlayerModel.Instance.CurrencyBalance(c)));
			Assert.IsType<IdleAction>(Current);
			// A level with no loot table is announced all the same, with no rewards, and so is the next.
			Data.Get<IDictionary<string, object>>(KittyDataManager.Config, "accountlevelrewards").Remove("l4");
			PlayerModel.Instance.XpAdd(70).Apply();
			Frames(20);
			Assert.Equal(new[] { "levelLabel: Level 4" }, Game.Shown("UIRoot/levelup/"));
			Game.TapPopupButton("button");
			Frames(20);
			Assert.Equal("levelLabel: Level 5", Game.Shown("UIRoot/levelup/")[0]);
		}

		[Fact]
		public void CameraActions()
		{
			Game.Boot();
			Vector3 start = WorldCamera.ActiveInstance.transform.position;
			// Holds the pointer and drags 40 to the right.
			Pointer(false, 100, 100, 140, 100);
			Frames(2);
			Assert.IsType<DragCameraAction>(Current);
			Pointer(true, 140, 100);
			Frames(3);
			Assert.IsType<IdleAction>(Current);
			// The camera moves opposite to the drag, so its x drops.
			Assert.True(WorldCamera.ActiveInstance.transform.position.x < start.x);

			Focus focus = new Focus();
			UI.GiveFocus(focus);
			Assert.IsType<FocusAction>(Current);
			focus.End();
			Assert.IsType<IdleAction>(Current);
			Assert.Equal("begin;end;", focus.Log);

			UI.DispatchEvent(WorldState.USE_DEBUG_CAMERA_EVENT);
			// The debug camera hides the HUD and the world camera.
			Assert.False(UI.LevelProgressRegion.IsActive || WorldCamera.ActiveInstance.gameObject.activeSelf);
			DebugCamera debug = DebugCamera.ActiveInstance;
			Assert.True(debug.gameObject.activeSelf);
			// A released 40-unit vertical drag moves the debug camera off the origin.
			Pointer(true, 100, 100, 100, 120, 100, 140, 100, 140);
			Frames(4);
			Assert.NotEqual(Vector3.zero, debug.transform.position);
			debug.DebugCameraUI.OnExitClicked();
			Assert.IsType<IdleAction>(Current);
			// Exiting the debug camera restores the HUD and the world camera and returns to idle.
			Assert.True(UI.LevelProgressRegion.IsActive && WorldCamera.ActiveInstance.gameObject.activeSelf && !debug.gameObject.activeSelf);
		}

		[Fact]
		public void LeaveTheWorldAndComeBack()
		{
			Game.Boot();
			SoftCurrencyWidget old = CoinWidget;
			string log = Output.Of(() => Host.Drag("exitButton", 0, 0));
			Assert.IsType<LandingState>(KittyGameStateController.Instance.CurrentState);
			Assert.Null(WorldViewerUI.Instance);
			Assert.Null(AudioManager.CurrentMusic);
			PlayerModel.Instance.CurrencyAdd("soft", 100, null).Apply();
			// The old widget stays detached from the model after leaving and keeps 1000.
			Assert.Equal(1000, F<ProgressBarWidget>(old, "progressBarWidget").DesiredValue);
			// Landing loads again and enters the world anew, twice; the ads start each time.
			Func<bool> idle = () => Game.World != null && Current is IdleAction;
			log += Output.Of(() => Game.RunUntil(idle));
			log += Output.Of(() => { Host.Drag("exitButton", 0, 0); Game.RunUntil(idle); });
			Assert.DoesNotContain("Exception", log);
			// Split yields one more piece than there are matches, so subtracting 1 counts the two
			// ad initialisations.
			Assert.Equal(2, log.Split("DefaultAdManager: Successfully initialized.").Length - 1);
			Assert.NotSame(old, CoinWidget);
			// The same player comes back, coins and all.
			Assert.Equal(1100, PlayerModel.Instance.CurrencyBalance("soft"));
		}

		[Fact]
		public void LeaveForAVisitOnlyWhenVisitingIsOn()
		{
			Game.Boot();
			// OnVisitPlayer is non-public, so it is reached through reflection.
			MethodInfo visit = typeof(WorldUI).GetMethod("OnVisitPlayer", BindingFlags.Instance | BindingFlags.NonPublic);
			Globals("visiting-feature-enabled", false);
			using (Events events = new Events("ON_VISIT"))
			{
				// With visiting off, the call raises no event and the world state stays current.
				visit.Invoke(UI, new object[] { "player-9", null });
				Assert.Empty(events.Seen);
				Assert.IsType<WorldState>(KittyGameStateController.Instance.CurrentState);
				Globals("visiting-feature-enabled", true);
				visit.Invoke(UI, new object[] { "player-9", new Dictionary<string, object> { { "from", "hub" } } });
				Assert.Single(events.Seen);
				Assert.Equal("Visit", KittyGameStateController.Instance.CurrentState.Name);
			}
		}

		[Fact]
		public void LootRollsClaimsAndFlies()
		{
			Game.Boot();
			Data.Set(KittyDataManager.Config, "loottables.or.pick", Data.Obj("items", new List<object> { Data.Obj("itemid", "bread", "min", 2, "weight", 0), Data.Obj("itemid", "planks", "min", 1, "max", 3) }));
			Data.Set(KittyDataManager.Config, "loottables.and.pick", Data.Obj("items", new List<object> { Data.Obj("itemid", "soft", "min", 5) }));
			// Only the "and" table's item comes back; its min of 5 times the count of 3 gives
			// soft:15.
			Assert.Equal("soft:15", string.Join(",", LootManager.GetLoot("pick", 3).Select(l => l.ItemId + ":" + l.Count)));
			Data.Del(KittyDataManager.Config, "loottables.and.pick");
			// With the "and" table gone, one item is picked from the "or" table; bread's weight of
			// 0 keeps it out, and planks at 1 to 3 times 2 gives 2 to 6.
			LootModel planks = Assert.Single(LootManager.GetLoot("pick", 2));
			Assert.InRange(planks.Count, 2, 6);
			// A missing table yields no loot and logs the name.
			string log = Output.Of(() => Assert.Empty(LootManager.GetLoot("nothing")));
			Assert.Contains("Could not find loot table 'nothing'", log);
			Data.Set(KittyDataManager.Config, "loottables.gachabox.box", Data.Obj("items", new List<object>()));
			// A missing box yields null, and repeated reads of one box return the same model.
			Assert.True(LootManager.GetGachaBoxModel("none") == null && LootManager.GetGachaBoxModel("box") == LootManager.GetGachaBoxModel("box"));

			Assert.Equal(new object[] { UI.BuildingMaterialsStorageDooberReceiver, UI.SoftCurrencyDooberReceiver, UI.XpDooberReceiver, UI.GoodsStorageDooberReceiver },
				new[] { "planks", "soft", "xp", "kitten-tabby" }.Select(LootManager.GetLootDooberReceiver));

			long bread = InventoryManager.InventoryItemCount("bread");
			// The claim is made first; the doobers then fly using its delta context.
			IDeltaContext claim = LootManager.ClaimLoot(new LootModel("bread", 4), "test", "claim");
			LootManager.CreateTweeningLootDoober(claim, "bread", 4, Vector3.zero);
			LootManager.CreateTweeningLootDoober(claim, "xp", 4, Vector3.zero);
			LootManager.CreateTweeningLootDoober(claim, "nothing", 4, Vector3.zero);
			// The unknown "nothing" item makes no doober, leaving bread and XP.
			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Doober>().Length);
			Frames(20);
			// Bread rises by exactly the 4 claimed once the doobers land.
			Assert.Equal(bread + 4, InventoryManager.InventoryItemCount("bread"));

			Assert.Equal(new object[] { "bread", "soft-currency" }, new[] { "bread", "soft" }.Select(i => LootManager.GetTooltipDataForLoot(i)["header_loc_id"]));
			// A kitten has no loot tooltip data.
			Assert.Null(LootManager.GetTooltipDataForLoot("kitten-tabby"));
		}

		[Fact]
		public void LoadingPanelMenuLoaderAndDialog()
		{
			Game.Boot();
			LoadingMenu panel = F<LoadingMenu>(UI, "loadingPanel");
			UI.ShowLoadingPanel();
			Assert.True(panel.gameObject.activeSelf);
			bool? done = null;
			Action close = null;
			BaseMenu shown = null;
			UI.LoadAndShow<BaseMenu>("SomeMenu", (menu, closeMenu) => { shown = menu; close = closeMenu; }, ok => done = ok);
			// The menu loads over later frames, not during the call.
			Assert.Null(shown);
			Game.RunUntil(() => shown != null, 10);
			// The loading panel hides once the menu is shown.
			Assert.False(panel.gameObject.activeSelf);
			Assert.True(shown.gameObject.activeInHierarchy);
			close();
			Frames(1);
			// After close and one frame, the done callback reports true and shown has been
			// cleared.
			Assert.True(done == true && shown == null);
			// CharacterDialog returns the same instance on each read.
			Assert.Same(UI.CharacterDialog, UI.CharacterDialog);
		}

		[Fact]
		public void GridHelpers()
		{
			// A 4 × 3 grid whose cell i sits at index i, so column x, row y is y × 4 + x.
			Grid grid = new Grid { Width = 4, Height = 3, Cells = Enumerable.Range(0, 12).Select(i => (ICell)new Cell { I = i }).ToList() };
			Func<IEnumerable<ICell>, string> ids = cells => string.Join(",", cells.Select(c => ((Cell)c).I));
			// (1.5, 2) falls in column 1, row 2: 2 × 4 + 1 = 9; x = 4 is past the width, giving
			// −1.
			Assert.Equal(9, GridUtils.GetCellIndex(grid, 1.5f, 2f));
			Assert.Equal(-1, GridUtils.GetCellIndex(grid, 4f, 0f));
			// The rect spans columns 1–2 and rows 0–1; cells come column by column: 1, 5, 2, 6.
			Assert.Equal("1,5,2,6", ids(GridUtils.GetCellsInGridSpaceBounds(grid, new Rect(1, 0, 2, 2))));
			// Around cell 5 (column 1, row 1): left 4 and right 6 first, then 1 and 9 above and
			// below, then the corners 0, 8, 2, 10.
			Assert.Equal("4,6,1,9,0,8,2,10", ids(GridUtils.GetCellsNeighbouringGridSpaceBounds(grid, new Rect(1, 1, 1, 1))));
			// On the left edge nothing wraps to the far side of the row above.
			Assert.Equal("1,5,8,9", ids(GridUtils.GetCellsNeighbouringGridSpaceBounds(grid, new Rect(0, 0, 1, 2))));
			// From anchor 5: right to 6, down to 10, left to 9 and 8, up to 4 and 0, right to 1,
			// 2, 3, then down to 7 and 11, covering all 12 cells once.
			Assert.Equal(new[] { 5, 6, 10, 9, 8, 4, 0, 1, 2, 3, 7, 11 }, GridUtils.SpiralAnchorIndices(grid, 5));
		}
	}
}
