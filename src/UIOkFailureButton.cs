/*
 * A button whose click only plays the menu-closing sound.
 */
using UnityEngine;

public class UIOkFailureButton : UIButtonGeneral
{
    public GameObject _closeMenu;

    public override void OnMouseClickBehavior()
    {
        CloseMenuNoise();
    }
}
