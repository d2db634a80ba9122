/*
 * Writes log lines to standard output for a named logger. Every level is enabled, and each Debug,
 * Info, Warn or Error overload hands its level, the logger's name and the text to the shared
 * static Write.
 */
using System;

namespace gs.log {
	/// <summary>
	/// Prints "[LEVEL] name: message" to the console.
	/// </summary>
	internal class ConsoleLogger : Logger {
		public string Name { get; private set; }
		public bool IsDebugEnabled { get { return true; } }

		public ConsoleLogger(string name) {
			Name = name;
		}

		public bool IsLevelEnabled(LogLevel level) {
			return true;
		}

		public void Debug(string message) { Write(LogLevel.Debug, Name, message, null); }
		public void Debug(string fmt, params object[] args) { Write(LogLevel.Debug, Name, fmt, args); }
		public void Info(string message) { Write(LogLevel.Info, Name, message, null); }
		public void Info(string fmt, params object[] args) { Write(LogLevel.Info, Name, fmt, args); }
		public void Warn(string message) { Write(LogLevel.Warn, Name, message, null); }
		public void Warn(string fmt, params object[] args) { Write(LogLevel.Warn, Name, fmt, args); }
		public void Error(string message) { Write(LogLevel.Error, Name, message, null); }
		public void Error(string fmt, params object[] args) { Write(LogLevel.Error, Name, fmt, args); }

		internal static void Write(LogLevel level, string name, string fmt, object[] args) {
			string msg = fmt;
			// Plain-message overloads pass null args, so braces in such text are printed as they
			// are. Only a non-empty args array triggers formatting: Info("x={0}", 5) prints
			// "[INFO] name: x=5".
			if (args != null && args.Length > 0) {
				try {
					msg = string.Format(fmt, args);
				} catch (FormatException) {
					// A bad format string, such as "{1}" with one arg, does not throw. The raw
					// text is kept and the args are appended in brackets.
					msg = fmt + " [" + string.Join(", ", args) + "]";
				}
			}
			Console.Out.WriteLine("[" + level.ToString().ToUpperInvariant() + "] " + name + ": " + msg);
		}
	}
}
