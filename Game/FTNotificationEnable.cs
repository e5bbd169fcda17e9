/*
 * Draws an immediate-mode dialog that asks whether to enable notifications. Each of its two
 * buttons passes the choice to AndroidUtil and hides the dialog. The transform position is used as
 * the top-left offset in a reference layout, which ScreenUtil's ratios times scale stretch to the
 * screen.
 */
using UnityEngine;

using Lantevan.BannerAd;

using Lantevan.Base;

public class FTNotificationEnable : MonoBehaviour
{
    public Texture2D background;

    public Texture2D content;

    public Texture2D accept;
    public Texture2D acceptPress;

    public Texture2D no;
    public Texture2D noPress;

    public Texture2D title;

    private GUIButton noBtn;
    private GUIButton acceptBtn;

    public float scale = 1f;
    private bool _needHide = false;

    void Awake()
    {
        noBtn = new GUIButton();
        acceptBtn = new GUIButton();
    }

    public void Show()
    {
        _needHide = false;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        // Only sets a flag. The object is deactivated in the next Update, so the current OnGUI
        // pass is not cut short by deactivation.
        _needHide = true;
    }

    void OnGUI()
    {
        float startX = transform.position.x;
        float startY = transform.position.y;

        Matrix4x4 guiMatrix = GUI.matrix;
        // Offsets below are in the 854x480 or 480x854 reference space, stretched to the screen by
        // these ratios times scale.
        GUI.matrix = Matrix4x4.Scale(new Vector3(ScreenUtil.rateX * scale, ScreenUtil.rateY * scale, 1));

        GUISupport.DrawTexture(background, startX, startY, 1f);

        GUISupport.DrawTexture(title, startX + 174, startY + 20, 1f);

        GUISupport.DrawTexture(content, startX + 20, startY + 100, 1f);

        if (noBtn.OnGUI(no, noPress, startX + 15, startY + 350))
        {
            AndroidUtil.SetNotificationEnable(false);
            Hide();
            return;
        }
        if (acceptBtn.OnGUI(accept, acceptPress, startX + 300, startY + 345))
        {
            AndroidUtil.SetNotificationEnable(true);
            Hide();
            return;
        }
        GUI.matrix = guiMatrix;
    }

    void Update()
    {
        if (_needHide)
        {
            gameObject.SetActive(false);
        }
    }
}
