/*
 * Contract for one ad network. AdvertismentController subscribes to all four events, then calls
 * Init once, and returns Show's result unchanged.
 */
using System;

namespace Advertisment
{
    /// <summary>
    /// One ad network behind AdvertismentController.
    /// </summary>
    public interface IAdBehavior
    {
        event Action<AdType> OnLoaded;
        event Action<AdType> OnClosed;
        event Action<AdType> OnShowed;
        event OnRewardRecievedDelegate OnRewardRecieved;

        void Init();

        bool IsAvailable(AdType adType);

        bool Show(AdType adType, string tag = "");

        void Hide(AdType adType);
    }
}
