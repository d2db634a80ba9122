using System;
using Kitty.DataModel;

namespace Kitty.Utils
{
	/// <summary>
	/// Checks before a spend. Nothing is consumed here: the callers consume afterwards.
	/// </summary>
	public static class UIUtil
	{
		public enum MissingResourceIntention
		{
			BUY_MISSING
		}

		/// <summary>
		/// True when the player holds both amounts. When short, onResourcesBought is for the offer to
		/// buy what is missing (intention BUY_MISSING), run once it is bought.
		/// </summary>
		public static bool TrySpendResources(int coins, int gems, object otherResources, MissingResourceIntention intention,
			string category, string action, string itemId, object source, Action onResourcesBought)
		{
			return PlayerModel.Instance.CurrencyBalance("soft", null) >= coins && PremiumCurrencyAvailable(gems);
		}

		public static bool PremiumCurrencyAvailable(long gems)
		{
			return PlayerModel.Instance.CurrencyBalance("premium", null) >= gems;
		}
	}
}
