using System;
using UnityEngine;

/// <summary>
/// Fullscreen popup: the background fades in on show and out on hide, then the callback runs.
/// </summary>
public class PopupScreenFullscreen : AbstractPopupScreen
{
    private const float FadeTime = 0.25f;

    [SerializeField] protected tk2dBaseSprite mainBG;

    protected override void OnShow(Action callback)
    {
        Fade(1, callback);
    }

    protected override void OnHide(Action callback)
    {
        Fade(0, callback);
    }

    private void Fade(float alpha, Action callback)
    {
        if (mainBG == null)
        {
            callback?.Invoke();
            return;
        }

        mainBG.SetAlpha(alpha, FadeTime, () => callback?.Invoke());
    }
}
