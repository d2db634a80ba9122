/*
 * Declares gift requests scoped by a group id. Parameters and callbacks default to null, so
 * results arrive only when a callback is supplied.
 */
using System;
using System.Collections.Generic;

namespace gs.gifting
{
	public interface Gifting {
		void Request(String groupId, String type, IDictionary<String, Object> parameters=null, Action<Boolean, String> callback=null);
		void Fulfill(String groupId, String requestId, Action<Boolean> callback=null);
		void Accept(String groupId, String requestId, Action<Boolean> callback=null);
		void GetItems(String groupId, Action<Boolean, List<Object>> callback=null);
	}
}
