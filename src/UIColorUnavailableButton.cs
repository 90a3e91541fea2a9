/*
 * Adds nothing to UIButtonGeneral and only gives the base button its own type.
 */
using UnityEngine;

public class UIColorUnavailableButton : UIButtonGeneral{

}
