// Stand-in for the GameAnalytics SDK's static entry point (plain): it records the design events it gets.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public static partial class GameAnalytics
    {
        public static readonly List<(string EventName, float? EventValue)> DesignEvents = new List<(string, float?)>();
        public static void NewDesignEvent(string eventName) => DesignEvents.Add((eventName, null));
        public static void NewDesignEvent(string eventName, float eventValue) => DesignEvents.Add((eventName, eventValue));
    }
}
