/*
 * Declares event tracking with optional values, purchase tracking with an optional result
 * callback, and flushing.
 */
using System.Collections.Generic;
using System;

namespace gs.analytics {
	public interface Analytics {
		void TrackEvent(string id, IDictionary<string, object> values = null);
		void TrackMTX(string productId, IDictionary<string, object> values = null, Action<bool> callback = null);
		void Flush();
	}
}
