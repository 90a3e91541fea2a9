/*
 * Links Min, Max and Never buttons: a click toggles this button's highlight, lighting it clears
 * the conflicting highlights, then the resource loader reapplies its settings and a sound plays.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMinMaxNeverButton : UIButtonGeneral
{
    public UIAcceptedResourcesLoader _myResourceLoader;
    public UIMinMaxNeverButton _neverReference;
    public UIMinMaxNeverButton _minReference;
    public UIMinMaxNeverButton _maxReference;
   

    public override void OnMouseClickBehavior()
    {
        if(_selectionHighlight.enabled == true)
        {
            _selectionHighlight.enabled = false;

        }else

        {
            // A button with _neverReference set (Min or Max) clears only Never, so Min and Max can
            // both stay lit; the Never button clears both.
            if (_neverReference != null)
            {
                _neverReference._selectionHighlight.enabled = false;
            }else
            {
                _minReference._selectionHighlight.enabled = false;
                _maxReference._selectionHighlight.enabled = false;
            }
            _selectionHighlight.enabled = true;
        }
        

        _myResourceLoader.SetAcceptedResourcesOfGO();

        SelectNoise();
    }
}
