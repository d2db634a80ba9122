// Stand-in for the Unity engine: GameObject (active flags, components, placeholders, messages).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		// placeholder: answers GetComponent<T>() for a missing T by adding it. asset: a prefab, not in the scene.
		internal bool placeholder, asset;
		// What the prefab data holds for this object (PrefabData), if anything.
		internal System.Text.Json.JsonElement? data;
		bool active = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.go = this;
			comps.Add(transform);
			EngineLoop.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null ? !asset : transform.parent.go.activeInHierarchy); }
		}

		internal void SetActiveRaw(bool value) { active = value; }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) { if (value) EngineLoop.Activate(this); else EngineLoop.Deactivate(this); }
		}

		public static GameObject Find(string name) { return EngineLoop.FindObject(name); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return EngineLoop.AddComponent(this, componentType); }

		internal Component Own(Type type)
		{
			foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			Component c = Own(type);
			// On a placeholder object, a missing component is added and returned in this stub,
			// where Unity's GetComponent gives null.
			if (c == null && placeholder && typeof(Component).IsAssignableFrom(type))
			{
				Type concrete = EngineLoop.Concrete(type);
				if (concrete != null) c = AddComponent(concrete);
			}
			return c;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in comps) if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.go.Own(typeof(T)) is T found) return found;
			return default(T);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : placeholder ? GetComponent<T>() : default(T);
		}

		// Without includeInactive, objects whose activeSelf is false (and all below them) are skipped.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !g.active) return;
			foreach (Component c in g.comps) if (c is T t) list.Add(t);
			foreach (Transform child in g.transform.children) Collect(child.go, includeInactive, list);
		}

		// Calls the method on every MonoBehaviour of this object that has it (with value when it takes one argument).
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour m && !m.destroyed) EngineLoop.Send(m, methodName, value);
		}

		/// <summary>
		/// The options argument is ignored in this stub; in Unity, RequireReceiver logs an error
		/// when no component on the object has the method.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options) { SendMessage(methodName, value); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
