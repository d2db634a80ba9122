using System.Collections.Generic;
using gs.data;
using Kitty.DataModel;
using Kitty.GameStates.World;
using Kitty.GameStates.World.Buildings;

namespace Kitty.Managers
{
	/// <summary>
	/// Placeable defs (config "placeables").
	/// </summary>
	public static class PlaceableManager
	{
		public const string PLACEABLES_KEY = "placeables";

		public static List<PlaceableDef> GetPlaceableDefs()
		{
			List<PlaceableDef> defs = new List<PlaceableDef>();
			foreach (string id in Data.Opt(KittyDataManager.Config, PLACEABLES_KEY, new Dictionary<string, object>()).Keys)
			{
				defs.Add(new PlaceableDef(id));
			}
			return defs;
		}

		/// <summary>Null when no placeable stands for the building.</summary>
		public static PlaceableDef GetPlaceableDefFromBuildingId(string buildingId)
		{
			return GetPlaceableDefs().Find(def => def.BuildingId == buildingId);
		}

		/// <summary>
		/// The placeable of the world's building with this id (made on first look-up), or null.
		/// </summary>
		public static Placeable GetPlaceable(string placeableId)
		{
			BaseBuilding building = BuildingManager.GetBuilding(placeableId);
			if (building == null)
			{
				return null;
			}
			Placeable placeable = building.GetComponent<Placeable>() ?? building.gameObject.AddComponent<Placeable>();
			placeable.Building = building;
			return placeable;
		}

		/// <summary>Does nothing: no placeable unlocks by level.</summary>
		public static void TryRegisterUnlockedPlaceables()
		{
		}

		public static void UnloadView()
		{
		}
	}
}
