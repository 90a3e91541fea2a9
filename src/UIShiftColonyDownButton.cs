/*
 * Button that plays the select sound and shifts the colony loader's selection down.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShiftColonyDownButton : UIButtonGeneral {
	public UIColonyLoader _loader;

	public override void OnMouseClickBehavior(){
		SelectNoise();
		_loader.ShiftSelectionDown();
	}
}
