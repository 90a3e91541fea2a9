/*
 * Radio-style selector for a build height. Enabling a button highlights it, writes its height into
 * the DragSelecter on the main camera, and unhighlights the listed sibling buttons. Mouse clicks
 * and the Level1 to Level3 input axes both go through OnMouseClickBehavior, which acts only when
 * the height actually changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHeightButton : UIButtonGeneral {
//Variables set externally:
	public float _myHeightLevel;
	public List <UIHeightButton> _otherHeightButtons;
	public int _heightChooseOption;
	public bool _isDefaultHeight;

	public void EnableButton(){
		this._selectionHighlight.enabled = true;

		DragSelecter dragSelect = Camera.main.transform.GetComponent<DragSelecter> ();
		dragSelect._playerSetBuildLevel = this._myHeightLevel;

		for (int i = 0; i < _otherHeightButtons.Count; i++) {
			_otherHeightButtons[i].DisableButton();
		}
	}
	
	public void DisableButton(){
		this._selectionHighlight.enabled = false;
	}
	
	public override void OnMouseClickBehavior(){
		// A held key keeps the axis positive every frame. This guard makes every later call do
		// nothing once this height is set, so the noise plays only once.
		if(Camera.main.transform.GetComponent<DragSelecter>()._playerSetBuildLevel != _myHeightLevel) {
			this.SelectNoise ();
			EnableButton ();
		}
	}

	void OnEnable(){
		if (_isDefaultHeight) {
			this.EnableButton();
		}
	}

	void OnDisable(){
		Camera.main.transform.GetComponent<DragSelecter>()._playerSetBuildLevel = -0.5f;
	}

	void Update(){
		if (this._heightChooseOption == 1) {
			if(Input.GetAxisRaw("Level1") > 0.0001f){
				OnMouseClickBehavior();
			}
		}
		if (this._heightChooseOption == 2) {
			if(Input.GetAxisRaw("Level2") > 0.0001f){
				OnMouseClickBehavior();
			}
		}
		if (this._heightChooseOption == 3) {
			if(Input.GetAxisRaw("Level3") > 0.0001f){
				OnMouseClickBehavior();
			}
		}
	}
}
