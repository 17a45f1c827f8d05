// Stand-in for the AppMetrica analytics SDK behind the game's AppMetricaService: ReportEvent logs
// the event to the console and keeps it in the stand-in-only ReportedEvents list (cleared by
// EngineLoop.Reset). Nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

public class AppMetrica
{
    public class ReportedEvent
    {
        public string Message;
        public IDictionary<string, object> Parameters;
    }

    private static AppMetrica _instance;

    public static AppMetrica Instance => _instance ?? (_instance = new AppMetrica());

    /// <summary>Stand-in only: every reported event, oldest first.</summary>
    public readonly List<ReportedEvent> ReportedEvents = new List<ReportedEvent>();

    static AppMetrica()
    {
        EngineLoop.OnReset += () => _instance = null;
    }

    public void ReportEvent(string message, IDictionary<string, object> parameters)
    {
        ReportedEvents.Add(new ReportedEvent { Message = message, Parameters = parameters });
        Debug.Log("AppMetrica event: " + message + " " + System.Text.Json.JsonSerializer.Serialize(parameters));
    }
}
