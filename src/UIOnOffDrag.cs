/*
 * Holds a toggle switch's on/off value and whether its knob is being dragged; UIOnOffButton reads
 * and writes both.
 */
using UnityEngine;

public class UIOnOffDrag : MonoBehaviour
{
    public bool _currentlyDragging;
    public bool _onValue;

    public void OnMouseDownBehavior()
    {
        _currentlyDragging = true;
    }

    public void OnMouseUpBehavior()
    {
        _currentlyDragging = false;
    }
}
