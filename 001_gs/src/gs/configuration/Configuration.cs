/*
 * Declares config data with labels, a settable Overlay dictionary, and an OnChange event.
 */
using System;
using System.Collections.Generic;
using System.Configuration;

namespace gs.configuration {
	public interface Configuration {
		event EventHandler OnChange;

		IDictionary<string,object> data { get; }

		IList<string> Labels { get; }
		IDictionary<string, object> Overlay { get; set; }
	}
}
