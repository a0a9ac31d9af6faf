// Stand-in for the Appodeal ad service; not Appodeal itself. No ad network is reached: an ad
// "loads" a frame after initialize when an app key is given, and showing it only calls the
// listeners back.
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
    }

    public interface IBannerAdListener
    {
        void onBannerLoaded(bool isPrecache);
        void onBannerFailedToLoad();
        void onBannerShown();
        void onBannerClicked();
    }

    public interface INonSkippableVideoAdListener
    {
        void onNonSkippableVideoLoaded();
        void onNonSkippableVideoFailedToLoad();
        void onNonSkippableVideoShown();
        void onNonSkippableVideoFinished();
        void onNonSkippableVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    using AppodealAds.Unity.Common;

    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int BANNER = 2;
        public const int NON_SKIPPABLE_VIDEO = 4;
        public const int BANNER_BOTTOM = 8;

        private static int loaded;
        private static IInterstitialAdListener interstitialListener;
        private static IBannerAdListener bannerListener;
        private static INonSkippableVideoAdListener videoListener;

        /// <summary>
        /// These four have empty bodies here; in the Appodeal SDK they disable an ad network, skip
        /// the location permission check, switch test mode and handle the app resuming.
        /// </summary>
        public static void disableNetwork(string network) { }
        public static void disableLocationPermissionCheck() { }
        public static void setTesting(bool test) { }
        public static void onResume() { }

        public static void initialize(string appKey, int adTypes)
        {
            loaded = 0;
            FrameLoop.Later(() =>
            {
                bool ok = !string.IsNullOrEmpty(appKey);
                if (ok) loaded = adTypes;
                if ((adTypes & INTERSTITIAL) != 0)
                {
                    if (ok) interstitialListener?.onInterstitialLoaded(true);
                    else interstitialListener?.onInterstitialFailedToLoad();
                }
                if ((adTypes & BANNER) != 0)
                {
                    if (ok) bannerListener?.onBannerLoaded(true);
                    else bannerListener?.onBannerFailedToLoad();
                }
                if ((adTypes & NON_SKIPPABLE_VIDEO) != 0)
                {
                    if (ok) videoListener?.onNonSkippableVideoLoaded();
                    else videoListener?.onNonSkippableVideoFailedToLoad();
                }
            });
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener) => interstitialListener = listener;
        public static void setBannerCallbacks(IBannerAdListener listener) => bannerListener = listener;
        public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener) => videoListener = listener;

        public static bool isLoaded(int adTypes) => (loaded & adTypes) == adTypes;

        /// <summary>A video is watched to its end; an interstitial is closed at once.</summary>
        public static void show(int adTypes)
        {
            if ((adTypes & BANNER_BOTTOM) != 0 && isLoaded(BANNER)) bannerListener?.onBannerShown();
            if ((adTypes & INTERSTITIAL) != 0 && isLoaded(INTERSTITIAL))
            {
                interstitialListener?.onInterstitialShown();
                interstitialListener?.onInterstitialClosed();
            }
            if ((adTypes & NON_SKIPPABLE_VIDEO) != 0 && isLoaded(NON_SKIPPABLE_VIDEO))
            {
                videoListener?.onNonSkippableVideoShown();
                videoListener?.onNonSkippableVideoFinished();
                videoListener?.onNonSkippableVideoClosed(true);
            }
        }
    }
}
