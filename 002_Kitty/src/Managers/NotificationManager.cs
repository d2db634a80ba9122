namespace Kitty.Managers
{
	/// <summary>
	/// The world's notification markers. The view has nothing to load.
	/// </summary>
	public class NotificationManager
	{
		private static NotificationManager instance;

		public static NotificationManager Instance
		{
			get { return instance ?? (instance = new NotificationManager()); }
		}

		public void LoadView()
		{
		}

		public void UnloadView()
		{
		}
	}
}
