/*
 * Declares the clan service: connection, user-id and sync events, dictionaries of bans, invites
 * and requests, and the current clan. Creation and search report through success and failure
 * callbacks, beside syncUser, flush, error mapping and local clan construction.
 */
using System;
using System.Collections.Generic;

namespace gs.clan {
	public interface ClanManager {
		event EventHandler<ClanManagerEventArgs> OnConnect;
		event EventHandler<ClanManagerEventArgs> OnDisconnect;
		event EventHandler<ClanManagerEventArgs> OnUserIdChange;
		event EventHandler<ClanManagerEventArgs> OnSyncStart;
		event EventHandler<ClanManagerEventArgs> OnSyncFail;
		event EventHandler<ClanManagerEventArgs> OnSyncSuccess;

		bool syncing { get; }
		string userId { get; }
		IDictionary<string,object> bans { get; }
		IDictionary<string,object> invites { get; }
		IDictionary<string,object> requests { get; }
		Clan currentClan { get; }

		void create(string name, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void create(string name, IDictionary<string,object> data, Action<IDictionary<string,object>> success, Action<APIError> failure);
		/// <summary>
		/// limit and offset are plain ints, while filters and ordering are untyped object lists.
		/// </summary>
		void search(IList<object> filters, IList<object> ordering, int limit, int offset, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void syncUser();
		APIError mapErrorCode(IDictionary<string,object> err);
		void flush();
		Clan createLocal(IDictionary<string,object> clan);
	}
}
