using UnityEngine;

/// <summary>
/// Moves this object, the camera, to follow its target in x and y.
/// </summary>
public class CameraScrolling : MonoBehaviour {

	private Transform target;

	void SetTarget (Transform t) {
		target = t;
	}

	void enableMe (bool on) {
		enabled = on;
	}

	void LateUpdate () {
		if(target != null)
			transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
	}
}
