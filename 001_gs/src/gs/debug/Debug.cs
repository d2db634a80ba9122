/*
 * Declares flag-keyed debug values with get, set and an OnChange event.
 */
using System;

namespace gs.debug {
	public interface Debug {
		event EventHandler OnChange;

		object GetDebug (string flag);
		object SetDebug (string flag, object val);
	}
}
