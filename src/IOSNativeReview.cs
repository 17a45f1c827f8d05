using UnityEngine;

/// <summary>
/// iOS in-app review prompt; false where there is none.
/// </summary>
public class IOSNativeReview
{
    public bool RequestReview()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer && UnityEngine.iOS.Device.RequestStoreReview();
    }
}
