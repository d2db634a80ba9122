using System;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// A free camera for looking around the world; made, switched off, on first use.
	/// </summary>
	public class DebugCamera : MonoBehaviour
	{
		private static DebugCamera activeInstance;

		public static DebugCamera ActiveInstance
		{
			get
			{
				if (activeInstance == null)
				{
					GameObject go = new GameObject("DebugCamera");
					go.AddComponent<Camera>();
					go.AddComponent<DebugCameraUI>();
					go.AddComponent<DebugCamera>();
					go.SetActive(false);
				}
				return activeInstance;
			}
		}

		public DebugCameraUI DebugCameraUI
		{
			get { return GetComponent<DebugCameraUI>(); }
		}

		void Awake()
		{
			activeInstance = this;
		}

		void OnDestroy()
		{
			if (activeInstance == this)
			{
				activeInstance = null;
			}
		}

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		/// <summary>Moves along the view direction; positive moves away.</summary>
		public void Zoom(float amount)
		{
			transform.position -= transform.forward * amount;
		}

		/// <summary>Moves on the ground plane, in the camera's right and forward directions.</summary>
		public void MoveBy(Vector2 delta)
		{
			Vector3 forward = transform.forward;
			forward.y = 0;
			transform.position += transform.right * delta.x + forward.normalized * delta.y;
		}

		/// <summary>x turns about the vertical axis, y tilts (degrees).</summary>
		public void RotateBy(Vector2 delta)
		{
			transform.rotation = AxisAngle(Vector3.up, delta.x) * transform.rotation * AxisAngle(Vector3.right, -delta.y);
		}

		private static Quaternion AxisAngle(Vector3 axis, float degrees)
		{
			float half = degrees * Mathf.Deg2Rad / 2f;
			float sin = (float)System.Math.Sin(half);
			return new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, (float)System.Math.Cos(half));
		}
	}

	/// <summary>
	/// The debug camera's controls: an exit button and a toggle between moving and turning on drag.
	/// </summary>
	public class DebugCameraUI : MonoBehaviour
	{
		public event Action OnExitDebugCameraEvent = delegate { };

		public bool ShouldDragTranslate = true;

		public void OnExitClicked()
		{
			OnExitDebugCameraEvent();
		}
	}
}
