/*
 * Declares a parser whose single parse call takes nothing and returns a string.
 */
using Wintellect.PowerCollections;
using System.Collections.Generic;
using MiniJSON;
using IntArray = System.Collections.Generic.List<int>;

namespace gs.eval.parser {
    public interface Parser {
		string parse();
	}
}
