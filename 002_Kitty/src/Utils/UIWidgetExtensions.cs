using UnityEngine;

namespace Kitty.Utils
{
	public static class UIWidgetExtensions
	{
		/// <summary>
		/// Fits the camera's viewport to the widget's rect on the screen, as the UI camera shows it.
		/// </summary>
		public static void SetCameraViewportToWidgetBounds(this UIWidget widget, Camera camera)
		{
			Vector3[] corners = widget.worldCorners;
			Vector3 min = UICamera.mainCamera.WorldToScreenPoint(corners[0]);
			Vector3 max = UICamera.mainCamera.WorldToScreenPoint(corners[2]);
			camera.rect = new Rect(min.x / Screen.width, min.y / Screen.height, (max.x - min.x) / Screen.width, (max.y - min.y) / Screen.height);
		}
	}
}
