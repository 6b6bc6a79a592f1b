// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics):
// nothing is sent anywhere; every event is logged with what it was given. As the SDK does, an event sent
// before Initialize is dropped with a warning. The GA enums are src's own (src/GameAnalyticsSDK), so they are
// taken here as System.Enum.
using System;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        private static bool initialized;

        public static void Initialize()
        {
            initialized = true;
            Debug.Log("[GameAnalytics] Initialize");
        }

        public static void NewDesignEvent(string eventName)
        {
            Send("design " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Send("design " + eventName + " = " + eventValue);
        }

        public static void NewProgressionEvent(Enum progressionStatus, string progression01)
        {
            Send("progression " + progressionStatus + " " + progression01);
        }

        private static void Send(string gaEvent)
        {
            if (initialized) Debug.Log("[GameAnalytics] " + gaEvent);
            else Debug.LogWarning("[GameAnalytics] not initialised, event dropped: " + gaEvent);
        }
    }
}
