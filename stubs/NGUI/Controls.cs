// Stand-in for NGUI: buttons, toggles, bars, grids, scroll views, the UI camera and the NGUI helpers.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// A wired argument: the field or property of that name on obj (obj itself when no field is named).
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;

		public object value
		{
			get
			{
				if (obj == null || string.IsNullOrEmpty(@field)) return obj;
				System.Reflection.PropertyInfo p = obj.GetType().GetProperty(@field);
				return p != null ? p.GetValue(obj, null) : obj.GetType().GetField(@field).GetValue(obj);
			}
		}
	}

	Callback callback;
	// The serialized form a prefab wires: a method of a component, by name, with its arguments.
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters = new Parameter[0];

	public EventDelegate() { }
	public EventDelegate(Callback callback) { this.callback = callback; }

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; } }
	public string methodName { get { return mMethodName; } set { mMethodName = value; } }

	public void Execute()
	{
		if (callback != null) callback();
		else if (mTarget != null && mTarget.gameObject.activeInHierarchy)
			Array.Find(mTarget.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic),
				m => m.Name == mMethodName && m.GetParameters().Length == mParameters.Length).Invoke(mTarget, Array.ConvertAll(mParameters, p => p.value));
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		return Add(list, callback);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	// Runs over a copy, so a callback may change the list.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray()) del.Execute();
	}
}

public class UIButton : MonoBehaviour
{
	// The button whose delegates are running (NGUI's UIButton.current).
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	bool interactable = true;
	public bool isEnabled { get { return enabled && interactable; } set { interactable = value; } }

	// NGUI click message: runs the delegates when the button is enabled (current is the button meanwhile).
	void OnClick()
	{
		current = this;
		if (isEnabled) EventDelegate.Execute(onClick);
		current = null;
	}
}

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	// Toggles of one group (not 0) are radio buttons: one turned on turns the others off, the one on stays on.
	public int group;

	bool state;

	// A new value runs the change list.
	public bool value
	{
		get { return state; }
		set
		{
			if (state == value || (!value && group != 0)) return;
			if (value && group != 0) foreach (UIToggle t in FindObjectsOfType<UIToggle>()) if (t != this && t.group == group && t.state) { t.state = false; EventDelegate.Execute(t.onChange); }
			state = value;
			EventDelegate.Execute(onChange);
		}
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}
}

public class UIProgressBar : MonoBehaviour
{
	float progress;
	public float value { get { return progress; } set { progress = Mathf.Clamp01(value); } }
}

public class UIScrollView : MonoBehaviour
{
	// Scrolling is not simulated: the content stays where the layout put it.
	public void ResetPosition() { }
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public Comparison<Transform> onCustomSort;

	// Active children in sibling order (or sorted by onCustomSort), laid out from the grid origin
	// along rows (Horizontal) or columns (Vertical), maxPerLine per line (0 = one line).
	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf) list.Add(child);
		}
		if (onCustomSort != null) list.Sort(onCustomSort);
		for (int i = 0; i < list.Count; i++)
		{
			int line = maxPerLine > 0 ? i / maxPerLine : 0, pos = maxPerLine > 0 ? i % maxPerLine : i;
			int col = arrangement == Arrangement.Horizontal ? pos : line, row = arrangement == Arrangement.Horizontal ? line : pos;
			float z = list[i].localPosition.z;
			list[i].localPosition = new Vector3(col * cellWidth, -row * cellHeight, z);
		}
	}
}

// NGUI's event system for the pointer (mouse button 0 or the one touch). Each frame the first UICamera finds the
// object under the pointer (hoveredObject) and sends NGUI's messages: OnSelect and OnPress(true) on the press,
// OnDragStart to the pressed object once the pointer moved past the drag threshold, then OnDrag(delta) to
// currentTouch.pressed (read again each time: a handler may hand the touch to another object), and on release
// OnDragEnd, OnDrop (to the object under the pointer), OnPress(false) and, when it was no drag, OnClick.
// Which objects take input: NGUI hits the objects that carry an enabled collider, put on the objects whose scripts
// handle its messages (a prefab's object gets one with such a script). Its hit area is the screen rect of the visible
// widgets on it and below it (as NGUI sizes a widget's collider); the top one by depth wins (its panel's depth first,
// then the widget's own depth, else the lowest of the widgets below it, as NGUI's raycast depth), equal depths go to
// the one made last (drawn last).
public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject pressed;
		public GameObject current;
		public bool dragStarted;
	}

	static readonly string[] messages = { "OnPress", "OnClick", "OnDragStart", "OnDrag", "OnDragEnd", "OnDrop", "OnSelect" };
	static readonly Dictionary<Type, bool> handles = new Dictionary<Type, bool>();
	static List<UICamera> list = new List<UICamera>();

	public static float mouseDragThreshold = 4f;
	public static Camera currentCamera;
	public static GameObject selectedObject;
	public static GameObject hoveredObject;
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	// A touch (or the pointer, when none is down) that is on a widget: the world leaves it alone.
	public static bool isOverUI { get { return touching ? currentTouch.pressed != null : hoveredObject != null; } }

	static bool touching;

	// The camera of the first live UICamera component.
	public static Camera mainCamera
	{
		get
		{
			list.RemoveAll(c => c == null);
			return list.Count > 0 ? list[0].GetComponent<Camera>() : null;
		}
	}

	void Awake() { list.Add(this); }

	void OnDestroy()
	{
		list.Remove(this);
		if (list.Count == 0) { touching = false; hoveredObject = selectedObject = null; currentTouch = new MouseOrTouch(); }
	}

	void Update()
	{
		list.RemoveAll(c => c == null);
		if (list[0] != this) return;
		bool down = Input.GetMouseButton(0), began = Input.GetMouseButtonDown(0), ended = Input.GetMouseButtonUp(0);
		if (!down && !ended && !touching) return;
		Vector2 pos = Input.mousePosition;
		currentCamera = GetComponent<Camera>();
		hoveredObject = Raycast(currentCamera, pos);
		if (began)
		{
			touching = true;
			currentTouch = new MouseOrTouch { pos = pos, pressed = hoveredObject, current = hoveredObject };
			if (selectedObject != hoveredObject)
			{
				Notify(selectedObject, "OnSelect", false);
				selectedObject = hoveredObject;
				Notify(selectedObject, "OnSelect", true);
			}
			Notify(currentTouch.pressed, "OnPress", true);
			return;
		}
		if (!touching) return;
		MouseOrTouch touch = currentTouch;
		touch.delta = pos - touch.pos;
		touch.pos = pos;
		touch.current = hoveredObject;
		touch.totalDelta += touch.delta;
		if (touch.pressed != null && !touch.dragStarted && touch.totalDelta.magnitude > mouseDragThreshold)
		{
			touch.dragStarted = true;
			touch.delta = touch.totalDelta;
			Notify(touch.pressed, "OnDragStart", null);
		}
		if (touch.dragStarted && touch.delta != Vector2.zero) Notify(touch.pressed, "OnDrag", touch.delta);
		if (!ended && down) return;
		touching = false;
		if (touch.dragStarted)
		{
			Notify(touch.pressed, "OnDragEnd", null);
			Notify(hoveredObject, "OnDrop", touch.pressed);
		}
		Notify(touch.pressed, "OnPress", false);
		if (!touch.dragStarted && touch.pressed != null && touch.pressed == hoveredObject) Notify(touch.pressed, "OnClick", null);
	}

	// The object that takes input under the screen point, or null.
	static GameObject Raycast(Camera cam, Vector2 screen)
	{
		GameObject best = null;
		int bestDepth = int.MinValue;
		HashSet<GameObject> seen = new HashSet<GameObject>();
		foreach (MonoBehaviour m in EngineLoop.Live())
		{
			GameObject g = m.gameObject;
			if (!TakesInput(m) || !seen.Add(g)) continue;
			Collider col = g.Own(typeof(Collider)) as Collider;
			if (col == null || !col.enabled) continue;
			UIWidget own = g.Own(typeof(UIWidget)) as UIWidget;
			if (own != null && !own.isVisible) continue;
			int depth = int.MaxValue;
			bool hit = false;
			foreach (UIWidget w in g.GetComponentsInChildren<UIWidget>())
			{
				if (!w.isVisible) continue;
				depth = Math.Min(depth, w.depth);
				if (!hit) hit = Contains(cam, w.worldCorners, screen);
			}
			if (own != null) depth = own.depth;
			UIPanel panel = g.GetComponentInParent<UIPanel>();
			depth += panel != null ? panel.depth * 1000 : 0;
			if (hit && depth >= bestDepth) { best = g; bestDepth = depth; }
		}
		return best;
	}

	static bool Contains(Camera cam, Vector3[] corners, Vector2 screen)
	{
		Vector3 a = cam.WorldToScreenPoint(corners[0]), b = cam.WorldToScreenPoint(corners[2]);
		return screen.x >= Math.Min(a.x, b.x) && screen.x <= Math.Max(a.x, b.x) && screen.y >= Math.Min(a.y, b.y) && screen.y <= Math.Max(a.y, b.y);
	}

	internal static bool TakesInput(MonoBehaviour m)
	{
		Type t = m.GetType();
		if (!handles.TryGetValue(t, out bool found))
		{
			foreach (string name in messages) found |= EngineLoop.FindMethod(t, name) != null;
			handles[t] = found;
		}
		return found;
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}

public static class NGUIMath
{
	// Bounds of the world corners of every widget under (and on) trans.
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
		bool any = false;
		Vector3 min = trans.position, max = trans.position;
		foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>())
		{
			foreach (Vector3 c in w.worldCorners)
			{
				if (!any) { min = c; max = c; any = true; continue; }
				min = new Vector3(Math.Min(min.x, c.x), Math.Min(min.y, c.y), Math.Min(min.z, c.z));
				max = new Vector3(Math.Max(max.x, c.x), Math.Max(max.y, c.y), Math.Max(max.z, c.z));
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}

	// Projects a world point seen by worldCam onto the UI plane of uiCam, in the space of relativeTo's parent.
	public static Vector3 WorldToLocalPoint(Vector3 worldPos, Camera worldCam, Camera uiCam, Transform relativeTo)
	{
		worldPos = uiCam.ScreenToWorldPoint(worldCam.WorldToScreenPoint(worldPos));
		if (relativeTo == null || relativeTo.parent == null) return worldPos;
		return relativeTo.parent.InverseTransformPoint(worldPos);
	}
}

public static class NGUITools
{
	// Screen corners in world space halfway between the clip planes: bottom-left, top-left, top-right, bottom-right.
	public static Vector3[] GetWorldCorners(this Camera cam)
	{
		float w = Screen.width, h = Screen.height, d = (cam.nearClipPlane + cam.farClipPlane) * 0.5f;
		return new Vector3[] {
			cam.ScreenToWorldPoint(new Vector3(0f, 0f, d)), cam.ScreenToWorldPoint(new Vector3(0f, h, d)),
			cam.ScreenToWorldPoint(new Vector3(w, h, d)), cam.ScreenToWorldPoint(new Vector3(w, 0f, d)) };
	}
}
