/*
 * Plays the example through Program.Run exactly as typed commands would, then checks the scene,
 * PlayerPrefs, Time.timeScale, AudioListener.pause and the console log. All tests share Engine's
 * static scene and these statics, so parallel runs are turned off. Each test's constructor clears
 * PlayerPrefs and captures the console. Open then calls Program.Start, whose pending load removes
 * the previous test's objects except those kept by DontDestroyOnLoad. Game reaches GamePlay from
 * there.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the example's scenes through its commands, as a user would.</summary>
public class GameTests
{
	/// <summary>
	/// Receives Debug.Log output too, because the stub prints it to the console.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		// Clears saved progress, which would otherwise carry over from the previous test in the
		// same process.
		PlayerPrefs.DeleteAll();
		// Console.SetOut affects the whole process, which is one reason parallel test runs are
		// disabled.
		Console.SetOut(output);
	}

	/// <summary>
	/// Returns the whole log since construction, not just these commands' output. Counts therefore
	/// include earlier output from the same test.
	/// </summary>
	string Run(params string[] commands)
	{
		foreach (var command in commands)
			Program.Run(command);
		return output.ToString();
	}

	string Open(params string[] commands)
	{
		Program.Start();
		return Run(commands);
	}

	[Fact]
	public void MainMenuOpensInFreeModeAtLevelOneWithAds()
	{
		// Values are set away from their defaults first, so the asserts show that opening the menu
		// resets them.
		Preferences.Instance.Level = 3;
		Preferences.Instance.CarrerMode = 1;
		Time.timeScale = 0;
		AudioListener.pause = true;
		string log = Open();
		Assert.Equal(1, Preferences.Instance.Level);
		Assert.Equal(0, Preferences.Instance.CarrerMode);
		Assert.Equal(2, Preferences.Instance.RateUs);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.NotNull(GameObject.Find("MainMenuUI"));
		Assert.All(new[] { "exitDial", "rateUsDial", "loading" }, name => Assert.Null(GameObject.Find(name)));
		Assert.Contains("banner for placement 0", log);
		Assert.Contains("interstitial for placement 0", log);
	}

	/// <summary>
	/// "click Play" starts the load. "wait 0.1" adds three frames so GamePlay is built and its
	/// behaviours have started.
	/// </summary>
	string Game(params string[] commands)
	{
		Open("click Play", "wait 0.1");
		return Run(commands);
	}

	/// <summary>
	/// Counts non-overlapping occurrences. For example, "a b a" split on "a" gives three pieces, so
	/// the count is 2.
	/// </summary>
	static int Count(string text, string part)
	{
		return text.Split(part).Length - 1;
	}

	[Fact]
	public void PlayShowsLoadingAndAnInterstitialThenLoadsGamePlay()
	{
		Open();
		var loading = Program.Find<MainMenuUI>().loading;
		// After this single frame the pending load has already run. The loading object has left
		// Engine's list, but the held reference can still be read.
		string log = Run("click Play");
		Assert.True(loading.activeSelf);
		Assert.Contains("interstitial for placement 1", log);
		Assert.Equal("GamePlay", Application.loadedLevelName);
	}

	[Fact]
	public void RemoveAdsFlagSuppressesEveryBannerAndInterstitial()
	{
		// PlayerPrefsX.GetBool treats the stored 1 as true.
		PlayerPrefs.SetInt("cts_unlock_remove_ads", 1);
		string log = Open("click CloseLevelSelection", "click Play", "click OnGamePause", "wait 1");
		Assert.Equal(0f, Time.timeScale);
		Assert.DoesNotContain("banner for", log);
		Assert.DoesNotContain("interstitial", log);
	}

	[Fact]
	public void EscapeAsksToLeaveNoExitStaysAndYesExitQuits()
	{
		Open("key Escape");
		Assert.NotNull(GameObject.Find("exitDial"));
		Run("click NoExit");
		Assert.Null(GameObject.Find("exitDial"));
		Assert.Contains("Application: quits", Run("click YesExit"));
	}

	[Fact]
	public void RateUsAndMoreFunOpenTheAdSdkUrls()
	{
		string log = Open("click RateUs", "click RateUsNow", "click MoreFun");
		// Both RateUs and RateUsNow are expected to open the rate URL, hence 2.
		Assert.Equal(2, Count(log, "opens " + ConsoliAds.Instance.rateUsURL));
		Assert.Contains("opens " + ConsoliAds.Instance.moreFunURL, log);
		var rateUsDial = Program.Find<MainMenuUI>().rateUsDial;
		// The dialog is forced active directly, so RateUsLater alone is what hides it.
		rateUsDial.SetActive(true);
		Run("click RateUsLater");
		Assert.False(rateUsDial.activeSelf);
	}

	[Fact]
	public void RemoveAdsIsNotPaidSoAdsKeepShowing()
	{
		string log = Open("click RemoveAds", "click CloseLevelSelection");
		Assert.Contains("product 0 not bought", log);
		Assert.False(PlayerPrefsX.GetBool("cts_unlock_remove_ads"));
		// Counts two interstitials: one from opening the menu and one after closing level
		// selection, because the purchase was not made.
		Assert.Equal(2, Count(log, "interstitial for placement 0"));
	}

	[Fact]
	public void InterstitialBidIsAnsweredNextFrameWithANewScene()
	{
		Open();
		var scene = ConsoliAds.Instance.scenes[0];
		// The bid sent when the menu opened is answered in the frame this "show" adds. The answer
		// is a new CAScene object carrying the same id 0.
		Assert.Equal(1, Count(Run("show"), "OnFetchCompletedWithNewScene"));
		Assert.NotSame(scene, ConsoliAds.Instance.scenes[0]);
		Assert.Equal(0, ConsoliAds.Instance.scenes[0].sceneID);
	}

	[Fact]
	public void BidIsNotSentAgainWhileRunningAndRewardedAnswersReplaceTheScene()
	{
		Open();
		// A separate RTBManager is used. Both requests come before any frame, so only the first is
		// expected to reach RTBScene, which logs one "placement 2, InterstitialAd" line.
		var rtb = new RTBManager(3);
		rtb.LoadAdNetworkFromAPI(2, 7, RequestedAdType.InterstitialAd, false, true);
		rtb.LoadAdNetworkFromAPI(2, 7, RequestedAdType.InterstitialAd, false, true);
		Assert.Equal(1, Count(Run("show"), "placement 2, InterstitialAd"));
		Assert.Equal(7, ConsoliAds.Instance.scenes[2].sceneID);
		// Both answers arrive in the same frame, in the order their coroutines were queued. The
		// rewarded answer replaces the scene last, leaving id 9.
		rtb.LoadAdNetworkFromAPI(2, 8, RequestedAdType.InterstitialAd, false, true);
		rtb.LoadAdNetworkFromAPI(2, 9, RequestedAdType.RewardedVideo, false, true);
		string log = Run("show");
		Assert.Equal(2, Count(log, "placement 2, InterstitialAd"));
		Assert.Equal(9, ConsoliAds.Instance.scenes[2].sceneID);
		// Four in the whole log: the menu's own bid, the first round and both answers of the
		// second round.
		Assert.Equal(4, Count(log, "OnFetchCompletedWithNewScene"));
	}

	[Fact]
	public void LevelStartsWithItsOwnWeaponsAndTheRestHidden()
	{
		Open();
		// These are set before Play so the asserts show that GamePlay restores them.
		Time.timeScale = 0;
		AudioListener.pause = true;
		Run("click Play", "wait 0.1");
		Assert.All(new[] { "weaponButton", "BombInHand", "BombButton", "fireButton", "helpButton", "fireParticle1", "fireParticle4", "winTextPanel",
			"missionBoard", "LevelCompleteDial", "GameOverDial", "pausedDial", "controllChangeButton" }, name => Assert.Null(GameObject.Find(name)));
		Assert.False(Program.Find<CarUserControl>().enabled);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause);
		// Level 2 is expected to bring the weapon and fire buttons, and level 3 the bomb in hand.
		Run("click OnNextLevel", "wait 0.1");
		Assert.NotNull(GameObject.Find("weaponButton"));
		Assert.NotNull(GameObject.Find("fireButton"));
		Run("click OnNextLevel", "wait 0.1");
		Assert.NotNull(GameObject.Find("BombInHand"));
	}

	[Fact]
	public void JoystickWalksForwardBackAndSidewaysPastItsDeadZone()
	{
		// A force of 0.8 is expected to fall inside the dead zone, leaving the player at the
		// origin.
		Game("stick 0 0.8", "wait 1");
		var player = Program.Find<PlayerControll>().transform;
		Assert.Equal(0f, player.position.magnitude);
		Run("stick 0 1", "wait 1");
		Assert.True(player.GetComponent<Animator>().GetBool("Walking"));
		Run("stick 0 0");
		// "stick 0 1" plus "wait 1" is 31 frames. The expected 3.1 fits 31 / 30 × 3 units per
		// second, and the following 1.55 fits backward walking at half that speed.
		Assert.Equal(3.1f, player.position.z, 0.01f);
		Assert.False(player.GetComponent<Animator>().GetBool("Walking"));
		Run("stick 180 1", "wait 1", "stick 0 0");
		Assert.Equal(1.55f, player.position.z, 0.01f);
		// Walking while pointed at 90° is expected to turn the player partly toward +x, hence the
		// ranges on both position and facing.
		Run("stick 90 1", "wait 1");
		Assert.InRange(player.position.x, 2f, 3f);
		Assert.InRange(player.position.z, 2.5f, 3f);
		Assert.InRange(player.TransformDirection(new Vector3(0, 0, 1)).x, 0.1f, 0.9f);
	}

	[Fact]
	public void FoundCarIsTakenAndRemovedThePlayerCarIsDrivenWhereItStands()
	{
		// Touching and then leaving the found car is expected to hide the change button again.
		Game("touch inCar", "untouch inCar");
		Assert.Null(GameObject.Find("controllChangeButton"));
		var game = Program.Find<GameManager>();
		var camera = Program.Find<SmoothFollow>();
		var found = GameObject.FindGameObjectsWithTag("inCar")[0].transform;
		Run("touch inCar");
		Assert.NotNull(GameObject.Find("controllChangeButton"));
		// Entering is expected to move the player car onto the found car and remove that car. It
		// should also hide the walker and switch the camera to the car target at 8 and 1.5.
		Run("click PlayerActiveDeactive");
		Assert.Equal(found.position, game.playerCar.transform.position);
		Assert.Equal(found.rotation, game.playerCar.transform.rotation);
		Assert.Empty(GameObject.FindGameObjectsWithTag("inCar"));
		Assert.False(game.player.activeSelf);
		Assert.Equal((game.playerCarCamTarget, 8f, 1.5f), (camera.target, camera.distance, camera.height));
		Assert.True(game.playerCar.GetComponent<CarUserControl>().enabled);
		// The player's state is disturbed here so that the next click must be what restores it.
		game.player.transform.position = new Vector3(7, 0, 7);
		game.player.GetComponent<SkinnedMeshRenderer>().enabled = false;
		game.player.GetComponent<CapsuleCollider>().enabled = false;
		game.player.GetComponent<Rigidbody>().isKinematic = true;
		Run("click PlayerActiveDeactive");
		Assert.True(game.player.activeSelf && game.player.GetComponent<SkinnedMeshRenderer>().enabled && game.player.GetComponent<CapsuleCollider>().enabled);
		Assert.False(game.player.GetComponent<Rigidbody>().isKinematic);
		Assert.Equal(game.playerPosition.position, game.player.transform.position);
		Assert.Equal((game.playerCamTarget, 1.5f, 0.3f), (camera.target, camera.distance, camera.height));
		Assert.False(game.playerCar.GetComponent<CarUserControl>().enabled);
		// "touch Player" reaches PlayerCar, so the car is re-entered where it stands rather than
		// moved.
		Run("touch Player", "click PlayerActiveDeactive");
		Assert.Equal(found.position, game.playerCar.transform.position);
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Player"));
		Assert.False(game.player.activeSelf);
		Assert.True(game.playerCar.GetComponent<CarUserControl>().enabled);
	}

	[Fact]
	public void MissionModeShowsBoardLevelAndRobberThenFreezesUntilBack()
	{
		// The second placement-1 interstitial follows the one shown when Play was clicked.
		string log = Game("click MissionButton");
		var levels = Program.Find<LevelManager>();
		Assert.Equal(1, Preferences.Instance.CarrerMode);
		Assert.Equal(2, Count(log, "interstitial for placement 1"));
		Assert.True(levels.enabled && levels.GetComponent<LevelSelection>().enabled);
		Assert.All(new[] { "missionBoard", "helpButton", "Level1" }, name => Assert.NotNull(GameObject.Find(name)));
		// Vector3 has no equality operator, so Equals compares the fields exactly.
		Assert.Contains(levels.spownRobber, spawn => spawn.position.Equals(levels.RobberCar.position));
		// After two seconds the mission board is expected to have frozen time and audio. Back and
		// showStory are expected to undo that and show storyBoard1 for less than four seconds.
		Run("wait 2");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(AudioListener.pause);
		Run("click Back", "click showStory");
		Assert.Null(GameObject.Find("missionBoard"));
		Assert.Equal((1f, false), (Time.timeScale, AudioListener.pause));
		Assert.NotNull(GameObject.Find("storyBoard1"));
		Run("wait 4");
		Assert.Null(GameObject.Find("storyBoard1"));
		// A saved Level of 5 is expected to show Level4, the last level built.
		Preferences.Instance.Level = 5;
		Run("click OnGameReplay", "wait 0.1");
		Assert.NotNull(GameObject.Find("Level4"));
		// Opening the board again and going Back at once must not leave a freeze that fires later.
		Run("click MissionButton", "click Back", "wait 2");
		Assert.Equal((1f, false), (Time.timeScale, AudioListener.pause));
	}

	[Fact]
	public void RobberCountsOnlyAfterTheRobberCarAndOnlyOnAMission()
	{
		// In free mode, touching the robber is expected to complete nothing.
		Game("touch RobberCar", "touch Robber", "wait 4");
		Assert.Null(GameObject.Find("winTextPanel"));
		Assert.Null(GameObject.Find("LevelCompleteDial"));
		// Game calls Program.Start again, which rebuilds the menu. Progress saved earlier in this
		// test stays in PlayerPrefs.
		string log = Game("click MissionButton", "wait 2", "click Back", "touch Robber");
		Assert.Contains("You Must Find Such Type Of Car", log);
		Assert.Null(GameObject.Find("winTextPanel"));
		log = Run("touch RobberCar", "touch Robber");
		Assert.Contains("You Earned 100 Dollars", log);
		Assert.Equal("CongRatulation. ! And... Thanks For Doing This", Program.Find<UnityEngine.UI.Text>().text);
		Run("wait 3");
		Assert.NotNull(GameObject.Find("LevelCompleteDial"));
		Assert.Equal(2, Preferences.Instance.LevelUnlock);
		// Expects time to keep running after a pause and resume once the level-complete dialog has
		// appeared.
		Run("wait 2.1", "click OnGamePause", "click OnGameResume", "wait 2.1");
		Assert.Equal(1f, Time.timeScale);
	}

	/// <summary>
	/// Reads Engine's list directly, so inactive objects are included, unlike GameObject.Find.
	/// </summary>
	static GameObject[] Named(string name)
	{
		return Engine.scene.Where(o => o.name == name).ToArray();
	}

	[Fact]
	public void EachPressFiresOneBulletAndTwoHitsKillASoldierUntilLevelTwoIsWon()
	{
		// Level 2 in mission mode. A single fire is expected to create exactly one player bullet
		// moving at 20 along +z, while the robber's gun fires too.
		Game("click OnNextLevel", "wait 0.1", "click MissionButton", "wait 2", "click Back", "fire", "wait 0.6");
		var bullet = Assert.Single(Named("Bullet(Clone)"));
		Assert.Equal(20f, bullet.GetComponent<Rigidbody>().velocity.z);
		Assert.NotEmpty(Named("RobberBullet(Clone)"));
		var soldier = Named("Soldier1")[0].GetComponent<SoldierBahaviour>();
		// The newest player bullet hits Soldier1, taking its health from 30 to 20.
		string log = Run("hit Soldier", "release");
		Assert.Contains("Arrow Hitted\nDamage", log);
		Assert.Equal(20, soldier.health);
		Assert.True(soldier.anim.IsPlaying("gethit"));
		Run("fire", "wait 0.6", "hit Soldier", "release");
		// Soldier1's collider is now off, so the next "hit Soldier" commands go to Soldier2.
		Assert.True(soldier.anim.IsPlaying("dead"));
		Assert.False(soldier.GetComponent<CapsuleCollider>().enabled);
		// Soldier1 is expected to be removed within 2.5 seconds, but the win text should appear
		// only once no soldier is left.
		Run("fire", "wait 0.6", "hit Soldier", "release", "fire", "wait 0.6", "hit Soldier", "wait 2.5");
		Assert.Null(GameObject.Find("Soldier1"));
		Assert.Null(GameObject.Find("winTextPanel"));
		Run("wait 0.6");
		Assert.Empty(GameObject.FindGameObjectsWithTag("Soldier"));
		Assert.Equal("CongRatulation. ! You Have SucuccesFully Complete The Mission.", Program.Find<UnityEngine.UI.Text>().text);
		Run("wait 3");
		Assert.NotNull(GameObject.Find("LevelCompleteDial"));
		Run("wait 2.1", "click OnGamePause", "click OnGameResume", "wait 2.1");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void BombBlastCompletesTheLevelOnlyIfThePlayerLeftTheSaveZone()
	{
		// Placing the bomb outside a mission is expected not to show the bomb.
		Game("click OnNextLevel", "wait 0.1", "click OnNextLevel", "wait 0.1", "enter bomb", "click BombPlace");
		Assert.Null(GameObject.Find("Bomb"));
		// Pause and resume in between must not disturb the bomb. Entering and leaving the save
		// zone is what the completion depends on.
		string log = Run("click MissionButton", "wait 2", "click Back", "enter bomb", "click BombPlace", "click OnGamePause", "click OnGameResume", "enter save", "leave save", "leave bomb");
		Assert.Contains("In Bomb", log);
		Assert.Null(GameObject.Find("BombInHand"));
		Assert.Null(GameObject.Find("BombButton"));
		Assert.All(new[] { "Bomb", "BombInCar" }, name => Assert.NotNull(GameObject.Find(name)));
		Run("wait 5");
		Assert.All(new[] { "Blost", "fireParticle1", "fireParticle2", "fireParticle3", "fireParticle4" }, name => Assert.NotNull(GameObject.Find(name)));
		Run("wait 3");
		Assert.NotNull(GameObject.Find("LevelCompleteDial"));
		// In the replay the bomb is placed from the shoot car without entering or leaving the save
		// zone. Game over is expected instead of completion.
		Run("click OnGameReplay", "wait 0.1", "touch carshoot", "click BombPlace", "wait 10.1");
		Assert.NotNull(GameObject.Find("GameOverDial"));
		Assert.Null(GameObject.Find("ShootCar"));
		Assert.Null(GameObject.Find("LevelCompleteDial"));
	}

	[Fact]
	public void PauseResumeGameOverAndReplay()
	{
		Game("click OnGamePause");
		Assert.NotNull(GameObject.Find("pausedDial"));
		Run("wait 1");
		Assert.Equal((0f, true), (Time.timeScale, AudioListener.pause));
		Run("click OnGameResume");
		Assert.Null(GameObject.Find("pausedDial"));
		Assert.Equal((1f, false), (Time.timeScale, AudioListener.pause));
		// Pausing and resuming at once must not leave a delayed freeze: time still runs 1.5
		// seconds later.
		Run("click OnGamePause", "click OnGameResume", "wait 1.5");
		Assert.Equal(1f, Time.timeScale);
		Run("click OnGameOver");
		Assert.NotNull(GameObject.Find("GameOverDial"));
		Run("wait 1");
		Assert.Equal(0f, Time.timeScale);
		Run("click OnGameReplay", "wait 0.1");
		Assert.Null(GameObject.Find("GameOverDial"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void LevelCompleteUnlocksOnlyFromTheHighestLevelUpToFour()
	{
		// The dialog is expected right away, but time should freeze only between one and two
		// seconds later.
		Game("click OnLevelComplete", "wait 1");
		Assert.NotNull(GameObject.Find("LevelCompleteDial"));
		Assert.Equal(2, Preferences.Instance.LevelUnlock);
		Assert.Equal(1f, Time.timeScale);
		Run("wait 1");
		Assert.Equal(0f, Time.timeScale);
		// Completing a level below the highest unlocked one is expected to leave LevelUnlock
		// unchanged and keep the next button.
		Run("click OnGameReplay", "wait 0.1", "click OnLevelComplete");
		Assert.Equal(2, Preferences.Instance.LevelUnlock);
		Assert.NotNull(GameObject.Find("nxtBtn"));
		Run("click OnNextLevel", "wait 0.1", "click OnNextLevel", "wait 0.1", "click OnNextLevel", "wait 0.1");
		Assert.Equal(4, Preferences.Instance.Level);
		// At level 4 with LevelUnlock 4, completion is expected to keep the value and hide the
		// next button.
		Preferences.Instance.LevelUnlock = 4;
		Run("click OnLevelComplete");
		Assert.Equal(4, Preferences.Instance.LevelUnlock);
		Assert.Null(GameObject.Find("nxtBtn"));
		// Returning to the menu is expected to reset Level and CarrerMode but keep LevelUnlock.
		Run("click MainMenu", "wait 0.1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal((1, 0, 4), (Preferences.Instance.Level, Preferences.Instance.CarrerMode, Preferences.Instance.LevelUnlock));
	}
}
