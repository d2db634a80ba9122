/*
 * Declares a byte-fed fingerprint with reset and a typed result; the windowed variant adds
 * popByte.
 */
namespace gs.data.rabinfingerprint.fingerprint {

	public interface Fingerprint<T> {
		void pushBytes(byte[] bytes);
		void pushBytes(byte[] bytes, int offset, int length);
		void pushByte(byte b);
		void reset();
		T getFingerprint();
	}

	public interface WindowedFingerprint<T> : Fingerprint<T> {
		void popByte();
	}
}
