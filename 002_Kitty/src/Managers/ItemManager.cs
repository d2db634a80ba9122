using System;
using System.Collections.Generic;
using System.Linq;
using gs.data;
using Kitty.DataModel;

namespace Kitty.Managers
{
	/// <summary>
	/// The item defs of the config map "items". An item whose type has a def class named after it
	/// (FishingTool → FishingToolDef, Fish → FishItemDef: an ItemDef with a (string id) constructor)
	/// gets that class.
	/// </summary>
	public static class ItemManager
	{
		public const string ITEMS_KEY = "items";
		public const string PremiumCurrencyId = "premium";
		public const string SoftCurrencyId = "soft";

		private static readonly Dictionary<string, ItemDef> itemDefs = new Dictionary<string, ItemDef>();

		public static void LoadDefs()
		{
			itemDefs.Clear();
			Dictionary<string, Type> defClasses = new Dictionary<string, Type>();
			foreach (Type type in typeof(ItemDef).Assembly.GetTypes())
			{
				if (type.IsSubclassOf(typeof(ItemDef)))
				{
					defClasses[type.Name] = type;
				}
			}
			foreach (string id in Data.Get<IDictionary<string, object>>(KittyDataManager.Config, ITEMS_KEY).Keys)
			{
				string itemType = Data.Opt(KittyDataManager.Config, ITEMS_KEY + "." + id + ".type", ItemDef.ItemType.None).ToString();
				Type defClass;
				if (!defClasses.TryGetValue(itemType + "Def", out defClass) && !defClasses.TryGetValue(itemType + "ItemDef", out defClass))
				{
					defClass = typeof(ItemDef);
				}
				itemDefs[id] = (ItemDef)Activator.CreateInstance(defClass, id);
			}
		}

		/// <summary>Null for an unknown id.</summary>
		public static ItemDef GetItemDef(string itemId)
		{
			ItemDef def;
			return itemId != null && itemDefs.TryGetValue(itemId, out def) ? def : null;
		}

		/// <summary>Null for an unknown id or an item of another def class.</summary>
		public static T GetItemDef<T>(string itemId) where T : ItemDef
		{
			return GetItemDef(itemId) as T;
		}

		public static IEnumerable<ItemDef> GetItemDefs(ItemDef.ItemType itemType)
		{
			return itemDefs.Values.Where(def => def.Type == itemType).ToList();
		}

		public static IEnumerable<T> GetItemDefs<T>() where T : ItemDef
		{
			return itemDefs.Values.OfType<T>().ToList();
		}

		public static ItemDef.ItemType GetItemType(string itemId)
		{
			ItemDef def = GetItemDef(itemId);
			return def != null ? def.Type : ItemDef.ItemType.None;
		}

		public static string GetIconAssetKey(string itemId)
		{
			ItemDef def = GetItemDef(itemId);
			return def != null ? def.IconAssetId : null;
		}
	}
}
