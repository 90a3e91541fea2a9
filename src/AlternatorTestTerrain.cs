/*
 * Starts a coroutine on Start that swaps which of two objects is active on every fixed-update
 * step, forever.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class AlternatorTestTerrain : MonoBehaviour {
    public GameObject _0;
    public GameObject _1;
	// Use this for initialization
	void Start () {
	    StartCoroutine(Alternate());
	}
	
	IEnumerator Alternate()
	{
        while (true)
        {
            // Only _0's own flag decides the swap, so if both start active or both inactive, the
            // first step still leaves exactly one active.
            if (_0.gameObject.activeSelf)
            {
                _0.gameObject.SetActive(false);
                _1.gameObject.SetActive(true);
            }
            else
            {
                _0.gameObject.SetActive(true);
                _1.gameObject.SetActive(false);
            }
            yield return new WaitForFixedUpdate();
        }

	}
}
