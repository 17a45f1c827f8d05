/*
 * Wraps the Appodeal SDK behind IAdBehavior. Init sets logging, test mode, callbacks, permission
 * checks and banner options, then holds back Appodeal.initialize until the injected IAskForConsent
 * has an answer. Show, Hide and IsAvailable map AdType values onto Appodeal ad constants, and one
 * flag stops a second banner from being shown. SDK callbacks are turned into the AdType-keyed
 * events. The tag given to Show is kept so that reward events can fall back to it when the SDK
 * gives no name.
 */
using System;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;
using Zenject;

namespace Advertisment
{
    public class AppodealAdBehavior : IBannerAdListener, IInterstitialAdListener, INonSkippableVideoAdListener, IPermissionGrantedListener, IRewardedVideoAdListener, IAdBehavior
    {
        /// <summary>
        /// Init reads this field straight away, so it must be injected before Init is called.
        /// </summary>
        [Inject]
        private readonly IAskForConsent _askForConsent;

        /// <summary>
        /// Each event starts with an empty delegate, so the callbacks can raise them without a null
        /// check.
        /// </summary>
        public event Action OnAdvertismentInit = delegate {};

        public event Action<AdType> OnLoaded = delegate {};
        public event Action<AdType> OnFailedLoad = delegate {};
        public event Action<AdType> OnClosed = delegate {};
        public event Action<AdType> OnFinished = delegate {};
        public event Action<AdType> OnShowed = delegate {};
        public event Action<AdType> OnClicked = delegate {};
        public event OnRewardRecievedDelegate OnRewardRecieved = delegate {};

        /// <summary>
        /// Set only when showBannerView reports success and cleared by Hide. While it is true, Show
        /// refuses both the top and the bottom banner.
        /// </summary>
        private bool _isBannerShowed;
        
        /// <summary>
        /// The same mask is passed to setAutoCache and to initialize, so auto-caching and
        /// initialization cover the same ad types.
        /// </summary>
        private int AdsType { get { return 195; } }
        private bool IsSmartBanners { get { return false; } }
        /// <summary>
        /// Subtracted from the bottom banner's y position. It is zero on every device except iPhone
        /// X.
        /// </summary>
        public int IPhoneXBannerOffset { get { return DeviceInfo.IsIphoneX ? 195 : 0; } }

        public void Init()
        {
            AdvertismentController.DebugMessage("AppodealAdBehavior initiating...");

            // Both flags are local constants set to false, so the log level is always None and
            // test mode is always off.
            var loggingEnabled = false;
            var testMode = false;

            Appodeal.setLogLevel(loggingEnabled ? Appodeal.LogLevel.Verbose : Appodeal.LogLevel.None);

            Appodeal.setTesting(testMode);

            // These listeners are registered before Appodeal.initialize can run, whether consent
            // already exists or arrives later.
            Appodeal.setBannerCallbacks(this);
            Appodeal.setInterstitialCallbacks(this);
            Appodeal.setRewardedVideoCallbacks(this);
            Appodeal.setNonSkippableVideoCallbacks(this);

            Appodeal.disableWriteExternalStoragePermissionCheck();
            Appodeal.disableLocationPermissionCheck();

            Appodeal.setBannerAnimation(false);
            Appodeal.setSmartBanners(IsSmartBanners);
            Appodeal.setAutoCache(AdsType, true);

            // If consent is already known, the SDK initializes at once. Otherwise initialization
            // waits for the first OnConsentAnswer.
            if(_askForConsent.ConsentExists)
            {
                AdvertismentController.DebugMessage("AppodealAdBehavior concent exists");
                ConcentCallback(_askForConsent.ConsentResult);
            }
            else
            {
                AdvertismentController.DebugMessage("AppodealAdBehavior concent not exists, waiting...");

                _askForConsent.OnConsentAnswer += ConcentCallback;
            }
        }

        private void ConcentCallback(bool hasConcent)
        {
            AdvertismentController.DebugMessage("AppodealAdBehavior Appodeal.initialize");

            // Unsubscribes itself before initializing, so a later consent answer does not call
            // Appodeal.initialize a second time.
            _askForConsent.OnConsentAnswer -= ConcentCallback;

            Appodeal.initialize(ServicesIds.AppodealApiKey, AdsType, hasConcent);
        }
        
        /// <summary>
        /// Both banner positions share one BANNER check. Rewarded is checked against the same
        /// non-skippable video type as Nonskipable. Any other AdType returns false.
        /// </summary>
        public bool IsAvailable(AdType adType)
        {
            switch (adType)
            {
                case AdType.Banner_bottom:
                case AdType.Banner_top:
                    return Appodeal.isLoaded(Appodeal.BANNER);

                case AdType.Interstitial:
                    return  Appodeal.isLoaded(Appodeal.INTERSTITIAL);

                case AdType.Nonskipable:
                    return Appodeal.isLoaded(Appodeal.NON_SKIPPABLE_VIDEO);

                case AdType.Rewarded:
                    return Appodeal.isLoaded(Appodeal.NON_SKIPPABLE_VIDEO);
            }

            return false;
        }
        
        public bool Show(AdType adType, string tag = "")
        {
            AdvertismentController.DebugMessage(string.Format("Show ad: {0}; tag: {1}", adType.ToString(), tag));

            // The tag is stored before the switch, so banner and interstitial calls also replace
            // the tag used by the reward fallback.
            _cachedTag = tag;

            switch (adType)
            {
                case AdType.Banner_bottom:

                    // While any banner is marked shown, the call returns false and shows nothing.
                    if(_isBannerShowed)
                        return false;

                    // Example: with Screen.height 1920 and Consts.BannerOffset.y 0, iPhone X gets
                    // y = 1920 + 0 - 195 = 1725 and other devices get 1920. x is the SDK's
                    // horizontal-centre value shifted by BannerOffset.x.
                    bool isBannerBottomShowed = Appodeal.showBannerView(Screen.height + Consts.BannerOffset.y - IPhoneXBannerOffset,
                                        Appodeal.BANNER_HORIZONTAL_CENTER + Consts.BannerOffset.x, "banner_view_placement");

                    // Because the flag takes the SDK's result, a failed show leaves it false and a
                    // later call can try again.
                    _isBannerShowed = isBannerBottomShowed;

                    return isBannerBottomShowed;

                case AdType.Banner_top:
                    
                    if(_isBannerShowed)
                        return false;

                    // The top banner uses BannerOffset.y directly as its y and gets no iPhone X
                    // adjustment.
                    bool isBannerTopShowed = Appodeal.showBannerView(Consts.BannerOffset.y, Appodeal.BANNER_HORIZONTAL_CENTER + Consts.BannerOffset.x, "banner_view_placement");

                    _isBannerShowed = isBannerTopShowed;

                    return isBannerTopShowed;

                case AdType.Nonskipable:
                    return Appodeal.show(Appodeal.NON_SKIPPABLE_VIDEO, tag);

                // Rewarded shows the same Appodeal video type as Nonskipable.
                case AdType.Rewarded:
                    return Appodeal.show(Appodeal.NON_SKIPPABLE_VIDEO, tag);

                case AdType.Interstitial:
                    return Appodeal.show(Appodeal.INTERSTITIAL, tag);
            }

            return false;
        }
        
        public void Hide(AdType adType)
        {
            switch (adType)
            {
                // Both banner cases call the same hideBannerView and clear the shared flag,
                // whichever position was actually shown.
                case AdType.Banner_bottom:
                {
                        Appodeal.hideBannerView();
                        _isBannerShowed = false;
                        break;
                }
                
                case AdType.Banner_top:
                {
                    Appodeal.hideBannerView();
                    _isBannerShowed = false;
                    break;
                }

                case AdType.Nonskipable:
                    Appodeal.hide(Appodeal.NON_SKIPPABLE_VIDEO);
                    break;

                case AdType.Rewarded:
                    Appodeal.hide(Appodeal.NON_SKIPPABLE_VIDEO);
                    break;

                case AdType.Interstitial:
                    Appodeal.hide(Appodeal.INTERSTITIAL);
                    break;
            }
        }

        /// <summary>
        /// Holds the tag from the last Show call, or empty before any call. onRewardedVideoFinished
        /// uses it as a fallback.
        /// </summary>
        private string _cachedTag = string.Empty;

        public void onInterstitialLoaded(bool isPrecache)
        {
            OnLoaded(AdType.Interstitial);
        }

        public void onInterstitialFailedToLoad()
        {
            OnFailedLoad(AdType.Interstitial);
        }

        public void onInterstitialShown()
        {
            OnShowed(AdType.Interstitial);
        }

        public void onInterstitialClosed()
        {
            OnClosed(AdType.Interstitial);
        }

        public void onInterstitialClicked()
        {
            OnClicked(AdType.Interstitial);
        }

        /// <summary>
        /// Banner callbacks always report Banner_bottom, even after a top banner was shown, so
        /// listeners cannot tell the two positions apart.
        /// </summary>
        public void onBannerLoaded(bool isPrecache)
        {
            OnLoaded(AdType.Banner_bottom);
        }
        
        public void onBannerFailedToLoad()
        {
            OnFailedLoad(AdType.Banner_bottom);
        }
        
        public void onBannerShown()
        {
            OnShowed(AdType.Banner_bottom);
        }
        
        public void onBannerClicked()
        {
            OnClicked(AdType.Banner_bottom);
        }

        public void onRewardedVideoLoaded(bool precached)
        {
            OnLoaded(AdType.Rewarded);
        }
        
        public void onRewardedVideoFailedToLoad()
        {
            OnFailedLoad(AdType.Rewarded);
        }
        
        public void onRewardedVideoShown()
        {
            OnShowed(AdType.Rewarded);
        }

        /// <summary>
        /// The amount is cast to int, which drops the fraction (2.9 becomes 2). A null or empty
        /// name is replaced by the cached tag. This raises OnRewardRecieved, not OnFinished.
        /// </summary>
        public void onRewardedVideoFinished(double amount, string name)
        {
            var tag = name;

            if (string.IsNullOrEmpty (tag))
                tag = _cachedTag;

            OnRewardRecieved((int) amount, tag);
        }

        /// <summary>
        /// The finished flag is ignored, and OnClosed is raised either way.
        /// </summary>
        public void onRewardedVideoClosed(bool finished)
        {
            OnClosed(AdType.Rewarded);
        }

        public void onNonSkippableVideoLoaded(bool precached)
        {
            OnLoaded(AdType.Nonskipable);
        }
        
        public void onNonSkippableVideoFailedToLoad()
        {
            OnFailedLoad(AdType.Nonskipable);
        }
        
        public void onNonSkippableVideoShown()
        {
            OnShowed(AdType.Nonskipable);
        }
        
        /// <summary>
        /// This is the only callback that raises OnFinished.
        /// </summary>
        public void onNonSkippableVideoFinished()
        {
            OnFinished(AdType.Nonskipable);
        }
        
        public void onNonSkippableVideoClosed(bool finished)
        {
            OnClosed(AdType.Nonskipable);
        }

        /// <summary>
        /// A result of 0 is logged as granted, and any other value as refused.
        /// </summary>
        public void writeExternalStorageResponse(int result)
        {
            Debug.Log(result == 0 ? "WRITE_EXTERNAL_STORAGE permission granted" : "WRITE_EXTERNAL_STORAGE permission grant refused");
        }

        public void accessCoarseLocationResponse(int result)
        {
            Debug.Log(result == 0 ? "ACCESS_COARSE_LOCATION permission granted" : "ACCESS_COARSE_LOCATION permission grant refused");
        }
    }
}
