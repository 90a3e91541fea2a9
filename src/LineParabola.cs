/*
 * Draws a sagging wire between two objects as a quadratic Bezier curve in a LineRenderer. Start
 * builds the curve once and, when a building is set, passes the points to it for a fade mesh.
 * ReAdjustPointsGhost rebuilds the curve without a mesh. OnDestroy unregisters from the building
 * and destroys that mesh, while OnDisable hides the ghost nubs.
 */
using UnityEngine;

public class LineParabola : MonoBehaviour
{
	public GameObject _pointA;
	public PowerWire _powerWireA;
	public GameObject _pointB;
	public PowerWire _powerWireB;

	private LineRenderer _myLR;
	public FactoryBuilding _myBuilding;

	public bool _reduceSlack;
	public bool _randomizeSlack = true;

	private float _pointInterval = 0.05f;

	private GameObject _myFadeLine;

	public GameObject _ghostNubA;
	public GameObject _ghostNubB;

	// Use this for initialization
	void Start ()
	{
		_myLR = transform.GetComponent<LineRenderer>();

		float _xForSlack = (_pointA.transform.position.x + _pointB.transform.position.x) / 2;
		float _zForSlack = (_pointA.transform.position.z + _pointB.transform.position.z) / 2;
		float _yForSlack = 0;
		if (_randomizeSlack)
		{
			// The control point lies under the midpoint, 0.5 to 1.4 units below the lower end, or
			// 0.7 when not randomized. With both ends at equal height, the curve's midpoint dips
			// half that depth.
			_yForSlack = Mathf.Min (_pointA.transform.position.y, _pointB.transform.position.y) - Random.Range (0.5f, 1.4f);
		}else{
			_yForSlack = Mathf.Min (_pointA.transform.position.y, _pointB.transform.position.y) - 0.7f;
		}
		Vector3 _slackPos;
		if (_reduceSlack)
		{
			// This scales the absolute y, not the sag depth, so y = -1 becomes -1.2 while y = 5
			// becomes 6.
			_slackPos = new Vector3 (_xForSlack, _yForSlack * 1.2f, _zForSlack);
		}else{
			_slackPos = new Vector3 (_xForSlack, _yForSlack, _zForSlack);
		}
		// The point count is the reciprocal of the interval, truncated to an int.
		int _length = (int)(1 / _pointInterval);

		Vector3[] _points = new Vector3[_length];
		_points [0] = _pointA.transform.position;
		// Interior points sample the curve at t = interval * i. The first and last points are set
		// to the exact endpoint positions.
		for (int i = 1; i < _length - 1 ; i++){
			_points [i] = PositionFromBezierTime (_pointInterval * i, _pointA.transform.position, _slackPos, _pointB.transform.position);
		}
		_points [_length - 1] = _pointB.transform.position;

		_myLR.positionCount = _length;

		_myLR.SetPositions (_points);

		if (_myBuilding != null)
		{
			// The returned fade mesh is kept so that OnDestroy can destroy it.
			_myFadeLine = _myBuilding.CreateNewFadeMesh (_points, this);
		}
	}

	public void ReAdjustPointsGhost()
	{
		// The LineRenderer is fetched again here, so this works before Start has run. With
		// randomizing on, each call picks a new sag depth.
		_myLR = transform.GetComponent<LineRenderer>();

		float _xForSlack = (_pointA.transform.position.x + _pointB.transform.position.x) / 2;
		float _zForSlack = (_pointA.transform.position.z + _pointB.transform.position.z) / 2;
		float _yForSlack = 0;
		if (_randomizeSlack)
		{
			_yForSlack = Mathf.Min (_pointA.transform.position.y, _pointB.transform.position.y) - Random.Range (0.5f, 1.4f);
		}else{
			_yForSlack = Mathf.Min (_pointA.transform.position.y, _pointB.transform.position.y) - 0.7f;
		}
		Vector3 _slackPos;
		if (_reduceSlack)
		{
			// The ghost preview scales y by 1.2 like the real wire, so 2.3 becomes about
			// 2.76.
			_slackPos = new Vector3 (_xForSlack, _yForSlack * 1.2f, _zForSlack);
		}else{
			_slackPos = new Vector3 (_xForSlack, _yForSlack, _zForSlack);
		}
		int _length = (int)(1 / _pointInterval);

		Vector3[] _points = new Vector3[_length];
		_points [0] = _pointA.transform.position;
		for (int i = 1; i < _length - 1 ; i++){
			_points [i] = PositionFromBezierTime (_pointInterval * i, _pointA.transform.position, _slackPos, _pointB.transform.position);
		}
		_points [_length - 1] = _pointB.transform.position;

		_myLR.positionCount = _length;

		_myLR.SetPositions (_points);
	}

	Vector3 PositionFromBezierTime(float time, Vector3 p0, Vector3 p1, Vector3 p2)
	{
		float _rt = 1f - time;
		// This blends p0–p1 and p1–p2 by time, then blends those two results. Time 0 gives p0, 1
		// gives p2, and 0.5 gives 0.25·p0 + 0.5·p1 + 0.25·p2.
		return _rt * (_rt * p0 + time * p1) + time * (_rt * p1 + time * p2);
	}

	void OnDestroy()
	{
		if (_myBuilding != null)
		{
			// Removes the building's entry keyed by this transform's instance ID.
			_myBuilding._lineMeshDict.Remove (transform.GetInstanceID ());
		}

		if (_myFadeLine != null)
		{
			Destroy (_myFadeLine.transform.gameObject);
		}
	}

	void OnDisable()
	{
		// Each nub is hidden on its own, and null nubs are skipped.
		if (_ghostNubA != null)
		{
			_ghostNubA.gameObject.SetActive (false);
		}

		if (_ghostNubB != null)
		{
			_ghostNubB.gameObject.SetActive (false);
		}
	}
}
