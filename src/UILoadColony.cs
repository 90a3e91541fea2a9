/*
 * Load button that passes the start-level flag to the SceneLoader. It sets the save manager's
 * level and save names from the current scenario and the selected colony button, then calls
 * LoadScene.
 */
using UnityEngine;
using UnityEngine.UI;


public class UILoadColony : UIButtonGeneral {
//Variables set externally:
	public UIColonyLoader _colonyLoader;
	public bool _isStartLevel;

	public override void OnMouseClickBehavior(){
		GameObject.FindGameObjectWithTag("SaveLoader").GetComponent<SceneLoader>()._startLevel = this._isStartLevel;
		if (this._isStartLevel) {
			// Start levels get a STARTER prefix, so level Mars becomes STARTERMars.
			Camera.main.transform.GetComponent<SaveGameManager>()._levelName = "STARTER" + this._colonyLoader._currentScenarioSelect._levelName;
		}
		else {
			Camera.main.transform.GetComponent<SaveGameManager>()._levelName = this._colonyLoader._currentScenarioSelect._levelName;
		}
		Camera.main.transform.GetComponent<SaveGameManager>()._saveName = this._colonyLoader.GetCurrentlySelectedButton(this._colonyLoader._currentSelectedIndex)._mySaveName.text;
		Camera.main.transform.GetComponent<SaveGameManager>().LoadScene();
	}
}
