using System;
using System.Collections.Generic;

namespace gs.clan {
	/// <summary>
	/// The player is in no clan; every call fails until the clan service is written.
	/// </summary>
	public class LocalClanManager : ClanManager {
		public event EventHandler<ClanManagerEventArgs> OnConnect;
		public event EventHandler<ClanManagerEventArgs> OnDisconnect;
		public event EventHandler<ClanManagerEventArgs> OnUserIdChange;
		public event EventHandler<ClanManagerEventArgs> OnSyncStart;
		public event EventHandler<ClanManagerEventArgs> OnSyncFail;
		public event EventHandler<ClanManagerEventArgs> OnSyncSuccess;

		readonly Client client;

		public LocalClanManager(Client client) {
			this.client = client;
		}

		public bool syncing { get { return false; } }
		public string userId { get { return client.ClientId; } }
		public IDictionary<string, object> bans { get { return null; } }
		public IDictionary<string, object> invites { get { return null; } }
		public IDictionary<string, object> requests { get { return null; } }
		public Clan currentClan { get { return null; } }

		public void create(string name, Action<IDictionary<string, object>> success, Action<APIError> failure) {
			create(name, null, success, failure);
		}

		public void create(string name, IDictionary<string, object> data, Action<IDictionary<string, object>> success, Action<APIError> failure) {
			failure(new APIError("Clans are not available"));
		}

		public void search(IList<object> filters, IList<object> ordering, int limit, int offset, Action<IDictionary<string, object>> success, Action<APIError> failure) {
			failure(new APIError("Clans are not available"));
		}

		public void syncUser() {
		}

		public APIError mapErrorCode(IDictionary<string, object> err) {
			return new APIError(gs.data.Data.Opt<string>(err, "msg"));
		}

		public void flush() {
		}

		public Clan createLocal(IDictionary<string, object> clan) {
			return null;
		}
	}
}
