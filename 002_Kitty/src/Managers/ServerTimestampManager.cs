using System;
using Core;
using Core.AsyncTasks;
using gs;
using gs.log;

namespace Kitty.Managers
{
	/// <summary>
	/// Utility class for access and update the server timestamp
	/// </summary>
	public static class ServerTimestampManager
	{
		#region Members
		/// <summary>
		/// Event that gets raised any time the server time is updated
		/// </summary>
		public static event Action ServerTimeUpdated = () =>
		{
		};

		private static readonly Logger logger = LoggerFactory.GetLogger (typeof(ServerTimestampManager).FullName);

		private static DateTime serverTime;

		private static DateTime localTime;

		private static bool syncOnForeground;
		#endregion

		#region Public
		/// <summary>
		/// Update the time record to most recent time from server
		/// <param name="serverTimestampMS">Server Timestamp in MS since unix epoch</param>
		/// </summary>
		public static void Update (long serverTimestampMS)
		{
			Update (DateUtils.FromTimestampMS (serverTimestampMS));
		}

		/// <summary>
		/// Update the time record to the server time
		/// <param name="serverNow">Current server time</param>
		/// </summary>
		public static void Update (DateTime serverNow)
		{
			Now = serverNow;

			// Re-registers the countdown clock on every update so countdowns read this corrected
			// time.
			CountdownController.Instance.SetNowCallback (GetNow);
		}

		/// <summary>
		/// Send a request to the server to provide the current time
		/// <remarks>If the request is successful, the time will be updated automatically</remarks>
		/// </summary>
		/// <param name="ignoreCache">Optional override to ignore the cached response and ask the server for the time</param>
		/// <returns>IAsyncTask task</returns>
		public static IAsyncTask UpdateFromServer (bool ignoreCache = false)
		{
			var task = new ServerTime.GetServerTimeTask (ignoreCache);
			// The caller must start the returned task; nothing here runs it.
			task.TaskCompleted += OnGetServerTimeTaskComplete;

			return task;
		}

		/// <summary>
		/// Given a timestamp, returns corresponding associated durations as string.
		/// Eg. 1d 6hr;
		/// </summary>
		/// <param name="timestamp"> UTC Timestamp in seconds </param>
		/// <returns> Duration in form of formated string </returns>
		public static string GetDuration (long timestamp)
		{
			// Only the Days and Hours components are used; minutes are dropped.
			var diff = ServerTimestampManager.Now - DateUtils.FromTimestamp (timestamp);
			var hours = diff.Hours;
			var days = diff.Days;

			// Durations under one hour show as "1h" so the string is never empty. Example: 25 h 40
			// min gives "1d 1h", 40 min gives "1h".
			if (hours == 0 && days == 0) {
				hours = 1;
			}

			var dayStr = days >= 1 ? days + "d " : string.Empty;
			// A whole-day difference with zero hours gives e.g. "2d " with a trailing space.
			var hourStr = hours >= 1 ? hours + "h" : string.Empty;
			return dayStr + hourStr;
		}
		#endregion


		#region Private

		private static void OnGetServerTimeTaskComplete (IAsyncTask task)
		{
			var getServerTimeTask = (ServerTime.GetServerTimeTask)task;
			// Unsubscribes so a reused task does not call back twice.
			getServerTimeTask.TaskCompleted -= OnGetServerTimeTaskComplete;
			var currentLocalTime = DateTime.UtcNow;
			// Offset is applied to the device clock at completion time, not at request time, so
			// request latency is not added.
			var currentServerTime = currentLocalTime + getServerTimeTask.OffsetFromDeviceTime;

			Update (currentServerTime);
		}

		/// <summary>
		/// Treats device UTC as server time; nothing calls it.
		/// </summary>
		private static void OnBypassServerTimeTaskComplete (IAsyncTask task)
		{
			Update (DateTime.UtcNow);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Get the current server time as a unix timestamp
		/// </summary>
		public static long ServerTimestamp {
			get {
				// Raw last-synced server time, not advanced by elapsed local time; use
				// NowTimestamp for the current time.
				return DateUtils.ToTimestamp (serverTime);
			}
		}

		/// <summary>
		/// Get the current server time as a unix timestamp in ms
		/// </summary>
		public static long ServerTimestampMS {
			get {
				return DateUtils.ToTimestampMS (serverTime);
			}
		}

		/// <summary>
		/// Gets the calculated current server time in UTC time.
		/// </summary>
		/// <value>The calculated current server time.</value>
		public static DateTime Now {
			get {
				// Server time advances by local elapsed time since the last sync, plus the debug
				// offset. Example: synced at 12:00:00, 90 s pass locally, offset 30 gives
				// 12:02:00.
				return serverTime.Add (DateTime.UtcNow.Subtract (localTime)).AddSeconds (TimeOffsetSeconds);
			}
			set {
				// Both fields are set together so elapsed time is measured from this sync point.
				serverTime = value;
				localTime = DateTime.UtcNow;
				logger.Info ("Updating time; server: {0}, local: {1}", serverTime, localTime);
				// Raised on every set, including updates from foreground resyncs.
				ServerTimeUpdated ();
			}
		}

		/// <summary>
		/// Gets the calculated current server time in the local timezone
		/// </summary>
		/// <value>The calculated current server time as a <see cref="DateTime"></see>
		public static DateTime NowLocal {
			get {
				// Assumes Now is UTC, which holds because the Now getter builds on values synced
				// from UTC sources.
				return Now.ToLocalTime ();
			}
		}

		public static DateTime GetNow ()
		{
			return Now;
		}

		/// <summary>
		/// Gets the local server time as unix timestamp in seconds
		/// </summary>
		public static long NowTimestamp {
			get {
				return DateUtils.ToTimestamp (Now);
			}
		}

		public static long NowTimestampMS {
			get {
				return DateUtils.ToTimestampMS (Now);
			}
		}

		public static long NowLocalTimestamp {
			get {
				return DateUtils.ToTimestamp (NowLocal);
			}
		}

		public static long NowLocalTimestampMS {
			get {
				return DateUtils.ToTimestampMS (NowLocal);
			}
		}

		/// <summary>
		/// Gets or sets the developer override for the number of seconds to offset the server time in debug builds
		/// </summary>
		public static int TimeOffsetSeconds { get; set; }

		public static bool SyncOnForeground {
			get {
				return syncOnForeground;
			}
			set {
				// Guarding on change keeps the resume handler from being subscribed twice or
				// removed when absent.
				if (value != syncOnForeground) {
					syncOnForeground = value;

					if (value) {
						MonoBehaviourProxy.Instance.ApplicationResumeEvent += OnForegroundSync;
					} else {
						MonoBehaviourProxy.Instance.ApplicationResumeEvent -= OnForegroundSync;
					}
				}
			}
		}

		private static void OnForegroundSync ()
		{
			// Ignores the cache because time may have passed while the app was suspended.
			UpdateFromServer (true).StartTask ();
		}
		#endregion
	}
}
