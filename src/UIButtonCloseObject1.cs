using UnityEngine;

/// <summary>
/// A component whose Start and Update have empty bodies.
/// </summary>
public class UIButtonCloseObject1 : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
