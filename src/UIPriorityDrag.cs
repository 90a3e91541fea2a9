/*
 * Shared slider knob state: the chosen priority, starting at 3, and whether a drag is in progress,
 * set on mouse down and cleared on mouse up.
 */
using UnityEngine;

public class UIPriorityDrag : MonoBehaviour
{
    public bool _currentlyDragging;
    public int _currentPriority = 3;

    public void OnMouseDownBehavior()
    {
        _currentlyDragging = true;
        
    }

    public void OnMouseUpBehavior()
    {
        _currentlyDragging = false;
        


    }
}
