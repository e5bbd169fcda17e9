/*
 * Writes messages to the Unity log only in development builds; release builds drop them.
 */
using UnityEngine;

public static class DebugUtil
{

    public static void Log(string msg)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log(msg);
        }

    }
}
