using Kitty.GameStates.World;

namespace Kitty.Managers
{
	/// <summary>
	/// The world's untimed orders. The view has nothing to load.
	/// </summary>
	public static class UntimedOrdersManager
	{
		public static void LoadView(World world)
		{
		}

		public static void UnloadView()
		{
		}
	}
}
