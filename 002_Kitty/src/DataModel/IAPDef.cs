/*
 * Reads one in-app purchase's settings from config when constructed, and later receives the store
 * Product, from which validity and the localized price come. The static comparisons order
 * purchases by the all-tab or popular-tab sort value for List.Sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using gs.data;
using Kitty.Managers;
using UnityEngine.Purchasing;

namespace Kitty.DataModel
{
	/// <summary>
	/// One in-app purchase from config "iap.&lt;id&gt;": {bundleid, producttype, active, activeinshop,
	/// showinalltab, showinpopulartab, sortall, sortpopular, onetimepurchase, actiontrackerkey,
	/// premiumcurrency, bonusitems: {itemId: qty}}. Valid once the store has returned its product.
	/// </summary>
	public class IAPDef
	{
		/// <summary>
		/// Orders ascending by sort value, so 3, 1, 2 sort as 1, 2, 3. Equal values keep no
		/// guaranteed order under List.Sort.
		/// </summary>
		public static readonly Comparison<IAPDef> SortOnAll = (a, b) => a.SortOrderAll.CompareTo(b.SortOrderAll);

		public static readonly Comparison<IAPDef> SortOnPopular = (a, b) => a.SortOrderPopular.CompareTo(b.SortOrderPopular);

		public IAPDef(string id)
		{
			Id = id;
			IDictionary<string, object> node = Data.Get<IDictionary<string, object>>(KittyDataManager.Config, "iap." + id);
			BundleId = Data.Opt<string>(node, "bundleid");
			// Without producttype the purchase is treated as Consumable. Flags default to false
			// and numbers to 0.
			ProductType = Data.Opt(node, "producttype", ProductType.Consumable);
			Active = Data.Opt(node, "active", false);
			ActiveInShop = Data.Opt(node, "activeinshop", false);
			ShowInAllTab = Data.Opt(node, "showinalltab", false);
			ShowInPopularTab = Data.Opt(node, "showinpopulartab", false);
			SortOrderAll = Data.Opt(node, "sortall", 0);
			SortOrderPopular = Data.Opt(node, "sortpopular", 0);
			OneTimePurchase = Data.Opt(node, "onetimepurchase", false);
			ActionTrackerKey = Data.Opt<string>(node, "actiontrackerkey");
			PremiumCurrencyValue = Data.Opt(node, "premiumcurrency", 0);
			// BonusItems stays null when the config has no bonusitems. Each quantity goes through
			// Convert.ToInt32, so 5.0 becomes 5.
			IDictionary<string, object> bonusItems = Data.Opt<IDictionary<string, object>>(node, "bonusitems");
			if (bonusItems != null)
			{
				BonusItems = bonusItems.ToDictionary((KeyValuePair<string, object> x) => x.Key, (KeyValuePair<string, object> x) => Convert.ToInt32(x.Value));
			}
		}

		public string Id { get; private set; }

		public string BundleId { get; private set; }

		public ProductType ProductType { get; private set; }

		public bool Active { get; private set; }

		public bool ActiveInShop { get; private set; }

		public bool ShowInAllTab { get; private set; }

		public bool ShowInPopularTab { get; private set; }

		public int SortOrderAll { get; private set; }

		public int SortOrderPopular { get; private set; }

		public bool OneTimePurchase { get; private set; }

		public string ActionTrackerKey { get; private set; }

		public int PremiumCurrencyValue { get; private set; }

		public IDictionary<string, int> BonusItems { get; private set; }

		public bool HasBonusItems
		{
			// True only when bonus items exist and at least one is listed; an empty bonusitems map
			// gives false.
			get { return BonusItems != null && BonusItems.Count > 0; }
		}

		/// <summary>
		/// The store's product, set when the store is set up.
		/// </summary>
		public Product Product { get; set; }

		public bool Valid
		{
			get { return Product != null; }
		}

		public string CostString
		{
			// Empty until the store Product is set, matching Valid being false.
			get { return Product == null ? string.Empty : Product.metadata.localizedPriceString; }
		}
	}
}
