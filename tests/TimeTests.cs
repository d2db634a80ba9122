/*
 * Tests the server clock and the timers that read it. ServerTimestampManager keeps the last server
 * timestamp, and its "now" runs on from that point with real time plus TimeOffsetSeconds.
 * Countdowns and StateTimer both take their time from it. The tests move TimeOffsetSeconds forward
 * to simulate time passing, and reset it to 0 in finally because it is static.
 */
using System;
using System.Collections.Generic;
using Core;
using Kitty.Managers;
using Kitty.Timing;
using UnityEngine;
using Xunit;

namespace Kitty.Tests
{
	public class TimeTests
	{
		const long T0 = 1577836800000L; // 2020-01-01, far from the device clock

		[Fact]
		public void ServerClockFollowsTheLastUpdate()
		{
			Game.Reset();
			int updates = 0;
			// The delegate is kept in a variable so that the same instance can be unsubscribed in
			// finally.
			Action counted = () => updates++;
			ServerTimestampManager.ServerTimeUpdated += counted;
			try
			{
				ServerTimestampManager.Update(T0);
				Assert.Equal(1, updates);
				Assert.Equal(T0, ServerTimestampManager.ServerTimestampMS);
				// The range allows up to one second of real time to pass while the test runs.
				Assert.InRange(ServerTimestampManager.NowTimestampMS - T0, 0L, 1000L);
				ServerTimestampManager.TimeOffsetSeconds = 30;
				// An offset of 30 s adds 30000 ms to "now".
				Assert.InRange(ServerTimestampManager.NowTimestampMS - T0, 30000L, 31000L);

				// Countdowns read the server clock: 40 s after T0 is 10 s away.
				TimeSpan left = TimeSpan.Zero;
				// The clock now reads T0 plus 30 s and the target is T0 plus 40 s, so the callback
				// should receive about 10 s.
				CountdownController.CreateCountdown("k", DateUtils.FromTimestampMS(T0 + 40000L), (key, remaining) => left = remaining, null);
				// One engine step lets the countdown run its callback.
				EngineLoop.Step();
				Assert.InRange(left.TotalSeconds, 9d, 10d);

				long now = ServerTimestampManager.NowTimestamp;
				// GetDuration takes a timestamp in seconds: 30 hours ago reads "1d 6h", and 40
				// minutes ago reads "1h".
				Assert.Equal("1d 6h", ServerTimestampManager.GetDuration(now - 30 * 3600));
				Assert.Equal("1h", ServerTimestampManager.GetDuration(now - 40 * 60));
			}
			finally
			{
				ServerTimestampManager.ServerTimeUpdated -= counted;
				ServerTimestampManager.TimeOffsetSeconds = 0;
			}
		}

		[Fact]
		public void StateTimerPersistsPausesAndCompletesOnce()
		{
			Game.Reset();
			ServerTimestampManager.Update(T0);
			try
			{
				Dictionary<string, object> state = new Dictionary<string, object>();
				// A new timer writes its interval to "i" in milliseconds and starts paused,
				// keeping "paused" and "p" in the state dictionary.
				StateTimer timer = new StateTimer("t", 10000L, state);
				int done = 0;
				timer.Complete += id => done += id == "t" ? 1 : 100;
				Assert.Equal(10000L, state["i"]);
				Assert.True((bool)state["paused"]);
				Assert.True(state.ContainsKey("p"));

				// Restarted 5 s after it was made: the paused span is not added to the run.
				ServerTimestampManager.TimeOffsetSeconds = 5;
				timer.Start(true);
				Assert.InRange(timer.TimeRemaining, 9500L, 10000L);
				// "s" holds the start time, which is T0 plus 5 s.
				Assert.InRange((long)state["s"], T0 + 5000L, T0 + 5500L);
				Assert.False(state.ContainsKey("paused") || state.ContainsKey("p"));

				// Paused at 8 s, resumed at 60 s: elapsed stays 3 s meanwhile.
				ServerTimestampManager.TimeOffsetSeconds = 8;
				// Pausing at 8 s fixes the elapsed time at 8 minus 5, which is 3 s.
				timer.Paused = true;
				ServerTimestampManager.TimeOffsetSeconds = 60;
				timer.Update();
				Assert.InRange(timer.TimeElapsed, 2900L, 3500L);
				timer.Paused = false;
				// On resuming, 10 s minus 3 s elapsed leaves about 7 s.
				Assert.InRange(timer.TimeRemaining, 6500L, 7100L);

				// At 70 s, elapsed is 3 s plus the 10 s since resuming at 60, which is more than
				// the 10 s interval.
				ServerTimestampManager.TimeOffsetSeconds = 70;
				Assert.Equal(0, done);
				// The second Update must not fire Complete again, so done stays at 1; an id other
				// than "t" would add 100.
				timer.Update();
				timer.Update();
				Assert.Equal(1, done);
				Assert.True((bool)state["completed"]);
				// A completed timer refuses to pause.
				timer.Paused = true;
				Assert.False(timer.Paused);

				// The old keys are in seconds.
				Assert.Equal(60000L, new StateTimer("old", new Dictionary<string, object> { { "intervalSeconds", 60L } }).Interval);
			}
			finally
			{
				ServerTimestampManager.TimeOffsetSeconds = 0;
			}
		}
	}
}
