/*
 * Hover handler that shows an optional attached object while the pointer is over it. It also
 * writes _englishKey to the CurosorSetter on the root and clears it to an empty string on exit.
 */
using UnityEngine;


public class UIHoverExplanation : UIButtonGeneral {
//Variables set externally:
	public string _englishKey = string.Empty;

//Code:
	public override void OnMouseEnterBehavior(){
		if (this._onMouseEnterGameobject != null) {
			this._onMouseEnterGameobject.gameObject.SetActive (true);
		}
		this.transform.root.GetComponent<CurosorSetter> ()._hoverExplainHoverKey = _englishKey;
	}
	public override void OnMouseExitBehavior(){
		if (this._onMouseEnterGameobject != null) {
			this._onMouseEnterGameobject.gameObject.SetActive (false);
		}
		this.transform.root.GetComponent<CurosorSetter>()._hoverExplainHoverKey = string.Empty;
	}
}
