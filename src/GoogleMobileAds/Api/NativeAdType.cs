namespace GoogleMobileAds.Api
{
    // Native ad template type.
    public enum NativeAdType
    {
        /// <summary>
        /// Sole member, and therefore the default value of NativeAdType.
        /// </summary>
        CustomTemplate
    }
}
