using UnityEngine;
using System.Collections.Generic;
using Lantevan.BannerAd;
using Lantevan.Base;

[AddComponentMenu ("BannerAd/ExitDialog_Landscape")]
public class FTExitDialogAdLandscape : MonoBehaviour
{
    public Texture2D background;
    public Texture2D itemBackground;
    public Texture2D button;
    public Texture2D okButton;
	
	public Font titleFont;
	public Font desFont;
	
	GUIStyle _desStyle;
	GUIStyle _titleStyle;

    List<BannerAdSource> _src;
    public bool showOnAwake;
	
	
	void Awake()
	{
		_desStyle = new GUIStyle();
		_desStyle.font = desFont;
		_desStyle.normal.textColor = Color.black;

		_titleStyle = new GUIStyle();
        _titleStyle.font = titleFont;
        _titleStyle.normal.textColor = Color.black;
	    if (FTBannerAdSource.instance != null)
	    {
	        _src = FTBannerAdSource.instance.icons;
	    }

	    _buttonStyle = new GUIStyle();
	    _buttonStyle.font = desFont;
	    _buttonStyle.normal.textColor = Color.black;
	    _buttonStyle.normal.background = okButton;
	    _buttonStyle.alignment = TextAnchor.MiddleCenter;
	    gameObject.SetActive(showOnAwake);
	}

    public bool Show()
    {
        if (_src == null || _src.Count == 0)
        {
            return false;
        }
        gameObject.SetActive(true);
        return true;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void OnGUI()
	{
        if (_src == null || _src.Count == 0)
        {
            return;
        }
        Matrix4x4 oldMaxtrix = GUI.matrix;
        GUI.matrix = Matrix4x4.Scale(new Vector3(ScreenUtil.rateX, ScreenUtil.rateY, 1));

        float midX = ScreenUtil.STANDARD_WIDTH / 2;
		float midY = ScreenUtil.STANDARD_HEIGHT / 2;

        GUISupport.DrawTextureMiddle(background, midX, midY, 1, 1.2f);
        DrawTitle(midX - 130, midY - 190);
	    if (_src.Count == 1)
	    {
            DrawItem(midX, midY - 70, _src[0]);

	    }
	    else
	    {
            DrawItem(midX, midY - 70, _src[0]);
            DrawItem(midX, midY + 80, _src[1]);
	    }
	    DrawYesButton(midX - 150, midY + 190, 100, 50);
	    DrawNoButton(midX + 150, midY + 190, 100, 50);
	    if (GUI.Button(new Rect(midX + 290, midY - 210, 50, 50), GUIContent.none, GUIStyle.none))
	    {
	        Hide();
	    }
         
         
		GUI.matrix = oldMaxtrix;
         
	}

    void DrawTextureMiddle(Texture2D tex, float midX, float midY)
    {
        GUISupport.DrawTexture(tex, midX - tex.width / 2, midY - tex.height / 2, 1);
    }

    void DrawItem(float midX, float midY, BannerAdSource src)
    {

        DrawTextureMiddle(itemBackground, midX, midY);


        if (src.isBannerBar)
        {
            DrawItemWithBanner(midX, midY, src);
        }
        else
        {
            DrawItemWithText(midX, midY, src);
        }
    }
    void DrawItemWithBanner(float midX, float midY, BannerAdSource src)
    {

        GUISupport.DrawTextureMiddle(src.icon, midX, midY, 1, 1);

        int width = src.icon.width;
        int height = src.icon.height;
        if (GUI.Button(new Rect(midX-width/2, midY-height/2, width, height), GUIContent.none, GUIStyle.none))
        {
			#if UNITY_IOS
			Application.OpenURL(src.httpLink);
			#else
            Application.OpenURL(src.marketLink);
			#endif
        }
    }
    void DrawItemWithText(float midX, float midY, BannerAdSource src)
    {
        DrawDownLoad(midX + 100, midY + 45, src);
        DrawTextureMiddle(src.icon, midX - 200, midY);
               
		GUI.Label(new Rect(midX - 120, midY - 45, 400, 50), src.gameName, _titleStyle);
		GUI.Label(new Rect(midX - 120, midY - 10, 600, 50), src.desc, _desStyle);
    }

    void DrawDownLoad(float midX, float midY, BannerAdSource src)
    {
        if (GUI.Button(new Rect(midX - button.width / 2, midY - button.height / 2, button.width, button.height), button, GUIStyle.none))
        {
			#if UNITY_IOS
			Application.OpenURL(src.httpLink);
			#else
            Application.OpenURL(src.marketLink);
			#endif
        }
        GUI.Label(new Rect(midX - 50, midY - 10, 200, 200), "Download", _desStyle);

    }

    private GUIStyle _buttonStyle;
    void DrawYesButton(float midX, float midY, float width, float height)
    {
        width *= 1.2f;
        if (GUI.Button(new Rect(midX - width / 2, midY - height/2, width, height), "Yes", _buttonStyle))
        {
            Application.Quit();
        }
    }

    void DrawNoButton(float midX, float midY, float width, float height)
    {
        width *= 1.2f;
        if (GUI.Button(new Rect(midX - width / 2, midY - height / 2, width, height), "No", _buttonStyle))
        {
            gameObject.SetActive(false);
        }
    }

    void DrawTitle(float x, float y)
    {
        _titleStyle.normal.textColor = Color.white;
        GUI.Label(new Rect(x, y, 400, 200), "Are you sure to QUIT?", _titleStyle);
        _titleStyle.normal.textColor = Color.black;
    }
}
