using System.Collections.Generic;

namespace Analytics
{
    public interface IAnalyticsService
    {
        /// <summary>
        /// Parameters form a path: {"Time_to_finish_L_2", "1-3"} is event -> Time_to_finish_L_2 -> 1-3.
        /// </summary>
        void LogEvent(string eventName, List<string> parameters);
    }
}
