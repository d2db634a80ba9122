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
		public const string Button2Text = "button2Text";
		public const string Button1Style = "button1Style";
		public const string Button2Style = "button2Style";
	}
}
