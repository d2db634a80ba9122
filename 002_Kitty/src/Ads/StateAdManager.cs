/*
 * Base for ad managers that decides whether a rewarded-video placement may be shown and builds the
 * task that shows it. It reads placement definitions from the ads section of the config and watch
 * history from the ads section of the player state. It asks the subclass for spender status, level
 * and SDK inventory. It raises AdAvailabilityChanged when a level change, a successful purchase or
 * a started ad may change the answer; Init subscribes to those sources and Dispose removes them.
 * When a task's ad starts, the watch counts against the quota and the reward joins the pending
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.AsyncTasks;
using gs;
using gs.data;
using Kitty.Analytics;
using Kitty.DataModel;
using Kitty.Managers;
using Kitty.Services;

namespace Kitty.Ads
{
  public abstract class StateAdManager : IAdManager, IInitializable, IDisposable, IEventHandler
  {
    private const string ADS_DEF_CONFIG_PATH = "ads";
    private const string ADS_STATE_PATH = "ads";
    private const string ANALYTICS_ITEM_TYPE_SDK_REQUEST = "sdk_request";
    private const string ANALYTICS_RESPONSE_KEY = "response";

    /// <summary>
    /// Maps inventory availability to the response value logged with the end event of the SDK
    /// request.
    /// </summary>
    private static readonly Dictionary<bool, string> ANALYTICS_RESPONSE_VALUES = new Dictionary<bool, string>
    {
      { true, "y" },
      { false, "n" }
    };

    public event EventHandler<AdAvailabilityChangedEventArgs> AdAvailabilityChanged = delegate { };

    public IList<AdReward> PendingRewards { get { return model.PendingRewards; } }

    protected abstract bool IsSpender { get; }
    protected abstract int PlayerLevel { get; }
    protected abstract string AnalyticsItemId { get; }
    protected AdsDef Def { get { return def; } }
    protected AdsModel Model { get { return model; } }

    private readonly AdsDef def;
    private AdsModel model;

    protected StateAdManager()
    {
      def = new AdsDef(Data.Opt<IDictionary<string, object>>(KittyDataManager.Config, ADS_DEF_CONFIG_PATH, null));
      model = new AdsModel(Data.GetOSD<IDictionary<string, object>>(KittyDataManager.State, ADS_STATE_PATH, Data.Obj()));
    }

    /// <summary>
    /// Wraps the coroutine overload Init(complete, error) in a GenericAsyncTask that runs it.
    /// </summary>
    public virtual IAsyncTask Init()
    {
      return new GenericAsyncTask(Init);
    }

    /// <summary>
    /// The model is nulled after disposal, so a second call does not dispose it again.
    /// </summary>
    public virtual void Dispose()
    {
      if (model != null)
      {
        model.Dispose();
        model = null;
      }

      GlobalEventDispatcher.Unsubscribe("IAP_SUCCEEDED", this);
      if (PlayerModel.HasInstance) { PlayerModel.Instance.XpChangedEvent -= OnPlayerXpChanged; }
    }

    public abstract AdAvailableResult IsAdAvailable(AdContext context);
    public abstract IAdTask GetAd(AdType type, string placementId);
    public abstract void ValidateIntegration();

    /// <summary>
    /// Re-announces rewarded-video availability after a successful purchase, because the
    /// spender-dependent rules may then give a different answer.
    /// </summary>
    public void HandleEvent(string eventType, object eventData)
    {
      switch (eventType)
      {
      case "IAP_SUCCEEDED":
        DispatchAdAvailabilityChange(AdType.RewardedVideo);
        break;
      }
    }

    /// <summary>
    /// Subscriptions are made here rather than in the constructor, so no notifications arrive
    /// before initialisation; the error callback is never used.
    /// </summary>
    protected virtual IEnumerator Init(System.Action complete, System.Action<AsyncTaskError> error)
    {
      if (PlayerModel.HasInstance) { PlayerModel.Instance.XpChangedEvent += OnPlayerXpChanged; }
      GlobalEventDispatcher.Subscribe("IAP_SUCCEEDED", this, true);

      complete();
      yield break;
    }

    protected void DispatchAdAvailabilityChange(AdType type)
    {
      AdAvailabilityChanged(this, new AdAvailabilityChangedEventArgs(type));
    }

    protected abstract bool HasInventory(AdType type);

    /// <summary>
    /// Checks run in a fixed order and the first failing one decides the result: unknown placement,
    /// disabled, level too low, quota used up, gems out of range, disallowed missing items, then
    /// inventory. For example, a non-spender with maxviews 3 and three watches inside the window
    /// gets ExceededQuota before gems are checked.
    /// </summary>
    protected virtual AdAvailableResult IsRewardedVideoAvailable(AdContext context)
    {
      RewardedVideoAdPlacementDef placementDef;
      if (!def.RewardedVideoPlacements.TryGetValue(context.PlacementId, out placementDef)) { return AdAvailableResult.InvalidPlacement; }
      if (!IsPlacementEnabled(placementDef)) { return AdAvailableResult.PlacementDisabled; }
      if (PlayerLevel < placementDef.MinimumLevel) { return AdAvailableResult.NotEnoughXp; }

      var isSpender = IsSpender;
      var maxViews = placementDef.GetMaxViews(isSpender);
      var maxViewsTimespan = placementDef.GetMaxViewsTimespan(isSpender);
      var watchCount = Model.GetRewardedVideoPlacement(context.PlacementId).GetWatchCount(maxViewsTimespan);
      // A quota of 0, the config default, always gives ExceededQuota, since any count is at least
      // 0.
      if (watchCount >= maxViews) { return AdAvailableResult.ExceededQuota; }

      // Both gem bounds are inclusive: with mingems 10 and maxgems 50, the values 10 and 50 pass
      // while 9 and 51 fail.
      if (context.Gems < placementDef.MinimumGems || context.Gems > placementDef.MaximumGems) { return AdAvailableResult.UnmetRequirements; }

      var allowableMissingResources = placementDef.MissingResourcesList;
      // Every missing item must be in the placement's allowed list; a placement with no list allows none.
      if ((context.MissingItemIds != null) && context.MissingItemIds.Any(x => allowableMissingResources == null || !allowableMissingResources.Contains(x)))
      {
        return AdAvailableResult.UnmetRequirements;
      }

      // Spenders on placements without SpendersWatchAds skip the SDK query, because their task is
      // fast-forwarded and needs no inventory.
      if ((!isSpender || placementDef.SpendersWatchAds) && !CheckAndTrackInventory(context.Type)) { return AdAvailableResult.NoInventory; }
      return AdAvailableResult.Available;
    }

    /// <summary>
    /// Hook for extra enablement rules; the base uses only the config flag.
    /// </summary>
    protected virtual bool IsPlacementEnabled(RewardedVideoAdPlacementDef placementDef)
    {
      return placementDef.Enabled;
    }

    /// <summary>
    /// Loot is resolved when the task is built, so AdStarted queues the same reward object the task
    /// carries. Spenders on placements without SpendersWatchAds get a fast-forwarded task, and
    /// everyone else gets the subclass's real video task.
    /// </summary>
    protected virtual IAdTask CreateRewardedVideoTask(string placementId)
    {
      RewardedVideoAdPlacementDef placementDef;
      if (!Def.RewardedVideoPlacements.TryGetValue(placementId, out placementDef))
      {
        return new InvalidAdTask(new AsyncTaskError("Unsupported placement ID " + placementId, AdsErrorCodes.INVALID_PLACEMENT));
      }

      var reward = new AdReward() { PlacementId = placementId };
      if (!string.IsNullOrEmpty(placementDef.LootTableId))
      {
        reward.Loot = LootManager.GetLoot(placementDef.LootTableId);
      }
      if (!string.IsNullOrEmpty(placementDef.PreviewLootTableId))
      {
        reward.PreviewLoot = LootManager.GetLoot(placementDef.PreviewLootTableId);
      }

      var isSpender = IsSpender;
      // For example, placement daily with analytics item id IronSource gives daily-IronSource.
      var trackingItemId = string.Format("{0}-{1}", placementId, AnalyticsItemId);
      IVideoAdTask task = (isSpender && !placementDef.SpendersWatchAds) ?
        new FastForwardedVideoTask(reward, trackingItemId) :
        CreateRewardedVideoWatchTask(placementId, reward, trackingItemId);

      // Runs when the ad starts, not when it completes, so the quota is used and the reward queued
      // even if the video does not finish. The prune window is the quota window for the spender
      // status captured when the task was built.
      task.AdStarted += (_, __) =>
        {
          Model.GetRewardedVideoPlacement(placementId)
          .MarkWatched(ServerTimestampManager.Now, placementDef.GetMaxViewsTimespan(isSpender));

          PendingRewards.Add(reward);
          DispatchAdAvailabilityChange(AdType.RewardedVideo);
        };

      return task;
    }

    protected abstract IVideoAdTask CreateRewardedVideoWatchTask(string placementId, AdReward reward, string trackingItemId);

    /// <summary>
    /// Only level changes matter, since only the level is compared against MinimumLevel.
    /// </summary>
    private void OnPlayerXpChanged(XpDeltaContext context)
    {
      if (context.DeltaLevel != 0) { DispatchAdAvailabilityChange(AdType.RewardedVideo); }
    }

    /// <summary>
    /// For rewarded video the SDK query is wrapped in start and end analytics events, and the end
    /// event carries y or n; other types are queried without tracking.
    /// </summary>
    private bool CheckAndTrackInventory(AdType type)
    {
      switch (type)
      {
      case AdType.RewardedVideo:
        AnalyticsManager.TrackEvent(new ItemLoadStartTracking(AnalyticsItemId, ANALYTICS_ITEM_TYPE_SDK_REQUEST));
        var isInventoryAvailable = HasInventory(type);
        var analyticsTracking = new ItemLoadEndTracking(AnalyticsItemId, ANALYTICS_ITEM_TYPE_SDK_REQUEST);
        analyticsTracking.HookData.Add(ANALYTICS_RESPONSE_KEY, ANALYTICS_RESPONSE_VALUES[isInventoryAvailable]);
        AnalyticsManager.TrackEvent(analyticsTracking);
        return isInventoryAvailable;
      }

      return HasInventory(type);
    }
  }
}
