/*
 * Holds the fixed external-storage folders for cached ad images and checks whether files exist
 * there. The static constructor creates both folders on first use of the class, so any member
 * access makes sure they exist.
 */
using UnityEngine;
using System.IO;

namespace Lantevan.BannerAd
{
    public class GameAdCache
    {
        public static string CACHE_ROOT { get { return "/sdcard/.gameAd/"; } }
        public static string CACHE_ICON_ROOT { get { return CACHE_ROOT + "icon/"; } }

        static GameAdCache()
        {
            EnsureFolder();
        }

        public static void EnsureFolder()
        {
            if (!Directory.Exists(CACHE_ROOT))
            {
                Directory.CreateDirectory(CACHE_ROOT);
            }
            if (!Directory.Exists(CACHE_ICON_ROOT))
            {
                Directory.CreateDirectory(CACHE_ICON_ROOT);
            }
        }

        /// <summary>
        /// fileName is appended as given; FTGameAdLoader checks that the name stays inside the icon
        /// folder before calling this.
        /// </summary>
        public static bool ExistIcon(string fileName)
        {
            return File.Exists(CACHE_ICON_ROOT + fileName);
        }

        public static bool Exist(string filename)
        {
            return File.Exists(CACHE_ROOT + filename);
        }
    }
}
