/*
 * Switches the shared recipe panel to the combiner view, or to the ash view when _isAsh is set,
 * and marks this button as selected. Shared cache fields let each click hide whatever the previous
 * button turned on.
 */
using UnityEngine;

public class UICombinerRecipeButton : UIButtonGeneral {

	public GameObject _refinerDisplay;
	public GameObject _combinerDisplay;
	public GameObject _combinerDisplayAsh;

	public UIRefinerRecipeSelectionCache _selectionCache;

	public UISetResourceDisplay _input1;
	public UISetResourceDisplay _input2;
	public UISetResourceDisplay _output;

	public GameObject _myInputDisplay;
	public GameObject _myInputDisplay2;
	public GameObject _myOutputDisplay;

	public Transform _diagramEnableTransform;

	public int _transformNumber;
	public bool _isAsh;

	public override void OnMouseClickBehavior ()
	{
		SelectNoise ();
		if (!_isAsh)
		{
			_refinerDisplay.gameObject.SetActive (false);
			_combinerDisplay.gameObject.SetActive (true);
			_combinerDisplayAsh.gameObject.SetActive (false);
			
			// Each slot's cache holds the display shown last. Hiding it before swapping in this
			// button's display keeps one display per slot visible.
			if (_input1._resourceDisplayCache != null)
				_input1._resourceDisplayCache.gameObject.SetActive(false);
			_input1._resourceDisplayCache = _myInputDisplay;
			_input1._resourceDisplayCache.gameObject.SetActive(true);
			if (_input2._resourceDisplayCache != null)
				_input2._resourceDisplayCache.gameObject.SetActive(false);
			_input2._resourceDisplayCache = _myInputDisplay2;
			_input2._resourceDisplayCache.gameObject.SetActive(true);
			if (_output._resourceDisplayCache != null)
				_output._resourceDisplayCache.gameObject.SetActive(false);
			_output._resourceDisplayCache = _myOutputDisplay;
			_output._resourceDisplayCache.gameObject.SetActive(true);
			
			// The selection highlight is swapped the same way, so only one recipe button stays
			// highlighted.
			if (_selectionCache._selectionHighlightCache != null)
				_selectionCache._selectionHighlightCache.enabled = false;
			_selectionCache._selectionHighlightCache = _selectionHighlight;
			_selectionHighlight.enabled = true;
		}
		else
		{
			_refinerDisplay.gameObject.SetActive (false);
			_combinerDisplay.gameObject.SetActive (false);
			_combinerDisplayAsh.gameObject.SetActive (true);
			if (_selectionCache._selectionHighlightCache != null)
				_selectionCache._selectionHighlightCache.enabled = false;
			_selectionCache._selectionHighlightCache = _selectionHighlight;
			_selectionHighlight.enabled = true;
		}
	}
}
