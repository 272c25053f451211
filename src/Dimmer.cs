/*
 * Swaps every renderer under this object to a fast diffuse shader while playerData.constructMode
 * is on, and restores the original shaders when it turns off. Start records the originals in child
 * order, and the changed flag makes each swap run only once per mode change.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dimmer : MonoBehaviour {

	List<Shader> origshdr; 
	Shader shadr;
	bool changed;

	// Use this for initialization
	void Start () {
		shadr = Shader.Find("Legacy Shaders/Diffuse Fast");
		origshdr = new List<Shader>();

		Transform[] children = gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform child in children){
			if(child.GetComponent<Renderer>()){
				origshdr.Add(child.GetComponent<Renderer>().material.shader);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		Transform[] children = gameObject.GetComponentsInChildren<Transform>();

		if(playerData.constructMode && !changed){
			foreach(Transform child in children){
				if(child.GetComponent<Renderer>()){					
					child.GetComponent<Renderer>().material.shader = shadr;
				}
			}
			changed = true;
		}else if(!playerData.constructMode && changed){
			int i = 0;
			foreach(Transform child in children){
				if(child.GetComponent<Renderer>()){					
					// Restoring depends on the same renderers appearing in the same order as they
					// did in Start.
					child.GetComponent<Renderer>().material.shader = origshdr[i++];
				}
			}
			changed = false;
		}		
	}
}
