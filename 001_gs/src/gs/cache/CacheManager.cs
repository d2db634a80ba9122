/*
 * Declares a keyed byte-array cache with usage and count totals; GetAsset and Cache return void,
 * alongside paired success/failure and found/missing events.
 */
namespace gs.cache {
	public interface CacheManager {
		bool HasAsset(string key);
		void GetAsset(string key);
		void DeleteAsset(string key);
		void Cache(string key,byte[] asset);

		long CurrentUsage { get; }
		int Count { get; }

		event System.EventHandler AssetCacheSuccess;
		event System.EventHandler AssetCacheFailure;
		event System.EventHandler AssetDeleteSuccess;
		event System.EventHandler AssetDeleteFailure;
		event System.EventHandler AssetFound;
		event System.EventHandler AssetMissing;
	}
}
