// Stand-in for the Appodeal Unity plug-in's listener interfaces (AppodealAds.Unity.Common): the
// callbacks the game's AppodealAdBehavior implements, nothing more.
namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// Callback contracts for the ad types: load, failure, show and, where declared, click, finish
    /// and close, plus the two permission answers given as int results.
    /// </summary>
    public interface IBannerAdListener
    {
        void onBannerLoaded(bool isPrecache);
        void onBannerFailedToLoad();
        void onBannerShown();
        void onBannerClicked();
    }

    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool precached);
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
    }

    public interface INonSkippableVideoAdListener
    {
        void onNonSkippableVideoLoaded(bool precached);
        void onNonSkippableVideoFailedToLoad();
        void onNonSkippableVideoShown();
        void onNonSkippableVideoFinished();
        void onNonSkippableVideoClosed(bool finished);
    }

    public interface IPermissionGrantedListener
    {
        void writeExternalStorageResponse(int result);
        void accessCoarseLocationResponse(int result);
    }
}
