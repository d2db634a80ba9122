/*
 * Declares the platform side of DLC: Init, a Start taking a processed id and a JSON string, path
 * queries, download priority, and a background notification.
 */
using System.Collections.Generic;

namespace gs.dlc {
	public interface DLCAdapter {
		void Init();
		void Start(string processedId, string json, int priority, bool forceUpdate);
		string ResolvePath(string pathname, bool dlcPriority = false);
		List<string> GetDirectoryListing(string directory);
		void SetFileDownloadPriority(string pathname, int priority, string dlcId = "default");
		void ApplicationDidEnterBackground();
	}
}
