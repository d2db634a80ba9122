namespace Kitty.Social.Contacts
{
	/// <summary>
	/// Where a contact comes from: Config contacts are NPCs defined by the game's data.
	/// </summary>
	public enum BackingNetwork
	{
		Config,
		LANVANIA
	}
}
