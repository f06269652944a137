namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the position for new ads that appear on the screen.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Where a banner ad is placed on screen.
        /// </summary>
        Top,    // Appear on the top of the screen.
        Bottom  // Appear on the bottom of the screen.
    };
}
