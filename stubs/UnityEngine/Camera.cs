// Stand-in for the Unity engine: Camera projection maths (orthographic and perspective) and Screen.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		// The first enabled camera of an active object named "MainCamera" or "Main Camera", else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject g in EngineLoop.objects)
					if (!g.destroyed && g.activeInHierarchy && g.Own(typeof(Camera)) is Camera c && c.enabled)
					{
						if (g.name == "MainCamera" || g.name == "Main Camera") return c;
						if (first == null) first = c;
					}
				return first;
			}
		}

		// Half extents of the view at distance 1 (perspective) or absolute (orthographic).
		Vector2 Half
		{
			get
			{
				float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				return new Vector2(h * aspect, h);
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = Half;
			float k = orthographic || v.z == 0f ? 1f : v.z;
			return new Vector3((v.x / (half.x * k) * 0.5f + 0.5f) * pixelWidth, (v.y / (half.y * k) * 0.5f + 0.5f) * pixelHeight, v.z);
		}

		// z of the screen point is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 half = Half;
			float k = orthographic ? 1f : position.z;
			Vector3 v = new Vector3((position.x / pixelWidth * 2f - 1f) * half.x * k, (position.y / pixelHeight * 2f - 1f) * half.y * k, position.z);
			return transform.position + transform.rotation * v;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, origin - transform.position);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
	}
}
