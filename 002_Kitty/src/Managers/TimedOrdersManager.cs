using Kitty.GameStates.World;

namespace Kitty.Managers
{
	/// <summary>
	/// The timed orders of the loaded world (the timed-order building's offers).
	/// </summary>
	public class TimedOrdersManager
	{
		private static TimedOrdersManager instance;

		private World world;

		public static TimedOrdersManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new TimedOrdersManager();
				}
				return instance;
			}
		}

		public void LoadView(World world)
		{
			this.world = world;
		}

		public void UnloadView()
		{
			world = null;
		}
	}
}
