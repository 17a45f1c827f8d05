// Stand-in for the Appodeal Unity plug-in's AppodealAds.Unity.Api.Appodeal (the ad SDK). No network:
// after initialize, the auto-cached ad types count as loaded and their "loaded" callbacks run.
// show() puts a full-screen ad up ("shown" callback); it stays up until the stand-in-only
// FinishShownAd() plays the user's part (watch to the end or not, then close). A video is one type
// (NON_SKIPPABLE_VIDEO is the rewarded video) and reports through the rewarded-video listener, or the
// non-skippable one when no rewarded listener is set; the reward carries no name, as with no reward
// configured. Does not declare ExtraData (the game's src has it; nothing here needs it).
using System;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public enum LogLevel { None, Verbose }

        public const int INTERSTITIAL = 3;
        public const int BANNER = 4;
        public const int NON_SKIPPABLE_VIDEO = 128;
        public const int BANNER_HORIZONTAL_CENTER = -2;

        private const int BannerTypes = 4 | 8 | 16 | 64;
        private const int KindInterstitial = 1, KindBanner = 2, KindVideo = 4;

        private static IBannerAdListener _bannerListener;
        private static IInterstitialAdListener _interstitialListener;
        private static IRewardedVideoAdListener _rewardedListener;
        private static INonSkippableVideoAdListener _nonSkippableListener;
        private static bool _initialized;
        private static int _autoCache;
        private static int _loaded;
        private static int _shown;

        /// <summary>Stand-in only: the consent passed to initialize.</summary>
        public static bool HasConsent { get; private set; }
        /// <summary>Stand-in only: whether the banner view is up.</summary>
        public static bool IsBannerShown { get; private set; }
        /// <summary>Stand-in only: the placement (tag) of the last show.</summary>
        public static string LastPlacement { get; private set; }
        /// <summary>Stand-in only: whether a full-screen ad is up.</summary>
        public static bool IsFullscreenAdShown => _shown != 0;
        public static bool IsInitialized => _initialized;

        static Appodeal()
        {
            EngineLoop.OnReset += Clear;
        }

        private static void Clear()
        {
            _bannerListener = null;
            _interstitialListener = null;
            _rewardedListener = null;
            _nonSkippableListener = null;
            _initialized = false;
            _autoCache = _loaded = _shown = 0;
            HasConsent = IsBannerShown = false;
            LastPlacement = null;
        }

        public static void setLogLevel(LogLevel logLevel) { }
        public static void setTesting(bool test) { }
        public static void disableWriteExternalStoragePermissionCheck() { }
        public static void disableLocationPermissionCheck() { }
        public static void setBannerAnimation(bool value) { }
        public static void setSmartBanners(bool value) { }

        public static void setBannerCallbacks(IBannerAdListener listener) { _bannerListener = listener; }
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) { _interstitialListener = listener; }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { _rewardedListener = listener; }
        public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener) { _nonSkippableListener = listener; }

        public static void setAutoCache(int adTypes, bool autoCache)
        {
            _autoCache = autoCache ? _autoCache | Kind(adTypes) : _autoCache & ~Kind(adTypes);
        }

        public static void initialize(string appKey, int adTypes, bool hasConsent)
        {
            if (_initialized)
                return;

            _initialized = true;
            HasConsent = hasConsent;
            Load(Kind(adTypes) & _autoCache);
        }

        public static bool isLoaded(int adTypes)
        {
            return _initialized && (_loaded & Kind(adTypes)) != 0;
        }

        public static bool showBannerView(int y, int x, string placement)
        {
            if (!_initialized || (_loaded & KindBanner) == 0)
                return false;

            LastPlacement = placement;
            IsBannerShown = true;
            _bannerListener?.onBannerShown();
            return true;
        }

        public static void hideBannerView()
        {
            IsBannerShown = false;
        }

        public static bool show(int adTypes, string placement)
        {
            int kind = Kind(adTypes) & (KindInterstitial | KindVideo);

            if (kind == 0 || _shown != 0 || !isLoaded(adTypes))
                return false;

            kind = (kind & KindVideo) != 0 && (_loaded & KindVideo) != 0 ? KindVideo : KindInterstitial;
            _loaded &= ~kind;
            _shown = kind;
            LastPlacement = placement;

            if (kind == KindInterstitial)
                _interstitialListener?.onInterstitialShown();
            else if (_rewardedListener != null)
                _rewardedListener.onRewardedVideoShown();
            else
                _nonSkippableListener?.onNonSkippableVideoShown();

            return true;
        }

        /// <summary>
        /// Banners are hidden; a full-screen ad can only be closed by the user (FinishShownAd).
        /// </summary>
        public static void hide(int adTypes)
        {
            if ((Kind(adTypes) & KindBanner) != 0)
                hideBannerView();
        }

        /// <summary>
        /// Stand-in only: the user's part for the full-screen ad that is up — watches it to the end
        /// (a video pays the reward: amount, no name) or not, then closes it. The ad type is cached
        /// again if auto-cache is on. Returns false when no ad is up.
        /// </summary>
        public static bool FinishShownAd(bool watchedToEnd = true, double rewardAmount = 1)
        {
            int kind = _shown;

            if (kind == 0)
                return false;

            _shown = 0;

            if (kind == KindInterstitial)
            {
                _interstitialListener?.onInterstitialClosed();
            }
            else if (_rewardedListener != null)
            {
                if (watchedToEnd)
                    _rewardedListener.onRewardedVideoFinished(rewardAmount, string.Empty);

                _rewardedListener.onRewardedVideoClosed(watchedToEnd);
            }
            else if (_nonSkippableListener != null)
            {
                if (watchedToEnd)
                    _nonSkippableListener.onNonSkippableVideoFinished();

                _nonSkippableListener.onNonSkippableVideoClosed(watchedToEnd);
            }

            Load(kind & _autoCache);
            return true;
        }

        private static int Kind(int adTypes)
        {
            return ((adTypes & INTERSTITIAL) != 0 ? KindInterstitial : 0)
                | ((adTypes & BannerTypes) != 0 ? KindBanner : 0)
                | ((adTypes & NON_SKIPPABLE_VIDEO) != 0 ? KindVideo : 0);
        }

        private static void Load(int kinds)
        {
            _loaded |= kinds;

            if ((kinds & KindInterstitial) != 0)
                _interstitialListener?.onInterstitialLoaded(false);

            if ((kinds & KindBanner) != 0)
                _bannerListener?.onBannerLoaded(false);

            if ((kinds & KindVideo) != 0)
            {
                _rewardedListener?.onRewardedVideoLoaded(false);
                _nonSkippableListener?.onNonSkippableVideoLoaded(false);
            }
        }
    }
}
