/*
 * Runs one level's in-game screens. Start records the main actor's transform and rigidbody state,
 * turns gravity off, and loads the localized rescue text. OnGUI shows one of three screens: a
 * results screen once delayOnShowResults runs out after the goal, a start screen with the rescue
 * text, or the in-play controls. makeTry and designMode switch the actor between a physics run and
 * construct mode by restoring the recorded state. Static playerData flags are the state shared
 * with other scripts; Update reads them every frame.
 */
using UnityEngine;

public class InGameMenuController : MonoBehaviour {

	private bool			buttonpressed;
	/// <summary>
	/// Guards FBpost so it is started only once; both Update and OnGUI check and set it.
	/// </summary>
	private	bool			showFBonce;
	private	string			start;
	private string			rescue_txt;
	
	/// <summary>
	/// Recorded once in Start and restored by the start button, makeTry and designMode, so every
	/// attempt begins from the same pose.
	/// </summary>
	private	Vector3			TPosition, RPosition, RAngularVelocity, RVelocity;
	private	Quaternion		TRotation, RRotation;

	public	GameObject 		mainActor;
	public	GameObject		grid;
	public	GUISkin			skin;
	private	GUIStyle		style;
	public	Font			theFont;
	
	public	Texture			playbutton;
	public	Texture			pausebutton;
	public	Texture			retrybutton;
	public	Texture			toolsbutton;
	public	Texture			deletebutton;
	private	Texture			quitbutton;
	
	public	Texture			star;
	public	Texture			star_grey;
	
	
	public	Transform[]		targets;
	public	bool			showTrashButton;
	private	playerData		thePlayer;
	private	Tip				tips;
	/// <summary>
	/// Set to 2 in Start and reduced by Time.deltaTime only while goalAchieved is set, so the
	/// results screen appears about two seconds after the goal.
	/// </summary>
	private	float     	    delayOnShowResults;
	private	bool			showToolsSwitch;
	private	bool			hideToolsSwitch;	
	private	int				actualLevel;
	/// <summary>
	/// Only applied through Pause(false); Start zeroes Physics.gravity, so nothing falls until the
	/// start button is pressed.
	/// </summary>
	private	Vector3			grav;
	
	private bool 			vignette;
	private Time startTime;
   
	void Start () {
		skin = Resources.Load("New GUISkin") as GUISkin;
		if(playerData.Music == 1)
		{
			Debug.Log(" >>> in game music play ");
			GameObject.Find("SOUNDTRACK").GetComponent<AudioSource>().Play();
		}
		showFBonce=false;
		quitbutton = Resources.Load("Artwork/Textures/UI/back") as Texture;
		
		LevelAttributes att = LevelAttributes.GetInstance();
		actualLevel = att.levelnumber;
		CloudPrefs.SetInt("lastplayed",actualLevel);
    	
		if(GameObject.Find("vignetta1"))
		{
			vignette = true;
		}
		
		buttonpressed=false;	
		// Stays "START" until the start button is pressed, then "STARTED"; OnGUI uses it to pick
		// the start screen or the in-play controls.
		start="START";
		
		grav = new Vector3(0.0f, -20.0f, 0.0f);
		Physics.gravity = Vector3.zero;
		
		grid.SetActive(false);
		
		TPosition = mainActor.transform.position;
		TRotation = mainActor.transform.rotation;
		
		RPosition = mainActor.GetComponent<Rigidbody>().position;
		RRotation = mainActor.GetComponent<Rigidbody>().rotation;
		
		RAngularVelocity	= mainActor.GetComponent<Rigidbody>().angularVelocity;
		RVelocity			= mainActor.GetComponent<Rigidbody>().velocity;
		
		mainActor.GetComponent<Rigidbody>().useGravity = false;
		
		showTrashButton = false;
		thePlayer = mainActor.GetComponent("playerData") as playerData;
		tips = GetComponent("Tip") as Tip;
		
		if(thePlayer==null)
			Debug.Log("the player is null");
		
		if(tips==null)
			Debug.Log("tips is null");	
			
		delayOnShowResults	= 2;	
		
		int _scoreGoal = actualLevel/5+1;
		if(_scoreGoal>2)
			_scoreGoal = 2;
		
		// The default Java locale's three-letter language code is used as the folder name for
		// localized texts.
		AndroidJavaClass localeClass = new AndroidJavaClass ("java/util/Locale");
		AndroidJavaObject locale = localeClass.CallStatic<AndroidJavaObject>("getDefault");
		string lang = locale.Call<string>("getISO3Language");
		
		// For example, language "ita" with MINIMUM_TARGET 3 gives "LOCALIZED/TEXTS/ita/rescue_3".
		string pathToRescueFile = "LOCALIZED/TEXTS/"+lang+"/"+"rescue_"+att.MINIMUM_TARGET;
		
		Debug.Log("fluf2save: "+pathToRescueFile);
		
		TextAsset rescueFile = Resources.Load(pathToRescueFile) as TextAsset;
		// Falls back to the English text, and if that is also absent rescueFile.text throws below.
		if(rescueFile == null) // most likely the text file for given language does not exist
		{
			pathToRescueFile = "LOCALIZED/TEXTS/ENG/rescue_"+att.MINIMUM_TARGET;
			rescueFile = Resources.Load(pathToRescueFile) as TextAsset;
		}
		
		rescue_txt = rescueFile.text;
	
		Debug.Log("actual level: "+actualLevel);
	
	}
	
	void Update () {
	
		if(showToolsSwitch)
		{
			showToolsSwitch = false;
			showToolsAction(true);
		}
		if(hideToolsSwitch)
		{
			hideToolsSwitch = false;
			showToolsAction(false);
		}
		
		// Mirrors constructMode every frame, so the body ignores physics while it is being built.
		if(playerData.constructMode)
		{
			mainActor.GetComponent<Rigidbody>().isKinematic = true;
		}
		else
		{
			mainActor.GetComponent<Rigidbody>().isKinematic = false;
		}
		
		if(playerData.DeathTriggered)
		{
			// The flag is cleared before designMode runs, so one death causes exactly one reset.
			playerData.DeathTriggered	= false;						
			designMode();					
		}
		
		if(playerData.goalAchieved)
		{
			if(showFBonce==false)
			{
				StartCoroutine("FBpost");
				showFBonce=true;
			}
			if(delayOnShowResults>0)
			{
				delayOnShowResults-=Time.deltaTime;
			}
		}
		
		endgame();
	}
	
	private void endgame()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel (1);
		}
	}
    void OnGUI()
	{	
		// If a "vignetta1" object existed at Start, all GUI is hidden for the first 12.2 seconds
		// of the level; clearing the flag afterwards skips this check from then on.
		if(vignette)
		{
			if(Time.timeSinceLevelLoad<12.2)
				return;
			else
				vignette=false;
		}
		
		GUI.skin = skin;
		
		float button_size = playbutton.height;
		
		float scalefactor = 1;
		// For example, at width 1280 the factor is 1.8, so a 64-pixel play texture becomes a
		// 115.2-pixel button.
		if(Screen.width>=1920)
			scalefactor = 2;
		else
			if(Screen.width>=1280)
				scalefactor = 1.8f;
			else
				if(Screen.width>=700)
					scalefactor = 1.3f;
				
		button_size*=scalefactor;
				
		// Checked before the start screen, so once the delay has run out the results screen
		// replaces every other screen.
		if(delayOnShowResults<=0)
		{		
			if(buttonpressed==false)
			{
				if(showFBonce==false)
				{
					StartCoroutine("FBpost");
					showFBonce=true;
				}
				GUI.Box( new Rect(0,0,Screen.width,Screen.height),string.Empty);
				SendMessage("enableMe",false);
				
				var boxRect1 = new Rect (0, 0, button_size, button_size);
				// Play sits one button width left of centre and retry one button width right; the
				// same rect is reused for both.
				boxRect1.x = (Screen.width - boxRect1.width)/2-(button_size);
				boxRect1.y = ((Screen.height - boxRect1.height)/2);
				
				if(GUI.Button (boxRect1, playbutton)) 
				{
					StartCoroutine("StartGame", false);
					// After either button, the screen changes to the swaying LOADING label until
					// the new scene loads.
					buttonpressed=true;
				}
					
				boxRect1.x = (Screen.width - boxRect1.width)/2+(button_size);
				if(GUI.Button (boxRect1, retrybutton))
				{
					StartCoroutine("StartGame", true);
					buttonpressed=true;
				}		
				
				
				float star_scale	=	0.5f;
				
				// Example widths: 320 gives 0.5, 480 gives 1, 800 gives 1.3 and 1280 gives 2.
				if(Screen.width>320) 
					star_scale	=	1;
				if(Screen.width>700)
					star_scale	=	1.3f;
				if(Screen.width>=1280)
					star_scale	=	2;
				
				// Each step is the scaled star width plus 30, and the row of three is centred.
				Rect starpos = new Rect ( (Screen.width-3*(star.width*star_scale+30))/2, boxRect1.y+boxRect1.height+30, star.width*star_scale, star.height*star_scale);
				
				// The first SCORE stars are drawn filled and the rest up to three grey; a SCORE of
				// 2 draws two filled stars and one grey.
				for(int k=0; k<thePlayer.SCORE; k++)
				{
					GUI.DrawTexture(starpos,star, ScaleMode.ScaleToFit, true);
					starpos.x += star.width*star_scale+30;
				}
				for(int k=thePlayer.SCORE; k<3; k++)
				{
					GUI.DrawTexture(starpos,star_grey, ScaleMode.ScaleToFit, true);
					starpos.x += star.width*star_scale+30;
				}
				
			}
			else
			{	
				var boxRect2 = new Rect (0, 0, button_size*2, button_size*2);
				// Mathf.Sin swings the label up to 20 pixels either side of centre.
				boxRect2.x = (Screen.width - boxRect2.width)/2 + Mathf.Sin(Time.time)*20;
				boxRect2.y = ((Screen.height - boxRect2.height)/2);
				GUI.Label(boxRect2, "LOADING...");
			}
		
		}
		else if(start=="START")
		{
			var boxRect = new Rect (0, 0, button_size, button_size);
			boxRect.x = (Screen.width - boxRect.width)/2;
			boxRect.y = ((Screen.height - boxRect.height)/2);
			if(GUI.Button (boxRect, playbutton))
			{
				start="STARTED";
								
				// Restores the recorded pose, leaves construct mode, points the camera at
				// targets[0] and sets global gravity through Pause(false).
				mainActor.GetComponent<Rigidbody>().velocity			=	RVelocity;
				mainActor.GetComponent<Rigidbody>().rotation			=	RRotation;
				mainActor.GetComponent<Rigidbody>().angularVelocity	=	RAngularVelocity;
				mainActor.GetComponent<Rigidbody>().position			=	RPosition;
				
				mainActor.transform.position = TPosition;
				mainActor.transform.rotation = TRotation;
				playerData.constructMode=false;
				grid.SetActive(false);
				
				Component cameraScrolling	=	GetComponent("CameraScrolling");
				cameraScrolling.SendMessage("SetTarget", targets[0]);
				
				Tip.enabled = true;
				Pause(false);
				SendMessage("enableMe",true);
			}
			
			// Spans the screen plus a 10-pixel overhang on each side, directly below the play
			// button.
			var boxRect2 = new Rect (-10,boxRect.y+boxRect.height, Screen.width+20, boxRect.height);
			GUI.Box(boxRect2, rescue_txt);
			
		}
		else
		{
			// The back button sits bottom-left at three quarters of the button size and loads
			// "interstitial"; the same rect is then moved top-left for the play/pause toggle.
			Rect quitRect = new Rect(0,0,button_size*0.75f,button_size*0.75f);
			quitRect.x = 5;
			quitRect.y = (Screen.height-quitRect.height)-5;
			
			if(GUI.Button (quitRect, quitbutton))
			{
				Application.LoadLevel("interstitial");
			}
			
			
			quitRect.x = 5;
			quitRect.y = 5;
			if(playerData.constructMode)
			{
				if(GUI.Button(quitRect, playbutton))
				{
					makeTry();
				}
			}
			else
			{
				if(GUI.Button(quitRect, pausebutton))
				{
					designMode();
				}
			}
		
		}
    }
    
	/// <summary>
	/// Changes global Physics.gravity, so it affects every rigidbody, not just the main actor.
	/// </summary>
	void Pause(bool pause)
	{
		if(pause)
			Physics.gravity = Vector3.zero;
		else
			Physics.gravity = grav;
	}
	
	void StartGame(bool retry) 
	{
		if(!retry)
		{
			Application.LoadLevel("interstitial");
		}
		else
		{
			// Rebuilds the scene name from the value stored in Start; a lastplayed of 4 loads
			// "Level4".
			Application.LoadLevel("Level"+CloudPrefs.GetInt("lastplayed"));
		}
	}
	
	/// <summary>
	/// Only sets one flag and clears the other, so the latest request wins; Update carries it out
	/// on the next frame.
	/// </summary>
	public void showTool(bool show)
	{
		if(show)
		{
			showToolsSwitch = true;
			hideToolsSwitch = false;
		}
		else
		{
			showToolsSwitch = false;
			hideToolsSwitch = true;
		} 
	}
	
	/// <summary>
	/// Showing tools moves the camera to targets[1] and hides the grid; hiding moves it back to
	/// targets[0] and shows the grid.
	/// </summary>
	private void showToolsAction(bool show)
	{
		Component cameraScrolling	=	GetComponent("CameraScrolling");
		
		playerData.showTools = show;
		
		if(show)
		{
			cameraScrolling.SendMessage("SetTarget", targets[1]);
			grid.SetActive(false);
		}
		else
		{	
			cameraScrolling.SendMessage("SetTarget", targets[0]);
			grid.SetActive(true);
		}
	}
	
	public void ShowTrashButton(bool v)
	{
		showTrashButton = v;
	}
	
	/// <summary>
	/// Closes the tools first, then turns actor gravity on and restores the recorded position and
	/// rotation without touching velocities.
	/// </summary>
	public void makeTry()
	{
		if(playerData.showTools)
		{
			showToolsAction(false);
		}
		
		if(Tip.getTip()==3)
			Tip.MoveOn();
		mainActor.GetComponent<Rigidbody>().useGravity = true;
		
		
		mainActor.GetComponent<Rigidbody>().rotation			=	RRotation;
		mainActor.GetComponent<Rigidbody>().position			=	RPosition;
		
		mainActor.transform.position = TPosition;
		mainActor.transform.rotation = TRotation;
		playerData.constructMode=false;
		
		grid.SetActive(false);
		
		Component cameraScrolling	=	GetComponent("CameraScrolling");
		cameraScrolling.SendMessage("SetTarget", targets[0]);
	}
	
	/// <summary>
	/// Velocities are restored only when the body is not kinematic; Update makes it kinematic in
	/// construct mode, so this applies when returning from a run.
	/// </summary>
	public void designMode()
	{
		if(Tip.getTip()==0)
			Tip.MoveOn();
		
		mainActor.GetComponent<Rigidbody>().useGravity = false;
		
		mainActor.transform.position = TPosition;
		mainActor.transform.rotation = TRotation;
		
		if(!mainActor.GetComponent<Rigidbody>().isKinematic)
		{
			mainActor.GetComponent<Rigidbody>().angularVelocity	=	RAngularVelocity;
			mainActor.GetComponent<Rigidbody>().velocity			=	RVelocity;
			mainActor.GetComponent<Rigidbody>().rotation			=	RRotation;
			mainActor.GetComponent<Rigidbody>().position			=	RPosition;
		}
		
		// Resets the score to 0 each time construct mode is entered.
		thePlayer.SCORE = 0;
		playerData.constructMode=true;
		grid.SetActive(true);
		
		// A second tip check follows the one at the top, so tip 0 and tip 3 each advance at a
		// different point in the method.
		if(Tip.getTip()==3)
			Tip.MoveOn();
	}
	
   	public void FBpost()
	{
		// Posts nothing unless a Facebook user is logged in.
		if(!Facebook.Unity.FB.IsLoggedIn) return;
		
		
		AndroidJavaClass localeClass = new AndroidJavaClass ("java/util/Locale");
		AndroidJavaObject locale = localeClass.CallStatic<AndroidJavaObject>("getDefault");
		string lang = locale.Call<string>("getISO3Language");
		
		string pathTofbfeed = "LOCALIZED/TEXTS/"+lang+"/"+"fbfeed";
		Debug.Log("loading FB text: "+pathTofbfeed);
		TextAsset fbfeedFile = Resources.Load(pathTofbfeed) as TextAsset;
		
		if(fbfeedFile==null) // most likely the text file for given language does not exist
		{
			pathTofbfeed = "LOCALIZED/TEXTS/ENG/fbfeed";
			fbfeedFile = Resources.Load(pathTofbfeed) as TextAsset;
		}
		
		// In the feed text, {0} becomes the score and {1} becomes the last played level number.
		string caption	= string.Format(fbfeedFile.text, thePlayer.SCORE.ToString(),CloudPrefs.GetInt("lastplayed"));
		Debug.Log("... posting to facebook ..."+caption);
		
		
		

		Facebook.Unity.FB.FeedShare(
            string.Empty,															
            new System.Uri("http://apps.facebook.com/fluffycraft/?challenge_brag="+(Facebook.Unity.FB.IsLoggedIn ? Facebook.Unity.AccessToken.CurrentAccessToken.UserId : "guest")),	
            "FluffyCraft",																	
            caption,																	
            string.Empty,													
            new System.Uri("http://media.example/games/fluffycraft/images/icona.png"),									
            string.Empty																	
        );
		
	}
}
