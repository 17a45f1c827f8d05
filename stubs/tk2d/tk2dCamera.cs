// Stand-in for 2D Toolkit's camera classes (tk2dCamera, tk2dCameraResolutionOverride, tk2dCameraAnchor).
// State only: ZoomFactor scales the Camera's orthographicSize; resolution overrides and anchors hold
// their settings but move nothing.
using System;
using UnityEngine;

/// <summary>Stand-in for tk2dCameraResolutionOverride: how the camera fits a resolution.</summary>
[Serializable]
public class tk2dCameraResolutionOverride
{
    public enum AutoScaleMode
    {
        None, FitHeight,
    }

    public AutoScaleMode autoScaleMode = AutoScaleMode.None;
}

/// <summary>Stand-in for tk2dCamera: the tk2d wrapper around a Unity Camera on the same GameObject.</summary>
public class tk2dCamera : MonoBehaviour
{
    [SerializeField] float zoomFactor = 1f;
    [SerializeField] tk2dCameraResolutionOverride[] resolutionOverride = { new tk2dCameraResolutionOverride() };

    /// <summary>Zoom: 2 shows half the world height (orthographicSize is divided by the change).</summary>
    public float ZoomFactor
    {
        get { return zoomFactor; }
        set
        {
            value = Mathf.Max(0.01f, value);
            Camera cam = ScreenCamera;
            if (cam != null) cam.orthographicSize = cam.orthographicSize * zoomFactor / value;
            zoomFactor = value;
        }
    }

    public tk2dCameraResolutionOverride CurrentResolutionOverride
    {
        get
        {
            if (resolutionOverride == null || resolutionOverride.Length == 0)
                resolutionOverride = new[] { new tk2dCameraResolutionOverride() };
            return resolutionOverride[0];
        }
    }

    /// <summary>The Unity Camera that renders for this tk2dCamera (on the same GameObject).</summary>
    public Camera ScreenCamera
    {
        get { return GetComponent<Camera>(); }
    }
}

/// <summary>Stand-in for tk2dCameraAnchor: which camera, corner and pixel offset a node is anchored to.</summary>
public class tk2dCameraAnchor : MonoBehaviour
{
    [SerializeField] Camera _anchorCamera;
    [SerializeField] tk2dBaseSprite.Anchor _anchorPoint = tk2dBaseSprite.Anchor.UpperLeft;
    [SerializeField] Vector2 _anchorOffsetPixels = Vector2.zero;

    public Camera AnchorCamera
    {
        get { return _anchorCamera; }
        set { _anchorCamera = value; }
    }

    public tk2dBaseSprite.Anchor AnchorPoint
    {
        get { return _anchorPoint; }
        set { _anchorPoint = value; }
    }

    public Vector2 AnchorOffsetPixels
    {
        get { return _anchorOffsetPixels; }
        set { _anchorOffsetPixels = value; }
    }
}
