/*
 * Declares a contract exposing one read-only dictionary named data.
 */
using System.Collections.Generic;

namespace gs.cohort {
	public interface Cohort {
		IDictionary<string,object> data { get; }
	}
}
