// The ads scene: starts the ad server stand-in on loopback, loads the ad list and its images through
// FTGameAdLoader, then shows each ad screen for a frame and prints what it draws, taps the featured
// ad's download button and the exit dialog's No, and reads the settings text into the label.
using System;
using System.IO;
using UnityEngine;
using Lantevan.BannerAd;
using Lantevan.Transport;

public static class AdScene
{
	public static void Run()
	{
		Engine.Reset();
		AdServer.Server server = AdServer.Server.Start(Path.Combine(AppContext.BaseDirectory, "www"));
		Console.WriteLine("== Ads (server " + server.BaseUrl + ")");
		try
		{
			Play(server.BaseUrl);
		}
		finally
		{
			server.Stop();
		}
	}

	static void Play(string baseUrl)
	{
		// The player already has Fish Farm, so it is never promoted.
		com.lantevan.unityandroid.systeminfo.SystemInfo.installedPackages.Add("com.example.fishfarm");

		GameObject loaderGo = new GameObject("AdLoader");
		FTGameAdLoader loader = loaderGo.AddComponent<FTGameAdLoader>();
		loaderGo.GetComponent<FTTransportManager>().bannerAdUrl = baseUrl + "ads.json";
		loader.StartExcuteLoadDefault();
		Engine.RunUntil(() => loader.isDone);
		FeatureADSource feature = FTBannerAdSource.instance.featureAd;
		Console.WriteLine("featured: " + feature.packageName + " " + Size(feature.ad));
		foreach (BannerAdSource src in FTBannerAdSource.instance.icons)
		{
			Console.WriteLine((src.isBannerBar ? "banner: " : "icon: ") + src.gameName + " " + Size(src.icon));
		}

		GameObject showGo = new GameObject("GameAdShow");
		showGo.SetActive(false);
		GameAdShow show = showGo.AddComponent<GameAdShow>();
		show.closeNormal = Tex("close", 60, 60);
		show.closePress = Tex("closePress", 60, 60);
		show.downLoadNormal = Tex("download", 200, 70);
		show.downLoadPress = Tex("downloadPress", 200, 70);
		showGo.SetActive(true);
		Show("GameAdShow");
		// The download button's centre: half way across, three quarters down plus half its height.
		Tap(427, 395);
		Console.WriteLine("after download: opened " + string.Join(", ", Application.OpenedURLs) + "; screen shown: " + showGo.activeSelf);

		GameObject slideGo = new GameObject("SlideAd");
		slideGo.SetActive(false);
		FTSlideAd slide = slideGo.AddComponent<FTSlideAd>();
		slide.background = Tex("slideBackground", 480, 150);
		slide.downloadNormal = Tex("slideDownload", 100, 40);
		slide.downloadPress = Tex("slideDownloadPress", 100, 40);
		slideGo.SetActive(true);
		Show("FTSlideAd");
		slideGo.SetActive(false);

		GameObject exitGo = new GameObject("ExitDialog");
		exitGo.SetActive(false);
		FTExitDialogAdLandscape exit = exitGo.AddComponent<FTExitDialogAdLandscape>();
		exit.background = Tex("exitBackground", 700, 400);
		exit.itemBackground = Tex("itemBackground", 600, 140);
		exit.button = Tex("itemDownload", 120, 40);
		exit.okButton = Tex("ok", 120, 50);
		exitGo.SetActive(true);
		Console.WriteLine("exit dialog shown: " + exit.Show());
		Show("FTExitDialogAdLandscape");
		// No sits at (427 + 150, 240 + 190) in the 854x480 layout.
		Tap(577, 430);
		Console.WriteLine("after No: dialog shown " + exitGo.activeSelf + ", quit " + Application.QuitCount);

		Screen.SetResolution(480, 854, true);
		GameObject portraitGo = new GameObject("ExitDialogPortrait");
		FTExitDialogAdPortrait portrait = portraitGo.AddComponent<FTExitDialogAdPortrait>();
		portrait.background = Tex("portraitBackground", 440, 500);
		portrait.itemBackground = Tex("portraitItem", 400, 160);
		portrait.button = Tex("portraitDownload", 120, 40);
		portraitGo.SetActive(true);
		Show("FTExitDialogAdPortrait");
		portraitGo.SetActive(false);
		Screen.SetResolution(854, 480, true);

		GameObject noteGo = new GameObject("NotificationEnable");
		FTNotificationEnable note = noteGo.AddComponent<FTNotificationEnable>();
		note.background = Tex("noteBackground", 480, 420);
		note.title = Tex("noteTitle", 130, 60);
		note.content = Tex("noteContent", 440, 230);
		note.accept = Tex("accept", 160, 60);
		note.acceptPress = Tex("acceptPress", 160, 60);
		note.no = Tex("no", 160, 60);
		note.noPress = Tex("noPress", 160, 60);
		Show("FTNotificationEnable");
		noteGo.SetActive(false);

		GameObject settingsGo = new GameObject("AdsServerCtr");
		UILabel label = settingsGo.AddComponent<UILabel>();
		QuasaRixAdsServerCtr ctr = settingsGo.AddComponent<QuasaRixAdsServerCtr>();
		ctr.url = baseUrl + "settings.txt";
		ctr.featureAdShow = show;
		Engine.RunUntil(() => label.text != null);
		Show("UILabel");
		Console.WriteLine("admob id: " + QuasaRixAdsServerCtr.ADMOB_ID + "; discount: " + QuasaRixAdsServerCtr.DISCOUNT_STR);
		for (int i = 0; i < 4; i++)
		{
			QuasaRixAdsServerCtr.ShowFullScreenAD();
		}
		QuasaRixAdsServerCtr.ShowOfferWall();
		Console.WriteLine("device asked: " + string.Join(", ", AndroidDevice.Device.Calls) + "; featured screen shown: " + showGo.activeSelf);
	}

	static Texture2D Tex(string name, int width, int height)
	{
		Texture2D tex = new Texture2D(width, height);
		tex.name = name;
		return tex;
	}

	static string Size(Texture tex)
	{
		return tex == null ? "none" : tex.width + "x" + tex.height;
	}

	static void Show(string what)
	{
		Engine.Step();
		Console.WriteLine(what + " draws:");
		foreach (DrawCall call in Engine.Drawn)
		{
			Console.WriteLine("  " + call + (call.texture != null ? " " + Size(call.texture) : ""));
		}
	}

	// A tap at a point of the GUI layout (y down; the mouse takes y up), then a frame for hiding.
	static void Tap(float x, float y)
	{
		Engine.SetMouse(x, Screen.height - y, true);
		Engine.Step();
		Engine.SetMouse(x, Screen.height - y, false);
		Engine.Step();
		Engine.Step();
	}
}
