/*
 * Declares a request poster: post returns a uint id usable with cancel; timeout and immediate
 * default to 0 and false.
 */
using System.Collections.Generic;

namespace gs.connection {

	public delegate void ConnectionCallback(IDictionary<string,object> response);

	public interface Connection {

		string ClientId { get; }
		uint post(string name, IDictionary<string,object> parameters, ConnectionCallback callback, int timeout=0, bool immediate=false);
		void cancel(uint requestId);
    }
}
