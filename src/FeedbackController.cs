using System;
using Feedback;
using UnityEngine;
using Zenject;

/// <summary>
/// Feedback by e-mail: opens the mail app with a filled template.
/// </summary>
public class FeedbackController
{
    [Inject] private readonly IFeedbackRequestChecker _feedbackRequestChecker;

    public void OpenMailTemplate(string to, string subject, string body)
    {
        if (!_feedbackRequestChecker.CheckFeedbackRequest())
            return;

        Application.OpenURL($"mailto:{to}?subject={Uri.EscapeDataString(subject)}&body={Uri.EscapeDataString(body)}");
    }

    public string GetRateFeedbackSubject()
    {
        return $"{Application.productName} {Application.version}: feedback";
    }

    /// <summary>
    /// The user's text followed by the device details support needs.
    /// </summary>
    public string GetFeedbackBody(string text)
    {
        return $"{text}\n\n---\n{Application.productName} {Application.version}\n{SystemInfo.deviceModel}\n{SystemInfo.operatingSystem}";
    }
}
