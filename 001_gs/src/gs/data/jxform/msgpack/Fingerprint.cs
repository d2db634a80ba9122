/*
 * Declares msgpack Fingerprint, which extends the Fingerprint<long> interface from
 * gs.data.rabinfingerprint.fingerprint and adds nothing.
 */
namespace gs.data.jxform.msgpack {
	public interface Fingerprint : gs.data.rabinfingerprint.fingerprint.Fingerprint<long> {
	}
}
