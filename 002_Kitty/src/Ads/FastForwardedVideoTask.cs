/*
 * Video task used when a spender's placement skips ads. Starting it raises AdStarted, which
 * records the watch and queues the reward, then hands over to the auto-completing base;
 * FastForwarded is always true.
 */
using Core.AsyncTasks;
using System;

namespace Kitty.Ads
{
  public class FastForwardedVideoTask : AutoCompleteTask, IVideoAdTask
  {
    public event EventHandler AdStarted = delegate { };

    public AdReward Reward { get; private set; }
    public bool FastForwarded { get { return true; } }
    public string TrackingItemId { get; private set; }

    public FastForwardedVideoTask (AdReward reward, string trackingItemId)
    {
      Reward = reward;
      TrackingItemId = trackingItemId;
    }

    public override void StartTask()
    {
      AdStarted(this, EventArgs.Empty);
      base.StartTask();
    }
  }
}
