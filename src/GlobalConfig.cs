/// <summary>
/// Holds shared settings: purchase amounts and price labels, a leaderboard ID, ad unit IDs, a debug
/// flag and upper limits for levels, ball skins and offer packs. These are static fields that are
/// neither const nor readonly, so any code can reassign them at runtime.
/// </summary>
public static class GlobalConfig
{
    /// <summary>
    /// Six amounts, the same count as the six labels in IAP_PRICE.
    /// </summary>
    public static int[] IAP_VALUE = { 1200, 2200, 4800, 15600, 28000, 68000 };
    public static int[] PACK_VALUE = { 4000, 12000 };
    public static int[] STARTERPACK_VALUE = { 4000, 5000 };

    public static string[] IAP_PRICE = { "$2.99", "$4.99", "$9.99", "$29.99", "$49.99", "$99.99" };
    public static string[] PACK_PRICE = { "$19.99", "$49.99" };
    public static string[] STARTERPACK_PRICE = {"$1.99", "$9.99"};

    public static string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

    public static string ADMOB_APP_ID = "YOUR_ADMOB_APP_ID";
    public static string BANNER_ADS_ID = "YOUR_BANNER_AD_UNIT_ID";
    public static string INTERSTITIAL_ADS_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    public static string REWARD_ADS_ID = "YOUR_REWARDED_AD_UNIT_ID";

    public static bool isDebugMode = false;

    public static int MAX_LEVEL = 3000;
    public static int MAX_BALL_SKIN = 24;
    /// <summary>
    /// Equals the two entries in both PACK_VALUE and PACK_PRICE.
    /// </summary>
    public static int MAX_OFFER_PACK = 2;
}
