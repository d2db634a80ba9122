/*
 * Indexes one GoodsDef per key of the config's goods map, rebuilt on each LoadDefs.
 */
using System.Collections.Generic;
using gs.data;
using Kitty.DataModel;

namespace Kitty.Managers
{
	/// <summary>The goods defs of the config map "goods".</summary>
	public static class GoodsManager
	{
		public const string GOODS_KEY = "goods";

		private static readonly Dictionary<string, GoodsDef> goodsDefs = new Dictionary<string, GoodsDef>();

		public static void LoadDefs()
		{
			goodsDefs.Clear();
			// A config without goods leaves the map empty; each key becomes one def, built by
			// GoodsDef from its id.
			foreach (string id in Data.Opt(KittyDataManager.Config, GOODS_KEY, new Dictionary<string, object>()).Keys)
			{
				goodsDefs[id] = new GoodsDef(id);
			}
		}

		/// <summary>Null for an unknown id.</summary>
		public static GoodsDef GetGoodsDef(string goodsId)
		{
			GoodsDef def;
			// A null goodsId throws from TryGetValue rather than returning null.
			return goodsDefs.TryGetValue(goodsId, out def) ? def : null;
		}
	}
}
