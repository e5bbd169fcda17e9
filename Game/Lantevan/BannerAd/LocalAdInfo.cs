/*
 * Stores, as one JSON string in PlayerPrefs, the list of ad packages the feature-ad picker has
 * recorded, with a show count for each. LoadLocalAdInfoPackage and Save round-trip the whole list
 * through LitJson, and lookups go by package name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lantevan.BannerAd
{
    public class LocalAdInfoPackage
    {
        /// <summary>
        /// Public and initialized, so LitJson can map it and a new package starts with an empty
        /// list.
        /// </summary>
        public List<LocalAdInfo> localAdInfoList = new List<LocalAdInfo>();
        public static string LOCAL_AD_INFO_PACKAGE_PREFERENCE = "bannerad_localAdInfoPackage_preference";
        public static string CURRENT_FEATURE_AD_INFO_PREFERENCE = "bannerad_currentFeaturedAd_preference";

        public static LocalAdInfoPackage LoadLocalAdInfoPackage()
        {
            // When nothing is stored, an empty string is parsed; the caller treats a null result
            // as no saved data.
            string jsonString = UnityEngine.PlayerPrefs.GetString(LOCAL_AD_INFO_PACKAGE_PREFERENCE, string.Empty);
            return LitJson.JsonMapper.ToObject<LocalAdInfoPackage>(jsonString);
        }

        public void Save()
        {
            string json = LitJson.JsonMapper.ToJson(this);
            UnityEngine.PlayerPrefs.SetString(LOCAL_AD_INFO_PACKAGE_PREFERENCE, json);
        }
        /// <summary>
        /// Returns the first entry with a matching packageName, or null, by a linear scan.
        /// </summary>
        public LocalAdInfo Contains(string pkgName)
        {
            for (int i = 0; i < localAdInfoList.Count; i++)
            {
                LocalAdInfo info = localAdInfoList[i];
                if (info.packageName == pkgName)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the first entry with the same packageName and returns at once, so the foreach
        /// never resumes over the changed list.
        /// </summary>
        public void Remove(LocalAdInfo info)
        {
            foreach (LocalAdInfo item in localAdInfoList)
            {
                if (item.Equals(info))
                {
                    localAdInfoList.Remove(item);
                    return;
                }
            }
        }

    }
    public class LocalAdInfo
    {
        public string packageName;
        public int showCount;

        /// <summary>
        /// The parameterless constructor lets LitJson create entries when it deserializes.
        /// </summary>
        public LocalAdInfo()
        {
            this.showCount = 0;
        }

        public LocalAdInfo(string packageName)
        {
            this.packageName = packageName;
            this.showCount = 0;
        }

        /// <summary>
        /// Matches on packageName only, so entries with different showCount compare equal. This is
        /// an overload taking LocalAdInfo, not an override of object.Equals.
        /// </summary>
        public bool Equals(LocalAdInfo info)
        {
            if (packageName == info.packageName)
            {
                return true;
            }
            return false;
        }
        public void DebugPrint()
        {
            Debug.Log(packageName);
        }
    }
}
