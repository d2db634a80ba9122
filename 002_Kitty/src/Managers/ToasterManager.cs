namespace Kitty.Managers
{
	/// <summary>
	/// Shows toasts (quest, achievement, help done) in the world. Init and Dispose only mark it
	/// running.
	/// </summary>
	public class ToasterManager
	{
		private static ToasterManager instance;

		public static ToasterManager Instance
		{
			get { return instance ?? (instance = new ToasterManager()); }
		}

		public bool Running { get; private set; }

		public void Init()
		{
			Running = true;
		}

		public void Dispose()
		{
			Running = false;
		}
	}
}
