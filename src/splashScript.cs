/*
 * Runs the splash scene: it keeps the screen awake, calls playerData.checkMusic, then starts the
 * StartGame coroutine. If PlayerPrefs records "facebook" as 1, it adds an fb_login component at
 * once; otherwise it waits three seconds and loads the "facebook login" scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class splashScript : MonoBehaviour {

	private bool loading;
	public AudioClip clip;
	public GUITexture background;
	// Use this for initialization
	void Start () 
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        loading = false;
        playerData.checkMusic();
        StartCoroutine("StartGame", false);
	}
	
	// Update is called once per frame
	void Update () {
		endgame();
	}
	
	void endgame()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
		}
	}

	void OnGUI()
	{
		if(loading) return;
	}

	IEnumerator StartGame(bool pause)
	{
		if(PlayerPrefs.HasKey("facebook") && PlayerPrefs.GetInt("facebook")==1)
        {
			gameObject.AddComponent<fb_login>();
			yield return new WaitForSeconds(0);
        }
		else
		{
			yield return new WaitForSeconds(3);
            Application.LoadLevel("facebook login");
        }
	}

	private void OnHideUnity(bool isGameShown)
    {
    }
}
