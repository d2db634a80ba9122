/*
 * Declares a callback taking a response dictionary, and an operation mapping parameter
 * dictionaries to responses.
 */
using System.Collections.Generic;

namespace gs {
	public delegate void AsyncOpCallback(IDictionary<string,object> response);

	public interface AsyncOp {
		IDictionary<string,object> execute(IDictionary<string,object> _params);
	}
}
