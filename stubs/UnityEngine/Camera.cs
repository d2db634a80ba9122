// Stand-in for the Unity engine: Camera projection maths (orthographic and perspective, in the viewport rect) and Screen.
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

		// The viewport, normalised to the screen; screen points are in pixels of the whole screen.
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float aspect { get { return pixelRect.width / pixelRect.height; } }
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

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
			Rect r = pixelRect;
			return new Vector3(r.x + (v.x / (half.x * k) * 0.5f + 0.5f) * r.width, r.y + (v.y / (half.y * k) * 0.5f + 0.5f) * r.height, v.z);
		}

		// z of the screen point is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 half = Half;
			float k = orthographic ? 1f : position.z;
			Vector3 viewport = ScreenToViewportPoint(position);
			Vector3 v = new Vector3((viewport.x * 2f - 1f) * half.x * k, (viewport.y * 2f - 1f) * half.y * k, position.z);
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
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
	}
}
