/*
 * Enables the assigned pipe object three seconds after this component starts, using a coroutine
 * that waits before activating it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DelayTurnOnPipeTest : MonoBehaviour 
{
	public GameObject _turnOnPipe;

	// Use this for initialization
	void Start () 
	{
		StartCoroutine(DelayStart());
	}
	
	IEnumerator DelayStart ()
	{
		yield return new WaitForSeconds (3f);
		_turnOnPipe.gameObject.SetActive (true);
	}
}
