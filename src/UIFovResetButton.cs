/*
 * Sets the field-of-view slider back to 60 when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFovResetButton : UIButtonGeneral
{
	public Slider _fovSlider;

	public override void OnMouseClickBehavior()
	{
		this._fovSlider.value = 60f;
	}
}
