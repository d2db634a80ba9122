/*
 * Declares inbox messaging. List requires its callback and defaults clear to false and both offset
 * and max to zero.
 */
using System;
using System.Collections.Generic;

namespace gs.inbox
{
	public interface Inbox
	{
		void Send(Object target, String type, String subject, IDictionary<String, Object> parameters, Action<String> callback=null);
		void List(Action<List<Object>, String> callback, Boolean clear=false, Int32 offset=0, Int32 max=0);
		void Del(Object ids, Action<String> callback=null);
	}
}
