/*
 * Declares one call, evaluateBoolean, that takes no parameters and returns a bool.
 */
using Wintellect.PowerCollections;

namespace gs.eval {
	public interface Evaluator {

		bool evaluateBoolean();
	}
}
