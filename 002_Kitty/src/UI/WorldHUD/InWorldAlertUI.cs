using Kitty.GameStates.World;
using UnityEngine;

namespace Kitty.UI.WorldHUD
{
	/// <summary>
	/// An alert that follows a world object (at an offset) to draw the player's attention to it: each frame it
	/// is placed where the world camera shows the target, on the UI camera's plane.
	/// </summary>
	public class InWorldAlertUI : MonoBehaviour
	{
		private GameObject followTarget;
		private Vector3 offset;

		public void Init(GameObject followTarget, Vector3 offset)
		{
			this.followTarget = followTarget;
			this.offset = offset;
			LateUpdate();
		}

		public GameObject FollowTarget()
		{
			return followTarget;
		}

		void LateUpdate()
		{
			if (followTarget != null)
			{
				Vector3 screenPosition = WorldCamera.ActiveInstance.Camera.WorldToScreenPoint(followTarget.transform.position + offset);
				transform.position = KittyUICamera.ActiveInstance.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0f));
			}
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void Dispose()
		{
			followTarget = null;
		}
	}
}
