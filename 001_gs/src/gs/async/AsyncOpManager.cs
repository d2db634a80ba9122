/*
 * Declares the operation factory; data and callback are optional and default to null.
 */
using System.Collections.Generic;

namespace gs.async {
	public interface AsyncOpManager {
		AsyncOpHandler AsyncOp(string name, IDictionary<string,object> data=null, AsyncOpCallback callback=null);
	}
}
