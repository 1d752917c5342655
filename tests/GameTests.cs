using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the example's scenes through its commands, as a user would.</summary>
public class GameTests
{
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		PlayerPrefs.DeleteAll();
		Console.SetOut(output);
	}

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

	static int Count(string text, string part)
	{
		return text.Split(part).Length - 1;
	}

	[Fact]
	public void PlayShowsLoadingAndAnInterstitialThenLoadsGamePlay()
	{
		Open();
		var loading = Program.Find<MainMenuUI>().loading;
		string log = Run("click Play");
		Assert.True(loading.activeSelf);
		Assert.Contains("interstitial for placement 1", log);
		Assert.Equal("GamePlay", Application.loadedLevelName);
	}

	[Fact]
	public void RemoveAdsFlagSuppressesEveryBannerAndInterstitial()
	{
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
		Assert.Equal(2, Count(log, "opens " + ConsoliAds.Instance.rateUsURL));
		Assert.Contains("opens " + ConsoliAds.Instance.moreFunURL, log);
		var rateUsDial = Program.Find<MainMenuUI>().rateUsDial;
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
		Assert.Equal(2, Count(log, "interstitial for placement 0"));
	}

	[Fact]
	public void InterstitialBidIsAnsweredNextFrameWithANewScene()
	{
		Open();
		var scene = ConsoliAds.Instance.scenes[0];
		Assert.Equal(1, Count(Run("show"), "OnFetchCompletedWithNewScene"));
		Assert.NotSame(scene, ConsoliAds.Instance.scenes[0]);
		Assert.Equal(0, ConsoliAds.Instance.scenes[0].sceneID);
	}

	[Fact]
	public void BidIsNotSentAgainWhileRunningAndRewardedAnswersReplaceTheScene()
	{
		Open();
		var rtb = new RTBManager(3);
		rtb.LoadAdNetworkFromAPI(2, 7, RequestedAdType.InterstitialAd, false, true);
		rtb.LoadAdNetworkFromAPI(2, 7, RequestedAdType.InterstitialAd, false, true);
		Assert.Equal(1, Count(Run("show"), "placement 2, InterstitialAd"));
		Assert.Equal(7, ConsoliAds.Instance.scenes[2].sceneID);
		rtb.LoadAdNetworkFromAPI(2, 8, RequestedAdType.InterstitialAd, false, true);
		rtb.LoadAdNetworkFromAPI(2, 9, RequestedAdType.RewardedVideo, false, true);
		Assert.Equal(2, Count(Run("show"), "placement 2, InterstitialAd"));
		Assert.Equal(9, ConsoliAds.Instance.scenes[2].sceneID);
	}
}
