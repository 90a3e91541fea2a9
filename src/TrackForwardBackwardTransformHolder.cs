/*
 * Stores forward and backward anchor transforms, whether each spot is taken, a build level,
 * spacing and a linked water pipe.
 */
using UnityEngine;

public class TrackForwardBackwardTransformHolder : MonoBehaviour {

	public Transform _forwardTransform;
	public Transform _backwardTransform;

	public bool _forwardSpotTaken;
	public bool _backSpotTaken;

	public int _myBuildLevel;

	public float _transformDistances = 0.5f;

	public WaterPipe _waterPipeReference;
}
