/*
 * Declares currency type and source string constants, and a currency contract whose Balance source
 * defaults to null.
 */
namespace gs.currency {

	public static class CurrencyType {
		public const string COINS = "coins";
	}

	public static class CurrencySource {
		public const string LEGACY = "legacy";
		public const string SOFT = "soft";
		public const string HARD = "hard";
	}

	public interface Currency {
		bool Migrate(int amount);
		void Add(int amount, string source);
		bool Consume(int amount);
		int Balance(string source=null);
	}
}
