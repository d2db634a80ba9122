using System.Collections.Generic;
using Core.AssetManager;
using gs.data;
using Kitty.DataModel;
using Kitty.DataModel.Terrain;
using Kitty.GameStates.World;
using Kitty.GameStates.World.Terrain;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.Managers
{
	/// <summary>
	/// Terrain drawer categories and the terrain sets of config "terrain", in the shape
	/// TerrainSetManifest.ToJson exports: "terrainsets" (indexed by TerrainTile.TerrainIndex),
	/// "specialterrainsets" [{state, set}] and "doodads"; and the world's grids with a TerrainTile
	/// on each cell.
	/// </summary>
	public static class TerrainManager
	{
		private const string TERRAIN_KEY = "terrain";
		private const string GRIDS_KEY = "grids";
		private const string TILE_ASSET_ID = "TerrainTile";

		// Grid steps (x, z) of the NeighborFlags bits, counter-clockwise from East.
		private static readonly int[] NEIGHBOR_X = { 1, 1, 0, -1, -1, -1, 0, 1 };
		private static readonly int[] NEIGHBOR_Z = { 0, 1, 1, 1, 0, -1, -1, -1 };

		private static List<string> terrainSetIds = new List<string>();
		private static Vector2[] doodadOffsets = new Vector2[0];
		private static Dictionary<TerrainState, string> specialTerrainSetIds = new Dictionary<TerrainState, string>();
		private static Dictionary<TerrainState, TerrainSet> specialTerrainSets = new Dictionary<TerrainState, TerrainSet>();

		public static List<TerrainCategoryDef> Categories { get; private set; } = new List<TerrainCategoryDef>();

		public static List<TerrainSet> TerrainSets { get; private set; } = new List<TerrainSet>();

		public static void LoadDefs()
		{
			IDictionary<string, object> config = Data.Get<IDictionary<string, object>>(KittyDataManager.Config, TERRAIN_KEY);
			Categories = new List<TerrainCategoryDef>();
			foreach (object category in Data.Opt<IList<object>>(config, "categories", new List<object>()))
			{
				Categories.Add(new TerrainCategoryDef((IDictionary<string, object>)category));
			}
			terrainSetIds = new List<string>();
			foreach (object id in Data.Opt<IList<object>>(config, TerrainSetManifest.TERRAIN_SETS_KEY, new List<object>()))
			{
				terrainSetIds.Add((string)id);
			}
			specialTerrainSetIds = new Dictionary<TerrainState, string>();
			foreach (object special in Data.Opt<IList<object>>(config, TerrainSetManifest.SPECIAL_TERRAIN_SETS_KEY, new List<object>()))
			{
				specialTerrainSetIds[Data.Get<TerrainState>(special, TerrainSetManifest.SpecialTerrainSet.STATE_KEY)] = Data.Get<string>(special, TerrainSetManifest.SpecialTerrainSet.SET_KEY);
			}
			IList<object> offsets = Data.Opt<IList<object>>(config, TerrainSetManifest.DOODADS_CONFIG_KEY + "." + DoodadConfig.OFFSETS_KEY, new List<object>());
			doodadOffsets = new Vector2[offsets.Count];
			for (int i = 0; i < offsets.Count; i++)
			{
				doodadOffsets[i] = new Vector2(Data.Get<float>(offsets[i], "x"), Data.Get<float>(offsets[i], "y"));
			}
		}

		public static IEnumerable<string> AssetIdsToLoad
		{
			get
			{
				List<string> ids = new List<string>(terrainSetIds);
				ids.AddRange(specialTerrainSetIds.Values);
				ids.Add(TILE_ASSET_ID);
				return ids;
			}
		}

		/// <summary>
		/// Fetches the loaded set assets; run after AssetIdsToLoad has been loaded.
		/// </summary>
		public static void LoadTerrainSets()
		{
			TerrainSets = terrainSetIds.ConvertAll(id => AssetManager.Instance.Get<TerrainSet>(id));
			specialTerrainSets = new Dictionary<TerrainState, TerrainSet>();
			foreach (KeyValuePair<TerrainState, string> pair in specialTerrainSetIds)
			{
				specialTerrainSets[pair.Key] = AssetManager.Instance.Get<TerrainSet>(pair.Value);
			}
		}

		/// <summary>
		/// Builds the world's grids from its state "grids": {id: {"x", "z", "width", "height", "cells"}}, cells
		/// row by row, each saving into its entry. Each grid lies with its first cell at x/z of the world with a collider
		/// over its cells for taps, on the ground's layer, which the actions' cell rays keep to.
		/// </summary>
		public static void LoadView(World world)
		{
			foreach (KeyValuePair<string, object> pair in Data.Opt(world.Model.State, GRIDS_KEY, new Dictionary<string, object>()))
			{
				Grid grid = new GameObject(pair.Key).AddComponent<Grid>();
				grid.transform.SetParent(world.transform, false);
				grid.transform.localPosition = new Vector3(Data.Opt(pair.Value, "x", 0f), 0f, Data.Opt(pair.Value, "z", 0f));
				grid.Id = pair.Key;
				grid.Width = Data.Get<int>(pair.Value, "width");
				grid.Height = Data.Get<int>(pair.Value, "height");
				IList<object> cells = Data.Get<IList<object>>(pair.Value, "cells");
				for (int i = 0; i < cells.Count; i++)
				{
					Cell cell = new Cell((IDictionary<string, object>)cells[i], grid);
					cell.Tile = AssetManager.Instance.Instantiate<TerrainTile>(TILE_ASSET_ID);
					cell.Tile.name = "Tile" + i;
					cell.Tile.transform.SetParent(grid.transform, false);
					cell.Tile.transform.localPosition = new Vector3(i % grid.Width + 0.5f, 0f, i / grid.Width + 0.5f);
					cell.Tile.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
					cell.Tile.DoodadOffsets = doodadOffsets;
					cell.Tile.DoodadOrderSeed = i;
					cell.Tile.ShowSubObjects = true;
					grid.Cells.Add(cell);
				}
				BoxCollider collider = grid.gameObject.AddComponent<BoxCollider>();
				collider.center = new Vector3(grid.Width * 0.5f, 0f, grid.Height * 0.5f);
				collider.size = new Vector3(grid.Width, 0f, grid.Height);
				grid.gameObject.layer = LayerMask.NameToLayer("ShadowReceiver");
			}
			RefreshView(world);
		}

		/// <summary>
		/// Redraws every tile of the world's grids, as when a region's state changed.
		/// </summary>
		public static void RefreshView(World world)
		{
			foreach (Grid grid in world.GetComponentsInChildren<Grid>())
			{
				for (int i = 0; i < grid.Cells.Count; i++)
				{
					RefreshTile(grid, i % grid.Width, i / grid.Width);
				}
			}
		}

		/// <summary>
		/// Redraws the tile of the cell at (x, z) and its neighbours' tiles, after the cell changed.
		/// </summary>
		public static void RefreshTiles(Grid grid, int x, int z)
		{
			RefreshTile(grid, x, z);
			for (int i = 0; i < NEIGHBOR_X.Length; i++)
			{
				RefreshTile(grid, x + NEIGHBOR_X[i], z + NEIGHBOR_Z[i]);
			}
		}

		/// <summary>
		/// Gives the tile at (x, z) its cell's terrain index (the order of "terrainsets", -1 for
		/// none), its state, and the mask of the neighbours it matches: the same state, and when
		/// unlocked the same terrain. A corner neighbour counts only with both sides beside it, so a
		/// set holds one entry per pattern (46 besides None).
		/// </summary>
		private static void RefreshTile(Grid grid, int x, int z)
		{
			Cell cell = GridUtils.GetCellAtCoords(grid, x, z) as Cell;
			if (cell == null)
			{
				return;
			}
			int terrainIndex = TerrainIndexOf(cell);
			TerrainState state = StateOf(grid, x, z);
			NeighborFlags neighbors = NeighborFlags.None;
			for (int i = 0; i < NEIGHBOR_X.Length; i++)
			{
				Cell other = GridUtils.GetCellAtCoords(grid, x + NEIGHBOR_X[i], z + NEIGHBOR_Z[i]) as Cell;
				if (other != null && StateOf(grid, x + NEIGHBOR_X[i], z + NEIGHBOR_Z[i]) == state && (state != TerrainState.Unlocked || (terrainIndex >= 0 && TerrainIndexOf(other) == terrainIndex)))
				{
					neighbors |= (NeighborFlags)(1 << i);
				}
			}
			for (int i = 1; i < NEIGHBOR_X.Length; i += 2)
			{
				NeighborFlags sides = (NeighborFlags)(1 << (i - 1)) | (NeighborFlags)(1 << ((i + 1) % NEIGHBOR_X.Length));
				if ((neighbors & sides) != sides)
				{
					neighbors &= ~(NeighborFlags)(1 << i);
				}
			}
			cell.Tile.TerrainIndex = terrainIndex;
			cell.Tile.State = state;
			cell.Tile.MatchingNeighbors = neighbors;
		}

		private static int TerrainIndexOf(Cell cell)
		{
			CellTypePrefabDef def = CellTypeManager.GetCellTypePrefabs().Find(d => d.Id == cell.CellTypePrefabId);
			return def == null ? -1 : terrainSetIds.IndexOf(def.AssetId);
		}

		/// <summary>
		/// Unlocked in an unlocked region; else Unlockable beside an unlocked cell, else FullyLocked.
		/// </summary>
		private static TerrainState StateOf(Grid grid, int x, int z)
		{
			if (IsUnlocked(grid, x, z))
			{
				return TerrainState.Unlocked;
			}
			for (int i = 0; i < NEIGHBOR_X.Length; i++)
			{
				if (IsUnlocked(grid, x + NEIGHBOR_X[i], z + NEIGHBOR_Z[i]))
				{
					return TerrainState.Unlockable;
				}
			}
			return TerrainState.FullyLocked;
		}

		private static bool IsUnlocked(Grid grid, int x, int z)
		{
			Cell cell = GridUtils.GetCellAtCoords(grid, x, z) as Cell;
			return cell != null && RegionManager.IsRegionUnlocked(RegionManager.GetRegionFromCell(cell));
		}

		public static List<TerrainItemDef> GetTerrainItemDefsByCategory(string categoryId)
		{
			TerrainCategoryDef category = Categories.Find(c => c.Id == categoryId);
			return category != null ? category.Items : new List<TerrainItemDef>();
		}

		public static TerrainSet GetSpecialTerrainSet(TerrainState state)
		{
			TerrainSet set;
			specialTerrainSets.TryGetValue(state, out set);
			return set;
		}
	}
}
