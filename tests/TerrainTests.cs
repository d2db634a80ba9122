using System.Collections.Generic;
using System.Linq;
using Core;
using Core.AssetManager;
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
		static WorldUI Ui { get { return Game.World.Container; } }

		static TerrainDrawer Drawer { get { return Ui.TerrainDrawer; } }

		static Grid Ground { get { return WorldManager.CurrentWorld.GetComponentInChildren<Grid>(); } }

		// Sets a serialized private field, as the scene data would.
		static void Serialize(object target, string field, object value)
		{
			Game.Serialize(target, field, value);
		}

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
			return ((Transform)Field(Drawer, "itemContainerTransform")).GetComponentsInChildren<TerrainDrawerItem>().ToList();
		}

		static TerrainDrawerItem Item(string name)
		{
			return Items().First(i => Child<UILabel>(i, "Name").text == name);
		}

		static void Spend(string currency, int left)
		{
			PlayerModel.Instance.CurrencyConsume(currency, PlayerModel.Instance.CurrencyBalance(currency) - left).Apply();
		}

		// The player taps a cell's centre, seen by the scene's world camera.
		static void TapCell(int index)
		{
			Vector3 screen = WorldCamera.ActiveInstance.Camera.WorldToScreenPoint(Ground.transform.TransformPoint(new Vector3(index % Ground.Width + 0.5f, 0f, index / Ground.Width + 0.5f)));
			Game.Pointer(screen, true);
			Game.Pointer(screen, false);
		}

		static Cell CellAt(int index)
		{
			return (Cell)Ground.Cells[index];
		}

		static string PopupBody()
		{
			return PopupManager.Queue.Current == null ? null : PopupManager.Queue.Current.Data.Get<string>(PopupDataKeys.BodyText);
		}

		[Fact]
		public void OpeningTheEditorHidesTheButtonsAndListsTheCategoryItems()
		{
			Game.Boot();
			Ui.OnOpenTerrainEditorClicked();
			Assert.IsType<EditTerrainAction>(Game.World.ActionStateMachine.CurrentState);
			Assert.True(Drawer.gameObject.activeSelf);
			Assert.False(Ui.SettingsRegion.IsActive);
			// The none item first; "sand" has no cell type prefab and is left out.
			Assert.Equal(new[] { "None", "Grass", "Flowers", "Stone" }, Items().Select(i => Child<UILabel>(i, "Name").text));
		}

		[Fact]
		public void DrawerItemsShowTheirPriceAndLockForThePlayer()
		{
			Game.Boot();
			Spend(Currency.PREMIUM, 3);
			Ui.OnOpenTerrainEditorClicked();
			TerrainDrawerItem none = Item("None"), grass = Item("Grass"), flowers = Item("Flowers"), stone = Item("Stone");
			Assert.Equal("NoneIcon", Child<UITexture>(none, "Icon").mainTexture.name);
			Assert.False(Child<UISprite>(none, "Lock").enabled);
			Assert.False(Child<UISprite>(none, "RequirementsContainer/IconSprite").enabled);
			Assert.Equal("", Child<UILabel>(none, "RequirementsContainer/RequirementValue").text);

			Assert.Equal("CellGrassIcon", Child<UITexture>(grass, "Icon").mainTexture.name);
			Assert.False(Child<UISprite>(grass, "Lock").enabled);
			Assert.Equal("Coin", Child<UISprite>(grass, "RequirementsContainer/IconSprite").spriteName);
			Assert.Equal("10", Child<UILabel>(grass, "RequirementsContainer/RequirementValue").text);
			Assert.Equal(Color.white, Child<UILabel>(grass, "RequirementsContainer/RequirementValue").color);
			// 5 gems with 3 held: red.
			Assert.Equal("Gem", Child<UISprite>(flowers, "RequirementsContainer/IconSprite").spriteName);
			Assert.Equal("5", Child<UILabel>(flowers, "RequirementsContainer/RequirementValue").text);
			Assert.Equal(Color.red, Child<UILabel>(flowers, "RequirementsContainer/RequirementValue").color);
			// Level 5 needed at level 1: the lock stays shown.
			Assert.True(Child<UISprite>(stone, "Lock").enabled);
			Assert.Equal("300", Child<UILabel>(stone, "RequirementsContainer/RequirementValue").text);
		}

		[Fact]
		public void TheGridSortsTheNoneItemFirstThenByDisplayIndex()
		{
			Game.Boot();
			Ui.OnOpenTerrainEditorClicked();
			// The grid sorts its children, in the order they were added, with the drawer's sort.
			List<Transform> order = Items().Select(i => i.transform).ToList();
			order.Sort(((UIGrid)Field(Drawer, "grid")).onCustomSort);
			Assert.Equal(new[] { "None", "Flowers", "Grass", "Stone" }, order.Select(t => Child<UILabel>(t, "Name").text));
		}

		[Fact]
		public void ATabShowsTheItemsOfItsCategory()
		{
			Game.Boot();
			List<UIToggle> tabs = ((Transform)Field(Drawer, "tabContainer")).GetComponentsInChildren<UIToggle>(true).ToList();
			Assert.Equal(new[] { "Ground", "Water" }, tabs.Select(t => Child<UILabel>(t, "Label").text));

			Ui.OnOpenTerrainEditorClicked();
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
			Ui.OnOpenTerrainEditorClicked();
			Game.Tap(Item("Stone"));
			Assert.Equal("Reach level 5 to use this terrain.", PopupBody());
			Assert.True(Items().All(i => i.GetComponent<UIButton>().isEnabled));

			// The picked item is disabled against a second pick.
			Game.Tap(Item("Grass"));
			Assert.Equal(new[] { true, false, true, true }, Items().Select(i => i.GetComponent<UIButton>().isEnabled));
		}

		[Fact]
		public void PaintingACellChargesTheItemAndSavesTheCellType()
		{
			Game.Boot();
			Ui.OnOpenTerrainEditorClicked();
			Game.Tap(Item("Flowers"));
			// The mill stands on cell 3: not a decoration, so it is left alone.
			TapCell(3);
			Assert.Equal("", CellAt(3).CellTypePrefabId);
			Assert.Equal(50, PlayerModel.Instance.CurrencyBalance(Currency.PREMIUM));
			TapCell(0);
			Assert.Equal("flowers", Data.Get<string>(KittyDataManager.State, "world.grids.ground.cells.0.celltype"));
			Assert.Equal(45, PlayerModel.Instance.CurrencyBalance(Currency.PREMIUM));
			Transform look = Ground.transform.Find("CellFlowers");
			Assert.Equal(new Vector3(0.5f, 0f, 0.5f), look.localPosition);
		}

		[Fact]
		public void PaintingIsRefusedWhenThePlayerCannotPayAndClearsForFree()
		{
			Game.Boot();
			Spend(Currency.SOFT, 4);
			Spend(Currency.PREMIUM, 3);
			Ui.OnOpenTerrainEditorClicked();
			Game.Tap(Item("Grass"));
			// The same type again clears the cell, free.
			TapCell(1);
			Assert.Equal("", CellAt(1).CellTypePrefabId);
			Assert.Null(Ground.transform.Find("CellGrass"));
			TapCell(0);
			Assert.Equal("You need 6 more coins.", PopupBody());
			PopupManager.Queue.Current.Close(1);
			Game.Tap(Item("Flowers"));
			TapCell(0);
			Assert.Equal("You need 2 more gems.", PopupBody());
			Assert.Equal(4, PlayerModel.Instance.CurrencyBalance(Currency.SOFT));
			Assert.Equal(3, PlayerModel.Instance.CurrencyBalance(Currency.PREMIUM));
			Assert.Equal("", CellAt(0).CellTypePrefabId);

			// A cell of a locked region hands over to the unlock action.
			TapCell(2);
			Assert.IsType<UnlockRegionAction>(Game.World.ActionStateMachine.CurrentState);
			Assert.Equal("", CellAt(2).CellTypePrefabId);
		}

		[Fact]
		public void ClosingTheEditorClosesTheDrawerAndEndsTheAction()
		{
			Game.Boot();
			Ui.OnOpenTerrainEditorClicked();
			Ui.OnCloseTerrainEditorClicked();
			Assert.False(Drawer.gameObject.activeSelf);
			Assert.IsType<IdleAction>(Game.World.ActionStateMachine.CurrentState);
		}

		static Sprite NewSprite(string name, int pixels)
		{
			Sprite sprite = Sprite.Create(new Texture2D(pixels, pixels), new Rect(0f, 0f, pixels, pixels), new Vector2(0.5f, 0.5f));
			sprite.name = name;
			return sprite;
		}

		// Content of a terrain set asset: one entry for every neighbour and a sub-object prefab.
		static void Fill(TerrainSet set, string sprite, params string[] doodads)
		{
			Serialize(set, "entries", new[] { new TerrainSet.Entry { Neighbors = NeighborFlags.All, BaseSprites = new[] { NewSprite(sprite, 200) }, DoodadSprites = doodads.Select(d => NewSprite(d, 100)).ToArray() } });
			GameObject prefab = EngineLoop.CreatePlaceholder(sprite + "Sub", true);
			Serialize(set, "subObjectPrefab", prefab.AddComponent<TerrainTileSubObject>());
		}

		static List<SpriteRenderer> Doodads(TerrainTile tile)
		{
			return ((Transform)Field(tile, "doodadRoot")).GetComponentsInChildren<SpriteRenderer>().ToList();
		}

		[Fact]
		public void ATileDrawsItsSetEntryWithDoodadsInsideAndASubObject()
		{
			Game.Boot();
			Fill(TerrainManager.TerrainSets[0], "grass", "d1", "d2", "d3");
			TerrainTile tile = AssetManager.Instance.Instantiate<TerrainTile>("TerrainTile");
			SpriteRenderer baseRenderer = (SpriteRenderer)Field(tile, "baseSpriteRenderer");
			Assert.False(((SpriteRenderer)Field(tile, "floodSpriteRenderer")).gameObject.activeSelf);
			tile.DoodadOffsets = new[] { new Vector2(0f, 0f), new Vector2(1f, 1f) };
			tile.DoodadOrderSeed = 7;
			tile.ShowSubObjects = true;
			tile.TerrainIndex = 0;
			// No neighbours: a transparent tile.
			Assert.False(baseRenderer.gameObject.activeSelf);

			tile.MatchingNeighbors = NeighborFlags.All;
			Assert.True(baseRenderer.gameObject.activeSelf);
			Assert.Equal("grass", baseRenderer.sprite.name);
			// Two offsets for three sprites: two doodads, behind the tile, kept inside its 2x2 bounds.
			List<SpriteRenderer> doodads = Doodads(tile);
			Assert.Equal(2, doodads.Count);
			Assert.All(doodads, d => Assert.Equal(-2, d.sortingOrder));
			Assert.Equal(new Vector3(-0.5f, -0.5f, 0f), doodads[0].transform.localPosition);
			Assert.Equal(new Vector3(0.5f, 0.5f, 0f), doodads[1].transform.localPosition);
			// The same seed gives the same order.
			TerrainTile twin = AssetManager.Instance.Instantiate<TerrainTile>("TerrainTile");
			twin.DoodadOffsets = tile.DoodadOffsets;
			twin.DoodadOrderSeed = 7;
			twin.TerrainIndex = 0;
			twin.MatchingNeighbors = NeighborFlags.All;
			Assert.Equal(doodads.Select(d => d.sprite.name), Doodads(twin).Select(d => d.sprite.name));
			Assert.Single(tile.GetComponentsInChildren<TerrainTileSubObject>());

			// A set without an entry for the mask leaves the tile as it was.
			string log = Output.Of(() => tile.State = TerrainState.FullyLocked);
			Assert.Contains("No terrain entry in set TerrainSetLocked", log);
			Assert.Equal("grass", baseRenderer.sprite.name);
		}

		[Fact]
		public void ASubObjectGetsARandomFloatAndLeavesWhenItsSetChanges()
		{
			Game.Boot();
			Fill(TerrainManager.TerrainSets[0], "grass");
			Fill(TerrainManager.GetSpecialTerrainSet(TerrainState.Unlockable), "fence");
			TerrainTile tile = AssetManager.Instance.Instantiate<TerrainTile>("TerrainTile");
			tile.ShowSubObjects = true;
			tile.TerrainIndex = 0;
			tile.MatchingNeighbors = NeighborFlags.All;
			TerrainTileSubObject grass = tile.GetComponentInChildren<TerrainTileSubObject>();
			EngineLoop.Step(Host.FrameSeconds);
			Animator animator = (Animator)Field(grass, "animator");
			Assert.InRange(animator.Floats["Random"], 0f, 1f);

			// The unlockable state draws its special set: the old sub-object plays "Destroy" and goes.
			tile.State = TerrainState.Unlockable;
			Assert.Equal("fence", ((SpriteRenderer)Field(tile, "baseSpriteRenderer")).sprite.name);
			Assert.Contains("Destroy", animator.Triggers);
			EngineLoop.Step(Host.FrameSeconds);
			Assert.True(grass == null);
			Assert.Equal("fenceSub(Clone)", tile.GetComponentInChildren<TerrainTileSubObject>().name);
		}

		[Fact]
		public void TheManifestExportIsTheTerrainConfigTheGameLoads()
		{
			Game.Boot();
			TerrainSet[] sets = new[] { "Meadow", "Draft", "Lake", "Fence" }.Select(n => { TerrainSet s = ScriptableObject.CreateInstance<TerrainSet>(); s.name = n; return s; }).ToArray();
			TerrainSetManifest manifest = ScriptableObject.CreateInstance<TerrainSetManifest>();
			Serialize(manifest, "sets", sets.Take(3).ToArray());
			TerrainSetManifest.SpecialTerrainSet special = new TerrainSetManifest.SpecialTerrainSet();
			Serialize(special, "state", TerrainState.Unlockable);
			Serialize(special, "set", sets[3]);
			Serialize(manifest, "specialSets", new[] { special });
			Serialize(manifest, "doodads", new DoodadConfig());

			// Sets without an asset id are left out.
			string json = JSON.Stringify(manifest.ToJson(s => s.name == "Draft" ? null : s.name));
			Assert.Equal("{\"terrainsets\":[\"Meadow\",\"Lake\"],\"specialterrainsets\":[{\"state\":1,\"set\":\"Fence\"}],\"doodads\":{}}", json);
			Data.Set(KittyDataManager.Config, "terrain", JSON.Parse<Dictionary<string, object>>(json));
			TerrainManager.LoadDefs();
			TerrainManager.LoadTerrainSets();
			Assert.Equal(new[] { "Meadow", "Lake" }, TerrainManager.TerrainSets.Select(s => s.name));
			Assert.Equal("Fence", TerrainManager.GetSpecialTerrainSet(TerrainState.Unlockable).name);
		}
	}
}
