using System;
using Core.AsyncTasks;

namespace Kitty.Ads
{
	/// <summary>
	/// Shows one rewarded video through the SDK: AdStarted when it opens, complete once watched,
	/// an error when the SDK has no video to show.
	/// </summary>
	public class WatchRewardedVideoTask : AsyncTask, IVideoAdTask
	{
		public event EventHandler AdStarted = delegate { };

		public AdReward Reward { get; private set; }

		public bool FastForwarded { get { return false; } }

		public string TrackingItemId { get; private set; }

		public string PlacementId { get; private set; }

		public WatchRewardedVideoTask(string placementId, AdReward reward, string trackingItemId)
		{
			PlacementId = placementId;
			Reward = reward;
			TrackingItemId = trackingItemId;
		}

		/// <summary>
		/// The SDK stand-in has no video player, so a video it has is taken as opened and watched
		/// at once.
		/// </summary>
		public override void StartTask()
		{
			if (!IronSource.Agent.isRewardedVideoAvailable())
			{
				Error(new AsyncTaskError("No rewarded video to show for " + PlacementId, AdsErrorCodes.SHOW_FAILED));
				return;
			}
			AdStarted(this, EventArgs.Empty);
			Complete();
		}
	}
}
