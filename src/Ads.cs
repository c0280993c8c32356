/*
 * Keeps one persistent interstitial ad object across scenes and shows ads at most once every 80
 * seconds. Start initializes the Mobile Ads SDK and loads the first ad. ShowAd either shows a
 * loaded ad or starts a new load. When an ad closes, the close handler requests the next one, so a
 * fresh ad is usually ready. Players who removed ads never get a request or a show. adOpen reports
 * whether an ad is on screen.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class Ads : MonoBehaviour
{
    /// <summary>
    /// Set by the first Ads to run Start. Any later copy destroys its own GameObject, so one ad
    /// object survives scene loads.
    /// </summary>
    public static Ads instance;
    private bool isInEU;

    private InterstitialAd interstitial;

    string appIDiOS = "YOUR_ADMOB_IOS_APP_ID";
    string appIDAndroid = "YOUR_ADMOB_ANDROID_APP_ID";

    string adIDiOSLive = "YOUR_ADMOB_IOS_INTERSTITIAL_ID";
    string adIDAndroidLive = "YOUR_ADMOB_ANDROID_INTERSTITIAL_ID";
    string adIDAndroidTest = "ca-app-pub-3940256099942544/1033173712";

    /// <summary>
    /// Starts far in the past so the first ShowAd always passes the 80 second gap check.
    /// </summary>
    float lastAdShowTime = -999999;

    void Start()
    {
        if(instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }

        adOpen = false;

        Debug.Log("Ad object created. " + instance);

        string appId = appIDAndroid;
        MobileAds.Initialize(appId);

        RequestInterstitial();
    }

    public void RequestInterstitial()
    {
        Debug.Log("Request interstitial.");

        if (Settings.GetRemovedAds())
        {
            return;
        }


        // Debug builds load the test ad unit and release builds load the live one.
        string adUnitId = UnityEngine.Debug.isDebugBuild ? adIDAndroidTest : adIDAndroidLive;

        // Releases the previous ad before a new InterstitialAd is initialized.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(adUnitId);

        // A freshly created ad has not opened yet, so any open state left from the previous ad is
        // cleared.
        adOpen = false;

        // Called when an ad request has successfully loaded.
        interstitial.OnAdLoaded += HandleOnAdLoaded;
        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        // Called when an ad is shown.
        interstitial.OnAdOpening += HandleOnAdOpened;
        // Called when the ad is closed.
        interstitial.OnAdClosed += HandleOnAdClosed;
        // Called when the ad click caused the user to leave the application.
        interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplication;
        
        // A GetNPA value of 1 sends the "npa" extra as "0". Any other value sends "1", which asks
        // for non-personalized ads.
        string nonPersonalizedAds = Settings.GetNPA() == 1 ? "0" : "1";

        AdRequest request = new AdRequest.Builder().AddExtra("npa", nonPersonalizedAds).Build();

        interstitial.LoadAd(request);

        Debug.Log("Loading live ad request. NPA settings " + nonPersonalizedAds);
    }

    public void ShowAd()
    {
        if(Settings.GetRemovedAds())
        {
            Debug.Log("Skipping ad. Purchased and not debug.");
            return;
        }

        // If no ad is ready, this starts a new load and shows nothing. A later ShowAd call can
        // show the ad once it has loaded.
        if(!interstitial.IsLoaded())
        {
            RequestInterstitial();
            return;
        }

        float timeSinceLastAd = Time.time - lastAdShowTime;

        // Example: with the last show at Time.time 100, a call at 150 gives 50 and is skipped,
        // while a call at 190 gives 90 and shows.
        if (timeSinceLastAd < 80)
        {
            Debug.Log("Skipping ad. Time since last: " + timeSinceLastAd);
            return;
        }

        Debug.Log("Time since last: " + timeSinceLastAd + "   Try to show ad. Loaded: " + interstitial.IsLoaded());

        // The time is recorded before Show, so the 80 second gap counts from this attempt.
        lastAdShowTime = Time.time;
        interstitial.Show();
    }

    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        print("HandleAdLoaded event received");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: "
                            + args.Message);
    }

    /// <summary>
    /// Set by the opening event and cleared by the closing event. It is also reset each time a new
    /// ad is requested.
    /// </summary>
    public bool adOpen { get; private set; }

    public void HandleOnAdOpened(object sender, System.EventArgs args)
    {
        adOpen = true;
        print("Ad opened.");
    }

    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        adOpen = false;
        print("HandleAdClosed event received");
        // Requesting here starts loading the next ad as soon as this one is dismissed.
        RequestInterstitial();
    }

    public void HandleOnAdLeavingApplication(object sender, System.EventArgs args)
    {
        print("HandleAdLeavingApplication event received");
    }
}
