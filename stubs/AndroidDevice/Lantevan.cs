// Stands in for the Android device's Java side: the game's own Java classes (ad weights, system info,
// billing, data cache, push ads, the activity). Billing buys nothing; asks are recorded in Device.Calls.
using System.Collections.Generic;
using System.Globalization;
using AndroidDevice;

namespace com.lantevan.felad
{
	public static class FelAdManager
	{
		public static float selfAdsWeight = 1f, chartboostWeight, applovinWeight;
		public static string cutOffString = "";
	}

	public static class FelDebug
	{
		public static bool DEBUG;
	}
}

namespace com.lantevan.pay
{
	public class PayItem
	{
		public string packageName, title, desc, pid;
		public int count, index;
		public float price;
	}
}

namespace com.lantevan.unityandroid.debug
{
	public static class Debug
	{
		public static bool debugMode;
	}
}

namespace com.lantevan.unityandroid.systeminfo
{
	public static class SystemInfo
	{
		public static int sdkInt = 19;
		public static HashSet<string> installedPackages = new HashSet<string>();

		public static int osVersion() { return sdkInt; }

		public static bool isInstalled(string pkg) { return installedPackages.Contains(pkg); }
	}
}

namespace com.lantevan.unityandroid.pushads
{
	public static class PushAdUtil
	{
		public static bool userEnabled;

		public static void setUserEnableResult(bool enable)
		{
			userEnabled = enable;
			Device.Calls.Add("setUserEnableResult " + (enable ? "true" : "false"));
		}
	}
}

namespace com.lantevan.unityandroid
{
	public static class DataCache
	{
		// The purchase the billing service last reported and the cash earned from offers; nothing unless set.
		public static com.lantevan.pay.PayItem pending;
		public static int virtualCash;

		public static bool isPayItemConfirmed() { return pending == null; }

		public static com.lantevan.pay.PayItem lastPayItem() { return pending; }

		public static void confirmPayItem()
		{
			Device.Calls.Add("confirmPayItem " + pending.pid);
			pending = null;
		}

		public static int getVirtualCash() { return virtualCash; }

		public static void clearVirtualCash()
		{
			Device.Calls.Add("clearVirtualCash " + virtualCash);
			virtualCash = 0;
		}
	}

	public class UnityAndroidActivity
	{
		public static UnityAndroidActivity currentActivity = new UnityAndroidActivity();

		public string packageName = "com.example.game";

		public string getPackageName() { return packageName; }

		// Opens no store: the request is recorded and the item stays unpaid.
		public void pay(com.lantevan.pay.PayItem item)
		{
			Device.Calls.Add(string.Format(CultureInfo.InvariantCulture, "pay package={0} title={1} desc={2} count={3} price={4} index={5} pid={6}",
				item.packageName, item.title, item.desc, item.count, item.price, item.index, item.pid));
		}

		public void showChartBoost() { Device.Calls.Add("showChartBoost"); }
		public void showApplovin() { Device.Calls.Add("showApplovin"); }
		public void showOfferWall() { Device.Calls.Add("showOfferWall"); }
		public void showAdmob() { Device.Calls.Add("showAdmob"); }
		public void hideAdmob() { Device.Calls.Add("hideAdmob"); }
		public void setAdmobPos(int x, int y) { Device.Calls.Add("setAdmobPos " + x + "," + y); }
	}
}

namespace com.unity3d.player
{
	public static class UnityPlayer
	{
		/// <summary>
		/// A fixed object, the same one UnityAndroidActivity.currentActivity holds, so a change
		/// made through either shows in both; in Unity's Android player this field holds the
		/// activity that is running.
		/// </summary>
		public static com.lantevan.unityandroid.UnityAndroidActivity currentActivity = com.lantevan.unityandroid.UnityAndroidActivity.currentActivity;
	}
}
