using System;
using System.Collections.Generic;
using gs.data;
using Kitty.DataModel;

namespace Kitty.Managers
{
	/// <summary>
	/// The player's items (state "inventory"); Init reads it again.
	/// </summary>
	public static class InventoryManager
	{
		private const string INVENTORY_KEY = "inventory";

		private static IDictionary<string, object> inventory;

		public static void Init()
		{
			inventory = Data.Get<IDictionary<string, object>>(KittyDataManager.State, INVENTORY_KEY);
		}

		/// <summary>
		/// Raised when a change is made, before it is shown (Apply): item type, id, the count after it, and
		/// the change.
		/// </summary>
		public static event Action<ItemDef.ItemType, string, long, ItemDeltaContext> OnInventoryModified = delegate { };

		/// <summary>How many of the item are held; ids are unique, so the type does not change the look-up.</summary>
		public static long InventoryItemCount(ItemDef.ItemType itemType, string itemId)
		{
			return InventoryItemCount(itemId);
		}

		public static long InventoryItemCount(string itemId)
		{
			return Data.Opt(inventory, itemId, 0L);
		}

		/// <summary>The items held of every item def with this storage type.</summary>
		public static int GetStorageInventoryCount(string storageType)
		{
			int count = 0;
			foreach (KeyValuePair<string, object> item in inventory)
			{
				ItemDef def = ItemManager.GetItemDef(item.Key);
				if (def != null && def.StorageType == storageType)
				{
					count += Convert.ToInt32(item.Value);
				}
			}
			return count;
		}

		/// <summary>
		/// Currencies go to the player's balances and XP to the account; other items to the inventory.
		/// </summary>
		public static IDeltaContext AddLootInventoryItem(string itemId, int count, string trackingCategory, string trackingAction, string trackingSrc)
		{
			switch (ItemManager.GetItemType(itemId))
			{
				case ItemDef.ItemType.Currency:
					return PlayerModel.Instance.CurrencyAdd(itemId, count, trackingSrc);
				case ItemDef.ItemType.XP:
					return PlayerModel.Instance.XpAdd(count);
			}
			long held = Data.Opt(inventory, itemId, 0L);
			inventory[itemId] = held + count;
			ItemDeltaContext context = new ItemDeltaContext(itemId, held, held + count);
			OnInventoryModified(ItemManager.GetItemType(itemId), itemId, held + count, context);
			return context;
		}

		/// <summary>An achievement tier's reward, added as loot.</summary>
		public static IDeltaContext AddAchievementInventoryItem(string itemId, int amount, string achievementId)
		{
			return AddLootInventoryItem(itemId, amount, "achievement", "claim", achievementId);
		}

		/// <summary>A caught fish; the caller shows the change (Apply).</summary>
		public static IDeltaContext AddFishingInventoryItem(string itemId, int amount)
		{
			return AddLootInventoryItem(itemId, amount, "Fishing", "Catch", null);
		}

		/// <summary>Uses up fishing tools; the change is shown at once.</summary>
		public static void RemoveFishingInventoryToolItem(string itemId, int qty, string source, string extra)
		{
			AddLootInventoryItem(itemId, -qty, source, "Use", extra).Apply();
		}

		/// <summary>An item that comes with a purchase; analytics is the purchase's record of it (may be null).</summary>
		public static IDeltaContext AddInventoryItem(string itemId, int qty, Kitty.Analytics.AnalyticsTracking analytics)
		{
			if (analytics != null)
			{
				Kitty.Analytics.AnalyticsManager.TrackEvent(analytics);
			}
			return AddLootInventoryItem(itemId, qty, null, null, null);
		}
	}
}
