/*
 * Collects log text in one static string, joining entries with " *** ", and draws it in a text
 * area on each GUI pass. The object survives scene loads.
 */
using UnityEngine;

public class LOGGER : MonoBehaviour {

	public GUISkin skin;	

	private static string _log;
    
    public Rect windowRect = new Rect(10f, 10f, 700f, 200f);
	
	// Use this for initialization
	void Start () {
        Debug.Log("LOGGER CALLED");
        log("LOGGER CALLED");
        DontDestroyOnLoad (this);
	}

	public static void log(string s)
	{
        _log = _log + s + " *** ";
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {
        GUI.skin = skin;
        GUI.TextArea(windowRect, _log);
    }
}
