/*
 * Stores the single full-screen feature ad as read-only data: its texture, store link, web link
 * and package name, all set once in the constructor. GameAdShow matches packageName against
 * locally stored ad records.
 */
using UnityEngine;

namespace Lantevan.BannerAd
{
    public class FeatureADSource
    {
        Texture2D _featureAd;
        string _marketLink;
        string _httpLink;
        string _packageName;

        public FeatureADSource(Texture2D texture, string marketLink, string httpLink, string packageName)
        {
            _featureAd = texture;
            _marketLink = marketLink;
            _httpLink = httpLink;
            _packageName = packageName;
        }

        /// <summary>
        /// GameAdShow draws this texture stretched to the standard screen size.
        /// </summary>
        public Texture2D ad
        {
            get
            {
                return _featureAd;
            }
        }
        public string marketLink
        {
            get
            {
                return _marketLink;
            }
        }
        public string httpLink
        {
            get
            {
                return _httpLink;
            }
        }
        public string packageName
        {
            get
            {
                return _packageName;
            }
        }
    }
}
