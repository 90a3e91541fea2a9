/*
 * Toggle-style resource button. Each mouse press flips its highlight, has the loader reapply
 * accepted resources and plays the select sound. Without a highlight, a press does nothing.
 */
using UnityEngine;

public class UIButtonAcceptedResourcesSelector : UIButtonGeneral {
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
	
	public void OnMouseDown()
	{
		if (_selectionHighlight != null)
		{
            _selectionHighlight.enabled = !_selectionHighlight.enabled;
			ClickBehavior(_selectionHighlight.enabled);
			
			SelectNoise();
		}
	}
	
	/// <summary>
	/// The new state is ignored; the loader reads the selections itself.
	/// </summary>
	public override void ClickBehavior(bool newValue)
	{
		_acceptedResourcesLoader.SetAcceptedResourcesOfGO();
	}
}
