/*
 * Keeps named string properties in one lazily created instance and announces each set through a
 * static event.
 */
using System;
using System.Collections.Generic;

namespace Kitty.DebugConsole
{
	/// <summary>
	/// Debug properties by name; PropertyUpdated is raised when one is set.
	/// </summary>
	public class DebugConsole
	{
		private static DebugConsole instance;

		private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

		/// <summary>
		/// Static and preset to an empty handler, so listeners need no instance and raising it
		/// needs no null check.
		/// </summary>
		public static event Action<string, string> PropertyUpdated = delegate { };

		public static DebugConsole Instance
		{
			get { return instance ?? (instance = new DebugConsole()); }
		}

		public void SetProperty(string name, string value)
		{
			properties[name] = value;
			PropertyUpdated(name, value);
		}

		public bool GetConsoleBool(string name, bool defaultValue)
		{
			string value;
			bool result;
			// A missing name, or a value bool.TryParse rejects such as "yes", gives defaultValue.
			return properties.TryGetValue(name, out value) && bool.TryParse(value, out result) ? result : defaultValue;
		}
	}
}
