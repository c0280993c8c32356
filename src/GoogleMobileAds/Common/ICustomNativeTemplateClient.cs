namespace GoogleMobileAds.Common
{
    using System.Collections.Generic;

    // Asynchronous interface for a custom template based native ad.
    public interface ICustomNativeTemplateClient
    {
        // Gets the template Id for this native ad.
        string GetTemplateId();

        // Gets the asset associated with the key as a byte array.
        byte[] GetImageByteArray(string key);

        // Gets the available assets for this native ad.
        List<string> GetAvailableAssetNames();

        // Gets the asset corresponding to key as a string.
        string GetText(string key);

        // Perform a click.
        void PerformClick(string assetName);

        // Record an impression.
        void RecordImpression();
    }
}
