/*
 * Quits the application on click; Application.Quit is ignored in the Unity editor.
 */
using UnityEngine;

public class UIQuitButton : UIButtonGeneral
{
    public override void OnMouseClickBehavior()
    {
        Application.Quit();
    }
}
