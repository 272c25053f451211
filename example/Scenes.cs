// The game's scenes, built in code as Unity would load them from the editor: each object with its
// components and the fields the editor would set. Blank textures stand in for the art.
using System;
using UnityEngine;

public static class Scenes
{
	// The prefs server that the splash's phpPrefs talks to.
	public static string PrefsUrl;

	/// <summary>
	/// Objects made without a parent are roots, which Host.Load destroys on the next scene load
	/// unless they are kept; a child goes with its parent's Destroy.
	/// </summary>
	static GameObject New(string name, Transform parent = null)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		return g;
	}

	/// <summary>
	/// A blank 64 by 64 texture. Its name is what the stub's GUI writes to Host.Drawn, so a look
	/// shows which button or picture this is.
	/// </summary>
	static Texture2D Art(string name) => new Texture2D(64, 64) { name = name };

	/// <summary>
	/// Host.Load calls this while new behaviours wait to wake, so every field set below is in place
	/// before any Awake runs. A name it does not know returns false, and the scene loads empty.
	/// </summary>
	public static bool Build(string scene)
	{
		AudioClip click = new AudioClip { name = "click" };
		if (scene == "0")
		{
			New("splash").AddComponent<splashScript>().clip = click;
			New("phpPrefs").AddComponent<phpPrefs>().url = PrefsUrl;
		}
		else if (scene == "1")
		{
			New("BACKGROUND").AddComponent<GUITexture>();
			GUITexture title = New("TITLE").AddComponent<GUITexture>();
			title.pixelInset = new Rect(0, 0, 200, 100);
			GUITexture engineer = New("engineer").AddComponent<GUITexture>();
			engineer.pixelInset = new Rect(0, 0, 100, 200);
			GameObject music = New("Game Music");
			music.AddComponent<AudioSource>();
			music.AddComponent<MyUnitySingleton>();
			New("LOGGER").AddComponent<LOGGER>();
			MainMenuController menu = New("menu").AddComponent<MainMenuController>();
			menu.clip = click;
			menu.title = title;
			menu.engineer = engineer;
			menu.skin = new GUISkin();
			menu.pointTexture = Art("play");
			menu.options = Art("options");
			menu.options_quit = Art("back");
			menu.music_button_on = Art("music on");
			menu.music_button_off = Art("music off");
			menu.star = Art("star");
		}
		else if (scene == "facebook login") New("fb_login").AddComponent<fb_login>();
		else if (scene.StartsWith("Level") && int.TryParse(scene.Substring(5), out int n)) Level(n, click);
		else return false;
		return true;
	}

	static void Level(int n, AudioClip click)
	{
		GameObject dimmer = New("Dimmer");
		GameObject actor = New("actor", dimmer.transform);
		actor.transform.position = new Vector3(0, 2, 0);
		// The Rigidbody's position is a separate field, so it is copied from the transform to
		// start at (0, 2, 0) as well.
		actor.AddComponent<Rigidbody>().position = actor.transform.position;
		actor.AddComponent<playerData>();
		actor.AddComponent<Renderer>().material.shader = Shader.Find("Standard");
		New("ground", dimmer.transform).AddComponent<Renderer>().material.shader = Shader.Find("Unlit/Texture");
		dimmer.AddComponent<Dimmer>();
		GameObject grid = New("grid");
		GameObject tools = New("tools");
		tools.transform.position = new Vector3(10, 0, 0);
		New("SOUNDTRACK").AddComponent<AudioSource>();
		GameObject hud = New("HUD");
		hud.AddComponent<GUIText>();
		hud.AddComponent<HudScript>().player = actor;
		LevelAttributes attributes = New("LevelAttributes").AddComponent<LevelAttributes>();
		attributes.levelnumber = n;
		// Level 2 gives 2, level 7 gives 3, and level 0 or below gives 1.
		attributes.MINIMUM_TARGET = Math.Clamp(n, 1, 3);
		New("back").AddComponent<backToMenu>().clip = click;

		// This camera object is named menu and sits at z -10; CameraScrolling keeps that z and
		// moves only x and y.
		GameObject camera = New("menu");
		camera.transform.position = new Vector3(0, 0, -10);
		InGameMenuController menu = camera.AddComponent<InGameMenuController>();
		menu.mainActor = actor;
		menu.grid = grid;
		menu.targets = new[] { actor.transform, tools.transform };
		menu.playbutton = Art("play");
		menu.pausebutton = Art("pause");
		menu.retrybutton = Art("retry");
		menu.star = Art("gold star");
		menu.star_grey = Art("grey star");
		camera.AddComponent<CameraScrolling>();
		camera.AddComponent<Tip>().texts = new[] { "Pause to build your machine.", "Place parts on the grid.", "Open the tools for more parts.", "Press play to test it." };
	}
}
