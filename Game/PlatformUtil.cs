/*
 * Reads the app's package name and the default locale's country from Java once, in the static
 * constructor, and exposes them as read-only properties. The language property instead asks Unity
 * on every access. isInstalled forwards to AndroidUtil, so its first use also runs AndroidUtil's
 * static constructor.
 */
using UnityEngine;

public static class PlatformUtil
{
    private static string _packageName = string.Empty;

    /// <summary>
    /// "US" lasts only until the static constructor runs; a null country from Java becomes an empty
    /// string, not "US".
    /// </summary>
    private static string _country = "US";

    /// <summary>
    /// A null package name or country is stored as an empty string, so the getters never return
    /// null.
    /// </summary>
    static PlatformUtil()
    {
        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                _packageName = activity.Call<string>("getPackageName");
                if (_packageName == null)
                {
                    _packageName = string.Empty;
                }
            }
        }

        using (AndroidJavaClass localeClass = new AndroidJavaClass("java.util.Locale"))
        {
            using (AndroidJavaObject locale = localeClass.CallStatic<AndroidJavaObject>("getDefault"))
            {
                _country = locale.Call<string>("getCountry");
                if (_country == null)
                {
                    _country = string.Empty;
                }
            }
        }
    }

    public static string packageName
    {
        get
        {
            return _packageName;
        }
    }

    public static string country
    {
        get
        {
            return _country;
        }
    }

    public static string language
    {
        get
        {
            // Gives the enum name, for example "English", not an ISO language code.
            return Application.systemLanguage.ToString();
        }
    }

    public static bool isInstalled(string packageName)
    {
        return AndroidUtil.IsInstalled(packageName);
    }
}
