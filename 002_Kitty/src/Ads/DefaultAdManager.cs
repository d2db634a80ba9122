/*
 * Connects the shared rewarded-video placement logic of StateAdManager to the IronSource SDK. Init
 * first runs the base setup, then creates one named GameObject that carries the SDK event receiver
 * and a proxy for pause and resume. Only after that does it configure and start the SDK with the
 * user id and the app key from the ads definition. SDK availability changes and application pause
 * state come back through that object, and availability changes are passed on to the base class's
 * availability event. Dispose removes the subscriptions and destroys the object, so a later
 * manager can create it again.
 */
using System.Collections;
using System.Collections.Generic;
using Core.AsyncTasks;
using gs.log;
using Kitty.Managers;
using Kitty.DataModel;
using UnityEngine;

namespace Kitty.Ads
{
  public class DefaultAdManager : StateAdManager
  {
    private static readonly gs.log.Logger logger = gs.LoggerFactory.GetLogger<DefaultAdManager>();
    private const string EVENTS_ADAPTER_NAME = "IronSourceEvents";
    /// <summary>
    /// Passed to IronSource.Agent.init; GetAd only serves rewarded video, but the offerwall unit is
    /// initialised as well.
    /// </summary>
    private static readonly string[] SUPPORTED_AD_UNITS = new string[] { IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.OFFERWALL };

    private GameObject eventsAdapter;
    private IronSourceEvents eventsReceiver;
    private MonoBehaviourProxy eventsProxy;

    /// <summary>
    /// Uses the social id, and falls back to the client id when the social id is null or empty;
    /// Init sends this value to the SDK.
    /// </summary>
    public static string UserId
    {
      get { return (string.IsNullOrEmpty(gs.GS.Api.SocialId) ? gs.GS.Api.ClientId : gs.GS.Api.SocialId); }
    }

    protected override bool IsSpender
    {
      get { return PlayerModel.Instance.IsSpender; }
    }

    protected override int PlayerLevel
    {
      get { return PlayerModel.Instance.Level; }
    }

    protected override string AnalyticsItemId
    {
      get { return "IronSource"; }
    }

    /// <summary>
    /// Base disposal runs first, then each adapter piece is torn down only if Init created it, so
    /// after a skipped Init only the base work happens.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();

      if (eventsProxy != null)
      {
        eventsProxy.ApplicationPauseEvent -= OnAppBackground;
        eventsProxy.ApplicationResumeEvent -= OnAppForeground;
        eventsProxy = null;
      }

      if (eventsReceiver != null)
      {
        // The event is static, so the handler has to be removed by hand; otherwise the SDK would
        // keep calling this disposed manager.
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= OnRewardedVideoAvailabilityChanged;
        eventsReceiver = null;
      }

      if (eventsAdapter != null)
      {
        // At once, so a new manager made in the same frame can create its own adapter.
        GameObject.DestroyImmediate(eventsAdapter);
        eventsAdapter = null;
      }
    }

    /// <summary>
    /// Only rewarded-video contexts are evaluated; every other ad type gets InvalidPlacement
    /// without asking the SDK.
    /// </summary>
    public override AdAvailableResult IsAdAvailable(AdContext context)
    {
      switch (context.Type)
      {
      case AdType.RewardedVideo:
        return IsRewardedVideoAvailable(context);

      default:
        return AdAvailableResult.InvalidPlacement;
      }
    }

    public override IAdTask GetAd(AdType type, string placementId)
    {
      switch (type)
      {
      case AdType.RewardedVideo:
        return CreateRewardedVideoTask(placementId);

      default:
        return new InvalidAdTask(new AsyncTaskError("Unsupported ad type " + type, AdsErrorCodes.UNSUPPORTED_AD_TYPE));
      }
    }

    public override void ValidateIntegration()
    {
      IronSource.Agent.validateIntegration();
    }

    protected override IEnumerator Init(System.Action complete, System.Action<AsyncTaskError> error)
    {
      logger.Info("Initializing ads.");

      // The base callbacks only log, so a failed base setup does not stop the SDK setup below.
      yield return base.Init(
        () => { logger.Info("Base successfully initialized."); },
        (AsyncTaskError e) => { logger.Info("Base failed to initialize."); }
      );

      // If another object already holds the adapter name, Init completes without configuring the
      // SDK at all.
      if (!CreateEventsAdapter())
      {
        logger.Info("Couldn't create events adapter.");
        complete();
        yield break;
      }

      // Exceptions from the SDK calls are logged and complete still runs, so this Init never
      // reports through the error callback.
      try
      {
        IronSource.Agent.reportAppStarted();
        IronSourceConfig.Instance.setClientSideCallbacks(true);
        IronSource.Agent.setUserId(UserId);
        IronSource.Agent.setAdaptersDebug(Def.DebugAdapters);
        IronSource.Agent.init(Def.AppKey, SUPPORTED_AD_UNITS);
        logger.Info("Successfully initialized.");
      }
      catch (System.Exception e)
      {
        logger.Error("Failed to initialize ads adapters {0}", e.Message);
      }

      complete();
    }

    /// <summary>
    /// Only rewarded video asks the SDK for inventory; every other type reports none.
    /// </summary>
    protected override bool HasInventory(AdType type)
    {
      switch (type)
      {
      case AdType.RewardedVideo:
        return IronSource.Agent.isRewardedVideoAvailable();
      }

      return false;
    }

    protected override IVideoAdTask CreateRewardedVideoWatchTask(string placementId, AdReward reward, string trackingItemId)
    {
      return new WatchRewardedVideoTask(placementId, reward, trackingItemId);
    }

    /// <summary>
    /// Returns false and creates nothing when a GameObject with the adapter name already exists, so
    /// a second receiver or proxy is never added.
    /// </summary>
    private bool CreateEventsAdapter()
    {
      if (GameObject.Find(EVENTS_ADAPTER_NAME) != null) { return false; }

      eventsAdapter = new GameObject(EVENTS_ADAPTER_NAME);

      eventsReceiver = eventsAdapter.AddComponent<IronSourceEvents>();
      IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnRewardedVideoAvailabilityChanged;

      eventsProxy = eventsAdapter.AddComponent<MonoBehaviourProxy>();
      eventsProxy.ApplicationPauseEvent += OnAppBackground;
      eventsProxy.ApplicationResumeEvent += OnAppForeground;

      return true;
    }

    /// <summary>
    /// The flag is ignored: only the ad type is dispatched, and the real answer comes from
    /// IsAdAvailable, which asks the SDK again.
    /// </summary>
    private void OnRewardedVideoAvailabilityChanged(bool available)
    {
      DispatchAdAvailabilityChange(AdType.RewardedVideo);
    }

    private void OnAppBackground()
    {
      IronSource.Agent.onApplicationPause(true);
    }

    private void OnAppForeground()
    {
      IronSource.Agent.onApplicationPause(false);
    }
  }
}
