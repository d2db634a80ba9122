using UnityEngine;

using Core;

namespace Kitty.GameStates.World.Actions
{
	public class DebugCameraAction : BaseAction 
	{
		private float pinchZoomModifier = -0.5f;
		private float scrollZoomModifier = 10;
		private float moveByModifier = -0.1f;
		private float rotateByModifier = -0.25f;

		//====================================
		// Lifecycle functions
		//====================================
		public override void OnEnter()
		{
			base.OnEnter();
			Owner.Container.HideButtons();
			Owner.Container.HideHud();

			WorldCamera.ActiveInstance.gameObject.SetActive(false);
			DebugCamera.ActiveInstance.SetActive(true);

			// Listen for events
			DebugCamera.ActiveInstance.DebugCameraUI.OnExitDebugCameraEvent += Complete;
		}

		public override void OnExit()
		{
			base.OnExit();
			Owner.Container.ShowHud(true);

			// De-register events
			DebugCamera.ActiveInstance.DebugCameraUI.OnExitDebugCameraEvent -= Complete;

			DebugCamera.ActiveInstance.SetActive(false);
			WorldCamera.ActiveInstance.gameObject.SetActive(true);
		}

		public override void OnInputEvent(InputEvents inputEvent, InputManager.InputEventInfo inputEventInfo)
		{
			base.OnInputEvent(inputEvent, inputEventInfo);

			#if (!UNITY_WEBGL)
			// Zooming with pinch
			if (Input.touchCount >= 2)
			{
				// Store both touches.
				Touch touchZero = Input.touches[0];
				Touch touchOne = Input.touches[1];

				// Find the position in the previous frame of each touch.
				Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
				Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

				// Find the magnitude of the vector (the distance) between the touches in each frame.
				float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
				float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

				float zoomDelta = (prevTouchDeltaMag - touchDeltaMag);
				DebugCamera.ActiveInstance.Zoom(zoomDelta * pinchZoomModifier);
			}
			#endif

			// Debug Camera UI Input
			switch (inputEvent)
			{
				case InputEvents.DragUpdate:
					int touchId = Core.InputManager.Instance.CurrentTouchId;
					if (touchId == -1 || touchId > -1 && Core.InputManager.Instance.ActiveTouchCount == 1)
					{
						if (DebugCamera.ActiveInstance.DebugCameraUI.ShouldDragTranslate)
						{
							DebugCamera.ActiveInstance.MoveBy(inputEventInfo.Delta * moveByModifier);
						}
						else
						{
							DebugCamera.ActiveInstance.RotateBy(inputEventInfo.Delta * rotateByModifier);
						}
					}
					else if (touchId == -2)//Right Click
					{
						DebugCamera.ActiveInstance.RotateBy(inputEventInfo.Delta * rotateByModifier);
					}
					else if (touchId == -3) //Middle Click
					{
						DebugCamera.ActiveInstance.MoveBy(inputEventInfo.Delta * moveByModifier);
					}
				break;

				case InputEvents.MouseScroll:
				{
					DebugCamera.ActiveInstance.Zoom(inputEventInfo.Delta.x * scrollZoomModifier);
				}
				break;
			}
		}
	}
}
