using System.Collections.Generic;
using gs.data;
using Kitty.Timing;

namespace Kitty.Managers
{
	/// <summary>
	/// The timers of the world being shown; the local player's live in state "timers".
	/// </summary>
	public static class WorldTimerManager
	{
		private static StateTimerProvider localStateProvider;

		public static ITimerProvider Provider { get; set; }

		public static ITimerProvider LocalStateProvider
		{
			get
			{
				IDictionary<string, object> timers = Data.GetOSD<IDictionary<string, object>>(KittyDataManager.State, "timers", new Dictionary<string, object>());
				if (localStateProvider == null || localStateProvider.Timers != timers)
				{
					localStateProvider = new StateTimerProvider(timers);
				}
				return localStateProvider;
			}
		}
	}
}
