using System.Collections.Generic;
using Kitty.Social.Requests;

namespace Kitty.Social.Contacts
{
	/// <summary>
	/// One Contact per user id, and the requests that fill contact info and portraits.
	/// </summary>
	public static class ContactsManager
	{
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
		/// Never null: an id seen for the first time gets a new LANVANIA contact.
		/// </summary>
		public static Contact GetContactById(string userId)
		{
			Contact contact;
			if (!contacts.TryGetValue(userId, out contact))
			{
				contact = new Contact(userId, BackingNetwork.LANVANIA, false);
				contacts[userId] = contact;
			}
			return contact;
		}

		public static ContactInfoRequest CreateGetContactInfoRequest(IEnumerable<Contact> contactsToFill, bool useCache)
		{
			return new ContactInfoRequest(contactsToFill);
		}
	}
}
