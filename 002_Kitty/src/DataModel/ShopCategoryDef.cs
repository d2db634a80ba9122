/*
 * Reads one shop tab's icon and display order from the config when constructed; DisplaySort orders
 * tabs by that order, ascending.
 */
using System;
using gs.data;
using Kitty.Managers;

namespace Kitty.DataModel
{
	/// <summary>
	/// A shop tab from config "shopcategories.&lt;id&gt;".
	/// </summary>
	public class ShopCategoryDef
	{
		public static readonly Comparison<ShopCategoryDef> DisplaySort = (a, b) => a.displayOrder.CompareTo(b.displayOrder);

		public string Id { get; private set; }
		public string IconAssetId { get; private set; }
		private int displayOrder;

		public ShopCategoryDef(string id)
		{
			Id = id;
			object config = Data.Get<object>(KittyDataManager.Config, "shopcategories." + id);
			IconAssetId = Data.Opt<string>(config, "iconassetid");
			// Absent order is 0, so such tabs sort together ahead of any positive order.
			displayOrder = Data.Opt(config, "displayorder", 0);
		}
	}
}
