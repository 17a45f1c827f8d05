using System.Collections.Generic;

namespace Analytics
{
    /// <summary>
    /// Sends events to AppMetrica with the parameters nested as a path.
    /// </summary>
    public class AppMetricaService : IAnalyticsService
    {
        public void LogEvent(string eventName, List<string> parameters)
        {
            Report(eventName, parameters);
        }

        public static void Report(string eventName, List<string> parameters)
        {
            AppMetrica.Instance.ReportEvent(eventName, ToNested(parameters));
        }

        /// <summary>
        /// {"a", "b", "c"} -> {a: {b: "c"}}; {"a"} -> {a: ""}; none -> {}.
        /// </summary>
        private static Dictionary<string, object> ToNested(List<string> parameters)
        {
            var root = new Dictionary<string, object>();

            if (parameters == null || parameters.Count == 0)
                return root;

            object node = parameters.Count > 1 ? parameters[parameters.Count - 1] : string.Empty;

            for (int i = parameters.Count - (parameters.Count > 1 ? 2 : 1); i > 0; i--)
                node = new Dictionary<string, object> { { parameters[i], node } };

            root[parameters[0]] = node;
            return root;
        }
    }
}
