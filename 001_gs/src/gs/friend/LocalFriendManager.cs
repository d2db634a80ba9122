/*
 * Turns each friend call into one client op through Send, which routes the reply to success or
 * failure once it has been delivered through the client's Update. The three blocking calls contact
 * no server; they report failure at once.
 */
using System;
using System.Collections.Generic;

namespace gs.friend {
	/// <summary>
	/// The player's friends, kept by the server: requests "friend.getPlayers" {} answers {"friends": {id: true}},
	/// "friend.update" {"ids": {id: any}} adds and "friend.remove" {"ids": [id]} removes, each answering the new list.
	/// Blocking is not offered.
	/// </summary>
	public class LocalFriendManager : FriendManager {
		readonly Client client;

		public LocalFriendManager(Client client) {
			this.client = client;
		}

		public void getPlayers(Action<IDictionary<String, Object>> success, Action<APIError> failure) {
			Send("friend.getPlayers", null, success, failure);
		}

		public void update(IDictionary<String, Object> ids, Action<IDictionary<String, Object>> success, Action<APIError> failure) {
			Send("friend.update", gs.data.Data.Obj("ids", ids), success, failure);
		}

		public void remove(List<Object> ids, Action<IDictionary<String, Object>> success, Action<APIError> failure) {
			Send("friend.remove", gs.data.Data.Obj("ids", ids), success, failure);
		}

		public void getBlockedPlayers(Action<IDictionary<String, Object>> success, Action<APIError> failure) {
			// Failure runs synchronously, before the method returns, unlike the server-backed
			// calls.
			failure(new APIError("Blocking is not available"));
		}

		public void block(IDictionary<String, Object> ids, Action<IDictionary<String, Object>> success, Action<APIError> failure) {
			failure(new APIError("Blocking is not available"));
		}

		public void unblock(List<Object> ids, Action<IDictionary<String, Object>> success, Action<APIError> failure) {
			failure(new APIError("Blocking is not available"));
		}

		void Send(string name, IDictionary<string, object> data, Action<IDictionary<String, Object>> success, Action<APIError> failure) {
			client.AsyncOp(name, data, reply => {
				// Opt on a null reply or a missing "msg" yields null, so the APIError can carry a
				// null message.
				if (reply == null || reply.ContainsKey("error")) {
					// Neither callback is checked for null, so callers must pass both.
					failure(new APIError(gs.data.Data.Opt<string>(reply, "msg")));
				} else {
					success(reply);
				}
			});
		}
	}
}
