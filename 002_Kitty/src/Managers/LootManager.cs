/*
 * Builds loot from config loot tables and routes claimed loot into the inventory and the UI.
 * GetLoot resolves an id under the "and" tables first, then the "or" tables, and sums one table
 * roll per iteration into a LootContainerModel. Gacha box models are built once per id and cached
 * until Dispose. ClaimLoot turns LootModels into inventory additions and returns their delta
 * contexts. The doober helpers choose a UI receiver from an item's storage type or item type and
 * queue a tweening icon. The tooltip helpers map an item type to localization ids and replacement
 * maps inside a PropertyContainer.
 */
using System;
using System.Collections.Generic;
using Kitty.DataModel;
using UnityEngine;
using Kitty.Utils;
using gs;
using gs.data;
using gs.log;
using Kitty.DataModel.Debris;
using Kitty.DataModel.Buildings;
using Kitty.GameStates.WorldViewer.UI;
using Kitty.GameStates;
using System.Collections;
using Kitty.UI;

namespace Kitty.Managers
{
	public static class LootManager
	{
    private static gs.log.Logger logger = LoggerFactory.GetLogger<DefaultLogger>();
    /// <summary>
    /// Cache of gacha box models keyed by gacha box id. GetGachaBoxModel fills it and Dispose
    /// clears it.
    /// </summary>
    private static Dictionary<string, GachaBoxModel> gachaBoxModelMap = new Dictionary<string, GachaBoxModel>();

		public const string LOOT_TYPES_KEY = "loottypes";
		public const string LOOT_TABLES_KEY = "loottables";
		public const string AND_LOOT_TABLE_KEY = "and";
		public const string OR_LOOT_TABLE_KEY = "or";
		public const string GACHA_BOX_KEY = "gachabox";

    public static void Dispose()
    {
      if (gachaBoxModelMap != null)
      {
        gachaBoxModelMap.Clear();
      }
    }

		public static GachaBoxModel GetGachaBoxModel(string gachaBoxId)
		{
			// For example, the id "box1" gives the path "loottables.gachabox.box1".
			string gachaBoxLootTablePath = LOOT_TABLES_KEY + "." + GACHA_BOX_KEY + "." + gachaBoxId;

			GachaBoxModel gachaBoxModel = null;
			// The cache is checked before the config, so once a model has been built for an id,
			// that same instance is returned until Dispose.
			if (gachaBoxModelMap.TryGetValue(gachaBoxId, out gachaBoxModel))
			{
				return gachaBoxModel;
			}

			if (Data.Has<Dictionary<string, object>>(KittyDataManager.Config, gachaBoxLootTablePath))
			{
				gachaBoxModel = new GachaBoxModel(gachaBoxId, gachaBoxLootTablePath);
				gachaBoxModelMap.Add(gachaBoxId, gachaBoxModel);
				return gachaBoxModel;
			}
			else
			{
				// On a miss nothing is cached, so every later call for the same id checks the
				// config again and logs again.
				logger.Error("Could not find Gacha Box Model with id '{0}'!", gachaBoxId); 
			}

			return null; 
		}

		/// <summary>
		/// Returns a LootContainerModel of randomized Loot (according to the Loot Table Parameters).
		/// A LootTable can have multiple gameplay uses.
		/// </summary>
		/// <param name='lootTableId'>
		/// Loot table identifier.
		/// </param>
		/// <param name='rolls'>
		/// The amount of "rolls". 
		/// A roll is the term used for generating a new LootContainerModel of randomized items. 
		/// </param>
		public static LootContainerModel GetLoot(string lootTableId, int rolls = 1)
		{
			string andLootTablePath = LOOT_TABLES_KEY + "." + AND_LOOT_TABLE_KEY;
			string orLootTablePath = LOOT_TABLES_KEY + "." + OR_LOOT_TABLE_KEY;

			LootContainerModel lootContainer = new LootContainerModel();

			BaseLootTableModel lootTableModel;
			// If an id exists under both "and" and "or", the "and" table wins because it is
			// checked first.
			if (Data.Has<Dictionary<string, object>>(KittyDataManager.Config, andLootTablePath + "." + lootTableId))
			{
				lootTableModel = new AndLootTableModel(andLootTablePath + "." + lootTableId);
			} else if (Data.Has<Dictionary<string, object>>(KittyDataManager.Config, orLootTablePath + "." + lootTableId))
			{
				lootTableModel = new OrLootTableModel(orLootTablePath + "." + lootTableId);
			} else
			{
				logger.Error("Could not find loot table '{0}'!", lootTableId);
				// An unknown table id yields an empty container rather than null.
				return lootContainer; 
			}

			// Each iteration is an independent roll whose result is added to the total. With rolls
			// = 3 the container holds three combined results; with rolls of 0 or less it stays
			// empty.
			for (int i = 0; i < rolls; i++)
			{
				lootContainer += lootTableModel.GetLoot();
			}

			return lootContainer;
		}

		public static IDeltaContext ClaimLoot(LootModel lootModel, string trackingCategory, string trackingAction, string trackingSrc=null)
		{
			// Nothing is checked for null here, so a null lootModel throws a
			// NullReferenceException.
			return InventoryManager.AddLootInventoryItem(lootModel.ItemId, lootModel.Count, trackingCategory, trackingAction, trackingSrc); 
		}

		/// <summary>
		/// This is a lazy iterator. No inventory items are added until the result is enumerated,
		/// and enumerating it twice claims every item twice.
		/// </summary>
		public static IEnumerable<IDeltaContext> ClaimLoot(IEnumerable<LootModel> containerModel, string trackingCategory, string trackingAction, string trackingSrc=null)
		{
			foreach (LootModel lootModel in containerModel)
			{
				yield return ClaimLoot(lootModel, trackingCategory, trackingAction, trackingSrc);
			}
		}

	    public static IDooberReceiver GetLootDooberReceiver(string itemId)
		{
			ItemDef itemDef = ItemManager.GetItemDef(itemId);

			// Storage type takes priority, so a "goods" or "build-mat" item goes to its storage
			// receiver whatever its item type.
			switch (itemDef.StorageType)
			{
			case "goods":
				return WorldViewerUI.Instance.GoodsStorageDooberReceiver;
			case "build-mat":
				return WorldViewerUI.Instance.BuildingMaterialsStorageDooberReceiver;
			}

			switch (itemDef.Type)
			{
			case ItemDef.ItemType.Currency:
				// A currency id other than the premium or soft one breaks out here and ends at the
				// goods fallback below.
				switch (itemId)
				{
				case ItemManager.PremiumCurrencyId:
					return WorldViewerUI.Instance.PremiumCurrencyDooberReceiver;
				case ItemManager.SoftCurrencyId:
					return WorldViewerUI.Instance.SoftCurrencyDooberReceiver;
				}
				break;
			case ItemDef.ItemType.XP:
				return WorldViewerUI.Instance.XpDooberReceiver;
			}

			// This is the fallback for every item the cases above do not match.
			return WorldViewerUI.Instance.GoodsStorageDooberReceiver;
		}

    /// <summary>
    /// The item type, the icon key and the receiver are validated in that order. Any failure logs
    /// an error and returns without queuing a doober.
    /// </summary>
    public static void CreateTweeningLootDoober(IDeltaContext context, string itemId, int count, Vector3 startPosition, int depth=-1)
    {
      ItemDef.ItemType lootType = ItemManager.GetItemType(itemId);
      if (lootType == ItemDef.ItemType.None)
      {
        logger.Error("Could not find item type loot data [ItemId:{0}]", itemId);
        return;
      }

      string lootIconAssetKey = ItemManager.GetIconAssetKey(itemId);

      if (string.IsNullOrEmpty(lootIconAssetKey))
      {
        logger.Error("Could not get loot icon asset key for loot data [ItemId:{0}]", itemId);
        return;
      }

      IDooberReceiver lootDooberDestination = GetLootDooberReceiver(itemId);

      if (lootDooberDestination == null)
      {
        logger.Error("Could not get loot doober destination for loot data [ItemId:{0}]", itemId);
        return;
      }

      // The count travels in the doober's data under the "itemquantity" key.
      DooberManager.Instance.AddTweeningDoober(
        new Kitty.GameStates.World.Doobers.DooberParams() { 
          Context = context, 
          Data = Data.Obj("itemquantity", count), 
          Icon = lootIconAssetKey, 
          StartPosUIWorldSpace = startPosition, 
          Receiver = lootDooberDestination,
          Depth = depth
        });
    }

    #region Tooltip
    /// <summary>
    /// Returns null for any item type not handled below. Otherwise it returns a container with four
    /// properties, in which an id can stay an empty string and a replacement map can stay null when
    /// its lookups fail.
    /// </summary>
    public static Core.PropertyContainer GetTooltipDataForLoot(string itemId)
    {
      Core.PropertyContainer dataContainer = new Core.PropertyContainer();

      string headerLocId = string.Empty;
      string bodyLocId = string.Empty;

      Dictionary<string, string> headerLocReplacements = null;
      Dictionary<string, string> bodyLocReplacements = null;
      ItemDef.ItemType itemType = ItemManager.GetItemType(itemId);
      switch (itemType)
      {
        case ItemDef.ItemType.Currency:
          if (itemId == ItemManager.PremiumCurrencyId)
          {
            headerLocId = "hard-currency";
            bodyLocId = "premium-currency-tooltip-body";
          }
          else if (itemId == ItemManager.SoftCurrencyId)
          {
            headerLocId = "soft-currency";
            bodyLocId = "soft-currency-tooltip-body";
          }
          break;
        case ItemDef.ItemType.Goods:
          GoodsDef goodsDef = GoodsManager.GetGoodsDef(itemId);
          if (goodsDef != null)
          {
            headerLocId = goodsDef.DisplayNameId;
            bodyLocId = "create-good-at-the-building";
            // Any building from the good's required group supplies the {BUILDING_NAME} text. If
            // there is none, the body falls back to the good's own description id with no
            // replacements.
            BuildingDef anyBuildingDef = BuildingManager.GetAnyBuildingDefFromGroup(goodsDef.RequiredBuildingGroup);
            if (anyBuildingDef != null)
            {
              bodyLocReplacements = new Dictionary<string, string>() 
              { 
                { "{BUILDING_NAME}", LocalizationUtils.Get(anyBuildingDef.DisplayNameId) } 
              };
            } 
            else
            {
              bodyLocId = goodsDef.DescriptionId;
            }
          }
          break;
        case ItemDef.ItemType.BuildingMaterial:
          BuildingMaterialDef buildingMaterialDef = ItemManager.GetItemDef<BuildingMaterialDef>(itemId);
          if (buildingMaterialDef != null)
          {
            headerLocId = buildingMaterialDef.DisplayNameId;
            bodyLocId = "building-material-tooltip-body";
          }
          break;
        case ItemDef.ItemType.BuildingUpgradeMaterial:
          BuildingUpgradeMaterialDef buildingUpgradeMaterialDef = ItemManager.GetItemDef<BuildingUpgradeMaterialDef>(itemId);
          if (buildingUpgradeMaterialDef != null)
          {
            headerLocId = buildingUpgradeMaterialDef.DisplayNameId;
            // The material's building type selects the body text. Any type other than "production"
            // or "storage" gets the generic body.
            switch (buildingUpgradeMaterialDef.BuildingType)
            {
              case "production":
                bodyLocId = "production-building-upgrade-material-tooltip-body";
                break;
              case "storage":
                bodyLocId = "storage-building-upgrade-material-tooltip-body";
                break;
              default:
                bodyLocId = "building-upgrade-material-tooltip-body";
                break;
            }
          }
          break;
        case ItemDef.ItemType.XP:
          headerLocId = "xp-tooltip-header";
          bodyLocId = "xp-tooltip-body";
          break;
        case ItemDef.ItemType.DebrisClearer:
          DebrisClearerDef debrisClearerDef = BuildingManager.GetDebrisClearerDef(itemId);
          if (debrisClearerDef != null)
          {
            headerLocId = debrisClearerDef.DisplayNameId;
            bodyLocId = "clear-debris";
            // If no building matches the clearer, the "clear-debris" body keeps its {DEBRIS_NAME}
            // placeholder with no replacement map.
            BuildingDef buildingDef = BuildingManager.GetBuildingDefByDebrisClearerId(debrisClearerDef.Id);
            if (buildingDef != null)
            {
              bodyLocReplacements = new Dictionary<string, string>() 
              { 
                { "{DEBRIS_NAME}", LocalizationUtils.Get(buildingDef.DisplayNameIdPlural) } 
              };
            }
          }
          break;
        // Building items get only a header; the body id stays empty.
        case ItemDef.ItemType.Building:
          BuildingDef cosBuildingDef = BuildingManager.GetBuildingDef(itemId);
          if (cosBuildingDef != null)
          {
            headerLocId = cosBuildingDef.DisplayNameId;
          }
          break;
        default:
          return null;
      }

      // Consumers read these four fixed keys, including the null replacement maps, so the key
      // names must stay in step with the tooltip side.
      dataContainer.Add(new Core.PropertyContainer.Property(
        "header_loc_id", headerLocId));
      dataContainer.Add(new Core.PropertyContainer.Property(
        "header_loc_replacements", headerLocReplacements));
      dataContainer.Add(new Core.PropertyContainer.Property(
        "body_loc_id", bodyLocId));
      dataContainer.Add(new Core.PropertyContainer.Property(
        "body_loc_replacements", bodyLocReplacements));

      return dataContainer;
    }

    public static Core.PropertyContainer GetTooltipDataForLoot(LootModel lootModel)
    {
      return GetTooltipDataForLoot(lootModel.ItemId);
    }
    #endregion
  }
}
