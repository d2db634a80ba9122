using System;
using gs.configuration;
using gs.oob;
using gs.persist;

namespace gs.log {
	/// <summary>
	/// Prints every message to the console, as the loggers do.
	/// </summary>
	public class DefaultLogManager : LogManager {
		public DefaultLogManager(gs.debug.Debug debug, Configuration configuration, Persistence persistence, OOBManager oob) {
		}

		public virtual bool IsLogEnabled(string name, LogLevel level) {
			return true;
		}

		public virtual void Log(LogLevel level, string name, string format, params object[] args) {
			ConsoleLogger.Write(level, name, format, args);
		}
	}
}
