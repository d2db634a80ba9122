using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using AM = Core.AssetManager.AssetManager;

namespace Core
{
	public static class ObjectUtils
	{
		/// <summary>
		/// Index of the first equal item, or -1 (also for a null list).
		/// </summary>
		public static int IndexOf<T>(IList<T> list, T item)
		{
			if (list == null)
			{
				return -1;
			}
			for (int i = 0; i < list.Count; i++)
			{
				if (EqualityComparer<T>.Default.Equals(list[i], item))
				{
					return i;
				}
			}
			return -1;
		}
	}

	public static class GameObjectUtils
	{
		/// <summary>
		/// A copy of the object that keeps the original's name.
		/// </summary>
		public static GameObject Instantiate(GameObject original)
		{
			GameObject copy = UnityEngine.Object.Instantiate(original);
			copy.name = original.name;
			return copy;
		}

		/// <summary>
		/// The component on the child at the path ("a/b"), or null.
		/// </summary>
		public static T FindChildComponent<T>(this Transform transform, string path) where T : Component
		{
			Transform child = transform.Find(path);
			return child != null ? child.GetComponent<T>() : null;
		}

		public static void ResetTransform(GameObject gameObject)
		{
			Transform transform = gameObject.transform;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}
	}

	public static class ListUtils
	{
		public static bool AddUnique<T>(List<T> list, T item)
		{
			if (list.Contains(item))
			{
				return false;
			}
			list.Add(item);
			return true;
		}
	}

	public static class MathUtils
	{
		/// <summary>
		/// Row-major index of (x, y) in a grid of the given width.
		/// </summary>
		public static int IndexFromCoords(int x, int y, int width)
		{
			return y * width + x;
		}
	}

	public static class TransformUtils
	{
		/// <summary>
		/// The nearest transform that is a or b or an ancestor of both; null if none.
		/// </summary>
		public static Transform FindCommonAncestor(Transform a, Transform b)
		{
			HashSet<Transform> ancestorsOfA = new HashSet<Transform>();
			for (Transform t = a; t != null; t = t.parent)
			{
				ancestorsOfA.Add(t);
			}
			for (Transform t = b; t != null; t = t.parent)
			{
				if (ancestorsOfA.Contains(t))
				{
					return t;
				}
			}
			return null;
		}
	}

	public static class ColorUtils
	{
		/// <summary>
		/// "RRGGBB" or "RRGGBBAA", with or without a leading '#'.
		/// </summary>
		public static Color HexToColor(string hex)
		{
			hex = hex.TrimStart('#');
			float r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255f;
			float g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255f;
			float b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255f;
			float a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) / 255f : 1f;
			return new Color(r, g, b, a);
		}
	}

	public static class RichTextUtils
	{
		/// <summary>
		/// "hh:mm:ss", hours counting whole days; a negative span shows as zero.
		/// </summary>
		public static string TimerString(TimeSpan time)
		{
			if (time < TimeSpan.Zero)
			{
				time = TimeSpan.Zero;
			}
			return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
		}

		/// <summary>
		/// The amount followed by the currency's sprite tag, e.g. "25 <sprite name="premium">".
		/// </summary>
		public static string GetItNowValueIcon(string currency, long value)
		{
			return string.Format("{0} <sprite name=\"{1}\">", value, currency);
		}
	}

	public static class AssetBundleUtils
	{
		/// <summary>
		/// Starts downloading every manifest bundle the loader has not cached yet.
		/// </summary>
		public static void PreloadRequiredAssetBundles()
		{
			AM.Instance.PreloadBundles();
		}
	}
}
