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
}
