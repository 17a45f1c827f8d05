/*
 * Per-popup settings: the popup type and two camera fit modes, both FitHeight by default;
 * AbstractPopupScreen uses CameraFit2x1 on 2:1 devices and CameraFit otherwise.
 */
using System;
using UnityEngine;

[Serializable]
public class PopupScreenSettings
{
    [SerializeField] PopupType _popupType;
    [SerializeField] tk2dCameraResolutionOverride.AutoScaleMode _cameraFit = tk2dCameraResolutionOverride.AutoScaleMode.FitHeight;
    [SerializeField] tk2dCameraResolutionOverride.AutoScaleMode _cameraFit2x1 = tk2dCameraResolutionOverride.AutoScaleMode.FitHeight;

    public PopupType PopupType => _popupType;
    public tk2dCameraResolutionOverride.AutoScaleMode CameraFit => _cameraFit;
    public tk2dCameraResolutionOverride.AutoScaleMode CameraFit2x1 => _cameraFit2x1;
}
