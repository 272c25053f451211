using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Logs in to Facebook. On success the flag is stored as 1, CloudPrefs gets the user's id and starts
/// its fetch, and GameStateManager gets the name, picture and, once the cloud prefs report back, the
/// score. On refusal the flag is 0 and the main menu keeps progress locally. Either way the main menu
/// (level 1) loads next.
/// </summary>
public class fb_login : MonoBehaviour {

	void Start () {
		FB.Init(OnInit);
	}

	void OnInit () {
		FB.LogInWithReadPermissions(new List<string>(){"public_profile"}, OnLogin);
	}

	void OnLogin () {
		if(FB.IsLoggedIn)
		{
			PlayerPrefs.SetInt("facebook",1);
			CloudPrefs.uID = AccessToken.CurrentAccessToken.UserId;
			FB.API("/me?fields=name", r => GameStateManager.Username = r.ResultDictionary["name"] as string);
			FB.API("/me/picture", r => GameStateManager.UserTexture = r.Texture);
			CloudPrefs.updated = CloudPrefsUpdated;
			gameObject.AddComponent<CloudPrefs>();
		}
		else
		{
			PlayerPrefs.SetInt("facebook",0);
		}
		Application.LoadLevel(1);
	}

	void CloudPrefsUpdated () {
		GameStateManager.Score = CloudPrefs.GetInt("score");
	}
}
