/*
 * Declares downloadable-content control: Start defaults to no id or manifest, priority 1 and no
 * forced update. Paths resolve with an optional DLC priority, alongside six events for init,
 * manifest, file and finish outcomes.
 */
using System;
using System.Collections.Generic;

namespace gs.dlc {
	public interface DLC {
		event EventHandler InitError;
		event EventHandler ManifestReady;
		event EventHandler ManifestError;
		event EventHandler FileReady;
		event EventHandler FileError;
		event EventHandler DLCFinished;

		void Start(string dlcID = null, IDictionary<string,object> manifest = null, int priority = 1, bool forceUpdate = false);
		string ResolvePath(string pathname, bool dlcPriority);
		List<string> GetDirectoryListing(string directory);
		void SetFileDownloadPriority(string pathname, int priority, string dlcId = "default");
	}
}
