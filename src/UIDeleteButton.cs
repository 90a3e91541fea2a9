/*
 * Toggles delete mode from a button. Selecting it clears the other selection and open menus
 * through the root UIOpenMenuCache, records this highlight as the selected UI element, and
 * switches the root CurosorSetter from build to delete. Clicking again turns delete mode off.
 * Either click clears the drag selector's current object name.
 */
using UnityEngine;

public class UIDeleteButton : UIButtonGeneral
{
	public override void OnMouseClickBehavior()
	{
		// The highlight's enabled state is what marks delete mode as on, so without a highlight
		// image the button does nothing.
		if (this._selectionHighlight != null)
		{
			UIOpenMenuCache component = base.transform.root.GetComponent<UIOpenMenuCache>();
			if (!this._selectionHighlight.enabled)
			{
				base.SelectNoise();
				DragSelecter component2 = Camera.main.transform.GetComponent<DragSelecter>();
				if (component2._currentlySelectedNonFactoryObject != null)
				{
					component2._currentlySelectedNonFactoryObject.TurnOffSelection();
				}
				component.TurnOffObjectsAndImages();
				// Caching the highlight lets TurnOffSelectedObject disable it later.
				component._uiObjectSelectionCache = this._selectionHighlight;
				this._selectionHighlight.enabled = true;
				CurosorSetter component3 = base.transform.root.GetComponent<CurosorSetter>();
				component3._attemptingBuild = false;
				component3._attemptingDelete = true;
				Camera.main.transform.GetComponent<DragSelecter>()._currentlySelectedObject = string.Empty;
			}
			else
			{
				this.UnselectNoise();
				Camera.main.transform.GetComponent<DragSelecter>()._currentlySelectedObject = string.Empty;
				CurosorSetter component4 = base.transform.root.GetComponent<CurosorSetter>();
				component4._attemptingDelete = false;
				this._selectionHighlight.enabled = false;
				component.TurnOffObjectsAndImages();
			}
		}
	}

	/// <summary>
	/// Hides the menu and unlock panel that the root cache records as open, disables the cached
	/// selection highlight and leaves build mode. The delete flag is left unchanged.
	/// </summary>
	public void TurnOffSelectedObject()
	{
		UIOpenMenuCache component = base.transform.root.GetComponent<UIOpenMenuCache>();
		if (component._uiOpenObjectCache != null)
		{
			component._uiOpenObjectCache.gameObject.SetActive(false);
		}
		if (component._uiOpenUnlockCache != null)
		{
			component._uiOpenUnlockCache.gameObject.SetActive(false);
		}
		if (component._uiObjectSelectionCache != null)
		{
			component._uiObjectSelectionCache.enabled = false;
		}
		base.transform.root.GetComponent<CurosorSetter>()._attemptingBuild = false;
	}

	/// <summary>
	/// Acts only while delete mode is on; the click then takes the handler's else branch and turns
	/// delete mode off.
	/// </summary>
	public void ReclickFromDragSelect()
	{
		if (this._selectionHighlight != null && this._selectionHighlight.enabled)
		{
			this.OnMouseClickBehavior();
		}
	}
}
