using System;
using Core;
using Kitty.GameStates.World;
using UnityEngine;

namespace Kitty.Command
{
	/// <summary>
	/// Pans the world camera with a drag, so the ground follows the pointer; Completed is raised on the
	/// update after the drag ends.
	/// </summary>
	public class CameraDragHelper
	{
		private Vector2 pendingDelta;
		private bool ended;

		public event EventHandler Completed = delegate { };

		public void AddInputEvent(InputEvents inputEvent, InputManager.InputEventInfo eventInfo)
		{
			switch (inputEvent)
			{
				case InputEvents.DragBegin:
				case InputEvents.DragUpdate:
					pendingDelta += eventInfo.Delta;
					break;
				case InputEvents.DragEnd:
					ended = true;
					break;
			}
		}

		public void Update(float elapsed)
		{
			if (pendingDelta != Vector2.zero)
			{
				Camera camera = WorldCamera.ActiveInstance.Camera;
				// World units per screen pixel at the camera's focus.
				float unitsPerPixel = 2f * camera.orthographicSize / Screen.height;
				camera.transform.position -= (camera.transform.right * pendingDelta.x + camera.transform.up * pendingDelta.y) * unitsPerPixel;
				pendingDelta = Vector2.zero;
			}
			if (ended)
			{
				ended = false;
				Completed(this, EventArgs.Empty);
			}
		}
	}
}
