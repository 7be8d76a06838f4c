// The one test switch shared by the ad network stand-ins (GoogleMobileAds.cs, AudienceNetwork.cs,
// Nend.cs). Only tests set it.
public static class AdStandIn
{
    /// <summary>
    /// When true, the next interstitial shown (any network) is clicked before it closes; showing it
    /// clears the switch. Banners never take it.
    /// </summary>
    public static bool ClickNextAd;

    /// <summary>Reads and clears the switch.</summary>
    internal static bool TakeClick()
    {
        bool click = ClickNextAd;
        ClickNextAd = false;
        return click;
    }
}
