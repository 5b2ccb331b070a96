// Stand-in for the Unity Analytics service (UnityEngine.Analytics): records each event sent and
// answers AnalyticsResult.Ok. Nothing leaves the machine. Not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>Each event sent, as "name key=value ...".</summary>
        public static readonly List<string> sentEvents = new List<string>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            sentEvents.Add(string.Join(" ", new[] { customEventName }.Concat(eventData.Select(p => p.Key + "=" + p.Value))));
            return AnalyticsResult.Ok;
        }
    }

    public static class AnalyticsEvent
    {
        static AnalyticsResult Level(string name, int levelIndex) =>
            Analytics.CustomEvent(name, new Dictionary<string, object> { { "level_index", levelIndex } });

        public static AnalyticsResult LevelStart(int levelIndex) => Level("level_start", levelIndex);
        public static AnalyticsResult LevelComplete(int levelIndex) => Level("level_complete", levelIndex);
        public static AnalyticsResult LevelFail(int levelIndex) => Level("level_fail", levelIndex);
    }
}
