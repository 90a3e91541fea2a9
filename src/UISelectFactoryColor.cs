/*
 * A click stores _colorSelectNumber as DragSelecter's chosen factory color and moves the shared
 * marker onto this button.
 */
using UnityEngine;

public class UISelectFactoryColor : UIButtonGeneral
{
    public UnityEngine.GameObject _colorSelectObject;
    public int _colorSelectNumber;

    public override void OnMouseClickBehavior()
    {
        SelectNoise();
        UnityEngine.Camera.main.transform.GetComponent<DragSelecter>()._factoryColorSelected = _colorSelectNumber;

        // Reparenting then zeroing the local position centers the marker on this button.
        _colorSelectObject.transform.SetParent(this.transform);
        _colorSelectObject.transform.localPosition = Vector3.zero;
    }

}
