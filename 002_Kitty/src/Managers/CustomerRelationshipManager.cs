using System.Collections.Generic;
using gs;
using gs.crm;
using gs.data;
using Kitty.GameStates.World;

namespace Kitty.Managers
{
	/// <summary>
	/// The game side of CRM offers: asks the server for the player's events ("GetCRMEvents":
	/// {"events": [{"type", "data", "expireAt"}]}) and puts each on the HUD badge of its type.
	/// </summary>
	public static class CustomerRelationshipManager
	{
		public const string STARTER_PACK_TYPE = "starterpack";

		private static readonly List<CustomerRelationshipEvent> events = new List<CustomerRelationshipEvent>();
		private static object request;

		public static void Init()
		{
			Dispose();
			object ticket = request = new object();
			GS.Api.AsyncOp("GetCRMEvents", null, reply =>
			{
				// A reply for a world already left is dropped.
				if (ticket != request)
				{
					return;
				}
				foreach (IDictionary<string, object> entry in Data.Opt(reply, "events", new List<object>()))
				{
					CustomerRelationshipEvent crmEvent = new UnityCustomerRelationshipEvent(Data.Get<string>(entry, "type"),
						Data.Opt<IDictionary<string, object>>(entry, "data"), Data.Opt(entry, "expireAt", 0L));
					events.Add(crmEvent);
					if (crmEvent.type == STARTER_PACK_TYPE)
					{
						WorldUI.Instance.SalesHudRegion.StarterPackBadge.show(crmEvent);
					}
				}
			});
		}

		public static void Dispose()
		{
			request = null;
			foreach (CustomerRelationshipEvent crmEvent in events)
			{
				crmEvent.Dispose();
			}
			events.Clear();
		}
	}
}
