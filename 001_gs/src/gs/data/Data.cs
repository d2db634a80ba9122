/*
 * Reads and writes nested data by walking paths with Find and Child, across generic dictionaries,
 * non-generic IDictionary and IList. Opt, Get, GetOSD and Has read values; Set and Del change
 * them. Read values go through TryConvert or Convert so callers can ask for a type other than the
 * one stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace gs.data {
	/// <summary>
	/// Reads and writes JSON-like trees (dictionaries and lists) by dotted path, e.g. "worlds.default";
	/// a segment on a list is an index. Values are converted to the asked type where they can be
	/// (JSON's long and double to int, numbers and strings to enums).
	/// </summary>
	public static class Data {
		/// <summary>
		/// Missing, null and unconvertible values all give def: with {"a": "x"},
		/// Opt&lt;int&gt;("a", 5) returns 5 because "x" fails to parse.
		/// </summary>
		public static T Opt<T>(this object obj, string path, T def = default(T)) {
			object value;
			T result;
			return Find(obj, path, out value) && TryConvert(value, out result) ? result : def;
		}

		/// <summary>
		/// Only a missing path throws KeyNotFoundException; null gives default(T), and a value that
		/// cannot be converted throws from Convert.
		/// </summary>
		public static T Get<T>(this object obj, string path) {
			object value;
			if (!Find(obj, path, out value)) {
				throw new KeyNotFoundException("No value at path '" + path + "'");
			}
			return value == null ? default(T) : (T)Convert(value, typeof(T));
		}

		/// <summary>Returns the value at the path, or stores def there and returns it.</summary>
		public static T GetOSD<T>(this object obj, string path, T def) {
			object value;
			T result;
			if (Find(obj, path, out value) && TryConvert(value, out result)) {
				return result;
			}
			Set(obj, path, def);
			return def;
		}

		public static bool Has(this object obj, string path) {
			object value;
			return Find(obj, path, out value);
		}

		/// <summary>
		/// Unlike Has, this is false for a null value, because TryConvert rejects null.
		/// </summary>
		public static bool Has<T>(this object obj, string path) {
			object value;
			T result;
			return Find(obj, path, out value) && TryConvert(value, out result);
		}

		/// <summary>Sets the value at the path, creating missing dictionaries on the way.</summary>
		public static void Set<T>(this object obj, string path, T value) {
			// A missing or null step becomes a new dictionary; a step on a list must be an
			// existing index and a step through a string or number throws, e.g. "a.b.c" on {"a":
			// "s"} throws ArgumentException.
			string[] keys = path.Split('.');
			object node = obj;
			for (int i = 0; i < keys.Length - 1; i++) {
				object child;
				if (!Child(node, keys[i], out child) || child == null) {
					child = new Dictionary<string, object>();
					Put(node, keys[i], child);
				}
				node = child;
			}
			Put(node, keys[keys.Length - 1], value);
		}

		public static void Del(this object obj, string path) {
			int dot = path.LastIndexOf('.');
			object node = obj;
			// With no dot, dot is -1 and the key is taken on obj itself; a missing parent means
			// there is nothing to delete.
			if (dot >= 0 && !Find(obj, path.Substring(0, dot), out node)) {
				return;
			}
			string key = path.Substring(dot + 1);
			if (node is IDictionary<string, object>) {
				((IDictionary<string, object>)node).Remove(key);
			} else if (node is IDictionary) {
				((IDictionary)node).Remove(key);
			} else if (node is IList) {
				int index;
				if (int.TryParse(key, out index) && index >= 0 && index < ((IList)node).Count) {
					((IList)node).RemoveAt(index);
				}
			}
		}

		/// <summary>Builds a dictionary from alternating keys and values.</summary>
		public static Dictionary<string, object> Obj(params object[] keyValues) {
			var obj = new Dictionary<string, object>();
			// Keys and values come in pairs; an odd last item is ignored, a non-string key throws
			// InvalidCastException, and a repeated key keeps its later value.
			for (int i = 0; i + 1 < keyValues.Length; i += 2) {
				obj[(string)keyValues[i]] = keyValues[i + 1];
			}
			return obj;
		}

		static bool Find(object obj, string path, out object value) {
			value = obj;
			// An empty path means obj itself, which counts as present only when it is not null.
			if (string.IsNullOrEmpty(path)) {
				return obj != null;
			}
			foreach (string key in path.Split('.')) {
				// Each step replaces value with the child, so on success value ends on the last
				// segment.
				if (!Child(value, key, out value)) {
					return false;
				}
			}
			return true;
		}

		static bool Child(object node, string key, out object value) {
			value = null;
			if (node is IDictionary<string, object>) {
				return ((IDictionary<string, object>)node).TryGetValue(key, out value);
			}
			if (node is IDictionary) {
				IDictionary dict = (IDictionary)node;
				if (!dict.Contains(key)) {
					return false;
				}
				value = dict[key];
				return true;
			}
			IList list = node as IList;
			int index;
			// A list step must parse as an int within 0..Count-1; anything else means not found.
			if (list == null || !int.TryParse(key, out index) || index < 0 || index >= list.Count) {
				return false;
			}
			value = list[index];
			return true;
		}

		static void Put(object node, string key, object value) {
			if (node is IDictionary<string, object>) {
				((IDictionary<string, object>)node)[key] = value;
			} else if (node is IDictionary) {
				((IDictionary)node)[key] = value;
			} else if (node is IList) {
				((IList)node)[int.Parse(key)] = value;
			} else {
				throw new ArgumentException("Cannot set '" + key + "' on " + (node == null ? "null" : node.GetType().Name));
			}
		}

		static bool TryConvert<T>(object value, out T result) {
			result = default(T);
			if (value == null) {
				return false;
			}
			// An exact type match skips conversion.
			if (value is T) {
				result = (T)value;
				return true;
			}
			try {
				result = (T)Convert(value, typeof(T));
				return true;
			} catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException || e is ArgumentException) {
				return false;
			}
		}

		static object Convert(object value, Type type) {
			if (type.IsInstanceOfType(value)) {
				return value;
			}
			// Nullable targets convert to their underlying type, e.g. int? as int.
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type.IsEnum) {
				// Strings are parsed case-insensitively; numbers go through ToInt64, so JSON longs
				// and doubles both work, and a number that matches no member still gives an enum
				// value.
				return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			// Example: long 5 becomes int 5 and double 1.5 becomes int 2; a long beyond int's
			// range throws OverflowException, which makes TryConvert return false.
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}
