/*
 * Declares parsing a string into an Expression, then evaluating it with services, global data and
 * optional local data.
 */
using System.Collections.Generic;
using gs.system;

namespace gs.expr {

	public interface Expression {
		object evaluate(SystemServices sys, IDictionary<string, object> globalData, IDictionary<string, object> localData=null);
	}

	public interface Parser {
		Expression parse(string expression);
	}
}
