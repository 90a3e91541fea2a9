/*
 * A component that stores one integer slot index. PlayerPerspective reads it and passes it to the
 * skill bar's ActivateSkillVar.
 */
using UnityEngine;

public class SelectionImageSlot : MonoBehaviour
{
    public int _slot;
}
