/*
 * Runs the gameplay scene: Start configures UI and props for Preferences.Instance.Level, Update
 * watches the win conditions, and the public methods serve buttons for switching between player
 * and car, planting the bomb, pausing and changing level. ControllsShift, FireButtonUI and Firing
 * write its public flags, which this class and Firing read. Win and loss screens appear after
 * coroutine delays, and OnLateGamePause then freezes time and audio; OnGameResume, Back and Start
 * set them back.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Vehicles.Car;
using UnityEngine.UI;

public class GameManager : MonoBehaviour 
{
		//	Flags for Win  and Lose
		[HideInInspector]
		public bool flagGameOver;
		/// <summary>
		/// Keeps Update from starting the delayed level completion more than once per scene;
		/// OnLevelComplete sets it too.
		/// </summary>
		[HideInInspector]
		private bool flagLevelComplete;
		//Buttons 
		public GameObject nxtBtn;
		// Player Controller
		public GameObject player;
		// Player Car Controller
		public GameObject playerCar;	
		// Player Camera Target
		public Transform playerCamTarget;	
		
		// Player CarCamera Target
		public Transform playerCarCamTarget;
		// Flag For Player Activation
		[HideInInspector]
		public bool isPlayerActive;
		/// <summary>
		/// isPlayerActive above is true while the player car is being driven; isPlayerCarActive is
		/// true after touching a car that can be taken over. PlayerActiveDeactive branches on both.
		/// </summary>
		[HideInInspector]
		public bool isPlayerCarActive;
		// Reset Player Position 
		public Transform playerPosition;
		public GameObject controllChangeButton;
		[HideInInspector]
		public Transform newCar;
		[HideInInspector]
		public Material newMaterial;

		// Player Firing
		[HideInInspector]
		public bool flagPlayerFire;

		[HideInInspector]
		public bool onlyPlayerCar;

		public GameObject missionBoard;
		[HideInInspector]
		public bool robberStart;
		[HideInInspector]
		public bool robberEnd;

		public GameObject LevelCompleteDial;
		public GameObject pausedDial;
		public GameObject GameOverDial;

		public GameObject winTextPanel;
		public Text winText;
		[HideInInspector]
		public GameObject[] soldier;

		public GameObject BombInHand;
		public GameObject Bomb;
		public GameObject BombButton;
		public GameObject BombInCar;
		public GameObject BlostPrefab;
		[HideInInspector]
		public bool save;
		[HideInInspector]
		public bool bomb;

		public GameObject fireParticle1;
		public GameObject fireParticle2;
		public GameObject fireParticle3;
		public GameObject fireParticle4;

		public GameObject weaponButton;
		// Help Button
		public GameObject helpButton;

		public GameObject fireButton;

		public static bool isRemoveAds = false;
		/// <summary>
		/// Counts Update frames in level 2 career mode; the soldier check waits until it reaches
		/// 50.
		/// </summary>
		private int soldierCheckDelay;
		// The pending OnLateGamePause of the pause or mission board, which Resume and Back cancel.
		private Coroutine latePause;
		void Start ()
		{
			soldierCheckDelay = 0;

			// Level 1 hides all weapon UI, level 2 shows weaponButton, and levels 3 and 4 show the
			// bomb in hand; controls a level does not touch keep their scene state.
			if(Preferences.Instance.Level==1)
			{
				weaponButton.SetActive(false);
				BombInHand.SetActive(false);
				BombButton.SetActive(false);
				fireButton.SetActive(false);
			}
			if(Preferences.Instance.Level==2)
			{
				weaponButton.SetActive(true);
				BombInHand.SetActive(false);
				BombButton.SetActive(false);
			}
			if(Preferences.Instance.Level==3 || Preferences.Instance.Level==4)
				BombInHand.SetActive(true);
			helpButton.SetActive(false);
			fireParticle1.SetActive(false);
			fireParticle2.SetActive(false);
			fireParticle3.SetActive(false);
			fireParticle4.SetActive(false);
	
			winTextPanel.SetActive(false);
			// Time.timeScale and AudioListener.pause persist across scene loads, so a scene loaded
			// while paused by OnLateGamePause must reset them here.
			Time.timeScale=1;
			missionBoard.SetActive(false);
			LevelCompleteDial.SetActive(false);
			GameOverDial.SetActive(false);
			pausedDial.SetActive(false);
			AudioListener.pause=false;
			ConsoliAds.Instance.HideBanner();
			
			 // The scene starts on foot; car input stays off until PlayerActiveDeactive enables
			 // it.
			 playerCar.GetComponent<CarUserControl>().enabled = false;
			controllChangeButton.SetActive(false);
		}
		

		void Update ()
		{
			// Checked every frame, so a CarrerMode change made by MissionButton keeps LevelManager
			// and LevelSelection enabled from then on.
			if(Preferences.Instance.CarrerMode ==1)
			{
				gameObject.GetComponent<LevelManager>().enabled = true;
				gameObject.GetComponent<LevelSelection>().enabled = true;
				helpButton.SetActive(true);
			}
			else
			{
				gameObject.GetComponent<LevelManager>().enabled = false;
				gameObject.GetComponent<LevelSelection>().enabled = false;
				helpButton.SetActive(false);
			}
		
			// Rescans every frame for Soldier-tagged objects; level 2 is won when none remain.
			soldier = GameObject.FindGameObjectsWithTag("Soldier");
			// For Level Complete
			if (robberEnd==true && Preferences.Instance.CarrerMode == 1 && !flagLevelComplete) 
			{

				winTextPanel.SetActive(true);
				winText.text = "CongRatulation. ! And... Thanks For Doing This";
				StartCoroutine(lateLevelComplete(3));
				flagLevelComplete = true;
			}
			
		if(Preferences.Instance.Level==2 && Preferences.Instance.CarrerMode == 1)
		{		
			// At 60 frames per second the 50-frame wait lasts under a second before the soldier
			// count can end the level.
			if(soldierCheckDelay<50)
				soldierCheckDelay++;
			else
			{
					if (soldier.Length <= 0  && !flagLevelComplete ) 
					{
						winTextPanel.SetActive(true);
						winText.text = "CongRatulation. ! You Have SucuccesFully Complete The Mission.";
						StartCoroutine(lateLevelComplete(3));
						flagLevelComplete = true;
					}
			}
		}
	}
	
	// Late Level Complete 
	IEnumerator lateLevelComplete(int t)
	{
		// WaitForSeconds runs on scaled time, so this delay does not advance while Time.timeScale
		// is 0.
		yield return new WaitForSeconds(t);
		OnLevelComplete();
		winTextPanel.SetActive(false);
	}
	
	//	Late Game Over
	IEnumerator lateGameOver(int t)
	{
		yield return new WaitForSeconds(t);
		GameOverDial.SetActive(true);
	}
	#region Customer

	/// <summary>
	/// Checked in order: a touched takeover car, then driving, then a touched player car, so one
	/// press makes at most one switch.
	/// </summary>
	public void PlayerActiveDeactive()
  	{
		// Player Car Will Active And Player Will Deactive
		if(isPlayerCarActive)
		{
			//	Destroy Old CarForPlayerBatter
			Destroy(newCar.gameObject);
			
			// newCar's transform is still readable after the Destroy call because Unity removes
			// the object only after the current frame's update loop.
			playerCar.transform.position = newCar.transform.position;
			playerCar.transform.rotation = newCar.transform.rotation;
			isPlayerActive = true;
			isPlayerCarActive = false;
			player.SetActive(false);
			// The camera follows the car at distance 8 and height 1.5, against 1.5 and 0.3 on
			// foot.
			GameObject.Find("Main Camera").GetComponent<SmoothFollow>().target = playerCarCamTarget;
			GameObject.Find("Main Camera").GetComponent<SmoothFollow>().distance = 8.0f;
			GameObject.Find("Main Camera").GetComponent<SmoothFollow>().height = 1.5f;
			playerCar.GetComponent<CarUserControl>().enabled = true;
		}
		
		// Player Car Will Deactive And Player Will Active
		else if(isPlayerActive)
		{
			// Leaving the car puts the player back at playerPosition rather than beside the car,
			// with renderer, collider and physics on.
			player.SetActive(true);
			isPlayerActive = false;
			
			GameObject.Find("Main Camera").GetComponent<SmoothFollow>().target = playerCamTarget;
			GameObject.Find("Main Camera").GetComponent<SmoothFollow>().distance = 1.5f;
			GameObject.Find("Main Camera").GetComponent<SmoothFollow>().height = 0.3f;
			
			player.GetComponent<SkinnedMeshRenderer>().enabled = true;
			player.GetComponent<CapsuleCollider>().enabled = true;
			player.GetComponent<Rigidbody>().isKinematic = false;
			//	Player Position Reset
			player.transform.position = playerPosition.transform.position;
			
			// Disable Player Car Controller
			playerCar.GetComponent<CarUserControl>().enabled = false;
			
		}
		else if(onlyPlayerCar)
		{
			playerCar.transform.position = newCar.transform.position;
			playerCar.transform.rotation = newCar.transform.rotation;
			isPlayerActive = true;
			isPlayerCarActive = false;
			onlyPlayerCar = false;
			player.SetActive(false);
			GameObject.Find("Main Camera").GetComponent<SmoothFollow>().target = playerCarCamTarget;
			GameObject.Find("Main Camera").GetComponent<SmoothFollow>().distance = 8.0f;
			GameObject.Find("Main Camera").GetComponent<SmoothFollow>().height = 1.5f;
			playerCar.GetComponent<CarUserControl>().enabled = true;
		}
	}
	//	Load Specified Level On Mission Button
	public void MissionButton()
	{
		// Enables career mode; the delayed pause is kept in latePause so Back can cancel it within
		// the two seconds.
		Preferences.Instance.CarrerMode =1;
		// Interstitial ads are shown only when the cts_unlock_remove_ads preference is not set.
		if(!PlayerPrefsX.GetBool("cts_unlock_remove_ads"))
		ConsoliAds.Instance.ShowInterstitial(1);
		missionBoard.SetActive(true);
		gameObject.GetComponent<LevelManager>().enabled = true;
		gameObject.GetComponent<LevelSelection>().enabled = true;
		// Game Paused Effect
		latePause = StartCoroutine(OnLateGamePause(2));
	}
	
	public void BombPlace()
	{
		// bomb is set by ControllsShift on a bomb trigger or carshoot contact; outside career mode
		// the button does nothing.
		if(bomb && Preferences.Instance.CarrerMode == 1)
		{
			BombInHand.SetActive(false);
			Bomb.SetActive(true);
			BombInCar.SetActive(true);
			StartCoroutine(waitForBlost ());
		}
	}
	
	IEnumerator waitForBlost()
	{
		// Timeline: plant at 0 s, blast at 5 s, then the complete dialog at 8 s and the freeze at
		// 10 s if save is true, or the game-over dialog at 10 s otherwise.
		yield return new WaitForSeconds(5);
		fireParticle1.SetActive(true);
		fireParticle2.SetActive(true);
		fireParticle3.SetActive(true);
		fireParticle4.SetActive(true);
		BlostPrefab.SetActive(true);
		if(newCar != null)
			Destroy(newCar.gameObject);
		if(save)
			StartCoroutine(lateLevelComplete(3));
		else
			StartCoroutine(lateGameOver (5));
	}
	
	//	Missionboard Back Button
	public void Back()
	{
		missionBoard.SetActive(false);
		// Stops the board's pending freeze; without it the game would pause again after leaving
		// the board.
		StopCoroutine(latePause);
		Time.timeScale=1;
		AudioListener.pause=false;
	}


	public void OnGamePause()
	{

		pausedDial.SetActive(true);
		latePause = StartCoroutine(OnLateGamePause(1));
	}
	
	public void OnGameOver()
	{
		flagGameOver = true;
		GameOverDial.SetActive(true);
		// This pause is not stored in latePause, so OnGameResume does not cancel it.
		StartCoroutine(OnLateGamePause(1));
	}
	
	public void OnLevelComplete()
	{
		// Example: finishing level 2 with LevelUnlock 2 raises it to 3; replaying level 1 leaves
		// it; level 4 unlocks nothing and hides Next.
		if(Preferences.Instance.Level == 4)
		{
			nxtBtn.SetActive(false);
		}
		if(Preferences.Instance.Level==Preferences.Instance.LevelUnlock  && Preferences.Instance.Level < 4)
		{
			Preferences.Instance.LevelUnlock +=1;
			
		}
		flagLevelComplete = true;
		LevelCompleteDial.SetActive(true);
		StartCoroutine(OnLateGamePause(2));
	}
	
	public void OnGameResume()
	{
		// Cancels a pending OnLateGamePause so the game does not freeze again after resuming. Other
		// delays, such as the bomb fuse, go on.
		StopCoroutine(latePause);
		pausedDial.SetActive(false);
		Time.timeScale = 1;
		AudioListener.pause = false;
	}
	
	//===========================================================//
	
	// Replay Level Function
	public void OnGameReplay()
	{
		Application.LoadLevel(Application.loadedLevel );
	}
	
	//===========================================================//
	
	// Go To Next Level
	public void OnNextLevel()
	{
		Preferences.Instance.Level++;
		Application.LoadLevel(Application.loadedLevel );
	}
	
	//===========================================================//
		
	// Go To Main menu 
	public void MainMenu(){
		Application.LoadLevel("MainMenu");
	}

	IEnumerator OnLateGamePause(int t)
	{
		// Waits in scaled time, then freezes game and audio and shows an interstitial unless ads
		// are removed.
		yield return new WaitForSeconds(t);
		Time.timeScale=0;
		AudioListener.pause = true;
		if(!PlayerPrefsX.GetBool("cts_unlock_remove_ads"))
			ConsoliAds.Instance.ShowInterstitial(2);
	}
	#endregion
}
