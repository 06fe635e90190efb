using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	StringWriter output = new StringWriter();

	public GameTests()
	{
		// Drops the last test's scene and its pending coroutines before output is read.
		Host.Build = Scenes.Build;
		Application.LoadLevel(0);
		Host.Frame(0);
		Console.SetOut(output);
		// PlayerPrefs persist in a file in the working directory, so the keys a test may write are
		// deleted up front; later HasKey checks depend on this.
		PlayerPrefs.DeleteKey("PlayedLevel");
		PlayerPrefs.DeleteKey("LevelCount");
		PlayerPrefs.DeleteKey("PlayerCar");
		for (int i = 1; i <= 20; i++)
			PlayerPrefs.DeleteKey("Level_" + i + "_StarsCount");
	}

	string[] Output() => output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);

	// Loads a scene on a whole second of Time.time, then runs its first Start and Update.
	static void Load(int scene)
	{
		Time.timeScale = 1;
		// Time.timeScale is reset first because Frame scales its seconds by it; from Time.time
		// 3.3, a frame of 0.7 lands on 4.0. The first Frame(0) runs the old scene once more, then
		// destroys it, builds the new one and sends Awake. The second runs the new scene's Start
		// and Update.
		Host.Frame(MathF.Ceiling(Time.time) - Time.time);
		Application.LoadLevel(scene);
		Host.Frame(0);
		Host.Frame(0);
	}

	static void Tap(string method, object argument = null)
	{
		Program.Tap(method, argument);
		Host.Frame(0.1f);
	}

	static void Back()
	{
		Host.Key = KeyCode.Escape;
		Host.Frame(0.1f);
	}

	static GameObject Obj(string name) => Host.Scene.First(g => g.name == name);
	static string Text(string name) => Obj(name).GetComponent<Text>().text;
	/// <summary>
	/// Joins, in scene order, the texts of the active level-button labels, named Level1Text to
	/// Level8Text.
	/// </summary>
	static string Shown() => string.Join(" ", Host.Scene.Where(g => g.name.StartsWith("Level") && g.name.EndsWith("Text") && g.activeInHierarchy).Select(g => g.GetComponent<Text>().text));

	static void CollectAll()
	{
		foreach (var student in GameObject.FindGameObjectsWithTag("Student"))
			Host.Enter(student);
		// Zero-second frames leave the level timer alone. The touch test shows that a passenger
		// needs two frames in a trigger before it is gone.
		Host.Frame(0);
		Host.Frame(0);
	}

	[Fact]
	public void PlayOpensTheLevelMenuWithAClick()
	{
		Load(0);
		Tap("PlayGame");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(new[] { "click" }, Output());
	}

	[Fact]
	public void StoreButtonsOpenTheirUrls()
	{
		Load(0);
		Tap("MoreGames");
		Tap("VoteGames");
		Tap("btn_OtherGame");
		Assert.Equal(new[] { "click", "https://play.google.com/store/apps/developer?id=Example+Games",
			"click", "https://play.google.com/store/apps/details?id=com.example.drive",
			"click", "https://play.google.com/store/apps/details?id=com.example.battletanks" }, Output());
	}

	[Fact]
	public void BackOnTheMainMenuQuits()
	{
		bool quit = false;
		Action onQuit = () => quit = true;
		Application.quitting += onQuit;
		Load(0);
		Back();
		Application.quitting -= onQuit;
		Assert.True(quit);
	}

	[Fact]
	public void LevelMenuPagesThroughTwentyLevels()
	{
		Load(1);
		Assert.Equal("1 2 3 4 5 6 7 8", Shown());
		Assert.False(Obj("Left").activeInHierarchy);
		Tap("btn_Right");
		Assert.Equal("9 10 11 12 13 14 15 16", Shown());
		Assert.True(Obj("Left").activeInHierarchy && Obj("Right").activeInHierarchy);
		Tap("btn_Right");
		Assert.Equal("17 18 19 20", Shown());
		Assert.False(Obj("Right").activeInHierarchy);
		Tap("btn_Left");
		Assert.Equal("9 10 11 12 13 14 15 16", Shown());
		Tap("btn_Left");
		Assert.Equal("1 2 3 4 5 6 7 8", Shown());
	}

	[Fact]
	public void LevelButtonsOpenTheLevelShown()
	{
		Load(1);
		Tap("btn_Right");
		// On the second page, 9 to 16, argument 3 opens level 11, which is scene 12, since levels
		// start at scene 2.
		Tap("btn_Level", 3);
		Assert.Equal(12, Application.loadedLevel);
		Host.Frame(0);
		Assert.Equal("610", Text("Time"));
		Assert.Equal(new[] { "click", "click" }, Output());
	}

	[Fact]
	public void LevelMenuAddsUpTheSavedStars()
	{
		PlayerPrefs.SetInt("Level_1_StarsCount", 3);
		PlayerPrefs.SetInt("Level_20_StarsCount", 2);
		Load(1);
		Assert.Equal(5, PlayerPrefs.GetInt("TotalStarsCount"));
	}

	[Fact]
	public void BackOnTheLevelMenuReturnsToTheMainMenu()
	{
		Load(1);
		var music = GameObject.Find("BG_Music");
		Back();
		Assert.Equal(0, Application.loadedLevel);
		// The music object found earlier counts as null once the scene wipe has destroyed it.
		Assert.True(music == null);
	}

	[Fact]
	public void LevelStartsTheCarTimerCounterAndPopup()
	{
		Load(2);
		Assert.Equal(new Vector3(0, 0, -20), GameObject.FindGameObjectsWithTag("Car").Single().transform.position);
		Assert.Equal("110", Text("Time"));
		Assert.Equal("Passengers: 0 / 3", Text("StudentsCountText"));
		Assert.StartsWith("* Collect all the passengers.", Text("PopupText"));
		Program.Wait(1);
		Assert.Equal("109", Text("Time"));
		Assert.True(Obj("Popup").activeInHierarchy);
		Program.Wait(2.5f);
		Assert.False(Obj("Popup").activeInHierarchy);
		// The StartApp stub prints only after loadAd, so this line shows that the level readied an
		// ad.
		StartApp.StartAppWrapper.showAd();
		Assert.Equal(new[] { "interstitial ad" }, Output());
		// A car chosen before is kept.
		PlayerPrefs.SetString("PlayerCar", "Bus");
		Load(2);
		Assert.Equal("Bus(Clone)", GameObject.FindGameObjectsWithTag("Car").Single().name);
	}

	[Fact]
	public void PassengersWalkToTheTargetWhileTheCarWaitsInTheStop()
	{
		Load(2);
		var stop = GameObject.Find("Stop");
		var first = GameObject.Find("Student1");
		var sign = GameObject.Find("WarningSign").GetComponent<Image>();
		Assert.False(sign.enabled);
		Host.Enter(stop);
		Program.Wait(1);
		// Two units a second, from 5 units away.
		Assert.Equal(4.4, first.transform.position.x, 3);
		Assert.Equal(1.8, first.transform.position.z, 3);
		// Only the first student has moved; the others still stand where Scenes placed them.
		Assert.Equal(new Vector3(7, 0, 3), GameObject.Find("Student2").transform.position);
		Assert.True(first.GetComponent<Animator>().GetBool("walk"));
		Assert.NotEqual(Quaternion.identity, first.transform.rotation);
		Assert.True(sign.enabled);
		Assert.Equal(3, PlayerPrefs.GetInt("MainCamera"));
		Host.Exit(stop);
		Host.Frame(0.1f);
		Assert.False(first.GetComponent<Animator>().GetBool("walk"));
		Assert.False(sign.enabled);
		Assert.Equal(0, PlayerPrefs.GetInt("MainCamera"));
		var at = first.transform.position;
		Program.Wait(1);
		Assert.Equal(at, first.transform.position);
		Host.Enter(stop);
		CollectAll();
		Assert.Equal(0, PlayerPrefs.GetInt("MainCamera"));
	}

	[Fact]
	public void TouchingPassengersCollectsThem()
	{
		Load(2);
		Host.Enter(GameObject.Find("Student1"));
		Host.Frame(0.1f);
		Host.Frame(0.1f);
		Assert.Null(GameObject.Find("Student1"));
		Assert.Equal("Passengers: 1 / 3", Text("StudentsCountText"));
		CollectAll();
		Assert.Equal("Go to Destination!", Text("StudentsCountText"));
		Assert.Equal(Color.green, Obj("StudentsCount").GetComponent<Image>().color);
	}

	[Theory]
	[InlineData("fnc_LevelCompleted")]
	[InlineData("GameWin")]
	public void WinningSavesProgressAndShowsTheWinPanelThenAnAd(string method)
	{
		Load(2);
		Tap(method);
		Assert.False(PlayerPrefs.HasKey("Level_1_StarsCount"));
		Assert.False(Obj("GameWinPanel").activeInHierarchy);
		CollectAll();
		Tap(method);
		Assert.Equal(3, PlayerPrefs.GetInt("Level_1_StarsCount"));
		Assert.Equal(2, PlayerPrefs.GetInt("LevelCount"));
		Assert.Equal("1,", PlayerPrefs.GetString("PlayedLevel"));
		Assert.True(Obj("GameWinPanel").activeInHierarchy);
		// The win slows time to a twentieth, so Program.Wait(2) below advances Time.time by only
		// 0.1 seconds before the ad appears.
		Assert.Equal(0.05f, Time.timeScale);
		Assert.Empty(Output());
		Program.Wait(2);
		Assert.Equal(new[] { "interstitial ad" }, Output());
	}

	// At 110 seconds: more than 55 left earns 3 stars, more than 33 earns 2, more than 11 earns 1.
	[Theory]
	[InlineData(100, 60, 3)]
	[InlineData(0, 55, 2)]
	[InlineData(0, 33, 1)]
	[InlineData(0, 11, 0)]
	public void StarsAreMeasuredAgainstTheLevelsOwnSeconds(float menuSeconds, float secondsLeft, int stars)
	{
		Load(1);
		// Time spent on the level menu must not count. The level measures from its own load, so
		// 110 - 60 = 50 seconds in still leaves 60 and earns three stars.
		Host.Frame(menuSeconds);
		Load(2);
		CollectAll();
		Host.Frame(110 - secondsLeft);
		Program.Tap("fnc_LevelCompleted");
		Assert.Equal(stars, PlayerPrefs.GetInt("Level_1_StarsCount"));
	}

	[Fact]
	public void PlayedLevelRecordsWholeLevelNumbers()
	{
		foreach (int scene in new[] { 11, 2 })
		{
			Load(scene);
			CollectAll();
			Tap("fnc_LevelCompleted");
		}
		// Scene 11 is level 10 and scene 2 is level 1, recorded in the order won; the later level
		// 1 win leaves LevelCount at 11.
		Assert.Equal("10,1,", PlayerPrefs.GetString("PlayedLevel"));
		Assert.Equal(11, PlayerPrefs.GetInt("LevelCount"));
	}

	[Fact]
	public void RunningOutOfTimeEndsTheGameOnceAndBlocksAWin()
	{
		Load(2);
		// Runs 1,110 tenth-second frames, one second past the 110-second limit.
		Program.Wait(111);
		Assert.True(Obj("GameOverPanel").activeInHierarchy);
		Program.Wait(5);
		Assert.Equal(new[] { "interstitial ad" }, Output());
		CollectAll();
		Tap("GameWin");
		Tap("fnc_LevelCompleted");
		Assert.False(Obj("GameWinPanel").activeInHierarchy);
		Assert.False(PlayerPrefs.HasKey("Level_1_StarsCount"));
		Assert.False(PlayerPrefs.HasKey("LevelCount"));
	}

	[Fact]
	public void LevelFailedShowsTheGameOverPanel()
	{
		Load(2);
		Tap("fnc_LevelFailed");
		Assert.True(Obj("GameOverPanel").activeInHierarchy);
		Assert.False(Obj("GUI").activeInHierarchy);
	}

	[Fact]
	public void PauseMusicAndCameraButtons()
	{
		Load(2);
		Tap("btn_Pause");
		Assert.True(Obj("PausePanel").activeInHierarchy);
		Assert.True(AudioListener.pause);
		Tap("btn_Resume");
		Assert.False(Obj("PausePanel").activeInHierarchy);
		Assert.Equal(1, Time.timeScale);
		Back();
		Assert.True(Obj("PausePanel").activeInHierarchy);
		Assert.True(AudioListener.pause);
		// If the level timer ran while paused, 200 seconds would pass its 110 and show
		// GameOverPanel.
		Program.Wait(200);
		Assert.False(Obj("GameOverPanel").activeInHierarchy);
		var music = GameObject.Find("BG_Music").GetComponent<AudioSource>();
		Tap("btn_Music");
		Assert.Equal(0, music.volume);
		Tap("btn_Music");
		Assert.Equal(1, music.volume);
		foreach (int camera in new[] { 1, 2, 0 })
		{
			Tap("btn_Camera");
			Assert.Equal(camera, PlayerPrefs.GetInt("MainCamera"));
		}
	}

	[Theory]
	[InlineData("Retry", 3)]
	[InlineData("btn_RestartGame", 3)]
	[InlineData("Next", 1)]
	[InlineData("Yes", 1)]
	[InlineData("btn_LevelMenu", 1)]
	[InlineData("btn_MainMenu", 0)]
	public void LevelButtonsOpenTheirScenes(string method, int scene)
	{
		// Scene 3 is level 2, so both restart buttons are expected to reload scene 3.
		Load(3);
		var before = Obj("GameSettings");
		Tap(method);
		// The old GameSettings compares equal to null once the scene wipe has destroyed it.
		Assert.True(before == null);
		Assert.Equal(scene, Application.loadedLevel);
	}

	[Fact]
	public void LevelMoreGamesOpensTheStore()
	{
		Load(2);
		Tap("btn_MoreGames");
		Assert.Equal(new[] { "https://play.google.com/store/apps/developer?id=Example+Games" }, Output());
	}
}
