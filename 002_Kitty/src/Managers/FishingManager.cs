using System.Collections.Generic;
using System.Linq;
using gs.data;
using Kitty.DataModel.Fishing;
using UnityEngine;

namespace Kitty.Managers
{
	/// <summary>
	/// Fishing rules read from config "fishing": great-catch amount, the default boat move, and the
	/// character icon shown for each fish ("charactericons": {fishId: iconAssetId}).
	/// </summary>
	public static class FishingManager
	{
		private const string CONFIG_PATH = "fishing";

		public static int GreatCatchAmount
		{
			get { return KittyDataManager.Config.Opt(CONFIG_PATH + ".greatcatchamount", 1); }
		}

		public static float DefaultChunkSize
		{
			get { return KittyDataManager.Config.Opt(CONFIG_PATH + ".defaultchunksize", 0f); }
		}

		/// <summary>
		/// The tool's GreatCatchChance is a percentage: 25 gives a great catch on a quarter of the
		/// catches.
		/// </summary>
		public static bool IsGreatCatch(FishingToolDef toolDef)
		{
			return toolDef != null && Random.Range(0f, 100f) < toolDef.GreatCatchChance;
		}

		/// <summary>
		/// Picks a fish with a chance in proportion to its Weight; null when no fish has weight.
		/// </summary>
		public static FishItemDef GetWeightedRandomFishItemDef()
		{
			List<FishItemDef> fish = ItemManager.GetItemDefs<FishItemDef>().Where((FishItemDef x) => x.Weight > 0f).ToList();
			float roll = Random.Range(0f, fish.Sum((FishItemDef x) => x.Weight));
			foreach (FishItemDef def in fish)
			{
				roll -= def.Weight;
				if (roll < 0f)
				{
					return def;
				}
			}
			return fish.LastOrDefault();
		}

		public static string GetCharacterIconAssociatedWithFish(string fishId)
		{
			return KittyDataManager.Config.Opt<string>(CONFIG_PATH + ".charactericons." + fishId);
		}
	}
}
