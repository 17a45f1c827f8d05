/*
 * Push-notification request popup that plays a sound on start and, once hidden, runs a close
 * callback it received by injection.
 */
using UnityEngine;
using Zenject;
using PushNotifications;
using System;

public class PopupPushRequest : PopupScreenWindow 
{
    private Action _closeCallback;

    [Header("Sounds")]
    [SerializeField]
    private string VoiceLine = "v_d_acceptNotification1";

    /// <summary>
    /// Zenject calls this during injection to store the callback that runs after hiding.
    /// </summary>
    [Inject]
    private void SetCloseCallback(System.Action callback)
    {
        _closeCallback = callback;
    }

    protected override void OnHide(Action callback)
    {
        // The hide callback runs first, then the stored close callback, and both wait until the
        // base hide completes.
        base.OnHide(() =>
        {
            if (callback != null)
            {
                callback();
            }

            if (_closeCallback != null)
            {
                _closeCallback();
            }
        });
    }

    private void Start()
    {
        // VoiceLine is played through PlaySfx, not PlayVoice.
        _soundManager.PlaySfx(VoiceLine);
    }
}
