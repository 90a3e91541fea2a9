/*
 * Detaches each direct child to the scene root and activates it when this object wakes.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivateChildren : MonoBehaviour {
	// Use this for initialization
	void Awake () {
        // Children are gathered first because unparenting while iterating the transform would
        // change the set being enumerated.
        List<Transform> children = new List<Transform>();
        foreach (Transform child in transform)
        {
            children.Add(child);
        }
        foreach (Transform child in children)
        {
            child.SetParent(null);
            child.gameObject.SetActive(true);
        }
	}
}
