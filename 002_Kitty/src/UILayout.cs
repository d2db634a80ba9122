using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out its active children in a row or column: border before the first, padding between
/// each, widget sizes along the axis, and the whole run aligned to layoutMode's side (or centre).
/// </summary>
public class UILayout : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Custom
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public UIWidget.Pivot layoutMode = UIWidget.Pivot.Center;
	public Vector2 border;
	public float padding;
	public Sorting sorting = Sorting.None;
	public Comparison<Transform> onCustomSort;

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				children.Add(child);
			}
		}

		if (sorting == Sorting.Alphabetic)
		{
			children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		}
		else if (sorting == Sorting.Custom && onCustomSort != null)
		{
			children.Sort(onCustomSort);
		}

		bool horizontal = arrangement == Arrangement.Horizontal;
		float[] sizes = new float[children.Count];
		float total = (horizontal ? border.x : border.y) * 2f + padding * Math.Max(children.Count - 1, 0);
		for (int i = 0; i < children.Count; ++i)
		{
			UIWidget widget = children[i].GetComponent<UIWidget>();
			sizes[i] = widget == null ? 0f : (horizontal ? widget.width : widget.height);
			total += sizes[i];
		}

		// Fraction of the run that lies before the origin: 0 at the left/top side, 1 at the right/bottom.
		string pivot = layoutMode.ToString();
		float before = horizontal
			? (pivot.EndsWith("Left") ? 0f : pivot.EndsWith("Right") ? 1f : 0.5f)
			: (pivot.StartsWith("Top") ? 0f : pivot.StartsWith("Bottom") ? 1f : 0.5f);
		float pos = -before * total + (horizontal ? border.x : border.y);
		for (int i = 0; i < children.Count; ++i)
		{
			Vector3 p = children[i].localPosition;
			float centre = pos + sizes[i] * 0.5f;
			if (horizontal)
			{
				p.x = centre;
			}
			else
			{
				p.y = -centre;
			}
			children[i].localPosition = p;
			pos += sizes[i] + padding;
		}
	}
}
