/*
 * One stop on a priority slider: clicking it, or dragging the shared knob over it, moves the knob
 * here, sets the knob's priority and has the resource loader reapply with the priority flag set.
 */
using UnityEngine;

using UnityEngine.UI;

public class UIPriorityButton : UIButtonGeneral
{

    public UIPriorityDrag _myDragger;
    public UIAcceptedResourcesLoader _myResourceLoader;
    public int _priority;
    public Vector3 _mySetPos = new Vector3();

    /// <summary>
    /// Acts only during a drag, so hovering alone changes nothing, and drag changes play no sound.
    /// </summary>
    public void OnMouseEnterBehave()
    {
        if(_myDragger._currentlyDragging == true)
        {
            _myDragger.transform.localPosition = _mySetPos;
            _myDragger._currentPriority = _priority;

            _myResourceLoader._clickedPriorityButton = true;

            _myResourceLoader.SetAcceptedResourcesOfGO();


        }
    }

    public void OnMouseDownBehave()
    {
        // Ignored mid-drag, leaving the hover path to handle it.
        if (_myDragger._currentlyDragging == false)
        {
            SelectNoise();

            _myDragger.transform.localPosition = _mySetPos;
            _myDragger._currentPriority = _priority;

            _myResourceLoader._clickedPriorityButton = true;

            _myResourceLoader.SetAcceptedResourcesOfGO();
        }
    }
}
