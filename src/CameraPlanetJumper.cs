/*
 * Moves the camera between planets, either instantly by reparenting it under a viewport or along a
 * curved flight to a target viewport. A flight starts through SetPlanetForJump or by setting
 * _requestJumpOut; both run CalculatePointsRedo, which captures the start pose, builds a quadratic
 * Bezier whose control point is pushed out behind a halfway orientation, and resets progress.
 * Update then calls TravelRedo every frame. TravelRedo eases the per-frame step up and back down,
 * moves and turns the camera, and writes _newPlanetTitle to _titleUI once progress reaches 1. The
 * other routines fly staged or two-leg paths over the same shared point and timing fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CameraPlanetJumper : MonoBehaviour {

	public Text _titleUI;
	public string _newPlanetTitle;

	public Transform _currentPlanetTransform;

	public Transform _sunTransform;
	public Transform _jumpOutTransform;
	public Transform _jumpInTransform;
	public Transform _finalTransform;

	public GameObject _initialPlanet;
	public GameObject _endPlanet;

	/// <summary>
	/// Upper bound on how far CalculatePointsRedo pushes the Bezier control point back from
	/// _sunRotator.
	/// </summary>
	public float _maxCamMoveOutDistance = 10.0f;

	private Vector3 _initialPoint = new Vector3();
	private Vector3 _midPoint = new Vector3();
	private Vector3 _endPoint = new Vector3();

	/// <summary>
	/// Stage 3 is idle, because AllPointTravel acts only on stages 0, 1 and 2; CalculateAllPoints
	/// sets it to 0.
	/// </summary>
	private int _traverseStage = 3;

	/// <summary>
	/// CalculateAllPoints fills this with five points: start, first control point, jump-out
	/// position, second control point and final position.
	/// </summary>
	private List<Vector3> _allPoints = new List<Vector3>();

	public Transform _sunRotator;

	public bool _requestJumpOut = false;

	private bool _jumpingOut = false;
	private bool _jumpingIn = false;

	private Quaternion _jumpOutRotation;
	private Quaternion _jumpInRotation;
	private bool _gotNewRotation = false;

	private Quaternion _initialRotation;

	private bool _rotationStage1 = false;

	private float _rtsCamDistanceFinal = 0.0f;

	private bool _startedTravel = false;

	/// <summary>
	/// Starts above 1, so TravelRedo moves nothing and only sets the title until a Calculate method
	/// resets progress to 0.
	/// </summary>
	private float _travelTime = 2.0f;
	private float _travelTimeIncrease;
	private float _timeAccelMult = 0.3f;

	private Vector3 _newStartPoint;
	private Quaternion _lastRelevantRotation;
	private bool _startTrueJumpOut = false;

	private void Start() 
	{
		// TravelRedo adds its step once per frame, so flight duration follows the frame rate fixed
		// here.
		Application.targetFrameRate = 60;
	}

	/// <summary>
	/// Lets TravelRedo write the title on its first frame, even before any flight has finished.
	/// </summary>
	private bool _initialPlanetTitleSet = false;

	/// <summary>
	/// Reparents the camera under newViewPort and zeroes its local pose, so it sits exactly at the
	/// viewport. Nothing changes when newPlanet is already current. If a flight is still running,
	/// the next TravelRedo overwrites this pose.
	/// </summary>
	public void SetPlanetInstant(Transform newPlanet, Transform newViewPort)
	{
		if (_currentPlanetTransform != null)
		{
			if (newPlanet.transform.GetInstanceID() != _currentPlanetTransform.GetInstanceID())
			{
				_currentPlanetTransform = newPlanet;
				transform.SetParent(newViewPort);
				this.transform.localPosition = Vector3.zero;
				this.transform.localRotation = Quaternion.identity;
			}
		}
		else
		{
			_currentPlanetTransform = newPlanet;
			transform.SetParent(newViewPort);
			this.transform.localPosition = Vector3.zero;
			this.transform.localRotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// Sets up a flight that uses _jumpOutTransform as the control point and a starting step of
	/// deltaTime/16, and turns _jumpOutTransform halfway between _jumpInTransform and
	/// _finalTransform. Because progress becomes 0, the next TravelRedo moves along these points.
	/// </summary>
	public void CalculatePointsRedoAgain()
	{
		_initialRotation = transform.rotation;
		_initialPoint = transform.position;

		_midPoint = _jumpOutTransform.position;
		_endPoint = _finalTransform.position;

		_travelTime = 0.0f;
		_travelTimeIncrease = Time.deltaTime / 16.0f;
		_jumpOutTransform.rotation = Quaternion.Lerp(_jumpInTransform.rotation, _finalTransform.rotation, 0.5f);

		float testLeanAngle = _jumpOutTransform.rotation.eulerAngles.x;

		if (testLeanAngle > 15)
		{
		}
	}

	/// <summary>
	/// Starts a flight only when newPlanet differs from the current planet. Unlike
	/// SetPlanetInstant, it reads _currentPlanetTransform with no null check, so a planet must
	/// already be set. The camera keeps its parent and flies in world space toward newViewPort.
	/// </summary>
	public void SetPlanetForJump(Transform newPlanet, Transform newViewPort)
	{
		if (_currentPlanetTransform.GetInstanceID() != newPlanet.transform.GetInstanceID())
		{
			_finalTransform = newViewPort;
			_currentPlanetTransform = newPlanet;
			CalculatePointsRedo();
		}
	}

	/// <summary>
	/// Captures the current pose as the flight start and sets both progress and step to 0, so
	/// TravelRedo raises the step from its floor.
	/// </summary>
	public void CalculatePointsRedo()
	{
		_initialRotation = transform.rotation;
		_initialPoint = transform.position;
		_endPoint = _finalTransform.position;

		_travelTime = 0.0f;
		_travelTimeIncrease = 0.0f;

		// This orientation, halfway between Camera.main and the target viewport, decides which way
		// the control point is pushed. It reads Camera.main, not this transform.
		Quaternion rotationDiff = Quaternion.Lerp( Camera.main.transform.rotation, _finalTransform.rotation, 0.5f);
		_sunRotator.rotation = rotationDiff;

		// Pushes the first child back along the rotator's local z by six times the start-to-end
		// distance. At the default limit, 1 unit apart gives 6 and 3 units apart gives 18, clamped
		// to 10.
		_sunRotator.GetChild(0).localPosition = new Vector3(0, 0, -Mathf.Clamp(Vector3.Distance(_initialPoint, _endPoint) * 6.0f, 0, _maxCamMoveOutDistance));

		// The child's world position becomes the Bezier control point, so the path bows out behind
		// the view before arriving.
		_midPoint = _sunRotator.GetChild(0).position;
		_startedTravel = true;
	}

	/// <summary>
	/// Progress runs from 0 to 1. While progress is below 0.5 and the step is under eight frame
	/// times, the step gains 1/9000 each frame. Past 0.5 it loses 1/9000 each frame.
	/// </summary>
	private void TravelRedo()
	{
		if (_travelTime < 1.0f)
		{
			if (_travelTime < 0.5f && _travelTimeIncrease < Time.deltaTime * 8.0f)
			{
				_travelTimeIncrease = ApplyTimeAccel(_travelTimeIncrease, 1.0f/9000.0f);
				Debug.Log(_travelTimeIncrease);
			}

			if (_travelTime > 0.5f && _travelTimeIncrease > Time.deltaTime/1000.0f)
			{
				_travelTimeIncrease = ApplyTimeAccel(_travelTimeIncrease, -1.0f/9000.0f);
			}

			// This floor keeps progress moving when the step is 0, as right after
			// CalculatePointsRedo; at 60 fps it is about 0.0000167 per frame.
			if (_travelTimeIncrease < Time.deltaTime/1000.0f)
			{
				_travelTimeIncrease = Time.deltaTime/1000.0f;
			}

			_travelTime += _travelTimeIncrease;
				transform.position = TravelTimeToPosition(_initialPoint, _midPoint, _endPoint, _travelTime);

				// Quaternion.Lerp clamps its factor, so the rotation ends on the target rotation
				// even when the last step carries progress past 1.
				transform.rotation = Quaternion.Lerp(_initialRotation, _finalTransform.rotation, _travelTime);
		}
		else
		{
			// Reached once progress is at least 1, and repeated every frame after that while idle.
			_titleUI.text = _newPlanetTitle;
		}

		if (!_initialPlanetTitleSet)
		{
			_initialPlanetTitleSet = true;
			_titleUI.text = _newPlanetTitle;
		}
	}

	/// <summary>
	/// Builds the five-point path that AllPointTravel reads as consecutive triples. Each control
	/// point is the straight midpoint plus three times the horizontal offset. For example, a start
	/// at (0,0,0) and an end at (2,4,0) give midpoint (1,2,0) and control point (7,2,0).
	/// </summary>
	public void CalculateAllPoints()
	{
		_allPoints.Clear();

		_initialPoint = transform.position;
		_endPoint = _jumpOutTransform.position;

		Vector3 coastVector = new Vector3(_endPoint.x - _initialPoint.x, 0.0f, _endPoint.z - _initialPoint.z);
		Vector3 halfWay = ((_endPoint - _initialPoint) / 2.0f) + _initialPoint;
		_midPoint = halfWay + coastVector * 3.0f;

		_allPoints.Add(_initialPoint);
		_allPoints.Add(_midPoint);
		_allPoints.Add(_endPoint);

		// The second curve also starts at the camera's current position, but only its control
		// point and end are stored, as entries 3 and 4.
		_initialPoint = transform.position;
		_endPoint = _finalTransform.position;

		coastVector = new Vector3(_endPoint.x - _initialPoint.x, 0.0f, _endPoint.z - _initialPoint.z);
		halfWay = ((_endPoint - _initialPoint) / 2.0f) + _initialPoint;
		_midPoint = halfWay + coastVector * 3.0f;

		_travelTime = 0.0f;
		_travelTimeIncrease = Time.deltaTime/ 3.0f;

		_allPoints.Add(_midPoint);
		_allPoints.Add(_endPoint);

		_traverseStage = 0;
	}

	/// <summary>
	/// Stage 0 follows entries 0 to 2 up to progress 0.5. Stage 1 follows entries 1 to 3 from 0 to
	/// 1. Stage 2 follows entries 2 to 4 from 0.5 to 1, and stage 3 stops. The step grows by
	/// deltaTime/200 per frame up to one frame time, then shrinks toward deltaTime/3 in the second
	/// half.
	/// </summary>
	private void AllPointTravel()
	{
		if (_traverseStage == 0)
		{
			if (_travelTime < 0.5f && _travelTimeIncrease < Time.deltaTime)
			{
				_travelTimeIncrease = ApplyTimeAccel(_travelTimeIncrease, Time.deltaTime / 200.0f);
			}

			_travelTime += _travelTimeIncrease;

			if (_travelTime < 0.5f)
			{
				transform.position = TravelTimeToPosition(_allPoints[0], _allPoints[1], _allPoints[2], _travelTime);
				// LookAt runs twice only to read two orientations; the Lerp below replaces the
				// result, so neither orientation appears on screen.
				transform.LookAt(_initialPlanet.transform.position);
				Quaternion jumpOutLook = transform.rotation;
				transform.LookAt(_sunTransform.transform.position);
				Quaternion sunLook = transform.rotation;

				transform.rotation = Quaternion.Lerp(jumpOutLook, sunLook, _travelTime);
			}
			else
			{
				_traverseStage = 1;

				_travelTime = 0.0f;
				_newStartPoint = transform.position;
			}
		}
		else if (_traverseStage == 1)
		{
			if (_travelTime < 0.5f && _travelTimeIncrease < Time.deltaTime)
			{
				_travelTimeIncrease = ApplyTimeAccel(_travelTimeIncrease, Time.deltaTime / 200.0f);
			}
			else if (_travelTime > 0.5f && _travelTimeIncrease > Time.deltaTime / 3.0f)
			{
				_travelTimeIncrease = ApplyTimeAccel(_travelTimeIncrease, -Time.deltaTime / 200.0f);
			}



			_travelTime += _travelTimeIncrease;
	
			transform.position = TravelTimeToPosition(_allPoints[1], _allPoints[2], _allPoints[3], _travelTime);

			if (_travelTime < 0.5f)	
			{
				transform.LookAt(_initialPlanet.transform.position);
				Quaternion jumpOutLook = transform.rotation;
				transform.LookAt(_sunTransform.transform.position);
				Quaternion sunLook = transform.rotation;

				transform.rotation = Quaternion.Lerp(jumpOutLook, sunLook, _travelTime);

				// Saved so the later turns can Slerp from the last blended orientation toward the
				// target.
				_lastRelevantRotation = transform.rotation;
			}
			else if (_travelTime > 0.5f && _travelTime < 1.0f)
			{
				// Subtracting 0.5 makes this turn start from the saved rotation.
				transform.rotation = TravelTimeToRotation(_lastRelevantRotation, _finalTransform.rotation,  _travelTime-0.5f);
			}	
			else if (_travelTime > 1.0f)
			{
				_traverseStage = 2;
				// Stage 2 resumes at progress 0.5, halfway along the next curve.
				_travelTime = 0.5f;
				_newStartPoint = transform.position;
			}
		}
		else if (_traverseStage == 2)
		{
			if ( _travelTimeIncrease > Time.deltaTime / 3.0f)
			{
				_travelTimeIncrease = ApplyTimeAccel(_travelTimeIncrease, -Time.deltaTime / 200.0f);
			}

			_travelTime += _travelTimeIncrease;

			transform.position = TravelTimeToPosition(_allPoints[2], _allPoints[3], _allPoints[4], _travelTime);
			transform.rotation = TravelTimeToRotation(_lastRelevantRotation, _finalTransform.rotation, _travelTime);

			if (_travelTime > 1.0f)
			{
				_traverseStage = 3;
			}
		}
	}
		
	/// <summary>
	/// First leg of the two-leg flight run by OldUpdate. It aims a curve at _jumpOutTransform with
	/// the same horizontal bulge as CalculateAllPoints and sets the step to a third of a frame
	/// time.
	/// </summary>
	public void StartJumpOut()
	{
		_gotNewRotation = false;
		_jumpingOut = true;
		_initialPoint = transform.position;
		_endPoint = _jumpOutTransform.position;

		Vector3 coastVector = new Vector3(_endPoint.x - _initialPoint.x, 0.0f, _endPoint.z - _initialPoint.z);
		Vector3 halfWay = ((_endPoint - _initialPoint) / 2.0f) + _initialPoint;
		_midPoint = halfWay + coastVector * 3.0f;

		_travelTime = 0.0f;
		_travelTimeIncrease = Time.deltaTime/ 3.0f;

		_jumpOutRotation = transform.rotation;
	}

	/// <summary>
	/// Second leg, started by OldUpdate when the first leg ends: a curve from wherever the camera
	/// stopped to _finalTransform.
	/// </summary>
	public void StartJumpIn()
	{
		_jumpingIn = true;
		_initialPoint = transform.position;
		_endPoint = _finalTransform.position;

		Vector3 coastVector = new Vector3(_endPoint.x - _initialPoint.x, 0.0f, _endPoint.z - _initialPoint.z);
		Vector3 halfWay = ((_endPoint - _initialPoint) / 2.0f) + _initialPoint;
		_midPoint = halfWay + coastVector * 3.0f;

		_travelTime = 0.0f;
		_travelTimeIncrease = Time.deltaTime/ 3.0f;

		_jumpInRotation = transform.rotation;
	}

	private bool _backingUp = false;
	private float _backUpTime = 0.3f;

	private float _backupTravelSpeedRealUnits = 1.0f;
	private float _backupTravelDistance = 1.0f;

	/// <summary>
	/// Targets a point behind the camera on the horizontal plane and 1 unit up. The forward vector
	/// is flattened but not normalized, so the backward distance is 4 only when the camera looks
	/// level. Because the control point is the exact midpoint, the curve is a straight segment.
	/// </summary>
	private void StartBackUp()
	{
		_backingUp = true;
		_backUpTime = 0.3f;
		_initialPoint = transform.position;
		Vector3 backUpReal = new Vector3(transform.forward.x, 0.0f, transform.forward.z);
		_endPoint = transform.position - (backUpReal * 4.0f) + (Vector3.up);
		_midPoint = (_endPoint - _initialPoint)/2.0f + _initialPoint;
		_travelTime = 0.0f;
		_travelTimeIncrease = Time.deltaTime;
		_backupTravelDistance = GetArcLength(_initialPoint, _midPoint, _endPoint);


	}

	/// <summary>
	/// Approximates the curve length by summing chords between samples spaced Time.deltaTime apart
	/// in t, which is about 60 samples at 60 fps. The loop ends only if deltaTime is above zero.
	/// </summary>
	private float GetArcLength(Vector3 p0, Vector3 p1, Vector3 p2)
	{
		float timeProbe = 0.0f;
		Vector3 lastPoint = p0;
		float totalDistance = 0.0f;
		while (timeProbe < 1.0f)
		{
			Vector3 nextPoint = TravelTimeToPosition(p0, p1, p2, timeProbe);

			totalDistance += Vector3.Distance(lastPoint, nextPoint);

			lastPoint = nextPoint;

			timeProbe += Time.deltaTime;
		}

		return totalDistance;
	}

	/// <summary>
	/// When _requestJumpOut is set, it restarts the flight from the current pose once and then
	/// clears itself; TravelRedo runs every frame either way.
	/// </summary>
	private void Update()
	{
		if (_requestJumpOut)
		{
			CalculatePointsRedo();
			_requestJumpOut = false;
		}

		TravelRedo();
	}

	float ApplyTimeAccel(float value, float accelVal)
	{
		value += accelVal;
		return value;
	}

	/// <summary>
	/// Quadratic Bezier in de Casteljau form, equal to (1−t)²p0 + 2t(1−t)p1 + t²p2. At t = 0.5 this
	/// gives 0.25p0 + 0.5p1 + 0.25p2, so the curve bends toward p1 without passing through it. The
	/// time value is not clamped.
	/// </summary>
	Vector3 TravelTimeToPosition(Vector3 p0, Vector3 p1, Vector3 p2, float time)
	{
		var time_minus = 1f - time;
		return time_minus * (time_minus * p0 + time * p1) + time * (time_minus * p1 + time * p2);
	}	

	Quaternion TravelTimeToRotation(Quaternion q0, Quaternion q1, float time)
	{
		return Quaternion.Slerp(q0, q1, time);
	}

	/// <summary>
	/// A request starts the jump-out leg, which faces a blend from _initialPlanet toward
	/// _sunTransform. At progress 1 it saves the rotation and starts the jump-in leg, which Slerps
	/// to the rotation of _finalTransform.
	/// </summary>
	private void OldUpdate()
	{
		if (_requestJumpOut)
		{
			_requestJumpOut = false;
			StartJumpOut();
		}


		if (_jumpingOut)
		{
			if (_travelTime < 0.5f && _travelTimeIncrease < Time.deltaTime)
			{
				_travelTimeIncrease = ApplyTimeAccel(_travelTimeIncrease, Time.deltaTime / 200.0f);
			}

			if (_travelTime > 0.5f && _travelTimeIncrease > Time.deltaTime / 3.0f)
			{
				_travelTimeIncrease = ApplyTimeAccel(_travelTimeIncrease, -Time.deltaTime / 200.0f);
			}

			_travelTime += _travelTimeIncrease;

			if (_travelTime < 1.0f)
			{
				transform.position = TravelTimeToPosition(_initialPoint, _midPoint, _endPoint, _travelTime);
				transform.LookAt(_initialPlanet.transform.position);
				Quaternion lookAtPlanet = transform.rotation;
				transform.LookAt(_sunTransform.transform.position);
				Quaternion lookAtSun = transform.rotation;

				transform.rotation = Quaternion.Lerp(lookAtPlanet, lookAtSun, _travelTime);
			}
			else
			{
				_lastRelevantRotation = transform.rotation;
				_jumpingOut = false;
				StartJumpIn();
			}
		}

		if (_jumpingIn)
		{
			if (_travelTime < 0.5f && _travelTimeIncrease < Time.deltaTime)
			{
				_travelTimeIncrease = ApplyTimeAccel(_travelTimeIncrease, Time.deltaTime / 200.0f);
			}

			if (_travelTime > 0.5f && _travelTimeIncrease > Time.deltaTime / 3.0f)
			{
				_travelTimeIncrease = ApplyTimeAccel(_travelTimeIncrease, -Time.deltaTime / 200.0f);
			}

			_travelTime += _travelTimeIncrease;

			if (_travelTime < 1.0f)
			{
				transform.position = TravelTimeToPosition(_initialPoint, _midPoint, _endPoint, _travelTime);
				transform.rotation = TravelTimeToRotation(_lastRelevantRotation, _finalTransform.rotation, _travelTime);
			}
			else
			{
				_jumpingIn = false;
			}
		}
	}
}
