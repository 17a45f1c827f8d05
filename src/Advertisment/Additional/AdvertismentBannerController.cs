/*
 * Shows one banner ad, top or bottom, once it is ready, and hides it when everything is unlocked.
 * Init checks the paid and unlock flags and the requested type, then subscribes to the ad
 * controller's load and show events. A banner that is already available is shown at once;
 * otherwise the load event calls ShowBanners later. The first banner show event unsubscribes both
 * handlers, so later loads are ignored. HideBanners is wired to the content service's unlock event
 * and removes that subscription after hiding.
 */
using Zenject;
using UnityEngine;

namespace Advertisment.Additional
{
    public class AdvertismentBannerController
    {
        [Inject] private IContentService _contentService;

        [Inject] private readonly AdvertismentController _advertismentController;

        /// <summary>
        /// Set once Init passes its guards. Until then ShowBanners and HideBanners do nothing, and
        /// any later Init call returns early.
        /// </summary>
        private bool _isInitialized;
        private AdType _bannerType;

        private bool _bannerLoaded = false;
        private bool _bannerShowed = false;

        public virtual void Init(AdType bannerType)
        {
            if (_contentService.IsPaidVersion || _contentService.IsUnlockAll)
            {
                return;
            }

            if ((bannerType != AdType.Banner_bottom && bannerType != AdType.Banner_top) || 
                    _advertismentController.AdsDisabled || _isInitialized)
            {
                return;
            }

            AdvertismentController.DebugMessage($"AdvertismentBannerController init");
            _isInitialized = true;
            _bannerType = bannerType;

            // Subscribed before the availability check, so a banner that finishes loading after
            // this point is still caught.
            _advertismentController.OnLoaded += OnAdvertismentLoaded;
            _advertismentController.OnShowed += OnAdvertismentShow;

            if (_advertismentController.IsInitialized)
            {
                if (_advertismentController.IsAvailable(_bannerType))
                {
                    AdvertismentController.DebugMessage($"AdvertismentBannerController already loaded");
                    _bannerLoaded = true;
                    ShowBanners();
                }
            }
            else
            {
                AdvertismentController.DebugMessage($"AdvertismentBannerController waiting for banner loading...");
            }

            _contentService.OnUnlockAll += HideBanners;
        }

        private void OnAdvertismentLoaded(AdType adType)
        {
            // Either banner type counts as loaded, not only the one passed to Init, and
            // ShowBanners then shows _bannerType.
            if (adType == AdType.Banner_bottom || adType == AdType.Banner_top)
            {
                if (_bannerShowed)
                    return;

                if (_contentService.IsPaidVersion || _contentService.IsUnlockAll)
                {
                    return;
                }

                if (_advertismentController.AdsDisabled)
                {
                    return;
                }

                _bannerLoaded = true;
                ShowBanners();
            }
        }

        private void OnAdvertismentShow(AdType adType)
        {
            if (adType == AdType.Banner_bottom || adType == AdType.Banner_top)
            {
                if (!_bannerShowed)
                {
                    _bannerShowed = true;
                    // From here on no load or show event reaches this object, so a banner is shown
                    // through these handlers at most once.
                    _advertismentController.OnLoaded -= OnAdvertismentLoaded;
                    _advertismentController.OnShowed -= OnAdvertismentShow;
                }
            }
        }

        public virtual void ShowBanners()
        {
            if (!_isInitialized || _bannerShowed || !_bannerLoaded)
            {
                return;
            }

            "Show banners".LogEditor(Color.red);

            _advertismentController.ShowBanner(_bannerType);
        }

        public virtual void HideBanners()
        {
            if (!_isInitialized)
            {
                return;
            }

            "Hide banners".LogEditor(Color.red);

            // Hiding leaves _bannerShowed set, so ShowBanners will not show this banner again.
            _advertismentController.Hide(_bannerType);

            _contentService.OnUnlockAll -= HideBanners;
        }
    }
}
