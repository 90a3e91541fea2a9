/*
 * Makes one refiner recipe the selected one. It shows the refiner panel and hides both combiner
 * panels, then swaps this recipe's input and output displays into the shared UISetResourceDisplay
 * slots. Finally it moves the shared selection highlight to this button. Clicking does this with a
 * sound; OnEnable does it silently for the default button when no object in its test list is
 * active.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRefinerRecipeButton : UIButtonGeneral {
		
	public GameObject _refinerDisplay;
	public GameObject _combinerDisplay;
	public GameObject _combinerDisplayAsh;
	/// <summary>
	/// Shared with the other recipe buttons; holds the highlight of whichever recipe was selected
	/// last.
	/// </summary>
	public UIRefinerRecipeSelectionCache _selectionCache;
	public UISetResourceDisplay _input;
	public UISetResourceDisplay _output;
	public GameObject _myInputDisplay;
	public GameObject _myOutputDisplay;
	
	public bool _defaultButton=false;
	/// <summary>
	/// If any of these objects is active when this button is enabled, the default selection is
	/// skipped.
	/// </summary>
	public List<GameObject>_testShouldEnableIfDefaultList = new List<GameObject>();
	
	void OnEnable(){
		if(_defaultButton){
			bool enable = true;
			foreach(GameObject go in _testShouldEnableIfDefaultList){
				if(go.gameObject.activeSelf){
					enable=false;
					break;
				}
			}
			if(enable){
				_refinerDisplay.gameObject.SetActive(true);
				_combinerDisplay.gameObject.SetActive(false);
				_combinerDisplayAsh.gameObject.SetActive(false);
				// Hide the previous recipe's display before replacing it in the shared slot; on
				// first use the slot is null.
				if(_input._resourceDisplayCache!=null){
					_input._resourceDisplayCache.gameObject.SetActive(false);
				}
				_input._resourceDisplayCache = _myInputDisplay;
				_input._resourceDisplayCache.gameObject.SetActive(true);
				if(_output._resourceDisplayCache!=null){
					_output._resourceDisplayCache.gameObject.SetActive(false);
				}
				_output._resourceDisplayCache = _myOutputDisplay;
				_output._resourceDisplayCache.gameObject.SetActive(true);
				if(_selectionCache._selectionHighlightCache!=null){
					_selectionCache._selectionHighlightCache.enabled=false;
				}
				_selectionCache._selectionHighlightCache = _selectionHighlight;
				_selectionHighlight.enabled = true;
			}
		}
	}
		
	public override void OnMouseClickBehavior(){
		SelectNoise ();
		
		_refinerDisplay.gameObject.SetActive(true);
		_combinerDisplay.gameObject.SetActive(false);
		_combinerDisplayAsh.gameObject.SetActive(false);
		if(_input._resourceDisplayCache!=null){
			_input._resourceDisplayCache.gameObject.SetActive(false);
		}
		_input._resourceDisplayCache = _myInputDisplay;
		_input._resourceDisplayCache.gameObject.SetActive(true);
		
		if(_output._resourceDisplayCache!=null){
			_output._resourceDisplayCache.gameObject.SetActive(false);
		}
		_output._resourceDisplayCache = _myOutputDisplay;
		_output._resourceDisplayCache.gameObject.SetActive(true);
		if(_selectionCache._selectionHighlightCache!=null){
			_selectionCache._selectionHighlightCache.enabled=false;
		}
		_selectionCache._selectionHighlightCache = _selectionHighlight;
		_selectionHighlight.enabled = true;
	}
}
