using System.Collections.Generic;
using gs.data;
using Kitty.GameStates.World;

namespace Kitty.Managers
{
	/// <summary>
	/// Regions of land the player unlocks. A cell names its region; state "world.regions.&lt;id&gt;" is
	/// true once the region is unlocked. Cells of no region are always open.
	/// </summary>
	public static class RegionManager
	{
		private const string REGIONS_STATE_KEY = "world.regions.";

		/// <summary>
		/// The assets the regions' views need: none.
		/// </summary>
		public static List<string> AssetIdsToLoad
		{
			get { return new List<string>(); }
		}

		public static void LoadView(World world)
		{
		}

		/// <summary>
		/// Run at world entry, once the world is loaded.
		/// </summary>
		public static void InitUnlockFlow()
		{
		}

		public static void UnloadView()
		{
		}

		public static string GetRegionFromCell(Cell cell)
		{
			return cell.RegionId;
		}

		public static bool IsRegionUnlocked(string regionId)
		{
			return string.IsNullOrEmpty(regionId) || Data.Opt(KittyDataManager.State, REGIONS_STATE_KEY + regionId, false);
		}

		public static void UnlockRegion(string regionId)
		{
			Data.Set(KittyDataManager.State, REGIONS_STATE_KEY + regionId, true);
			TerrainManager.RefreshView(WorldManager.CurrentWorld);
		}
	}
}
