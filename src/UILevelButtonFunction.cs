/*
 * Scenario button click handler that ignores clicks while already highlighted and stays silent
 * during a loading screen. It then highlights itself and hands selection to its scenario select.
 */
using UnityEngine;
using UnityEngine.UI;


public class UILevelButtonFunction : UIButtonGeneral {
//Variables set externally:
	public UILevelSelectScenarioSelect _myScenarioSelect;

//Code:
	public override void OnMouseClickBehavior(){
		if (!this._selectionHighlight.enabled) {
			if(!Camera.main.transform.GetComponent<LoadingScreenReferences>().IsLoadingScreenActive()){
				this.SelectNoise ();
			}
			this._selectionHighlight.enabled = true;
			_myScenarioSelect.SelectMyButton();
		}
	}
}
