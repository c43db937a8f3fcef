/*
 * Shared static strings and one duration used across the game.
 */
namespace TeltaNix.Manager
{
    public class Constants
    {

        public static float NoAdsWithVideoDuration = 900f; // 15 minutes

        public static string PREF_KEY_PLAY_TIMES = "PREF_KEY_PLAY_TIMES";
        public static string PREF_KEY_TUTORIAL_SHOWN = "PREF_KEY_TUTORIAL_SHOWN";

        /// <summary>
        /// Format patterns in which {0:d} takes an integer written in decimal. For example,
        /// string.Format(SAVE_FORMAT_LEVEL, 2, 7) yields "level-2-7". The two special entries have
        /// no placeholders and are used as they are.
        /// </summary>
        public static string SAVE_FORMAT_CATEGORY_UNLOCK_PROGRESS = "category-{0:d}";
        public static string SAVE_FORMAT_LEVEL = "level-{0:d}-{1:d}";
        public static string SAVE_FORMAT_CURRENCY = "currency-{0:d}";
        public static string SAVE_FORMAT_SPECIAL_DAILY_REWARD = "special-daily-reward";
        public static string SAVE_FORMAT_SPECIAL_SPIN_WHEEL = "special-spin-wheel";

        /// <summary>
        /// Each localization key's text equals its field name.
        /// </summary>
        public static string LOCALIZATION_KEY_LEVEL_LABEL = "LOCALIZATION_KEY_LEVEL_LABEL";
        public static string LOCALIZATION_KEY_LEVEL_LABEL_WITHOUT_CATEGORY = "LOCALIZATION_KEY_LEVEL_LABEL_WITHOUT_CATEGORY";
        public static string LOCALIZATION_KEY_ALREADY_NO_ADS = "LOCALIZATION_KEY_ALREADY_NO_ADS";
        public static string LOCALIZATION_KEY_NO_VIDEO = "LOCALIZATION_KEY_NO_VIDEO";
        public static string LOCALIZATION_KEY_VIDEO_NOT_FINISH = "LOCALIZATION_KEY_VIDEO_NOT_FINISH";
        public static string LOCALIZATION_KEY_NOT_ENOUGH_COIN = "LOCALIZATION_KEY_NOT_ENOUGH_COIN";
        public static string LOCALIZATION_KEY_ALL_ITEM_UNLOCKED = "LOCALIZATION_KEY_ALL_ITEM_UNLOCKED";
    }
}
