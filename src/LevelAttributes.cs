using UnityEngine;

/// <summary>
/// One per level scene: its number and the target count that picks its rescue text.
/// </summary>
public class LevelAttributes : MonoBehaviour {

	public int levelnumber;
	public int MINIMUM_TARGET;

	private static LevelAttributes instance;

	public static LevelAttributes GetInstance () {
		return instance;
	}

	void Awake () {
		instance = this;
	}
}
