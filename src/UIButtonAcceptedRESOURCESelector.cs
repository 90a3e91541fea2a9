/*
 * Single-choice resource button. A click asks the loader whether the item type may change; if it
 * may, the button lights its highlight, turns off the loader's previously cached highlight, caches
 * its own and has the loader apply the accepted resources.
 */
using UnityEngine;

public class UIButtonAcceptedRESOURCESelector : UIButtonGeneral {
	public string _myItemType;
	public UIAcceptedResourcesLoader _acceptedResourcesLoader;

	void OnMouseEnter()
	{
		OnMouseEnterBehavior();
	}
	
	void OnMouseExit()
	{
		OnMouseExitBehavior();
	}
	
	public override void OnMouseClickBehavior()
	{
		if(_acceptedResourcesLoader.AcceptedRESOURCEButtonCanChangeItemType(_myItemType))
		{
			// A button without a selection highlight does nothing, even when the change is
			// allowed.
			if (_selectionHighlight != null)
			{
				SelectNoise();
                _selectionHighlight.enabled = true;
				// Comparing instance IDs keeps the highlight lit when the current choice is
				// clicked again, instead of turning it off.
				if (_acceptedResourcesLoader._cachedImage != null && _acceptedResourcesLoader._cachedImage.transform.GetInstanceID() != _selectionHighlight.transform.GetInstanceID())
				{
                    _acceptedResourcesLoader._cachedImage.enabled = false;
				}
				
				_acceptedResourcesLoader._cachedImage = _selectionHighlight;
				_acceptedResourcesLoader.SetAcceptedResourcesOfGO();
			}
		}
		else
		{
			CantDoNoise();
		}
	}
	
	public override void ClickBehavior(bool newValue)
	{
		_acceptedResourcesLoader.SetAcceptedResourcesOfGO();
	}
}
