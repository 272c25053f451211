using UnityEngine;

/// <summary>
/// The actor's score, and the level's state and music setting as statics. The level flags are
/// cleared when a level's actor wakes, so a retried or next level starts clean.
/// </summary>
public class playerData : MonoBehaviour {

	public static bool constructMode;
	public static bool showTools;
	public static bool DeathTriggered;
	public static bool goalAchieved;
	public static int Music;

	public int SCORE;
	public int HIGHSCORE;

	void Awake () {
		constructMode = false;
		showTools = false;
		DeathTriggered = false;
		goalAchieved = false;
	}

	/// <summary>
	/// Music is on (1) when no setting is stored.
	/// </summary>
	public static void checkMusic () {
		Music = PlayerPrefs.GetInt("music", 1);
	}

	public static void setMusic (bool on) {
		Music = on ? 1 : 0;
		PlayerPrefs.SetInt("music", Music);
	}
}
