using System;

namespace Kitty.GameStates.World.UI.Sales
{
	/// <summary>
	/// The premium-currency shop (lists IAPManager.GetActiveShopDefinitions, buys through
	/// TryPurchase and applies the returned delta).
	/// </summary>
	public class IAPShopMenu
	{
		/// <summary>
		/// Not built yet: the shop screen comes with the purchases issue.
		/// </summary>
		public static void Show(Action onClosed)
		{
		}
	}
}
