using System;
using System.Collections.Generic;
using Core;
using Kitty.Analytics;
using Kitty.DataModel;
using Kitty.Managers;

namespace Kitty.Utils
{
	/// <summary>
	/// Checks before a spend. Nothing of the price is consumed here: the callers consume afterwards.
	/// </summary>
	public static class UIUtil
	{
		public enum MissingResourceIntention
		{
			BUY_MISSING
		}

		/// <summary>
		/// True when the player holds both amounts. When coins are short and the intention is BUY_MISSING, the
		/// generic popup offers the missing coins for gems (globals "softcurrencypergem" coins a gem); its yes spends
		/// the gems, adds the coins and runs onResourcesBought.
		/// </summary>
		public static bool TrySpendResources(int coins, int gems, object otherResources, MissingResourceIntention intention,
			string category, string action, string itemId, object source, Action onResourcesBought)
		{
			int missingCoins = coins - PlayerModel.Instance.CurrencyBalance("soft", null);
			if (missingCoins > 0 && intention == MissingResourceIntention.BUY_MISSING)
			{
				OfferMissingCoins(missingCoins, category, itemId, onResourcesBought);
			}
			return missingCoins <= 0 && PremiumCurrencyAvailable(gems);
		}

		public static bool PremiumCurrencyAvailable(long gems)
		{
			return PlayerModel.Instance.CurrencyBalance("premium", null) >= gems;
		}

		private static void OfferMissingCoins(int missingCoins, string category, string itemId, Action onResourcesBought)
		{
			int coinsPerGem = GlobalsManager.Get<int>("softcurrencypergem");
			int gemCost = (missingCoins + coinsPerGem - 1) / coinsPerGem;
			PopupManager.Queue.Push(PopupManager.VIEW_GENERIC, popup =>
			{
				if (!PremiumCurrencyAvailable(gemCost))
				{
					return;
				}
				PlayerModel.Instance.CurrencyConsume("premium", gemCost, new ItemBuyTracking(itemId, 1, "Gems", gemCost, category)).Apply();
				PlayerModel.Instance.CurrencyAdd("soft", missingCoins, itemId).Apply();
				if (onResourcesBought != null)
				{
					onResourcesBought();
				}
			}, null, new PropertyContainer(
				PopupDataKeys.NumButtons, 2,
				PopupDataKeys.TitleText, LocalizationUtils.Get("oh-no"),
				PopupDataKeys.BodyText, LocalizationUtils.Get("soft-currency-required-for-purchase", new Dictionary<string, string>
				{
					{ "{SOFT_CURRENCY_AMOUNT}", missingCoins.ToString() },
					{ "{SOFT_CURRENCY}", LocalizationUtils.Get("soft-currency") }
				}),
				PopupDataKeys.Button1Text, LocalizationUtils.Get("buy-for-gems", new Dictionary<string, string> { { "{VALUE}", gemCost.ToString() } }),
				PopupDataKeys.Button2Text, LocalizationUtils.Get("cta-no")));
		}
	}
}
