/*
 * Start and Update are empty, so this component adds no behavior.
 */
using UnityEngine;

public class UIScrollBox : MonoBehaviour {

	void Start () 
    {
	
	}
	
	void Update () 
    {
	
	}
}
