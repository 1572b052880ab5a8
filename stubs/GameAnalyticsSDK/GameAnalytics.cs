// Replacement for the GameAnalytics SDK, which no registry here serves: each event is recorded by
// writing it to the log, and nothing is sent anywhere. Only the members this project calls.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start,
        Complete,
        Fail
    }

    public static class GameAnalytics
    {
        public static void Initialize() => Debug.Log("GameAnalytics initialized");

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01) => Record(status + " " + progression01);

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score) => Record(status + " " + progression01 + " score " + score);

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02) => Record(status + " " + progression01 + " " + progression02);

        public static void NewDesignEvent(string eventName) => Record("design " + eventName);

        static void Record(string gameEvent) => Debug.Log("GameAnalytics event: " + gameEvent);
    }
}
