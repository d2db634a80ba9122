namespace Kitty.Managers
{
	/// <summary>
	/// Keeps the world's flat sprites facing the camera. Nothing registers sprites, so Init and
	/// Dispose only mark it running.
	/// </summary>
	public class BillboardedWorldSpriteManager
	{
		private static BillboardedWorldSpriteManager instance;

		public static BillboardedWorldSpriteManager Instance
		{
			get { return instance ?? (instance = new BillboardedWorldSpriteManager()); }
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
