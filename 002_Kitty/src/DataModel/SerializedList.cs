/*
 * Wraps a list of decoded values so edits go through IList<T> and every mutating call raises
 * ModelChanged, while State re-encodes the whole list on each read. The list owns its own copy:
 * the source is read once in the constructor and never written back, so callers keep changes by
 * storing State.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Kitty.DataModel
{
	/// <summary>
	/// A typed list read from a state list through decode; State gives it back through encode.
	/// Each change raises ModelChanged.
	/// </summary>
	public class SerializedList<T> : IList<T>, IModelChangeable
	{
		private readonly List<T> items;

		/// <summary>
		/// Kept for State; decode is only needed once, in the constructor, so it is not stored.
		/// </summary>
		private readonly Func<T, object> encode;

		/// <summary>
		/// The empty handler lets Changed raise the event without a null check.
		/// </summary>
		public event EventHandler ModelChanged = delegate { };

		public SerializedList(IList<object> source, Func<object, T> decode, Func<T, object> encode)
		{
			this.encode = encode;
			// A null source yields an empty list rather than an error.
			items = source == null ? new List<T>() : source.Select(decode).ToList();
		}

		public List<object> State
		{
			// Builds a new list on every get, so the result is a snapshot: editing it does not
			// touch items.
			get { return items.Select(encode).ToList(); }
		}

		public T this[int index]
		{
			get { return items[index]; }
			// Raises the event even when the new value equals the old one.
			set { items[index] = value; Changed(); }
		}

		public int Count
		{
			get { return items.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public void Add(T item)
		{
			items.Add(item);
			Changed();
		}

		public void Insert(int index, T item)
		{
			items.Insert(index, item);
			Changed();
		}

		public bool Remove(T item)
		{
			bool removed = items.Remove(item);
			// Only a real removal counts as a change; removing an absent item raises nothing.
			if (removed)
			{
				Changed();
			}
			return removed;
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
			Changed();
		}

		public void Clear()
		{
			items.Clear();
			// Raised even when the list was already empty.
			Changed();
		}

		public bool Contains(T item)
		{
			return items.Contains(item);
		}

		public int IndexOf(T item)
		{
			return items.IndexOf(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			items.CopyTo(array, arrayIndex);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}

		private void Changed()
		{
			ModelChanged(this, EventArgs.Empty);
		}
	}
}
