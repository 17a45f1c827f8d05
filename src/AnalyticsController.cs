using System.Collections.Generic;
using Analytics;

/// <summary>
/// Static access to analytics for code without the container.
/// </summary>
public static class AnalyticsController
{
    public static void LogEventToAppMetrica(string eventName, List<string> parameters)
    {
        AppMetricaService.Report(eventName, parameters);
    }
}
