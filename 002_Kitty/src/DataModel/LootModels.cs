/*
 * Rolls loot from config tables into containers. Each table reads its item entries once, GetLoot
 * rolls a count for each chosen entry, and the container merges counts for the same item id. The
 * And table rolls every entry, the Or table picks one by weight, and GachaBoxModel is an Or table
 * with an id.
 */
using System.Collections;
using System.Collections.Generic;
using gs.data;
using Kitty.Managers;

namespace Kitty.DataModel
{
	public class LootModel
	{
		public LootModel(string itemId, int count)
		{
			ItemId = itemId;
			Count = count;
		}

		public string ItemId { get; private set; }
		public int Count { get; private set; }
	}

	/// <summary>
	/// Rolled loot; adding two containers merges their counts per item.
	/// </summary>
	public class LootContainerModel : IEnumerable<LootModel>
	{
		private readonly List<LootModel> loot = new List<LootModel>();

		public void Add(string itemId, int count)
		{
			// Counts merge per item id. LootModel is immutable, so the entry is replaced with a
			// new one holding the sum, in its original position.
			int index = loot.FindIndex(l => l.ItemId == itemId);
			if (index < 0)
			{
				loot.Add(new LootModel(itemId, count));
			}
			else
			{
				loot[index] = new LootModel(itemId, loot[index].Count + count);
			}
		}

		public static LootContainerModel operator +(LootContainerModel a, LootContainerModel b)
		{
			// Both operands stay unchanged: a {gem 2} plus b {gem 3, coin 1} gives a new container
			// {gem 5, coin 1}.
			LootContainerModel sum = new LootContainerModel();
			foreach (LootModel l in a)
			{
				sum.Add(l.ItemId, l.Count);
			}
			foreach (LootModel l in b)
			{
				sum.Add(l.ItemId, l.Count);
			}
			return sum;
		}

		public IEnumerator<LootModel> GetEnumerator()
		{
			return loot.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class ClaimedLootModel
	{
		public ClaimedLootModel(LootModel loot, IDeltaContext context)
		{
			Loot = loot;
			Context = context;
		}

		public LootModel Loot { get; private set; }
		public IDeltaContext Context { get; private set; }
	}

	/// <summary>
	/// A loot table at a config path: {"items": [{"itemid", "min", "max", "weight"}]}; each roll gives
	/// a count in [min, max] (max defaults to min).
	/// </summary>
	public abstract class BaseLootTableModel
	{
		protected readonly List<IDictionary<string, object>> entries = new List<IDictionary<string, object>>();

		protected BaseLootTableModel(string path)
		{
			foreach (object entry in Data.Opt(KittyDataManager.Config, path + ".items", new List<object>()))
			{
				// Each item entry must be a dictionary or the cast throws; a missing items list
				// gives an empty table.
				entries.Add((IDictionary<string, object>)entry);
			}
		}

		public abstract LootContainerModel GetLoot();

		protected void Roll(LootContainerModel container, IDictionary<string, object> entry)
		{
			int min = Data.Opt(entry, "min", 1);
			// UnityEngine.Random.Range with ints excludes its upper bound, hence the +1. So min 2
			// and max 4 give 2, 3 or 4. With no max the count is exactly min, and min defaults to
			// 1.
			container.Add(Data.Get<string>(entry, "itemid"), UnityEngine.Random.Range(min, Data.Opt(entry, "max", min) + 1));
		}
	}

	/// <summary>Every entry, each rolled once.</summary>
	public class AndLootTableModel : BaseLootTableModel
	{
		public AndLootTableModel(string path) : base(path)
		{
		}

		public override LootContainerModel GetLoot()
		{
			LootContainerModel container = new LootContainerModel();
			foreach (IDictionary<string, object> entry in entries)
			{
				Roll(container, entry);
			}
			return container;
		}
	}

	/// <summary>One entry, picked by "weight" (default 1).</summary>
	public class OrLootTableModel : BaseLootTableModel
	{
		public OrLootTableModel(string path) : base(path)
		{
		}

		public override LootContainerModel GetLoot()
		{
			LootContainerModel container = new LootContainerModel();
			int total = 0;
			entries.ForEach(e => total += Data.Opt(e, "weight", 1));
			// Example: weights 1 and 3 make a total of 4. Pick 0 takes the first entry, and picks
			// 1 to 3 take the second, because the subtraction stops at the first negative value.
			int pick = UnityEngine.Random.Range(0, total);
			foreach (IDictionary<string, object> entry in entries)
			{
				pick -= Data.Opt(entry, "weight", 1);
				if (pick < 0)
				{
					Roll(container, entry);
					break;
				}
			}
			return container;
		}
	}

	/// <summary>A gacha box: a weighted table under "loottables.gachabox".</summary>
	public class GachaBoxModel : OrLootTableModel
	{
		public GachaBoxModel(string id, string path) : base(path)
		{
			Id = id;
		}

		public string Id { get; private set; }
	}
}
