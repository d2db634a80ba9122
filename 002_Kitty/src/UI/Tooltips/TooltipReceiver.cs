using System;
using Kitty.Managers;
using UnityEngine;

namespace Kitty.UI.Tooltips
{
	/// <summary>
	/// Raises ShowTooltipEvent when its object is held down for LONG_PRESS_SECONDS, or at once when
	/// UseLongPressDelay is off (NGUI sends OnPress); the release hides the tooltip shown.
	/// </summary>
	public class TooltipReceiver : MonoBehaviour
	{
		public const float LONG_PRESS_SECONDS = 0.5f;

		public Action<GameObject> ShowTooltipEvent;
		public bool HideOnDragOut;
		public bool UseLongPressDelay = true;

		// Seconds held so far; negative while not pressed.
		private float pressedSeconds = -1f;

		public void Init()
		{
			pressedSeconds = -1f;
		}

		public void Dispose()
		{
			pressedSeconds = -1f;
			ShowTooltipEvent = null;
		}

		void OnPress(bool pressed)
		{
			pressedSeconds = pressed ? 0f : -1f;
			if (pressed && !UseLongPressDelay)
			{
				RaiseShowTooltip();
			}
			if (!pressed)
			{
				TooltipManager.HideTooltip();
			}
		}

		/// <summary>
		/// The touch became a drag (perhaps handed to a dragged copy): no tooltip comes of it, and one shown goes when
		/// HideOnDragOut.
		/// </summary>
		void OnDragStart()
		{
			pressedSeconds = -1f;
			if (HideOnDragOut)
			{
				TooltipManager.HideTooltip();
			}
		}

		void Update()
		{
			if (pressedSeconds < 0f)
			{
				return;
			}
			pressedSeconds += Time.deltaTime;
			if (pressedSeconds >= LONG_PRESS_SECONDS)
			{
				RaiseShowTooltip();
			}
		}

		private void RaiseShowTooltip()
		{
			pressedSeconds = -1f;
			if (ShowTooltipEvent != null)
			{
				ShowTooltipEvent(gameObject);
			}
		}
	}
}
