/*
 * Holds only a complete-loop flag; Start and Update are empty.
 */
using UnityEngine;

public class WallLoop : MonoBehaviour {

	public bool _completeLoop;
	void Start () {
	}
	
	void Update () {
	
	}
}
