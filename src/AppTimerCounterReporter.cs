using System;
using System.Collections.Generic;
using Analytics;
using Zenject;

/// <summary>
/// Reports session times and popup answers to analytics, each with the play time so far.
/// </summary>
public class AppTimerCounterReporter : IDisposable
{
    [Inject] private readonly AppTimeCounterService _appTimeCounterService;
    [Inject] private readonly IAnalyticsService _analyticsService;

    private readonly SerializedPrefsBool _uselessPlayerReported = new SerializedPrefsBool("Common.UselessPlayerReported", false);

    /// <summary>
    /// Subscribes on injection, before any Initialize, so the report of the last session that
    /// AppTimeCounterService raises at its Initialize is not missed.
    /// </summary>
    [Inject]
    private void Construct()
    {
        _appTimeCounterService.OnSessionInterrupt += SessionInterruptHandler;
    }

    public void Dispose()
    {
        _appTimeCounterService.OnSessionInterrupt -= SessionInterruptHandler;
    }

    /// <summary>
    /// Reported once per install.
    /// </summary>
    public void ReportUselessPlayer()
    {
        if (_uselessPlayerReported.Value)
            return;

        _uselessPlayerReported.Value = true;
        Report("UselessPlayer", TotalTime());
    }

    public void ReportFullVersionPopupShowed()
    {
        Report("FullVersionPopup", "showed", TotalTime());
    }

    public void ReportRatePopupShowed()
    {
        Report("RatePopup", "showed", TotalTime());
    }

    public void ReportRatePopupRated(int starsCount)
    {
        Report("RatePopup", "rated_" + starsCount, TotalTime());
    }

    public void ReportRatePush(bool accepted)
    {
        Report("PushPopup", accepted ? "yes" : "no", TotalTime());
    }

    private void SessionInterruptHandler(float sessionTime)
    {
        Report("Session", "length", _appTimeCounterService.GetTimeStringForAnalytics(sessionTime));
    }

    private string TotalTime()
    {
        return _appTimeCounterService.GetTimeStringForAnalytics(_appTimeCounterService.TotalSessionTimer);
    }

    private void Report(string eventName, params string[] parameters)
    {
        _analyticsService.LogEvent(eventName, new List<string>(parameters));
    }
}
