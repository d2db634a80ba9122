using System;
using UnityEngine;

namespace Core
{
	public enum InputEvents
	{
		DragBegin,
		DragUpdate,
		DragEnd,
		Tap,
		MouseScroll
	}

	/// <summary>
	/// Reads the pointer each frame and turns it into taps, drags and scrolls; raises
	/// BackButtonPressed on the escape/back key.
	/// </summary>
	public class InputManager : MonoBehaviour
	{
		public class InputEventInfo
		{
			/// <summary>Screen position of the pointer.</summary>
			public Vector2 Position;
			/// <summary>Movement since the last event (drag), or the wheel amount in x (scroll).</summary>
			public Vector2 Delta;
		}

		// Pixels the pointer must move from its press point before a press becomes a drag.
		private const float DragThreshold = 5f;

		private static InputManager instance;

		private bool pressed;
		private bool dragging;
		private bool onUI;
		private Vector2 pressPosition;
		private Vector2 lastPosition;

		public event EventHandler BackButtonPressed = delegate { };
		public event Action<InputEvents, InputEventInfo> InputEventRaised = delegate { };

		public static InputManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject("InputManager").AddComponent<InputManager>();
				}
				return instance;
			}
		}

		/// <summary>
		/// The touch's finger id, or -1/-2/-3 for the left/right/middle mouse button.
		/// </summary>
		public int CurrentTouchId { get; private set; } = -1;

		public int ActiveTouchCount { get; private set; }

		void Update()
		{
			ActiveTouchCount = Input.touchCount;
			int button = -1;
			for (int mouseButton = 0; mouseButton < 3 && button < 0; mouseButton++)
			{
				if (Input.GetMouseButton(mouseButton))
				{
					button = mouseButton;
				}
			}
			Vector2 position = Input.mousePosition;

			if (button >= 0)
			{
				if (!pressed)
				{
					pressed = true;
					dragging = false;
					// A touch that lands on a widget is the UI's, not the world's.
					onUI = UICamera.isOverUI;
					pressPosition = position;
					CurrentTouchId = ActiveTouchCount > 0 ? Input.touches[0].fingerId : -1 - button;
				}
				else if (!dragging && !onUI && (position - pressPosition).magnitude >= DragThreshold)
				{
					dragging = true;
					Raise(InputEvents.DragBegin, position, position - pressPosition);
				}
				else if (dragging && position != lastPosition)
				{
					Raise(InputEvents.DragUpdate, position, position - lastPosition);
				}
				lastPosition = position;
			}
			else if (pressed)
			{
				pressed = false;
				if (!onUI)
				{
					Raise(dragging ? InputEvents.DragEnd : InputEvents.Tap, lastPosition, Vector2.zero);
				}
			}

			float scroll = Input.mouseScrollDelta.y;
			if (scroll != 0)
			{
				Raise(InputEvents.MouseScroll, position, new Vector2(scroll, 0));
			}

			if (Input.GetKeyDown(KeyCode.Escape))
			{
				BackButtonPressed(this, EventArgs.Empty);
			}
		}

		private void Raise(InputEvents inputEvent, Vector2 position, Vector2 delta)
		{
			InputEventRaised(inputEvent, new InputEventInfo { Position = position, Delta = delta });
		}
	}
}
