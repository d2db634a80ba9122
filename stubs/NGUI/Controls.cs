// Stand-in for NGUI: buttons, toggles, bars, grids, scroll views, the UI camera and the NGUI helpers.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	Callback callback;
	// The serialized form a prefab wires: a method of a component, by name.
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;

	public EventDelegate() { }
	public EventDelegate(Callback callback) { this.callback = callback; }

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; } }
	public string methodName { get { return mMethodName; } set { mMethodName = value; } }

	public void Execute()
	{
		if (callback != null) callback();
		else if (mTarget != null && mTarget.gameObject.activeInHierarchy)
			mTarget.GetType().GetMethod(mMethodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(mTarget, null);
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
	public List<EventDelegate> onClick = new List<EventDelegate>();

	bool interactable = true;
	public bool isEnabled { get { return enabled && interactable; } set { interactable = value; } }

	// NGUI click message: runs the delegates when the button is enabled.
	void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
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

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 totalDelta;
		public GameObject pressed;
		public GameObject current;
	}

	static List<UICamera> list = new List<UICamera>();

	public static Camera currentCamera;
	public static GameObject selectedObject;
	public static MouseOrTouch currentTouch = new MouseOrTouch();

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
	void OnDestroy() { list.Remove(this); }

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
