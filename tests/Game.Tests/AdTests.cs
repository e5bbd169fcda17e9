// Ads: loading the list and images, the featured screen, the exit, slide and notification dialogs, the
// settings text and the full-screen pick, against one ad server stand-in for the class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using AndroidDevice;
using com.lantevan.unityandroid.systeminfo;
using Lantevan.BannerAd;
using Lantevan.Transport;
using UnityEngine;
using Xunit;

public class AdTests
{
	/// <summary>
	/// These are the files the ad server serves; tests also copy and read them directly.
	/// </summary>
	static readonly string Www = Path.Combine(AppContext.BaseDirectory, "www");
	static readonly AdServer.Server Srv = AdServer.Server.Start(Www);
	const string Zombie = "com.example.zombiecity", Sky = "com.example.skyrace", Fish = "com.example.fishfarm";

	/// <summary>
	/// Each test starts with an emptied disk cache and no icons or featured ad, because the ad
	/// source instance is shared across tests.
	/// </summary>
	public AdTests()
	{
		Engine.Reset();
		float rate = Lantevan.Base.ScreenUtil.rateX; // ScreenUtil keeps the last orientation it saw until asked again
		if (Directory.Exists(GameAdCache.CACHE_ROOT)) Directory.Delete(GameAdCache.CACHE_ROOT, true);
		GameAdCache.EnsureFolder();
		FTBannerAdSource.instance.icons.Clear();
		FTBannerAdSource.instance.SetFeatureAd(null, null, null, null);
	}

	/// <summary>
	/// The first assert requires the load to stay pending after the start call; asserting
	/// RunUntil's result makes a load that never finishes fail here.
	/// </summary>
	static FTGameAdLoader Load(string file = "ads.json")
	{
		FTGameAdLoader loader = new GameObject("loader").AddComponent<FTGameAdLoader>();
		loader.GetComponent<FTTransportManager>().bannerAdUrl = Srv.BaseUrl + file;
		loader.StartExcuteLoadDefault();
		Assert.False(loader.isDone);
		Assert.True(Engine.RunUntil(() => loader.isDone));
		return loader;
	}

	static string Icons()
	{
		// Gives entries such as "Zombie City bar 400x80": the name, a bar marker for banner-bar
		// ads, and the icon size.
		return string.Join(",", FTBannerAdSource.instance.icons.Select(s => s.gameName + (s.isBannerBar ? " bar " : " ") + s.icon.width + "x" + s.icon.height));
	}

	static string Feature()
	{
		FeatureADSource f = FTBannerAdSource.instance.featureAd;
		return f.packageName + " " + f.ad.width + "x" + f.ad.height;
	}

	/// <summary>
	/// Takes alternating package and count arguments and saves them as stored show counts:
	/// Counts(Sky, 5, Fish, 4) writes two entries.
	/// </summary>
	static void Counts(params object[] pkgCount)
	{
		LocalAdInfoPackage p = new LocalAdInfoPackage();
		for (int i = 0; i < pkgCount.Length; i += 2) p.localAdInfoList.Add(new LocalAdInfo((string)pkgCount[i]) { showCount = (int)pkgCount[i + 1] });
		p.Save();
	}

	/// <summary>
	/// Null means there is no stored entry, which the tests keep apart from a stored 0.
	/// </summary>
	static int? Saved(string pkg)
	{
		LocalAdInfo info = LocalAdInfoPackage.LoadLocalAdInfoPackage().Contains(pkg);
		return info == null ? (int?)null : info.showCount;
	}

	/// <summary>
	/// The component is added while its object is inactive, so the fields set by set are in place
	/// before the object becomes active.
	/// </summary>
	static T Make<T>(Action<T> set) where T : MonoBehaviour
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		set(c);
		go.SetActive(true);
		return c;
	}

	static GameAdShow Show()
	{
		return Make<GameAdShow>(s => { s.closeNormal = new Texture2D(60, 60); s.closePress = new Texture2D(60, 60); s.downLoadNormal = new Texture2D(200, 70); s.downLoadPress = new Texture2D(200, 70); });
	}

	static BannerAdSource Ad(string game, bool bar, int w, int h)
	{
		return new BannerAdSource(new Texture2D(w, h), "market://" + game, "http://" + game, "pkg." + game, game + " desc", game, bar);
	}

	static string Draws()
	{
		// A texture draw shows its size and any other draw its text, so empty text leaves an empty
		// entry between commas.
		return string.Join(",", Engine.Drawn.Select(d => d.texture != null ? d.texture.width + "x" + d.texture.height : d.text));
	}

	[Fact] // the list is fetched; the first new game is featured (landscape image) and two ads are loaded and cached
	public void LoadFeaturesTheFirstGameAndLoadsTwoAds()
	{
		Load();
		Assert.Equal(Zombie + " 854x480", Feature());
		Assert.Equal("Zombie City bar 400x80,Sky Race 96x96", Icons());
		Assert.True(File.Exists(GameAdCache.CACHE_ROOT + Zombie + "_LANDSCAPE.jpg"));
		Assert.Equal(new[] { "sky_icon.png", "zombie_banner.png" }, Directory.GetFiles(GameAdCache.CACHE_ICON_ROOT).Select(Path.GetFileName).OrderBy(n => n));
		// Loading records the featured game with a count of 0; only showing it adds to the count.
		Assert.Equal(0, Saved(Zombie));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LoadDropsInstalledGamesAndGamesShownFiveTimes()
	{
		SystemInfo.installedPackages.Add(Zombie);
		// At five shows Sky leaves the featured pick yet stays an icon; Fish, at four, is still
		// eligible and is featured.
		Counts(Sky, 5, Fish, 4);
		Load();
		Assert.Equal(Fish + " 800x450", Feature());
		Assert.Equal("Sky Race 96x96,Fish Farm bar 380x76", Icons());
		Assert.Null(Saved(Zombie));
	}

	[Fact]
	public void LoadTakesCachedImagesOverDownloads()
	{
		// Wrong images are placed under the cache names, so the 100x100 and 840x470 sizes below
		// can only come from disk, not from the 400x80 and 854x480 downloads.
		File.Copy(Path.Combine(Www, "img/fish_icon.png"), GameAdCache.CACHE_ICON_ROOT + "zombie_banner.png");
		File.Copy(Path.Combine(Www, "img/sky_h.png"), GameAdCache.CACHE_ROOT + Zombie + "_LANDSCAPE.jpg");
		Load();
		Assert.Equal(Zombie + " 840x470", Feature());
		Assert.Equal("Zombie City bar 100x100,Sky Race 96x96", Icons());
	}

	[Theory]
	[InlineData("missing.json")]
	[InlineData("settings.txt")]
	public void LoadWithNoListEndsDoneWithNoAds(string file)
	{
		// Both a missing file and a file that is not an ad list still end with isDone, which Load
		// asserts.
		Load(file);
		Assert.Empty(FTBannerAdSource.instance.icons);
		Assert.Null(FTBannerAdSource.instance.featureAd.ad);
		Assert.Contains("Error: can't get adInfo from server", Engine.Logs);
	}

	[Fact] // the featured screen draws the loaded ad, counts a show, and closes
	public void FeaturedScreenShowsCountsAndCloses()
	{
		Load();
		GameAdShow show = Show();
		Engine.Step();
		Assert.Equal("854x480,60x60,200x70", Draws());
		Engine.Tap(730, 30);
		Assert.False(show.gameObject.activeSelf);
		// The count is checked after the object is destroyed and a frame has run.
		UnityEngine.Object.Destroy(show.gameObject);
		Engine.Step();
		Assert.Equal(1, Saved(Zombie));
	}

	[Fact]
	public void FeaturedDownloadOpensTheMarketAndRetiresTheAd()
	{
		FTBannerAdSource.instance.SetFeatureAd(new Texture2D(854, 480), "market://zombie", "http://zombie", Zombie);
		Counts(Zombie, 0);
		GameAdShow show = Show();
		Engine.Step();
		Engine.Tap(427, 395);
		Assert.Equal(new[] { "market://zombie" }, Application.OpenedURLs);
		Assert.False(show.gameObject.activeSelf);
		UnityEngine.Object.Destroy(show.gameObject);
		Engine.Step();
		// A download lifts the count from 0 to 6, past the five shows that drop a game from the
		// featured pick, so the next load features Sky.
		Assert.Equal(6, Saved(Zombie));
		Load();
		Assert.Equal(Sky + " 840x470", Feature());
	}

	[Fact]
	public void FeaturedLoadFromDiskWithNothingCachedForgetsTheAd()
	{
		FTBannerAdSource.instance.SetFeatureAd(null, "m", "h", Zombie);
		Counts(Zombie, 2);
		GameAdShow show = Show();
		show.StartCoroutine(show.LoadAdsFromDisk());
		// The entry is removed rather than reset, so Saved turns null.
		Assert.True(Engine.RunUntil(() => Saved(Zombie) == null));
		Assert.Null(show.displayAds);
		Assert.Contains("Log: no ads in disk cache", Engine.Logs);
	}

	[Fact] // the landscape exit dialog lists two ads; their buttons open the market, Yes quits, No hides
	public void LandscapeExitDialogButtons()
	{
		FTExitDialogAdLandscape d = new GameObject("exit").AddComponent<FTExitDialogAdLandscape>();
		d.background = new Texture2D(700, 400);
		d.itemBackground = new Texture2D(600, 140);
		d.button = new Texture2D(120, 40);
		Assert.False(d.Show());
		FTBannerAdSource.instance.AddBannerAds(Ad("sky", false, 96, 96));
		FTBannerAdSource.instance.AddBannerAds(Ad("fish", true, 380, 76));
		Assert.True(d.Show());
		Engine.Step();
		// Each ad gets an item background. The plain ad adds a button, a Download label, its icon,
		// name and description; the bar ad adds only its banner and an empty text. Yes, No and an
		// empty text follow.
		Assert.Equal("700x400,Are you sure to QUIT?,600x140,120x40,Download,96x96,sky,sky desc,600x140,380x76,,Yes,No,", Draws());
		// First the plain ad's button, then the bar ad's banner, opening their market URLs in that
		// order.
		Engine.Tap(527, 215);
		Engine.Tap(427, 320);
		Assert.Equal(new[] { "market://sky", "market://fish" }, Application.OpenedURLs);
		Engine.Tap(277, 430);
		Assert.Equal(1, Application.QuitCount);
		Engine.Tap(577, 430);
		Assert.False(d.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PortraitExitDialogDrawsEachAdUnderTheLast()
	{
		Screen.SetResolution(480, 854, true);
		FTExitDialogAdPortrait d = new GameObject("exit").AddComponent<FTExitDialogAdPortrait>();
		Assert.False(d.gameObject.activeSelf);
		d.background = new Texture2D(440, 500);
		d.itemBackground = new Texture2D(400, 160);
		d.button = new Texture2D(120, 40);
		d.gameObject.SetActive(true);
		Engine.Step();
		Assert.Empty(Engine.Drawn);
		FTBannerAdSource.instance.AddBannerAds(Ad("sky", false, 96, 96));
		FTBannerAdSource.instance.AddBannerAds(Ad("fish", true, 380, 76));
		Engine.Step();
		// Unlike the landscape dialog there is no title, name, description or Yes/No, and both ads
		// get a button and a Download label.
		Assert.Equal("440x500,400x160,120x40,Download,96x96,400x160,120x40,Download,380x76", Draws());
		Assert.Equal(new Rect(50, 462, 380, 76), Engine.Drawn[8].screen);
	}

	[Fact] // the slide ad draws a text ad or a banner; each opens the market
	public void SlideAdTextAndBanner()
	{
		FTSlideAd slide = Make<FTSlideAd>(s => { s.background = new Texture2D(480, 150); s.downloadNormal = new Texture2D(100, 40); s.downloadPress = new Texture2D(100, 40); });
		// Activating with no ads logs a warning and draws nothing.
		Assert.Contains("Warning: Can not get slide ads", Engine.Logs);
		Engine.Step();
		Assert.Empty(Engine.Drawn);
		FTBannerAdSource.instance.AddBannerAds(Ad("sky", false, 96, 96));
		slide.Show();
		Engine.Step();
		Assert.Equal("480x150,96x96,sky,sky desc,100x40", Draws());
		Engine.Tap(420, 85);
		// With the only ad now a bar ad, the next Show draws a banner, which is tapped right after
		// Show.
		FTBannerAdSource.instance.icons[0] = Ad("fish", true, 380, 76);
		slide.Show();
		Engine.Tap(190, 38);
		Assert.Equal(new[] { "market://sky", "market://fish" }, Application.OpenedURLs);
		slide.Hide();
		Engine.Step();
		Assert.Empty(Engine.Drawn);
	}

	[Fact] // the notification dialog passes No or Accept to the device and hides
	public void NotificationDialogAnswers()
	{
		FTNotificationEnable n = Make<FTNotificationEnable>(d =>
		{
			d.background = new Texture2D(480, 420);
			d.title = new Texture2D(130, 60);
			d.content = new Texture2D(440, 230);
			d.no = new Texture2D(160, 60); d.noPress = new Texture2D(160, 60);
			d.accept = new Texture2D(160, 60); d.acceptPress = new Texture2D(160, 60);
		});
		Engine.Step();
		Assert.Equal("480x420,130x60,440x230,160x60,160x60", Draws());
		// No hides the dialog and sends false; after Show, Accept does the same with true.
		Engine.Tap(95, 380);
		Assert.False(n.gameObject.activeSelf);
		n.Show();
		Engine.Tap(380, 375);
		Assert.False(n.gameObject.activeSelf);
		Assert.Equal(new[] { "setUserEnableResult false", "setUserEnableResult true" }, Device.Calls);
	}

	static QuasaRixAdsServerCtr Settings(string url, GameAdShow show = null)
	{
		QuasaRixAdsServerCtr c = Make<QuasaRixAdsServerCtr>(s => { s.gameObject.AddComponent<UILabel>(); s.url = url; s.featureAdShow = show; });
		int logs = Engine.Logs.Count;
		// The wait ends on either the label text or a new log line, so a failed fetch ends it too;
		// its result is not checked.
		Engine.RunUntil(() => c.GetComponent<UILabel>().text != null || Engine.Logs.Count > logs);
		return c;
	}

	static string FileUrl(string text)
	{
		// Lets settings text be given inline, through a temporary file instead of the server.
		string path = Path.GetTempFileName();
		File.WriteAllText(path, text);
		return "file://" + path;
	}

	[Fact] // the settings text is shown in the label and parsed; a short or failed answer is only logged
	public void SettingsParseAndShortAnswer()
	{
		QuasaRixAdsServerCtr c = Settings(Srv.BaseUrl + "settings.txt");
		Assert.Equal(File.ReadAllText(Path.Combine(Www, "settings.txt")), c.GetComponent<UILabel>().text);
		Assert.Equal("ca-app-pub-0000000000000000/1111111111", QuasaRixAdsServerCtr.ADMOB_ID);
		Assert.Equal("50% OFF all coin packs", QuasaRixAdsServerCtr.DISCOUNT_STR);
		// Text with too few lines still reaches the label; the parse failure appears only in the
		// log.
		Assert.Equal("a\nb", Settings(FileUrl("a\nb")).GetComponent<UILabel>().text);
		Assert.Contains(Engine.Logs, l => l.Contains("IndexOutOfRangeException"));
		Assert.Null(Settings(Srv.BaseUrl + "missing.txt").GetComponent<UILabel>().text);
		Assert.Empty(Engine.Errors);
	}

	[Fact] // the full-screen ad is picked by the three shares
	public void FullScreenAdPickedByShares()
	{
		GameAdShow show = Show();
		Engine.Step();
		Assert.False(show.gameObject.activeSelf);
		// The last line holds the three shares. With 1;0;0 every request goes to the featured
		// screen, and no device call is made.
		Settings(FileUrl("s\np\nadmob:x\n1;0\nd\n1;0;0"), show);
		QuasaRixAdsServerCtr.ShowFullScreenAD();
		Assert.True(show.gameObject.activeSelf);
		Assert.Empty(Device.Calls);
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // a comma decimal separator on the device
		// The shares must still parse while the current culture uses a comma decimal separator.
		try { Settings(FileUrl("s\np\nadmob:x\n1;0\nd\n0.5;0.5;1"), show); }
		finally { CultureInfo.CurrentCulture = culture; }
		// The ranges fit the second and third shares taken over their total of 2: about 100 of 400
		// calls for 0.5, and about 200 for 1.
		for (int i = 0; i < 400; i++) QuasaRixAdsServerCtr.ShowFullScreenAD();
		Assert.InRange(Device.Calls.Count(c => c == "showChartBoost"), 70, 130);
		Assert.InRange(Device.Calls.Count(c => c == "showApplovin"), 160, 240);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OfferWallAsksTheDevice()
	{
		QuasaRixAdsServerCtr.ShowOfferWall();
		Assert.Equal(new[] { "showOfferWall" }, Device.Calls);
	}
}
