/*
 * Connects the game to its Android Java side through Unity's JNI wrappers. The static constructor
 * reads the ad weights, a cutoff string and the OS version once from native statics. The other
 * methods set native flags, start a purchase, query installed packages or call activity methods by
 * name. Each Java handle sits in a using block so its reference is released when the call returns.
 * Pending purchases and virtual cash are polled from a native cache and cleared only after the C#
 * callback returns.
 */
using System;
using UnityEngine;

public static class AndroidUtil
{
    public static float featureADWeight;
    public static float chartBoostWeight;
    public static float applovinWeight;
    /// <summary>
    /// Field initializers run before the static constructor, which overwrites this value before any
    /// member can be read, so 10 is never observed; if the native call throws, the type fails to
    /// initialize instead.
    /// </summary>
    public static int OsVersion = 10;
    public static string cutoffString = string.Empty;

    /// <summary>
    /// Loading the class reads ad weights and the OS version from native code, so the first use
    /// must happen on Android.
    /// </summary>
    static AndroidUtil()
    {
        featureADWeight = 1f;
        InitWeight();
        initSystemInfo();
    }

    private static void InitWeight()
    {
        using (AndroidJavaClass adManager = new AndroidJavaClass("com.lantevan.felad.FelAdManager"))
        {
            // Fields are looked up by name at run time, so a rename on either side only fails
            // here; the Java field is cutOffString while the C# field is cutoffString.
            featureADWeight = adManager.GetStatic<float>("selfAdsWeight");
            chartBoostWeight = adManager.GetStatic<float>("chartboostWeight");
            applovinWeight = adManager.GetStatic<float>("applovinWeight");
            cutoffString = adManager.GetStatic<string>("cutOffString");
        }
    }

    private static void initSystemInfo()
    {
        using (AndroidJavaClass systemInfo = new AndroidJavaClass("com.lantevan.unityandroid.systeminfo.SystemInfo"))
        {
            OsVersion = systemInfo.CallStatic<int>("osVersion");
        }
    }

    /// <summary>
    /// Sets the native PayItem's fields one by one and passes it to the current activity's pay
    /// method. The package name comes from PlatformUtil, so the first call also runs that class's
    /// static constructor. Nothing about the outcome is returned.
    /// </summary>
    public static void pay(string title, string des, int count, float price, int index, string pid)
    {
        using (AndroidJavaObject payItem = new AndroidJavaObject("com.lantevan.pay.PayItem"))
        {
            payItem.Set<string>("packageName", PlatformUtil.packageName);
            payItem.Set<string>("title", title);
            payItem.Set<string>("desc", des);
            payItem.Set<int>("count", count);
            payItem.Set<float>("price", price);
            payItem.Set<int>("index", index);
            payItem.Set<string>("pid", pid);

            // Here the activity comes from Unity's player class, whereas the helpers below read
            // currentActivity from the game's own activity class.
            using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (var currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    currentActivity.Call("pay", payItem);
                }
            }

        }
    }

    /// <summary>
    /// Sets a different native flag from ThirdPartUtil.SetDebug, so turning on debug output in both
    /// places needs both calls.
    /// </summary>
    public static void SetDebug(bool isDebugMode)
    {
        using (AndroidJavaClass debugClass = new AndroidJavaClass("com.lantevan.unityandroid.debug.Debug"))
        {
            debugClass.SetStatic<bool>("debugMode", isDebugMode);
        }
    }

    /// <summary>
    /// Passes the last unconfirmed purchase to action, and only then confirms it. If action throws,
    /// the item stays unconfirmed and is offered again on the next check.
    /// </summary>
    public static void CheckPayItems(Action<PayItem> action)
    {
        using (AndroidJavaClass cache = new AndroidJavaClass("com.lantevan.unityandroid.DataCache"))
        {
            bool isPayItemConfirmed = cache.CallStatic<bool>("isPayItemConfirmed");
            if (!isPayItemConfirmed)
            {
                using (AndroidJavaObject payItem = cache.CallStatic<AndroidJavaObject>("lastPayItem"))
                {
                    // The C# PayItem constructor takes title, desc, pid, count, price, index,
                    // which is not the order pay takes its arguments in; keep them aligned by name
                    // when editing.
                    PayItem item = new PayItem(payItem.Get<string>("title"), payItem.Get<string>("desc"), payItem.Get<string>("pid"),
                    payItem.Get<int>("count"), payItem.Get<float>("price"), payItem.Get<int>("index"));
                    action(item);
                    cache.CallStatic("confirmPayItem");
                }
            }
        }
    }

    /// <summary>
    /// Clears the cash only after action runs, so the amount is not lost if action throws.
    /// </summary>
    public static void CheckVirtualCash(Action<int> action)
    {
        using (AndroidJavaClass cache = new AndroidJavaClass("com.lantevan.unityandroid.DataCache"))
        {
            int cash = cache.CallStatic<int>("getVirtualCash");
            // Zero means nothing is pending, but a negative amount is still passed to action and
            // then cleared.
            if (cash != 0)
            {
                action(cash);
                cache.CallStatic("clearVirtualCash");
            }
        }
    }

    /// <summary>
    /// Calls a void Java method with no arguments; use the generic overload when a result or
    /// arguments are needed.
    /// </summary>
    private static void CallFunctionInActivity(string functionName)
    {
        using (AndroidJavaClass activityClass = new AndroidJavaClass("com.lantevan.unityandroid.UnityAndroidActivity"))
        {
            using (AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                activity.Call(functionName);
            }
        }
    }

    /// <summary>
    /// Extra args are passed on to the Java method in the same order.
    /// </summary>
    private static T CallFunctionInActivity<T>(string functionName, params object[] args)
    {
        using (AndroidJavaClass activityClass = new AndroidJavaClass("com.lantevan.unityandroid.UnityAndroidActivity"))
        {
            using (AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // T must be a type the JNI bridge can return, such as a primitive, string or
                // AndroidJavaObject.
                return activity.Call<T>(functionName, args);
            }
        }
    }

    public static void ShowChartBoost()
    {
        CallFunctionInActivity("showChartBoost");
    }

    public static void ShowApplovin()
    {
        CallFunctionInActivity("showApplovin");
    }

    public static void SetNotificationEnable(bool isEnable)
    {
        using (AndroidJavaClass pushAdUtil = new AndroidJavaClass("com.lantevan.unityandroid.pushads.PushAdUtil"))
        {
            pushAdUtil.CallStatic("setUserEnableResult", isEnable);
        }
    }

    /// <summary>
    /// Opens a new native class handle on every call; FTGameAdLoader reaches this through
    /// PlatformUtil once for each ad in the server list.
    /// </summary>
    public static bool IsInstalled(string packageName)
    {
        using (AndroidJavaClass info = new AndroidJavaClass("com.lantevan.unityandroid.systeminfo.SystemInfo"))
        {
            return info.CallStatic<bool>("isInstalled", packageName);
        }
    }
}
