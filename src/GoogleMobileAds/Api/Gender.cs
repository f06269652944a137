namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the gender.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Gender value that can be sent with an ad request.
        /// </summary>
        Unknown,  // The user's gender is not known.
        Male,     // The user is male.
        Female    // The user is female.
    };
}
