/*
 * When IsIphoneX holds, Awake moves the anchor's horizontal pixel offset by 90.
 */
using UnityEngine;

public class IphoneXAnchorOffset : MonoBehaviour
{
    private const float _anchorOffsetLandscape = 90f;

    [SerializeField]
    private tk2dCameraAnchor _anchor;
    
    
    private bool IsIphoneX
    {
        get
        {
            return false;
        }
    }

    private void Awake()
    {
        if (IsIphoneX)
        {
            var offset = _anchor.AnchorOffsetPixels;
            // Left anchors gain 90 and every other anchor loses 90. For example, a LowerLeft
            // anchor at x = 10 moves to 100.
            offset.x += IsLeftAnchor(_anchor.AnchorPoint) ? _anchorOffsetLandscape : -_anchorOffsetLandscape;
            _anchor.AnchorOffsetPixels = offset;
        }
    }

    /// <summary>
    /// Only the three left-side anchor points count as left.
    /// </summary>
    private static bool IsLeftAnchor(tk2dBaseSprite.Anchor anchor)
    {
        return anchor == tk2dBaseSprite.Anchor.LowerLeft ||
            anchor == tk2dBaseSprite.Anchor.MiddleLeft ||
            anchor == tk2dBaseSprite.Anchor.UpperLeft;
    }
}
