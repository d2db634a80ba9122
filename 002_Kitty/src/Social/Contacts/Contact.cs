using System.Text.RegularExpressions;

namespace Kitty.Social.Contacts
{
	/// <summary>
	/// Another player (or an NPC for BackingNetwork.Config) the game can show or visit.
	/// </summary>
	public class Contact
	{
		// The third argument is not used; every caller passes false.
		public Contact(string userId, BackingNetwork backingNetwork, bool flag)
		{
			UserId = userId;
			BackingNetwork = backingNetwork;
		}

		public string UserId { get; private set; }

		public BackingNetwork BackingNetwork { get; private set; }

		/// <summary>
		/// The user id with the characters a store key cannot hold (. # $ [ ] /) replaced by '_'.
		/// </summary>
		public string SanitizedUserId
		{
			get { return UserId == null ? null : Regex.Replace(UserId, @"[.#$\[\]/]", "_"); }
		}

		/// <summary>
		/// Display and player info; null until fetched (ContactsManager.CreateGetContactInfoRequest).
		/// </summary>
		public ContactInfo Info { get; set; }
	}
}
