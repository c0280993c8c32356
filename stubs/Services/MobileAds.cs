// Stand-in for the mobile ads SDK (GoogleMobileAds.Api): no ad network is reached. An interstitial
// loads at once, and showing it opens and closes it and logs that an ad was shown.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => UnityEngine.Debug.Log("Mobile ads initialised: " + appId);
    }

    public class AdRequest
    {
        public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();

        public class Builder
        {
            readonly AdRequest request = new AdRequest();
            public Builder AddExtra(string key, string value) { request.Extras[key] = value; return this; }
            public AdRequest Build() => request;
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs { }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        /// <summary>
        /// The request is ignored and the ad counts as loaded at once, with OnAdLoaded raised
        /// before LoadAd returns. The real SDK loads over the network later and can raise
        /// OnAdFailedToLoad, which never fires here.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        public void Destroy() => loaded = false;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            UnityEngine.Debug.Log("Interstitial ad shown: " + adUnitId);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
