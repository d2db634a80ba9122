/*
 * Declares generic arithmetic and bitwise operations returning T; the @ prefix lets add, and, and
 * or serve as names.
 */
namespace gs.data.rabinfingerprint {

	public interface Arithmetic<T> {
		T @add(T that);
		T subtract(T that);
		T multiply(T that);
		T @and(T that);
		T @or(T that);
		T xor(T that);
		T mod(T that);
		T gcd(T that);
	}
}
