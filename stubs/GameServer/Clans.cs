// Stand-in for the game's server: clans, join requests and clan chat.
using System;
using System.Collections.Generic;
using System.Linq;
using gs.chat;
using gs.clan;
using gs.data;

namespace GameServer {
	public partial class GameServerBackend {
		/// <summary>
		/// Store "clans" {id: {id, displayName, description, displayImage, language, joinPermission, players {id: {rank}},
		/// pending {id: {message}}, banned, data, createdBy, createdAt, ...}}, "chats" {clanId: [message]} and per player
		/// "clanRequests" {clanId: {message}} and its clan in its state's "account.clanId". Clan ops reply {"clan", "requests"};
		/// chat ops {"messages"}.
		/// Clan events are written into the clan's chat as system messages (no sender ids).
		/// </summary>
		void AddClansHandlers() {
			Handlers["clan.sync"] = (clientId, data) => Data.Obj("clan", ClanOf(clientId), "requests", ClanRequests(clientId), "invites", Data.Obj(), "bans", Data.Obj());
			Handlers["clan.create"] = (clientId, data) => {
				if (ClanOf(clientId) != null) {
					return ClanError(ClanErrorCode.ALREADY_IN_CLAN, "You are already in a clan");
				}
				long n = Data.Opt(Store, "clanCount", 0L) + 1;
				Store["clanCount"] = n;
				IDictionary<string, object> fields = Data.Opt(data, "data", Data.Obj());
				var clan = Data.Obj("id", "clan-" + n, "displayName", Data.Opt<string>(data, "name"), "description", Data.Opt(fields, "description", ""),
					"displayImage", Data.Opt(fields, "displayImage", ""), "language", Data.Opt(fields, "language", "en"),
					"joinPermission", Data.Opt(fields, "joinPermission", "Public"), "visibility", "Public", "data", Data.Opt(fields, "data", Data.Obj()),
					"players", Data.Obj(clientId, Data.Obj("rank", "Leader")), "pending", Data.Obj(), "banned", Data.Obj(),
					"createdBy", clientId, "createdAt", Now(), "updatedBy", clientId, "updatedAt", Now());
				Clans[(string)clan["id"]] = clan;
				SetClanId(clientId, (string)clan["id"]);
				DropRequests(clientId);
				ClanEvent(clan, ChatMessageType.CLAN_CREATE, PlayerName(clientId) + " founded the clan");
				return ClanReply(clientId, clan);
			};
			Handlers["clan.search"] = (clientId, data) => {
				IEnumerable<IDictionary<string, object>> clans = Clans.Values.Cast<IDictionary<string, object>>();
				foreach (object filter in Data.Opt(data, "filters", new List<object>())) {
					string id = Data.Opt<string>(filter, "id"), name = Data.Opt<string>(filter, "name");
					clans = clans.Where(c => (id == null || Data.Opt<string>(c, "id") == id) &&
						(string.IsNullOrEmpty(name) || Data.Opt(c, "displayName", "").IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0));
				}
				// Ordering: field names, "-" first for descending; "members" is the member count. Default: by id.
				string order = Data.Opt(data, "ordering", new List<object>()).Cast<string>().FirstOrDefault() ?? "id";
				bool descending = order.StartsWith("-");
				Func<IDictionary<string, object>, object> key = order.TrimStart('-') == "members" ? c => (object)Members(c).Count : c => Data.Opt<object>(c, order.TrimStart('-'));
				clans = descending ? clans.OrderByDescending(key) : clans.OrderBy(key);
				return Data.Obj("clans", clans.Skip(Data.Opt(data, "offset", 0)).Take(Data.Opt(data, "limit", 20)).ToList());
			};
			ClanOp("join", (clientId, clan, data) => {
				JoinPermission permission = Data.Opt(clan, "joinPermission", JoinPermission.Public);
				if (ClanOf(clientId) != null) {
					return ClanError(ClanErrorCode.ALREADY_IN_CLAN, "You are already in a clan");
				}
				if (Pending(clan).ContainsKey(clientId)) {
					return ClanError(ClanErrorCode.ALREADY_REQUESTED, "You have already asked to join this clan");
				}
				if (permission == JoinPermission.Private || permission == JoinPermission.None) {
					return ClanError(ClanErrorCode.NOT_ALLOWED, "This clan takes no new members");
				}
				if (Members(clan).Count >= MaxClanMembers) {
					return ClanError(ClanErrorCode.CLAN_FULL, "This clan is full");
				}
				string message = Data.Opt(data, "data.message", "");
				if (permission == JoinPermission.Protected) {
					Pending(clan)[clientId] = Data.Obj("message", message);
					ClanRequests(clientId)[Data.Opt<string>(clan, "id")] = Data.Obj("message", message);
					ClanEvent(clan, ChatMessageType.CLAN_REQUEST, PlayerName(clientId) + " asks to join");
				} else {
					AddMember(clan, clientId, ChatMessageType.CLAN_JOIN, " joined the clan");
				}
				return null;
			});
			ClanOp("leave", (clientId, clan, data) => {
				if (!Members(clan).Remove(clientId)) {
					return ClanError(ClanErrorCode.NOT_AUTHORIZED, "You are not in this clan");
				}
				SetClanId(clientId, null);
				ClanEvent(clan, ChatMessageType.CLAN_LEAVE, PlayerName(clientId) + " left the clan");
				return null;
			});
			ClanOp("accept", (clientId, clan, data) => {
				string id = Data.Opt<string>(data, "id");
				if (RankOf(clan, clientId) > Rank.Admin) {
					return ClanError(ClanErrorCode.NOT_AUTHORIZED, "Only admins and above accept members");
				}
				if (!Pending(clan).ContainsKey(id)) {
					return ClanError(ClanErrorCode.NOT_REQUESTED, "No request from " + id);
				}
				if (ClanOf(id) != null) {
					return ClanError(ClanErrorCode.ALREADY_IN_CLAN, PlayerName(id) + " is already in a clan");
				}
				if (Members(clan).Count >= MaxClanMembers) {
					return ClanError(ClanErrorCode.CLAN_FULL, "This clan is full");
				}
				AddMember(clan, id, ChatMessageType.CLAN_ACCEPT, " was accepted");
				return null;
			});
			ClanOp("decline", (clientId, clan, data) => {
				string id = Data.Opt<string>(data, "id");
				if (RankOf(clan, clientId) > Rank.Admin) {
					return ClanError(ClanErrorCode.NOT_AUTHORIZED, "Only admins and above decline requests");
				}
				if (!Pending(clan).Remove(id)) {
					return ClanError(ClanErrorCode.NOT_REQUESTED, "No request from " + id);
				}
				ClanRequests(id).Remove(Data.Opt<string>(clan, "id"));
				ClanEvent(clan, ChatMessageType.CLAN_REJECT, PlayerName(id) + " was declined");
				return null;
			});
			ClanOp("promote", (clientId, clan, data) => SetRank(clientId, clan, data, true));
			ClanOp("demote", (clientId, clan, data) => SetRank(clientId, clan, data, false));
			ClanOp("kick", (clientId, clan, data) => {
				string id = Data.Opt<string>(data, "id");
				IDictionary<string, object> error = CheckManage(clientId, clan, id);
				if (error != null) {
					return error;
				}
				Members(clan).Remove(id);
				SetClanId(id, null);
				ClanEvent(clan, ChatMessageType.CLAN_KICK, PlayerName(id) + " was removed from the clan");
				return null;
			});
			ClanOp("change", (clientId, clan, data) => {
				if (RankOf(clan, clientId) > Rank.Master) {
					return ClanError(ClanErrorCode.NOT_AUTHORIZED, "Only the leader and masters edit the clan");
				}
				string[] fields = { "displayName", "description", "displayImage", "motto", "language", "joinPermission", "visibility", "country", "region" };
				foreach (KeyValuePair<string, object> field in Data.Opt(data, "fields", Data.Obj()).Where(f => fields.Contains(f.Key))) {
					clan[field.Key] = field.Value;
				}
				return null;
			});
			ClanOp("updateData", (clientId, clan, data) => {
				if (RankOf(clan, clientId) > Rank.Master) {
					return ClanError(ClanErrorCode.NOT_AUTHORIZED, "Only the leader and masters edit the clan");
				}
				foreach (KeyValuePair<string, object> value in Data.Opt(data, "data", Data.Obj())) {
					Data.GetOSD(clan, "data", Data.Obj())[value.Key] = value.Value;
				}
				return null;
			});
			Handlers["chat.connect"] = (clientId, data) => ChatReply(clientId, data, log => log.Where(m => Data.Opt(m, "index", 0) > Data.Opt(data, "after", -1)));
			Handlers["chat.get"] = (clientId, data) => ChatReply(clientId, data, log => log.Skip(Data.Opt(data, "start", 0)).Take(Data.Opt(data, "count", 50)));
			Handlers["chat.send"] = (clientId, data) => ChatReply(clientId, data, log => {
				IDictionary<string, object> message = Data.Opt(data, "message", Data.Obj());
				return new[] { AppendChat(Data.Opt<string>(data, "topic"), Data.Opt(message, "tag", "TEXT"), PlayerName(clientId), Data.Opt(message, "body", ""),
					Data.Opt<string>(message, "userTag"), Data.Opt<object>(message, "userData")) };
			});
		}

		public Dictionary<string, object> Clans {
			get { return Data.GetOSD(Store, "clans", Data.Obj()); }
		}

		/// <summary>The clan that lists the player among its members, or null.</summary>
		public IDictionary<string, object> ClanOf(string id) {
			return Clans.Values.Cast<IDictionary<string, object>>().FirstOrDefault(c => Members(c).ContainsKey(id));
		}

		/// <summary>Appends a message to a clan's chat log: {index, tag, name, body, timestamp (ms), userTag, userData}.</summary>
		public IDictionary<string, object> AppendChat(string clanId, string tag, string name, string body, string userTag = null, object userData = null) {
			List<object> log = ChatLog(clanId);
			var message = Data.Obj("index", log.Count, "tag", tag, "name", name, "body", body, "timestamp", Now(), "userTag", userTag, "userData", userData ?? Data.Obj());
			log.Add(message);
			return message;
		}

		void ClanOp(string name, Func<string, IDictionary<string, object>, IDictionary<string, object>, IDictionary<string, object>> op) {
			Handlers["clan." + name] = (clientId, data) => {
				object clan;
				if (!Clans.TryGetValue(Data.Opt(data, "clanId", ""), out clan)) {
					return ClanError(ClanErrorCode.NOT_FOUND, "No clan " + Data.Opt<string>(data, "clanId"));
				}
				IDictionary<string, object> error = op(clientId, (IDictionary<string, object>)clan, data);
				if (error != null) {
					return error;
				}
				Data.Set(clan, "updatedBy", clientId);
				Data.Set(clan, "updatedAt", Now());
				return ClanReply(clientId, (IDictionary<string, object>)clan);
			};
		}

		IDictionary<string, object> SetRank(string clientId, IDictionary<string, object> clan, IDictionary<string, object> data, bool promote) {
			string id = Data.Opt<string>(data, "id");
			Rank rank = Data.Opt(data, "rank", Rank.Recruit);
			IDictionary<string, object> error = CheckManage(clientId, clan, id);
			if (error != null) {
				return error;
			}
			// A smaller rank is higher; nobody raises a member to or above their own rank.
			if (rank <= RankOf(clan, clientId) || (promote ? rank >= RankOf(clan, id) : rank <= RankOf(clan, id))) {
				return ClanError(ClanErrorCode.NOT_ALLOWED, "Cannot make " + PlayerName(id) + " " + rank);
			}
			Data.Set(Members(clan)[id], "rank", rank.ToString());
			ClanEvent(clan, promote ? ChatMessageType.CLAN_PROMOTE : ChatMessageType.CLAN_DEMOTE, PlayerName(id) + " is now " + rank);
			return null;
		}

		IDictionary<string, object> CheckManage(string clientId, IDictionary<string, object> clan, string id) {
			if (!Members(clan).ContainsKey(id)) {
				return ClanError(ClanErrorCode.INVALID_ID, id + " is not in this clan");
			}
			if (RankOf(clan, clientId) > Rank.Admin || RankOf(clan, clientId) >= RankOf(clan, id)) {
				return ClanError(ClanErrorCode.NOT_AUTHORIZED, "You cannot manage " + PlayerName(id));
			}
			return null;
		}

		void AddMember(IDictionary<string, object> clan, string id, ChatMessageType tag, string text) {
			DropRequests(id);
			Members(clan)[id] = Data.Obj("rank", "Member");
			SetClanId(id, Data.Opt<string>(clan, "id"));
			ClanEvent(clan, tag, PlayerName(id) + text);
		}

		// The player's clan in the player's state ("account.clanId"), which contact info reads.
		void SetClanId(string id, string clanId) {
			IDictionary<string, object> state = PlayerState(id);
			if (state != null) {
				Data.Set(state, "account.clanId", clanId);
			}
		}

		// A player in a clan has no outstanding join requests.
		void DropRequests(string id) {
			foreach (IDictionary<string, object> clan in Clans.Values) {
				Pending(clan).Remove(id);
			}
			ClanRequests(id).Clear();
		}

		IDictionary<string, object> ChatReply(string clientId, IDictionary<string, object> data, Func<IEnumerable<IDictionary<string, object>>, IEnumerable<IDictionary<string, object>>> pick) {
			object clan;
			string topic = Data.Opt(data, "topic", "");
			if (!Clans.TryGetValue(topic, out clan) || !Members((IDictionary<string, object>)clan).ContainsKey(clientId)) {
				return Data.Obj("error", (int)ChatError.BAD_CLAN_OR_USER, "msg", "Not a member of " + topic);
			}
			return Data.Obj("messages", pick(ChatLog(topic).Cast<IDictionary<string, object>>()).ToList());
		}

		void ClanEvent(IDictionary<string, object> clan, ChatMessageType tag, string body) {
			AppendChat(Data.Opt<string>(clan, "id"), tag.ToString(), "", body);
		}

		IDictionary<string, object> ClanReply(string clientId, IDictionary<string, object> clan) {
			return Data.Obj("clan", clan, "requests", ClanRequests(clientId));
		}

		static IDictionary<string, object> ClanError(ClanErrorCode code, string msg) {
			return Error((int)code, msg);
		}

		static Rank RankOf(IDictionary<string, object> clan, string id) {
			object member;
			// Non-members rank below every member.
			return Members(clan).TryGetValue(id ?? "", out member) ? Data.Opt(member, "rank", Rank.Recruit) : (Rank)int.MaxValue;
		}

		static IDictionary<string, object> Members(IDictionary<string, object> clan) {
			return Data.GetOSD(clan, "players", Data.Obj());
		}

		static IDictionary<string, object> Pending(IDictionary<string, object> clan) {
			return Data.GetOSD(clan, "pending", Data.Obj());
		}

		IDictionary<string, object> ClanRequests(string id) {
			IDictionary<string, object> player = Player(id);
			return player == null ? Data.Obj() : Data.GetOSD(player, "clanRequests", Data.Obj());
		}

		List<object> ChatLog(string clanId) {
			return Data.GetOSD(Data.GetOSD(Store, "chats", Data.Obj()), clanId, new List<object>());
		}

		// The display name in the player's state, as contact info shows it.
		string PlayerName(string id) {
			return Data.Opt(PlayerState(id), "account.displayName", Data.Opt(Player(id), "name", id));
		}

		int MaxClanMembers {
			get { return Data.Opt(Store["config"], "clans.settings.maxmembercount", 0); }
		}
	}
}
