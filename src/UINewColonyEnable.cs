/*
 * Toggles the new-colony panel and its highlight, and on opening clears the load-colony selection
 * so only one of the two shows.
 */
using UnityEngine;

public class UINewColonyEnable : UIButtonGeneral
{
    public GameObject _enableUIElement;
    public UILevelLoadColony _loadColonyEnableButton;

    public override void OnMouseClickBehavior()
    {
        SelectNoise();

        if (_selectionHighlight.enabled)
        {
            TurnOffSelection();

        }else
        {
            
            _enableUIElement.gameObject.SetActive(true);
            _selectionHighlight.enabled = true;

            _loadColonyEnableButton.TurnOffSelection();
        }
    }

    /// <summary>
    /// Hides the panel and its highlight together, keeping them in step.
    /// </summary>
    public void TurnOffSelection()
    {
        _enableUIElement.gameObject.SetActive(false);
        _selectionHighlight.enabled = false;
    }
}
