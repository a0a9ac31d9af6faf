/*
 * Wraps the Appodeal SDK for non-skippable video, banner and interstitial ads, and this component
 * serves as the listener for all three. Start configures and initializes the SDK. Each Show method
 * displays an ad only when the SDK reports that type as loaded. ShowNonSkippableVideo stores a
 * shop item index and a double-points flag. The finished-video callback reads them later to either
 * count down that item's video unlock or broadcast a double-points reward. The banner callbacks
 * try to show the bottom banner after every load result.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class AdsScriptAppodeal : MonoBehaviour, INonSkippableVideoAdListener, IBannerAdListener, IInterstitialAdListener
{
    /// <summary>
    /// Shop item index of the most recently requested video; onNonSkippableVideoFinished uses it to
    /// pick the VideoUnlock counter.
    /// </summary>
    private int index;
    /// <summary>
    /// When true, the next finished video grants double points instead of an unlock step; it is
    /// cleared after that broadcast.
    /// </summary>
    private bool _doublePoints;

    /// <summary>
    /// Application key set in the Inspector and passed to initialize.
    /// </summary>
    public string AppId;

    private void Start()
    {
        // These network and permission settings are applied before initialize, so they are already
        // set when the SDK starts.
        Appodeal.disableNetwork("mmedia");
        Appodeal.disableNetwork("inmobi");

       Appodeal.disableLocationPermissionCheck();
        Appodeal.setTesting(false); // Only for test devices. Set false before application release

        // Initialize Appodeal SDK
        Appodeal.initialize(AppId, Appodeal.NON_SKIPPABLE_VIDEO | Appodeal.BANNER | Appodeal.INTERSTITIAL);
        // Registering this object routes the SDK's events to the handler methods below.
        Appodeal.setNonSkippableVideoCallbacks(this);
        Appodeal.setBannerCallbacks(this);
        Appodeal.setInterstitialCallbacks(this);
    }

    /// <summary>
    /// Does nothing if no banner is cached; the banner load callbacks call this again, so a later
    /// load can still display it.
    /// </summary>
    void ShowBanner()
    {
        // Show banner when it's loaded

        if (Appodeal.isLoaded(Appodeal.BANNER))
        {
            Appodeal.show(Appodeal.BANNER_BOTTOM);
        }
    }

    /// <summary>
    /// Tells the SDK the app resumed each time focus returns; losing focus is ignored here.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            Appodeal.onResume();
        }
    }

    public void ShowInterstitial()
    {
        // Show interstitial when it's loaded

        if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
        {
            Appodeal.show(Appodeal.INTERSTITIAL);
        }
    }


    /// <summary>
    /// The index and flag are stored even when no video is ready, so they stay set for the next
    /// finished callback. Example: ShowNonSkippableVideo(3, false) with a loaded video shows it,
    /// and on completion item 3's counter drops by one.
    /// </summary>
    public void ShowNonSkippableVideo(int i, bool doublePoints)
    {
        // Show non skippable video when it's loaded
        index = i;
        _doublePoints = doublePoints;
        if (Appodeal.isLoaded(Appodeal.NON_SKIPPABLE_VIDEO))
        {
            Appodeal.show(Appodeal.NON_SKIPPABLE_VIDEO);
        }
    }


    #region InterstitialAd callback handlers
    public void onInterstitialClicked()
    {
        print("interstitial clicked");
    }

    public void onInterstitialClosed()
    {
        print("interstitial closed");
    }

    public void onInterstitialFailedToLoad()
    {
        print("interstitial failed to load");
    }

    public void onInterstitialLoaded(bool loaded)
    {
        //callback returns if ad is precache (loaded == true), or not (loaded == false); 
        if (loaded)
        {
            print("interstitial loaded");
        }
        else
        {
            print("interstitial not loaded yet");
        }
    }

    public void onInterstitialShown()
    {
        print("interstitial shown!");
    }
    #endregion

    #region BannerAd callback handlers
    public void onBannerClicked()
    {
        print("banner clicked");
    }

    public void onBannerFailedToLoad()
    {
        print("banner failed to load");
        // After a failed load, this shows a banner only if isLoaded still finds one cached.
        ShowBanner();
    }

    /// <summary>
    /// Both branches call ShowBanner, and the isLoaded check inside it decides whether anything is
    /// shown.
    /// </summary>
    public void onBannerLoaded(bool loaded)
    {
        //callback returns if ad is precache (loaded == true), or not (loaded == false);
        if (loaded)
        {
            print("banner loaded");
            ShowBanner();
        }
        else
        {
            print("banner not loaded");
            ShowBanner();
        }
    }

    public void onBannerShown()
    {
        print("banner shown");
    }
    #endregion

    #region  NonSkippableVideoAd callback handlers
    public void onNonSkippableVideoLoaded()
    {
        print("video loaded");
    }

    public void onNonSkippableVideoFailedToLoad()
    {
        print("video failed to load");
    }

    public void onNonSkippableVideoShown()
    {
        print("video shown");
    }

    /// <summary>
    /// Closing is only logged; the reward is granted in onNonSkippableVideoFinished.
    /// </summary>
    public void onNonSkippableVideoClosed(bool closed)
    {
        //callback returns if ad was closed (closed == true), or not (closed == false);
        if (closed)
        {
            print("video closed");
        }
        else
        {
            print("video not closed");
        }
    }

    /// <summary>
    /// The reward path is chosen by _doublePoints, which ShowNonSkippableVideo set last.
    /// </summary>
    public void onNonSkippableVideoFinished()
    {
        if (!_doublePoints)
        {
            print("video finished! Here's your reward!");
            // Example: a counter of 2 becomes 1 after one video and 0 after the next, and that
            // second video triggers unlockItem. The save comes before the broadcasts, so the
            // stored settings already hold the new count.
            PlayerGameSettings.Instance.VideoUnlock[index]--;
            PlayerGameSettings.Instance.SaveToJSON(Application.persistentDataPath + "/settings.json");
            Messenger<int>.Broadcast("updateShopText", index);
            if (PlayerGameSettings.Instance.VideoUnlock[index] <= 0)
            {
                Messenger<int>.Broadcast("unlockItem", index);
            }
        }
        else
        {
            Messenger.Broadcast("doublePoints");
            // The flag is cleared so a later finished video does not repeat the double-points
            // reward unless it is requested again.
            _doublePoints = false;
        }
    }
    #endregion

}
