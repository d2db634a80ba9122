// Stand-in for the game's server: friends and help requests.
using System;
using System.Collections.Generic;
using System.Linq;
using gs.data;

namespace GameServer {
	public partial class GameServerBackend {
		/// <summary>
		/// Each player of the store may hold "friends" {id: true} and "helpRequests" [request]; a request is
		/// {"id", "type", "createdBy", "createdAt", "data", "completedBy" once another player has helped}.
		/// </summary>
		void AddSocialHandlers() {
			Handlers["friend.getPlayers"] = (clientId, data) => Player(clientId) == null ? Error(INVALID_USER, "Unknown user " + clientId) : Data.Obj("friends", Friends(clientId));
			Handlers["friend.update"] = (clientId, data) => {
				IDictionary<string, object> ids = Data.Opt(data, "ids", Data.Obj());
				string unknown = ids.Keys.FirstOrDefault(id => Player(id) == null);
				if (unknown != null) {
					return Error(INVALID_USER, "Unknown user " + unknown);
				}
				foreach (string id in ids.Keys) {
					Friends(clientId)[id] = true;
				}
				return Data.Obj("friends", Friends(clientId));
			};
			Handlers["friend.remove"] = (clientId, data) => {
				foreach (object id in Data.Opt(data, "ids", new List<object>())) {
					Friends(clientId).Remove((string)id);
				}
				return Data.Obj("friends", Friends(clientId));
			};
			Handlers["GetAllActiveHelpRequests"] = (clientId, data) => {
				var requests = Data.Obj();
				foreach (string id in Players.Keys) {
					requests[id] = HelpRequests(id).Where(r => !Data.Has(r, "completedBy")).ToList();
				}
				return Data.Obj("requests", requests);
			};
			Handlers["GetUsersActiveHelpRequests"] = (clientId, data) => UsersHelpRequests(Data.Opt(data, "userId", clientId), false);
			Handlers["GetUsersCompletedHelpRequests"] = (clientId, data) => UsersHelpRequests(Data.Opt(data, "userId", clientId), true);
			Handlers["CreateHelpRequest"] = (clientId, data) => {
				long n = Data.Opt(Store, "helpRequestCount", 0L) + 1;
				Store["helpRequestCount"] = n;
				var request = Data.Obj("id", "help-" + n, "type", Data.Opt<string>(data, "type"), "createdBy", clientId,
					"createdAt", Now(), "data", Data.Opt<object>(data, "data"));
				HelpRequests(clientId).Add(request);
				return Data.Obj("request", request);
			};
			Handlers["CompleteHelpRequest"] = (clientId, data) => {
				string userId = Data.Opt<string>(data, "userId");
				if (Player(userId) == null) {
					return Error(INVALID_USER, "Unknown user " + userId);
				}
				object request = HelpRequests(userId).FirstOrDefault(r => Data.Opt<string>(r, "id") == Data.Opt<string>(data, "requestId") && !Data.Has(r, "completedBy"));
				if (request == null) {
					return Error(-1, "No active request " + Data.Opt<string>(data, "requestId"));
				}
				Data.Set(request, "completedBy", clientId);
				return Data.Obj("request", request);
			};
			Handlers["DeleteHelpRequest"] = (clientId, data) => {
				List<object> requests = HelpRequests(clientId);
				if (requests.RemoveAll(r => Data.Opt<string>(r, "id") == Data.Opt<string>(data, "requestId")) == 0) {
					return Error(-1, "No request " + Data.Opt<string>(data, "requestId"));
				}
				return Data.Obj();
			};
		}

		IDictionary<string, object> Friends(string id) {
			IDictionary<string, object> player = Player(id);
			if (!player.ContainsKey("friends")) {
				player["friends"] = Data.Obj();
			}
			return (IDictionary<string, object>)player["friends"];
		}

		List<object> HelpRequests(string id) {
			IDictionary<string, object> player = Player(id);
			if (!player.ContainsKey("helpRequests")) {
				player["helpRequests"] = new List<object>();
			}
			return (List<object>)player["helpRequests"];
		}

		IDictionary<string, object> UsersHelpRequests(string id, bool completed) {
			if (Player(id) == null) {
				return Error(INVALID_USER, "Unknown user " + id);
			}
			return Data.Obj("requests", HelpRequests(id).Where(r => Data.Has(r, "completedBy") == completed).ToList());
		}
	}
}
