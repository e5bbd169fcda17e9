using UnityEngine;
using Lantevan.BannerAd;
using Lantevan.Base;
using System;
using System.Collections.Generic;

/// <summary>
/// Control the ads that will slide down.
/// </summary>
[AddComponentMenu("BannerAd/SlidAd")]
public class FTSlideAd : MonoBehaviour
{
    public float scale = 1;
    public Texture2D background;

    public Texture2D downloadNormal;
    public Texture2D downloadPress;

    public Font titleFont;
    public Font desFont;

    List<BannerAdSource> _src;
    BannerAdSource _current;
    GUIButton _download;
    GUIStyle _desStyle;
    GUIStyle _titleStyle;

    void Awake()
    {
        if (FTBannerAdSource.instance != null)
        {
            _src = FTBannerAdSource.instance.icons;
        }

        _desStyle = new GUIStyle();
        _desStyle.font = desFont;
        _desStyle.normal.textColor = Color.white;

        _titleStyle = new GUIStyle();
        _titleStyle.font = titleFont;
        _titleStyle.normal.textColor = Color.white;

        _download = new GUIButton();
        Refresh();
    }

    public void Refresh()
    {
        if (_src != null && _src.Count > 0)
        {
            _current = _src[UnityEngine.Random.Range(0, _src.Count)];
        }
        else
        {
            Debug.LogWarning("Can not get slide ads");
        }
    }

    public void Show()
    {
        Refresh();
        enabled = true;
    }

    public void Hide()
    {
        enabled = false;
    }

    void OnGUI()
    {
        if (_current == null)
        {
            return;
        }

        float x = gameObject.transform.position.x;
        float y = gameObject.transform.position.y;

        Matrix4x4 old = GUI.matrix;
        if (_current.isBannerBar)
        {
            DrawSlideAdWithBanner(x, y);
        }
        else
        {
            DrawSlideAdWithText(x, y);
        }
        GUI.matrix = old;
    }



    void DrawSlideAdWithText(float x, float y)
    {
        GUI.matrix = Matrix4x4.Scale(new Vector3(ScreenUtil.rateX * scale, ScreenUtil.rateY * scale, 1));

        GUISupport.DrawTexture(background, x, y, 1 );

        GUISupport.DrawTexture(_current.icon, x + 8, y + 5, 1);

        GUI.Label(new Rect(x + 130, y + 20, 400, 100), _current.gameName, _titleStyle);
        GUI.Label(new Rect(x + 130, y + 50, 400, 100), _current.desc, _desStyle);

        //Download.
        if (_download.OnGUI(downloadNormal, downloadPress, x + 370, y + 65))
        {
            Application.OpenURL(_current.marketLink);
        }
    }

    void DrawSlideAdWithBanner(float x, float y)
    {
        GUI.matrix = Matrix4x4.Scale(new Vector3(ScreenUtil.rateX * scale, ScreenUtil.rateY * scale, 1));
        GUISupport.DrawTexture(_current.icon, x, y, 1);
         int width = _current.icon.width;
         int height = _current.icon.height;
         if (GUI.Button(new Rect(x, y, width, height), GUIContent.none, GUIStyle.none))
         {
			 #if UNITY_IOS
			 Application.OpenURL(_current.httpLink);
			 #else
             Application.OpenURL(_current.marketLink);
			 #endif
         }
    }
}
