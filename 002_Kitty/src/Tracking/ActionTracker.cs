using System.Collections.Generic;
using gs.data;
using Kitty.Managers;

namespace Kitty.Tracking
{
	/// <summary>
	/// Counts of player actions, kept in the player state under "tracking", keyed by the whole path
	/// (dots included), e.g. "cat.ul.tabby".
	/// </summary>
	public static class ActionTracker
	{
		private const string TRACKING_KEY = "tracking";

		public static string ConstructPath(params string[] segments)
		{
			return string.Join(".", segments);
		}

		public static bool HasTracking(string path)
		{
			return Counts.ContainsKey(path);
		}

		public static long GetTrackCount(string path)
		{
			object count;
			return Counts.TryGetValue(path, out count) ? Data.Opt(count, null, 0L) : 0L;
		}

		public static void Track(string path)
		{
			Track(path, 1L, true);
		}

		/// <summary>
		/// Adds amount to the count at path; the count is created even when amount is 0. The quest checks run again,
		/// as a count may meet a target.
		/// </summary>
		public static void Track(string path, long amount, bool persist)
		{
			Counts[path] = GetTrackCount(path) + amount;
			KittyQuestManager.RunChecks();
		}

		private static IDictionary<string, object> Counts
		{
			get { return Data.GetOSD<IDictionary<string, object>>(KittyDataManager.State, TRACKING_KEY, new Dictionary<string, object>()); }
		}
	}
}
