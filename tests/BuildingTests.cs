/*
 * Drives the world UI the way a player does, with taps and drags fed to the engine loop. It checks
 * that each kind of building opens its own menu and that menu buttons change currency, inventory,
 * saved building state and the action state machine. It also checks that the expected game events
 * fire in order. Each test boots a fresh game with Game.Boot and reads state back through the
 * player model, the inventory and KittyDataManager.State.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Example;
using gs.data;
using Kitty.DataModel;
using Kitty.Events;
using Kitty.GameStates.World;
using Kitty.GameStates.World.Actions;
using Kitty.GameStates.World.Buildings;
using Kitty.Managers;
using Kitty.Tracking;
using Kitty.UI;
using Kitty.UI.WorldHUD;
using TMPro;
using UnityEngine;
using Xunit;

namespace Kitty.Tests
{
	/// <summary>
	/// Area C: a tap on a building in the world opens its menu, whose buttons are tapped.
	/// </summary>
	public class BuildingTests
	{
		/// <summary>
		/// Records the names of the chosen global events in arrival order. It subscribes on
		/// construction and must be disposed, as the using blocks do, so that its handler doesn't
		/// stay subscribed into later tests.
		/// </summary>
		class Events : IEventHandler, IDisposable
		{
			public readonly List<string> Seen = new List<string>();
			readonly string[] types;

			public Events(params string[] types)
			{
				this.types = types;
				foreach (string t in types) GlobalEventDispatcher.Subscribe(t, this);
			}

			public void HandleEvent(string e, object d) { Seen.Add(e); }

			public void Dispose() { foreach (string t in types) GlobalEventDispatcher.Unsubscribe(t, this); }
		}

		/// <summary>
		/// A drag of zero length on the named object acts as a tap.
		/// </summary>
		static void Tap(string name) { Host.Drag(name, 0, 0); }

		// A tap on the sky, where nothing stands.
		static void TapNowhere()
		{
			// Press and release at the same screen point each take a frame, so the engine sees a
			// down and an up on separate steps.
			EngineLoop.SetPointer(new Vector2(5f, 760f), true);
			EngineLoop.Step(Host.FrameSeconds);
			EngineLoop.SetPointer(new Vector2(5f, 760f), false);
			EngineLoop.Step(Host.FrameSeconds);
		}

		/// <summary>
		/// The first instance found, or null when there is none; tests use it both to get the open
		/// menu and to check that one is gone.
		/// </summary>
		static T Active<T>() where T : Component { return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(); }

		/// <summary>
		/// Searches inactive children too; First throws when no label has that name, which fails
		/// the test.
		/// </summary>
		static string Label(Component owner, string field)
		{
			return owner.GetComponentsInChildren<TextMeshPro>(true).First(l => l.name == field).text;
		}

		static int Premium { get { return PlayerModel.Instance.CurrencyBalance(Currency.PREMIUM); } }

		/// <summary>
		/// The building's saved state under world.buildings; a cleared building's entry reads as
		/// null.
		/// </summary>
		static IDictionary<string, object> BuildingState(string id) { return Data.Opt<IDictionary<string, object>>(KittyDataManager.State, "world.buildings." + id); }

		static void Send(string type, string method, params string[] args) { Host.Send(type, method, args); }

		// A tap on the named button of the active menu of type T.
		static void Tap<T>(string button) where T : Component { Game.Tap(Active<T>().transform.Find(button)); }

		[Fact]
		public void ProductionMenuOpensOnTapAndRefusesWhileClosing()
		{
			Game.Boot();
			Tap("Mill");
			ProductionBuildingMenu menu = Active<ProductionBuildingMenu>();
			Assert.Equal("Mill", Label(menu, "titleLabel"));
			Assert.Equal("mill", BaseBuilding.SelectedBuilding.Model.Id);
			// A second tap on the building that is already selected leaves the menu open.
			Tap("Mill");
			Assert.False(menu.MenuDisabling);
			// A tap on empty ground deselects and starts the menu's closing, during which
			// ShowProductionBuildingMenu refuses to open it again.
			TapNowhere();
			Assert.Null(BaseBuilding.SelectedBuilding);
			Assert.True(menu.MenuDisabling);
			BaseBuilding mill = BuildingManager.GetBuilding("mill");
			Assert.False(WorldUI.Instance.ShowProductionBuildingMenu((ProductionBuilding)mill, mill.transform));
			// Ten frames let the closing finish; only then does a tap show the same menu object
			// again.
			EngineLoop.Run(10, Host.FrameSeconds);
			Assert.False(menu.gameObject.activeSelf);
			Tap("Mill");
			Assert.True(menu.gameObject.activeSelf);
		}

		[Fact]
		public void AnimalBuildingOpensTheAnimalMenuAndAnotherSelectionHidesIt()
		{
			Game.Boot();
			Tap("Dairy");
			AnimalProductionBuildingMenu menu = Active<AnimalProductionBuildingMenu>();
			Assert.Equal("Dairy", Label(menu, "titleLabel"));
			// The exact-type comparison keeps derived menu types out of the check, so only a plain
			// production menu fails it.
			Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<ProductionBuildingMenu>(), m => m.GetType() == typeof(ProductionBuildingMenu));
			// Selecting another building starts the animal menu's closing.
			Tap("Mill");
			Assert.True(menu.MenuDisabling);
			Assert.Equal("mill", BaseBuilding.SelectedBuilding.Model.Id);
		}

		[Fact]
		public void TreeOpensItsMenu()
		{
			Game.Boot();
			Tap("AppleTree");
			HarvestableTreeBuildingMenu menu = Active<HarvestableTreeBuildingMenu>();
			Assert.Equal("Apple tree", Label(menu, "titleLabel"));
			TapNowhere();
			EngineLoop.Run(10, Host.FrameSeconds);
			Assert.False(menu.gameObject.activeSelf);
		}

		[Fact]
		public void DebrisIsClearedOnceWithThePlayersClearer()
		{
			Game.Boot();
			using (Events events = new Events(EventTypes.DEBRIS_BUILDING_MENU_OPENED, EventTypes.DEBRIS_CLEARED_EVENT, EventTypes.DEBRIS_BUILDING_MENU_CLOSED))
			{
				Tap("Rocks");
				Assert.Equal("Rocks", Label(Active<DebrisBuildingMenu>(), "titleLabel"));
				Tap<DebrisBuildingMenu>("clearButton");
				// The second tap must not clear again, so the cleared event appears once, after
				// the menu's closed event.
				Tap<DebrisBuildingMenu>("clearButton");
				EngineLoop.Step(Host.FrameSeconds);
				Assert.Equal(new[] { EventTypes.DEBRIS_BUILDING_MENU_OPENED, EventTypes.DEBRIS_BUILDING_MENU_CLOSED, EventTypes.DEBRIS_CLEARED_EVENT }, events.Seen);
				// Clearing uses up the pickaxe and removes both the saved state and the building.
				Assert.Equal(0, InventoryManager.InventoryItemCount("pickaxe"));
				Assert.Null(BuildingState("rocks"));
				// Compared with == rather than Assert.Null: a destroyed UnityEngine.Object equals
				// null through its overloaded operator, which a plain reference check would not
				// see.
				Assert.True(BuildingManager.GetBuilding("rocks") == null);
			}
		}

		[Fact]
		public void MuckIsSwipedOffWithTheCleaningTool()
		{
			Game.Boot();
			using (Events events = new Events(EventTypes.BUILDING_CLEANING_TOOL_SELECTED, EventTypes.BUILDING_CLEANING_TOOL_RELEASED, EventTypes.BUILDING_MUCK_CLEARED_EVENT))
			{
				Tap("Shed");
				BuildingSwipeMenu menu = Active<BuildingSwipeMenu>();
				// Holding the swipe menu for one second picks up the cleaning tool and puts the
				// world into a modal action.
				Game.Hold(menu, 1);
				Assert.IsType<ModalUiAction>(Game.World.ActionStateMachine.CurrentState);
				// The held tool is rubbed on the shed (about 27 pixels wide from above): the 20 pixels onto it count
				// nothing, then 12 a move.
				Vector2 shed = Host.ScreenPoint(BuildingManager.GetBuilding("shed").gameObject);
				Game.Pointer(shed - new Vector2(20f, 0f), true);
				// Nine moves alternate between the shed's point and 12 pixels to its right. The
				// first covers the 20 pixels onto the shed, and the other eight count 8 × 12 = 96
				// pixels, which leaves the muck in place.
				for (int i = 0; i < 9; i++)
				{
					Game.Pointer(shed + new Vector2(i % 2 * 12f, 0f), true);
				}
				Assert.True(Data.Opt(BuildingState("shed"), "muck", false));
				// One more 12-pixel move and the release clear the muck, release the tool and
				// close the menu.
				Game.Pointer(shed + new Vector2(12f, 0f), true);
				Game.Pointer(shed, false);
				Assert.False(Data.Opt(BuildingState("shed"), "muck", false));
				Assert.Equal(new[] { EventTypes.BUILDING_CLEANING_TOOL_SELECTED, EventTypes.BUILDING_CLEANING_TOOL_RELEASED, EventTypes.BUILDING_MUCK_CLEARED_EVENT }, events.Seen);
				Assert.False(menu.gameObject.activeSelf);
				// The state machine then goes back to idle on its own.
				Game.RunUntil(() => Game.World.ActionStateMachine.CurrentState is IdleAction);
			}
		}

		[Fact]
		public void StorageMenuShowsItsContentsAndIsRebuiltAfterClosing()
		{
			Game.Boot();
			// The added planks are committed by Apply.
			InventoryManager.AddLootInventoryItem("planks", 2, null, null, null).Apply();
			Tap("Barn");
			StorageBuildingMenu menu = WorldUI.Instance.StorageBuildingMenu;
			Assert.Equal("Barn", Label(menu, "titleLabel"));
			Assert.Equal("8 of 50", Label(menu, "fillLabel"));
			Assert.Equal("Bread x8", Label(menu, "contentsLabel"));
			// Closing destroys the menu and clears WorldUI's reference to it, so the next tap
			// builds a new one.
			Tap<StorageBuildingMenu>("closeButton");
			Assert.True(menu == null);
			Assert.Null(WorldUI.Instance.StorageBuildingMenu);
			Tap("Barn");
			Assert.NotNull(WorldUI.Instance.StorageBuildingMenu);
		}

		[Fact]
		public void GrowingPlotIsRushedForPremiumOrLeft()
		{
			Game.Boot();
			using (Events events = new Events(EventTypes.FILLED_FARM_PLOT_SELECTED, EventTypes.FARMING_CROP_RUSHED, "FARM_MENU_CLOSING", "FARM_MENU_CLOSED"))
			{
				Tap("FarmPlot");
				// The rush costs 10 premium, shown before any is spent.
				Assert.Equal("10", Label(Active<FarmBuildingRushHarvestMenu>(), "costLabel"));
				Tap<FarmBuildingRushHarvestMenu>("cancelButton");
				Assert.Null(BaseBuilding.SelectedBuilding);
				// The closing is allowed to finish before the plot is tapped again.
				EngineLoop.Run(10, Host.FrameSeconds);
				Tap("FarmPlot");
				Tap<FarmBuildingRushHarvestMenu>("rushButton");
				// The 50 premium held at boot, less the rush cost of 10, leaves 40.
				Assert.Equal(40, Premium);
				Assert.True(Data.Opt(BuildingState("farmplot"), "grown", false));
				// Each selection is followed by the menu's closing and closed events; the rush
				// event comes last, after the second close.
				Assert.Equal(new[] { EventTypes.FILLED_FARM_PLOT_SELECTED, "FARM_MENU_CLOSING", "FARM_MENU_CLOSED", EventTypes.FILLED_FARM_PLOT_SELECTED,
					"FARM_MENU_CLOSING", "FARM_MENU_CLOSED", EventTypes.FARMING_CROP_RUSHED }, events.Seen);
				// Once grown, the plot is no longer selected by a tap.
				Tap("FarmPlot");
				Assert.Null(BaseBuilding.SelectedBuilding);
			}
		}

		[Fact]
		public void ConstructionIsFinishedForPremium()
		{
			Game.Boot();
			using (Events events = new Events(EventTypes.BUILDING_READY_TO_UNWRAP))
			{
				Tap("Cattery");
				InstantCompleteTimerWidget widget = Active<InstantCompleteTimerWidget>();
				Assert.Equal("Cattery", Label(widget, "titleLabel"));
				Assert.Equal("10", Label(widget, "costLabel"));
				// Finishing also costs 10, so 50 becomes 40. It marks the construction ready and
				// starts the widget's closing, and only the ready-to-unwrap event fires.
				Tap<InstantCompleteTimerWidget>("instantCompleteButton");
				Assert.Equal(40, Premium);
				Assert.True(Data.Opt(BuildingState("cattery"), "ready", false));
				Assert.True(widget.MenuDisabling);
				Assert.Single(events.Seen);
			}
		}

		[Fact]
		public void TimedOrdersMenuClosesAndDeselects()
		{
			Game.Boot();
			Tap("OrderBoard");
			Assert.NotNull(WorldUI.Instance.TimedOrdersBuildingmenu);
			Assert.Equal("orderboard", BaseBuilding.SelectedBuilding.Model.Id);
			Tap<TimedOrdersWorldMenu>("closeButton");
			Assert.Null(WorldUI.Instance.TimedOrdersBuildingmenu);
			Assert.Null(Active<TimedOrdersWorldMenu>());
			Assert.Null(BaseBuilding.SelectedBuilding);
		}

		[Fact]
		public void FishingShopSellsOneToolAndClosesWithTheCallersCallback()
		{
			Game.Boot();
			int closed = 0;
			WorldUI.Instance.ShowFishingShopMenu("fishingtool-hook", () => closed++);
			FishingShopMenu menu = Active<FishingShopMenu>();
			Assert.Equal("Hook", Label(menu, "titleLabel"));
			Tap<FishingShopMenu>("buyButton");
			// The hook costs 5 premium (50 becomes 45). Buying it adds one to the inventory, calls
			// the caller's callback once and destroys the menu.
			Assert.Equal(45, Premium);
			Assert.Equal(1, InventoryManager.InventoryItemCount("fishingtool-hook"));
			Assert.Equal(1, closed);
			Assert.True(menu == null);
		}

		[Fact]
		public void LockedRegionIsUnlockedForCoins()
		{
			Game.Boot();
			// In the terrain editor, a tap on a cell of the locked north rows.
			Host.Drag("terrainButton", 0, 0);
			Host.Drag("Tile365", 0, 0);
			Assert.Equal("100", Label(Active<RegionUnlockMenu>(), "costLabel"));
			Tap<RegionUnlockMenu>("unlockButton");
			// Unlocking costs 100 soft currency, leaving 900. It then closes the menu and returns
			// the world to idle.
			Assert.Equal(900, PlayerModel.Instance.CurrencyBalance(Currency.SOFT));
			Assert.True(RegionManager.IsRegionUnlocked("north"));
			Assert.Null(Active<RegionUnlockMenu>());
			Assert.IsType<IdleAction>(Game.World.ActionStateMachine.CurrentState);
		}

		[Fact]
		public void KittenTapShowsItsDescriptionUntilATapElsewhere()
		{
			Game.Boot();
			Tap("kitten-tabby");
			Assert.Equal("Tabby kitten", Label(Active<KittenDescriptionMenu>(), "nameLabel"));
			// A kitten is not a building, so nothing is selected.
			Assert.Null(BaseBuilding.SelectedBuilding);
			TapNowhere();
			// The description menu is removed a frame after the tap elsewhere.
			EngineLoop.Step(Host.FrameSeconds);
			Assert.Null(Active<KittenDescriptionMenu>());
		}

		[Fact]
		public void BuiltBuildingAlertsUntilUnwrapped()
		{
			Game.Boot();
			using (Events events = new Events(EventTypes.BUILDING_READY_TO_UNWRAP, EventTypes.BUILDING_CONSTRUCTED))
			{
				// Moving server time 11 minutes ahead lets the cattery's construction finish, and
				// the frames let its alert appear.
				ServerTimestampManager.Update(ServerTimestampManager.Now.AddMinutes(11));
				EngineLoop.Run(5, Host.FrameSeconds);
				GameObject cattery = BuildingManager.GetBuilding("cattery").gameObject;
				InWorldAlertUI alert = Assert.Single(UnityEngine.Object.FindObjectsOfType<InWorldAlertUI>());
				Assert.Same(cattery, alert.FollowTarget());
				// The alert sits 2 units above the cattery: that world point is taken to the
				// screen by the world camera, then back to a UI-camera world point at depth 0.
				Vector3 screen = WorldCamera.ActiveInstance.Camera.WorldToScreenPoint(cattery.transform.position + new Vector3(0f, 2f, 0f));
				Vector3 expected = KittyUICamera.ActiveInstance.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
				Assert.Equal(expected, alert.transform.position);
				// Tapping unwraps the building: the alert goes, the constructed event follows, the
				// cattery becomes usable and its cat is tracked once.
				Tap("Cattery");
				EngineLoop.Step(Host.FrameSeconds);
				Assert.Empty(UnityEngine.Object.FindObjectsOfType<InWorldAlertUI>());
				Assert.Equal(new[] { EventTypes.BUILDING_READY_TO_UNWRAP, EventTypes.BUILDING_CONSTRUCTED }, events.Seen);
				Assert.True(BuildingManager.IsBuildingUnlockedAndUseable("cattery"));
				Assert.Equal(1, ActionTracker.GetTrackCount("cat.ul.cat-whiskers"));
			}
		}

		[Fact]
		public void RingScalesToTheSelectedBuilding()
		{
			Game.Boot();
			SpriteRenderer sprite = new GameObject("MillSprite").AddComponent<SpriteRenderer>();
			sprite.sprite = Sprite.Create(null, new Rect(0f, 0f, 200f, 200f), new Vector2(0.5f, 0.5f));
			// A 200 by 200 sprite is placed under the mill at its local origin, since
			// worldPositionStays is false; the ring's width is then only checked to be above 0.3.
			sprite.transform.SetParent(BuildingManager.GetBuilding("mill").transform, false);
			Tap("Mill");
			SelectedBuildingCircle ring = Active<SelectedBuildingCircle>();
			Assert.Equal("mill", ring.Building.Model.Id);
			float width = ring.transform.localScale.x;
			Assert.True(width > 0.3f);
			// Deselecting clears the ring's building and hides the ring.
			TapNowhere();
			Assert.Null(ring.Building);
			Assert.False(ring.gameObject.activeSelf);
		}

		[Fact]
		public void CatsCountOnceWhenTheirBuildingIsUsable()
		{
			Game.Boot();
			// cat-mittens' dairy and cat-tom's bakery (bakery-1) stand built; cat-whiskers' cattery is being built.
			Assert.Equal((1L, 1L), (ActionTracker.GetTrackCount("cat.ul.cat-mittens"), ActionTracker.GetTrackCount("cat.ul.cat-tom")));
			Assert.False(ActionTracker.HasTracking("cat.ul.cat-whiskers"));
			AchievementEvaluationManager.EvaluateCatsUnlocked();
			AchievementEvaluationManager.EvaluateCatUnlocked("kitten-tabby");
			Assert.Equal(2, ActionTracker.GetTrackCount("totalcatsunlocked"));
		}

		[Fact]
		public void SpeechBubblesGoOnClickOrWithTheWorld()
		{
			Game.Boot();
			// The bubble goes into the overlay container, with the mill's name as body and the
			// barn's as footer.
			NarrativeSpeechBubble clicked = NarrativeSpeechBubbleManager.Create("mill", "barn", "top");
			Assert.Same(KittyGameStateController.Instance.OverlayContainer, clicked.transform.parent);
			Assert.Equal("Mill", Label(clicked, "bodyLabel"));
			Assert.Equal("Barn", Label(clicked, "footerLabel"));
			Send("NarrativeSpeechBubble", "OnClick");
			// A bubble made with false as the fourth argument stays through a click; only leaving
			// the world removes it.
			NarrativeSpeechBubble kept = NarrativeSpeechBubbleManager.Create("mill", null, "top", false);
			Send("NarrativeSpeechBubble", "OnClick");
			EngineLoop.Step(Host.FrameSeconds);
			Assert.True(clicked == null);
			Assert.False(kept == null);
			WorldUI.Instance.DispatchEvent(WorldState.EXIT_WORLD_EVENT);
			EngineLoop.Step(Host.FrameSeconds);
			Assert.True(kept == null);
		}

		[Fact]
		public void PaidActionsNeedTheirPrice()
		{
			Game.Boot();
			// All premium is spent, so each paid action below is refused and leaves its state
			// unchanged. The farm plot stays selected and the shop stays open.
			PlayerModel.Instance.CurrencyConsume(Currency.PREMIUM, Premium).Apply();
			Tap("Cattery");
			Tap<InstantCompleteTimerWidget>("instantCompleteButton");
			Assert.False(Data.Opt(BuildingState("cattery"), "ready", false));
			Tap("FarmPlot");
			Tap<FarmBuildingRushHarvestMenu>("rushButton");
			Assert.False(Data.Opt(BuildingState("farmplot"), "grown", false));
			Assert.Equal("farmplot", BaseBuilding.SelectedBuilding.Model.Id);
			WorldUI.Instance.ShowFishingShopMenu("fishingtool-hook", null);
			Tap<FishingShopMenu>("buyButton");
			Assert.Equal(0, InventoryManager.InventoryItemCount("fishingtool-hook"));
			Assert.NotNull(Active<FishingShopMenu>());
		}
	}
}
