using UnityEngine;
using UnityEngine.SceneManagement;

public class backToMenu : MonoBehaviour {

	public AudioClip clip;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown () 
	{
		// Needs a collider on this object to fire; it loads the scene at build index 2.
		Application.LoadLevel(2);
	    AudioSource.PlayClipAtPoint (clip, Vector3.zero);
	}
}
