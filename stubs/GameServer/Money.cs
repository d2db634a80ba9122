using System;
using System.Collections.Generic;
using gs.data;

namespace GameServer {
	public partial class GameServerBackend {
		/// <summary>
		/// "GetCRMEvents": the store's CRM offers ("crm": {id: {"type", "data", "durationseconds"}}), each as an event
		/// {"type", "data", "expireAt"} that ends durationseconds from now (expireAt 0: no end).
		/// </summary>
		void AddMoneyHandlers() {
			Handlers["GetCRMEvents"] = (clientId, data) => {
				long now = Now();
				var events = new List<object>();
				foreach (KeyValuePair<string, object> offer in Data.Opt(Store, "crm", Data.Obj())) {
					long seconds = Data.Opt(offer.Value, "durationseconds", 0L);
					events.Add(Data.Obj("type", Data.Get<string>(offer.Value, "type"), "data", Data.Opt<object>(offer.Value, "data"),
						"expireAt", seconds > 0 ? now + seconds * 1000 : 0L));
				}
				return Data.Obj("events", events);
			};
		}
	}
}
