using Kitty.DataModel;
using System.Collections.Generic;
using gs;
using gs.log;
using System;
using Kitty.GameStates.World;
using System.Linq;

namespace Kitty.Managers
{
	/// <summary>
	/// Manager for loading up the shop settings from data
	/// </summary>
	public static class ShopManager
	{
		#region Constants

		public const string SHOP_CATEGORY_BUILDING = "building";
		public const string SHOP_CATEGORY_DECORATION = "decoration";
		public const string SHOP_CATEGORY_TREE = "tree";
		public const string SHOP_CATEGORY_ROAD = "road";
		#endregion

		private static Logger logger = LoggerFactory.GetLogger<Utils.DefaultLogger> ();

		private static List<ShopCategoryDef> shopCategoryList = new List<ShopCategoryDef> ();
		private static Dictionary<string, ShopCategoryDef> shopCategoryMap = new Dictionary<string, ShopCategoryDef> ();
		private static Dictionary<string, List<ShopItemDef>> shopItemCategoryMap = new Dictionary<string, List<ShopItemDef>> ();
		private static Dictionary<string, ShopItemDef> shopItemDefMap = new Dictionary<string, ShopItemDef> ();
		private static Dictionary<string, List<ShopItemDef>> shopItemStackGroupMap = new Dictionary<string, List<ShopItemDef>> ();

		private static Dictionary<string, ItemPackDef> itemPackDefMap = new Dictionary<string, ItemPackDef> ();
		private static Dictionary<string, List<ItemPackDef>> itemPackDefGroupMap = new Dictionary<string, List<ItemPackDef>> ();

		/// <summary>
		/// Load configuratin data
		/// </summary>
		public static void LoadDefs ()
		{
			// Clears all maps first so reloading does not hit duplicate-key errors on Add.
			Dispose ();

			var shopCategories = gs.data.Data.Get<Dictionary<string, object>> (KittyDataManager.Config, "shopcategories");
			foreach (var key in shopCategories.Keys) {
				var shopCategoryDef = new ShopCategoryDef (key);
				shopCategoryList.Add (shopCategoryDef);
				shopCategoryMap.Add (key, shopCategoryDef);
			}

			// Sorted once here; Categories returns this list directly, so callers should not
			// modify it.
			shopCategoryList.Sort (DataModel.ShopCategoryDef.DisplaySort);

			var shopItems = gs.data.Data.Get<Dictionary<string, object>> (KittyDataManager.Config, "shop");
			foreach (var key in shopItems.Keys) {
				var shopItemDef = new ShopItemDef (key);
				// Categories must be loaded first; items with unknown categories are skipped and
				// never indexed.
				if (!shopCategoryMap.ContainsKey (shopItemDef.Category)) {
					logger.Error ("Shop item {0} is referencing invalid category {1}", key, shopItemDef.Category);
					continue;
				}
				if (!shopItemCategoryMap.ContainsKey (shopItemDef.Category)) {
					shopItemCategoryMap.Add (shopItemDef.Category, new List<ShopItemDef> ());
				}
				shopItemCategoryMap [shopItemDef.Category].Add (shopItemDef);
				// A duplicate item id throws here after the item was already added to its category
				// list.
				shopItemDefMap.Add (shopItemDef.Id, shopItemDef);

				// Items without a stack group are only indexed by category and id.
				if (!string.IsNullOrEmpty (shopItemDef.StackGroup)) {
					List<ShopItemDef> stackItems;
					if (!shopItemStackGroupMap.TryGetValue (shopItemDef.StackGroup, out stackItems)) {
						stackItems = new List<ShopItemDef> ();
						shopItemStackGroupMap.Add (shopItemDef.StackGroup, stackItems);
					}
					stackItems.Add (shopItemDef);
				}
			}

			// item packs
			var itemPacks = gs.data.Data.Get<Dictionary<string, object>> (KittyDataManager.Config, "itempacks");
			foreach (var key in itemPacks.Keys) {
				var itemPackDef = new ItemPackDef (key);
				// Keys of a dictionary cannot repeat, so this check only guards against reloads
				// without Dispose.
				if (itemPackDefMap.ContainsKey (key)) {
					logger.Error ("Item Pack with id '{0}' is duplicated! ", key);
					continue;
				}

				itemPackDefMap.Add (key, itemPackDef);
				List<ItemPackDef> itemPackList;
				// Packs are grouped by the item they grant, for lookup by item id.
				if (!itemPackDefGroupMap.TryGetValue (itemPackDef.ItemId, out itemPackList)) {
					itemPackList = new List<ItemPackDef> ();
					itemPackDefGroupMap.Add (itemPackDef.ItemId, itemPackList);
				}
				itemPackList.Add (itemPackDef);
			}
		}

		/// <summary>
		/// Unload data structures
		/// </summary>
		public static void Dispose ()
		{
			shopCategoryList.Clear ();
			shopCategoryMap.Clear ();
			shopItemCategoryMap.Clear ();
			shopItemDefMap.Clear ();
			shopItemStackGroupMap.Clear ();
			itemPackDefMap.Clear ();
			itemPackDefGroupMap.Clear ();
		}

		/// <summary>
		/// Return the shop items in the given stack group
		/// </summary>
		/// <param name="stackGroup">Stack Group Id</param>
		/// <returns>List of ShopItemDef</returns>
		public static List<ShopItemDef> GetShopItemDefsByStackGroup (string stackGroup)
		{
			if (!shopItemStackGroupMap.ContainsKey (stackGroup)) {
				return new List<ShopItemDef> ();
			}
			// Returns the stored list itself; changes by callers alter the loaded data.
			return shopItemStackGroupMap [stackGroup];
		}

		/// <summary>
		/// Return the shop items in the given category
		/// </summary>
		/// <param name="category">Category name</param>
		/// <returns>List of ShopItemDef</returns>
		public static List<ShopItemDef> GetShopItemDefsByCategory (string category)
		{
			if (!shopItemCategoryMap.ContainsKey (category)) {
				return new List<ShopItemDef> ();
			}
			// Returns the stored list itself, while unknown categories get a fresh empty list.
			return shopItemCategoryMap [category];
		}

		/// <summary>
		/// Return all shop items defined in configuration
		/// </summary>
		/// <returns>List of ShopItemDef</returns>
		public static List<ShopItemDef> GetShopItemDefs ()
		{
			var result = new List<ShopItemDef> ();
			// Order follows dictionary enumeration, not the sorted category order.
			foreach (var defList in shopItemCategoryMap.Values) {
				result.AddRange (defList);
			}
			return result;
		}

		/// <summary>
		/// Return the shop item def for the given Id
		/// </summary>
		/// <param name="shopItemDefId">The id of the shop item def</param>
		/// <returns></returns>
		public static ShopItemDef GetShopItemDef (string shopItemDefId)
		{
			if (!shopItemDefMap.ContainsKey (shopItemDefId)) {
				return null;
			}
			return shopItemDefMap [shopItemDefId];
		}

		/// <summary>
		/// Gets the badging contribution for the given category
		/// </summary>
		/// <param name="category">Category.</param>
		public static int GetBadgingContributionByCategory (string category)
		{
			var defs = GetShopItemDefsByCategory (category);
			int badgingCount = 0;
			foreach (var def in defs) {
				badgingCount += GetBadgingContribution (new ShopItemVO (def));
			}

			return badgingCount;
		}

		/// <summary>
		/// Gets the badging contribution for the given stack group
		/// </summary>
		/// <param name="stackGroup">Stack group.</param>
		public static int GetBadgingContributionByStackGroup (string stackGroup)
		{
			var defs = GetShopItemDefsByStackGroup (stackGroup);
			int badgingCount = 0;
			foreach (var def in defs) {
				badgingCount += GetBadgingContribution (new ShopItemVO (def));
			}
			return badgingCount;
		}

		public static int GetBadgingContributionTotal ()
		{
			int badgingCount = 0;
			foreach (var def in Categories) {
				// Items whose category was missing were skipped at load, so this covers every
				// indexed item.
				badgingCount += GetBadgingContributionByCategory (def.Id);
			}

			return badgingCount;
		}

		public static int GetBadgingContribution (ShopItemVO shopItemVO)
		{
			// Unavailable, unlimited or non-building items add nothing to the badge.
			if (shopItemVO.BuildingDef == null || !shopItemVO.Available || shopItemVO.CanOwnInfinite) {
				return 0;
			}

			// Remaining purchasable count. Example: max cap 5, 3 owned gives 2. Can go negative if
			// owned exceeds the cap.
			return shopItemVO.ShopItemDef.MaxCap - shopItemVO.TotalOwned;
		}


		/// <summary>
		/// Gets the modified cost.
		/// </summary>
		/// <returns>The modified cost.</returns>
		/// <param name="baseCost">Base cost.</param>
		/// <param name="shopItemDef">Shop item def.</param>
		public static int GetModifiedCost (int baseCost, ShopItemDef shopItemDef)
		{
			switch (shopItemDef.Category) {
			case SHOP_CATEGORY_BUILDING:
			case SHOP_CATEGORY_TREE:
				{
					// Bonus result is clamped at zero so a large discount never yields a negative
					// price.
					return Math.Max (0, KittenBonusManager.GetCeiledBonusModifiedItemValue (baseCost, "kitten-bonus-shop-buildings"));
				}
			case SHOP_CATEGORY_DECORATION:
				{
					return Math.Max (0, KittenBonusManager.GetCeiledBonusModifiedItemValue (baseCost, "kitten-bonus-shop-decos"));
				}
			case SHOP_CATEGORY_ROAD:
				{
					var shopItemVO = new ShopItemVO (shopItemDef);
					// A road already purchased is free.
					if (shopItemVO.Purchased) {
						return 0;
					}
					return Math.Max (0, KittenBonusManager.GetCeiledBonusModifiedItemValue (baseCost, "kitten-bonus-shop-roads"));
				}
			}
		
			// Categories outside the four known ones keep their base cost without bonus.
			return baseCost;
		}

		/// <summary>
		/// Return a list of the categories
		/// </summary>
		public static List<ShopCategoryDef> Categories {
			get {
				return shopCategoryList;
			}
		}

		/// <summary>
		/// Gets the item pack fo the given Id
		/// </summary>
		/// <param name="itemPackDefId">The Id of the Item Pack.</param>
		/// <returns>Item Pack Definition</returns>
		public static ItemPackDef GetItemPackDef (string itemPackDefId)
		{
			if (!itemPackDefMap.ContainsKey (itemPackDefId)) {
				return null;
			}

			return itemPackDefMap [itemPackDefId];
		}

		/// <summary>
		/// Gets the item packs associated with the given Item Id sorted by quantity
		/// </summary>
		/// <param name="itemId">The Id of the Item Pack.</param>
		/// <returns>List of Item Pack Definitions</returns>
		public static List<ItemPackDef> GetItemPacksByItemId (string itemId)
		{
			List<ItemPackDef> itemPacks;
			if (!itemPackDefGroupMap.TryGetValue (itemId, out itemPacks)) {
				return new List<ItemPackDef> ();
			}

			// Returns a new sorted copy, so the stored group keeps load order.
			return itemPacks.OrderBy (x => x.Quantity).ToList ();
		}
	}
}
