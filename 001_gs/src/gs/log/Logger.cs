/*
 * Declares a named logger with one pair of methods for each severity. Each pair takes either a
 * plain message or a format string with arguments.
 */
using System;

namespace gs.log
{
	public interface Logger {
		String Name { get; }
		Boolean IsDebugEnabled { get; }
		Boolean IsLevelEnabled(LogLevel level);
		void Debug(String message);
		void Debug(String fmt, params Object[] args);
		void Info(String message);
		void Info(String fmt, params Object[] args);
		void Warn(String message);
		void Warn(String fmt, params Object[] args);
		void Error(String message);
		void Error(String fmt, params Object[] args);
	}
}
