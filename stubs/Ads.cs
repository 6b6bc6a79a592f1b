// Stand-in for the AppLovin MAX SDK (MaxSdk, MaxSdkBase, MaxSdkCallbacks) and the wrapper's GDPR preset asset.
// No ad network: loading an ad raises its loaded callback at once, and showing one raises the callbacks a
// finished real ad would (the reward for a rewarded ad, then hidden).
using System;
using UnityEngine;

public class GDPR_presetObject : ScriptableObject
{
}

public class MaxSdkBase
{
    public enum BannerPosition
    {
        TopLeft
    }

    public enum AdViewPosition
    {
        TopLeft
    }

    /// <summary>
    /// Empty here, whereas MAX's AdInfo carries the ad unit, network and revenue details.
    /// </summary>
    public class AdInfo
    {
    }

    /// <summary>
    /// Has no label or amount here, unlike MAX's Reward, which carries both.
    /// </summary>
    public class Reward
    {
    }
}

public class MaxSdk : MaxSdkBase
{
    public static void LoadInterstitial(string adUnitIdentifier)
    {
        Debug.Log("[MAX] interstitial loaded " + adUnitIdentifier);
        MaxSdkCallbacks.Interstitial.RaiseLoaded(adUnitIdentifier, new AdInfo());
    }

    public static void ShowInterstitial(string adUnitIdentifier)
    {
        Debug.Log("[MAX] interstitial shown " + adUnitIdentifier);
        // No displayed event is declared or raised here; MAX raises one when the ad appears,
        // before hidden.
        MaxSdkCallbacks.Interstitial.RaiseHidden(adUnitIdentifier, new AdInfo());
    }

    public static void LoadRewardedAd(string adUnitIdentifier)
    {
        Debug.Log("[MAX] rewarded loaded " + adUnitIdentifier);
        MaxSdkCallbacks.Rewarded.RaiseLoaded(adUnitIdentifier, new AdInfo());
    }

    public static void ShowRewardedAd(string adUnitIdentifier)
    {
        Debug.Log("[MAX] rewarded shown " + adUnitIdentifier);
        MaxSdkCallbacks.Rewarded.RaiseReward(adUnitIdentifier, new Reward(), new AdInfo());
        MaxSdkCallbacks.Rewarded.RaiseHidden(adUnitIdentifier, new AdInfo());
    }
}

public static class MaxSdkCallbacks
{
    public static class Interstitial
    {
        public static event Action<string, MaxSdkBase.AdInfo> OnAdLoadedEvent;
        public static event Action<string, MaxSdkBase.AdInfo> OnAdHiddenEvent;

        internal static void RaiseLoaded(string id, MaxSdkBase.AdInfo info) => OnAdLoadedEvent?.Invoke(id, info);
        internal static void RaiseHidden(string id, MaxSdkBase.AdInfo info) => OnAdHiddenEvent?.Invoke(id, info);
    }

    public static class Rewarded
    {
        public static event Action<string, MaxSdkBase.AdInfo> OnAdLoadedEvent;
        public static event Action<string, MaxSdkBase.AdInfo> OnAdHiddenEvent;
        public static event Action<string, MaxSdkBase.Reward, MaxSdkBase.AdInfo> OnAdReceivedRewardEvent;

        internal static void RaiseLoaded(string id, MaxSdkBase.AdInfo info) => OnAdLoadedEvent?.Invoke(id, info);
        internal static void RaiseReward(string id, MaxSdkBase.Reward reward, MaxSdkBase.AdInfo info) => OnAdReceivedRewardEvent?.Invoke(id, reward, info);
        internal static void RaiseHidden(string id, MaxSdkBase.AdInfo info) => OnAdHiddenEvent?.Invoke(id, info);
    }
}
