using Kitty.Managers;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The camera that draws the game's UI (the first NGUI UICamera); an orthographic one is made under the UI
	/// root on first use when the scene has none.
	/// </summary>
	public static class KittyUICamera
	{
		public static Camera ActiveInstance
		{
			get
			{
				if (UICamera.mainCamera == null)
				{
					GameObject uiCamera = new GameObject("UICamera");
					uiCamera.transform.SetParent(KittyGameStateController.Instance.UIRootTransform, false);
					uiCamera.AddComponent<Camera>().orthographic = true;
					uiCamera.AddComponent<UICamera>();
				}
				return UICamera.mainCamera;
			}
		}
	}
}
