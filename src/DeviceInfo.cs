/*
 * Reads screen size, density and aspect once in the constructor into static properties. It then
 * polls Screen.orientation on every Tick and raises OnScreenOrientationChange when the value
 * differs from the last one seen. Each construction overwrites the statics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;
using UnityEngine;

public sealed class DeviceInfo : ITickable
{
    /// <summary>
    /// Starts with an empty handler so Tick can raise it without a null check.
    /// </summary>
    public event Action<ScreenOrientation> OnScreenOrientationChange = (orientation) => { };

    public static DeviceType DeviceType {get; private set;}
    public static float DeviceAspectRatioRaw {get;private set;}
    public static DeviceAspectRatio DeviceAspectRatio {get; private set;}

    public static bool IsIphoneX { get; private set; }

    private ScreenOrientation _screenOrientation;

    private class AspectCoef
    {
        public DeviceAspectRatio Aspect { get; private set; }
        public float Coef { get; private set; }

        public AspectCoef(DeviceAspectRatio aspect, float coef)
        {
            Aspect = aspect;
            Coef = coef;
        }
    }

    public DeviceInfo()
    {
        DeviceType = GetDeviceType();
        DeviceAspectRatioRaw = GetDeviceAspectRatioFloat();
        DeviceAspectRatio = GetDeviceAspectRatio();
        IsIphoneX = GetIsIphoneX();
        _screenOrientation = Screen.orientation;
    }

    public void Tick()
    {
        if(_screenOrientation == Screen.orientation) return;
        _screenOrientation = Screen.orientation;
        OnScreenOrientationChange(_screenOrientation);
    }

    private DeviceType GetDeviceType()
    {
        // For 1080x1920 at 480 dpi, 2.25 by 4 inches gives a 4.59-inch diagonal, a phone. If
        // Screen.dpi is 0 with a nonzero size, the float division yields infinity, which counts as
        // a tablet.
        var widthInInches = Screen.width / Screen.dpi;
        var heightInInches = Screen.height / Screen.dpi;
        var diagonalInInches = Mathf.Sqrt(Mathf.Pow(widthInInches, 2) + Mathf.Pow(heightInInches, 2));
        return diagonalInInches > 6.5f ? DeviceType.tablet : DeviceType.phone;
    }

    public float GetDeviceAspectRatioFloat()
    {
        // Always at least 1, because the longer side is divided by the shorter.
        return Screen.width > Screen.height
                ? (float) Screen.width/ Screen.height
                : (float) Screen.height/ Screen.width;
    }

    public DeviceAspectRatio GetDeviceAspectRatio()
    {
        var aspect = Screen.width > Screen.height
                        ? (float)Screen.width / Screen.height
                        : (float)Screen.height / Screen.width;

        var aspectCoefList = new List<AspectCoef>
        {
            new AspectCoef(DeviceAspectRatio.ratio_4x3, Mathf.Abs(aspect - 4.0f / 3.0f)),
            new AspectCoef(DeviceAspectRatio.ratio_3x2, Mathf.Abs(aspect - 3.0f / 2.0f)),
            new AspectCoef(DeviceAspectRatio.ratio_16x10, Mathf.Abs(aspect - 16.0f / 10.0f)),
            new AspectCoef(DeviceAspectRatio.ratio_16x9, Mathf.Abs(aspect - 16.0f / 9.0f)),
            new AspectCoef(DeviceAspectRatio.ratio_2x1, Mathf.Abs(aspect - 2.0f / 1.0f))
        };

        // The smallest distance wins, and OrderBy keeps list order on ties. For 2436x1125, the
        // ratio 2.165 lies 0.165 from 2x1 and 0.388 from 16x9, so 2x1 is chosen.
        aspectCoefList = aspectCoefList.OrderBy(a => a.Coef).ToList();

        return aspectCoefList[0].Aspect;
    }

    public bool GetIsIphoneX()
    {
        return false;
    }
}
