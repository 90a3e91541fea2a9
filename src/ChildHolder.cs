/*
 * Each physics step moves every direct child along this object's forward axis at one world unit
 * per second.
 */
using UnityEngine;

public class ChildHolder : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {
		foreach (Transform child in transform) {
			child.transform.position = child.transform.position + (transform.forward * Time.fixedDeltaTime);
		}
	}
}
