using System.Collections.Generic;
using gs.data;
using Kitty.Managers;

namespace Kitty.DataModel
{
	/// <summary>
	/// An item of the config map "items" (id → {type, storagetype, iconassetid, displaynameid}). A typed
	/// def (FishItemDef, BuildingMaterialDef...) derives from it with a (string id) constructor.
	/// </summary>
	public class ItemDef
	{
		public enum ItemType
		{
			None,
			Currency,
			XP,
			Goods,
			BuildingMaterial,
			BuildingUpgradeMaterial,
			DebrisClearer,
			Building,
			KITTEN,
			FishingTool,
			Fish
		}

		public ItemDef(string id)
		{
			Id = id;
			Entry = Data.Opt<IDictionary<string, object>>(KittyDataManager.Config, ItemManager.ITEMS_KEY + "." + id, null) ?? new Dictionary<string, object>();
			Type = Data.Opt(Entry, "type", ItemType.None);
			StorageType = Data.Opt<string>(Entry, "storagetype", null);
			IconAssetId = Data.Opt<string>(Entry, "iconassetid", null);
			DisplayNameId = Data.Opt<string>(Entry, "displaynameid", null);
		}

		public string Id { get; private set; }
		public ItemType Type { get; private set; }
		public string StorageType { get; private set; }
		public string IconAssetId { get; private set; }
		public string DisplayNameId { get; private set; }

		/// <summary>The item's config entry, for the typed defs.</summary>
		public IDictionary<string, object> Entry { get; private set; }
	}
}
