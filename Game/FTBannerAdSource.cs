/*
 * Holds one shared instance, built by the static constructor, that collects banner ad sources and
 * a single feature ad. Display components read the banner list by reference, so ads added later
 * still reach them.
 */
using Lantevan.BannerAd;
using System.Collections.Generic;
using UnityEngine;

public class FTBannerAdSource
{
	static FTBannerAdSource _instance;
	
	List<BannerAdSource> _bannerAds;
    FeatureADSource _featureAdSrc;
	
	public FTBannerAdSource()
	{
		_bannerAds = new List<BannerAdSource>();
	}
	
	static FTBannerAdSource()
	{
		if(_instance == null)
			_instance = new FTBannerAdSource();
	}
	
	public static FTBannerAdSource instance
	{
		get
		{
			return _instance;
		}
	}
    public FeatureADSource featureAd
    {
        get
        {
            return _featureAdSrc;
        }
    }

    public void SetFeatureAd(Texture2D tex, string marketLink, string httpLink, string packageName)
    {
        // Each call replaces the previous feature ad.
        _featureAdSrc = new FeatureADSource(tex, marketLink, httpLink, packageName);
    }
	
	public void AddBannerAds(BannerAdSource src)
	{
		_bannerAds.Add(src);
	}
	
	public List<BannerAdSource> icons
	{
		get
		{
			// Returns the live list, not a copy.
			return _bannerAds;
		}
	}
}
