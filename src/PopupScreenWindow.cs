using System;
using DG.Tweening;
using UnityEngine;
using Zenject;

/// <summary>
/// Window popup: the window grows from zero on show and shrinks back on hide, then the callback
/// runs. _window defaults to the popup's own transform.
/// </summary>
public class PopupScreenWindow : AbstractPopupScreen
{
    private const float ShowTime = 0.3f;
    private const float HideTime = 0.2f;

    [Inject] protected SoundManager _soundManager;

    [SerializeField] protected bool _isShowSound = true;
    [SerializeField] private Transform _window;

    protected virtual void Awake()
    {
        if (_window == null) _window = transform;
        _window.localScale = Vector3.zero;
    }

    protected override void OnShow(Action callback)
    {
        if (_isShowSound) _soundManager.PlaySfx("ui_popupShow");

        _window.DOScale(Vector3.one, ShowTime).SetEase(Ease.OutBack).OnComplete(() => callback?.Invoke());
    }

    protected override void OnHide(Action callback)
    {
        if (_isShowSound) _soundManager.PlaySfx("ui_popupHide");

        // A show still running is stopped, so it cannot grow the window back during the hide.
        _window.DOKill();
        _window.DOScale(Vector3.zero, HideTime).SetEase(Ease.InBack).OnComplete(() => callback?.Invoke());
    }
}
