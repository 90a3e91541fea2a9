/*
 * Disables the main camera and a canvas, then activates the first child.
 */
using UnityEngine;

public class TurnOnPlanetSelect : MonoBehaviour {

	public Canvas _disableCanvas;

	public void TurnOn() {
		Camera.main.enabled = false;
		_disableCanvas.enabled = false;
		transform.GetChild(0).gameObject.SetActive(true);
	}
}
