/*
 * Declares a string-keyed registry of OOBSource objects, plus handlers for request and response
 * dictionaries.
 */
using System;
using System.Collections.Generic;

namespace gs.oob
{
	public interface OOBManager {
		void register(String key, OOBSource source);
		void unregister(String key);
		void processRequest(IDictionary<String, Object> request);
		void processResponse(IDictionary<String, Object> response);
	}
}
