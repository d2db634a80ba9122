/*
 * Orders log severities upward from Debug at zero, with Max placed after Error.
 */
namespace gs.log
{
	public enum LogLevel {
		Debug = 0,
		Info,
		Warn,
		Error,
		Max
	}
}
