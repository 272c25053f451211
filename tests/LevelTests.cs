/*
 * Tests for a level's flow: the start screen, switching between building and play-testing, the
 * results screen, sharing, and the HUD. Each test loads a level through Host and advances it in
 * 0.125-second frames. Start finds the menu, its actor and the actor's playerData and presses
 * start. The tests steer the game through the static flags on playerData.
 */
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class LevelTests : Game
{
	/// <summary>
	/// Set by Start and read by the tests after it.
	/// </summary>
	InGameMenuController menu;
	GameObject actor;
	playerData player;

	// Loads the level and presses its start button.
	void Start(string level)
	{
		Load(level);
		menu = GameObject.Find("menu").GetComponent<InGameMenuController>();
		actor = menu.mainActor;
		player = actor.GetComponent<playerData>();
		// The point (512, 384) lies inside the play button, which spans 470.4 to 553.6 across and
		// 342.4 to 425.6 down.
		Click(512, 384);
		Frame();
	}

	[Fact]
	public void LevelStartShowsTheRescueTextThenRunsTheLevel()
	{
		Load("Level2");
		// Just loading the level records it as the last one played.
		Assert.Equal(2, CloudPrefs.GetInt("lastplayed"));
		Assert.True(GameObject.Find("SOUNDTRACK").GetComponent<AudioSource>().isPlaying);
		int start = Host.Drawn.IndexOf("Button (470.4, 342.4, 83.2, 83.2) play");
		// The rescue text is the next thing drawn after the play button.
		Assert.EndsWith(" Rescue at least 2 friends to clear this level: build your machine, then test it.", Host.Drawn[start + 1]);
		// Physics stays off until the start button is pressed.
		Assert.Equal(Vector3.zero, Physics.gravity);

		Start("Level2");
		Assert.Equal(new Vector3(0, -20, 0), Physics.gravity);
		Assert.False(playerData.constructMode);
		Assert.True(Tip.enabled);
		Assert.Equal(new Vector3(0, 2, -10), menu.transform.position);
	}

	[Fact]
	public void PauseBuildsPlayTestsAndADeathReturnsToBuildingOnce()
	{
		Start("Level1");
		actor.transform.position = new Vector3(3, -4, 0);
		player.SCORE = 2;
		// The top-left button switches to building, resets the score and puts the actor back at
		// (0, 2, 0).
		Click(20, 20);
		Assert.True(playerData.constructMode);
		Assert.Equal(0, player.SCORE);
		Assert.True(menu.grid.activeSelf);
		Assert.Equal(new Vector3(0, 2, 0), actor.transform.position);

		Click(20, 20);
		Assert.False(playerData.constructMode);
		Assert.False(menu.grid.activeSelf);
		Assert.True(actor.GetComponent<Rigidbody>().useGravity);

		// A death sends the player back to building mode.
		playerData.DeathTriggered = true;
		Frame();
		Assert.True(playerData.constructMode);
		playerData.constructMode = false;
		// The death flag is used up, so clearing the mode afterwards holds for the next frame.
		Frame();
		Assert.False(playerData.constructMode);

		menu.showTool(true);
		// showTool takes effect only on the next frame.
		Assert.False(playerData.showTools);
		Frame();
		Assert.True(playerData.showTools);
		Assert.Equal(new Vector3(10, 0, -10), menu.transform.position);

		Click(20, 720);
		Assert.Equal("interstitial", Host.Scene);
		Load("Level1");
		// Escape leaves the level for the menu scene "1".
		Host.Key(KeyCode.Escape);
		Frame();
		Assert.Equal("1", Host.Scene);
	}

	[Fact]
	public void ResultsShowStarsAfterTwoSecondsThenNextOrRetry()
	{
		Start("Level2");
		player.SCORE = 2;
		playerData.goalAchieved = true;
		// At 1.875 seconds, 15 frames, there are still no stars and nothing has been shared.
		Assert.DoesNotContain("shares", Output(() => Run(1.875f)));
		Assert.DoesNotContain(Host.Drawn, d => d.EndsWith("star"));
		Frame();
		// The 16th frame reaches 2 seconds, and a score of 2 shows 2 gold stars and 1 grey star.
		Assert.Equal(2, Host.Drawn.FindAll(d => d.EndsWith("gold star")).Count);
		Assert.Single(Host.Drawn, d => d.EndsWith("grey star"));
		// The left button leads to the interstitial scene.
		Click(428, 383);
		Assert.Equal("interstitial", Host.Scene);

		Start("Level2");
		// Starting again clears the goal flag left from the previous run.
		Assert.False(playerData.goalAchieved);
		playerData.goalAchieved = true;
		Run(2);
		// The right button reloads the same level.
		Click(595, 383);
		Assert.Equal("Level2", Host.Scene);
	}

	[Fact]
	public void ResultsAreSharedOnceWhenLoggedIn()
	{
		AccessToken.CurrentAccessToken = new AccessToken { UserId = "77" };
		Start("Level3");
		player.SCORE = 3;
		playerData.goalAchieved = true;
		string output = Output(() => Run(3));
		// Three seconds of frames still give exactly one share.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "shares"));
		Assert.Contains("I got 3 stars on level 3. Can you beat that?", output);
	}

	[Fact]
	public void DimmerSwapsShadersInBuildModeAndRestoresThem()
	{
		Load("Level1");
		Renderer a = GameObject.Find("actor").GetComponent<Renderer>(), ground = GameObject.Find("ground").GetComponent<Renderer>();
		playerData.constructMode = true;
		Frame();
		// Build mode dims the actor and the ground with the same shader.
		Assert.Equal("Legacy Shaders/Diffuse Fast", a.material.shader.name);
		Assert.Equal("Legacy Shaders/Diffuse Fast", ground.material.shader.name);
		playerData.constructMode = false;
		Frame();
		// Leaving build mode restores each renderer's own shader.
		Assert.Equal("Standard", a.material.shader.name);
		Assert.Equal("Unlit/Texture", ground.material.shader.name);
	}

	[Fact]
	public void HudShowsScoreThenHighscoreAndIsBlankWhileToolsShow()
	{
		Start("Level1");
		GUIText hud = GameObject.Find("HUD").GetComponent<GUIText>();
		Assert.Equal("SCORE: 0", hud.text);
		player.HIGHSCORE = 5;
		player.SCORE = 1;
		Frame();
		Assert.Equal("HIGHSCORE: 5\nSCORE: 1", hud.text);
		playerData.showTools = true;
		Frame();
		// While the tools are showing, the HUD text is empty.
		Assert.Equal("", hud.text);
	}
}
