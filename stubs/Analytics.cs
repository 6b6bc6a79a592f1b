// Stand-in for the GameAnalytics and Adjust SDKs (GameAnalyticsSDK.GameAnalytics, com.adjust.sdk.Adjust):
// nothing is sent anywhere; every event is logged with what it was given. The GA and Adjust enums are
// src's own (src/GameAnalyticsSDK, src/com/adjust/sdk), so they are taken here as System.Enum.
using System;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void Initialize()
        {
            Debug.Log("[GameAnalytics] Initialize");
        }

        public static void NewDesignEvent(string eventName)
        {
            Debug.Log("[GameAnalytics] design " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("[GameAnalytics] design " + eventName + " = " + eventValue);
        }

        public static void NewProgressionEvent(Enum progressionStatus, string progression01)
        {
            Debug.Log("[GameAnalytics] progression " + progressionStatus + " " + progression01);
        }

        public static void NewProgressionEvent(Enum progressionStatus, string progression01, string progression02)
        {
            Debug.Log("[GameAnalytics] progression " + progressionStatus + " " + progression01 + " " + progression02);
        }

        public static void NewProgressionEvent(Enum progressionStatus, string progression01, string progression02, string progression03)
        {
            Debug.Log("[GameAnalytics] progression " + progressionStatus + " " + progression01 + " " + progression02 + " " + progression03);
        }

        public static void NewAdEvent(Enum adAction, Enum adType, string adSdkName, string adPlacement)
        {
            Debug.Log("[GameAnalytics] ad " + adAction + " " + adType + " " + adSdkName + " " + adPlacement);
        }
    }
}

namespace com.adjust.sdk
{
    public class AdjustConfig
    {
        public readonly string appToken;
        public readonly Enum environment;
        public Enum logLevel;

        public AdjustConfig(string appToken, Enum environment, bool allowSuppressLogLevel = false)
        {
            this.appToken = appToken;
            this.environment = environment;
        }

        public void setLogLevel(Enum logLevel)
        {
            this.logLevel = logLevel;
        }
    }

    public class AdjustEvent
    {
        public readonly string eventToken;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }
    }

    public static class Adjust
    {
        public static void start(AdjustConfig adjustConfig)
        {
            Debug.Log("[Adjust] start token=" + adjustConfig?.appToken + " environment=" + adjustConfig?.environment);
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Debug.Log("[Adjust] event " + adjustEvent?.eventToken);
        }
    }
}
