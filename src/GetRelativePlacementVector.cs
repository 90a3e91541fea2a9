using UnityEngine;

/// <summary>
/// Lets a ghost of the matching placement type snap onto this object, at a point given in this
/// object's local space.
/// </summary>
public class GetRelativePlacementVector : MonoBehaviour {
	public string _relativePlacementType = string.Empty;
	public Vector3 _relativePlacementVector;
}
