// Stands in for the Android device's Java side: the record of what the game asked the device for,
// and the reset of every stand-in class's state.
using System.Collections.Generic;

namespace AndroidDevice
{
	public static class Device
	{
		public static readonly List<string> Calls = new List<string>();

		public static void Reset()
		{
			Calls.Clear();
			com.lantevan.felad.FelAdManager.selfAdsWeight = 1f;
			com.lantevan.felad.FelAdManager.chartboostWeight = 0f;
			com.lantevan.felad.FelAdManager.applovinWeight = 0f;
			com.lantevan.felad.FelAdManager.cutOffString = "";
			com.lantevan.felad.FelDebug.DEBUG = false;
			com.lantevan.unityandroid.debug.Debug.debugMode = false;
			com.lantevan.unityandroid.systeminfo.SystemInfo.sdkInt = 19;
			com.lantevan.unityandroid.systeminfo.SystemInfo.installedPackages.Clear();
			com.lantevan.unityandroid.UnityAndroidActivity.currentActivity.packageName = "com.example.game";
			com.lantevan.unityandroid.DataCache.pending = null;
			com.lantevan.unityandroid.DataCache.virtualCash = 0;
			com.lantevan.unityandroid.pushads.PushAdUtil.userEnabled = false;
		}
	}
}
