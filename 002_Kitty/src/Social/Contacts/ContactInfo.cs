namespace Kitty.Social.Contacts
{
	/// <summary>
	/// What the game knows of a contact: clan, display name and image, player level.
	/// </summary>
	public class ContactInfo
	{
		public string ClanId;
		public ContactDisplayInfo DisplayInfo;
		public ContactPlayerInfo PlayerInfo;
	}

	public class ContactDisplayInfo
	{
		public string DisplayName;
		public string ImageUri;
	}

	public class ContactPlayerInfo
	{
		public int PlayerLevel;
	}
}
