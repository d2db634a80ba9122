using gs.data;
using Kitty.Managers;

namespace Kitty.Analytics
{
	/// <summary>
	/// Adjust event tokens by event name, from config "adjustevents" ({name: token}).
	/// </summary>
	public static class AdjustEvents
	{
		public static string GetAdjustEventToken(string name)
		{
			return Data.Opt<string>(KittyDataManager.Config, "adjustevents." + name);
		}
	}
}
