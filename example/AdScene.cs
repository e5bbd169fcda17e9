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
		// Reset comes before the server starts and before any object is built, so the draws and
		// records printed below belong to this scene and not to the battle run before it.
		Engine.Reset();
		// With no port given, Start takes a free loopback port and retries up to five more times
		// if the listener cannot start. BaseUrl ends in "/", so "ads.json" and "settings.txt" are
		// appended to it directly.
		AdServer.Server server = AdServer.Server.Start(Path.Combine(AppContext.BaseDirectory, "www"));
		Console.WriteLine("== Ads (server " + server.BaseUrl + ")");
		// The finally block closes the listener even when Play throws. That makes GetContext fail
		// in the serve thread, which then returns.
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
		// The URL must be set before loading starts, because a BannerAdRemote reads bannerAdUrl
		// from FTTransportManager.instance at the moment it is constructed.
		loaderGo.GetComponent<FTTransportManager>().bannerAdUrl = baseUrl + "ads.json";
		loader.StartExcuteLoadDefault();
		// The fetch runs on coroutines, so frames have to be stepped until the loader reports that
		// it is done.
		Engine.RunUntil(() => loader.isDone);
		FeatureADSource feature = FTBannerAdSource.instance.featureAd;
		// A texture that never loaded prints as "none".
		Console.WriteLine("featured: " + feature.packageName + " " + Size(feature.ad));
		foreach (BannerAdSource src in FTBannerAdSource.instance.icons)
		{
			Console.WriteLine((src.isBannerBar ? "banner: " : "icon: ") + src.gameName + " " + Size(src.icon));
		}

		// Make keeps the object inactive while the close and download textures are set, and only
		// then wakes the screen.
		GameAdShow show = Make<GameAdShow>("GameAdShow", s =>
		{
			s.closeNormal = Tex("close", 60, 60);
			s.closePress = Tex("closePress", 60, 60);
			s.downLoadNormal = Tex("download", 200, 70);
			s.downLoadPress = Tex("downloadPress", 200, 70);
		});
		GameObject showGo = show.gameObject;
		Show("GameAdShow");
		// The download button's centre: half way across, three quarters down plus half its height.
		Engine.Tap(427, 395);
		// After the tap, this prints every URL opened so far and whether the featured screen's
		// object is still active.
		Console.WriteLine("after download: opened " + string.Join(", ", Application.OpenedURLs) + "; screen shown: " + showGo.activeSelf);

		FTSlideAd slide = Make<FTSlideAd>("SlideAd", s =>
		{
			s.background = Tex("slideBackground", 480, 150);
			s.downloadNormal = Tex("slideDownload", 100, 40);
			s.downloadPress = Tex("slideDownloadPress", 100, 40);
		});
		Show("FTSlideAd");
		// The slide is deactivated after its one printed frame so its draws do not mix into the
		// dialogs' output below.
		slide.gameObject.SetActive(false);

		FTExitDialogAdLandscape exit = Make<FTExitDialogAdLandscape>("ExitDialog", d =>
		{
			d.background = Tex("exitBackground", 700, 400);
			d.itemBackground = Tex("itemBackground", 600, 140);
			d.button = Tex("itemDownload", 120, 40);
			d.okButton = Tex("ok", 120, 50);
		});
		GameObject exitGo = exit.gameObject;
		// The result of Show is printed before the frame is stepped, so the dialog's first draws
		// follow it.
		Console.WriteLine("exit dialog shown: " + exit.Show());
		Show("FTExitDialogAdLandscape");
		// No sits at (427 + 150, 240 + 190) in the 854x480 layout.
		Engine.Tap(577, 430);
		Console.WriteLine("after No: dialog shown " + exitGo.activeSelf + ", quit " + Application.QuitCount);

		// The portrait dialog is laid out on a 480x854 screen. The resolution goes back to 854x480
		// afterwards, because later layout, such as the earlier tap positions, assumes landscape.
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
		// The settings controller sits on the same object as the label. Frames are stepped until
		// the label's text is no longer null, which happens once the settings text has been read
		// into it.
		Engine.RunUntil(() => label.text != null);
		Show("UILabel");
		Console.WriteLine("admob id: " + QuasaRixAdsServerCtr.ADMOB_ID + "; discount: " + QuasaRixAdsServerCtr.DISCOUNT_STR);
		// Full-screen ads are asked for four times in a row, so the device calls printed below
		// show what each of the four requests reached.
		for (int i = 0; i < 4; i++)
		{
			QuasaRixAdsServerCtr.ShowFullScreenAD();
		}
		QuasaRixAdsServerCtr.ShowOfferWall();
		Console.WriteLine("device asked: " + string.Join(", ", AndroidDevice.Device.Calls) + "; featured screen shown: " + showGo.activeSelf);
	}

	// Sets a component's fields before it wakes, as a scene loads it.
	static T Make<T>(string name, Action<T> set) where T : MonoBehaviour
	{
		GameObject go = new GameObject(name);
		// The object goes inactive before AddComponent so that the component's Awake waits until
		// set has filled its fields.
		go.SetActive(false);
		T c = go.AddComponent<T>();
		set(c);
		go.SetActive(true);
		return c;
	}

	static Texture2D Tex(string name, int width, int height)
	{
		// The texture holds no pixels. Its name and size are all that the printed draw calls use
		// to tell textures apart.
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
			// A texture's size is added only when the draw call carries one, for example "close
			// 60x60".
			Console.WriteLine("  " + call + (call.texture != null ? " " + Size(call.texture) : ""));
		}
	}
}
