/*
 * Static wrappers that set a native debug flag and show, place or hide native ad views through the
 * game's Android activity. No C# state is kept between calls, and none of the methods returns a
 * result, so success or failure is not reported back.
 */
using UnityEngine;

/// <summary>
/// Each call looks up the current activity again and calls a method on it by name.
/// </summary>
public class ThirdPartUtil
{
    public static void SetDebug(bool debug)
    {
        using (AndroidJavaClass debugClass = new AndroidJavaClass("com.lantevan.felad.FelDebug"))
        {
            // This flag lives on a different Java class from the one AndroidUtil.SetDebug sets.
            debugClass.SetStatic<bool>("DEBUG", debug);
        }
    }

    public static void ShowOfferWall()
    {
        using (AndroidJavaClass activityClass = new AndroidJavaClass("com.lantevan.unityandroid.UnityAndroidActivity"))
        {
            using (AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Java method names are case-sensitive and differ from the C# names, for example
                // showAdmob here against ShowAdMob.
                activity.Call("showOfferWall");
            }
        }
    }

    public static void ShowAdMob()
    {
        using (AndroidJavaClass activityClass = new AndroidJavaClass("com.lantevan.unityandroid.UnityAndroidActivity"))
        {
            using (AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                activity.Call("showAdmob");
            }
        }
    }

    /// <summary>
    /// The coordinates are passed unchanged to the native method.
    /// </summary>
    public static void SetAdMobPosition(int x, int y)
    {
        using (AndroidJavaClass activityClass = new AndroidJavaClass("com.lantevan.unityandroid.UnityAndroidActivity"))
        {
            using (AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The two ints are sent as Java int arguments, so the Java method must take (int,
                // int) for the lookup to match.
                activity.Call("setAdmobPos", x, y);
            }
        }
    }

    public static void HideAdMob()
    {
        using (AndroidJavaClass activityClass = new AndroidJavaClass("com.lantevan.unityandroid.UnityAndroidActivity"))
        {
            using (AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Calling this when nothing is shown is handled entirely by the native method,
                // since no shown state is tracked here.
                activity.Call("hideAdmob");
            }
        }
    }
}
