using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using gs.data;
using Kitty.DataModel;
using E = Kitty.Events.EventTypes;
using Kitty.GameStates.World;
using Kitty.GameStates.World.Actions;
using Kitty.Managers;
using Kitty.UI.State;
using TMPro;
using UnityEngine;
using Xunit;

namespace Kitty.Tests
{
	public class ShopTests
	{
		class Events : IEventHandler
		{
			public readonly List<string> Seen = new List<string>();
			public Events(params string[] types) { foreach (string t in types) GlobalEventDispatcher.Subscribe(t, this); }
			public void HandleEvent(string e, object d) { Seen.Add(e); }
		}

		static WorldUI UI { get { return Game.World.Container; } }
		static PlaceableShop Shop { get { return UI.PlaceableShop; } }
		static object Current { get { return Game.World.ActionStateMachine.CurrentState; } }
		static IDictionary<string, object> State { get { return KittyDataManager.State; } }
		static List<PlaceableShopTab> Tabs { get { return F<List<PlaceableShopTab>>(Shop, "tabs"); } }
		static IEnumerable<string> Items { get { return F<List<PlaceableShopItem>>(Shop, "items").Select(i => i.ShopItemVO.ShopItemDef.Id); } }

		static T F<T>(object target, string field) { return Game.Field<T>(target, field); }
		static string Text(object view, string label) { return F<TextMeshPro>(view, label).text; }
		static string UIState(object view, string controller = "uiStateController") { return F<UIStateController>(view, controller).CurrentStateName; }
		static bool Shown(PlaceableShopItem item) { return F<TextMeshPro>(item, "badgeText").gameObject.activeSelf; }
		static PlaceableShopItem Item(string id) { return Shop.GetShopItemById(id); }
		static string ItemPath(string placeable) { return "UIRoot/WorldUI/PlaceableShop/PlaceableShop/itemGrid/itemTemplate(Clone)_placeable-" + placeable + "/"; }
		static int Balance(string currency) { return PlayerModel.Instance.CurrencyBalance(currency); }
		static long Owned(string id) { return InventoryManager.InventoryItemCount(id); }
		static void Own(string itemId, int count) { InventoryManager.AddLootInventoryItem(itemId, count, null, null, null).Apply(); }
		static void Click(Component button) { Game.Tap(button); }
		static void Edit(string button) { Click(F<UIButton>(UI.EditPlaceableMenu, button)); }
		static Vector3 Screen(Vector3 worldPoint) { return WorldCamera.ActiveInstance.Camera.WorldToScreenPoint(worldPoint); }

		// The scene's camera looks down on the ground grid (x -12..15, z 0..15), its centre over cell (1, 0).
		static void Boot()
		{
			Game.Boot();
		}

		// The HUD's shop button, once the HUD has slid back in.
		static void OpenShop(int tab = -1)
		{
			EngineLoop.Run(10);
			Example.Host.Drag("shopButton", 0, 0);
			if (tab >= 0)
			{
				Click(Tabs[tab]);
			}
		}

		// The item dragged up out of the shop and released over a world point.
		static void DragOut(string item, Vector3 worldPoint)
		{
			Vector3 by = Screen(worldPoint) - Example.Host.ScreenPoint(Item(item).gameObject);
			Game.Drag(Item(item), by.x, by.y);
		}

		static void CloseShop() { Click(F<UIButton>(Shop, "closeButton")); }

		// A tap on the world at a ground point.
		static void Tap(Vector3 worldPoint)
		{
			Game.Pointer(Screen(worldPoint), true);
			Game.Pointer(Screen(worldPoint), false);
		}

		[Fact]
		public void CatalogueLoadsAtTheStart()
		{
			Game.BootLanding();
			Assert.Equal(new[] { "building", "decoration", "road" }, ShopManager.Categories.Select(c => c.Id));
			Assert.Equal(new[] { "shop-fountain", "shop-statue", "shop-gazebo", "shop-flowerbed" }, ShopManager.GetShopItemDefsByCategory("decoration").Select(d => d.Id));
			ShopItemDef gazebo = ShopManager.GetShopItemDef("shop-gazebo");
			Assert.Equal(("gazebo", 100, true, 1, "quest-garden", 2), (gazebo.BuildingId, gazebo.CoinCost, gazebo.PurchaseToUnlock, gazebo.MaxCap,
				gazebo.QuestsToUnlockIdList[0].QuestId, gazebo.QuestsToUnlockIdList[0].MinimumQuestState));
			Assert.Equal(new[] { 1, 3 }, ShopManager.GetItemPacksByItemId("bakery").Select(p => p.Quantity));
		}

		[Fact]
		public void CatalogueSkipsStrayItemsAndReloads()
		{
			Game.BootLanding();
			Data.Set(KittyDataManager.Config, "shop.shop-boat", Data.Obj("category", "boats", "buildingid", "bakery"));
			Data.Set(KittyDataManager.Config, "shop.shop-ghost", Data.Obj("category", "building", "buildingid", "ghost", "maxcap", 3));
			Assert.Contains("Shop item shop-boat is referencing invalid category boats", Output.Of(ShopManager.LoadDefs));
			Assert.Equal((null, 4, 0), (ShopManager.GetShopItemDef("shop-boat"), ShopManager.GetShopItemDefsByCategory("building").Count,
				ShopManager.GetShopItemDefsByCategory("boats").Count));
			// An item whose building is unknown adds nothing to the badge (it threw before).
			Assert.Equal(1, ShopManager.GetBadgingContributionTotal());
		}

		[Fact]
		public void ShopOpensFromTheHud()
		{
			Boot();
			Events events = new Events(E.PLACEABLE_SHOP_OPENED, E.PLACEABLE_SHOP_CLOSED);
			OpenShop();
			// The HUD buttons go while placing, so the shop button can't open a second shop over it.
			Assert.Equal((typeof(AddPlaceableAction), false), (Current.GetType(), UI.PlaceableShopButtonEnabled));
			Assert.Equal(new[] { "building", "decoration", "road" }, Tabs.Select(t => F<ShopCategoryDef>(t, "shopCategoryDef").Id));
			Assert.Equal(new[] { "shop-bakery", "shop-windmill", "shop-tower" }, Items);
			// The shop's close button sends cancel: the action ends, the shop is kept hidden and shown again.
			CloseShop();
			Assert.Equal((typeof(IdleAction), false, true), (Current.GetType(), Shop.gameObject.activeSelf, UI.PlaceableShopButtonEnabled));
			PlaceableShop shop = Shop;
			OpenShop();
			Assert.Equal((shop, true, "itemTemplate(Clone)_placeable-bakery"), (Shop, Shop.gameObject.activeSelf, Item("shop-bakery").name));
			Assert.Equal(new[] { E.PLACEABLE_SHOP_OPENED, E.PLACEABLE_SHOP_CLOSED, E.PLACEABLE_SHOP_OPENED }, events.Seen);
		}

		[Fact]
		public void ItemShowsItsState()
		{
			Boot();
			Own("bakery", 1);
			OpenShop();
			// Two owned, one placed (bakery-1): one in storage.
			PlaceableShopItem bakery = Item("shop-bakery"), windmill = Item("shop-windmill");
			Assert.Equal(("Active", "1 of 2", "1 in storage", "Bakery"), (UIState(bakery), Text(bakery, "badgeText"), Text(bakery, "requirementText"), Text(bakery, "itemNameLabel")));
			Assert.Equal(("CurrencyLocked", "Locked", "Unlock: 500 soft-currency-icon", false), (UIState(windmill), Text(windmill, "requirementText"),
				Text(windmill, "purchaseToUnlockLabel"), Shown(windmill)));
			Assert.Equal(("LevelLocked", "Requires level 5"), (UIState(Item("shop-tower")), Text(Item("shop-tower"), "requirementText")));
			Click(Tabs[1]);
			Assert.Equal(("QuestLocked", "Locked"), (UIState(Item("shop-gazebo")), Text(Item("shop-gazebo"), "requirementText")));
			Assert.Equal(("Active", "New", "5 hard-currency-icon"), (UIState(Item("shop-fountain")), Text(Item("shop-fountain"), "badgeText"), Text(Item("shop-fountain"), "requirementText")));
			Assert.Equal("Inactive", UIState(Item("shop-flowerbed")));
		}

		[Fact]
		public void ItemBadgeAndTextFollowTheCounts()
		{
			Boot();
			Own("bakery", 1);
			Own("fountain", 1);
			Data.Set(State, "world.buildings.bakery-9", Data.Obj("defid", "bakery"));
			OpenShop(1);
			// An unlimited item owned once loses its "new" badge.
			Assert.False(Shown(Item("shop-fountain")));
			Click(Tabs[0]);
			// Both owned are placed: the cap is reached, the badge hides, and the item can't be placed.
			PlaceableShopItem bakery = Item("shop-bakery");
			Assert.Equal(("Inactive", "Max owned", false), (UIState(bakery), Text(bakery, "requirementText"), Shown(bakery)));
			// The same view, shown again after one was stored: nothing left to buy, so the badge is back, faded.
			Data.Del(State, "world.buildings.bakery-9");
			CloseShop();
			OpenShop();
			Assert.Equal(("Active", "1 of 2", "1 in storage", true), (UIState(bakery), Text(bakery, "badgeText"), Text(bakery, "requirementText"), Shown(bakery)));
			Assert.Equal((Color.red, 0.003922f), (F<TextMeshPro>(bakery, "badgeText").color, F<UI2DSprite>(bakery, "badgeBackgroundSprite").alpha));
			// One sold off: one left to buy, the badge takes its own colours again and the price is back.
			Own("bakery", -1);
			CloseShop();
			OpenShop();
			Assert.Equal(("1 of 2", "200 soft-currency-icon", Color.white, 1f), (Text(bakery, "badgeText"), Text(bakery, "requirementText"),
				F<TextMeshPro>(bakery, "badgeText").color, F<UI2DSprite>(bakery, "badgeBackgroundSprite").alpha));
		}

		[Fact]
		public void TabsSwitchTheCategory()
		{
			Boot();
			OpenShop();
			Click(Tabs[1]);
			Assert.Equal(ShopManager.GetShopItemDefsByCategory("decoration").Select(d => d.Id), Items);
			Assert.Equal(new[] { "TabInactive", "TabActive", "TabInactive" }, Tabs.Select(t => UIState(t)));
			// The badge counts what is left to buy: the bakery's cap of 2, one owned; the other tabs show none.
			Assert.Equal(new[] { "tabTemplate(Clone)/badgeText: 1" }, Game.Shown("UIRoot/WorldUI/PlaceableShop/PlaceableShop/tabGrid/"));
		}

		[Fact]
		public void HudBadgeCountsWhatIsLeftToBuy()
		{
			Boot();
			Own("bakery", 1);
			// A kitten changes prices, so the badge is counted again: both bakeries owned, nothing left.
			Own("kitten-tabby", 1);
			Assert.Empty(Game.Shown("UIRoot/WorldUI/shopButtonBadgeLabel"));
			// Level 2 unlocks the flower bed (cap 3).
			PlayerModel.Instance.XpAdd(10).Apply();
			Own("kitten-tabby", 1);
			Assert.Equal(new[] { "3" }, Game.Shown("UIRoot/WorldUI/shopButtonBadgeLabel: "));
		}

		[Fact]
		public void KittenLowersPrices()
		{
			Boot();
			Own("kitten-tabby", 1);
			OpenShop();
			// Buildings -10 %, decorations -20 % (ceiled).
			Assert.Equal(("180 soft-currency-icon", "Unlock: 450 soft-currency-icon"), (Text(Item("shop-bakery"), "requirementText"), Text(Item("shop-windmill"), "purchaseToUnlockLabel")));
			Click(Tabs[1]);
			Assert.Equal("4 hard-currency-icon", Text(Item("shop-fountain"), "requirementText"));
		}

		[Fact]
		public void TooltipTellsOfTheItem()
		{
			Boot();
			OpenShop();
			// A locked item shows its tooltip at once, when its term exists (the windmill has none).
			Vector2 at = Game.Hold(Item("shop-tower"), 1);
			Assert.Equal(new[] { "bodyLabel: The tower opens at level 5." }, Game.Shown("UIRoot/WorldUI/BodyTooltip/"));
			Game.Pointer(at, false);
			at = Game.Hold(Item("shop-windmill"), 1);
			Assert.Empty(Game.Shown("UIRoot/WorldUI/BodyTooltip/"));
			Game.Pointer(at, false);
			// Once bought open, it tells of the building like any unlocked one.
			Click(Item("shop-windmill").transform.Find("unlockButton"));
			at = Game.Hold(Item("shop-windmill"));
			Assert.Contains("headerLabel: Windmill", Game.Shown("UIRoot/WorldUI/BuildingShopItemTooltip/"));
			Game.Pointer(at, false);
			Edit("cancelButton");
			OpenShop();
			// An unlocked one on a long press.
			at = Game.Hold(Item("shop-bakery"));
			Assert.Equal(new[] { "constructionTimeLabel: 00:01:00", "headerLabel: Bakery", "bodyLabel: Bakes bread for the town." }, Game.Shown("UIRoot/WorldUI/BuildingShopItemTooltip/"));
			// Its release picks it up to be placed; cancelled.
			Game.Pointer(at, false);
			Edit("cancelButton");
			// No build time: header and body only.
			OpenShop(1);
			at = Game.Hold(Item("shop-fountain"));
			Assert.Equal(new[] { "headerLabel: Fountain", "bodyLabel: A splash of water." }, Game.Shown("UIRoot/WorldUI/HeaderBodyTooltip/"));
			Game.Pointer(at, false);
			Assert.Empty(Game.Shown("UIRoot/WorldUI/HeaderBodyTooltip/"));
		}

		[Fact]
		public void OnlyTheShownUnlockButtonUnlocksForItsPrice()
		{
			Boot();
			OpenShop();
			// The tower (level 5) shows no unlock button and its label: a tap where the button would be charges nothing.
			Assert.Equal(new[] { "requirementText: Requires level 5", "itemNameLabel: Tower" }, Game.Shown(ItemPath("tower")));
			Click(Item("shop-tower").transform.Find("unlockButton"));
			Assert.Equal((1000, false), (Balance("soft"), Data.Has(State, "shop")));
			Assert.Contains("purchaseToUnlockLabel: Unlock: 500 soft-currency-icon", Game.Shown(ItemPath("windmill")));
			Click(Item("shop-windmill").transform.Find("unlockButton"));
			Assert.Equal((500, true), (Balance("soft"), Data.Get<bool>(State, "shop.shop-windmill.purchased")));
			Assert.Equal(new[] { "badgeText: 0 of 1", "requirementText: Drag to place", "itemNameLabel: Windmill" }, Game.Shown(ItemPath("windmill")));
			// Neither has the bakery (unlocked): the tap reaches the item, which is picked up to be placed, unpaid.
			Click(Item("shop-bakery").transform.Find("unlockButton"));
			Assert.Equal((500, typeof(AddPlaceableAction)), (Balance("soft"), Current.GetType()));
		}

		[Fact]
		public void PurchaseIsRefusedWhenShort()
		{
			Boot();
			PlayerModel.Instance.CurrencyConsume("soft", 600).Apply();
			OpenShop();
			Item("shop-windmill").OnUnlockButtonClicked();
			// The offer of the missing coins for gems is declined.
			Game.TapPopupButton("button2");
			Click(Tabs[1]);
			// 80 gems asked, 50 held.
			Item("shop-statue").OnUnlockButtonClicked();
			Assert.Equal((400, 50, false, "CurrencyLocked"), (Balance("soft"), Balance("premium"), Data.Has(State, "shop"), UIState(Item("shop-statue"))));
			PlayerModel.Instance.CurrencyAdd("premium", 30, null).Apply();
			Item("shop-statue").OnUnlockButtonClicked();
			Assert.Equal((400, 0, "Active"), (Balance("soft"), Balance("premium"), UIState(Item("shop-statue"))));
		}

		[Fact]
		public void DraggedItemIsPlacedInTheWorld()
		{
			Boot();
			Events events = new Events(E.PLACEABLE_SHOP_ITEM_DRAG_STARTED, E.PLACEABLE_SHOP_ITEM_DRAG_RELEASED, E.PLACEABLE_SHOP_ITEM_DRAGGED_IN_WORLD, "EDIT_PLACEABLE_MENU_OPENED");
			OpenShop();
			// Held past its long press (its tooltip shows), then dragged straight up onto the free cell (-10, 0).
			Vector2 at = Game.Hold(Item("shop-bakery"));
			Game.Pointer(at + new Vector2(0f, 300f), true);
			Game.Pointer(at + new Vector2(0f, 300f), false);
			Assert.Equal((false, true), (Shop.gameObject.activeSelf, UI.EditPlaceableMenu.gameObject.activeSelf));
			Assert.Equal(new Vector3(-9.5f, 0f, 0.5f), F<Placeable>(Current, "placeable").transform.localPosition);
			Edit("confirmButton");
			Assert.Equal(new[] { E.PLACEABLE_SHOP_ITEM_DRAG_STARTED, E.PLACEABLE_SHOP_ITEM_DRAG_RELEASED, "EDIT_PLACEABLE_MENU_OPENED", E.PLACEABLE_SHOP_ITEM_DRAGGED_IN_WORLD }, events.Seen);
			Assert.IsType<IdleAction>(Current);
			Assert.Equal(Data.Obj("defid", "bakery", "x", -9.5f, "z", 0.5f, "orientation", "NORTH", "state", "Constructing"), Data.Get<object>(State, "world.buildings.bakery-2"));
			Assert.Equal((800, 2L, 1L), (Balance("soft"), Owned("bakery"), Kitty.Tracking.ActionTracker.GetTrackCount("shop-bakery.itemscollected")));
			Assert.NotNull(BuildingManager.GetBuilding("bakery-2"));
			// Its cell holds it, so grass is not painted under it and nothing is paid; the tooltip went with the drag.
			EngineLoop.Run(10);
			Example.Host.Drag("terrainButton", 0, 0);
			Click(UI.TerrainDrawer.GetComponentsInChildren<TerrainDrawerItem>().First(i => i.TerrainItemDef?.Id == "grass"));
			Tap(new Vector3(-9.5f, 0f, 0.5f));
			Assert.Equal(("bakery-2", null, 800), (Data.Get<string>(State, "world.grids.ground.cells.2.placeable"), Data.Opt<string>(State, "world.grids.ground.cells.2.celltype"), Balance("soft")));
			Assert.Empty(Game.Shown("UIRoot/WorldUI/BuildingShopItemTooltip/"));
		}

		[Fact]
		public void TappedItemIsEditedThenPlaced()
		{
			Boot();
			OpenShop(1);
			Click(Item("shop-fountain"));
			// Placed at the screen's centre.
			Transform placeable = F<Placeable>(Current, "placeable").transform;
			Assert.Equal(new Vector3(1.5f, 0f, 0.5f), placeable.localPosition);
			Edit("rotateButton");
			Edit("rotateButton");
			Assert.Equal(Quaternion.Euler(0f, 180f, 0f), placeable.localRotation);
			Edit("confirmButton");
			Assert.Equal(("SOUTH", 45, false), (Data.Get<string>(State, "world.buildings.fountain-1.orientation"), Balance("premium"), Data.Has(State, "world.buildings.fountain-1.state")));
		}

		[Fact]
		public void StoreKeepsItAndCancelDropsIt()
		{
			Boot();
			OpenShop(2);
			Click(Item("shop-road"));
			Edit("storeButton");
			Assert.IsType<IdleAction>(Current);
			Assert.Equal((990, 1L, 0), (Balance("soft"), Owned("road"), BuildingManager.GetPlacedBuildingCountByDefId("road")));
			OpenShop();
			Assert.Equal("1 in storage", Text(Item("shop-road"), "requirementText"));
			// Taken from storage: nothing is charged. A road is owned without limit: the repeatable panel stays for
			// another until its done button ends the placing.
			Click(Item("shop-road"));
			Edit("confirmButton");
			Assert.Equal((990, 1L, 1), (Balance("soft"), Owned("road"), BuildingManager.GetPlacedBuildingCountByDefId("road")));
			Tap(new Vector3(1.2f, 0f, 1.7f));
			Edit("confirmButton");
			EngineLoop.Step();
			EditRepeatableBuildingUI repeat = UnityEngine.Object.FindObjectsOfType<EditRepeatableBuildingUI>().Single();
			Assert.Equal(("Road", 2), (Text(repeat, "titleLabel"), BuildingManager.GetPlacedBuildingCountByDefId("road")));
			Game.Tap(repeat.transform.Find("closeButton"));
			Assert.IsType<IdleAction>(Current);
			// Once bought, roads are free.
			OpenShop();
			Assert.Equal("Free", Text(Item("shop-road"), "requirementText"));
			Click(Tabs[0]);
			Click(Item("shop-bakery"));
			Edit("cancelButton");
			Assert.Equal((typeof(IdleAction), 990, 1L), (Current.GetType(), Balance("soft"), Owned("bakery")));
			EngineLoop.Step();
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<Placeable>());
		}

		[Fact]
		public void ALongPressEditsAPlacedBuilding()
		{
			Boot();
			// bakery-1 stands on cell (-10, 12). Held half a second, the edit panel's select bar is half full; at a
			// second the bakery is edited.
			Transform bakery = BuildingManager.GetBuilding("bakery-1").transform;
			Vector2 at = Game.Hold(bakery, 15);
			UIProgressBar bar = F<UIProgressBar>(UI.EditPlaceableMenu, "selectProgressBar");
			Assert.Equal((true, 0.5f), (bar.gameObject.activeInHierarchy, (float)System.Math.Round(bar.value, 2)));
			EngineLoop.Run(15, Example.Host.FrameSeconds);
			Game.Pointer(at, false);
			Assert.Equal((typeof(AddPlaceableAction), false, true), (Current.GetType(), bar.gameObject.activeSelf, UI.EditPlaceableMenu.gameObject.activeSelf));
			// Dragged two cells down and turned: confirm keeps the new cell and orientation.
			Game.Drag(bakery, 0f, -55f);
			Edit("rotateButton");
			Edit("confirmButton");
			Assert.Equal((typeof(IdleAction), -9.5f, 10.5f, "EAST"), (Current.GetType(), Data.Get<float>(State, "world.buildings.bakery-1.x"),
				Data.Get<float>(State, "world.buildings.bakery-1.z"), Data.Get<string>(State, "world.buildings.bakery-1.orientation")));
			Assert.Equal((null, "bakery-1"), (Data.Get<string>(State, "world.grids.ground.cells.326.placeable"), Data.Get<string>(State, "world.grids.ground.cells.272.placeable")));
			// Edited again and dragged: cancel puts it back where it stood.
			EngineLoop.Step();
			bakery = BuildingManager.GetBuilding("bakery-1").transform;
			Game.Tap(bakery, 31);
			Game.Drag(bakery, 55f, 0f);
			Vector3 dragged = bakery.localPosition;
			Edit("cancelButton");
			EngineLoop.Step();
			bakery = BuildingManager.GetBuilding("bakery-1").transform;
			Assert.Equal((new Vector3(-7.5f, 0f, 10.5f), new Vector3(-9.5f, 0f, 10.5f), Quaternion.Euler(0f, 90f, 0f)), (dragged, bakery.localPosition, bakery.localRotation));
			// Stored: it leaves the world and its cell, into storage.
			Game.Tap(BuildingManager.GetBuilding("bakery-1"), 31);
			Edit("storeButton");
			OpenShop();
			Assert.Equal((false, null, "1 in storage"), (Data.Has(State, "world.buildings.bakery-1"), Data.Get<string>(State, "world.grids.ground.cells.272.placeable"), Text(Item("shop-bakery"), "requirementText")));
		}

		[Fact]
		public void PlacingNeedsAFreeCellAnAvailableItemAndThePrice()
		{
			Boot();
			PlayerModel.Instance.CurrencyConsume("premium", 48).Apply();
			Events events = new Events(E.PLACEABLE_SHOP_ITEM_CANCELED);
			OpenShop();
			// The tower is locked; off the grids nothing is placed either. The shop stays open.
			DragOut("shop-tower", new Vector3(0.5f, 0f, 1.5f));
			DragOut("shop-bakery", new Vector3(-15f, 0f, 5f));
			Assert.Equal((true, 2), (Shop.gameObject.activeSelf, events.Seen.Count));
			// The mill stands on cell (-8, 12): a drop on it reaches the grid under it, and confirm is off until the
			// placeable is tapped onto a free cell.
			Click(Tabs[1]);
			DragOut("shop-fountain", new Vector3(-7.3f, 0f, 12.7f));
			Assert.False(F<UIButton>(UI.EditPlaceableMenu, "confirmButton").isEnabled);
			// A cell of the locked north region is not the player's until the region is unlocked.
			Tap(new Vector3(2.5f, 0f, 13.5f));
			Assert.False(F<UIButton>(UI.EditPlaceableMenu, "confirmButton").isEnabled);
			RegionManager.UnlockRegion("north");
			Tap(new Vector3(2.5f, 0f, 13.5f));
			Assert.True(F<UIButton>(UI.EditPlaceableMenu, "confirmButton").isEnabled);
			Tap(new Vector3(1.2f, 0f, 1.7f));
			Assert.Equal(new Vector3(1.5f, 0f, 1.5f), F<Placeable>(Current, "placeable").transform.localPosition);
			Assert.True(F<UIButton>(UI.EditPlaceableMenu, "confirmButton").isEnabled);
			// 5 gems asked, 2 held.
			Edit("confirmButton");
			Assert.Equal((typeof(AddPlaceableAction), 2, 0L), (Current.GetType(), Balance("premium"), Owned("fountain")));
		}
	}
}
