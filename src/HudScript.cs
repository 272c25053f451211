/*
 * Writes the player's score to this object's GUIText every frame. It adds the high score once that
 * is above zero, and blanks the text while playerData.showTools is set.
 */
using UnityEngine;

public class HudScript : MonoBehaviour {
	
	private playerData thePlayer;
	
	public GameObject player;
	
	// Use this for initialization
	void Start () {
		thePlayer = (playerData) player.GetComponent("playerData");
	}
	
	// Update is called once per frame
	void Update () {		
		if (thePlayer != null) 
		{
			if (playerData.showTools) 
			{
				GetComponent<GUIText>().text = "";
			}else if (thePlayer.HIGHSCORE > 0) {
				GetComponent<GUIText>().text = "HIGHSCORE: " + thePlayer.HIGHSCORE + "\nSCORE: " + thePlayer.SCORE;
			}else{
				GetComponent<GUIText>().text = "SCORE: " + thePlayer.SCORE; 
			}
		}
		
	}
}
