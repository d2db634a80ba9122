/*
 * Declares a source that builds an untyped request and consumes an untyped response.
 */
using System;

namespace gs.oob
{
	public interface OOBSource {
		Object oobBuildRequest();
		void oobProcessResponse(Object response);
	}
}
