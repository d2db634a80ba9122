using System.Collections.Generic;
using Core.AssetManager;
using gs.data;
using Kitty.DataModel;
using Kitty.DataModel.Terrain;
using Kitty.GameStates.World;
using Kitty.GameStates.World.Terrain;
using UnityEngine;

namespace Kitty.Managers
{
	/// <summary>
	/// Terrain drawer categories and the terrain sets of config "terrain", in the shape
	/// TerrainSetManifest.ToJson exports: "terrainsets" (indexed by TerrainTile.TerrainIndex),
	/// "specialterrainsets" [{state, set}] and "doodads"; and the world's grids.
	/// </summary>
	public static class TerrainManager
	{
		private const string TERRAIN_KEY = "terrain";
		private const string GRIDS_KEY = "grids";

		private static List<string> terrainSetIds = new List<string>();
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
		}

		public static IEnumerable<string> AssetIdsToLoad
		{
			get
			{
				List<string> ids = new List<string>(terrainSetIds);
				ids.AddRange(specialTerrainSetIds.Values);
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
		/// Builds the world's grids from its state "grids": {id: {"width", "height", "cells"}}, cells
		/// row by row, each saving into its entry. Each grid lies at the world's origin with a collider
		/// over its cells for taps, on the ground's layer, which the actions' cell rays keep to.
		/// </summary>
		public static void LoadView(World world)
		{
			foreach (KeyValuePair<string, object> pair in Data.Opt(world.Model.State, GRIDS_KEY, new Dictionary<string, object>()))
			{
				Grid grid = new GameObject(pair.Key).AddComponent<Grid>();
				grid.transform.SetParent(world.transform, false);
				grid.Id = pair.Key;
				grid.Width = Data.Get<int>(pair.Value, "width");
				grid.Height = Data.Get<int>(pair.Value, "height");
				IList<object> cells = Data.Get<IList<object>>(pair.Value, "cells");
				for (int i = 0; i < cells.Count; i++)
				{
					grid.Cells.Add(new Cell((IDictionary<string, object>)cells[i], grid.transform, new Vector3(i % grid.Width + 0.5f, 0f, i / grid.Width + 0.5f)));
				}
				BoxCollider collider = grid.gameObject.AddComponent<BoxCollider>();
				collider.center = new Vector3(grid.Width * 0.5f, 0f, grid.Height * 0.5f);
				collider.size = new Vector3(grid.Width, 0f, grid.Height);
				grid.gameObject.layer = LayerMask.NameToLayer("ShadowReceiver");
			}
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
