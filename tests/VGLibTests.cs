/*
 * Runs VGLib and VGAdsController under xUnit with Console output captured in a StringWriter, so
 * most checks count logged phrases through Logged. Web requests are answered from files: Root
 * builds a fresh folder holding only the answers a test needs, Server holds the full set, and
 * Start points WWW_ROOT at one of them before it starts a new VGLib. Start also clears two statics
 * that outlive a test, the VGLib.vgLib singleton and interstitial readiness; tests reach the
 * newest banner through banners[^1] and reset isFirstTime themselves. Home builds the home screen
 * after Start, because its controller is expected to act on what VGLib loaded.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class VGLibTests
{
	/// <summary>
	/// The folder copied next to the test binary; the tests expect from it two more apps (the first
	/// icon 64 high, the second 96 wide) and a rate URL ending in ?id=com.example.game.
	/// </summary>
	static readonly string Server = AppContext.BaseDirectory + "server";
	/// <summary>
	/// xUnit makes a new instance of the class for each test, so each test gets its own empty log.
	/// </summary>
	readonly StringWriter log = new StringWriter();

	/// <summary>
	/// Counts matches by splitting: a phrase found twice leaves three pieces, which gives 2.
	/// </summary>
	int Logged(string text) => log.ToString().Split(text).Length - 1;

	// A WWW_ROOT with this get_android_ad answer alone, and an image as ads/full.png and ads/full.jpeg.
	static string Root(string fullScreenAnswer = null)
	{
		// A new temp folder on each call, so no answer from an earlier test is left in it; the
		// answers path mirrors the request URLs, since WWW reads the root plus the URL's absolute
		// path.
		string root = Directory.CreateTempSubdirectory().FullName, answers = root + "/product/index.php/global_advertise/";
		Directory.CreateDirectory(answers);
		Directory.CreateDirectory(root + "/ads");
		File.Copy(Server + "/ads/full.png", root + "/ads/full.png");
		// The same PNG bytes under a .jpeg name, so only the name differs; the tests expect the
		// .jpeg to stay unloaded.
		File.Copy(Server + "/ads/full.png", root + "/ads/full.jpeg");
		if (fullScreenAnswer != null) File.WriteAllText(answers + "get_android_ad", fullScreenAnswer);
		return root;
	}

	// Loads the scene and starts a new VGLib as the program does.
	VGLib Start(string root, string scene = "HomeScene")
	{
		// Redirected first, so every line Start logs is counted as well.
		Console.SetOut(log);
		Environment.SetEnvironmentVariable("WWW_ROOT", root);
		// Without this, the new VGLib would find the previous test's instance and deactivate
		// itself, as SingletonSurvivesSceneLoads expects of a second VGLib.
		VGLib.vgLib = null;
		// GoogleMobileAd is static, so readiness from an earlier test would otherwise remain and
		// hide whether this Start requested an interstitial.
		GoogleMobileAd.IsInterstitialReady = false;
		SceneManager.LoadScene(scene);
		VGLib lib = new GameObject("VGLib").AddComponent<VGLib>();
		// Both reach the requests: the full-screen request logs appId=7, and Rate opens a store
		// page for com.example.test.
		lib.APPID_ANDROID = "7";
		lib.packageName = "com.example.test";
		lib.GA = new GameObject("GAv4").AddComponent<GoogleAnalyticsV4>();
		// There is no frame loop, so Start is sent by hand; because WWW and StartCoroutine finish
		// at once, finishLoadedAds and the loaded data are in place when this returns.
		lib.gameObject.SendMessage("Start");
		return lib;
	}

	/// <summary>
	/// The panel is wired up inactive before Start, so only the controller's Start can open it.
	/// </summary>
	static VGAdsController Home()
	{
		VGAdsController ads = new GameObject("VGAdsController").AddComponent<VGAdsController>();
		ads.SmartMoreApp = new GameObject("SmartMoreApp");
		ads.SmartMoreApp.SetActive(false);
		ads.more = new GameObject("more");
		ads.gameObject.SendMessage("Start");
		return ads;
	}

	[Fact]
	public void SingletonSurvivesSceneLoads()
	{
		VGLib first = Start(Root());
		GameObject other = new GameObject("other");
		// The plain object is deactivated while the first VGLib stays active, so the test expects
		// VGLib to have made itself persistent.
		SceneManager.LoadScene("PlayScene");
		Assert.True(first.gameObject.activeSelf && !other.activeSelf);
		// A second VGLib is expected to deactivate its own object and leave the singleton pointing
		// at the first.
		Assert.False(new GameObject("VGLib").AddComponent<VGLib>().gameObject.activeSelf);
		Assert.Same(first, VGLib.vgLib);
	}

	[Fact]
	public void BannerFirstLoadShowsItInPlaySceneOnly()
	{
		VGLib lib = Start(Root(), "PlayScene");
		GoogleMobileAdBanner banner = GoogleMobileAd.banners[^1];
		// The banner is expected to be created with ShowOnLoad off and kept hidden, so the first
		// showing depends only on the load handler.
		Assert.False(banner.ShowOnLoad || banner.visible);
		// The load is delivered by hand; in PlayScene this first load shows the banner.
		banner.OnLoadedAction(banner);
		Assert.True(banner.visible);
		lib.HideBanner();
		Assert.False(banner.visible);
		// In HomeScene even a ShowBanner before the load leaves the banner hidden, and the handler
		// is expected to remove itself after its first call.
		lib = Start(Root());
		banner = GoogleMobileAd.banners[^1];
		lib.ShowBanner();
		banner.OnLoadedAction(banner);
		Assert.False(banner.visible);
		Assert.Null(banner.OnLoadedAction);
	}

	[Fact]
	public void AnalyticsNeverThrows()
	{
		VGLib lib = Start(Root());
		lib.LogScreen("Home");
		// The arguments are label, action and category in that order: the hit is logged as
		// category=game action=play label=level 1 value=1.
		lib.SendEvent("level 1", "play", "game");
		// An empty action, and further down an unset GA, must each give one vg SendEvent log line
		// and no exception.
		lib.SendEvent("level 1", "", "game");
		lib.GA = null;
		lib.SendEvent("level 1", "play", "game");
		Assert.Equal(3, Logged("GA session start") + Logged("GA screen Home") + Logged("GA event category=game action=play label=level 1 value=1"));
		Assert.Equal(2, Logged("vg SendEvent : "));
	}

	[Fact]
	public void InternetConnectionIsCarrierDataOrALocalNetwork()
	{
		VGLib lib = Start(Root());
		// Enum.GetValues ends on ReachableViaLocalAreaNetwork, the field's default, so later tests
		// find it restored.
		foreach (NetworkReachability reachability in Enum.GetValues<NetworkReachability>())
		{
			Application.internetReachability = reachability;
			Assert.Equal(reachability != NetworkReachability.NotReachable, lib.IsInternetConnection());
		}
	}

	[Fact]
	public void FullScreenAdLoadsItsImage()
	{
		VGLib lib = Start(Root("{\"thumbnailUrl\": \"http://host/ads/full.png\"}"));
		// WWW logs the form after the URL, so the request appears as
		// .../global_advertise/get_android_ad appId=7.
		Assert.Equal(1, Logged("get_android_ad appId=7"));
		// 320 by 480 is the size of full.png as LoadImage decodes it.
		Assert.Equal((320, 480), (lib.FullSceenImage.width, lib.FullSceenImage.height));
		Assert.Equal(3, lib.finishLoadedAds); // 2 for the full-screen ad, 1 for the more-apps request that had no answer
	}

	[Fact]
	public void FullScreenAdWithoutAnImageCountsTwo()
	{
		// Four cases: JSON without thumbnailUrl, a .jpeg thumbnail, text that is not JSON, and no
		// answer at all; none of them yields an image, yet each counts 2 plus 1 for the unanswered
		// more-apps request.
		foreach (string answer in new[] { "{\"appUrl\": \"x\"}", "{\"thumbnailUrl\": \"http://host/ads/full.jpeg\"}", "<html>", null })
		{
			VGLib lib = Start(Root(answer));
			// The left side is false both for null and for "<html>", so only the two JSON objects
			// are expected to give a dataInfo.
			Assert.Equal(answer?.StartsWith("{") == true, lib.dataInfo != null);
			Assert.Null(lib.FullSceenImage);
			Assert.Equal(3, lib.finishLoadedAds);
		}
	}

	[Fact]
	public void MoreAppsFillSmartMoreAppsWithTheirIcons()
	{
		VGLib lib = Start(Server);
		Assert.Equal(2, lib.MoreApp.Count);
		Assert.Equal((64, 96), (lib.smartMoreApps[0].icon.height, lib.smartMoreApps[1].icon.width));
		Assert.Equal(5, lib.finishLoadedAds); // 2 for the full-screen ad, 1 for the list, 1 for each icon
		// A folder with no get_more_app answer leaves the list empty.
		Assert.Empty(Start(Root()).smartMoreApps);
		string root = Root();
		// Both thumbnails hold the same PNG: the .jpeg app keeps the 1-by-1 icon from
		// SmartMoreApp's field, the .png app loads at 480 high, and both still count toward the
		// total of 5.
		File.WriteAllText(root + "/product/index.php/global_advertise/get_more_app", "[{\"thumbnailUrl\": \"http://host/ads/full.jpeg\"}, {\"thumbnailUrl\": \"http://host/ads/full.png\"}]");
		lib = Start(root);
		Assert.Equal((1, 480, 5), (lib.smartMoreApps[0].icon.width, lib.smartMoreApps[1].icon.height, lib.finishLoadedAds));
	}

	[Fact]
	public void RateUrlIsReadAndRateOpensTheStorePage()
	{
		VGLib lib = Start(Server);
		// The server's rate URL names com.example.game, yet Rate is expected to open the page for
		// the configured packageName, com.example.test.
		Assert.EndsWith("?id=com.example.game", lib.RateURL);
		lib.Rate();
		Assert.Equal(1, Logged("Application.OpenURL https://play.google.com/store/apps/details?id=com.example.test"));
	}

	[Fact]
	public void HomeScreenOpensThePanelOnTheFirstVisitWithApps()
	{
		// isFirstTime is static, so it is set again before each visit that should count as a first
		// visit.
		VGAdsController.isFirstTime = true;
		// The banner is shown before Home so the test can check that opening the panel hides it.
		Start(Server).ShowBanner();
		VGAdsController ads = Home();
		Assert.True(ads.more.activeSelf && ads.SmartMoreApp.activeSelf);
		Assert.False(GoogleMobileAd.banners[^1].visible);
		// isFirstTime has been used up by the previous visit, so on this visit only the more
		// button shows.
		SceneManager.LoadScene("HomeScene");
		ads = Home();
		Assert.True(ads.more.activeSelf && !ads.SmartMoreApp.activeSelf);
		VGAdsController.isFirstTime = true;
		// With no more apps, neither the button nor the panel shows, even on a first visit.
		Start(Root());
		ads = Home();
		Assert.False(ads.more.activeSelf || ads.SmartMoreApp.activeSelf);
	}

	[Fact]
	public void BackKeyClosesAnOpenPanelElseQuits()
	{
		VGAdsController.isFirstTime = true;
		Start(Server);
		VGAdsController ads = Home();
		// Escape stays down through both Updates: the first one closes the open panel and the
		// second one quits.
		Input.keyDown = KeyCode.Escape;
		ads.gameObject.SendMessage("Update");
		Assert.False(ads.SmartMoreApp.activeSelf);
		Assert.Equal(0, Logged("Application.Quit"));
		ads.gameObject.SendMessage("Update");
		// Released so that later tests find no key held down.
		Input.keyDown = KeyCode.None;
		Assert.Equal(1, Logged("Application.Quit"));
	}

	[Fact]
	public void InterstitialPausesTheMusicAndResumesItOnlyWhenOn()
	{
		VGLib lib = Start(Root());
		// Start is expected to request an interstitial, which makes one ready at once.
		Assert.True(GoogleMobileAd.IsInterstitialReady);
		Music music = new GameObject("Music").AddComponent<Music>();
		music.audiosource = music.gameObject.AddComponent<AudioSource>();
		music.audiosource.Play();
		Music.isMusic = false;
		// ShowInterstitialAd raises opened and closed together; with isMusic off, the music stays
		// paused after the close.
		lib.ShowInterstitial();
		lib.ShowInterstitial(); // within two minutes: nothing shown
		Music.isMusic = true;
		Assert.Equal(1, Logged("interstitial shown"));
		Assert.False(music.audiosource.isPlaying);
		// Ready again after the close, so VGLib is expected to request the next interstitial.
		Assert.True(GoogleMobileAd.IsInterstitialReady);
		// A second close, now with isMusic on, is expected to start the music again.
		GoogleMobileAd.OnInterstitialClosed();
		Assert.True(music.audiosource.isPlaying);
	}
}
