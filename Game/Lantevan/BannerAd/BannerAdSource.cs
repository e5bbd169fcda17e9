/*
 * Stores one banner ad as read-only data: an icon, store and web links, a package name, a
 * description, a game name and a layout flag. All of it is set in the constructor.
 */
using UnityEngine;

namespace Lantevan.BannerAd
{
    public class BannerAdSource
    {
        Texture2D _icon;
        /// <summary>
        /// The click handlers open marketLink, or httpLink on iOS builds, except where they open
        /// marketLink unconditionally.
        /// </summary>
        string _marketLink;
        string _httpLink;
        string _packageName;
        string _desc;
        string _gameName;
        /// <summary>
        /// When true, the display code treats the icon as one clickable banner. When false, it
        /// draws the icon beside the title and description text, with a download button.
        /// </summary>
        public readonly bool isBannerBar;
        
        public BannerAdSource(Texture2D tex, string marketLink, string httpLink, string packageName, string desc, string gameName,bool isBannerBar)
        {
            _icon = tex;
            _marketLink = marketLink;
            _httpLink = httpLink;
            _packageName = packageName;
		    _desc = desc;
		    _gameName = gameName;
            this.isBannerBar = isBannerBar;
        }

        public Texture2D icon
        {
            get
            {
                return _icon;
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
		public string desc
		{
			get
			{
				return _desc;	
			}
		}
		
		public string gameName
		{
			get
			{
				return _gameName;	
			}
		}
    }
}
