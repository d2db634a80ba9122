using System;
using System.Globalization;

namespace Core
{
	/// <summary>
	/// Config durations written "d.hh:mm:ss" or "hh:mm:ss" (TimeSpan.Parse, invariant culture);
	/// null or empty is zero.
	/// </summary>
	public static class TimeUtils
	{
		public static TimeSpan FormattedTimeToTimeSpan(string formattedTime)
		{
			return string.IsNullOrEmpty(formattedTime) ? TimeSpan.Zero : TimeSpan.Parse(formattedTime, CultureInfo.InvariantCulture);
		}

		public static int FormattedTimeToSeconds(string formattedTime)
		{
			return (int)FormattedTimeToTimeSpan(formattedTime).TotalSeconds;
		}
	}
}
