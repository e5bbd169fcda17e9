/*
 * Draws a portrait exit dialog with a background and one or two banner entries. Each entry shows
 * an item frame, a download button texture with a label, and the ad icon. Awake takes the shared
 * ad list and deactivates the object, so other code must activate it before anything shows. OnGUI
 * draws nothing while the list is null or empty, and it shows only the first two sources.
 */
using UnityEngine;
using System.Collections.Generic;
using Lantevan.BannerAd;
using Lantevan.Base;


[ExecuteInEditMode]
public class FTExitDialogAdPortrait : MonoBehaviour
{
    public Texture2D background;
    public Texture2D itemBackground;
    public Texture2D button;

    public Font titleFont;
    public Font desFont;

    GUIStyle _desStyle;
    GUIStyle _titleStyle;

    List<BannerAdSource> _src;

    void Awake()
    {
        _desStyle = new GUIStyle();
        _desStyle.font = desFont;
        _desStyle.normal.textColor = Color.black;

        _titleStyle = new GUIStyle();
        _titleStyle.font = titleFont;
        _titleStyle.normal.textColor = Color.white;

        if (FTBannerAdSource.instance != null)
        {
            _src = FTBannerAdSource.instance.icons;
        }
        // Deactivating here still leaves the styles built for the first OnGUI after activation.
        gameObject.SetActive(false);
    }

    void OnGUI()
    {
        if (_src == null || _src.Count == 0)
        {
            return;
        }

        // Restoring this matrix at the end keeps later GUI code unscaled.
        Matrix4x4 temp = GUI.matrix;

        GUI.matrix = Matrix4x4.Scale(new Vector3(ScreenUtil.rateX, ScreenUtil.rateY, 1));

        DrawTextureMiddle(background, 240, 427);
        if (_src.Count == 1)
        {
            DrawItem(240, 340, _src[0]);

        }
        else
        {
            DrawItem(240, 340, _src[0]);
            // The second entry sits one frame height lower. For example, a 150-pixel frame centers
            // it at y 490.
            DrawItem(240, 340 + itemBackground.height, _src[1]);
        }
        GUI.matrix = temp;
    }

    /// <summary>
    /// Centers tex on the point using its pixel size, with no scaling.
    /// </summary>
    void DrawTextureMiddle(Texture2D tex, float midX, float midY)
    {
        GUISupport.DrawTexture(tex, midX - tex.width / 2, midY - tex.height / 2, 1);
    }

    void DrawItem(float midX, float midY, BannerAdSource src)
    {

        DrawTextureMiddle(itemBackground, midX, midY);

        // The button center sits 70 units below the item center, and the label overlaps it.
        DrawTextureMiddle(button, midX, midY + 70);
        GUI.Label(new Rect(midX - 50, midY + 60, 200, 200), "Download", _desStyle);

        DrawTextureMiddle(src.icon, midX, midY);
    }
}
