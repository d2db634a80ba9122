/*
 * Analytics that sends nothing anywhere: every tracked event is appended in memory and logged at
 * debug level as its id followed by its values as JSON.
 */
using System;
using System.Collections.Generic;
using gs.log;

namespace gs.analytics {
	/// <summary>
	/// Keeps and logs what the game tracks; a purchase is recorded as "mtx:&lt;productId&gt;".
	/// </summary>
	public class LocalAnalytics : Analytics {
		static readonly Logger logger = LoggerFactory.GetLogger<LocalAnalytics>();

		/// <summary>
		/// Every tracked event in call order, with the values as passed (possibly null); Flush
		/// leaves the list untouched.
		/// </summary>
		public List<KeyValuePair<string, IDictionary<string, object>>> Events { get; private set; }

		public LocalAnalytics() {
			Events = new List<KeyValuePair<string, IDictionary<string, object>>>();
		}

		public void TrackEvent(string id, IDictionary<string, object> values = null) {
			Events.Add(new KeyValuePair<string, IDictionary<string, object>>(id, values));
			logger.Debug("{0} {1}", id, gs.data.JSON.Stringify(values));
		}

		public void TrackMTX(string productId, IDictionary<string, object> values = null, Action<bool> callback = null) {
			TrackEvent("mtx:" + productId, values);
			if (callback != null) {
				// The callback always gets true, because recording cannot fail here.
				callback(true);
			}
		}

		public void Flush() {
		}
	}
}
