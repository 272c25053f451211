using UnityEngine;

/// <summary>
/// The tutorial: while enabled it shows the text of the current tip, and MoveOn goes to the next.
/// </summary>
public class Tip : MonoBehaviour {

	public static new bool enabled;
	public string[] texts;

	private static int current;

	public static int getTip () {
		return current;
	}

	public static void MoveOn () {
		current++;
	}

	void OnGUI () {
		if(enabled && current < texts.Length)
			GUI.Label(new Rect(10, Screen.height-70, Screen.width-20, 60), texts[current]);
	}
}
