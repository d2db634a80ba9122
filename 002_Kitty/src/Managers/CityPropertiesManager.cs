using Core;
using gs.data;
using Kitty.Events;
using Kitty.GameStates.World;

namespace Kitty.Managers
{
	/// <summary>
	/// The player's city name (state "city.name") and its length limits (globals
	/// "mincitynamelength", "maxcitynamelength"). While the world is loaded, a CITY_NAME_CHANGED
	/// event stores its new name.
	/// </summary>
	public class CityPropertiesManager : IEventHandler
	{
		private const string CITY_NAME_PATH = "city.name";

		private static CityPropertiesManager instance;

		public static CityPropertiesManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new CityPropertiesManager();
				}
				return instance;
			}
		}

		public static string CityName
		{
			get { return Data.Opt<string>(KittyDataManager.State, CITY_NAME_PATH); }
			set { Data.Set(KittyDataManager.State, CITY_NAME_PATH, value); }
		}

		public static int MinCityNameLength
		{
			get { return GlobalsManager.Get<int>("mincitynamelength"); }
		}

		public static int MaxCityNameLength
		{
			get { return GlobalsManager.Get<int>("maxcitynamelength"); }
		}

		public void LoadView(World world)
		{
			GlobalEventDispatcher.Subscribe(EventTypes.CITY_NAME_CHANGED, this, true);
		}

		public void UnloadView()
		{
			GlobalEventDispatcher.Unsubscribe(EventTypes.CITY_NAME_CHANGED, this);
		}

		public void HandleEvent(string eventType, object eventData)
		{
			CityName = (string)eventData;
		}
	}
}
