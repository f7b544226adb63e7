/*
 * On the home scene, shows the "more" button only when the shared VGLib singleton has smart
 * more-app entries, opens the SmartMoreApp panel once per run and hides the banner. On the home
 * scene, Escape closes that panel if it is open, or else quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// This script control MoreApp Ads
/// 
/// </summary>
public class VGAdsController : MonoBehaviour {

	public GameObject SmartMoreApp;
	private const string HOME_SCENE = "HomeScene";
	/// <summary>
	/// Static, so it survives scene reloads; it is cleared only when entries exist, so a home visit
	/// before they load still allows a later auto-open.
	/// </summary>
	public static bool isFirstTime = true ;
    public GameObject more;

    void Start()
    {
        Debug.Log(VGLib.vgLib.smartMoreApps.Count);
        if (SceneManager.GetActiveScene().name.Equals(HOME_SCENE))
        {
            if (VGLib.vgLib.smartMoreApps.Count > 0)
            {
                more.SetActive(true);
            }
			else
			{
				more.SetActive(false);
			}
			if (isFirstTime && VGLib.vgLib.smartMoreApps.Count>0)
            {
                isFirstTime = false;
                ShowSmartMoreApps();
            }
            VGLib.vgLib.HideBanner();
        }
    }
	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape)){
				if (SceneManager.GetActiveScene ().name.Equals (HOME_SCENE)) {
					if (SmartMoreApp.activeSelf) {
						HideSmartMoreApps ();
					} else {
						ExitOK();
					}
			}
		}
	}
	public void ExitOK(){
		
			Application.Quit();
	}
	public void ShowSmartMoreApps(){
		SmartMoreApp.SetActive(true);
	}

	public void HideSmartMoreApps(){
		
		SmartMoreApp.SetActive(false);
	}

}
