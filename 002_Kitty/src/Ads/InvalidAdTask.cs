/*
 * Ad task built on the auto-error base with the given error; it carries no reward, no tracking id
 * and no fast-forward flag.
 */
using Core.AsyncTasks;

namespace Kitty.Ads
{
  public class InvalidAdTask : AutoErrorTask, IAdTask
  {
    public InvalidAdTask(AsyncTaskError error) : base(error) {}

    public AdReward Reward { get { return null; } }

    public bool FastForwarded { get { return false; } }

    public string TrackingItemId { get { return null; } }
  }
}
