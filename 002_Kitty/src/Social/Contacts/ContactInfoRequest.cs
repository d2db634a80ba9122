using System.Collections.Generic;
using System.Linq;
using Core.AsyncTasks;
using gs;
using gs.data;
using Kitty.Social.World.Ops;

namespace Kitty.Social.Contacts
{
	/// <summary>
	/// Fills Contact.Info of each contact from the "account" node of its player state
	/// (op "GetFilteredState", reply {userId: {"account": {level, displayName, imageUri, clanId}}}).
	/// NPC (Config) contacts are skipped: ContactsManager fills theirs from config.
	/// </summary>
	public class ContactInfoRequest : AsyncTask
	{
		private const string INFO_PATH = "account";

		private readonly Contact[] contacts;

		public ContactInfoRequest(IEnumerable<Contact> contacts) : base(null)
		{
			this.contacts = contacts.Where(c => c != null && c.BackingNetwork != BackingNetwork.Config).ToArray();
		}

		public override void StartTask()
		{
			if (contacts.Length == 0)
			{
				Complete();
				return;
			}
			GetFilteredStateOp op = new GetFilteredStateOp(contacts.Select(c => c.UserId).Distinct().ToArray(), new string[] { INFO_PATH });
			op.OperationSucceeded += (IDictionary<string, object> reply) =>
			{
				foreach (Contact contact in contacts)
				{
					object node;
					if (reply.TryGetValue(contact.UserId, out node) && Data.Has(node, INFO_PATH))
					{
						object info = Data.Get<object>(node, INFO_PATH);
						contact.Info = new ContactInfo
						{
							ClanId = Data.Opt<string>(info, "clanId"),
							DisplayInfo = new ContactDisplayInfo { DisplayName = Data.Opt<string>(info, "displayName"), ImageUri = Data.Opt<string>(info, "imageUri") },
							PlayerInfo = new ContactPlayerInfo { PlayerLevel = Data.Opt(info, "level", 1) }
						};
					}
				}
				Complete();
			};
			op.OperationFailed += (APIError error) => Error(new AsyncTaskError(error.Message, 0));
			op.StartTask();
		}
	}
}
