/*
 * Unity component with no logic that stores a transform, a holder and a build level.
 */
using UnityEngine;

public class TransformReference : MonoBehaviour 
{
	public Transform _referencedTransform;
	/// <summary>
	/// Starts at 0 unless a serialized value set in the Inspector overrides it.
	/// </summary>
	public int _myBuildLevel = 0;
	public TrackForwardBackwardTransformHolder _referencedTransformHolder;
}
