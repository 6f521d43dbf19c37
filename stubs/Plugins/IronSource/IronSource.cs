// Stand-in for the IronSource ads SDK: a rewarded video for every placement, which plays at once when shown: the SDK's
// events opened, started, ended, rewarded (with the placement) and closed come on the engine player loop, as the SDK's
// answers never come inside the call.
using System;
using UnityEngine;

public class IronSource
{
    private static readonly IronSource agent = new IronSource();

    public static IronSource Agent
    {
        get { return agent; }
    }

    public string UserId { get; private set; }

    public void setUserId(string userId)
    {
        UserId = userId;
    }

    public void init(string appKey, params string[] adUnits) { }

    public void setConsent(bool consent) { }

    public void onApplicationPause(bool isPaused) { }

    public bool isRewardedVideoAvailable()
    {
        return true;
    }

    public bool isRewardedVideoPlacementCapped(string placementName)
    {
        return false;
    }

    /// <summary>The video plays through and rewards its placement; the game reads only the placement's name.</summary>
    public void showRewardedVideo(string placementName)
    {
        IronSourcePlacement placement = new IronSourcePlacement(placementName, null, 0);
        PlayerLoopQueue.Enqueue(() => IronSourceEvents.RaiseShown(placement));
    }
}

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
}

/// <summary>The SDK's callbacks; the component sits on a scene object, the events are static.</summary>
public class IronSourceEvents : MonoBehaviour
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    internal static void RaiseShown(IronSourcePlacement placement)
    {
        onRewardedVideoAdOpenedEvent?.Invoke();
        onRewardedVideoAdStartedEvent?.Invoke();
        onRewardedVideoAdEndedEvent?.Invoke();
        onRewardedVideoAdRewardedEvent?.Invoke(placement);
        onRewardedVideoAdClosedEvent?.Invoke();
    }
}

public class IronSourcePlacement
{
    private readonly string placementName;
    private readonly string rewardName;
    private readonly int rewardAmount;

    public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        this.placementName = placementName;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }

    public string getPlacementName() { return placementName; }

    public string getRewardName() { return rewardName; }

    public int getRewardAmount() { return rewardAmount; }
}

public class IronSourceError
{
    private readonly int code;
    private readonly string description;

    public IronSourceError(int errorCode, string errorDescription)
    {
        code = errorCode;
        description = errorDescription;
    }

    public int getCode() { return code; }

    public int getErrorCode() { return code; }

    public string getDescription() { return description; }
}
