using UnityEngine;

namespace Kitty.UI.WorldHUD
{
	/// <summary>
	/// An alert that follows a world object (at an offset) to draw the player's attention to it.
	/// </summary>
	public class InWorldAlertUI : MonoBehaviour
	{
		private GameObject followTarget;
		private Vector3 offset;

		public void Init(GameObject followTarget, Vector3 offset)
		{
			this.followTarget = followTarget;
			this.offset = offset;
		}

		public GameObject FollowTarget()
		{
			return followTarget;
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
