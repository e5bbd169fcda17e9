/*
 * Draws the texture each GUI pass at the transform's x and y in ScreenUtil-scaled space.
 */
using UnityEngine;
using Lantevan.BannerAd;
using Lantevan.Base;

[ExecuteInEditMode]
public class CustomGUITexture : MonoBehaviour
{
    public Texture2D texture;

    void OnGUI()
    {
        // The z position becomes GUI.depth, and lower depths draw on top.
        GUI.depth = (int)transform.position.z;
        Matrix4x4 temp = GUI.matrix;
        GUI.matrix = Matrix4x4.Scale(new Vector3(ScreenUtil.rateX, ScreenUtil.rateY, 1));
        GUISupport.DrawTexture(texture, transform.position.x, transform.position.y, 1);
        GUI.matrix = temp;
    }
}
