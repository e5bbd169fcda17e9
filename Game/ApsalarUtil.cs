/*
 * Talks to the Apsalar Android SDK through JNI. The device id is read once, when the class is
 * first used, and cached in _udid. Each event is sent as a name plus key/value pairs packed into a
 * Java JSONObject.
 */
using UnityEngine;

public static class ApsalarUtil
{
    private static string _udid = "";

    static ApsalarUtil()
    {
        using (AndroidJavaClass apsalar = new AndroidJavaClass("com.apsalar.sdk.Apsalar"))
        {
            _udid = apsalar.CallStatic<string>("getDeviceId");
        }
    }

    public static string udid
    {
        get
        {
            return _udid;
        }
    }

    public static void Event(params object[] args)
    {
        using (AndroidJavaClass apsalar = new AndroidJavaClass("com.apsalar.sdk.Apsalar"))
        {
            using (AndroidJavaObject json = new AndroidJavaObject("org.json.JSONObject"))
            {
                // args[0] is the event name and the rest are read as key, value pairs:
                // Event("buy", "item", 3) calls put("item", 3) once, then eventJSON("buy", json).
                for (int i = 1; i < args.Length; i += 2)
                {
                    json.Call<AndroidJavaObject>("put", args[i].ToString(), args[i + 1]);
                }
                apsalar.CallStatic("eventJSON", args[0], json);
            }

        }
    }
}
