/// <summary>
/// Gathers key strings for settings, first-open and daily-gift state, currencies, level, ball and
/// reward progress, rating and offer state, so code that reads or writes a key uses the same
/// spelling. The fields are mutable statics, not constants.
/// </summary>
public static class KeyString
{
    public static string KEY_REMOVE_ADS = "key_remove_ads";

    public static string KEY_SETTING_SOUND = "key_setting_sound";
    public static string KEY_SETTING_MUSIC = "key_setting_music";
    public static string KEY_SETTING_VIBRATE = "key_setting_vibrate";
    public static string KEY_SETTING_TUTORIAL = "key_setting_tutorial";

    public static string KEY_FIRST_OPEN = "key_first_open";
    public static string KEY_DAILY_GIFT = "key_daily_gift";
    public static string KEY_DAILY_COUNT = "key_daily_count";

    public static string KEY_STAR = "key_star";
    public static string KEY_DIAMOND = "key_diamond";
    public static string KEY_CURRENT_LEVEL = "key_current_level";
    public static string KEY_USING_BALL = "key_using_ball";
    public static string KEY_BOOSTER = "key_booster";
    public static string KEY_REWARD_PROGRESS = "key_reward_progress";
    /// <summary>
    /// Like KEY_BALL_UNLOCKED and KEY_OFFER_STATE, this value ends with an underscore, unlike the
    /// other keys, which suits joining it to a suffix rather than using it alone.
    /// </summary>
    public static string KEY_STAR_LEVEL = "key_star_level_";
    public static string KEY_BALL_UNLOCKED = "key_ball_unlocked_";
    public static string KEY_RATE_US = "key_rate_us";
    public static string KEY_OFFER_STATE = "key_offer_state_";
}
