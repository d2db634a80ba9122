using gs.data;

namespace Kitty.Managers
{
	/// <summary>
	/// Game-wide switches and numbers: the config map "globals".
	/// </summary>
	public static class GlobalsManager
	{
		private const string GLOBALS_KEY = "globals";

		public static T Get<T>(string key)
		{
			return Data.Get<T>(KittyDataManager.Config[GLOBALS_KEY], key);
		}

		public static T Opt<T>(string key, T def)
		{
			return Data.Opt<T>(KittyDataManager.Config[GLOBALS_KEY], key, def);
		}
	}
}
