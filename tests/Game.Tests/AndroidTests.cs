/*
 * Each test resets the engine, calls one bridge method and checks the recorded device calls. A
 * purchase request must carry every field. A pending purchase or virtual cash must reach its
 * callback and be confirmed or cleared only after that callback returns. Ad, analytics and
 * notification calls must arrive in order with their values, the installed-package check must
 * follow the device's package list, and a native message must reach the method it names.
 */
using System;
using System.Collections.Generic;
using AndroidDevice;
using com.lantevan.unityandroid;
using UnityEngine;
using Xunit;

public class AndroidTests
{
	public AndroidTests() { Engine.Reset(); }

	/// <summary>
	/// Every field gets a distinct value, so the got line shows each one in its own place.
	/// </summary>
	static com.lantevan.pay.PayItem Pending()
	{
		return new com.lantevan.pay.PayItem { title = "Gems", desc = "100 gems", pid = "gems100", count = 100, price = 0.99f, index = 2 };
	}

	[Fact] // buying asks the device's activity with every field, and nothing is paid
	public void PayReachesTheActivityAndBuysNothing()
	{
		Assert.Equal(19, AndroidUtil.OsVersion);
		AndroidUtil.pay("Gems", "100 gems", 100, 0.99f, 2, "gems100");
		Assert.Equal(new[] { "pay package=com.example.game title=Gems desc=100 gems count=100 price=0.99 index=2 pid=gems100" }, Device.Calls);
		bool acted = false;
		// With nothing pending, neither callback runs and no further device call is made.
		AndroidUtil.CheckPayItems(i => acted = true);
		AndroidUtil.CheckVirtualCash(c => acted = true);
		Assert.False(acted);
		Assert.Single(Device.Calls);
	}

	[Fact]
	public void PayItemIsConfirmedOnlyAfterTheActionRan()
	{
		DataCache.pending = Pending();
		// The callback's exception propagates, and the item stays unconfirmed.
		Assert.Throws<InvalidOperationException>(() => AndroidUtil.CheckPayItems(i => { throw new InvalidOperationException(); }));
		Assert.False(DataCache.isPayItemConfirmed());
		AndroidUtil.CheckPayItems(i => Device.Calls.Add("got " + i.title + "/" + i.desc + "/" + i.pid + "/" + i.count + "/" + i.price + "/" + i.index));
		Assert.Equal(new[] { "got Gems/100 gems/gems100/100/0.99/2", "confirmPayItem gems100" }, Device.Calls);
		Assert.True(DataCache.isPayItemConfirmed());
	}

	[Fact]
	public void VirtualCashIsClearedOnlyAfterTheActionRan()
	{
		DataCache.virtualCash = 50;
		Assert.Throws<InvalidOperationException>(() => AndroidUtil.CheckVirtualCash(c => { throw new InvalidOperationException(); }));
		Assert.Equal(50, DataCache.getVirtualCash());
		AndroidUtil.CheckVirtualCash(c => Device.Calls.Add("got " + c));
		Assert.Equal(new[] { "got 50", "clearVirtualCash 50" }, Device.Calls);
		Assert.Equal(0, DataCache.getVirtualCash());
	}

	[Fact] // ads, analytics and the notification answer reach the device with their values
	public void AdsAnalyticsAndNotificationReachTheDevice()
	{
		ThirdPartUtil.SetAdMobPosition(10, 20);
		ThirdPartUtil.ShowAdMob();
		ThirdPartUtil.HideAdMob();
		ThirdPartUtil.ShowOfferWall();
		AndroidUtil.ShowChartBoost();
		AndroidUtil.ShowApplovin();
		// Arguments after the event name are key and value pairs, written as JSON with the number
		// unquoted; an odd count throws below.
		ApsalarUtil.Event("buy", "item", 3, "name", "sword");
		AndroidUtil.SetNotificationEnable(false);
		Assert.Equal(new[] { "setAdmobPos 10,20", "showAdmob", "hideAdmob", "showOfferWall", "showChartBoost", "showApplovin",
			"eventJSON buy {\"item\":3,\"name\":\"sword\"}", "setUserEnableResult false" }, Device.Calls);
		Assert.Throws<IndexOutOfRangeException>(() => ApsalarUtil.Event("buy", "item"));
		Assert.False(PlatformUtil.isInstalled("com.other.app"));
		com.lantevan.unityandroid.systeminfo.SystemInfo.installedPackages.Add("com.other.app");
		Assert.True(PlatformUtil.isInstalled("com.other.app"));
	}

	/// <summary>
	/// Its handler is private, so it can only be reached by name through SendMessage.
	/// </summary>
	class Probe : MonoBehaviour
	{
		public List<string> got = new List<string>();
		void OnAdClosed() { got.Add("OnAdClosed"); }
	}

	[Fact] // a message from the native side calls the method it names on the receiver's object
	public void MessageReceiverCallsTheNamedMethod()
	{
		GameObject go = new GameObject("receiver");
		go.AddComponent<AndroidMessageReceiver>();
		Probe probe = go.AddComponent<Probe>();
		// The object was created as "receiver", so finding it under this name expects the receiver
		// component to rename its object.
		GameObject.Find("AndroidMessageReceiver").SendMessage("AndroidMsgReceiver", "OnAdClosed");
		Assert.Equal(new[] { "OnAdClosed" }, probe.got);
		Assert.Empty(Engine.Errors);
	}
}
