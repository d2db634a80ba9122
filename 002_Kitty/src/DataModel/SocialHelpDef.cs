namespace Kitty.DataModel
{
	/// <summary>
	/// One help type of config "socialhelp" (e.g. "untimed-order"); the map's values are not read.
	/// </summary>
	public class SocialHelpDef
	{
		public SocialHelpDef(string helpType)
		{
			HelpType = helpType;
		}

		public string HelpType { get; private set; }
	}
}
