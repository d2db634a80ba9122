/*
 * Declares asynchronous friend operations. Each method returns nothing and reports through a
 * success callback carrying a string-keyed dictionary or a failure callback carrying an APIError.
 */
using System;
using System.Collections.Generic;

namespace gs.friend
{
	public interface FriendManager {
		void getPlayers(Action<IDictionary<String, Object>> success, Action<APIError> failure);
		void getBlockedPlayers(Action<IDictionary<String, Object>> success, Action<APIError> failure);
		void update(IDictionary<String, Object> ids, Action<IDictionary<String, Object>> success, Action<APIError> failure);
		/// <summary>
		/// Unlike update and block, which take ids as a dictionary, remove and unblock take them as
		/// a list.
		/// </summary>
		void remove(List<Object> ids, Action<IDictionary<String, Object>> success, Action<APIError> failure);
		void block(IDictionary<String, Object> ids, Action<IDictionary<String, Object>> success, Action<APIError> failure);
		void unblock(List<Object> ids, Action<IDictionary<String, Object>> success, Action<APIError> failure);
	}
}
