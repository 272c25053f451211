using UnityEngine;

/// <summary>
/// The Facebook player's name, picture and score, for the menus.
/// </summary>
public class GameStateManager {

	public static string Username;
	public static Texture UserTexture;
	public static int Score;
}
