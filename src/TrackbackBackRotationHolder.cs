/*
 * Its Start and Update methods are both empty, so it has no behaviour.
 */
using UnityEngine;

public class TrackbackBackRotationHolder : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
