/*
 * Shows the main menu and its credits page. Awake hides three background textures and disables the
 * component, then calls myStart, which loads the localized credits, shows the textures again,
 * starts social sign-in, builds the button styles and sizes the title images. OnGUI draws only in
 * scene 1 and toggles between the main page and the credits with options_flag. Pressing play sets
 * loading, which leads to scene 2. With no username or uID, it switches CloudPrefs to local-only
 * and adds a CloudPrefs component whose callback can request a copy of cloud values into
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class MainMenuController : MonoBehaviour {
	
	/// <summary>
	/// Once true, OnGUI starts the StartGame coroutine on each of its calls; only myStart sets it
	/// back to false.
	/// </summary>
	private	bool			loading;
	
	public AudioClip 		clip;
	
	public	GUITexture		title;
	public	GUITexture		engineer;
	
	public	GUISkin			skin;
	
	public	Texture2D		play_button;
	public	Texture2D		play_button_on;
	public	Texture2D		quit_button;
	public	Texture2D		quit_button_on;
	public	Texture2D		options;
	public	Texture2D		options_quit;
	public	Texture2D		pointTexture;
	public	Texture2D		achievements_button;
	public	Texture2D		leaderboards_button;
	public	Texture2D		rateme_button;
	public	Texture2D				music_button_off;
	public	Texture2D				music_button_on;
	public	Texture2D				comic_cloud;
	
	public  Texture2D		star;
	
	
	private	GUIStyle		style_play;
	private	GUIStyle		style_quit;
	private	GUIStyle		style_leaderboards;
	private	GUIStyle		style_achievements;
	private	GUIStyle		style_rateme;

	public	string			credits;
	private	bool			options_flag;
	/// <summary>
	/// Set by CloudPrefsIsReady and consumed once by OnGUI, which then calls updateLocalPrefs.
	/// </summary>
	private	bool			_UpdateLocalPrefs;

	private Texture2D		userImage;
	public	bool			waitingforFBlogin;
	
	private static MainMenuController instance;
	
	private 				string debugtxt;
	
	/// <summary>
	/// Only re-enables this component; it calls no login itself.
	/// </summary>
	void SetInit() {
        enabled = true;  // "enabled" is a property inherited from MonoBehaviour
		print("************* calling facebook login from setInit");
	}
	
	
	void myStart()
	{
		AndroidJavaClass localeClass = new AndroidJavaClass ("java/util/Locale");
		AndroidJavaObject locale = localeClass.CallStatic<AndroidJavaObject>("getDefault");
		string lang = locale.Call<string>("getISO3Language");
		
		string pathToCreditsFile = "LOCALIZED/TEXTS/"+lang+"/"+"credits";
		TextAsset creditsFile = Resources.Load(pathToCreditsFile) as TextAsset;
		
		if(creditsFile==null) // most likely the text file for given language does not exist
		{
			pathToCreditsFile = "LOCALIZED/TEXTS/ENG/credits";
			creditsFile = Resources.Load(pathToCreditsFile) as TextAsset;
		}
		
		// Loads the chosen file again instead of reusing creditsFile, and if no English credits exist
		// either, .text throws.
		credits			=	(Resources.Load(pathToCreditsFile) as TextAsset).text;
		
		enabled = true;
		(GameObject.Find("BACKGROUND").GetComponent<GUITexture>()).enabled = true;
		(GameObject.Find("TITLE").GetComponent<GUITexture>()).enabled = true;
		(GameObject.Find("engineer").GetComponent<GUITexture>()).enabled = true;
		
		
		// The result goes to GameCenterAuthenticate, which has an empty body.
		Social.localUser.Authenticate(GameCenterAuthenticate);
		int jumbo = 0;
		if(Screen.width>1280)
			jumbo = 1;
		else
			jumbo = 0;
		
		style_play			= new GUIStyle(GUIStyle.none);
		style_quit			= new GUIStyle(GUIStyle.none);
		style_rateme		= new GUIStyle(GUIStyle.none);
	   
	   	style_play.normal.background			=	play_button;
		style_play.active.background			=	play_button_on;
	   	style_quit.normal.background			=	quit_button;
		style_quit.active.background			=	quit_button_on;
		style_rateme.normal.background			=	rateme_button;
		
		loading				=	false;
		
		
		// Keeps each image's aspect ratio at half the screen width; a 400x200 inset on a 1024-wide
		// screen becomes 512x256. The negative x places the title its own width left of its
		// anchor.
		float ar = title.pixelInset.height/title.pixelInset.width;
		Rect tr = new Rect(-Screen.width/2, 0, Screen.width/2, (Screen.width/2)*ar);
		
		title.pixelInset = tr;
		
		ar = engineer.pixelInset.height/engineer.pixelInset.width;
		Rect er = new Rect(0, 0, Screen.width/2, (Screen.width/2)*ar);
		engineer.pixelInset=er;
	}
	
	/// <summary>
	/// The component is disabled here and re-enabled inside myStart, so it stays disabled only if
	/// myStart fails before that point.
	/// </summary>
	void Awake()
	{
		(GameObject.Find("BACKGROUND").GetComponent<GUITexture>()).enabled = false;
		(GameObject.Find("TITLE").GetComponent<GUITexture>()).enabled = false;
		(GameObject.Find("engineer").GetComponent<GUITexture>()).enabled = false;
		enabled=false;
		myStart();
    }
	
    void OnHideUnity (bool isGameShown) {
    }
	
	void Update () {
		endgame();
	}
	
	private void endgame()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
    void OnGUI()
	{
				
		GUI.skin = skin;
		
		// Nothing is drawn in any scene except index 1.
		if(Application.loadedLevel!=1)
			return;
			
		// Scales the 64-pixel corner buttons relative to a 1024 width; at 2048 they become 128
		// pixels.
		float ar = Screen.width/1024.0f;
		if(loading) 
		{
			StartCoroutine("StartGame",false);
		}
		
		if(options_flag==false)
		{
			float yTracker = 0;
		
			// On a 1024-wide screen the play button is 256x128 at x 192, a quarter of the leftover
			// width.
			var boxRect1 = new Rect (0,0,Screen.width/4,Screen.width/8);
			boxRect1.x = ((Screen.width - boxRect1.width)/4);
			boxRect1.y = ((Screen.height - boxRect1.height)/2)+yTracker;
			
			// Play is hidden while Facebook login is pending, unless prefs are local-only.
			if(!waitingforFBlogin || CloudPrefs.isLOCALONLY)
			{
				if(GUI.Button (boxRect1, pointTexture, style_play)) 
				{
					AudioSource.PlayClipAtPoint(clip, Vector3.zero);
					loading = true;
				}
			}
			yTracker +=Screen.height/4;
			
			boxRect1 = new Rect (0,0,Screen.width/4,Screen.width/8);
			boxRect1.x = ((Screen.width - boxRect1.width)/4);
			boxRect1.y = ((Screen.height - boxRect1.height)/2)+yTracker;
			
			yTracker +=Screen.height/4;
			
			boxRect1 = new Rect (5,Screen.height-64*ar-5,64*ar,64*ar);
			if(GUI.Button ( boxRect1, options ))
			{
				// Switches to the credits page and hides the title; the close button in the
				// credits branch reverses both.
				options_flag = !options_flag;
				title.enabled=false;
			}
			
			boxRect1 = new Rect (Screen.width-5-64*ar,Screen.height-64*ar-5,64*ar,64*ar);
			
			// The button shown reflects the current setting; pressing it changes the "Game Music"
			// object and stores the opposite setting.
			if(playerData.Music==1)
			{
				if(GUI.Button ( boxRect1, music_button_on ))
				{
					AudioSource.PlayClipAtPoint(clip, Vector3.zero);
					GameObject.Find("Game Music").SendMessage("Stop",SendMessageOptions.DontRequireReceiver);
					playerData.setMusic(false);
				}
			}
			else
			{
				if(GUI.Button ( boxRect1, music_button_off ))
				{
					AudioSource.PlayClipAtPoint(clip, Vector3.zero);
					GameObject.Find("Game Music").SendMessage("Play",SendMessageOptions.DontRequireReceiver);
					playerData.setMusic(true);
				}
			}
			
			Vector3 p = title.transform.position; 
			// The cosine is positive for the first half of each π-second cycle and negative for
			// the second, so the title drifts up and back by tiny steps.
			p.y+=Mathf.Cos(Time.time%Mathf.PI)/10000;
			title.transform.position = p;
			
			string username1 = "Logging to Facebook...";
			
			if(waitingforFBlogin == false)
			{
				username1 = string.Empty;
				
				if(GameStateManager.Username!=null)
					username1 +=  GameStateManager.Username;
				else
				{
					username1 += "no name";
					// Setting uID here means this block runs only once. The updated callback is
					// assigned before the CloudPrefs component is added.
					if(CloudPrefs.uID==null || CloudPrefs.uID==string.Empty)
					{
						Debug.Log("updating CloudPrefs test ambient");
						CloudPrefs.uID = "00000000000";
						CloudPrefs.isLOCALONLY = true; 
	        			CloudPrefs.updated = CloudPrefsIsReady;
						this.gameObject.AddComponent<CloudPrefs>();
				
					}
				}	
					
				if(_UpdateLocalPrefs) 
				{
					_UpdateLocalPrefs = false;
					updateLocalPrefs();
				}
			}
				
			Rect userImageRect	= new Rect(5,5,50,50);
			
			// The avatar is 50 pixels, 100 from a width of 1024, and 150 above 1280.
			if(Screen.width>=1024)
			{
				userImageRect	= new Rect(5,5,100,100);
			}
			if(Screen.width>1280)
			{
				userImageRect	= new Rect(5,5,150,150);	
			}
			
			if(GameStateManager.UserTexture!=null)
			{
				GUI.DrawTexture(userImageRect,GameStateManager.UserTexture);
				GUI.Label(new Rect(userImageRect.x+10+userImageRect.width, userImageRect.y+userImageRect.width/2, 100, userImageRect.height),username1, skin.GetStyle("player"));
			}
			
			if(Facebook.Unity.FB.IsLoggedIn)
			{
				// The star is placed 100 pixels right of the avatar at the same size, and the
				// score label 10 pixels right of the star.
				Rect starRect= new Rect(userImageRect.x+100+userImageRect.width, userImageRect.y , userImageRect.width, userImageRect.height);
				GUI.DrawTexture(starRect,star);
				
				Rect starTextRect= new Rect(starRect.x+10+starRect.width, starRect.y+starRect.height/2, 100, starRect.height);
				GUI.Label(starTextRect,GameStateManager.Score.ToString(), skin.GetStyle("player"));
			}
		}
		else
		{
			// The credits box fills the screen minus margins, leaving room at the bottom for the
			// half-size close button.
			GUI.Box( new Rect(10,10,Screen.width-20,Screen.height-options.height/2-5-20), credits);
			Rect op = new Rect(5, Screen.height-options.height/2-5, options.width/2, options.height/2);
			if(GUI.Button (op, options_quit ))
			{
				options_flag = !options_flag;
				title.enabled=true;
			}
		}
	}
	
   	
	/// <summary>
	/// Out of sync falls back to local-only; in sync asks OnGUI to copy the cloud values on its
	/// next pass.
	/// </summary>
	void CloudPrefsIsReady() 
	{
        if(phpPrefs.INSYNC == false)
			CloudPrefs.isLOCALONLY = true;
		else
		{
			_UpdateLocalPrefs = true;
			
		}
    }
   
	
	IEnumerator StartGame(bool pause) 
	{
		// Waits half a second of scaled time before loading scene index 2.
		yield return new WaitForSeconds(0.5f);
 		Application.LoadLevel(2);
	}
	
	/// <summary>
	/// Copies only keys that exist in CloudPrefs (level0 to level29, lastunlocked, score) into
	/// PlayerPrefs; missing keys keep their local values.
	/// </summary>
	private void updateLocalPrefs()
	{
		Debug.Log("*** sync local prefs");
		CloudPrefs.Increment("matches");
	
		for( int k=0;k<30;k++) { if(CloudPrefs.HasKey("level"+k)) PlayerPrefs.SetInt("level"+k,CloudPrefs.GetInt("level"+k)); }
		if(CloudPrefs.HasKey("lastunlocked")) PlayerPrefs.SetInt("lastunlocked",CloudPrefs.GetInt("lastunlocked"));
		if(CloudPrefs.HasKey("score")) PlayerPrefs.SetInt("score",CloudPrefs.GetInt("score"));
		
	}
	
	void GameCenterAuthenticate(bool val) { // handle a login result
	}
}
