/*
 * Reads one shop entry's fields from the config section for its id in the constructor, using the
 * fallbacks passed to Data.Opt, and builds the list of quest requirements that gate it. All values
 * are fixed after construction, as the setters are private.
 */
using System.Collections.Generic;
using gs.data;
using Kitty.Managers;

namespace Kitty.DataModel
{
	/// <summary>
	/// A shop entry from config "shop.&lt;id&gt;". MaxCap -1 means unlimited.
	/// </summary>
	public class ShopItemDef
	{
		public class QuestToUnlock
		{
			public string QuestId;
			public int MinimumQuestState;
		}

		public string Id { get; private set; }
		public string Category { get; private set; }
		public string BuildingId { get; private set; }
		public string StackGroup { get; private set; }
		public int MaxCap { get; private set; }
		public int CoinCost { get; private set; }
		public int PremiumCurrencyCost { get; private set; }
		public bool PurchaseToUnlock { get; private set; }
		public int AccountLevelToUnlock { get; private set; }
		public List<QuestToUnlock> QuestsToUnlockIdList { get; private set; }

		public ShopItemDef(string id)
		{
			Id = id;
			object config = Data.Get<object>(KittyDataManager.Config, "shop." + id);
			Category = Data.Opt<string>(config, "category");
			BuildingId = Data.Opt<string>(config, "buildingid");
			// An empty string, not null, when no stack group is set.
			StackGroup = Data.Opt(config, "stackgroup", string.Empty);
			MaxCap = Data.Opt(config, "maxcap", -1);
			CoinCost = Data.Opt(config, "coincost", 0);
			PremiumCurrencyCost = Data.Opt(config, "premiumcost", 0);
			PurchaseToUnlock = Data.Opt(config, "purchasetounlock", false);
			AccountLevelToUnlock = Data.Opt(config, "accountleveltounlock", 0);
			QuestsToUnlockIdList = new List<QuestToUnlock>();
			// No quest list gives an empty list; each element yields one requirement with its
			// quest id and a minimum state that falls back to 0.
			foreach (object quest in Data.Opt(config, "queststounlock", new List<object>()))
			{
				QuestsToUnlockIdList.Add(new QuestToUnlock
				{
					QuestId = Data.Opt<string>(quest, "questid"),
					MinimumQuestState = Data.Opt(quest, "minimumqueststate", 0)
				});
			}
		}
	}
}
