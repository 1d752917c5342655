// Stand-in for the ConsoliAds ad SDK: no ad network can be reached here, so no ad is shown and each
// call prints what it would show. Real-time bidding is answered on the next frame with a new scene.
using System;
using System.Collections;
using UnityEngine;

public enum RequestedAdType { InterstitialAd, RewardedVideo }
public enum RequestState { Idle, Requested, Completed, Failed }

public class CAScene
{
	public readonly int sceneID;
	public CAScene(int sceneID) { this.sceneID = sceneID; }
}

public class CALogManager
{
	public static readonly CALogManager Instance = new CALogManager();
	public void Log(string message) { Debug.Log("ConsoliAds: " + message); }
}

public class ConsoliAds : MonoBehaviour
{
	public static ConsoliAds Instance;
	public string rateUsURL, moreFunURL;
	public CAScene[] scenes = { new CAScene(0), new CAScene(1), new CAScene(2) };
	readonly RTBManager rtbManager = new RTBManager(3);

	public ConsoliAds() { Instance = this; }
	public string RateUsURL() { return rateUsURL; }
	public string MoreFunURL() { return moreFunURL; }
	public void ShowBanner(int sceneIndex) { Debug.Log("ConsoliAds: banner for placement " + sceneIndex); }
	public void HideBanner() { Debug.Log("ConsoliAds: banner hidden"); }

	public void ShowInterstitial(int sceneIndex)
	{
		Debug.Log("ConsoliAds: interstitial for placement " + sceneIndex);
		rtbManager.LoadAdNetworkFromAPI(sceneIndex, scenes[sceneIndex].sceneID, RequestedAdType.InterstitialAd, false, true);
	}

	public void replaceAndLoadRTBAdNetworkInSceneList(RequestedAdType adType, int sceneIndex, CAScene newScene, bool isFirstCall)
	{
		scenes[sceneIndex] = newScene;
	}

	public void UpdateSceneFaildForRTB(RequestedAdType adType, int sceneIndex)
	{
		Debug.Log("ConsoliAds: bid for placement " + sceneIndex + " failed");
	}
}

public class RTBScene
{
	readonly RequestState[] states = new RequestState[2];
	public event Action<RequestedAdType, int, CAScene, bool> onGetRTBInterstitialSuccess, onGetRTBRewardedVideoSuccess;
	public event Action<RequestedAdType, int> onGetRTBInterstitialFail, onGetRTBRewardedVideoFail;

	public RequestState GetSceneState(RequestedAdType adType) { return states[(int)adType]; }

	public void getRTBAdNetwork(int sceneIndex, int sceneID, RequestedAdType adType, bool isFirstCall, bool userConsent)
	{
		Debug.Log("ConsoliAds: bid request for placement " + sceneIndex + ", " + adType);
		states[(int)adType] = RequestState.Requested;
		ConsoliAds.Instance.StartCoroutine(Answer(sceneIndex, sceneID, adType, isFirstCall));
	}

	IEnumerator Answer(int sceneIndex, int sceneID, RequestedAdType adType, bool isFirstCall)
	{
		yield return null;
		states[(int)adType] = RequestState.Completed;
		var success = adType == RequestedAdType.InterstitialAd ? onGetRTBInterstitialSuccess : onGetRTBRewardedVideoSuccess;
		success?.Invoke(adType, sceneIndex, new CAScene(sceneID), isFirstCall);
	}
}
