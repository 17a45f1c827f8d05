/*
 * Base for popup screens: Show records the popup's data, fits the popup camera to the device's
 * aspect ratio, points every anchor at that camera, schedules the close button's appearance and
 * then hands off to the subclass's OnShow, while Hide clears IsShown and hands off to OnHide. Both
 * callbacks reach the subclass untouched, so the subclass decides when they run.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zenject;

public abstract class AbstractPopupScreen : MonoBehaviour
{
    [Inject] private readonly PopupManager _popupManager;

    [SerializeField] PopupScreenSettings _settings;
    [SerializeField] List<tk2dCameraAnchor> _anchors = new List<tk2dCameraAnchor>();
    [SerializeField] Transform _closeButton;
    /// <summary>
    /// Seconds before the close button appears; 0 shows it at once.
    /// </summary>
    [Range(0, 10)]
    [SerializeField] float _closeButtonShowTime = 3.5f;

    public PopupData PopupData { get; private set; }
    public bool IsShown { get; private set; }
    public PopupScreenSettings Settings => _settings;

    protected abstract void OnShow(Action callback);
    protected abstract void OnHide(Action callback);
    
    public void Show(PopupData popupData, Action callback)
    {
        PopupData = popupData;
        IsShown = true;

        _popupManager.PopupCamera.Tk2dCamera.CurrentResolutionOverride.autoScaleMode =
            DeviceInfo.DeviceAspectRatio == DeviceAspectRatio.ratio_2x1 ? _settings.CameraFit2x1 : _settings.CameraFit;

        _anchors.ForEach(a =>
        {
            a.AnchorCamera = _popupManager.PopupCamera.Camera;
        });
            
        CloseButtonShow();
        OnShow(callback);
    }

    private void CloseButtonShow()
    {
        if (_closeButton == null) return;
        
        if (_closeButtonShowTime == 0)
        {
            _closeButton.localScale = Vector3.one;
        }
        else
        {
            _closeButton.localScale = Vector3.zero;
            // With the default 3.5, the button stays at zero scale for 3.5 s, then grows to full
            // size over 0.5 s with an overshoot.
            _closeButton.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(_closeButtonShowTime);
        }
    }
    
    public void Hide(Action callback)
    {
        IsShown = false;
        
        OnHide(callback);
    }
}
