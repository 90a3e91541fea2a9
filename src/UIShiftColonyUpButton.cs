/*
 * Button that plays the select sound and shifts the colony loader's selection up.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShiftColonyUpButton : UIButtonGeneral {
	public UIColonyLoader _loader;

	public override void OnMouseClickBehavior(){
		SelectNoise();
		_loader.ShiftSelectionUp();
	}
}
