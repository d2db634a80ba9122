/*
 * Runs a single rewarded-video showing as an async task over the IronSource SDK's static events.
 * StartTask subscribes four handlers and then asks the SDK to show the placement. The opened event
 * raises AdStarted, and the rewarded event only sets a flag. The closed or show-failed event
 * unhooks everything and ends the task, completing it only if the flag was set.
 */
using System;
using Core.AsyncTasks;

namespace Kitty.Ads
{
	/// <summary>
	/// Shows one rewarded video through the SDK: AdStarted when it opens, complete when it closes
	/// after its reward, an error when it cannot show or closes without the reward.
	/// </summary>
	public class WatchRewardedVideoTask : AsyncTask, IVideoAdTask
	{
		public event EventHandler AdStarted = delegate { };

		public AdReward Reward { get; private set; }

		public bool FastForwarded { get { return false; } }

		public string TrackingItemId { get; private set; }

		public string PlacementId { get; private set; }

		private bool rewarded;

		public WatchRewardedVideoTask(string placementId, AdReward reward, string trackingItemId)
		{
			PlacementId = placementId;
			Reward = reward;
			TrackingItemId = trackingItemId;
		}

		public override void StartTask()
		{
			// Subscribing before showRewardedVideo means an event raised synchronously by the show
			// call still reaches this task.
			IronSourceEvents.onRewardedVideoAdOpenedEvent += OnOpened;
			IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewarded;
			IronSourceEvents.onRewardedVideoAdClosedEvent += OnClosed;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent += OnShowFailed;
			IronSource.Agent.showRewardedVideo(PlacementId);
		}

		private void OnOpened()
		{
			AdStarted(this, EventArgs.Empty);
		}

		private void OnRewarded(IronSourcePlacement placement)
		{
			rewarded = true;
		}

		private void OnClosed()
		{
			// The SDK events are static, so unhooking first stops later SDK callbacks from
			// reaching a task that has already finished.
			Unhook();
			if (rewarded)
			{
				Complete();
			}
			else
			{
				Error(new AsyncTaskError("Rewarded video closed before its reward for " + PlacementId, AdsErrorCodes.SHOW_FAILED));
			}
		}

		private void OnShowFailed(IronSourceError error)
		{
			Unhook();
			Error(new AsyncTaskError(error.getDescription(), AdsErrorCodes.SHOW_FAILED));
		}

		private void Unhook()
		{
			IronSourceEvents.onRewardedVideoAdOpenedEvent -= OnOpened;
			IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnRewarded;
			IronSourceEvents.onRewardedVideoAdClosedEvent -= OnClosed;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent -= OnShowFailed;
		}
	}
}
