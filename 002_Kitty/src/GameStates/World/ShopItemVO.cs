/*
 * Wraps a ShopItemDef and derives its shop status: the unlock gates (purchase, account level,
 * quests), inventory counts, cap checks and availability. Building and placeable definitions are
 * looked up on first use and cached. The purchased flag lives in KittyDataManager.State, and
 * reading it can write state for items that cost nothing.
 */
using Kitty.DataModel;
using Kitty.DataModel.Buildings;
using Kitty.Managers;
using Kitty.Tracking;
using gs.data;

namespace Kitty.GameStates.World
{
	public class ShopItemVO
	{
		ShopItemDef shopItemDef;
		PlaceableDef placeableDef;
		BuildingDef buildingDef;

		/// <summary>
		/// Formatted with the definition id. For example, id "bench" gives "shop.bench.purchased".
		/// </summary>
		public string STATE_PURCHASED_KEY_FORMAT = "shop.{0}.purchased";

		public ShopItemVO(ShopItemDef shopItemDef)
		{
			this.shopItemDef = shopItemDef;
		}
		
		/// <summary>
		/// Every listed quest must have reached at least its minimum state. An empty list passes.
		/// </summary>
		public bool MeetsQuestsToComplete(ShopItemDef shopItemDef)
		{
			for (int i = 0; i < shopItemDef.QuestsToUnlockIdList.Count; i++)
			{
				int questState = KittyQuestManager.GetQuestState(shopItemDef.QuestsToUnlockIdList[i].QuestId);
				if (questState < shopItemDef.QuestsToUnlockIdList[i].MinimumQuestState)
				{
					return false;
				}
			}

			return true;
		}

		public bool MeetsAccountLevelToUnlock(ShopItemDef shopItemDef)
		{
			return PlayerModel.Instance.Level >= shopItemDef.AccountLevelToUnlock;
		}
		
		public bool MeetsPurchaseToUnlock(ShopItemDef shopItemDef)
		{
			return !shopItemDef.PurchaseToUnlock || Purchased;
		}

		/// <summary>
		/// Reading Unlocked reads Purchased, which can persist state and run quest checks.
		/// </summary>
		public bool Unlocked
		{
			get { return MeetsPurchaseToUnlock(shopItemDef) && MeetsAccountLevelToUnlock(shopItemDef) && MeetsQuestsToComplete(shopItemDef); }
		}

		public int TotalOwned
		{
			get
			{
				if (BuildingDef == null)
				{
					return 0;
				}
				return (int)InventoryManager.InventoryItemCount(ItemDef.ItemType.Building, BuildingDef.Id);
			}
		}

		/// <summary>
		/// Owned minus placed. It is 0 when there is no building definition.
		/// </summary>
		public int TotalStoredNotPlaced
		{
			get { return TotalOwned - (BuildingDef == null ? 0 : BuildingManager.GetPlacedBuildingCountByDefId(BuildingDef.Id)); }
		}

		public bool CanOwnInfinite
		{
			// A MaxCap of -1 marks an unlimited item.
			get { return shopItemDef.MaxCap == -1; }
		}

		public bool OwnMax
		{
			get { return !CanOwnInfinite && TotalOwned >= shopItemDef.MaxCap; }
		}

		/// <summary>
		/// A purchase-to-unlock item is available whenever it is unlocked, whatever its cap. Any
		/// other item is unavailable once the placed count reaches its cap; below that, it needs to
		/// be unlocked and either under the cap or with stock in storage. For example, with a cap
		/// of 2, 2 owned and 1 placed, the result is true; with 2 placed it is false.
		/// </summary>
		public bool Available
		{
			get
			{
				if (shopItemDef.PurchaseToUnlock)
				{
					return Unlocked;
				}

				if (!CanOwnInfinite && BuildingDef != null && BuildingManager.GetPlacedBuildingCountByDefId(BuildingDef.Id) >= shopItemDef.MaxCap)
				{
					return false;
				}

				return Unlocked && (!OwnMax || TotalStoredNotPlaced > 0);
			}
		}

		public ShopItemDef ShopItemDef
		{
			get { return shopItemDef; }
		}

		public PlaceableDef PlaceableDef
		{
			get
			{
				if (placeableDef == null)
				{
					placeableDef = PlaceableManager.GetPlaceableDefFromBuildingId(shopItemDef.BuildingId);
				}

				return placeableDef;
			}
		}

		public BuildingDef BuildingDef
		{
			get
			{
				if (buildingDef == null)
				{
					buildingDef = BuildingManager.GetBuildingDef(shopItemDef.BuildingId);
				}

				return buildingDef;
			}
		}

		public bool Purchased
		{
			get
			{
				// An item with neither a coin nor a gem cost counts as purchased on its first
				// read: the flag is saved, tracked and followed by quest checks, so later reads
				// just return true.
				bool purchased = Data.Opt(KittyDataManager.State, string.Format(STATE_PURCHASED_KEY_FORMAT, shopItemDef.Id), false);
				if (purchased == false && shopItemDef.CoinCost == 0 && shopItemDef.PremiumCurrencyCost == 0)
				{
					purchased = true;
					Data.Set(KittyDataManager.State, string.Format(STATE_PURCHASED_KEY_FORMAT, shopItemDef.Id), purchased);

					ActionTracker.Track(ActionTracker.ConstructPath(new string[] { shopItemDef.Id, "itemscollected" }), 1L, true);
					
					KittyQuestManager.RunChecks();
				}

				return purchased;
			}

			set
			{
				// Every assignment tracks a collection and runs quest checks, even when the value
				// is false.
				Data.Set(KittyDataManager.State, string.Format(STATE_PURCHASED_KEY_FORMAT, shopItemDef.Id), value);
				
				ActionTracker.Track(ActionTracker.ConstructPath(new string[] { shopItemDef.Id, "itemscollected" }), 1L, true);
				
				KittyQuestManager.RunChecks();
			}
		}
	}
}
