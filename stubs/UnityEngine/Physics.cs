// Stand-in for the Unity engine: colliders, Physics queries and trigger messages as plain maths, LayerMask, GeometryUtility.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public abstract Bounds bounds { get; }
		internal abstract bool Hit(Ray ray, out float distance);
		internal abstract bool Overlaps(Vector3 point, float radius);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 e = size * 0.5f;
				Bounds b = new Bounds(transform.TransformPoint(center - e), Vector3.zero);
				for (int i = 1; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
				return b;
			}
		}

		// Slab test in local space: the ray's parameter is the same in both spaces.
		internal override bool Hit(Ray ray, out float distance)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return false;
			}
			distance = near;
			return near >= 0f;
		}

		internal override bool Overlaps(Vector3 point, float radius)
		{
			Vector3 p = transform.InverseTransformPoint(point);
			Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
			Vector3 q = new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
			return (transform.TransformPoint(q) - point).magnitude <= radius;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}

		public override Bounds bounds { get { float r = WorldRadius * 2f; return new Bounds(WorldCenter, new Vector3(r, r, r)); } }

		internal override bool Hit(Ray ray, out float distance)
		{
			Vector3 oc = ray.origin - WorldCenter;
			float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - WorldRadius * WorldRadius;
			float disc = b * b - c;
			distance = disc < 0f ? 0f : -b - (float)Math.Sqrt(disc);
			return disc >= 0f && distance >= 0f;
		}

		internal override bool Overlaps(Vector3 point, float r) { return (point - WorldCenter).magnitude <= r + WorldRadius; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = ~0;
		internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// Enabled colliders of active scene objects.
		internal static List<Collider> Colliders(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject g in EngineLoop.objects)
				if (!g.destroyed && (layerMask & (1 << g.layer)) != 0 && g.activeInHierarchy)
					foreach (Component c in g.comps) if (c is Collider col && col.enabled) list.Add(col);
			return list;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			bool any = false;
			foreach (Collider c in Colliders(layerMask))
				if (c.Hit(ray, out float d) && d <= maxDistance && (!any || d < hitInfo.distance))
				{
					any = true;
					hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
				}
			return any;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			return Colliders(layerMask).FindAll(c => c.Overlaps(position, radius)).ToArray();
		}

		// Once per frame: pairs with a trigger whose bounds start or stop overlapping get OnTriggerEnter/OnTriggerExit
		// (no Rigidbody needed). A destroyed or disabled collider leaves its pairs without an exit message.
		internal static void Triggers()
		{
			List<Collider> all = Colliders(AllLayers);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			if (all.Exists(c => c.isTrigger))
			{
				Bounds[] b = all.ConvertAll(c => c.bounds).ToArray();
				for (int i = 0; i < all.Count; i++)
				{
					if (!all[i].isTrigger) continue;
					for (int j = 0; j < all.Count; j++)
						if (j != i && (!all[j].isTrigger || j > i) && all[i].go != all[j].go && b[i].Intersects(b[j])) now.Add((all[i], all[j]));
				}
			}
			foreach ((Collider a, Collider c) in now)
				if (!touching.Contains((a, c))) { a.go.SendMessage("OnTriggerEnter", c); c.go.SendMessage("OnTriggerEnter", a); }
			foreach ((Collider a, Collider c) in touching)
				if (!now.Contains((a, c)) && all.Contains(a) && all.Contains(c)) { a.go.SendMessage("OnTriggerExit", c); c.go.SendMessage("OnTriggerExit", a); }
			touching.Clear();
			touching.UnionWith(now);
		}
	}

	public struct LayerMask
	{
		/// <summary>
		/// Layer names come only from this fixed table. Unity reads its user layers from the
		/// project's tag and layer settings.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Fishing", "ShadowReceiver" };

		public int value { get; set; }
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(names, layerName); }

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}

	public static class GeometryUtility
	{
		// Left, right, bottom, top, near, far; normals point into the frustum.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Vector3 p = t.position, f = t.forward, r = t.right, u = t.up;
			Plane[] planes = new Plane[6];
			if (camera.orthographic)
			{
				float hh = camera.orthographicSize, hw = hh * camera.aspect;
				planes[0] = new Plane(r, p - r * hw);
				planes[1] = new Plane(-r, p + r * hw);
				planes[2] = new Plane(u, p - u * hh);
				planes[3] = new Plane(-u, p + u * hh);
			}
			else
			{
				float th = (float)Math.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad), tw = th * camera.aspect;
				planes[0] = Side(p, f, f - r * tw, u);
				planes[1] = Side(p, f, f + r * tw, u);
				planes[2] = Side(p, f, f - u * th, r);
				planes[3] = Side(p, f, f + u * th, r);
			}
			planes[4] = new Plane(f, p + f * camera.nearClipPlane);
			planes[5] = new Plane(-f, p + f * camera.farClipPlane);
			return planes;
		}

		static Plane Side(Vector3 p, Vector3 forward, Vector3 edge, Vector3 axis)
		{
			Vector3 n = Vector3.Cross(edge, axis).normalized;
			return new Plane(Vector3.Dot(n, forward) < 0f ? -n : n, p);
		}

		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane pl in planes)
			{
				Vector3 n = pl.normal, c = bounds.center, e = bounds.extents;
				float reach = Math.Abs(n.x) * e.x + Math.Abs(n.y) * e.y + Math.Abs(n.z) * e.z;
				if (pl.GetDistanceToPoint(c) + reach < 0f) return false;
			}
			return true;
		}
	}
}
