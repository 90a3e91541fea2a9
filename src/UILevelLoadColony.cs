/*
 * Toggle button for the load-colony panel. A click either hides the panel and highlight, or shows
 * them and clears the new-colony button's selection. Every click also clears the SceneLoader's
 * forced easy mode.
 */
using UnityEngine;
using UnityEngine.UI;


public class UILevelLoadColony : UIButtonGeneral {
//Variables set externally:
	public UIColonyLoader _loadObject;
	public UINewColonyEnable _newColonyEnableButton;
	
//Variables set internally:
	private SceneLoader _theSceneLoader;
	
//Code
	public override void OnMouseClickBehavior(){
		this.SelectNoise ();
		if (this._selectionHighlight.enabled) {
			TurnOffSelection();
		}
		else{
			this._loadObject.gameObject.SetActive(true);
			this._selectionHighlight.enabled = true;
			this._newColonyEnableButton.TurnOffSelection();
		}

		// The SceneLoader is looked up by the SaveLoader tag on the first click and cached for
		// later clicks.
		if (this._theSceneLoader == null) {
			this._theSceneLoader = GameObject.FindGameObjectWithTag("SaveLoader").GetComponent<SceneLoader>();
		}
		if(this._theSceneLoader != null){//May be null in some debugging situations.
			this._theSceneLoader._forceEasyMode = false;
		}
	}
	
	public void DisableMe(){
		// Dims the grandparent image to alpha 0.29 and hides the parent. EnableMe restores alpha
		// 0.8 and shows it again.
		this.transform.parent.parent.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.29f);
		this.transform.parent.gameObject.SetActive(false);
		this._selectionHighlight.enabled = false;

	}
	
	public void EnableMe(){
		this.transform.parent.parent.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.8f);
		this.transform.parent.gameObject.SetActive(true);
	}
	
	public void TurnOffSelection(){
		this._loadObject.gameObject.SetActive (false);
		this._selectionHighlight.enabled = false;
	}
}
