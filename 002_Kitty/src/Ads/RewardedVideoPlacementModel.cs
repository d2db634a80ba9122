/*
 * Keeps the times a rewarded-video placement was watched in its state dictionary under a short
 * key, with the serialized list converting between DateTime and timestamps. It counts watches
 * inside a time window and records new watches, dropping entries older than the window. Every
 * change writes the list back, or deletes the key when the list is empty, and then raises the
 * model-changed event.
 */
using Core;
using gs;
using gs.data;
using Kitty.DataModel;
using Kitty.Managers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kitty.Ads
{
  public class RewardedVideoPlacementModel : BaseModel, IDisposable
  {
    private const string WATCH_TIMESTAMPS_PATH = "wts";

    private SerializedList<DateTime> watchTimes;

    public IList<DateTime> WatchTimes { get { return watchTimes; } }

    public RewardedVideoPlacementModel(IDictionary<string, object> state)
    {
      stateData = state;
      watchTimes = new SerializedList<DateTime>(
        Data.Opt<IList<object>>(state, WATCH_TIMESTAMPS_PATH),
        (object x) => DateUtils.FromTimestamp(Convert.ToInt64(x)),
        (DateTime x) => DateUtils.ToTimestamp(x));
      watchTimes.ModelChanged += OnWatchTimestampsChanged;
    }

    public void Dispose()
    {
      stateData = null;
    }

    /// <summary>
    /// Counts entries from now minus window up to now, inclusive at both ends. For example, a 1h
    /// window at 12:00 counts 11:00 through 12:00, and future-dated entries are excluded. A default
    /// now means server time.
    /// </summary>
    public int GetWatchCount(TimeSpan window, DateTime now = default(DateTime))
    {
      if (!watchTimes.Any()) { return 0; }

      if (now == default(DateTime)) { now = ServerTimestampManager.Now; }
      var earliest = now - window;
      return watchTimes.Count(x => x >= earliest && x <= now);
    }

    public void MarkWatched(DateTime time, TimeSpan pruneWindow, DateTime now = default(DateTime))
    {
      if (now == default(DateTime)) { now = ServerTimestampManager.Now; }
      var earliest = now - pruneWindow;

      // The handler is detached during the add and prune steps, so the state is written and the
      // change dispatched once at the end, not once per edit.
      watchTimes.ModelChanged -= OnWatchTimestampsChanged;
      watchTimes.Add(now);
      // Walks backwards so that RemoveAt does not shift entries that are still to be checked.
      for (int i = watchTimes.Count - 1; i >= 0; i--)
      {
        if (watchTimes[i] < earliest) { watchTimes.RemoveAt(i); }
      }
      watchTimes.ModelChanged += OnWatchTimestampsChanged;
      OnWatchTimestampsChanged(watchTimes, EventArgs.Empty);
    }

    private void OnWatchTimestampsChanged(object sender, EventArgs e)
    {
      if (watchTimes.Count > 0) { Data.Set(State, WATCH_TIMESTAMPS_PATH, watchTimes.State); }
      else { Data.Del(State, WATCH_TIMESTAMPS_PATH); }
      DispatchModelChanged();
    }
  }
}
