/*
 * Renames its object to a fixed name so native code can find it, and forwards each received string
 * to SendMessage as a method name.
 */
using UnityEngine;

[AddComponentMenu("BannerAd/AndroidMessageReceiver")]
[ExecuteInEditMode]
public class AndroidMessageReceiver : MonoBehaviour
{
    void Awake()
    {
        gameObject.name = "AndroidMessageReceiver";
    }

    private void AndroidMsgReceiver(string msg)
    {
        SendMessage(msg);
    }

}
