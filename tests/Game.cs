using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Facebook.Unity;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh player with the example's scenes and a prefs server stand-in.
/// </summary>
public abstract class Game
{
	static readonly string prefsUrl = PrefsServer.Start();

	protected Game()
	{
		Host.Reset();
		Host.Scenes = Scenes.Build;
		Scenes.PrefsUrl = prefsUrl;
		Environment.SetEnvironmentVariable("FB_USER_ID", null);
		AccessToken.CurrentAccessToken = null;
		CloudPrefs.uID = null;
		CloudPrefs.isLOCALONLY = false;
		phpPrefs.values = null;
		GameStateManager.Username = null;
		GameStateManager.UserTexture = null;
		playerData.checkMusic();
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
	}

	protected static void Frame() => Host.Frame(0.125f);

	protected static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += 0.125f) Frame();
	}

	// Frames until the condition holds, with real time between them for the prefs server to answer.
	protected static void Until(Func<bool> done)
	{
		for (int i = 0; i < 500 && !done(); i++) { Frame(); Thread.Sleep(10); }
		Assert.True(done());
	}

	protected static void Load(string scene)
	{
		Host.Load(scene);
		Frame();
	}

	protected static void Click(float x, float y)
	{
		Host.Click(x, y);
		Frame();
	}

	protected static bool Drawn(string element) => Host.Drawn.Contains(element);

	protected static string Output(Action act)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { act(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}
}
