/*
 * Shows _onMouseEnterGameobject on hover unless a "ToolTipsOn" preference exists with a value
 * other than 1. It is hidden again on exit and when this component is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIToolTips : UIButtonGeneral {

	public override void OnMouseEnterBehavior(){
		if(PlayerPrefs.HasKey("ToolTipsOn")){
			if(PlayerPrefs.GetInt("ToolTipsOn") == 1){
				_onMouseEnterGameobject.SetActive(true);
			}
		}
		else{
			// When the preference has never been saved, tooltips count as on.
			_onMouseEnterGameobject.SetActive(true);
		}
	}
	public override void OnMouseExitBehavior(){
		_onMouseEnterGameobject.SetActive(false);
	}

	/// <summary>
	/// Hides a tooltip still shown from hovering when the button is disabled. The null check lets
	/// this run without an assigned tooltip.
	/// </summary>
	void OnDisable(){
		if(_onMouseEnterGameobject != null){
			_onMouseEnterGameobject.gameObject.SetActive(false);
		}
	}
}
