using System;
using Kitty.GameStates.World;
using UnityEngine;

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

		/// <summary>
		/// Pans the world camera (as a drag does: across its view, keeping its angle and distance) so the world point
		/// is at the middle of the screen.
		/// </summary>
		public static void CenterOn(Vector3 worldPoint)
		{
			Transform camera = WorldCamera.ActiveInstance.transform;
			Vector3 offset = worldPoint - camera.position;
			camera.position += offset - camera.forward * Vector3.Dot(offset, camera.forward);
		}
	}
}
