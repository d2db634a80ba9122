/*
 * Drives the terrain editor in a booted world. It covers opening the editor from the HUD's terrain
 * button, the drawer's items, tabs, prices, locks and sort order, and painting cells by tapping
 * through the world camera. It also checks the currency charges, how tiles match their neighbours,
 * and that the manifest export equals the loaded config. The helpers read private fields by name
 * through Game.Field, find drawer items by their "Name" label, and turn a cell index into a screen
 * point. Every test boots again, because painting and spending change the player state that the
 * assertions count from.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Example;
using gs.data;
using Kitty.DataModel;
using Kitty.DataModel.Terrain;
using Kitty.GameStates.World;
using Kitty.GameStates.World.Actions;
using Kitty.GameStates.World.Terrain;
using Kitty.Managers;
using UnityEngine;
using Xunit;

namespace Kitty.Tests
{
	public class TerrainTests
	{
		/// <summary>
		/// These properties are read again on every access, so they always follow the world of the
		/// current boot.
		/// </summary>
		static WorldUI Ui { get { return Game.World.Container; } }

		static TerrainDrawer Drawer { get { return Ui.TerrainDrawer; } }

		static Grid Ground { get { return WorldManager.CurrentWorld.GetComponentInChildren<Grid>(); } }

		static object Field(object target, string field)
		{
			return Game.Field<object>(target, field);
		}

		static T Child<T>(Component item, string path) where T : Component
		{
			return item.transform.FindChildComponent<T>(path);
		}

		static List<TerrainDrawerItem> Items()
		{
			// The items are returned in child order, which is the order they were added, not the
			// grid's sorted order.
			return ((Transform)Field(Drawer, "itemContainerTransform")).GetComponentsInChildren<TerrainDrawerItem>().ToList();
		}

		static TerrainDrawerItem Item(string name)
		{
			// First throws when no item carries that label, which fails the test.
			return Items().First(i => Child<UILabel>(i, "Name").text == name);
		}

		static void Spend(string currency, int left)
		{
			// Consumes the difference so that the balance ends at exactly left. For example, a
			// balance of 50 with left 3 consumes 47; Apply commits the change.
			PlayerModel.Instance.CurrencyConsume(currency, PlayerModel.Instance.CurrencyBalance(currency) - left).Apply();
		}

		// The player taps a cell's centre, seen by the scene's world camera.
		static void TapCell(int index)
		{
			// Column is index % Width and row is index / Width. Adding 0.5 gives the cell's
			// centre, which the grid's transform takes to world space and the camera then projects
			// to the screen. With a width of 10, index 23 becomes local (3.5, 0, 2.5).
			Vector3 screen = WorldCamera.ActiveInstance.Camera.WorldToScreenPoint(Ground.transform.TransformPoint(new Vector3(index % Ground.Width + 0.5f, 0f, index / Ground.Width + 0.5f)));
			// A press followed by a release at the same point counts as a tap.
			Game.Pointer(screen, true);
			Game.Pointer(screen, false);
		}

		static Cell CellAt(int index)
		{
			return (Cell)Ground.Cells[index];
		}

		static string PopupBody()
		{
			// Returns null when no popup body is shown, and throws if more than one is shown.
			return Game.Shown("UIRoot/generic/bodyLabel: ").SingleOrDefault();
		}

		[Fact]
		public void OpeningTheEditorHidesTheButtonsAndListsTheCategoryItems()
		{
			Game.Boot();
			// The Mill is selected first so that the next assertion can show the terrain button
			// clearing the selection.
			Host.Drag("Mill", 0, 0);
			Host.Drag("terrainButton", 0, 0);
			Assert.IsType<EditTerrainAction>(Game.World.ActionStateMachine.CurrentState);
			Assert.Equal((true, null), (Drawer.gameObject.activeSelf, Kitty.GameStates.World.Buildings.BaseBuilding.SelectedBuilding));
			Assert.False(Ui.SettingsRegion.IsActive);
			// The none item first; "sand" has no cell type prefab and is left out.
			Assert.Equal(new[] { "None", "Grass", "Flowers", "Stone" }, Items().Select(i => Child<UILabel>(i, "Name").text));
		}

		[Fact]
		public void DrawerItemsShowTheirPriceAndLockForThePlayer()
		{
			Game.Boot();
			// Three gems is less than the flowers price of 5, which turns that price red below.
			Spend(Currency.PREMIUM, 3);
			Host.Drag("terrainButton", 0, 0);
			TerrainDrawerItem none = Item("None"), grass = Item("Grass"), flowers = Item("Flowers"), stone = Item("Stone");
			// The none item has no price: its currency sprite is off and its value is empty.
			Assert.Equal("NoneIcon", Child<UITexture>(none, "Icon").mainTexture.name);
			Assert.False(Child<UISprite>(none, "Lock").enabled);
			Assert.False(Child<UISprite>(none, "RequirementsContainer/IconSprite").enabled);
			Assert.Equal("", Child<UILabel>(none, "RequirementsContainer/RequirementValue").text);

			Assert.Equal("CellGrassIcon", Child<UITexture>(grass, "Icon").mainTexture.name);
			Assert.False(Child<UISprite>(grass, "Lock").enabled);
			Assert.Equal("Coin", Child<UISprite>(grass, "RequirementsContainer/IconSprite").spriteName);
			Assert.Equal("10", Child<UILabel>(grass, "RequirementsContainer/RequirementValue").text);
			// An affordable price is white.
			Assert.Equal(Color.white, Child<UILabel>(grass, "RequirementsContainer/RequirementValue").color);
			// 5 gems with 3 held: red.
			Assert.Equal("Gem", Child<UISprite>(flowers, "RequirementsContainer/IconSprite").spriteName);
			Assert.Equal("5", Child<UILabel>(flowers, "RequirementsContainer/RequirementValue").text);
			Assert.Equal(Color.red, Child<UILabel>(flowers, "RequirementsContainer/RequirementValue").color);
			// Level 5 needed at level 1: the lock stays shown.
			Assert.True(Child<UISprite>(stone, "Lock").enabled);
			// A locked item still shows its price.
			Assert.Equal("300", Child<UILabel>(stone, "RequirementsContainer/RequirementValue").text);
		}

		[Fact]
		public void TheGridSortsTheNoneItemFirstThenByDisplayIndex()
		{
			Game.Boot();
			Host.Drag("terrainButton", 0, 0);
			// The grid sorts its children, in the order they were added, with the drawer's sort.
			List<Transform> order = Items().Select(i => i.transform).ToList();
			// The drawer's sort puts Flowers before Grass, unlike the child order the items were
			// added in.
			order.Sort(((UIGrid)Field(Drawer, "grid")).onCustomSort);
			Assert.Equal(new[] { "None", "Flowers", "Grass", "Stone" }, order.Select(t => Child<UILabel>(t, "Name").text));
		}

		[Fact]
		public void ATabShowsTheItemsOfItsCategory()
		{
			Game.Boot();
			// Passing true includes the inactive tabs, because the drawer is still closed at this
			// point.
			List<UIToggle> tabs = ((Transform)Field(Drawer, "tabContainer")).GetComponentsInChildren<UIToggle>(true).ToList();
			Assert.Equal(new[] { "Ground", "Water" }, tabs.Select(t => Child<UILabel>(t, "Label").text));

			Host.Drag("terrainButton", 0, 0);
			// Tapping the second tab rebuilds the item list for its category.
			Game.Tap(tabs[1]);
			Assert.Equal(new[] { "None", "Pond" }, Items().Select(i => Child<UILabel>(i, "Name").text));
			// The tabs are one group: back to the first, the second goes off.
			Game.Tap(tabs[0]);
			Assert.Equal(new[] { "None", "Grass", "Flowers", "Stone" }, Items().Select(i => Child<UILabel>(i, "Name").text));
			Assert.False(tabs[1].value);
		}

		[Fact]
		public void PickingALockedItemShowsTheLevelPopupElseDisablesThePickedOne()
		{
			Game.Boot();
			Host.Drag("terrainButton", 0, 0);
			Game.Tap(Item("Stone"));
			// Stone needs level 5 and the player is at level 1.
			Assert.Equal("Reach level 5 to use this terrain.", PopupBody());
			Game.TapPopupButton("button1");
			// Refusing a locked pick leaves every item enabled.
			Assert.True(Items().All(i => i.GetComponent<UIButton>().isEnabled));

			// The picked item is disabled against a second pick.
			Game.Tap(Item("Grass"));
			// In the order None, Grass, Flowers, Stone, only Grass at index 1 is disabled.
			Assert.Equal(new[] { true, false, true, true }, Items().Select(i => i.GetComponent<UIButton>().isEnabled));
		}

		[Fact]
		public void PaintingACellChargesTheItemAndSavesTheCellType()
		{
			Game.Boot();
			Host.Drag("terrainButton", 0, 0);
			Game.Tap(Item("Flowers"));
			// The mill stands on cell 328 (x -8, z 12): not a decoration, so it is left alone.
			TapCell(328);
			Assert.Equal("", CellAt(328).CellTypePrefabId);
			// The balance is still 50 after tapping the mill's cell, so nothing was charged.
			Assert.Equal(50, PlayerModel.Instance.CurrencyBalance(Currency.PREMIUM));
			TapCell(12);
			Assert.Equal("flowers", Data.Get<string>(KittyDataManager.State, "world.grids.ground.cells.12.celltype"));
			// Painting flowers costs 5 gems: 50 becomes 45.
			Assert.Equal(45, PlayerModel.Instance.CurrencyBalance(Currency.PREMIUM));
		}

		[Fact]
		public void PaintingIsRefusedWhenThePlayerCannotPayAndClearsForFree()
		{
			Game.Boot();
			// With 4 coins and 3 gems left, grass at 10 coins is 6 short and flowers at 5 gems is
			// 2 short, as the popups below report.
			Spend(Currency.SOFT, 4);
			Spend(Currency.PREMIUM, 3);
			Host.Drag("terrainButton", 0, 0);
			Game.Tap(Item("Grass"));
			// The same type again clears the cell, free.
			TapCell(13);
			Assert.Equal("", CellAt(13).CellTypePrefabId);
			TapCell(12);
			Assert.Equal("You need 6 more coins.", PopupBody());
			Game.TapPopupButton("button1");
			Game.Tap(Item("Flowers"));
			TapCell(12);
			Assert.Equal("You need 2 more gems.", PopupBody());
			Game.TapPopupButton("button1");
			// The refused paints leave both balances and the cell unchanged.
			Assert.Equal(4, PlayerModel.Instance.CurrencyBalance(Currency.SOFT));
			Assert.Equal(3, PlayerModel.Instance.CurrencyBalance(Currency.PREMIUM));
			Assert.Equal("", CellAt(12).CellTypePrefabId);

			// A cell of a locked region hands over to the unlock action.
			TapCell(363);
			Assert.IsType<UnlockRegionAction>(Game.World.ActionStateMachine.CurrentState);
			Assert.Equal("", CellAt(363).CellTypePrefabId);
		}

		[Fact]
		public void ClosingTheEditorClosesTheDrawerAndEndsTheAction()
		{
			Game.Boot();
			Host.Drag("terrainButton", 0, 0);
			// Taps the close button by its path in the scene.
			Host.Drag("UIRoot/WorldUI/terrainDrawer/closeButton", 0, 0);
			Assert.False(Drawer.gameObject.activeSelf);
			Assert.IsType<IdleAction>(Game.World.ActionStateMachine.CurrentState);
		}

		static TerrainTile Tile(int index)
		{
			return CellAt(index).Tile;
		}

		static SpriteRenderer Base(int index)
		{
			// Reads the tile's private base renderer, which the tests expect to be hidden when a
			// tile has no match.
			return (SpriteRenderer)Field(Tile(index), "baseSpriteRenderer");
		}

		[Fact]
		public void PaintedCellsGetTilesOfTheirSetMatchingTheNeighboursOfTheSameTerrain()
		{
			Game.Boot();
			Host.Drag("terrainButton", 0, 0);
			string log = Output.Of(() =>
			{
				Item("Grass").OnItemClicked();
				TapCell(12);
				Item("Flowers").OnItemClicked();
				TapCell(14);
				// One engine step lets the tile redraw run before the tiles are read. The capture
				// around it makes sure none of these steps logs an error.
				EngineLoop.Step(Host.FrameSeconds);
			});
			Assert.DoesNotContain("[ERROR]", log);
			// Cell 13 (x 1, z 0) was grass: the two grass cells see each other; the flowers cell has no match and stays transparent.
			Assert.Equal((0, NeighborFlags.East), (Tile(12).TerrainIndex, Tile(12).MatchingNeighbors));
			Assert.Equal((0, NeighborFlags.West), (Tile(13).TerrainIndex, Tile(13).MatchingNeighbors));
			Assert.Equal((1, NeighborFlags.None), (Tile(14).TerrainIndex, Tile(14).MatchingNeighbors));
			// The sprite chosen from the grass set differs with the neighbour flags: East for cell
			// 12 and West for cell 13.
			Assert.Equal(("grass-1", "grass-16"), (Base(12).sprite.name, Base(13).sprite.name));
			Assert.False(Base(14).gameObject.activeSelf);
			// Two doodad offsets, and the grass set's sub-object with its random float.
			Assert.Equal(2, ((Transform)Field(Tile(12), "doodadRoot")).childCount);
			Animator animator = (Animator)Field(Tile(12).GetComponentInChildren<TerrainTileSubObject>(), "animator");
			// The sub-object's animator gets a "Random" float between 0 and 1.
			Assert.InRange(animator.Floats["Random"], 0f, 1f);
			// The locked north rows border open land: the unlockable set, matching the locked cells beside it.
			Assert.Equal((TerrainState.Unlockable, "unlockable-17"), (Tile(363).State, Base(363).sprite.name));
		}

		[Fact]
		public void ClearingACellRedrawsItsNeighbour()
		{
			Game.Boot();
			Host.Drag("terrainButton", 0, 0);
			Item("Grass").OnItemClicked();
			TapCell(12);
			TerrainTileSubObject sub = Tile(12).GetComponentInChildren<TerrainTileSubObject>();
			// The same type again clears cell 13: cell 12 has no match left and turns transparent.
			TapCell(13);
			// The tuple reads cell 13's terrain index and cell 12's flags: -1 means no terrain is
			// left on 13, and 12 has lost its only match.
			Assert.Equal((-1, NeighborFlags.None), (Tile(13).TerrainIndex, Tile(12).MatchingNeighbors));
			Assert.False(Base(12).gameObject.activeSelf);
			Assert.Equal(0, ((Transform)Field(Tile(12), "doodadRoot")).childCount);
			// The sub-object has been destroyed, so Unity's overloaded == reports it as null.
			Assert.True(sub == null);
		}

		[Fact]
		public void TheManifestExportIsTheTerrainConfigTheGameLoads()
		{
			Game.Boot();
			TerrainSetManifest manifest = Resources.Load<TerrainSetManifest>("TerrainSetManifest");
			// Exports the manifest, naming each asset by its object name.
			IDictionary<string, object> json = (IDictionary<string, object>)manifest.ToJson(s => s.name);
			// The key order is part of the assertion.
			Assert.Equal(new[] { "terrainsets", "specialterrainsets", "doodads" }, json.Keys);
			// Each exported section must match config at "terrain.<key>", compared as JSON text.
			Assert.All(json, pair => Assert.Equal(JSON.Stringify(Data.Get<object>(KittyDataManager.Config, "terrain." + pair.Key)), JSON.Stringify(pair.Value)));
		}
	}
}
