/*
 * Keeps a single persistent music object across scenes. The first instance to wake is stored and
 * kept alive, later copies destroy their own game object, and playback starts only when
 * playerData.Music equals 1.
 */
using UnityEngine;

public class MyUnitySingleton : MonoBehaviour {
	private static MyUnitySingleton instance;
	
	public static MyUnitySingleton GetInstance(){
		return instance;
	}
	
	// Use this for initialization
	void Start () {
	}

	void Awake(){
        Debug.Log(" >>> music singleton awaking ");

		if (instance != null && instance != this) {
			Destroy(this.gameObject);
		} else {
			instance = this;
			DontDestroyOnLoad (this.gameObject);
			if (playerData.Music == 1) Play();
		}
	}

    void Play()
    {
        Debug.Log(" >>> music singleton play ");
        GetComponent<AudioSource>().Play();
    }

    void Stop()
    {
        Debug.Log(" >>> music singleton stop ");
        GetComponent<AudioSource>().Stop();
    }
}
