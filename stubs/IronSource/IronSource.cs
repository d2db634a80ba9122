// Stand-in for the IronSource ads SDK: has a rewarded video once initialised for that ad unit, as a served network
// would (a test may switch it off, IronSourceStandIn); a shown video opens, rewards and closes on the following
// frames; the other SDK calls do nothing.
using System;
using System.Collections;
using UnityEngine;

public class IronSource
{
	private static readonly IronSource agent = new IronSource();

	public static IronSource Agent
	{
		get { return agent; }
	}

	public void validateIntegration()
	{
	}

	public void reportAppStarted()
	{
	}

	public void setUserId(string userId)
	{
	}

	public void setAdaptersDebug(bool enabled)
	{
	}

	public void init(string appKey, params string[] adUnits)
	{
		if (Array.IndexOf(adUnits, IronSourceAdUnits.REWARDED_VIDEO) >= 0) IronSourceStandIn.SetRewardedVideoAvailable(true);
	}

	public bool isRewardedVideoAvailable()
	{
		return IronSourceStandIn.videoAvailable;
	}

	public void showRewardedVideo(string placementName)
	{
		IronSourceStandIn.Play(placementName);
	}

	public void onApplicationPause(bool isPaused)
	{
	}
}

public static class IronSourceAdUnits
{
	public const string REWARDED_VIDEO = "rewardedvideo";
	public const string OFFERWALL = "offerwall";
}

public class IronSourceConfig
{
	private static readonly IronSourceConfig instance = new IronSourceConfig();

	public static IronSourceConfig Instance
	{
		get { return instance; }
	}

	public void setClientSideCallbacks(bool status)
	{
	}
}

public class IronSourcePlacement
{
}

public class IronSourceError
{
	private readonly string description;

	public IronSourceError(string description)
	{
		this.description = description;
	}

	public string getDescription()
	{
		return description;
	}
}

// Receives the SDK's callbacks; here they come from IronSourceStandIn.
public class IronSourceEvents : MonoBehaviour
{
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

	internal static void AvailabilityChanged(bool available)
	{
		if (onRewardedVideoAvailabilityChangedEvent != null) onRewardedVideoAvailabilityChangedEvent(available);
	}

	// The whole video: opened, rewarded and closed on the following frames; no video: show failed at once.
	internal static IEnumerator PlayVideo(string placementName)
	{
		if (!IronSourceStandIn.videoAvailable)
		{
			if (onRewardedVideoAdShowFailedEvent != null) onRewardedVideoAdShowFailedEvent(new IronSourceError("No ads to show"));
			yield break;
		}
		yield return null;
		if (onRewardedVideoAdOpenedEvent != null) onRewardedVideoAdOpenedEvent();
		yield return null;
		if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(new IronSourcePlacement());
		if (onRewardedVideoAdClosedEvent != null) onRewardedVideoAdClosedEvent();
	}
}

// Test hook: whether the SDK has a rewarded video (one once initialised); a change is reported as the SDK does.
public static class IronSourceStandIn
{
	internal static bool videoAvailable;
	private static MonoBehaviour player;

	public static void SetRewardedVideoAvailable(bool available)
	{
		videoAvailable = available;
		IronSourceEvents.AvailabilityChanged(available);
	}

	internal static void Play(string placementName)
	{
		if (player == null)
		{
			player = new GameObject("IronSourceVideo").AddComponent<IronSourceEvents>();
		}
		player.StartCoroutine(IronSourceEvents.PlayVideo(placementName));
	}
}
