using UnityEngine;

/// <summary>
/// Empty component, used only as a marker of an object that ghosts ignoring non-static objects
/// may overlap.
/// </summary>
public class NonStaticTag : MonoBehaviour {
}
