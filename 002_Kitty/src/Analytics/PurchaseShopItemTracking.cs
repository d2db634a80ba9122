namespace Kitty.Analytics
{
	/// <summary>
	/// Analytics record of a shop purchase paid in one currency.
	/// </summary>
	public class PurchaseShopItemTracking
	{
		public readonly string ItemId;
		public readonly int Quantity;
		public readonly string Currency;
		public readonly int Amount;
		public readonly string Category;

		public PurchaseShopItemTracking(string itemId, int quantity, string currency, int amount, string category)
		{
			ItemId = itemId;
			Quantity = quantity;
			Currency = currency;
			Amount = amount;
			Category = category;
		}
	}
}
