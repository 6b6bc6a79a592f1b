// Stand-in for the AppLovin MAX SDK (MaxSdk, MaxSdkBase, MaxSdkCallbacks) and the wrapper's GDPR preset asset.
// No ad network: loading an ad makes it ready at once, and showing one runs the SDK's callbacks in order
// (displayed, the reward for a rewarded ad, hidden), as a finished real ad would.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GDPR_presetObject : ScriptableObject
{
}

public class MaxSdkBase
{
    public enum BannerPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        Centered,
        CenterLeft,
        CenterRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    public enum AdViewPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        Centered,
        CenterLeft,
        CenterRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    public class SdkConfiguration
    {
        public bool IsSuccessfullyInitialized;
    }

    public class AdInfo
    {
        public string AdUnitIdentifier;
        public string AdFormat;
        public string NetworkName = "StandIn";
        public string Placement;
        public double Revenue;

        public AdInfo()
        {
        }

        public AdInfo(string adUnitId, string format, string placement = null)
        {
            AdUnitIdentifier = adUnitId;
            AdFormat = format;
            Placement = placement;
        }
    }

    public class Reward
    {
        public string Label = "";
        public int Amount;
    }

    public class ErrorInfo
    {
        public int Code;
        public string Message;

        public ErrorInfo()
        {
        }

        public ErrorInfo(int code, string message)
        {
            Code = code;
            Message = message;
        }
    }
}

public class MaxSdk : MaxSdkBase
{
    private static bool initialized;
    private static readonly HashSet<string> readyInterstitials = new HashSet<string>();
    private static readonly HashSet<string> readyRewarded = new HashSet<string>();

    public static void SetSdkKey(string sdkKey)
    {
        Debug.Log("[MAX] SetSdkKey " + sdkKey);
    }

    public static void SetUserId(string userId)
    {
        Debug.Log("[MAX] SetUserId " + userId);
    }

    public static void SetHasUserConsent(bool hasUserConsent)
    {
        Debug.Log("[MAX] SetHasUserConsent " + hasUserConsent);
    }

    public static void InitializeSdk()
    {
        initialized = true;
        Debug.Log("[MAX] InitializeSdk");
        MaxSdkCallbacks.RaiseSdkInitialized(new SdkConfiguration { IsSuccessfullyInitialized = true });
    }

    public static bool IsInitialized()
    {
        return initialized;
    }

    public static void LoadInterstitial(string adUnitIdentifier)
    {
        readyInterstitials.Add(adUnitIdentifier ?? "");
        Debug.Log("[MAX] interstitial loaded " + adUnitIdentifier);
        MaxSdkCallbacks.Interstitial.RaiseLoaded(adUnitIdentifier, new AdInfo(adUnitIdentifier, "INTER"));
    }

    public static bool IsInterstitialReady(string adUnitIdentifier)
    {
        return readyInterstitials.Contains(adUnitIdentifier ?? "");
    }

    public static void ShowInterstitial(string adUnitIdentifier, string placement = null)
    {
        var info = new AdInfo(adUnitIdentifier, "INTER", placement);
        if (!readyInterstitials.Remove(adUnitIdentifier ?? ""))
        {
            Debug.Log("[MAX] interstitial not ready " + adUnitIdentifier);
            MaxSdkCallbacks.Interstitial.RaiseDisplayFailed(adUnitIdentifier, new ErrorInfo(-1, "Ad not ready"), info);
            return;
        }
        Debug.Log("[MAX] interstitial shown " + adUnitIdentifier);
        MaxSdkCallbacks.Interstitial.RaiseDisplayed(adUnitIdentifier, info);
        MaxSdkCallbacks.Interstitial.RaiseHidden(adUnitIdentifier, info);
    }

    public static void LoadRewardedAd(string adUnitIdentifier)
    {
        readyRewarded.Add(adUnitIdentifier ?? "");
        Debug.Log("[MAX] rewarded loaded " + adUnitIdentifier);
        MaxSdkCallbacks.Rewarded.RaiseLoaded(adUnitIdentifier, new AdInfo(adUnitIdentifier, "REWARDED"));
    }

    public static bool IsRewardedAdReady(string adUnitIdentifier)
    {
        return readyRewarded.Contains(adUnitIdentifier ?? "");
    }

    public static void ShowRewardedAd(string adUnitIdentifier, string placement = null)
    {
        var info = new AdInfo(adUnitIdentifier, "REWARDED", placement);
        if (!readyRewarded.Remove(adUnitIdentifier ?? ""))
        {
            Debug.Log("[MAX] rewarded not ready " + adUnitIdentifier);
            MaxSdkCallbacks.Rewarded.RaiseDisplayFailed(adUnitIdentifier, new ErrorInfo(-1, "Ad not ready"), info);
            return;
        }
        Debug.Log("[MAX] rewarded shown " + adUnitIdentifier);
        MaxSdkCallbacks.Rewarded.RaiseDisplayed(adUnitIdentifier, info);
        MaxSdkCallbacks.Rewarded.RaiseReward(adUnitIdentifier, new Reward(), info);
        MaxSdkCallbacks.Rewarded.RaiseHidden(adUnitIdentifier, info);
    }

    public static void CreateBanner(string adUnitIdentifier, BannerPosition bannerPosition)
    {
        Debug.Log("[MAX] banner created " + adUnitIdentifier + " at " + bannerPosition);
        MaxSdkCallbacks.Banner.RaiseLoaded(adUnitIdentifier, new AdInfo(adUnitIdentifier, "BANNER"));
    }

    public static void ShowBanner(string adUnitIdentifier)
    {
        Debug.Log("[MAX] banner shown " + adUnitIdentifier);
    }

    public static void HideBanner(string adUnitIdentifier)
    {
        Debug.Log("[MAX] banner hidden " + adUnitIdentifier);
    }
}

public static class MaxSdkCallbacks
{
    public static event Action<MaxSdkBase.SdkConfiguration> OnSdkInitializedEvent;

    internal static void RaiseSdkInitialized(MaxSdkBase.SdkConfiguration configuration) => OnSdkInitializedEvent?.Invoke(configuration);

    public static class Interstitial
    {
        public static event Action<string, MaxSdkBase.AdInfo> OnAdLoadedEvent;
        public static event Action<string, MaxSdkBase.ErrorInfo> OnAdLoadFailedEvent;
        public static event Action<string, MaxSdkBase.AdInfo> OnAdDisplayedEvent;
        public static event Action<string, MaxSdkBase.ErrorInfo, MaxSdkBase.AdInfo> OnAdDisplayFailedEvent;
        public static event Action<string, MaxSdkBase.AdInfo> OnAdHiddenEvent;
        public static event Action<string, MaxSdkBase.AdInfo> OnAdClickedEvent;

        internal static void RaiseLoaded(string id, MaxSdkBase.AdInfo info) => OnAdLoadedEvent?.Invoke(id, info);
        internal static void RaiseDisplayed(string id, MaxSdkBase.AdInfo info) => OnAdDisplayedEvent?.Invoke(id, info);
        internal static void RaiseDisplayFailed(string id, MaxSdkBase.ErrorInfo error, MaxSdkBase.AdInfo info) => OnAdDisplayFailedEvent?.Invoke(id, error, info);
        internal static void RaiseHidden(string id, MaxSdkBase.AdInfo info) => OnAdHiddenEvent?.Invoke(id, info);
    }

    public static class Rewarded
    {
        public static event Action<string, MaxSdkBase.AdInfo> OnAdLoadedEvent;
        public static event Action<string, MaxSdkBase.ErrorInfo> OnAdLoadFailedEvent;
        public static event Action<string, MaxSdkBase.AdInfo> OnAdDisplayedEvent;
        public static event Action<string, MaxSdkBase.ErrorInfo, MaxSdkBase.AdInfo> OnAdDisplayFailedEvent;
        public static event Action<string, MaxSdkBase.AdInfo> OnAdHiddenEvent;
        public static event Action<string, MaxSdkBase.AdInfo> OnAdClickedEvent;
        public static event Action<string, MaxSdkBase.Reward, MaxSdkBase.AdInfo> OnAdReceivedRewardEvent;

        internal static void RaiseLoaded(string id, MaxSdkBase.AdInfo info) => OnAdLoadedEvent?.Invoke(id, info);
        internal static void RaiseDisplayed(string id, MaxSdkBase.AdInfo info) => OnAdDisplayedEvent?.Invoke(id, info);
        internal static void RaiseDisplayFailed(string id, MaxSdkBase.ErrorInfo error, MaxSdkBase.AdInfo info) => OnAdDisplayFailedEvent?.Invoke(id, error, info);
        internal static void RaiseReward(string id, MaxSdkBase.Reward reward, MaxSdkBase.AdInfo info) => OnAdReceivedRewardEvent?.Invoke(id, reward, info);
        internal static void RaiseHidden(string id, MaxSdkBase.AdInfo info) => OnAdHiddenEvent?.Invoke(id, info);
    }

    public static class Banner
    {
        public static event Action<string, MaxSdkBase.AdInfo> OnAdLoadedEvent;
        public static event Action<string, MaxSdkBase.ErrorInfo> OnAdLoadFailedEvent;
        public static event Action<string, MaxSdkBase.AdInfo> OnAdClickedEvent;

        internal static void RaiseLoaded(string id, MaxSdkBase.AdInfo info) => OnAdLoadedEvent?.Invoke(id, info);
    }
}
