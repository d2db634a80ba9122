/*
 * Declares a cached item with byte data, a long TTL, and Del.
 */
namespace gs.cache {
	public interface CacheAsset {
		void Del();

		long TTL { get; }
		byte[] Data { get; }
	}
}
