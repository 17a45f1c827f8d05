// Stand-in for the OneSignal push SDK behind the game's PushController. No push service: Init only
// records that the SDK started. The permission state is an int with OneSignal's
// OSNotificationPermission values (0 not determined, 1 denied, 2 authorized; the game's src declares
// that enum, which stubs cannot see). The permission prompt stays pending until the stand-in-only
// AnswerPrompt(bool) gives the user's answer. State is cleared by EngineLoop.Reset.
using System;
using UnityEngine;

public static class OneSignal
{
    public delegate void PromptForPushNotificationsUserResponse(bool accepted);

    private static PromptForPushNotificationsUserResponse _pendingPrompt;

    public static bool IsInitialized { get; private set; }

    /// <summary>0 not determined, 1 denied, 2 authorized.</summary>
    public static int NotificationPermission { get; private set; }

    /// <summary>Stand-in only: the permission prompt is up, waiting for AnswerPrompt.</summary>
    public static bool IsPromptShown => _pendingPrompt != null;

    static OneSignal()
    {
        EngineLoop.OnReset += () =>
        {
            IsInitialized = false;
            NotificationPermission = 0;
            _pendingPrompt = null;
        };
    }

    public static void Init(string appId)
    {
        IsInitialized = true;
    }

    /// <summary>
    /// Shows the system permission prompt; the callback runs with the user's answer. With the
    /// permission already decided, it runs at once with that answer.
    /// </summary>
    public static void PromptForPushNotificationsWithUserResponse(PromptForPushNotificationsUserResponse callback)
    {
        if (!IsInitialized)
            Debug.LogWarning("OneSignal: prompt before Init");

        if (NotificationPermission != 0)
        {
            callback?.Invoke(NotificationPermission == 2);
            return;
        }

        _pendingPrompt = callback ?? (accepted => { });
    }

    /// <summary>
    /// Stand-in only: the user answers the pending permission prompt. False when none is up.
    /// </summary>
    public static bool AnswerPrompt(bool accept)
    {
        if (_pendingPrompt == null)
            return false;

        var callback = _pendingPrompt;
        _pendingPrompt = null;
        NotificationPermission = accept ? 2 : 1;
        callback(accept);
        return true;
    }
}
