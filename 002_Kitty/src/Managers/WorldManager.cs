using System.Collections.Generic;
using Core.AssetManager;
using Kitty.DataModel;
using Kitty.GameStates.World;
using UnityEngine;

namespace Kitty.Managers
{
	/// <summary>
	/// Registered worlds by instance id, and the one loaded world, built from its assets.
	/// </summary>
	public static class WorldManager
	{
		private static readonly Dictionary<string, WorldModel> registeredWorlds = new Dictionary<string, WorldModel>();

		public static World CurrentWorld { get; private set; }

		public static WorldModel RegisterWorld(string id, IDictionary<string, object> config, IDictionary<string, object> state, IDictionary<string, object> rootConfig)
		{
			WorldModel model = new WorldModel(id, config, state, rootConfig);
			registeredWorlds[id] = model;
			return model;
		}

		/// <summary>Null for an id not registered.</summary>
		public static WorldModel GetRegisteredWorld(string id)
		{
			WorldModel model;
			return registeredWorlds.TryGetValue(id, out model) ? model : null;
		}

		/// <summary>
		/// Unloads the current world, then builds the registered world under the container: a "World"
		/// object holding an instance of each of the world's assets, and its buildings.
		/// </summary>
		public static World LoadWorld(string id, Transform container)
		{
			UnloadCurrentWorld();
			WorldModel model = GetRegisteredWorld(id);
			GameObject worldObject = new GameObject("World");
			worldObject.transform.SetParent(container, false);
			CurrentWorld = worldObject.AddComponent<World>();
			CurrentWorld.Model = model;
			foreach (string assetId in model.GetAssetIds())
			{
				AssetManager.Instance.Instantiate<GameObject>(assetId).transform.SetParent(worldObject.transform, false);
			}
			BuildingManager.LoadView(CurrentWorld);
			return CurrentWorld;
		}

		public static void UnloadCurrentWorld()
		{
			if (CurrentWorld != null)
			{
				registeredWorlds.Remove(CurrentWorld.Model.Id);
				Object.Destroy(CurrentWorld.gameObject);
			}
			CurrentWorld = null;
		}
	}
}
