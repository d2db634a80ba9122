using System;
using System.Collections.Generic;
using gs.data;

namespace gs.pvp {
	/// <summary>
	/// PvP events over the client's named ops "pvp.getEvents", "pvp.getGroup" {eventId}, "pvp.updateScore"
	/// {eventId, points} and "pvp.claimReward" {eventId}. updateScore reports the player's points for the event as the
	/// player's state holds them ("competition.points.&lt;eventId&gt;"). Errors are {"error": PvpErrorCode, "msg"}.
	/// The methods return null: replies arrive through the callbacks.
	/// </summary>
	public class ClientPVPEventManager : PVPEventManager {
		public event EventHandler OnUserIdChange;

		readonly Client client;

		public ClientPVPEventManager(Client client) {
			this.client = client;
		}

		public string UserId { get { return string.IsNullOrEmpty(client.SocialId) ? client.ClientId : client.SocialId; } }

		public IDictionary<string, object> getEvents(Action<IDictionary<string, object>> success, Action<APIError> failure) {
			return Op("pvp.getEvents", Data.Obj(), success, failure);
		}

		public IDictionary<string, object> getGroup(string eventId, Action<IDictionary<string, object>> success, Action<APIError> failure) {
			return Op("pvp.getGroup", Data.Obj("eventId", eventId), success, failure);
		}

		public IDictionary<string, object> updateScore(string eventId, Action<IDictionary<string, object>> success, Action<APIError> failure) {
			return Op("pvp.updateScore", Data.Obj("eventId", eventId, "points", Data.Opt(client.State, "competition.points." + eventId, 0)), success, failure);
		}

		public void claimReward(string eventId, Action<IDictionary<string, object>> success, Action<APIError> failure) {
			Op("pvp.claimReward", Data.Obj("eventId", eventId), success, failure);
		}

		IDictionary<string, object> Op(string name, IDictionary<string, object> data, Action<IDictionary<string, object>> success, Action<APIError> failure) {
			client.AsyncOp(name, data, reply => {
				if (reply.ContainsKey("error")) {
					if (failure != null) {
						failure(new APIError(Data.Opt(reply, "msg", Data.Opt(reply, "error", PvpErrorCode.UNKNOWN).ToString())));
					}
				} else if (success != null) {
					success(reply);
				}
			});
			return null;
		}
	}
}
