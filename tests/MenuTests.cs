/*
 * Tests for the menu scenes: the splash, the login choice, the main menu and its credits, music
 * and logger. Scenes are loaded through Host, and each test follows the scene changes frame by
 * frame. Login state comes from environment variables and the stored "facebook" pref. Drawn GUI
 * calls are matched as text.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class MenuTests : Game
{
	[Fact]
	public void SplashOpensTheLoginSceneAfterThreeSeconds()
	{
		Load("0");
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		// 23 frames, 2.875 seconds, leave the splash still showing.
		Run(2.875f);
		Assert.Equal("0", Host.Scene);
		// The 24th frame reaches 3 seconds and opens the login scene.
		Frame();
		Assert.Equal("facebook login", Host.Scene);
	}

	[Fact]
	public void RefusedLoginOpensTheMenuWithLocalProgress()
	{
		Load("facebook login");
		// With no user id set, one frame is enough to refuse login, store 0 and fall back to
		// local-only progress.
		Frame();
		Assert.Equal(0, PlayerPrefs.GetInt("facebook", -1));
		Assert.Equal("1", Host.Scene);
		Assert.Equal("00000000000", CloudPrefs.uID);
		Assert.True(CloudPrefs.isLOCALONLY);
		Assert.True(Drawn("Button (192, 320, 256, 128) play"));
	}

	[Fact]
	public void StoredLoginLogsInAtOnceAndTheMenuShowsThePlayer()
	{
		Environment.SetEnvironmentVariable("FB_USER_ID", "4321");
		Environment.SetEnvironmentVariable("FB_USER_NAME", "Ann");
		PlayerPrefs.SetInt("facebook", 1);
		PlayerPrefs.SetInt("score", 7);
		// A stored login skips the splash timer, so loading "0" lands directly on the menu.
		Load("0");
		Assert.Equal("1", Host.Scene);
		Assert.Equal("4321", CloudPrefs.uID);
		// Waits for the fetch, after which the menu shows the score 7 stored in PlayerPrefs.
		Until(() => GameStateManager.Score == 7);
		Frame();
		Assert.True(phpPrefs.INSYNC);
		Assert.True(Drawn("DrawTexture (5, 5, 100, 100) picture of 4321"));
		Assert.True(Drawn("Label (115, 55, 100, 100) Ann"));
		Assert.True(Drawn("DrawTexture (205, 5, 100, 100) star"));
		Assert.True(Drawn("Label (315, 55, 100, 100) 7"));
		Load("Level1");
		// Loading a level writes its number into the fetched values as an int.
		Assert.Equal(1, phpPrefs.values["lastplayed"]);
	}

	[Fact]
	public void PlayLoadsLevelTwoAfterHalfASecondAndEscapeQuits()
	{
		Load("1");
		Assert.Equal(new Rect(-512, 0, 512, 256), GameObject.Find("TITLE").GetComponent<GUITexture>().pixelInset);
		Assert.Equal(new Rect(0, 0, 512, 1024), GameObject.Find("engineer").GetComponent<GUITexture>().pixelInset);
		// (300, 380) is inside the play button at (192, 320, 256, 128).
		Assert.Contains("[sound] click", Output(() => Click(300, 380)));
		// Four frames make half a second, and the scene is still the menu.
		Run(0.5f);
		Assert.Equal("1", Host.Scene);
		Frame();
		Assert.Equal("2", Host.Scene);

		Load("1");
		Host.Key(KeyCode.Escape);
		Frame();
		Assert.True(Host.Quit);
	}

	[Fact]
	public void CreditsFallBackToEnglishAndBackReturns()
	{
		// French has no credits text, so the English text is drawn.
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		Load("1");
		Click(30, 720);
		Frame();
		Assert.Contains(Host.Drawn, d => d.StartsWith("Box (10, 10, 1004, 711) Game design, code and art by the team."));
		Assert.False(Drawn("Button (192, 320, 256, 128) play"));
		Click(20, 745);
		Frame();
		Assert.True(Drawn("Button (192, 320, 256, 128) play"));
	}

	[Fact]
	public void MusicToggleStopsTheKeptMusicAndStoresTheSetting()
	{
		Load("1");
		GameObject music = GameObject.Find("Game Music");
		Assert.True(music.GetComponent<AudioSource>().isPlaying);
		// The bottom-right button stops the music and stores 0.
		Click(980, 720);
		Assert.False(music.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(0, PlayerPrefs.GetInt("music", -1));

		Load("Level1");
		// The music object outlives the scene change as the single instance.
		Assert.Same(music.GetComponent<MyUnitySingleton>(), MyUnitySingleton.GetInstance());
		Assert.False(GameObject.Find("SOUNDTRACK").GetComponent<AudioSource>().isPlaying);
		GameObject copy = new GameObject("Game Music");
		copy.AddComponent<AudioSource>();
		copy.AddComponent<MyUnitySingleton>();
		// A second music object removes itself, so Unity's null check treats it as false.
		Assert.False(copy);
	}

	[Fact]
	public void LoggerDrawsItsEntries()
	{
		LOGGER.log("hello");
		Load("1");
		// An entry logged before the scene loads is drawn with " *** " after it.
		Assert.Contains(Host.Drawn, d => d.StartsWith("TextArea (10, 10, 700, 200)") && d.Contains("hello *** "));
	}

	[Fact]
	public void BackToMenuLoadsLevelTwoAndPlaysItsClip()
	{
		Load("Level1");
		// Pressing "back" plays the click sound and changes the scene within the same frame.
		Host.MouseDown("back");
		Assert.Contains("[sound] click", Output(Frame));
		Assert.Equal("2", Host.Scene);
	}
}
