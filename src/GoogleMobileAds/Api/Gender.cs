namespace GoogleMobileAds.Api
{
    // Represents the gender of the user for the purpose of ad personalization.
    public enum Gender
    {
        /// <summary>
        /// First member, so it is the default value of Gender.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}
