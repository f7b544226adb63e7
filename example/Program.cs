// Does the engine's part for the home scene; then each line of stdin is a key pressed for one frame, or a click.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// The scene is loaded before any object is made, since LoadScene deactivates every existing object
// not marked persistent.
SceneManager.LoadScene(args.Length > 0 ? args[0] : "HomeScene");
// Application.Quit only logs and raises quitting, so this handler is what ends the process when
// the back key quits.
Application.quitting += () => Environment.Exit(0);
GameObject lib = new GameObject("VGLib"), music = new GameObject("Music"), home = new GameObject("VGAdsController");
VGLib vgLib = lib.AddComponent<VGLib>();
// These are set after AddComponent has run Awake but before Start, which uses them in its
// requests.
vgLib.APPID_ANDROID = "1";
vgLib.packageName = "com.example.game";
vgLib.GA = new GameObject("GAv4").AddComponent<GoogleAnalyticsV4>();
music.AddComponent<Music>().audiosource = music.AddComponent<AudioSource>();
VGAdsController ads = home.AddComponent<VGAdsController>();
ads.SmartMoreApp = new GameObject("SmartMoreApp");
// The More Apps panel starts hidden; the controller's Start decides whether to open it.
ads.SmartMoreApp.SetActive(false);
ads.more = new GameObject("more");
GameObject[] scene = { lib, music, home };
// Start is sent by hand and in this order because there is no engine loop; requests are answered
// at once, so the log line below already shows what was loaded.
foreach (GameObject o in scene) o.SendMessage("Start");
Debug.Log($"ads: image {vgLib.FullSceenImage?.width}x{vgLib.FullSceenImage?.height}, {vgLib.smartMoreApps.Count} apps, rate {vgLib.RateURL}");
// Each banner's load is delivered by hand once every object has started.
foreach (GoogleMobileAdBanner banner in GoogleMobileAd.banners) banner.OnLoadedAction?.Invoke(banner);

for (string line = ""; line != null; line = Console.ReadLine())
{
	// A line that names a KeyCode holds that key down for this frame; TryParse also accepts
	// numbers, so "1" presses Escape.
	if (Enum.TryParse(line, out KeyCode key)) Input.keyDown = key;
	string[] words = line.Split(' ', 2);
	// With no key down, the first word is sent as a method name and the rest as its argument
	// ("SendEvent a b" sends "a b"); the first pass has an empty line, which calls nothing and
	// only logs the state.
	foreach (GameObject o in scene) o.SendMessage(Input.keyDown == KeyCode.None ? words[0] : "Update", words.Length > 1 ? words[1] : null);
	// Released after one frame, so GetKeyDown is true for a single Update.
	Input.keyDown = KeyCode.None;
	Debug.Log($"more button {(ads.more.activeSelf ? "shown" : "hidden")}, More Apps panel {(ads.SmartMoreApp.activeSelf ? "open" : "shut")}");
}
