using UnityEngine;

/// <summary>
/// Plays this object's Animation component once at start; the object needs that component.
/// </summary>
public class AnimationPlayTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		transform.GetComponent<Animation>().Play();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
