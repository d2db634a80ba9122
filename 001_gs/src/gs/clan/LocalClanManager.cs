/*
 * Every clan request, whether from the manager or from a LocalClan, goes through
 * LocalClanManager.Op. Op maps error replies to APIError, refreshes the requests list, and works
 * out the current clan through SetClan before the caller's success callback runs. LocalClan keeps
 * only the dictionary the server last sent and reads each property from it on access. While the
 * clan id stays the same the current LocalClan object is kept and its data replaced, so references
 * and OnChange handlers remain valid. Membership is judged by userId, so the result depends on
 * whether SocialId is set.
 */
using System;
using System.Collections.Generic;
using gs.data;

namespace gs.clan {
	/// <summary>
	/// The clan service over the client's named ops "clan.&lt;call&gt;". Every reply that carries a clan
	/// ({"clan": dict}) also decides the player's current clan: a clan listing the player among its
	/// players becomes current (OnConnect when it is new), the current clan without the player is
	/// dropped (OnDisconnect); a search reply ({"clans": [dict]}) that lists the current clan updates it the same way.
	/// Errors are {"error": ClanErrorCode, "msg"}.
	/// </summary>
	public class LocalClanManager : ClanManager {
		public event EventHandler<ClanManagerEventArgs> OnConnect;
		public event EventHandler<ClanManagerEventArgs> OnDisconnect;
		public event EventHandler<ClanManagerEventArgs> OnUserIdChange;
		public event EventHandler<ClanManagerEventArgs> OnSyncStart;
		public event EventHandler<ClanManagerEventArgs> OnSyncFail;
		public event EventHandler<ClanManagerEventArgs> OnSyncSuccess;

		readonly Client client;
		/// <summary>
		/// The current clan, or null when the player is in none; only SetClan changes it.
		/// </summary>
		LocalClan clan;

		public LocalClanManager(Client client) {
			this.client = client;
		}

		/// <summary>
		/// True from the start of syncUser until its reply, whether that reply is a success or an
		/// error.
		/// </summary>
		public bool syncing { get; private set; }
		/// <summary>
		/// This is the key looked up in a clan's "players" to decide membership.
		/// </summary>
		public string userId { get { return string.IsNullOrEmpty(client.SocialId) ? client.ClientId : client.SocialId; } }
		/// <summary>
		/// Bans and invites are set only by syncUser; requests is also set by any reply that
		/// carries it. All three are null before that.
		/// </summary>
		public IDictionary<string, object> bans { get; private set; }
		public IDictionary<string, object> invites { get; private set; }
		public IDictionary<string, object> requests { get; private set; }
		public Clan currentClan { get { return clan; } }

		public void create(string name, Action<IDictionary<string, object>> success, Action<APIError> failure) {
			create(name, null, success, failure);
		}

		public void create(string name, IDictionary<string, object> data, Action<IDictionary<string, object>> success, Action<APIError> failure) {
			Op("clan.create", Data.Obj("name", name, "data", data), success, failure);
		}

		/// <summary>Reply {"clans": [clan]}.</summary>
		public void search(IList<object> filters, IList<object> ordering, int limit, int offset, Action<IDictionary<string, object>> success, Action<APIError> failure) {
			Op("clan.search", Data.Obj("filters", filters, "ordering", ordering, "limit", limit, "offset", offset), success, failure);
		}

		/// <summary>Reply {"clan": dict or null, "requests", "invites", "bans"}.</summary>
		public void syncUser() {
			// The flag is set and OnSyncStart raised before the request is sent, so listeners see
			// the start synchronously.
			syncing = true;
			Raise(OnSyncStart);
			Op("clan.sync", null, reply => {
				syncing = false;
				requests = Data.Opt(reply, "requests", Data.Obj());
				invites = Data.Opt(reply, "invites", Data.Obj());
				bans = Data.Opt(reply, "bans", Data.Obj());
				// Op acts only on a non-null clan, so this second SetClan is what drops the
				// current clan when the sync reply's "clan" is null or missing.
				SetClan(Data.Opt<IDictionary<string, object>>(reply, "clan"));
				Raise(OnSyncSuccess);
			}, error => {
				syncing = false;
				Raise(OnSyncFail);
			});
		}

		public APIError mapErrorCode(IDictionary<string, object> err) {
			// The "msg" text is used when present, otherwise the error code's name; an "error"
			// value that cannot be read as a ClanErrorCode becomes UNKNOWN.
			return new APIError(Data.Opt(err, "msg", Data.Opt(err, "error", ClanErrorCode.UNKNOWN).ToString()));
		}

		public void flush() {
		}

		public Clan createLocal(IDictionary<string, object> clan) {
			// The new object is never the current clan, because connected compares references.
			return new LocalClan(this, clan);
		}

		internal void Op(string name, IDictionary<string, object> data, Action<IDictionary<string, object>> success, Action<APIError> failure) {
			client.AsyncOp(name, data, reply => {
				// An error reply changes no state at all.
				if (reply.ContainsKey("error")) {
					if (failure != null) {
						failure(mapErrorCode(reply));
					}
					return;
				}
				if (reply.ContainsKey("requests")) {
					requests = Data.Opt(reply, "requests", Data.Obj());
				}
				IDictionary<string, object> replyClan = Data.Opt<IDictionary<string, object>>(reply, "clan");
				if (replyClan != null) {
					// Example: with clan "c1" current, a reply for "c1" whose players lack userId
					// drops it and raises OnDisconnect; a reply for some other clan without the
					// player changes nothing.
					if (Data.Opt(replyClan, "players", Data.Obj()).ContainsKey(userId)) {
						// A different clan that lists the player replaces the current one and
						// raises OnConnect only; no OnDisconnect is raised for the old one.
						SetClan(replyClan);
					} else if (clan != null && clan.id == Data.Opt<string>(replyClan, "id")) {
						SetClan(null);
					}
				}
				// A search that lists the current clan brings it up to date, as the clan's own replies do.
				foreach (object found in Data.Opt(reply, "clans", new List<object>())) {
					if (clan != null && clan.id == Data.Opt<string>(found, "id")) {
						SetClan(Data.Opt(found, "players", Data.Obj()).ContainsKey(userId) ? (IDictionary<string, object>)found : null);
					}
				}
				// Success runs after the state above has been updated, so callbacks already see
				// the new currentClan and requests.
				if (success != null) {
					success(reply);
				}
			});
		}

		/// <summary>
		/// Three cases: null drops the current clan, the same id updates it in place, and any other
		/// id makes a new current clan.
		/// </summary>
		void SetClan(IDictionary<string, object> dict) {
			if (dict == null) {
				if (clan != null) {
					clan = null;
					Raise(OnDisconnect);
				}
			} else if (clan != null && clan.id == Data.Opt<string>(dict, "id")) {
				// Keeping the object means handlers attached to its OnChange stay attached.
				clan.Update(dict);
			} else {
				// The replaced LocalClan gets no event of its own, and its connected now reads
				// false.
				clan = new LocalClan(this, dict);
				Raise(OnConnect);
			}
		}

		void Raise(EventHandler<ClanManagerEventArgs> handler) {
			if (handler != null) {
				handler(this, new ClanManagerEventArgs());
			}
		}
	}

	/// <summary>
	/// A clan as the server last sent it; each call sends "clan.&lt;call&gt;" {"clanId", ...} and the
	/// reply's clan replaces the data, raising OnChange.
	/// </summary>
	public class LocalClan : Clan {
		public event EventHandler<ClanEventArgs> OnChange;

		readonly LocalClanManager manager;
		/// <summary>
		/// Absent keys read as defaults: null, 0, Public, NotAssigned, or a new empty dictionary,
		/// so writing into that empty dictionary is not kept.
		/// </summary>
		IDictionary<string, object> dict;

		public LocalClan(LocalClanManager manager, IDictionary<string, object> dict) {
			this.manager = manager;
			this.dict = dict;
		}

		public string id { get { return Data.Opt<string>(dict, "id"); } }
		/// <summary>
		/// Reference comparison: a separate object for the same clan id, such as one from
		/// createLocal, reads false.
		/// </summary>
		public bool connected { get { return manager.currentClan == this; } }
		public string createdBy { get { return Data.Opt<string>(dict, "createdBy"); } }
		public long createdAt { get { return Data.Opt(dict, "createdAt", 0L); } }
		public string updatedBy { get { return Data.Opt<string>(dict, "updatedBy"); } }
		public long updatedAt { get { return Data.Opt(dict, "updatedAt", 0L); } }
		public string displayName { get { return Data.Opt<string>(dict, "displayName"); } }
		public string displayImage { get { return Data.Opt<string>(dict, "displayImage"); } }
		public string motto { get { return Data.Opt<string>(dict, "motto"); } }
		public string description { get { return Data.Opt<string>(dict, "description"); } }
		public Visibility visibility { get { return Data.Opt(dict, "visibility", Visibility.Public); } }
		public JoinPermission joinPermission { get { return Data.Opt(dict, "joinPermission", JoinPermission.Public); } }
		public string language { get { return Data.Opt<string>(dict, "language"); } }
		public string country { get { return Data.Opt<string>(dict, "country"); } }
		public Region region { get { return Data.Opt(dict, "region", Region.NotAssigned); } }
		public IDictionary<string, object> players { get { return Data.Opt(dict, "players", Data.Obj()); } }
		public IDictionary<string, object> pending { get { return Data.Opt(dict, "pending", Data.Obj()); } }
		public IDictionary<string, object> banned { get { return Data.Opt(dict, "banned", Data.Obj()); } }
		public IDictionary<string, object> data { get { return Data.Opt(dict, "data", Data.Obj()); } }

		/// <summary>
		/// Replaces the data as a whole; nothing is merged.
		/// </summary>
		internal void Update(IDictionary<string, object> dict) {
			this.dict = dict;
			if (OnChange != null) {
				OnChange(this, new ClanEventArgs());
			}
		}

		void Op(string name, Action<IDictionary<string, object>> success, Action<APIError> failure, params object[] keyValues) {
			// "clanId" is added last, so it overrides any clanId passed in keyValues.
			Dictionary<string, object> request = Data.Obj(keyValues);
			request["clanId"] = id;
			manager.Op("clan." + name, request, reply => {
				IDictionary<string, object> replyClan = Data.Opt<IDictionary<string, object>>(reply, "clan");
				// The manager's Op has already updated the current clan; this covers a LocalClan
				// that is not current, which SetClan never touches.
				if (replyClan != null && manager.currentClan != this) {
					Update(replyClan);
				}
				if (success != null) {
					success(reply);
				}
			}, failure);
		}

		public void join(IDictionary<string, object> obj, Action<IDictionary<string, object>> success, Action<APIError> failure) { Op("join", success, failure, "data", obj); }
		/// <summary>
		/// The server's reply clan, passed through the manager's Op, decides whether the player
		/// stays in the current clan.
		/// </summary>
		public void leave(Action<IDictionary<string, object>> success, Action<APIError> failure) { Op("leave", success, failure); }
		public void accept(string id, IDictionary<string, object> obj, Action<IDictionary<string, object>> success, Action<APIError> failure) { Op("accept", success, failure, "id", id, "data", obj); }
		public void invite(string id, IDictionary<string, object> obj, Action<IDictionary<string, object>> success, Action<APIError> failure) { Op("invite", success, failure, "id", id, "data", obj); }
		public void uninvite(string id, Action<IDictionary<string, object>> success, Action<APIError> failure) { Op("uninvite", success, failure, "id", id); }
		public void decline(string id, Action<IDictionary<string, object>> success, Action<APIError> failure) { Op("decline", success, failure, "id", id); }
		public void promote(string id, Rank rank, Action<IDictionary<string, object>> success, Action<APIError> failure) { Op("promote", success, failure, "id", id, "rank", rank.ToString()); }
		public void demote(string id, Rank rank, Action<IDictionary<string, object>> success, Action<APIError> failure) { Op("demote", success, failure, "id", id, "rank", rank.ToString()); }
		public void kick(string id, Action<IDictionary<string, object>> success, Action<APIError> failure) { Op("kick", success, failure, "id", id); }
		public void ban(string id, long duration, IDictionary<string, object> obj, Action<IDictionary<string, object>> success, Action<APIError> failure) { Op("ban", success, failure, "id", id, "duration", duration, "data", obj); }
		public void unban(string id, Action<IDictionary<string, object>> success, Action<APIError> failure) { Op("unban", success, failure, "id", id); }
		public void update(string id, IDictionary<string, object> obj, Action<IDictionary<string, object>> success, Action<APIError> failure) { Op("update", success, failure, "id", id, "data", obj); }
		public void updateData(IDictionary<string, object> obj, Action<IDictionary<string, object>> success, Action<APIError> failure) { Op("updateData", success, failure, "data", obj); }
		/// <summary>
		/// The fields go under "fields"; the change helpers below each send a single field, with
		/// enums sent as their names.
		/// </summary>
		public void change(IDictionary<string, object> obj, Action<IDictionary<string, object>> success, Action<APIError> failure) { Op("change", success, failure, "fields", obj); }
		public void changeName(string name, Action<IDictionary<string, object>> success, Action<APIError> failure) { Change("displayName", name, success, failure); }
		public void changeImage(string image, Action<IDictionary<string, object>> success, Action<APIError> failure) { Change("displayImage", image, success, failure); }
		public void changeMotto(string motto, Action<IDictionary<string, object>> success, Action<APIError> failure) { Change("motto", motto, success, failure); }
		public void changeDescription(string description, Action<IDictionary<string, object>> success, Action<APIError> failure) { Change("description", description, success, failure); }
		public void changeVisibility(Visibility visibility, Action<IDictionary<string, object>> success, Action<APIError> failure) { Change("visibility", visibility.ToString(), success, failure); }
		public void changeJoinPermission(JoinPermission joinPermission, Action<IDictionary<string, object>> success, Action<APIError> failure) { Change("joinPermission", joinPermission.ToString(), success, failure); }
		public void changeLanguage(string language, Action<IDictionary<string, object>> success, Action<APIError> failure) { Change("language", language, success, failure); }
		public void changeCountry(string country, Action<IDictionary<string, object>> success, Action<APIError> failure) { Change("country", country, success, failure); }
		public void changeRegion(Region region, Action<IDictionary<string, object>> success, Action<APIError> failure) { Change("region", region.ToString(), success, failure); }

		void Change(string key, object value, Action<IDictionary<string, object>> success, Action<APIError> failure) {
			change(Data.Obj(key, value), success, failure);
		}
	}
}
