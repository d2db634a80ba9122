namespace Kitty.Managers
{
	/// <summary>
	/// The trains that cross the world. The view has nothing to load.
	/// </summary>
	public class WorldTrainsManager
	{
		private static WorldTrainsManager instance;

		public static WorldTrainsManager Instance
		{
			get { return instance ?? (instance = new WorldTrainsManager()); }
		}

		public void LoadView()
		{
		}

		public void UnloadView()
		{
		}
	}
}
