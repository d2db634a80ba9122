using System;

namespace Core
{
	/// <summary>
	/// Unix timestamps (seconds or milliseconds since 1970-01-01 UTC). A DateTime is read as UTC
	/// whatever its Kind.
	/// </summary>
	public static class DateUtils
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static DateTime FromTimestamp(long seconds)
		{
			return Epoch.AddSeconds(seconds);
		}

		public static DateTime FromTimestampMS(long milliseconds)
		{
			return Epoch.AddMilliseconds(milliseconds);
		}

		public static long ToTimestamp(DateTime date)
		{
			return (long)(date - Epoch).TotalSeconds;
		}

		public static long ToTimestampMS(DateTime date)
		{
			return (long)(date - Epoch).TotalMilliseconds;
		}
	}
}
