/*
 * Declares a per-name level check and a formatted log call.
 */
using System;

namespace gs.log
{
	public interface LogManager {
		Boolean IsLogEnabled(String name, LogLevel level);
		void Log(LogLevel level, String name, String format, Object[] args);
	}
}
