using System;
using System.Collections.Generic;
using gs.data;
using Kitty.DataModel;

namespace Kitty.Managers
{
	/// <summary>
	/// Bonuses granted by owned kittens. Config "kittenbonuses.&lt;bonusId&gt;" maps kitten ids to the
	/// percentage each owned kitten adds (negative for a discount).
	/// </summary>
	public static class KittenBonusManager
	{
		public static float GetCurrentBonusPercentage(string bonusId)
		{
			float percentage = 0f;
			var kittens = Data.Opt<IDictionary<string, object>>(KittyDataManager.Config, "kittenbonuses." + bonusId);
			if (kittens != null)
			{
				foreach (var kitten in kittens)
				{
					if (InventoryManager.InventoryItemCount(ItemDef.ItemType.KITTEN, kitten.Key) > 0)
					{
						percentage += Data.Opt(kitten.Value, null, 0f);
					}
				}
			}
			return percentage;
		}

		/// <summary>
		/// Example: 200 with a -10 percent bonus gives 180.
		/// </summary>
		public static float GetBonusModifiedItemValue(float baseValue, string bonusId)
		{
			return baseValue * (1f + GetCurrentBonusPercentage(bonusId) / 100f);
		}

		public static int GetCeiledBonusModifiedItemValue(int baseValue, string bonusId)
		{
			return (int)Math.Ceiling(GetBonusModifiedItemValue(baseValue, bonusId));
		}
	}
}
