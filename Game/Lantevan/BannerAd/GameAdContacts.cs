/*
 * Collects PlayerPrefs key names for banner ad settings. It also builds the cache path of a
 * feature ad image from its package name and the screen orientation.
 */
using Lantevan.Base;

namespace Lantevan.BannerAd
{
    public static class GameADContacts
    {

        #region preferencekeys
        public const string GAME_AD_VERSION_PREFERENCE = "bannerad_game_ad_version_preference";
        public const string GAME_AD_VERSION = "bannerad_game_ad_version";
        public const string GAME_AD_MARKETLINK = "bannerad_game_ad_marketlink";
        public const string GAME_AD_ISCLICKED = "bannerad_game_ad_isclicked";
        public const string GAME_AD_HTTPLINK = "bannerad_game_ad_httplink";
        public const string GAME_AD_FULL_MARKETLINK = "bannerad_game_ad_full_marketlink";

        public const string LOCAL_AD_INFO_PREFERENCE = "bannerad_local_ad_info_preference";

        #endregion preferencekeys

        public const string SUFFIX_PORTRAIT = "_PORTRAIT.jpg";
        public const string SUFFIX_LANDSCAPE = "_LANDSCAPE.jpg";
        /// <summary>
        /// Reads ScreenUtil.isPortrait as it stands; that field is refreshed only by ScreenUtil's
        /// static constructor and its rate getters.
        /// </summary>
        public static string currentFeatureAdSuffix
        {
            get
            {
                return ScreenUtil.isPortrait ? SUFFIX_PORTRAIT : SUFFIX_LANDSCAPE;
            }
        }

        /// <summary>
        /// Package com.x.game in portrait gives CACHE_ROOT + "com.x.game_PORTRAIT.jpg". The name is
        /// inserted as is, so FTGameAdLoader checks that the result stays under CACHE_ROOT.
        /// </summary>
        public static string GenerateSavePathBy(string packageName, bool isPortrait)
        {
            return GameAdCache.CACHE_ROOT + packageName + (isPortrait ? SUFFIX_PORTRAIT : SUFFIX_LANDSCAPE);
        }

    }
}
