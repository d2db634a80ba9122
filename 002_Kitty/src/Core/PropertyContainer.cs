using System.Collections.Generic;

namespace Core
{
	/// <summary>
	/// Named values handed between states, UI and popups.
	/// </summary>
	public class PropertyContainer : Dictionary<string, object>
	{
		public class Property
		{
			public Property(string name, object value)
			{
				Name = name;
				Value = value;
			}

			public string Name { get; private set; }
			public object Value { get; private set; }
		}

		public PropertyContainer()
		{
		}

		/// <summary>
		/// Alternating keys and values: ("key1", value1, "key2", value2, ...).
		/// </summary>
		public PropertyContainer(params object[] keyValues)
		{
			for (int i = 0; i + 1 < keyValues.Length; i += 2)
			{
				this[(string)keyValues[i]] = keyValues[i + 1];
			}
		}

		public void Add(Property property)
		{
			this[property.Name] = property.Value;
		}

		/// <summary>
		/// Default when the key is absent or holds another type.
		/// </summary>
		public T Get<T>(string key)
		{
			object value;
			return TryGetValue(key, out value) && value is T ? (T)value : default(T);
		}
	}
}
