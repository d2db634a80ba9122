namespace Kitty.DataModel
{
	/// <summary>
	/// Currency ids, as the balances in the player state name them.
	/// </summary>
	public static class Currency
	{
		public const string PREMIUM = "premium";
		public const string SOFT = "soft";
	}
}
