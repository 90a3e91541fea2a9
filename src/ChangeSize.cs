/*
 * Resets this object's local scale to one every frame, after all Update calls.
 */
using UnityEngine;

public class ChangeSize : MonoBehaviour {
	void LateUpdate () {
	    transform.localScale = new Vector3(1,1,1);
	}
	
}
