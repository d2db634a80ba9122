/*
 * Declares matching input and output fingerprint controls; only the output side can set an initial
 * Fingerprint, and both expose a long form.
 */
namespace gs.data.jxform.msgpack {

	public interface FingerprintingInput {
		bool isFingerprintingEnabled();
		void enableFingerprinting(bool flag);
		Fingerprint getFingerprint();
		long getFingerprintLong();
	}

	public interface FingerprintingOutput {
		void setInitialFingerprint(Fingerprint fp);
		Fingerprint getFingerprint();
		bool isFingerprintingEnabled();
		void enableFingerprinting(bool flag);
		long getFingerprintLong();
	}
}
