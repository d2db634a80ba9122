/*
 * Defines the analytics events as small classes. The base stores the hook name and an empty
 * payload, and each subclass passes its hook constant to the base and fills the payload from its
 * constructor arguments. Nothing here sends them; callers read Hook and HookData.
 */
using System.Collections.Generic;

namespace Kitty.Analytics
{
	/// <summary>
	/// An analytics event: the hook name (AnalyticsConsts.Hooks) and its payload, keyed by
	/// AnalyticsConsts.DataTypes.
	/// </summary>
	public class AnalyticsTracking
	{
		public string Hook { get; private set; }

		public Dictionary<string, object> HookData { get; private set; }

		public AnalyticsTracking(string hook)
		{
			Hook = hook;
			// HookData is public and mutable, so a caller can add extra fields after construction.
			// Add throws ArgumentException on a key that is already present.
			HookData = new Dictionary<string, object>();
		}
	}

	public class ItemLoadStartTracking : AnalyticsTracking
	{
		public ItemLoadStartTracking(string itemId, string itemType) : base(AnalyticsConsts.Hooks.APP_ITEMLOAD_START)
		{
			// Values go in as given, nulls included. ItemLoadEndTracking fills the same two
			// fields, ITEM_ID and ITEM_TYPE.
			HookData.Add(AnalyticsConsts.DataTypes.ITEM_ID, itemId);
			HookData.Add(AnalyticsConsts.DataTypes.ITEM_TYPE, itemType);
		}
	}

	public class ItemLoadEndTracking : AnalyticsTracking
	{
		public ItemLoadEndTracking(string itemId, string itemType) : base(AnalyticsConsts.Hooks.APP_ITEMLOAD_END)
		{
			HookData.Add(AnalyticsConsts.DataTypes.ITEM_ID, itemId);
			HookData.Add(AnalyticsConsts.DataTypes.ITEM_TYPE, itemType);
		}
	}

	public class ItemShowedTracking : AnalyticsTracking
	{
		/// <summary>
		/// The showed and clicked item events carry only the item id.
		/// </summary>
		public ItemShowedTracking(string itemId) : base(AnalyticsConsts.Hooks.APP_ITEM_SHOWED)
		{
			HookData.Add(AnalyticsConsts.DataTypes.ITEM_ID, itemId);
		}
	}

	public class ItemClickedTracking : AnalyticsTracking
	{
		public ItemClickedTracking(string itemId) : base(AnalyticsConsts.Hooks.APP_ITEM_CLICKED)
		{
			HookData.Add(AnalyticsConsts.DataTypes.ITEM_ID, itemId);
		}
	}

	public class AppPopupShowedTracking : AnalyticsTracking
	{
		public AppPopupShowedTracking(string popupCd, string source) : base(AnalyticsConsts.Hooks.APP_POPUP_SHOWED)
		{
			// Both popup events carry POPUP_CD. The showed event adds the source under SRC, and
			// the clicked event adds the click code under CLICK_CD.
			HookData.Add(AnalyticsConsts.DataTypes.POPUP_CD, popupCd);
			HookData.Add(AnalyticsConsts.DataTypes.SRC, source);
		}
	}

	public class AppPopupClickedTracking : AnalyticsTracking
	{
		public AppPopupClickedTracking(string popupCd, string click) : base(AnalyticsConsts.Hooks.APP_POPUP_CLICKED)
		{
			HookData.Add(AnalyticsConsts.DataTypes.POPUP_CD, popupCd);
			HookData.Add(AnalyticsConsts.DataTypes.CLICK_CD, click);
		}
	}

	public class PurchaseCurrencyTracking : AnalyticsTracking
	{
		public PurchaseCurrencyTracking(string sku, string transactionId, int amount) : base(AnalyticsConsts.Hooks.GAME_STOREBUY)
		{
			HookData.Add(AnalyticsConsts.DataTypes.ITEM_SKU, sku);
			HookData.Add(AnalyticsConsts.DataTypes.STORE_TRANSACTION_ID, transactionId);
			// The amount is stored as a boxed int, not a string.
			HookData.Add(AnalyticsConsts.DataTypes.CURRENCY_AMOUNT, amount);
		}
	}

	public class GameBonusHook : AnalyticsTracking
	{
		public GameBonusHook(string itemId, int quantity, string category, string action, string source) : base(AnalyticsConsts.Hooks.GAME_BONUS)
		{
			HookData.Add(AnalyticsConsts.DataTypes.ITEM_ID, itemId);
			// The quantity parameter is stored under ITEM_AMOUNT.
			HookData.Add(AnalyticsConsts.DataTypes.ITEM_AMOUNT, quantity);
			HookData.Add(AnalyticsConsts.DataTypes.CATEGORY, category);
			HookData.Add(AnalyticsConsts.DataTypes.ACTION, action);
			HookData.Add(AnalyticsConsts.DataTypes.SRC, source);
		}
	}
}
