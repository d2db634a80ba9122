namespace Kitty.Analytics
{
	/// <summary>
	/// Analytics record of an item bought with currency, handed to PlayerModel.CurrencyConsume.
	/// </summary>
	public class ItemBuyTracking
	{
		public readonly string ItemId;
		public readonly int Quantity;
		public readonly string CurrencyName;
		public readonly int Amount;
		public readonly string Category;

		public ItemBuyTracking(string itemId, int quantity, string currencyName, int amount, string category)
		{
			ItemId = itemId;
			Quantity = quantity;
			CurrencyName = currencyName;
			Amount = amount;
			Category = category;
		}
	}
}
