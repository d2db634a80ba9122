using System;
using UnityEngine;

namespace Kitty.NGUI
{
	/// <summary>
	/// A UI item dragged as a copy: the drag start makes the copy, hands it the touch and reports it;
	/// the copy reports its moves and its release.
	/// </summary>
	public class SGNUIDragDropItem : MonoBehaviour
	{
		public bool scaleUpOnTouch = true;
		public bool interactable = true;

		public event Action<GameObject> DragDropStartedEvent;
		public event Action<Vector2> DragDropMovedEvent;
		public event Action<GameObject> DragDropReleasedEvent;

		private bool dragging;

		void OnDragStart()
		{
			if (!interactable || dragging)
			{
				return;
			}
			GameObject copy = Instantiate(gameObject);
			copy.transform.SetParent(transform.parent, false);
			copy.transform.position = transform.position;
			copy.GetComponent<SGNUIDragDropItem>().dragging = true;
			UICamera.currentTouch.pressed = UICamera.currentTouch.current = copy;
			if (DragDropStartedEvent != null)
			{
				DragDropStartedEvent(copy);
			}
		}

		void OnDrag(Vector2 delta)
		{
			if (!dragging)
			{
				return;
			}
			transform.localPosition += new Vector3(delta.x, delta.y, 0f);
			if (DragDropMovedEvent != null)
			{
				DragDropMovedEvent(delta);
			}
		}

		void OnDragEnd()
		{
			if (dragging && DragDropReleasedEvent != null)
			{
				DragDropReleasedEvent(gameObject);
			}
		}

		/// <summary>
		/// Ends the drag and destroys the dragged copy.
		/// </summary>
		public void StopDragging(GameObject copy)
		{
			dragging = false;
			Destroy(copy);
		}
	}
}
