// Plain stand-in for the Google Mobile Ads plug-in: no network is reached; the host delivers a banner's load.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GoogleGender { Male }
public enum AndroidMonth { MARCH }
public enum GADBannerSize { BANNER, SMART_BANNER }

public class GoogleMobileAdBanner
{
	public Action<GoogleMobileAdBanner> OnLoadedAction, OnOpenedAction;
	public bool ShowOnLoad = true, visible;
	public void Show() { visible = true; Debug.Log("banner shown"); }
	public void Hide() { visible = false; Debug.Log("banner hidden"); }
}

public static class GoogleMobileAd
{
	public static List<GoogleMobileAdBanner> banners = new List<GoogleMobileAdBanner>();
	public static Action OnInterstitialOpened, OnInterstitialClosed;
	public static bool IsInterstitialReady;
	public static void Init() { }
	public static void SetGender(GoogleGender gender) { }
	public static void AddKeyword(string keyword) { }
	public static void SetBirthday(int year, AndroidMonth month, int day) { }
	public static void TagForChildDirectedTreatment(bool tag) { }
	public static void AddTestDevice(string deviceId) { }
	/// <summary>
	/// Anchor and size go unused here, unlike in the plug-in.
	/// </summary>
	public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		banners.Add(new GoogleMobileAdBanner());
		return banners[^1];
	}
	/// <summary>
	/// Ready at once here; the plug-in becomes ready only after the ad loads.
	/// </summary>
	public static void LoadInterstitialAd() => IsInterstitialReady = true;
	public static void ShowInterstitialAd()
	{
		Debug.Log("interstitial shown");
		IsInterstitialReady = false;
		OnInterstitialOpened?.Invoke();
		OnInterstitialClosed?.Invoke(); // the player closes it
	}
}
