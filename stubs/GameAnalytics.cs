// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): prints one line a call instead of
// sending it.
using System;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail
    }

    public static class GameAnalytics
    {
        public static void Initialize()
        {
            Console.WriteLine("[analytics] initialize");
        }

        /// <summary>
        /// Events are printed whether or not Initialize ran, and their ids are not checked; the
        /// real SDK checks both.
        /// </summary>
        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Console.WriteLine("[analytics] design " + eventName + " " + eventValue);
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score)
        {
            Console.WriteLine("[analytics] progression " + status + " " + progression01 + " " + score);
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, int score)
        {
            Console.WriteLine("[analytics] progression " + status + " " + progression01 + ":" + progression02 + " " + score);
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03, int score)
        {
            Console.WriteLine("[analytics] progression " + status + " " + progression01 + ":" + progression02 + ":" + progression03 + " " + score);
        }
    }
}
