/*
 * When clicked, this button clears its highlight, hides a target object and plays the close sound.
 */
using UnityEngine;

public class UICloseMissionGoal : UIButtonGeneral {

	public GameObject _closeObject;

	public override void OnMouseClickBehavior ()
	{
		_highlight.enabled = false;
		_closeObject.gameObject.SetActive (false);
		CloseMenuNoise ();
	}
}
