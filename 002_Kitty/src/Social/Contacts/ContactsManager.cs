using System.Collections.Generic;
using System.Linq;
using gs.data;
using Kitty.Managers;
using Kitty.Social.LANVANIAFriends;
using Kitty.Social.Requests;

namespace Kitty.Social.Contacts
{
	/// <summary>
	/// One Contact per user id, the friends list, and the requests that fill contact info and portraits.
	/// NPC contacts come from config "npccontacts": {userId: {"displayName", "imageUri", "level"}}.
	/// </summary>
	public static class ContactsManager
	{
		private const string NPC_CONTACTS_KEY = "npccontacts";

		private static readonly Dictionary<string, Contact> contacts = new Dictionary<string, Contact>();

		/// <summary>
		/// The display name, or the user id while no name is known.
		/// </summary>
		public static string ConstructPlayerName(Contact contact)
		{
			if (contact.Info != null && contact.Info.DisplayInfo != null && !string.IsNullOrEmpty(contact.Info.DisplayInfo.DisplayName))
			{
				return contact.Info.DisplayInfo.DisplayName;
			}
			return contact.UserId;
		}

		public static IDisplayImageRequest CreateDisplayImageRequest(string imageUri, bool useCache)
		{
			return new DisplayImageRequest(imageUri);
		}

		/// <summary>
		/// Never null: an id seen for the first time gets a new contact, a Config one with its info for an NPC id.
		/// </summary>
		public static Contact GetContactById(string userId)
		{
			Contact contact;
			if (!contacts.TryGetValue(userId, out contact))
			{
				object npc;
				bool isNpc = NPCData.TryGetValue(userId, out npc);
				contact = new Contact(userId, isNpc ? BackingNetwork.Config : BackingNetwork.LANVANIA, false);
				if (isNpc)
				{
					contact.Info = new ContactInfo
					{
						DisplayInfo = new ContactDisplayInfo { DisplayName = Data.Opt<string>(npc, "displayName"), ImageUri = Data.Opt<string>(npc, "imageUri") },
						PlayerInfo = new ContactPlayerInfo { PlayerLevel = Data.Opt(npc, "level", 1) }
					};
				}
				contacts[userId] = contact;
			}
			return contact;
		}

		/// <summary>
		/// The NPC contacts of config, with their info.
		/// </summary>
		public static List<Contact> NPCContacts
		{
			get { return NPCData.Keys.Select(GetContactById).ToList(); }
		}

		/// <summary>
		/// The player's friends; not started.
		/// </summary>
		public static IFriendListRequest CreateFriendListRequest()
		{
			return new LANVANIAFriendsRequest();
		}

		public static ContactInfoRequest CreateGetContactInfoRequest(IEnumerable<Contact> contactsToFill, bool useCache)
		{
			return new ContactInfoRequest(contactsToFill);
		}

		private static IDictionary<string, object> NPCData
		{
			get { return Data.Opt<IDictionary<string, object>>(KittyDataManager.Config, NPC_CONTACTS_KEY) ?? new Dictionary<string, object>(); }
		}
	}
}
