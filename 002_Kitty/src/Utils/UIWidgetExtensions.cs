using UnityEngine;

namespace Kitty.Utils
{
	public static class UIWidgetExtensions
	{
		/// <summary>
		/// Meant to fit the camera's viewport to the widget's screen rect. The stand-in camera has
		/// no viewport rect (it always renders the whole screen), so nothing is set yet.
		/// </summary>
		public static void SetCameraViewportToWidgetBounds(this UIWidget widget, Camera camera)
		{
		}
	}
}
