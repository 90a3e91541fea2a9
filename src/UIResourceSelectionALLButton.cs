/*
 * Sets or clears the selection highlight on every accepted-resource selector at once, then asks
 * the loader to apply the result.
 */
using UnityEngine;

public class UIResourceSelectionALLButton : UIButtonGeneral
{
	public Transform _selectorCollection;
	public UIAcceptedResourcesLoader _acceptedResourcesLoader;
	public bool _turnOn=true;
	
	public override void OnMouseClickBehavior()
	{
		foreach (Transform selectionContainer in _selectorCollection)
		{
			foreach (Transform selectionButton in selectionContainer)
			{
				// Expects a two-level hierarchy of containers, then buttons, with the
				// UIButtonAcceptedResourcesSelector on each button's first child.
				selectionButton.GetChild(0).GetComponent<UIButtonAcceptedResourcesSelector>()._selectionHighlight.enabled = _turnOn;
			}
		}
		
		SelectNoise();
		
		// Called once, after the loop, so the loader runs only after every highlight has its new
		// value.
		_acceptedResourcesLoader.SetAcceptedResourcesOfGO();
	}
}
