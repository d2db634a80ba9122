// Stand-in for the IronSource ads SDK: never has a video to show; the SDK calls do nothing.
using System;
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
	}

	public bool isRewardedVideoAvailable()
	{
		return false;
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

// Receives the SDK's native callbacks; with no SDK behind it the event never fires by itself.
public class IronSourceEvents : MonoBehaviour
{
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
}
