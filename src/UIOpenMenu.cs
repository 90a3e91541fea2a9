/*
 * A toolbar button that opens or closes a menu panel, coordinating through the UIOpenMenuCache on
 * the UI root and the DragSelecter on the main camera. Opening hides whatever the cache last
 * recorded, records this panel and highlight as the open ones and registers the button with
 * DragSelecter; closing also clears the build ghost and selected object. Both paths end with build
 * and delete mode off.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIOpenMenu : UIButtonGeneral
{
    public GameObject _uiOpenObject;
    public bool _alwaysForcesUnselectOfAttemptBuild;

    public List<UISelectObjectButton> _mySelectObjectButtons = new List<UISelectObjectButton>();

    public override void OnMouseClickBehavior()
    {


        // Runs on every click, before the null check below, so the tether is dropped even for a
        // button without a highlight.
        Camera.main.transform.GetComponent<DragSelecter>().SetPowerPoleTether(false);

        //Turn off current open dialogue
        if (_selectionHighlight != null)
        {
            SelectNoise();

            UIOpenMenuCache cacheHolder = transform.root.GetComponent<UIOpenMenuCache>();

            // A lit highlight means this menu is the open one, so the click closes it.
            if (_selectionHighlight.enabled == true)
            {
                _selectionHighlight.enabled = false;
                Camera.main.transform.GetComponent<DragSelecter>().DisableLastUsedGhost();
                Camera.main.transform.GetComponent<DragSelecter>()._currentlySelectedObject = string.Empty;

                cacheHolder.TurnOffObjectsAndImages();
                
                
            }
            else
            {
                //This will be used to disable the selection of last object when enchasting
                DragSelecter drag = Camera.main.transform.GetComponent<DragSelecter>();
                // Any selected non-factory object is deselected before the new menu opens.
                if (drag._currentlySelectedNonFactoryObject != null)
                {
                    drag._currentlySelectedNonFactoryObject.TurnOffSelection();
                }
                //End unselect non factory object



                cacheHolder.TurnOffObjectsAndImages();

                //We want to do this to all types of UI elements as needed and set the new ones accordingly
                cacheHolder._uiOpenMenuCache = _uiOpenObject;
                // This panel was recorded in the cache just above, so the next button opened will
                // hide it.
                _uiOpenObject.gameObject.SetActive(true);

                cacheHolder._uiOpenMenuSelectionCache = _selectionHighlight;
                _selectionHighlight.enabled = true;

                // Set on each open and left in place when the menu closes.
                Camera.main.transform.GetComponent<DragSelecter>()._cachedOpenMenu = this;

                // Such menus also drop the current build selection on opening, as closing always
                // does.
                if (_alwaysForcesUnselectOfAttemptBuild)
                {
                    Camera.main.transform.GetComponent<DragSelecter>().DisableLastUsedGhost();
                    Camera.main.transform.GetComponent<DragSelecter>()._currentlySelectedObject = string.Empty;
                }
            }

            // Both opening and closing leave build and delete mode off and reset the player build
            // level to -0.5f.
            transform.root.GetComponent<CurosorSetter>()._attemptingBuild = false;
            transform.root.GetComponent<CurosorSetter>()._attemptingDelete = false;

            Camera.main.transform.GetComponent<DragSelecter>()._playerSetBuildLevel = -0.5f;

            
        }
    }

    /// <summary>
    /// Hides the object and unlock panels and the object highlight but leaves the menu panel open;
    /// each cache entry may be null.
    /// </summary>
    public void TurnOffSelectedObject()
    {

        UIOpenMenuCache cacheHolder = transform.root.GetComponent<UIOpenMenuCache>();

        if (cacheHolder._uiOpenObjectCache != null)
        {
            cacheHolder._uiOpenObjectCache.gameObject.SetActive(false);
        }

        if (cacheHolder._uiOpenUnlockCache != null)
        {
            cacheHolder._uiOpenUnlockCache.gameObject.SetActive(false);
        }

        if (cacheHolder._uiObjectSelectionCache != null)
        {
            cacheHolder._uiObjectSelectionCache.enabled = false;
        }

        transform.root.GetComponent<CurosorSetter>()._attemptingBuild = false;
       


    }

    /// <summary>
    /// Acts only while this menu is open; the click handler then takes its closing branch, so this
    /// closes the menu with a click sound.
    /// </summary>
    public void ReclickFromDragSelect()
    {
        if (_selectionHighlight != null && _selectionHighlight.enabled == true)
        {
            OnMouseClickBehavior();
        }
    }
}
