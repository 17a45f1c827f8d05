using UnityEngine;
using Zenject;

/// <summary>
/// Sends the user to rate the app: the store page on Android, the review prompt on iOS.
/// </summary>
public class RateController : MonoBehaviour
{
    [Inject] private readonly IOSNativeReview _iosNativeReview;

    public void RateNow()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer && _iosNativeReview.RequestReview())
            return;

        Application.OpenURL("market://details?id=" + Application.identifier);
    }
}
