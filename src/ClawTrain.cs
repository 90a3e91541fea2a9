using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One car of a claw train on a ClawTrack network. The front car drives the chain; the cars
/// behind are placed a follow distance back along the track. At each of the three station points
/// of a track (back, middle, front) a car can lower its grabber to take a crate from a pickup
/// station or leave its crate on a putdown station, and the whole chain waits until it is done.
/// </summary>
public class ClawTrain : MonoBehaviour {

	public ClawTrack	_currentTrack;
	public float		_bezierTime;
	public bool			_movingForward = true;

	public ClawTrain	_frontTrain;
	public ClawTrain	_attachedTrainInFront;
	public ClawTrain	_attachedTrainBehind;
	public bool			_trainInFront;

	//read on the front car
	public bool			_playerForceStop;
	//set by ClawTrainManager below about 11 FPS
	public bool			_fpsSlowDown;

	//station points passed on the current track: back, middle, front
	public bool			_passedFirstTube;
	public bool			_passedSecondTube;
	public bool			_passedThirdTube;

	//claw
	public Box			_myBox;
	public Transform	_grabberPart;
	public bool			_beginningPickup;
	public bool			_endingPickup;
	public bool			_beginningPutDown;
	public bool			_endingPutDown;

	private float		_speed = 1f;
	private float		_followDistance = 0.6f;
	private float		_grabberSpeed = 4f;
	private Vector3		_grabberRestPosition;
	private ConveyorUnloadingStation _clawStation;
	private bool		_placedOnTrack;
	private Upgrades	_playerUpgrades;

	void Awake() {
		if (_frontTrain == null) {
			_frontTrain = GetFrontTrain();
		}
		_grabberRestPosition = _grabberPart.localPosition;
		_playerUpgrades = Camera.main.GetComponent<Upgrades>();
		Camera.main.transform.GetComponent<ClawTrainManager>()._trainDict.Add(transform.GetInstanceID(), this);
	}

	/// <summary>
	/// Run twice a frame by ClawTrainManager. A car busy with its claw only works the grabber; the
	/// front car moves the chain unless the player stopped it or any car of the chain is busy.
	/// </summary>
	public void FixedUpdateBehavior() {
		if (_currentTrack == null) {
			return;
		}

		if (_beginningPickup || _beginningPutDown || _endingPickup || _endingPutDown) {
			ClawBehavior();
		} else if (!_trainInFront && !_playerForceStop && !ChainBusy()) {
			Movement();
		}
	}

	bool ChainBusy() {
		for (ClawTrain tr = this; tr != null; tr = tr._attachedTrainBehind) {
			if (tr._clawStation != null) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Moves along the curve at the same world speed on short and long pieces. Past an end the car
	/// enters the linked piece, flipping direction when that piece faces the other way, and turns
	/// the chain around at a dead end.
	/// </summary>
	void Movement() {
		float step = _speed * _playerUpgrades._clawtrainSpeedMult * Time.deltaTime / _currentTrack._arcLength;

		// Below about 11 FPS each of the two steps a frame is halved.
		if (_fpsSlowDown) {
			step /= 2f;
		}
		ClawTrack track = _currentTrack;
		bool movingForward = _movingForward;
		float time = movingForward ? _bezierTime + step : _bezierTime - step;

		if (time > 1f) {
			if (track._forwardTrack == null) {
				ReverseMovingDirection();
				return;
			}
			if (track._forwardTrackFacesOppositeDirection) {
				// Entered from its far end: 1.08 becomes 0.92, moving backward.
				time = 2f - time;
				movingForward = false;
			} else {
				time -= 1f;
			}
			track = track._forwardTrack;
		} else if (time < 0f) {
			if (track._backTrack == null) {
				ReverseMovingDirection();
				return;
			}
			if (track._backTrackFacesOppositeDirection) {
				time = -time;
				movingForward = true;
			} else {
				time += 1f;
			}
			track = track._backTrack;
		}
		Place(track, time, movingForward);
	}

	/// <summary>
	/// Sets this car on the track, checks the station points it passed, then places the car behind.
	/// </summary>
	void Place(ClawTrack track, float time, bool movingForward) {
		// The first placement counts the points already behind the spawn spot as passed.
		if (!_placedOnTrack) {
			_placedOnTrack = true;
			SetPassedStatus();
		}
		if (track != _currentTrack) {
			_passedFirstTube = false;
			_passedSecondTube = false;
			_passedThirdTube = false;
		}
		_currentTrack = track;
		_bezierTime = time;
		_movingForward = movingForward;
		transform.position = track.BezierTimeToPosition(time);
		transform.rotation = track.BezierTimeToRotation(time, track, movingForward);

		StationCheck();

		if (_attachedTrainBehind != null) {
			ClawTrack behindTrack = null;
			float behindBezierTime = 0f;
			bool behindMovingForward = false;
			TrackBezierTimeBehind(track, time, movingForward, _followDistance, out behindTrack, out behindBezierTime, out behindMovingForward);

			if (behindTrack != null) {
				_attachedTrainBehind.Place(behindTrack, behindBezierTime, behindMovingForward);
			}
		}
	}

	bool Passed(float stationBezierTime) {
		return _movingForward ? _bezierTime >= stationBezierTime : _bezierTime <= stationBezierTime;
	}

	void SetPassedStatus() {
		_passedFirstTube = Passed(_currentTrack._firstStationBezierTime);
		_passedSecondTube = Passed(_currentTrack._secondStationBezierTime);
		_passedThirdTube = Passed(_currentTrack._thirdStationBezierTime);
	}

	/// <summary>
	/// Each station point acts once per pass: first is the back slot, second the middle, third the
	/// front.
	/// </summary>
	void StationCheck() {
		ClawTrack track = _currentTrack;

		if (!_passedFirstTube && Passed(track._firstStationBezierTime)) {
			_passedFirstTube = true;
			StationReached(track._backBounceStation, track._backloadStation, track._backLoadingStationOn, track._backIsUnloadingStation, ref track._currentSkipNumberBack, track._skipNumberBack);
		}
		if (!_passedSecondTube && Passed(track._secondStationBezierTime)) {
			_passedSecondTube = true;
			StationReached(track._middleBounceStation, track._middleloadStation, track._middleLoadingStationOn, track._middleIsUnloadingStation, ref track._currentSkipNumberMiddle, track._skipNumberMiddle);
		}
		if (!_passedThirdTube && Passed(track._thirdStationBezierTime)) {
			_passedThirdTube = true;
			StationReached(track._frontBounceStation, track._frontloadStation, track._frontLoadingStationOn, track._frontIsUnloadingStation, ref track._currentSkipNumberFront, track._skipNumberFront);
		}
	}

	/// <summary>
	/// A bounce station turns the front car's chain around. Otherwise an empty car takes a typed
	/// crate from a pickup slot, or a loaded car leaves its crate on an empty putdown slot. The skip
	/// number lets that many possible transfers go by before one is made.
	/// </summary>
	void StationReached(ClawTrackBounceStation bounceStation, ConveyorUnloadingStation station, bool stationOn, bool pickup, ref int currentSkipNumber, int skipNumber) {
		if (!_trainInFront && bounceStation != null && bounceStation.ShouldBounce(this)) {
			ReverseMovingDirection();
			return;
		}
		if (station == null || !stationOn || _clawStation != null || station._clawPaused) {
			return;
		}

		bool canTransfer;

		if (pickup) {
			canTransfer = _myBox == null && station._myBox != null && station._myBox._itemType != string.Empty && !station._hasRobotInteracting;
		} else {
			canTransfer = _myBox != null && station._myBox == null;
		}

		if (canTransfer) {
			currentSkipNumber++;

			if (currentSkipNumber > skipNumber) {
				currentSkipNumber = 0;
				// The station holds still while the claw works on it.
				_clawStation = station;
				_clawStation._clawPaused = true;
				_beginningPickup = pickup;
				_beginningPutDown = !pickup;
			}
		}
	}

	/// <summary>
	/// The grabber goes down to the crate on the station, or to the station to leave its crate,
	/// and comes back up.
	/// </summary>
	void ClawBehavior() {
		if (_beginningPickup || _beginningPutDown) {
			Vector3 target = _beginningPickup ? _clawStation._myBox.transform.position : _clawStation.transform.position;
			Vector3 grabberPosition = Vector3.MoveTowards(_grabberPart.position, target, _grabberSpeed * Time.deltaTime);
			_grabberPart.position = grabberPosition;

			if (grabberPosition == target) {
				if (_beginningPickup) {
					_myBox = _clawStation.RemoveBox();
					_myBox.transform.SetParent(_grabberPart);
					_myBox.transform.localPosition = Vector3.zero;
					_beginningPickup = false;
					_endingPickup = true;
				} else {
					if (_clawStation.PlaceBoxOn(_myBox)) {
						_myBox = null;
					}
					_beginningPutDown = false;
					_endingPutDown = true;
				}
			}
		} else {
			Vector3 grabberPosition = Vector3.MoveTowards(_grabberPart.localPosition, _grabberRestPosition, _grabberSpeed * Time.deltaTime);
			_grabberPart.localPosition = grabberPosition;

			if (grabberPosition == _grabberRestPosition) {
				RequestStart();
			}
		}
	}

	/// <summary>
	/// Ends any claw work at once: the grabber returns to rest, the station is released and the
	/// chain may move again.
	/// </summary>
	public void RequestStart() {
		_beginningPickup = false;
		_endingPickup = false;
		_beginningPutDown = false;
		_endingPutDown = false;
		_grabberPart.localPosition = _grabberRestPosition;
		_clawStation._clawPaused = false;
		_clawStation = null;
	}

	/// <summary>
	/// The back car becomes the front: every car turns round, its links swap, and the new front
	/// car keeps the chain's stop flag.
	/// </summary>
	public void ReverseMovingDirection() {
		ClawTrain newFront = GetBackTrain();
		newFront._playerForceStop = GetFrontTrain()._playerForceStop;

		ClawTrain tr = GetFrontTrain();

		while (tr != null) {
			ClawTrain behind = tr._attachedTrainBehind;
			tr._attachedTrainBehind = tr._attachedTrainInFront;
			tr._attachedTrainInFront = behind;
			tr._trainInFront = behind != null;
			tr._frontTrain = newFront;
			tr._movingForward = !tr._movingForward;
			tr.SetPassedStatus();
			tr = behind;
		}
	}

	public ClawTrain GetFrontTrain() {
		return _attachedTrainInFront == null ? this : _attachedTrainInFront.GetFrontTrain();
	}

	public ClawTrain GetBackTrain() {
		return _attachedTrainBehind == null ? this : _attachedTrainBehind.GetBackTrain();
	}

	public int GetHeldBoxCount() {
		int count = 0;

		for (ClawTrain tr = GetFrontTrain(); tr != null; tr = tr._attachedTrainBehind) {
			if (tr._myBox != null) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// There is room for one more car when the spot a follow distance behind this car exists and,
	/// on a loop, is not taken by the front car coming round.
	/// </summary>
	public bool CanAddNewTrain() {
		ClawTrack behindTrack = null;
		float behindBezierTime = 0f;
		bool behindMovingForward = false;
		GetWhereBehindTrainWouldBe(out behindTrack, out behindBezierTime, out behindMovingForward);

		if (behindTrack == null) {
			return false;
		}
		ClawTrain frontTrain = GetFrontTrain();

		return frontTrain == this || Vector3.Distance(behindTrack.BezierTimeToPosition(behindBezierTime), frontTrain.transform.position) > _followDistance;
	}

	public void GetWhereBehindTrainWouldBe(out ClawTrack behindTrack, out float behindBezierTime, out bool behindMovingForward) {
		TrackBezierTimeBehind(_currentTrack, _bezierTime, _movingForward, _followDistance, out behindTrack, out behindBezierTime, out behindMovingForward);
	}

	/// <summary>
	/// Walks the follow distance back against the travel direction, across linked pieces. A piece
	/// that faces the other way is walked in the other direction. No track is given when the line
	/// ends first.
	/// </summary>
	void TrackBezierTimeBehind(ClawTrack track, float time, bool movingForward, float distance, out ClawTrack behindTrack, out float behindBezierTime, out bool behindMovingForward) {
		behindTrack = null;
		behindBezierTime = 0f;
		behindMovingForward = movingForward;

		while (track != null) {
			float room = (movingForward ? time : 1f - time) * track._arcLength;

			if (room >= distance) {
				behindTrack = track;
				behindBezierTime = movingForward ? time - distance / track._arcLength : time + distance / track._arcLength;
				behindMovingForward = movingForward;
				return;
			}
			distance -= room;

			if (movingForward) {
				if (track._backTrackFacesOppositeDirection) {
					movingForward = false;
					time = 0f;
				} else {
					time = 1f;
				}
				track = track._backTrack;
			} else {
				if (track._forwardTrackFacesOppositeDirection) {
					movingForward = true;
					time = 1f;
				} else {
					time = 0f;
				}
				track = track._forwardTrack;
			}
		}
	}

	/// <summary>
	/// Gives every piece the train's network reaches the list of its cars, front to back.
	/// </summary>
	public void SpreadTrackData() {
		Dictionary<int, GameObject> returnDict = new Dictionary<int, GameObject>();

		for (ClawTrain tr = GetFrontTrain(); tr != null; tr = tr._attachedTrainBehind) {
			returnDict.Add(tr.transform.GetInstanceID(), tr.gameObject);
		}
		_currentTrack.transform.GetComponent<TrackIDHolder>()._containedTrains = returnDict;
		_currentTrack.transform.GetComponent<TrackIDHolder>().SpreadDictionary();
	}

	void OnDestroy() {
		if (_currentTrack != null) {
			_currentTrack.transform.GetComponent<TrackIDHolder>().RemoveTrain(transform.GetInstanceID());
		}
		// Removal goes through the manager's request dictionary, applied before its next loop.
		Camera.main.transform.GetComponent<ClawTrainManager>()._removeTrainDict.Add(transform.GetInstanceID(), this);
	}
}
