using System.Collections.Generic;
using gs.data;
using Kitty.DataModel;
using Kitty.GameStates.World;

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
		/// The placed placeable with this id. Placing is not written yet, so there is none (null).
		/// </summary>
		public static Placeable GetPlaceable(string placeableId)
		{
			return null;
		}

		/// <summary>Nothing to do until placeables unlock by level.</summary>
		public static void TryRegisterUnlockedPlaceables()
		{
		}

		public static void UnloadView()
		{
		}
	}
}
