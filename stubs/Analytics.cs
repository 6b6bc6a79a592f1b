// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics):
// nothing is sent anywhere; every event is logged with what it was given. The GA enums are
// src's own (src/GameAnalyticsSDK), so they are taken here as System.Enum.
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
    }
}
