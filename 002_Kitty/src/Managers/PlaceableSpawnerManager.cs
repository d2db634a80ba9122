namespace Kitty.Managers
{
	/// <summary>
	/// Spawns placeables into the world over time. The view has nothing to load.
	/// </summary>
	public static class PlaceableSpawnerManager
	{
		public static void LoadView()
		{
		}

		public static void UnloadView()
		{
		}
	}
}
