using System;
using Kitty.GameStates.World;

namespace Kitty.Managers
{
	/// <summary>
	/// Which camera shows the game; "world" is the world camera.
	/// </summary>
	public static class CameraManager
	{
		private static readonly gs.log.Logger logger = gs.LoggerFactory.GetLogger("CameraManager");

		public static WorldCamera ActiveCamera { get; private set; }

		public static void SwitchActiveCamera(string cameraId, Action onSwitched)
		{
			if (cameraId != "world")
			{
				logger.Error("Unknown camera '{0}'", cameraId);
				return;
			}
			ActiveCamera = WorldCamera.ActiveInstance;
			if (onSwitched != null)
			{
				onSwitched();
			}
		}
	}
}
