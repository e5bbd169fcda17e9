using UnityEngine;
using Lantevan.BannerAd;
using Lantevan.Base;
using System.Collections.Generic;

[AddComponentMenu ("BannerAd/GameAdShow")]
public class GameAdShow : MonoBehaviour
{
    public float scale = 1.0f;
    public Texture2D closeNormal;
    public Texture2D closePress;
    public Texture2D downLoadNormal;
    public Texture2D downLoadPress;
    public bool autoShowWhenLoad = true;
    public bool autoAddShowCount = true;

    Texture2D _displayAds;
    GUIButton _close;
    GUIButton _downLoad;

    LocalAdInfoPackage _adInfoPkg;
    LocalAdInfo _featureAdInfo;

    string _marketLink;
    string _httpLink;
    bool _needHide;


    void Awake()
    {
        _close = new GUIButton();
        _downLoad = new GUIButton();
        _adInfoPkg = LocalAdInfoPackage.LoadLocalAdInfoPackage();
        if (FTBannerAdSource.instance == null)
        {
            return; 
        }

        FeatureADSource src = FTBannerAdSource.instance.featureAd;
        if (src != null && _adInfoPkg != null)
        {
            _displayAds = src.ad;
            _featureAdInfo = _adInfoPkg.Contains(src.packageName);
            _marketLink = src.marketLink;
            _httpLink = src.httpLink;
        }

        if (autoShowWhenLoad)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Get the Texture that is displayed.(Can used for another method to display)
    /// </summary>
    public Texture2D displayAds
    {
        get
        {
            return _displayAds;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        _needHide = false;
        if (autoAddShowCount)
        {
            AddShowCount();
        }
    }
    public void Hide()
    {
        _needHide = true;
    }

    public void AddShowCount()
    {
        if (_featureAdInfo != null)
        {
            _featureAdInfo.showCount++;
        }
    }
    void OnDestroy()
    {
        if (_adInfoPkg != null)
        {
            _adInfoPkg.Save();
        }
        PlayerPrefs.Save();
    }

    void OnEnable()
    {
        if (_featureAdInfo == null)
        {
            Hide();
        }
    }

    void OnGUI()
    {
        if (_displayAds != null)
        {
            float x = gameObject.transform.position.x;
            float y = gameObject.transform.position.y;
            Matrix4x4 old = GUI.matrix;
            GUI.matrix = Matrix4x4.Scale(new Vector3(ScreenUtil.rateX * scale, ScreenUtil.rateY * scale, 1));
            GUISupport.DrawTexture(_displayAds, x, y, ScreenUtil.STANDARD_WIDTH, ScreenUtil.STANDARD_HEIGHT, 1);
            if (_close.OnGUI(closeNormal, closePress, x + 700, y))
            {
                Hide();
            }

            if (_downLoad.OnGUI(downLoadNormal, downLoadPress, x + ScreenUtil.STANDARD_WIDTH / 2 - downLoadNormal.width / 2, y + ScreenUtil.STANDARD_HEIGHT * 3 / 4))
            {
				#if UNITY_IOS
				Application.OpenURL(_httpLink);
				#else
                Application.OpenURL(_marketLink);
				#endif
                _featureAdInfo.showCount = 6;
                Hide();
            }

            GUI.matrix = old;
        }
    }

    void Update()
    {
        if (_needHide)
        {
            gameObject.SetActive(false);
        }
    }
    public System.Collections.IEnumerator LoadAdsFromDisk()
    {
        bool isPortrait = ScreenUtil.isPortrait;
        if (_featureAdInfo == null)
        {
            Debug.Log("Maybe something is wrong...no feature ad at current...");
            yield break;
        }
        string path = GameADContacts.GenerateSavePathBy(_featureAdInfo.packageName, isPortrait);
        if (path != null && path.Length > 0)
        {
            WWW www = new WWW("file://" + path);
            while (!www.isDone)
            {
                yield return 0;
            }

            if (www.error != null)
            {
                Debug.Log(www.error);
            }
            else
            {
                _displayAds = www.texture;
            }
            www.Dispose();
        }



        if (_displayAds == null)
        {
            LocalAdInfoPackage pkg = LocalAdInfoPackage.LoadLocalAdInfoPackage();
            pkg.Remove(_featureAdInfo);
            pkg.Save();
            Debug.Log("no ads in disk cache");
            _featureAdInfo = null;
            PlayerPrefs.Save();
        }
    }
}
