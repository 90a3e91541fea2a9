using UnityEngine;

/// <summary>
/// Empty component, used only as a marker of a zone where nothing may be built.
/// </summary>
public class NoBuildZoneTag : MonoBehaviour {
}
