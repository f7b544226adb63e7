/*
 * Fetches ad data over HTTP through one persistent VGLib singleton. It also sets up Google Mobile
 * Ads banners and interstitials and wraps Google Analytics calls. Start picks the Android app id,
 * then runs three request coroutines that parse responses with Parse. The full-screen and more-app
 * coroutines start image-download coroutines, and these write into the shared fields. Every
 * download path bumps finishLoadedAds, so callers can watch loading progress. Banner visibility
 * depends on the active scene when the banner loads, and interstitials are reloaded after each
 * close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
/// <summary>
/// Parsed full-screen ad record; the constructor gives every instance a non-null levelAds.
/// </summary>
[Serializable]
public class DataInfo{
    public DataInfo(){
        levelAds= new LevelAds();
    }
    public LevelAds levelAds{get;set;}
    public string thumbnailUrl{get;set;}
    public string appUrl{get;set;}
}

public class VGLib : MonoBehaviour
{

	#region Singleton
	public static VGLib vgLib = null;
	/// <summary>
	/// Keeps the first instance alive across scene loads and destroys any later copy, so vgLib
	/// always points at the surviving object.
	/// </summary>
	void Awake ()
	{
		if(vgLib==null){
			DontDestroyOnLoad(gameObject);
			vgLib= this;
		}else if(vgLib!=this){
			Destroy(gameObject);
		}
			

	}
	#endregion


	#region Field
    private     const string urlFullScreen  = "http://fenrodex.com/product/index.php/global_advertise/get_android_ad";
    private     const string urlMoreApp     = "http://fenrodex.com/product/index.php/global_advertise/get_more_app";
    private     const string urlRate        = "http://fenrodex.com/product/index.php/global_advertise/get_vote_url";
    private     const string urlGetFreeCoin    = "http://fenrodex.com/product/index.php/coins/get_free_coins";
    public      DataInfo dataInfo;
	public 		string packageName;
	public 		string APPID_ANDROID;
	public 		string APPID_IOS;
	public 		string APPID_WP;
    public      List<SmartMoreApp> smartMoreApps = new List<SmartMoreApp>();

	/// <summary>
	/// Progress counter. The full-screen path adds exactly two on each route: one for the response,
	/// then one for the image or for its failure. The more-app path adds one plus one per icon.
	/// With three more apps and no errors, the total reaches 2 + 1 + 3 = 6. The rate request adds
	/// nothing.
	/// </summary>
	public 		int finishLoadedAds;
    public      string RateURL;
    public      List<MoreVo> MoreApp;
    public      List<InstallItem> InstallApp;
    public      List<Sprite> IconInstallAppList;

	public      Texture2D FullSceenImage;

	public      GoogleAnalyticsV4 GA;

    private     string appId;

	#endregion

	#region MonoBehaviour
	void Start()
	{

        // Must run before the coroutines start, because each one posts appId with its form.
        PlatformDependent();
        StartCoroutine(GetFullScreen());
        StartCoroutine(GetMoreApp());
        StartCoroutine(GetRateUrl());
		

		GoogleMobileAd.Init();

		GoogleMobileAd.SetGender (GoogleGender.Male);
		GoogleMobileAd.AddKeyword ("game");

		GoogleMobileAd.SetBirthday (1989, AndroidMonth.MARCH, 18);
		GoogleMobileAd.TagForChildDirectedTreatment (false);


		GoogleMobileAd.OnInterstitialOpened += GoogleMobileAd_OnInterstitialOpened;
		GoogleMobileAd.OnInterstitialClosed += GoogleMobileAd_OnInterstitialClosed;

		GoogleMobileAd.AddTestDevice ("YOUR_TEST_DEVICE_ID");

		// Runs after Init and after the interstitial handlers are attached, so the first closed
		// event already triggers a reload.
		RequestBanner ();
		RequestInterstitial ();

		// Failures from the analytics session are ignored, so a missing GA reference does not stop
		// Start.
		try{
			GA.StartSession ();
		}catch{ }
	}
    void PlatformDependent()
    {
        appId   = APPID_ANDROID;
    }
	#endregion

	#region Ads
    IEnumerator GetFullScreen()
    {
        WWWForm form = new WWWForm();
        form.AddField("appId", appId);
        WWW www = new WWW(urlFullScreen, form);
        yield return www;
		finishLoadedAds++;
        if (www.error == null)
        {
            Parse parse = new Parse();
            Debug.Log(www.text);
            this.dataInfo = parse.GetFullScreen(www.text);
            // Without a thumbnail there is no image coroutine, so the counter gets its second
            // increment here instead.
            if(dataInfo != null && !string.IsNullOrEmpty(dataInfo.thumbnailUrl)){
                try{
                    StartCoroutine(IELoadImageFullScreen(dataInfo.thumbnailUrl));
                }catch{
                    finishLoadedAds+=1;
                }
            }else{
                finishLoadedAds+=1;
            }
        }else{
            finishLoadedAds+=1;
        }
    }
    IEnumerator IELoadImageFullScreen(string URL)
    {

		// Loads the image only when its last dot is four characters from the end, like "x/pic.png"
		// (length 9, dot at 5). A five-letter extension such as ".jpeg" is counted and not loaded.
		if(URL.LastIndexOf(".") != URL.Length-4){
			finishLoadedAds++;
			yield break;
		}
        WWW imgurl = new WWW(URL);
        yield return imgurl;
		finishLoadedAds++;
        if (imgurl.error == null)
        {
			// The 1x1 size is only a placeholder, because LoadImage replaces the texture's size
			// with the decoded image's.
			FullSceenImage = new Texture2D(1, 1, TextureFormat.ATC_RGB4, false);
            FullSceenImage.LoadImage(imgurl.bytes);
            imgurl.Dispose();
        }
        else
        {
            Debug.Log(imgurl.error);
            imgurl.Dispose();
        }
    }
	/// <summary>
	/// Decodes into the texture that the caller passes in, so the SmartMoreApp's icon fills in
	/// place. The counter is bumped once on each of the three routes.
	/// </summary>
	IEnumerator IELoadImageAndAddToList(string URL, Texture2D destination){
		if(URL.LastIndexOf(".") != URL.Length-4){
			finishLoadedAds+=1;
			yield break;
		}
		WWW imgurl = new WWW (URL);
		yield return imgurl;
		if (imgurl.error == null)
		{
			destination.LoadImage(imgurl.bytes);
			imgurl.Dispose();
			finishLoadedAds+=1;
		}
		else
		{
			Debug.Log(imgurl.error);
			imgurl.Dispose();
			finishLoadedAds+=1;
		}
	}
	#endregion


    IEnumerator GetMoreApp()
    {
        WWWForm form = new WWWForm();
        form.AddField("appId", appId);
        form.AddField("screenWidth", Screen.width.ToString());
        form.AddField("screenHigh", Screen.height.ToString());
        WWW www = new WWW(urlMoreApp, form);
        yield return www;
		finishLoadedAds++;
        if (www.error == null)
        {
            Parse parse = new Parse();
            this.MoreApp = parse.GetMoreApp(www.text);
            // Each entry is added to smartMoreApps before its icon downloads, so the list count is
            // correct right away while the icons appear later.
            foreach (MoreVo moreVo in MoreApp)
            {
                SmartMoreApp app = new SmartMoreApp { moreVo = moreVo };
                smartMoreApps.Add(app);
                StartCoroutine(IELoadImageAndAddToList(moreVo.thumbnailUrl, app.icon));
            }
        }
    }

    IEnumerator GetRateUrl()
    {
        WWWForm form = new WWWForm();
        form.AddField("appId", appId);
        WWW www = new WWW(urlRate, form);
        yield return www;
        if (www.error == null)
        {
            Parse parse = new Parse();
            this.RateURL = parse.GetRateUrl(www.text);
        }
    }
    /// <summary>
    /// Builds the Play Store page from packageName; RateURL fetched by GetRateUrl is not used here.
    /// </summary>
    public void Rate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + packageName);
    }

	#region GOOGLE ADS
	public static bool isShowSmartMoreApp = false;
	/// <summary>
	/// Loads the next interstitial and resumes music only when the music setting is on; this pairs
	/// with the pause in the opened handler.
	/// </summary>
	void GoogleMobileAd_OnInterstitialClosed(){
		RequestInterstitial ();
		if (Music.isMusic) {
			Music.music.MusicON ();
		}
	}
    void GoogleMobileAd_OnInterstitialOpened(){
        Music.music.audiosource.Pause();
	}
    /// <summary>
    /// ShowOnLoad is off, so whether the banner is visible is decided in OnBannerLoadedAction.
    /// </summary>
    public void RequestBanner() {
		banner = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
		banner.OnLoadedAction += OnBannerLoadedAction;
		banner.ShowOnLoad = false;
	}

	/// <summary>
	/// Exceptions are swallowed, for example when no banner has been created yet.
	/// </summary>
	public void ShowBanner(){
        try{
            banner.Show();
        }catch{}
	}

	public void HideBanner() {
        try{
		banner.Hide();
        }catch{}
	}
	public void RequestInterstitial(){
		if (!GoogleMobileAd.IsInterstitialReady) {
			GoogleMobileAd.LoadInterstitialAd ();
		}
	}

	public void ShowInterstitial(){
		// lastShowTime starts at DateTime.MinValue, so the first call passes the check. It is set
		// only when an ad actually shows, so a call made while the ad is not ready does not start
		// the two-minute wait.
		if((DateTime.Now - lastShowTime).TotalMinutes>=2 ){
			if (GoogleMobileAd.IsInterstitialReady) {
				GoogleMobileAd.ShowInterstitialAd ();
				lastShowTime = DateTime.Now;
			}
		}
	}
	private GoogleMobileAdBanner banner;
    public TextAnchor textAnchor = TextAnchor.LowerCenter;
    public GADBannerSize bannerSize = GADBannerSize.BANNER;
	private DateTime lastShowTime;
	private void OnOpenedAction(GoogleMobileAdBanner banner) {
		banner.OnOpenedAction -= OnOpenedAction;
	}
	/// <summary>
	/// The handler unsubscribes itself, so it runs once per banner. On load, the banner is shown
	/// only in PlayScene and hidden everywhere else.
	/// </summary>
	void OnBannerLoadedAction(GoogleMobileAdBanner banner){
		banner.OnLoadedAction -= OnBannerLoadedAction;
		if (SceneManager.GetActiveScene().name.Equals("PlayScene")) {
			ShowBanner ();
		} else {
			HideBanner ();
		}
	}

	#endregion


	#region Google GA

	public void LogScreen(string title){
		try{
		GA.LogScreen (title); 
		}catch(Exception e){
			Debug.Log ("vg LogScreen : "+e.Message);
		}
	}

	/// <summary>
	/// Sends an event with a fixed value of 1. Any exception, including one from Validate, is
	/// logged instead of thrown.
	/// </summary>
	public void SendEvent(string label, string action, string category){
		try{
		GA.LogEvent(new EventHitBuilder()
            .SetEventAction(action)
            .SetEventCategory(category)
            .SetEventLabel(label)
			.SetEventValue(1)
            .Validate());
		}catch(Exception e){
			Debug.Log ("vg SendEvent : "+e.Message);
		}
	}
	#endregion



    /// <summary>
    /// True for mobile data or LAN/Wi-Fi, and false for NotReachable.
    /// </summary>
    public bool IsInternetConnection()
    {
        return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork
            || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
    }
}
