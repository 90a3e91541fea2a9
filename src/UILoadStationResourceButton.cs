using UnityEngine;

/// <summary>
/// Empty placeholder; its Start and Update do nothing yet.
/// </summary>
public class UILoadStationResourceButton : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
