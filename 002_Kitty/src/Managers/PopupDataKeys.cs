namespace Kitty.Managers
{
	/// <summary>
	/// Keys of the data handed to PopupManager's generic popup.
	/// </summary>
	public static class PopupDataKeys
	{
		public const string NumButtons = "numButtons";
		public const string TitleText = "titleText";
		public const string BodyText = "bodyText";
		public const string Button1Text = "button1Text";
	}
}
