using System.Collections.Generic;
using gs.data;
using Kitty.DataModel;

namespace Kitty.Managers
{
	/// <summary>
	/// The cell looks of config "celltypeprefabs", each found by the terrain item that paints it.
	/// </summary>
	public static class CellTypeManager
	{
		private const string CELL_TYPE_PREFABS_KEY = "celltypeprefabs";

		private static List<CellTypePrefabDef> cellTypePrefabs = new List<CellTypePrefabDef>();

		public static void LoadDefs()
		{
			cellTypePrefabs = new List<CellTypePrefabDef>();
			foreach (object def in Data.Get<IList<object>>(KittyDataManager.Config, CELL_TYPE_PREFABS_KEY))
			{
				cellTypePrefabs.Add(new CellTypePrefabDef((IDictionary<string, object>)def));
			}
		}

		public static List<CellTypePrefabDef> GetCellTypePrefabs()
		{
			return cellTypePrefabs;
		}

		/// <summary>
		/// The look painted by the terrain item of this category, or null.
		/// </summary>
		public static CellTypePrefabDef GetCellTypePrefabDefFromShopId(string category, string terrainItemId)
		{
			return cellTypePrefabs.Find(d => d.Category == category && d.ShopId == terrainItemId);
		}
	}
}
