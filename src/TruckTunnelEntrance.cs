/*
 * Each entrance keeps a pool of inactive trucks and runs a timer that the manager ticks every
 * physics step. When the timer runs out, it searches the track network outward from its own track
 * for free load stations and a tunnel exit, and releases a pooled truck when both are found.
 * Entrances find overlapping neighbour entrances with a box cast and link to each other both ways.
 * After every change of links the manager recounts the linked group, so Start registers with the
 * manager before the cast to make the recount include this entrance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TruckTunnelEntrance : MonoBehaviour
{
	/// <summary>
	/// Neighbour entrances keyed by their transform instance ID, so a neighbour found by repeated
	/// casts is stored only once.
	/// </summary>
	public Dictionary<int, TruckTunnelEntrance> _surroundingEntranceTunnels = new Dictionary<int, TruckTunnelEntrance>();

	public Transform _castForSurroundingEntranceTunnelsTransform;

	public GameObject _redSignObject;

	public Vector3 _castBoxHalfExtents = default(Vector3);

	public bool _amBeingDestroyed;

	public LayerMask _castForEntranceLayer;

	private int _availableLoadStations;

	private Upgrades _playerUpgrades;

	public GameObject _truckPrefab;

	public TruckTrack _myTrack;

	public TruckTrack _connectingTrack;

	public bool _connectingTrackFacesIntoEntrance;

	private bool _checkForward;

	private int _chosenTrack;

	private bool _releaseTruck;

	private TruckTrack _loadStationReleaseTo;

	/// <summary>
	/// Target pool size: Start and ReleaseTruck top _availableTrucks up to this count with inactive
	/// instances.
	/// </summary>
	private int _maxReleasedTrucks = 4;

	public List<TruckTrack> _myTruckLoadStations = new List<TruckTrack>();

	public List<Truck> _availableTrucks = new List<Truck>();

	private bool _checkingTrack;

	private TruckTunnelEntranceManager _myManager;

	private float _currentWaitReleaseTime;

	/// <summary>
	/// Both dictionaries act as sets of instance IDs and their byte values are ignored; they stop a
	/// load station from being counted twice, or a track from being visited twice, within one
	/// search.
	/// </summary>
	private Dictionary<int, byte> _foundLoadStations = new Dictionary<int, byte>();

	private Dictionary<int, byte> _traversedTracks = new Dictionary<int, byte>();

	/// <summary>
	/// Breadth-first frontier: the tracks reached in the previous step, and the tracks reached in
	/// the current step that replace them.
	/// </summary>
	private List<Track> _currentTraverseTracks = new List<Track>();

	private List<Track> _newCurrentTraverseTracks = new List<Track>();

	private bool _foundExit;

	/// <summary>
	/// Arrival interval captured when the last search started; it stays zero until the first search
	/// begins.
	/// </summary>
	private float _cachedTotalTime;

	private List<int> removedIndexes = new List<int>();

	private void CastForSurroundingEntrances()
	{
		// The box is the BoxCollider's size halved, centred and rotated like the cast transform,
		// and only colliders on the entrance layer are returned.
		foreach (Collider collider in Physics.OverlapBox(_castForSurroundingEntranceTunnelsTransform.position, _castForSurroundingEntranceTunnelsTransform.GetComponent<BoxCollider>().size / 2f, _castForSurroundingEntranceTunnelsTransform.rotation, _castForEntranceLayer))
		{
			// The component is looked up on the collider's root, so colliders on child objects
			// still resolve to their entrance; hits that are not entrances, or are this entrance,
			// are skipped.
			TruckTunnelEntrance component = collider.transform.root.GetComponent<TruckTunnelEntrance>();
			if (!(component != null) || component.transform.GetInstanceID() == transform.GetInstanceID())
			{
				continue;
			}
			// Links are added on both sides, so a neighbour whose own cast ran before this
			// entrance existed still learns of it.
			if (!_surroundingEntranceTunnels.ContainsKey(component.transform.GetInstanceID()))
			{
				_surroundingEntranceTunnels.Add(component.transform.GetInstanceID(), component);
			}
			if (!component._surroundingEntranceTunnels.ContainsKey(transform.GetInstanceID()))
			{
				component._surroundingEntranceTunnels.Add(transform.GetInstanceID(), this);
			}
		}
		_myManager.EvaluateTunnelsValidity();
	}

	/// <summary>
	/// Depth-first count of the entrances reachable through neighbour links, this one included.
	/// visitedTunnels is shared across the recursion, so each entrance counts once even in cycles.
	/// For example, with A linked to B and C and B linked to C, starting at A gives 1 + B's 2 = 3,
	/// and C is then skipped from A because B already visited it.
	/// </summary>
	public int CountConnectedEntrances(Dictionary<int, int> visitedTunnels)
	{
		int num = 0;
		if (!visitedTunnels.ContainsKey(transform.GetInstanceID()))
		{
			num++;
			visitedTunnels.Add(transform.GetInstanceID(), 0);
			foreach (TruckTunnelEntrance value in _surroundingEntranceTunnels.Values)
			{
				if (value != null && !visitedTunnels.ContainsKey(value.transform.GetInstanceID()))
				{
					num += value.CountConnectedEntrances(visitedTunnels);
				}
			}
		}
		return num;
	}

	public void RemoveSelfFromSurroundingEntrances()
	{
		// Set first so the manager's recount does not start counting from this entrance.
		_amBeingDestroyed = true;
		foreach (TruckTunnelEntrance value in _surroundingEntranceTunnels.Values)
		{
			if (value != null && value._surroundingEntranceTunnels.ContainsKey(transform.GetInstanceID()))
			{
				value._surroundingEntranceTunnels.Remove(transform.GetInstanceID());
			}
		}
		_surroundingEntranceTunnels.Clear();
		_myManager.EvaluateTunnelsValidity();
	}

	private void Start()
	{
		_playerUpgrades = Camera.main.GetComponent<Upgrades>();
		// The countdown starts at a full interval, so the first search begins one arrival interval
		// after Start.
		_currentWaitReleaseTime = _playerUpgrades._truckArrivalRate;
		while (_availableTrucks.Count < _maxReleasedTrucks)
		{
			GameObject obj = UnityEngine.Object.Instantiate(_truckPrefab);
			obj.gameObject.SetActive(false);
			_availableTrucks.Insert(0, obj.transform.GetComponent<Truck>());
		}
		_myManager = Camera.main.transform.GetComponent<TruckTunnelEntranceManager>();
		_myManager._trainDict.Add(transform.GetInstanceID(), this);
		CastForSurroundingEntrances();
	}

	private void OnDestroy()
	{
		if (_myManager != null)
		{
			// Added to the removal dictionary before RemoveSelfFromSurroundingEntrances recounts,
			// so the manager subtracts this entrance from the expected total; the actual removal
			// from _trainDict waits for the manager's next FixedUpdate.
			_myManager._removeTrainDict.Add(transform.GetInstanceID(), this);
		}
		RemoveSelfFromSurroundingEntrances();
	}

	private void ReleaseTruck(TruckTrack loadStation)
	{
		// A truck is released only while the entrance track has no occupant; otherwise the call
		// does nothing.
		if (!(_myTrack._occupant == string.Empty))
		{
			return;
		}
		while (_availableTrucks.Count < _maxReleasedTrucks)
		{
			GameObject obj = UnityEngine.Object.Instantiate(_truckPrefab);
			obj.gameObject.SetActive(false);
			_availableTrucks.Insert(0, obj.transform.GetComponent<Truck>());
		}
		if (_availableTrucks.Count > 0)
		{
			Truck truck = null;
			// A pooled truck destroyed elsewhere compares equal to null in Unity, so it is dropped
			// and the pool is refilled before the front entry is taken.
			if (_availableTrucks[0] != null)
			{
				truck = _availableTrucks[0].GetComponent<Truck>();
			}
			else
			{
				_availableTrucks.RemoveAt(0);
				while (_availableTrucks.Count < _maxReleasedTrucks)
				{
					GameObject obj2 = UnityEngine.Object.Instantiate(_truckPrefab);
					obj2.gameObject.SetActive(false);
					_availableTrucks.Insert(0, obj2.transform.GetComponent<Truck>());
				}
				truck = _availableTrucks[0].GetComponent<Truck>();
			}
			// Resets the truck's movement state, places it at the entrance track's first direction
			// arrow, and registers it with the track's ID holder before removing it from the pool.
			truck._myEntrance = this;
			truck._movingForward = true;
			truck._bezierTime = 0f;
			truck._buildUpSpeed = 0f;
			truck._slowDown = false;
			truck._speedUp = true;
			truck._currentTrack = _myTrack;
			truck.transform.position = _myTrack._directionArrows[0].transform.position;
			truck.transform.rotation = _myTrack._directionArrows[0].transform.rotation;
			truck._currentLeaveTimer = truck._leaveTimerSet;
			truck.gameObject.SetActive(true);
			_myTrack.transform.GetComponent<TrackIDHolder>().SpreadNewTrain(truck.transform.GetInstanceID(), truck.transform.gameObject);
			_availableTrucks.RemoveAt(0);
			return;
		}
		GameObject obj3 = UnityEngine.Object.Instantiate(_truckPrefab);
		obj3.gameObject.SetActive(false);
		_availableTrucks.Insert(0, obj3.transform.GetComponent<Truck>());
		Truck truck2 = null;
		if (_availableTrucks[0] != null)
		{
			truck2 = _availableTrucks[0].GetComponent<Truck>();
		}
		else
		{
			_availableTrucks.RemoveAt(0);
			while (_availableTrucks.Count < _maxReleasedTrucks)
			{
				obj3 = UnityEngine.Object.Instantiate(_truckPrefab);
				obj3.gameObject.SetActive(false);
				_availableTrucks.Insert(0, obj3.transform.GetComponent<Truck>());
			}
			truck2 = _availableTrucks[0].GetComponent<Truck>();
		}
		truck2._myEntrance = this;
		truck2._movingForward = true;
		truck2._bezierTime = 0f;
		truck2._buildUpSpeed = 0f;
		truck2._slowDown = false;
		truck2._speedUp = true;
		truck2._currentTrack = _myTrack;
		truck2.transform.position = _myTrack._directionArrows[0].transform.position;
		truck2.transform.rotation = _myTrack._directionArrows[0].transform.rotation;
		truck2._currentLeaveTimer = truck2._leaveTimerSet;
		truck2.gameObject.SetActive(true);
		_myTrack.transform.GetComponent<TrackIDHolder>().SpreadNewTrain(truck2.transform.GetInstanceID(), truck2.transform.gameObject);
		_availableTrucks.RemoveAt(0);
	}

	/// <summary>
	/// Walks a single line of track, one link per frame end, following forward or back links as
	/// _checkForward says; the direction flips when a link faces the opposite way. It counts free
	/// load stations and releases a truck on reaching a tunnel exit.
	/// </summary>
	private IEnumerator CheckTrack(TruckTrack aTrack)
	{
		_checkingTrack = true;
		yield return new WaitForEndOfFrame();
		if (aTrack._loadStationEntrance && aTrack._myLoadStation._occupant == string.Empty && !_foundLoadStations.ContainsKey(aTrack._myLoadStation.transform.GetInstanceID()))
		{
			_availableLoadStations++;
			_foundLoadStations.Add(aTrack._myLoadStation.transform.GetInstanceID(), 0);
		}
		if (_checkForward)
		{
			if (aTrack._forwardTrack != null)
			{
				if (aTrack._forwardTrack.GetComponent<TruckTrack>()._truckTunnelExit)
				{
					if (_availableLoadStations > 0 && _availableTrucks.Count > 0)
					{
						ReleaseTruck(_loadStationReleaseTo);
					}
					_checkingTrack = false;
				}
				else
				{
					if (aTrack._forwardTrackFacesOppositeDirection)
					{
						_checkForward = !_checkForward;
					}
					StartCoroutine(CheckTrack(aTrack._forwardTrack.GetComponent<TruckTrack>()));
				}
			}
			else
			{
				_checkingTrack = false;
			}
		}
		else if (aTrack._backTrack != null)
		{
			if (aTrack._backTrack.GetComponent<TruckTrack>()._truckTunnelExit)
			{
				if (_availableLoadStations > 0 && _availableTrucks.Count > 0)
				{
					ReleaseTruck(_loadStationReleaseTo);
				}
				_checkingTrack = false;
			}
			else
			{
				if (aTrack._backTrackFacesOppositeDirection)
				{
					_checkForward = !_checkForward;
				}
				StartCoroutine(CheckTrack(aTrack._backTrack.GetComponent<TruckTrack>()));
			}
		}
		else
		{
			_checkingTrack = false;
		}
	}

	/// <summary>
	/// Waits one arrival interval whenever no check is running, then resets the search state and
	/// starts CheckTrack from this entrance's track.
	/// </summary>
	private IEnumerator CheckReleaseTruck()
	{
		while (true)
		{
			if (!_checkingTrack)
			{
				yield return new WaitForSeconds(_playerUpgrades._truckArrivalRate);
				if (_myTrack != null)
				{
					_loadStationReleaseTo = null;
					_checkForward = true;
					_availableLoadStations = 0;
					_foundLoadStations.Clear();
					StartCoroutine(CheckTrack(_myTrack));
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Called by the manager every FixedUpdate. While a search runs, each call advances it by one
	/// breadth-first step over both forward and back links. Otherwise the call counts down the
	/// arrival timer and, when the timer runs out, seeds a new search with _myTrack.
	/// </summary>
	public void FixedUpdateBehavior()
	{
		if (_checkingTrack)
		{
			_foundExit = false;
			_newCurrentTraverseTracks.Clear();
			foreach (Track currentTraverseTrack in _currentTraverseTracks)
			{
				if (!(currentTraverseTrack != null))
				{
					continue;
				}
				// A neighbour is expanded only if it has not been traversed yet, which keeps loops
				// in the track from being walked forever.
				if (currentTraverseTrack._forwardTrack != null && !_traversedTracks.ContainsKey(currentTraverseTrack._forwardTrack.transform.GetInstanceID()))
				{
					_newCurrentTraverseTracks.Add(currentTraverseTrack._forwardTrack);
					_traversedTracks.Add(currentTraverseTrack._forwardTrack.transform.GetInstanceID(), 0);
					// Reaching an exit ends the step at once, so load stations in the rest of this
					// frontier are not counted.
					if (currentTraverseTrack._forwardTrack.transform.GetComponent<TruckTrack>()._truckTunnelExit)
					{
						_foundExit = true;
						break;
					}
					if (currentTraverseTrack._forwardTrack.transform.GetComponent<TruckTrack>()._loadStationEntrance && currentTraverseTrack._forwardTrack.transform.GetComponent<TruckTrack>()._myLoadStation._occupant == string.Empty && !_foundLoadStations.ContainsKey(currentTraverseTrack._forwardTrack.transform.GetComponent<TruckTrack>()._myLoadStation.transform.GetInstanceID()))
					{
						_availableLoadStations++;
						_foundLoadStations.Add(currentTraverseTrack._forwardTrack.transform.GetComponent<TruckTrack>()._myLoadStation.transform.GetInstanceID(), 0);
					}
				}
				if (!(currentTraverseTrack._backTrack != null) || _traversedTracks.ContainsKey(currentTraverseTrack._backTrack.transform.GetInstanceID()))
				{
					continue;
				}
				_newCurrentTraverseTracks.Add(currentTraverseTrack._backTrack);
				_traversedTracks.Add(currentTraverseTrack._backTrack.transform.GetInstanceID(), 0);
				if (currentTraverseTrack._backTrack.transform.GetComponent<TruckTrack>()._truckTunnelExit)
				{
					_foundExit = true;
					break;
				}
				if (currentTraverseTrack._backTrack.transform.GetComponent<TruckTrack>()._loadStationEntrance && currentTraverseTrack._backTrack.transform.GetComponent<TruckTrack>()._myLoadStation._occupant == string.Empty && !_foundLoadStations.ContainsKey(currentTraverseTrack._backTrack.transform.GetComponent<TruckTrack>()._myLoadStation.transform.GetInstanceID()))
				{
					_availableLoadStations++;
					_foundLoadStations.Add(currentTraverseTrack._backTrack.transform.GetComponent<TruckTrack>()._myLoadStation.transform.GetInstanceID(), 0);
				}
			}
			// A truck leaves only when an exit was reached and at least one free load station was
			// seen; an exhausted frontier ends the search without a release.
			if (_foundExit)
			{
				if (_availableLoadStations > 0)
				{
					ReleaseTruck(_loadStationReleaseTo);
				}
				_checkingTrack = false;
			}
			else if (_newCurrentTraverseTracks.Count < 1)
			{
				_checkingTrack = false;
			}
			else
			{
				// Copied, because _newCurrentTraverseTracks is cleared at the start of the next
				// step.
				_currentTraverseTracks = new List<Track>(_newCurrentTraverseTracks);
			}
			return;
		}
		// The timer runs only while no search is active, so the time between searches is the
		// arrival interval plus the search's own steps; for example, a 2 second rate with 0.02
		// second steps takes about 100 calls to run out.
		if (_currentWaitReleaseTime > 0f)
		{
			_currentWaitReleaseTime -= Time.fixedDeltaTime;
			return;
		}
		// Resets all search state, so stations and tracks found in the previous search are not
		// carried over.
		_currentWaitReleaseTime = _playerUpgrades._truckArrivalRate;
		_cachedTotalTime = _playerUpgrades._truckArrivalRate;
		_loadStationReleaseTo = null;
		_checkForward = true;
		_availableLoadStations = 0;
		_foundLoadStations.Clear();
		_traversedTracks.Clear();
		_checkingTrack = true;
		_currentTraverseTracks.Clear();
		// The start track itself is not marked as traversed, so a neighbour linking back to it can
		// add it to a later frontier once.
		_currentTraverseTracks.Add(_myTrack);
	}

	/// <summary>
	/// Interval and remaining countdown of the arrival timer; remaining divided by total gives the
	/// fraction left, for example 0.5 of 2 seconds is 0.25.
	/// </summary>
	public float GetTotalTimeTruck()
	{
		return _cachedTotalTime;
	}

	public float GetCurrentTimeTruck()
	{
		return _currentWaitReleaseTime;
	}
}
