using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The camera that draws the game's UI: the scene's NGUI UICamera.
	/// </summary>
	public static class KittyUICamera
	{
		public static Camera ActiveInstance
		{
			get { return UICamera.mainCamera; }
		}
	}
}
