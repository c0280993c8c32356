namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;
    using System;

    // Asynchronous interface for a native ad loader.
    public interface IAdLoaderClient
    {
        // Akin to OnCustomNativeTemplateAdLoaded.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Akin to OnAdFailedToLoad.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Loads the ad.
        void LoadAd(AdRequest request);
    }
}
