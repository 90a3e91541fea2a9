/*
 * Toggles the game's pause through the SaveGameManager's loader, lighting the highlight while
 * paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPauseButton : UIButtonGeneral
{
    /// <summary>
    /// Starts false and changes only on this button's clicks, so it tracks this button's own pause
    /// requests.
    /// </summary>
    private bool _pausedStatus;

    public override void OnMouseClickBehavior()
    {
        SelectNoise();

        if(_pausedStatus == false)
        {
            Camera.main.transform.GetComponent<SaveGameManager>()._loader.PlayerPause();
            _pausedStatus = true;
            _selectionHighlight.enabled = true;

        }else
        {
            Camera.main.transform.GetComponent<SaveGameManager>()._loader.PlayerUnpause();
            _pausedStatus = false;
            _selectionHighlight.enabled = false;
        }
    }
}
