/*
 * Declares a wallet mapping a type string, such as CurrencyType.COINS, to a Currency.
 */
namespace gs.currency {

	public interface Wallet {
		Currency getCurrency(string type);
	}
}
