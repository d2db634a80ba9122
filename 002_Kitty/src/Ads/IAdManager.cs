/*
 * Declares the ad contract. IsAdAvailable answers an AdContext with one AdAvailableResult:
 * Available, or a reason such as quota, inventory or XP. GetAd takes an AdType and placement id
 * and returns an IAdTask, an async task exposing its Reward, a FastForwarded flag and a tracking
 * item id. PendingRewards and AdAvailabilityChanged sit beside them.
 */
using System.Collections.Generic;
using Core.AsyncTasks;

namespace Kitty.Ads
{
    public enum AdType
    {
        RewardedVideo,
        OfferWall
    }

    public enum AdAvailableResult
    {
        Available,
        ExceededQuota,
        UnmetRequirements,
        NoInventory,
        InvalidPlacement,
        NotEnoughXp,
        PlacementDisabled
    }

    public interface IAdManager
    {
        AdAvailableResult IsAdAvailable(AdContext context);

        IAdTask GetAd(AdType type, string placementId);
        void ValidateIntegration();

        IList<AdReward> PendingRewards { get; }

        event System.EventHandler<AdAvailabilityChangedEventArgs> AdAvailabilityChanged;
    }

    public interface IVideoAdTask : IAdTask, IAsyncTask
    {
        event System.EventHandler AdStarted;
    }

    public interface IAdTask : IAsyncTask
    {
		AdReward Reward { get; }
        bool FastForwarded { get; }
        string TrackingItemId { get; }
    }
}
