/*
 * Keeps the building defs read from config and the building views of the loaded world. LoadDefs
 * fills the def map. LoadView rebuilds the live building list from the world model's "buildings"
 * state and keeps that state so FeedingBuilding can resolve def ids against it. The placed-count
 * and usability queries read the saved state at "world.buildings" instead. LoadView calls
 * UnloadView first, so reloading never duplicates views.
 */
using System;
using System.Collections.Generic;
using Core.AssetManager;
using gs.data;
using Kitty.DataModel.Buildings;
using Kitty.DataModel.Debris;
using Kitty.GameStates.World;
using Kitty.GameStates.World.Buildings;
using UnityEngine;

namespace Kitty.Managers
{
	/// <summary>
	/// Building defs (config "buildings") and the world's buildings: state "world.buildings" maps each
	/// building id to {"defid" (default: the id), "state" (BuildingStates, default Idling)}.
	/// </summary>
	public static class BuildingManager
	{
		public const string BUILDINGS_KEY = "buildings";

		private static readonly Dictionary<string, BuildingDef> buildingDefs = new Dictionary<string, BuildingDef>();
		private static readonly List<BaseBuilding> buildings = new List<BaseBuilding>();
		/// <summary>
		/// Set by LoadView; until then it is null and DefId falls back to BuildingStates.
		/// </summary>
		private static IDictionary<string, object> loadedStates;

		public static void LoadDefs()
		{
			// Clearing first drops defs whose ids have left the config since the last load.
			buildingDefs.Clear();
			foreach (string id in Data.Opt(KittyDataManager.Config, BUILDINGS_KEY, new Dictionary<string, object>()).Keys)
			{
				buildingDefs[id] = new BuildingDef(id);
			}
		}

		/// <summary>The loaded building whose def is of the group "feeding", or null.</summary>
		public static BaseBuilding FeedingBuilding
		{
			get
			{
				return buildings.Find(b =>
				{
					BuildingDef def = GetBuildingDef(DefId(b.Model.Id, loadedStates));
					return def != null && def.Group == "feeding";
				});
			}
		}

		/// <summary>Null for an unknown id.</summary>
		public static BuildingDef GetBuildingDef(string defId)
		{
			BuildingDef def;
			// The null check is needed because Dictionary.TryGetValue throws on a null key.
			return defId != null && buildingDefs.TryGetValue(defId, out def) ? def : null;
		}

		public static BuildingDef GetAnyBuildingDefFromGroup(string group)
		{
			// Returns the first match in the dictionary's enumeration order, so with several defs
			// in a group, which one comes back is not fixed by config order.
			foreach (BuildingDef def in buildingDefs.Values)
			{
				if (def.Group == group)
				{
					return def;
				}
			}
			return null;
		}

		public static BuildingDef GetBuildingDefByDebrisClearerId(string debrisClearerId)
		{
			foreach (BuildingDef def in buildingDefs.Values)
			{
				if (def.DebrisClearerId == debrisClearerId)
				{
					return def;
				}
			}
			return null;
		}

		public static DebrisClearerDef GetDebrisClearerDef(string itemId)
		{
			return ItemManager.GetItemDef<DebrisClearerDef>(itemId);
		}

		/// <summary>A building of the def is placed and not under construction.</summary>
		public static bool IsBuildingUnlockedAndUseable(string defId)
		{
			foreach (KeyValuePair<string, object> building in BuildingStates)
			{
				// A building with no "state" counts as Idling, so it is treated as usable.
				if (DefId(building.Key) == defId && Data.Opt(building.Value, "state", BaseBuildingModel.BuildingStates.Idling) == BaseBuildingModel.BuildingStates.Idling)
				{
					return true;
				}
			}
			return false;
		}

		public static int GetPlacedBuildingCountByDefId(string defId)
		{
			int count = 0;
			foreach (string id in BuildingStates.Keys)
			{
				// With no "defid", a building's own id is its def id, so building "bakery" counts
				// for def "bakery".
				if (DefId(id) == defId)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>The loaded building with this id, or null.</summary>
		public static BaseBuilding GetBuilding(string id)
		{
			return buildings.Find(b => b.Model.Id == id);
		}

		public static BaseBuilding GetBuildingOfType(Type type)
		{
			return buildings.Find(b => type.IsInstanceOfType(b));
		}

		/// <summary>
		/// Builds each building of the world's state ("buildings") under the world: an instance of the
		/// def's "assetid", with the component named by the def's "class" (default BaseBuilding).
		/// </summary>
		public static void LoadView(World world)
		{
			UnloadView();
			loadedStates = Data.Opt(world.Model.State, "buildings", new Dictionary<string, object>());
			foreach (KeyValuePair<string, object> state in loadedStates)
			{
				BuildingDef def = GetBuildingDef(DefId(state.Key, loadedStates));
				// An unknown def or one without "assetid" still gets an empty GameObject named
				// after the building id.
				GameObject buildingObject = def != null && def.AssetId != null ? AssetManager.Instance.Instantiate<GameObject>(def.AssetId) : new GameObject(state.Key);
				buildingObject.transform.SetParent(world.transform, false);
				// "class" is resolved in BaseBuilding's namespace, so a class name must be
				// unqualified.
				Type type = def != null && def.Class != null ? Type.GetType(typeof(BaseBuilding).Namespace + "." + def.Class) : typeof(BaseBuilding);
				BaseBuilding building = (BaseBuilding)buildingObject.GetComponent(type);
				// A component already on the prefab is reused; one is added only when the prefab
				// lacks it.
				if (building == null)
				{
					building = (BaseBuilding)buildingObject.AddComponent(type);
				}
				building.Model = new BaseBuildingModel { Id = state.Key, BuildingState = Data.Opt(state.Value, "state", BaseBuildingModel.BuildingStates.Idling) };
				buildings.Add(building);
			}
		}

		public static void UnloadView()
		{
			foreach (BaseBuilding building in buildings)
			{
				// Unity's null check also skips views that were destroyed elsewhere.
				if (building != null)
				{
					UnityEngine.Object.Destroy(building.gameObject);
				}
			}
			buildings.Clear();
		}

		private static IDictionary<string, object> BuildingStates
		{
			get { return Data.Opt(KittyDataManager.State, "world.buildings", new Dictionary<string, object>()); }
		}

		private static string DefId(string buildingId, IDictionary<string, object> states = null)
		{
			// Reads the dotted path, for example {"b1": {"defid": "bakery"}} gives "bakery" for
			// "b1".
			return Data.Opt(states ?? BuildingStates, buildingId + ".defid", buildingId);
		}
	}
}
