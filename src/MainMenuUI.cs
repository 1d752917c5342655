/*
 * Main menu: Start resets to free mode at level 1, unpauses time and audio, and shows a banner and
 * interstitial unless the remove-ads preference is set; the public methods serve the menu's
 * buttons and dialogs.
 */
using UnityEngine;

public class MainMenuUI : MonoBehaviour {

	public GameObject exitDial;
	public GameObject rateUsDial;
	public GameObject loading;
	// Use this for initialization
	void Start () {
		Preferences.Instance.CarrerMode = 0;
		Preferences.Instance.Level=1;
		exitDial.SetActive(false);
		rateUsDial.SetActive(false);
		loading.SetActive(false);
		// Unpause Game
		Time.timeScale = 1;
		AudioListener.pause = false;

		// RateUs is raised here and again below, so it grows by two per menu start.
		Preferences.Instance.RateUs++;
		ConsoliAds.Instance.HideBanner();
		if(!PlayerPrefsX.GetBool("cts_unlock_remove_ads"))
		{Debug.Log("Inside ads");
			ConsoliAds.Instance.ShowBanner(0);
			ConsoliAds.Instance.ShowInterstitial (0);
		}
		Preferences.Instance.RateUs++;
	}
	
	void Update()
	{
		// GetKey is true each frame while Escape is held; it only opens the dialog, and NoExit
		// closes it.
		if(Input.GetKey(KeyCode.Escape))
		{
			 exitDial.SetActive(true);
		}	
	}
	#region Custom

	//  Play The Game
	public void Play()
	{
		// The statements after the load call still run in this handler, showing the loading panel
		// and the ad.
		Application.LoadLevel("GamePlay");
		loading.SetActive(true);
		if(!PlayerPrefsX.GetBool("cts_unlock_remove_ads"))
			ConsoliAds.Instance.ShowInterstitial (1);
	}
	
	// More Fun
	public void MoreFun()
	{
		Application.OpenURL(ConsoliAds.Instance.MoreFunURL());
	}

	 public void RateUs()
	{
		Application.OpenURL(ConsoliAds.Instance.RateUsURL());
		
	}
	public void Help()
	{
	}

	public void CloseHelp()
	{
		
	}
	
	//  Exit From Game 
	public void Exit(){
		
	}

	public void CloseLevelSelection()
	{
		if(!PlayerPrefsX.GetBool("cts_unlock_remove_ads"))
			ConsoliAds.Instance.ShowInterstitial (0);
	}
	
	// When You Respond With No 
	public void NoExit()
	{	
	
		exitDial.SetActive(false);
	}
	
	// When You Respond With Yes
	public void YesExit()
	{
		Application.Quit();
	}
	
	//	Rate Us But Now
	public void RateUsNow()
	{
		Application.OpenURL(ConsoliAds.Instance.RateUsURL());

	}
	
	//	Not now To Rate Us
	public void RateUsLater()
	{
		rateUsDial.SetActive(false);
	}
	
	public void RemoveAds()
	{
		GSF_InAppController.Instance.BuyInAppProduct (0);
	}
	#endregion
}
