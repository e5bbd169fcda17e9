using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using Lantevan.Transport;
using Lantevan.BannerAd;
using Lantevan.Base;

[RequireComponent(typeof(FTTransportManager))]
[AddComponentMenu("BannerAd/FTGameLoader")]
public class FTGameAdLoader : SingletonMonoBehaviour<FTGameAdLoader>
{

    /// <summary>
    /// Taken in Awake from the FTTransportManager that RequireComponent keeps on this object; after
    /// a request, its ad field holds the result.
    /// </summary>
    private AdsTransport _transport;
    private bool _isPortrait;

    private LocalAdInfoPackage _localAdInfoPkg;

    private LocalAdInfo _currentLocalFeatureAdInfo;

    public float timeout = 2f;

    /// <summary>
    /// Starts true, so isDone reads as idle before the first load. It is cleared when a run starts
    /// and set again when the run ends or the server returns nothing.
    /// </summary>
    private bool _isDone = true;

    void Awake()
    {
        _transport = GetComponent<FTTransportManager>().transport;
    }

    #region Load From Server



    /// <summary>
    /// The steps run in sequence. The server list is filtered only after the request finishes, and
    /// the feature ad coroutine is awaited before banners load.
    /// </summary>
    IEnumerator ExcuteLoadCoroutine(BannerAdRemote remote)
    {
        DebugUtil.Log("Start Load Ad from server");
        _isDone = false;
        AdsPackage adsPackage = null;
        yield return _transport.StartGetGameBannerAds(remote);
        adsPackage = _transport.ad;

        // A failed fetch still sets _isDone before ending, so callers polling isDone do not wait
        // forever.
        if (adsPackage == null)
        {
            Debug.LogError("can't get adInfo from server");
            _isDone = true;
            yield break;
        }
        DebugUtil.Log("Get AdInfo From Server Success");
        List<GameAdBanner> uninstalledList = FilterGameAdListIfInstalled(adsPackage.ads);
        // DownLoadFeatureAd returns null when no ad qualifies. Yielding null only skips a frame,
        // so the flow goes on to the banners.
        yield return DownLoadFeatureAd(uninstalledList);
        yield return StartCoroutine(LoadBannerAd(uninstalledList));
        _isDone = true;
    }

    public Coroutine StartExcuteLoad(BannerAdRemote remote)
    {
        _isDone = false;
        return StartCoroutine(ExcuteLoadCoroutine(remote));
    }

    public Coroutine StartExcuteLoadDefault()
    {
        BannerAdRemote remote = new BannerAdRemote();
        return StartExcuteLoad(remote);
    }

    public bool isDone { get { return _isDone; } }


    #endregion Load From Server

    #region LoadBannerAd

    /// <summary>
    /// Keeps server order and drops every ad whose packageName PlatformUtil reports as installed.
    /// An empty input gives an empty list.
    /// </summary>
    private List<GameAdBanner> FilterGameAdListIfInstalled(List<GameAdBanner> adsListFromServer)
    {
        List<GameAdBanner> filterdListNotInstalled = new List<GameAdBanner>();
        foreach (GameAdBanner ad in adsListFromServer)
        {
            if (!PlatformUtil.isInstalled(ad.packageName))
            {
                filterdListNotInstalled.Add(ad);
            }
        }
        return filterdListNotInstalled;
    }

    /// <summary>
    /// Stops after two ads have been handled. An ad rejected by the path check does not count, but
    /// one whose request fails does.
    /// </summary>
    IEnumerator LoadBannerAd(List<GameAdBanner> uninstalledList)
    {
        int currentAdCount = 0;
        foreach (GameAdBanner ad in uninstalledList)
        {

            string bannerLink = ad.bannerLink;
            string iconLink = ad.iconLink;
            string fileName = null;
            bool isBannerBar = false;
            // An ad with a bannerLink is shown as a banner bar; otherwise its iconLink is used.
            // The cache name is the text after the last '/', so a link ending in /ads/b.png gives
            // b.png, and a link with no '/' is used whole.
            if (!string.IsNullOrEmpty(bannerLink))
            {
                fileName = bannerLink.Substring(bannerLink.LastIndexOf("/") + 1);
                isBannerBar = true;
            }
            else
            {
                fileName = iconLink.Substring(iconLink.LastIndexOf("/") + 1);
                isBannerBar = false;
            }

            // The name comes from server data, so it must resolve inside the icon folder; a name
            // like ../x.png would not, and that ad is skipped.
            if (!IsInsideFolder(GameAdCache.CACHE_ICON_ROOT + fileName, GameAdCache.CACHE_ICON_ROOT))
            {
                Debug.LogError("Invalid icon file name:" + fileName);
                continue;
            }

            if (GameAdCache.ExistIcon(fileName))
            {
                WWW www = new WWW("file://" + GameAdCache.CACHE_ICON_ROOT + fileName);
                while (!www.isDone)
                {
                    yield return 0;
                }
                if (www.error != null)
                {
                    Debug.LogError(www.error);
                }
                else
                {
                    FTBannerAdSource.instance.AddBannerAds(new BannerAdSource(www.texture,
                                                                              ad.marketLink,
                                                                              ad.httpLink,
                                                                              ad.packageName,
                                                                              ad.desc,
                                                                              ad.gameName,
                                                                              isBannerBar));
                }
            }
            else
            {
                // Downloads from the same link that produced fileName, so the saved file matches
                // the name checked above.
                WWW www = new WWW(isBannerBar ? bannerLink : iconLink);
                while (!www.isDone)
                {
                    yield return 0;
                }
                if (www.error != null)
                {
                    Debug.LogError(www.error);
                }
                else
                {

                    // The texture is handed over before the bytes are written, so a failed write
                    // loses only the cache copy, not the ad.
                    FTBannerAdSource.instance.AddBannerAds(new BannerAdSource(www.texture,
                                                                              ad.marketLink,
                                                                              ad.httpLink,
                                                                              ad.packageName,
                                                                              ad.desc,
                                                                              ad.gameName,
                                                                              isBannerBar));

                    try
                    {
                        using (FileStream fs = new FileStream(GameAdCache.CACHE_ICON_ROOT + fileName, FileMode.Create))
                        {
                            fs.Write(www.bytes, 0, www.bytes.Length);
                        }
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError(e.StackTrace);
                    }


                }


            }
            currentAdCount++;
            if (currentAdCount >= 2)
            {
                break;
            }
        }

    }

    /// <summary>
    /// Resolves both paths to absolute form and checks that the path starts with the folder plus a
    /// trailing separator. Appending the separator keeps a sibling folder such as .gameAdX from
    /// matching .gameAd. Any exception from path resolution counts as outside.
    /// </summary>
    private static bool IsInsideFolder(string path, string folder)
    {
        try
        {
            string fullFolder = Path.GetFullPath(folder);
            if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullFolder += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(fullFolder, System.StringComparison.Ordinal);
        }
        catch (System.Exception)
        {
            return false;
        }
    }

    #endregion LoadBannerAd

    #region FeatureAd

    /// <summary>
    /// Reloads the saved list, falling back to an empty one when loading yields null. Returns the
    /// first ad that is either unrecorded (and records it now) or has showCount below 5. With
    /// counts 5 and 2, the second ad is picked. Returns null when every ad has reached 5 or the
    /// list is empty.
    /// </summary>
    private GameAdBanner GetFeatureAdForDownload(List<GameAdBanner> uninstalledGameAdList)
    {
        _localAdInfoPkg = LocalAdInfoPackage.LoadLocalAdInfoPackage();
        if (_localAdInfoPkg == null)
        {
            _localAdInfoPkg = new LocalAdInfoPackage();
        }
        foreach (GameAdBanner ad in uninstalledGameAdList)
        {
            LocalAdInfo localAdInfo = _localAdInfoPkg.Contains(ad.packageName);
            if (localAdInfo == null)
            {
                localAdInfo = new LocalAdInfo(ad.packageName);
                _localAdInfoPkg.localAdInfoList.Add(localAdInfo);
                return ad;
            }

            if (localAdInfo.showCount >= 5)
            {
                continue;
            }
            return ad;
        }
        return null;

    }


    /// <summary>
    /// Saves right after selection, so a newly recorded package persists even when no download
    /// follows.
    /// </summary>
    private Coroutine DownLoadFeatureAd(List<GameAdBanner> uninstalledList)
    {

        GameAdBanner gameAdForDownload = GetFeatureAdForDownload(uninstalledList);

        _localAdInfoPkg.Save();

        if (gameAdForDownload != null)
        {
            DebugUtil.Log("Get Current Featured Ad info:" + gameAdForDownload.packageName);

            return StartCoroutine(LoadImagesFromServerOrCache(gameAdForDownload));

        }
        DebugUtil.Log("No Current Feature ad");
        return null;

    }

    /// <summary>
    /// Uses the cached file for the current orientation when present. Otherwise it downloads the
    /// portrait or landscape image and caches it. Either way the texture becomes the feature ad.
    /// </summary>
    IEnumerator LoadImagesFromServerOrCache(GameAdBanner ad)
    {
        DebugUtil.Log("Start download Image from server");
        string rootName = GameAdCache.CACHE_ROOT;

        bool isPortrait = ScreenUtil.isPortrait;
        string savePath = GameADContacts.GenerateSavePathBy(ad.packageName, isPortrait);
        bool isOnDisk = false;
        // C# forbids yield return inside a try that has a catch, so this block only sets isOnDisk
        // and the loading happens after it.
        try
        {
            // The save path contains the server-supplied package name, so it must stay under
            // CACHE_ROOT.
            if (!IsInsideFolder(savePath, rootName))
            {
                Debug.LogError("Invalid save path:" + savePath);
                yield break;
            }
            if (File.Exists(savePath))
            {
                DebugUtil.Log("Image has existed in disk,no need to download");
                isOnDisk = true;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.StackTrace);
            yield break;
        }
        if (isOnDisk)
        {

            WWW wwwDisk = new WWW("file://" + savePath);
            yield return wwwDisk;
            if (wwwDisk.error != null)
            {
                DebugUtil.Log(wwwDisk.error);
            }
            else
            {
                FTBannerAdSource.instance.SetFeatureAd(wwwDisk.texture,
                                                                           ad.marketLink,
                                                                           ad.httpLink,
                                                                           ad.packageName);
            }
            yield break;
        }
        // The portrait link pairs with the _PORTRAIT suffix in savePath and the landscape link
        // with _LANDSCAPE, since both come from the same isPortrait.
        string url = isPortrait ? ad.featureSLink : ad.featureHLink;
        WWW www = new WWW(url);
        while (!www.isDone)
        {
            yield return 0;
        }
        if (www.error != null)
        {
            DebugUtil.Log(www.error);
            DebugUtil.Log("Can't download image from:" + url);
            yield break;
        }

        try
        {
            FTBannerAdSource.instance.SetFeatureAd(www.texture,
                                                                       ad.marketLink,
                                                                       ad.httpLink,
                                                                       ad.packageName);

            using (FileStream fs = new FileStream(savePath, FileMode.Create))
            {
                fs.Write(www.bytes, 0, www.bytes.Length);
            }


        }
        catch (System.Exception e)
        {
            Debug.LogError(e.StackTrace);
            yield break;
        }

        _localAdInfoPkg.Save();


    }

    #endregion FeatureAd
}
