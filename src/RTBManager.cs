using UnityEngine;

public class RTBManager
{
	private RTBScene[] sceneList;

	/// <summary>
	/// Makes one RTBScene per placement, so a sceneIndex must be from zero to size minus one.
	/// </summary>
	public RTBManager (int size)
	{
		sceneList = new RTBScene[size];
		for (int i = 0; i < size; i++) {
			sceneList [i] = new RTBScene ();
		}
	}

	public void LoadAdNetworkFromAPI (int sceneIndex, int sceneID, RequestedAdType requestedAdType, bool isFirstCall, bool userConsent)
	{
		RTBScene rtbScene = sceneList [sceneIndex];

		// Only Idle, Completed or Failed start a new bid request; any other state makes this call
		// do nothing, so a request that is still running is not sent again. Each handler is removed
		// before it is added, so a scene that is requested again still answers once.
		switch (rtbScene.GetSceneState(requestedAdType))
		{
		case RequestState.Idle:
		case RequestState.Completed:
		case RequestState.Failed:
			if (requestedAdType == RequestedAdType.InterstitialAd) {

				rtbScene.getRTBAdNetwork (sceneIndex, sceneID, requestedAdType, isFirstCall,userConsent);
				rtbScene.onGetRTBInterstitialSuccess -= OnFetchCompletedWithNewScene;
				rtbScene.onGetRTBInterstitialSuccess += OnFetchCompletedWithNewScene;
				rtbScene.onGetRTBInterstitialFail -= ConsoliAds.Instance.UpdateSceneFaildForRTB;
				rtbScene.onGetRTBInterstitialFail += ConsoliAds.Instance.UpdateSceneFaildForRTB;

			} else {

				// Every ad type other than InterstitialAd takes the rewarded video path.
				rtbScene.getRTBAdNetwork (sceneIndex, sceneID, requestedAdType, isFirstCall,userConsent);
				rtbScene.onGetRTBRewardedVideoSuccess -= OnFetchCompletedWithNewScene;
				rtbScene.onGetRTBRewardedVideoSuccess += OnFetchCompletedWithNewScene;
				rtbScene.onGetRTBRewardedVideoFail -= ConsoliAds.Instance.UpdateSceneFaildForRTB;
				rtbScene.onGetRTBRewardedVideoFail += ConsoliAds.Instance.UpdateSceneFaildForRTB;

			}
			break;
		}
	}

	void OnFetchCompletedWithNewScene (RequestedAdType adtype, int index, CAScene NewScene, bool isFirstCallFromAPI)
	{
		CALogManager.Instance.Log ("RTBNetworkResponseInterface OnFetchCompletedWithNewScene");
		ConsoliAds.Instance.replaceAndLoadRTBAdNetworkInSceneList (adtype, index, NewScene, isFirstCallFromAPI);
	}
}
