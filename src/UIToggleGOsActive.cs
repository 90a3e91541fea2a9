/*
 * Button that plays the select sound, activates one GameObject, deactivates another, and turns off
 * its own highlight.
 */
using UnityEngine;

public class UIToggleGOsActive : UIButtonGeneral {

	public GameObject _enableObject;
	public GameObject _disableObject;

	public override void OnMouseClickBehavior(){
		SelectNoise();
		_enableObject.gameObject.SetActive(true);
		_disableObject.gameObject.SetActive(false);
		_highlight.enabled = false;
	}
}
