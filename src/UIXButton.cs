/*
 * Close button that clears the selection behind a resource menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIXButton : UIButtonGeneral
{
    public GameObject _myCloseMenu;
    public override void OnMouseClickBehavior()
    {
        UnselectNoise();
        UIAcceptedResourcesLoader myMenu = _myCloseMenu.GetComponent<UIAcceptedResourcesLoader>();
        // For factory menus, the factory selection is always turned off. The non-factory selection
        // is turned off too, but only if its factory holder is the same object the menu has
        // cached. Every other menu type turns off just the non-factory selection.
        if (myMenu._myLoadType == "Factory")
        {
            DragSelecter mySelector = Camera.main.transform.GetComponent<DragSelecter>();
            // Instance IDs are compared, so the check is about object identity and not equal
            // values.
            if (mySelector._currentlySelectedNonFactoryObject != null && mySelector._currentlySelectedNonFactoryObject._factoryHolder.transform.GetInstanceID() == myMenu._cachedGO.transform.GetInstanceID())
            {
                mySelector._currentlySelectedNonFactoryObject.TurnOffSelection();
            }
            mySelector._currentlySelectedFactoryObject.TurnOffSelection();
        }
        else
        {
            Camera.main.transform.GetComponent<DragSelecter>()._currentlySelectedNonFactoryObject.TurnOffSelection();
        }

    }
}
