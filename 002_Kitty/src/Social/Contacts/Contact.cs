namespace Kitty.Social.Contacts
{
	/// <summary>
	/// Another player (or an NPC for BackingNetwork.Config) the game can show or visit.
	/// </summary>
	public class Contact
	{
		// The third argument is passed by the friend-list callers (always false there); its meaning
		// belongs to the social area, which keeps it.
		public Contact(string userId, BackingNetwork backingNetwork, bool flag)
		{
			UserId = userId;
			BackingNetwork = backingNetwork;
		}

		public string UserId { get; private set; }

		public BackingNetwork BackingNetwork { get; private set; }
	}
}
