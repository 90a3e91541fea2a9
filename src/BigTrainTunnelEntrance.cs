/*
 * Runs a train tunnel entrance that links itself to overlapping entrances and, while its power
 * wire is live, launches a train of engine plus cabooses onto its own track. It registers with a
 * TrainTunnelEntranceManager found on the main camera, and that manager drives FixedUpdateBehavior
 * each fixed step. Each step tops up a pool of inactive cabooses and counts down a wait timer.
 * When the timer runs out, a breadth-first search over the connected tracks advances one level per
 * step and counts loader tubes. If the search reaches a track marked as a big-train exit,
 * ReleaseTrains sizes the train from that count and places every car at the track's first
 * direction arrow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BigTrainTunnelEntrance : MonoBehaviour
{
    /// <summary>
    /// Only this transform's position, rotation and BoxCollider size shape the overlap box used to
    /// find neighbouring entrances.
    /// </summary>
    public Transform _castForSurroundingEntranceTunnelsTransform;
    public GameObject _redSignObject;
    public bool _amBeingDestroyed;

    /// <summary>
    /// Keyed by the other entrance's transform instance ID. Links are added to both sides in
    /// CastForSurroundingEntrances and removed from both sides in
    /// RemoveSelfFromSurroundingEntrances.
    /// </summary>
    public Dictionary<int, BigTrainTunnelEntrance> _surroundingEntranceTunnels = new Dictionary<int, BigTrainTunnelEntrance>();
    public LayerMask _castForEntranceLayer;
    public Vector3 _castBoxHalfExtents = new Vector3();

    /// <summary>
    /// Starts true so the first countdown can run. It is cleared when a train is released.
    /// FixedUpdateBehavior sets it true again only once the entrance track holds no trains and
    /// _myTrain is null.
    /// </summary>
    public bool _trainFullyArrived = true;

    public BigTrain _myTrain;
    public GameObject _enginePrefab;
    /// <summary>
    /// Pool of inactive cabooses indexed by position in the chain. The car that makes a train of
    /// length n is taken from _cabooseList[n], so entries are replaced in place rather than
    /// removed.
    /// </summary>
    public List<BigTrain> _cabooseList = new List<BigTrain>();
    public GameObject _caboosePrefab;
    /// <summary>
    /// Caps both the pool size and the length a released train can reach.
    /// </summary>
    private int _maxCabooseCount = 50;

    public Track _myTrack;
    public List<GameObject> _availableTrucks = new List<GameObject>();
    public Track _connectingTrack;
    private bool _connectingTrackFacesIntoEntrance;
    private bool _checkForward;
    private int _chosenTrack;
    private bool _releaseTruck;
    public float _waitToReleaseTrainTime = 1;

    private TruckTrack _loadStationReleaseTo;
    private bool _checkingTrack;
    private bool _alreadyDidWaitToRelease = true;
    private Upgrades _playerUpgrades;
    private int _loaderCount;

    /// <summary>
    /// Track instance IDs already reached by the current search, which keeps each track from being
    /// expanded twice.
    /// </summary>
    private Dictionary<int, Track> _traversedTracks = new Dictionary<int, Track>();
    /// <summary>
    /// Frontier of the breadth-first search. CheckTrack expands it one level per call, and
    /// _newCurrentTraverseTracks collects the next level.
    /// </summary>
    private List<Track> _currentTraverseTracks = new List<Track>();
    private List<Track> _newCurrentTraverseTracks = new List<Track>();
    /// <summary>
    /// Seconds left before the next search starts. It is refilled from the player's
    /// _trainArrivalRate upgrade.
    /// </summary>
    private float _currentWaitTime;
    private bool _foundExit;
    private bool _hasBeenRunning;

    public PowerWire _myWire;
    public TrainTunnelEntranceManager _myManager;

    /// <summary>
    /// The full wait length at the last refill. Together with _currentWaitTime it lets callers work
    /// out how much of the wait has passed.
    /// </summary>
    private float _cachedTotalTime;

    private void CastForSurroundingEntrances()
    {
        // Half-extents come from the collider's size halved, so the query box matches the
        // BoxCollider drawn on the cast transform.
        Collider[] foundEntrances = Physics.OverlapBox(_castForSurroundingEntranceTunnelsTransform.position, _castForSurroundingEntranceTunnelsTransform.GetComponent<BoxCollider>().size/2, _castForSurroundingEntranceTunnelsTransform.rotation, _castForEntranceLayer);
        foreach (Collider c in foundEntrances)
        {
            // The component is looked up on the collider's root, so a hit on any child collider
            // resolves to the whole entrance.
            BigTrainTunnelEntrance otherEntrance = c.transform.root.GetComponent<BigTrainTunnelEntrance>();
            // Drops hits on this entrance's own colliders by comparing transform instance IDs.
            if (otherEntrance != null && otherEntrance.transform.GetInstanceID() != transform.GetInstanceID())
            {
                // cast on this tunnel to connect to a tunnel, then connect that tunnel to the original tunnel
                if (!_surroundingEntranceTunnels.ContainsKey(otherEntrance.transform.GetInstanceID()))
                {
                    _surroundingEntranceTunnels.Add(otherEntrance.transform.GetInstanceID(), otherEntrance);
                }
                // Dictionary.Add throws on a duplicate key, so both directions are guarded.
                // Repeated casts, or a neighbour that already linked back, then leave the maps
                // unchanged.
                if (!otherEntrance._surroundingEntranceTunnels.ContainsKey(transform.GetInstanceID()))
                {
                    otherEntrance._surroundingEntranceTunnels.Add(transform.GetInstanceID(), this);
                }
            }
        }
        // Linking is finished before the manager re-evaluates, so it sees the updated neighbour
        // maps.
        _myManager.EvaluateTunnelsValidity();
    }

    /// <summary>
    /// Depth-first count of every entrance reachable through neighbour links, this one included.
    /// visitedTunnels is shared across the recursion so each entrance is counted once, even in
    /// cycles. If this entrance is already visited the call returns 0. For example, with links A-B
    /// and B-C, a call on A with an empty dictionary returns 3.
    /// </summary>
    public int CountConnectedEntrances (Dictionary<int, int> visitedTunnels)
    {
        int count = 0;
        if (!visitedTunnels.ContainsKey(transform.GetInstanceID()))
        {
            count++;
            visitedTunnels.Add(transform.GetInstanceID(), 0);
            foreach (BigTrainTunnelEntrance b in _surroundingEntranceTunnels.Values)
            {
                // Null entries are skipped, which covers neighbours whose objects have been
                // destroyed.
                if (b != null && !visitedTunnels.ContainsKey(b.transform.GetInstanceID()))
                {
                    count += b.CountConnectedEntrances(visitedTunnels);
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Unlinks this entrance from every neighbour's map, then clears its own map. The manager then
    /// re-evaluates without this entrance.
    /// </summary>
    public void RemoveSelfFromSurroundingEntrances()
    {
        _amBeingDestroyed = true;
        foreach (BigTrainTunnelEntrance b in _surroundingEntranceTunnels.Values)
        {
            if (b != null && b._surroundingEntranceTunnels.ContainsKey(transform.GetInstanceID()))
            {
                b._surroundingEntranceTunnels.Remove(transform.GetInstanceID());
            }
        }
        _surroundingEntranceTunnels.Clear();
        _myManager.EvaluateTunnelsValidity();
    }

    /// <summary>
    /// The main camera must carry a TrainTunnelEntranceManager. Registration uses Dictionary.Add,
    /// so a second registration under the same instance ID would throw.
    /// </summary>
    private void Awake()
    {
        _myManager = Camera.main.transform.GetComponent<TrainTunnelEntranceManager>();
        _myManager._trainDict.Add(transform.GetInstanceID(), this);
        // Casting in Awake links this entrance to entrances already in the scene. Through the
        // two-sided link, they learn of it too.
        CastForSurroundingEntrances();
    }

    void Start()
    {
        _playerUpgrades = Camera.main.GetComponent<Upgrades>();
        // Makes sure at least three inactive cabooses exist. Index 3 can then be drawn at once,
        // because ReleaseTrains builds trains of at least four cars.
        while (_cabooseList.Count < 3)
        {
            GameObject cabooseCallRelease = Instantiate(_caboosePrefab);
            cabooseCallRelease.gameObject.SetActive(false);
            _cabooseList.Add(cabooseCallRelease.transform.GetComponent<BigTrain>());
        }
    }

    /// <summary>
    /// Walks the chain backward through _attachedTrainBehind, activating each car. Only the last
    /// car, the one with nothing attached behind, is marked as the caboose. Every car must carry a
    /// BigTrain component.
    /// </summary>
    private void TurnOnRelevantTrains(Train passedTrain)
    {
        if (!passedTrain.gameObject.activeSelf)
        {
            passedTrain.gameObject.SetActive(true);
        }
        if (passedTrain._attachedTrainBehind != null)
        {
            passedTrain.transform.GetComponent<BigTrain>()._caboose = false;
            TurnOnRelevantTrains(passedTrain._attachedTrainBehind);
        }
        else
        {
            passedTrain.transform.GetComponent<BigTrain>()._caboose = true;
        }
    }

    private IEnumerator BigTrainCreateRelease()
    {
        if (_myTrain != null)
        {
            _myTrain._myEntrance = this;
            _myTrain._movingForward = true;
            _myTrain._bezierTime = 0;
            _myTrain._buildUpSpeed = 0;
            _myTrain._speedUp = true;
            _myTrain._slowDown = false;
            _myTrain._turnOnExpectingTransferTrackSwitch = false;
            _myTrain._currentTrack = _myTrack;
            _myTrain.transform.position = _myTrack._directionArrows[0].transform.position;
            _myTrain.transform.rotation = _myTrack._directionArrows[0].transform.rotation;
            
            int trainLength = _myTrain.BigTrainLength();

            if (_loaderCount < 3)
            {
                _loaderCount = 3;
            }

            _myTrack.transform.GetComponent<TrackIDHolder>().SpreadNewTrain(_myTrain.transform.GetInstanceID(), _myTrain.transform.gameObject);
            if (!Camera.main.transform.GetComponent<TrainManager>()._trainDict.ContainsKey(_myTrain.transform.GetInstanceID()))
            {
                Camera.main.transform.GetComponent<TrainManager>()._trainDict.Add(_myTrain.transform.GetInstanceID(), (Train)_myTrain.transform.GetComponent<BigTrain>());
            }

            for (int c = 0; c < _cabooseList.Count; c++)
            {
                if (_cabooseList[c] == null)
                {
                    _cabooseList.RemoveAt(c);
                    GameObject cabooseCallRelease = Instantiate(_caboosePrefab);
                    cabooseCallRelease.gameObject.SetActive(false);
                    _cabooseList.Insert(c, cabooseCallRelease.transform.GetComponent<BigTrain>());
                }
            }

            BigTrain backMostCaboose = null;

            while (trainLength < Mathf.CeilToInt(_loaderCount*1.5f) 
                && trainLength < _maxCabooseCount)
            {
                yield return new WaitForFixedUpdate();
                BigTrain currentCaboose = _myTrain.PrepareBigTrainReleaseReturnCaboose();

                BigTrain newCaboose = _cabooseList[trainLength].GetComponent<BigTrain>();

                newCaboose._caboose = true;
                newCaboose._myEntrance = this;
                currentCaboose._caboose = false;

                currentCaboose._attachedTrainBehind = newCaboose;

                newCaboose._attachedTrainInFront = currentCaboose;
                newCaboose._trainInFront = true;
                newCaboose._frontTrain = _myTrain;
                newCaboose._slowDown = false;
                newCaboose._turnOnExpectingTransferTrackSwitch = false;
                newCaboose.transform.position = _myTrack._directionArrows[0].transform.position;
                newCaboose.transform.rotation = _myTrack._directionArrows[0].transform.rotation;
                newCaboose.transform.GetComponent<BasicContainer>().DestroyMyContent();
                newCaboose.transform.gameObject.SetActive(true);
                _myTrack.transform.GetComponent<TrackIDHolder>().SpreadNewTrain(newCaboose.transform.GetInstanceID(), newCaboose.transform.gameObject);
                backMostCaboose = newCaboose;
                trainLength++;
                if (!Camera.main.transform.GetComponent<TrainManager>()._trainDict.ContainsKey(newCaboose.transform.GetInstanceID()))
                {
                    Camera.main.transform.GetComponent<TrainManager>()._trainDict.Add(newCaboose.transform.GetInstanceID(), (Train)newCaboose.transform.GetComponent<BigTrain>());
                }
            }

            if (backMostCaboose != null)
            {
                backMostCaboose._attachedTrainBehind = null;
            }

            // shove engine back on track
            _myTrain.transform.position = _myTrack._directionArrows[0].transform.position;
            _myTrain.transform.rotation = _myTrack._directionArrows[0].transform.rotation;
            _myTrain.SendEngineBack(_myTrain);
            _myTrain.gameObject.SetActive(true);
            _myTrain.UpdateFrontTrain(_myTrain);
            _myTrain.TurnOnTrainsIterate();
            _myTrack.transform.GetComponent<TrackIDHolder>().SpreadNewTrain(_myTrain.transform.GetInstanceID(), _myTrain.transform.gameObject);
            TurnOnRelevantTrains(_myTrain);
        }
        else
        {
            GameObject newEngine = Instantiate(_enginePrefab, _myTrack._directionArrows[0].transform.position, _myTrack._directionArrows[0].transform.rotation);
            BigTrain enginePrep = newEngine.GetComponent<BigTrain>();
            enginePrep._myEntrance = this;
            enginePrep._movingForward = true;
            enginePrep._bezierTime = 0f;
            enginePrep._buildUpSpeed = 0f;
            enginePrep._speedUp = true;
            enginePrep._slowDown = false;
            enginePrep._currentTrack = _myTrack;
            _myTrain = enginePrep;
            StartCoroutine(BigTrainCreateRelease());
        }

    }

    private void ReleaseTrain()
    {
        _trainFullyArrived = false;
        _alreadyDidWaitToRelease = false;
        StartCoroutine(BigTrainCreateRelease());
    }

    private IEnumerator CountLoadingStationsTrack(Track aTrack)
    {
        _checkingTrack = true;
        yield return new WaitForEndOfFrame();
        if (aTrack._frontTube != null)
        {
            _loaderCount += 1;
        }
        if (aTrack._middleTube != null)
        {
            _loaderCount += 1;
        }
        if (aTrack._backTube != null)
        {
            _loaderCount += 1;
        }
        if (_checkForward)
        {
            if (aTrack._forwardTrack != null)
            {
                if (aTrack._forwardTrack._bigTrainExit)
                {
                    ReleaseTrain();
                    _checkingTrack = false;
                }
                else
                {
                    if (aTrack._forwardTrackFacesOppositeDirection)
                    {
                        _checkForward = !_checkForward;
                    }
                    StartCoroutine(CountLoadingStationsTrack(aTrack._forwardTrack));
                }
            }
            else
            {
                _checkingTrack = false;
            }
        }
        else
        {
            if (aTrack._backTrack != null)
            {
                if (aTrack._backTrack._bigTrainExit)
                {
                    ReleaseTrain();
                    _checkingTrack = false;
                }
                else
                {
                    if (aTrack._backTrackFacesOppositeDirection)
                    {
                        _checkForward = !_checkForward;
                    }
                    StartCoroutine(CountLoadingStationsTrack(aTrack._backTrack));
                }
            }
            else
            {
                _checkingTrack = false;
            }
        }
    }

    IEnumerator CheckReleaseTruck()
    {
        while (true)
        {
            if (!_checkingTrack)
            {
                if (_trainFullyArrived)
                {
                    if (!_alreadyDidWaitToRelease)
                    {
                        yield return new WaitForSeconds(_playerUpgrades._trainArrivalRate);
                        _alreadyDidWaitToRelease = true;
                    }
                    if (_myTrack != null)
                    {
                        _loaderCount = 0;
                        _checkForward = true;
                        StartCoroutine(CountLoadingStationsTrack(_myTrack));
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    public float GetCurrentWaitTime()
    {
        return _currentWaitTime;
    }

    public void SetCurrentWaitTime(float value)
    {
        _currentWaitTime = value;
    }

    /// <summary>
    /// Ticks the pool, timer and search for this entrance. FixedUpdateBehavior manages the whole
    /// cycle: countdown, search, release and wait for the track to clear.
    /// </summary>
    public void FixedUpdateBehavior()
    {
        // this function is called by the train tunnel entrance manager fixedupdate
        if (_cabooseList.Count < _maxCabooseCount)
        {
            GameObject cabooseCallRelease = Instantiate(_caboosePrefab);
            cabooseCallRelease.gameObject.SetActive(false);
            _cabooseList.Add(cabooseCallRelease.transform.GetComponent<BigTrain>());
        }
        if (_myWire.DetermineConnectionActive())
        {
            _hasBeenRunning = true;
            // Marks the last train as gone only when the entrance track is empty and no engine is
            // held, so a new count can begin.
            if (_myTrack.GetComponent<TrackIDHolder>()._containedTrains.Count == 0 && !_trainFullyArrived && _myTrain == null)
            {
                _trainFullyArrived = true;
            }
            if (!_checkingTrack)
            {
                if (_trainFullyArrived)
                {
                    // The timer only runs while no search is active and the previous train has
                    // cleared.
                    _currentWaitTime -= Time.fixedDeltaTime;
                    // The timer has run out, so a new search starts. The frontier is seeded with
                    // the entrance track, and the visited set and loader count start empty.
                    if ((_currentWaitTime < 0 && !_alreadyDidWaitToRelease))
                    {
                        _alreadyDidWaitToRelease = true;
                        _checkingTrack = true;
                        _currentTraverseTracks.Clear();
                        _traversedTracks.Clear();
                        _loaderCount = 0;
                        _currentTraverseTracks.Add(_myTrack);
                    }
                    // This also fires in the same step as the block above, so the timer restarts
                    // right away. It also covers the first powered step: _alreadyDidWaitToRelease
                    // starts true, so that step only loads the full wait.
                    if (_alreadyDidWaitToRelease && _currentWaitTime < 0)
                    {
                        _alreadyDidWaitToRelease = false;
                        _currentWaitTime = _playerUpgrades._trainArrivalRate;
                        _cachedTotalTime = _currentWaitTime;
                    }
                }
            }
            else if (_checkingTrack && _trainFullyArrived && _myTrack.GetComponent<TrackIDHolder>()._containedTrains.Count == 0)
            {
                // traverse entire track connection
                _foundExit = false;
                CheckTrack(_myTrack);
            }
        }
        else
        {
            // The audio shutdown runs once, on the step where power drops after having been on.
            if (_hasBeenRunning)
            {
                Camera.main.transform.GetComponent<ShutDownAudioMain>().ShutDownAudio();
                _hasBeenRunning = false;
            }
            // Losing power abandons any search in progress and refills the timer. Restoring power
            // therefore always starts with a full wait.
            _alreadyDidWaitToRelease = false;
            _currentWaitTime = _playerUpgrades._trainArrivalRate;
            _cachedTotalTime = _currentWaitTime;
            _checkingTrack = false;
            _currentTraverseTracks.Clear();
            _traversedTracks.Clear();
            _loaderCount = 0;
        }
    }

    public float GetTotalTimeTruck()
    {
        return _cachedTotalTime;
    }

    public float GetCurrentTimeTruck()
    {
        return _currentWaitTime;
    }

    /// <summary>
    /// Expands every track in the frontier to its forward and back neighbours that have not been
    /// reached yet, marking them in _traversedTracks. For each newly reached neighbour that is not
    /// an exit, the loader tubes of the track being expanded, t, are added to _loaderCount. For
    /// example, a track with two tubes and two new non-exit neighbours adds 4. Reaching an exit
    /// stops the rest of this level.
    /// </summary>
    private void CheckTrack(Track passedTrack)
    {
        _foundExit = false;
        _newCurrentTraverseTracks.Clear();
        foreach (Track t in _currentTraverseTracks)
        {
            if (t != null)
            {
                if (t._forwardTrack != null && !_traversedTracks.ContainsKey(t._forwardTrack.transform.GetInstanceID()))
                {
                    _newCurrentTraverseTracks.Add(t._forwardTrack);
                    _traversedTracks.Add(t._forwardTrack.transform.GetInstanceID(), t._forwardTrack);
                    if (t._forwardTrack._bigTrainExit)
                    {
                        _foundExit = true;
                        // The break only leaves the foreach. _foundExit then decides the outcome
                        // below.
                        break;
                    }
                    else
                    {
                        if (t._frontTube != null)
                        {
                            _loaderCount++;
                        }
                        if (t._middleTube != null)
                        {
                            _loaderCount++;
                        }
                        if (t._backTube != null)
                        {
                            _loaderCount++;
                        }
                    }
                }
                if (t._backTrack != null && !_traversedTracks.ContainsKey(t._backTrack.transform.GetInstanceID()))
                {
                    _newCurrentTraverseTracks.Add(t._backTrack);
                    _traversedTracks.Add(t._backTrack.transform.GetInstanceID(), t._backTrack);
                    if (t._backTrack._bigTrainExit)
                    {
                        _foundExit = true;
                        break;
                    }
                    else
                    {
                        if (t._frontTube != null)
                        {
                            _loaderCount++;
                        }
                        if (t._middleTube != null)
                        {
                            _loaderCount++;
                        }
                        if (t._backTube != null)
                        {
                            _loaderCount++;
                        }
                    }
                }
            }
        }
        if (_foundExit)
        {
            // An exit was reached, so the search ends. The train counts as not yet arrived until
            // the track clears, and the release happens at once.
            _checkingTrack = false;
            _trainFullyArrived = false;
            _alreadyDidWaitToRelease = false;
            ReleaseTrains();
        }
        else
        {
            // An empty next level means no exit can be reached, so the search stops. The timer
            // keeps running and starts a new search later.
            if (_newCurrentTraverseTracks.Count < 1)
            {
                _checkingTrack = false;
            }
            else
            {
                // The next level is copied because _newCurrentTraverseTracks is cleared at the
                // start of the next call.
                _currentTraverseTracks = new List<Track>(_newCurrentTraverseTracks);
            }
        }
    }

    /// <summary>
    /// Builds and launches the train. An existing engine is reset to start at bezier time 0 with
    /// speed building up from 0. Cars are then added from the pool until the length target is met.
    /// If no engine exists, a new one is instantiated, and the method calls itself once more, which
    /// takes the first branch.
    /// </summary>
    private void ReleaseTrains()
    {
        if (_myTrain != null)
        {
            _myTrain._myEntrance = this;
            _myTrain._movingForward = true;
            _myTrain._bezierTime = 0;
            _myTrain._buildUpSpeed = 0;
            _myTrain._speedUp = true;
            _myTrain._slowDown = false;
            _myTrain._turnOnExpectingTransferTrackSwitch = false;
            _myTrain._currentTrack = _myTrack;
            _myTrain.transform.position = _myTrack._directionArrows[0].transform.position;
            _myTrain.transform.rotation = _myTrack._directionArrows[0].transform.rotation;
            int trainLength = _myTrain.BigTrainLength();

            // A floor of three loaders gives trains of at least ceil(3 * 1.2) = 4 cars.
            if (_loaderCount < 3)
            {
                _loaderCount = 3;
            }

            // The engine is registered with the track's ID holder and the TrainManager before cars
            // are added. The Add call is guarded because a reused engine may already be listed.
            _myTrack.transform.GetComponent<TrackIDHolder>().SpreadNewTrain(_myTrain.transform.GetInstanceID(), _myTrain.transform.gameObject);
            if (!Camera.main.transform.GetComponent<TrainManager>()._trainDict.ContainsKey(_myTrain.transform.GetInstanceID()))
            {
                Camera.main.transform.GetComponent<TrainManager>()._trainDict.Add(_myTrain.transform.GetInstanceID(), (Train)_myTrain.transform.GetComponent<BigTrain>());
            }

            // Destroyed pool entries are replaced in place with fresh inactive cabooses, so the
            // pool index still matches the car's position in the chain.
            for (int c = 0; c < _cabooseList.Count; c++)
            {
                if (_cabooseList[c] == null)
                {
                    _cabooseList.RemoveAt(c);
                    GameObject cabooseCallRelease = Instantiate(_caboosePrefab);
                    cabooseCallRelease.gameObject.SetActive(false);
                    _cabooseList.Insert(c, cabooseCallRelease.transform.GetComponent<BigTrain>());
                }
            }

            BigTrain backMostCaboose = null;

            // The target length is ceil(_loaderCount * 1.2), capped at _maxCabooseCount. For
            // example, 5 loaders give ceil(6.0) = 6 cars and 7 loaders give ceil(8.4) = 9.
            while (trainLength < Mathf.CeilToInt(_loaderCount*1.2f)
                && trainLength < _maxCabooseCount)
            {
                // The engine returns its current last car, and the new caboose is hooked behind
                // it. The chain therefore grows one car at a time from the back.
                BigTrain currentCaboose = _myTrain.PrepareBigTrainReleaseReturnCaboose();

                BigTrain newCaboose = _cabooseList[trainLength].GetComponent<BigTrain>();

                if (currentCaboose != null)
                {
                    // Audio source transforms are moved under this entrance's audio tile, and
                    // further down they are placed at their cars' positions.
                    currentCaboose.transform.GetComponent<BigTrain>()._myAudioSourceTransform.SetParent(transform.GetComponent<AudioRegister>()._myAudioTile);
                }
                if (newCaboose != null)
                {
                    newCaboose.transform.GetComponent<BigTrain>()._myAudioSourceTransform.SetParent(transform.GetComponent<AudioRegister>()._myAudioTile);
                }
                newCaboose._caboose = true;
                newCaboose._myEntrance = this;
                currentCaboose._caboose = false;

                currentCaboose._attachedTrainBehind = newCaboose;

                newCaboose._attachedTrainInFront = currentCaboose;
                newCaboose._trainInFront = true;
                newCaboose._frontTrain = _myTrain;
                newCaboose._slowDown = false;
                newCaboose._turnOnExpectingTransferTrackSwitch = false;
                // Every car starts at the same point, the first direction arrow, as the engine
                // does.
                newCaboose.transform.position = _myTrack._directionArrows[0].transform.position;
                newCaboose.transform.rotation = _myTrack._directionArrows[0].transform.rotation;
                if (currentCaboose != null)
                {
                    currentCaboose.transform.GetComponent<BigTrain>()._myAudioSourceTransform.position = currentCaboose.transform.position;
                }
                if (newCaboose != null)
                {
                    newCaboose.transform.GetComponent<BigTrain>()._myAudioSourceTransform.position = newCaboose.transform.position;
                }
                // Contents left in a pooled caboose from an earlier run are destroyed before it is
                // reused.
                newCaboose.transform.GetComponent<BasicContainer>().DestroyMyContent();
                newCaboose.transform.gameObject.SetActive(true);
                _myTrack.transform.GetComponent<TrackIDHolder>().SpreadNewTrain(newCaboose.transform.GetInstanceID(), newCaboose.transform.gameObject);
                backMostCaboose = newCaboose;
                trainLength++;
                if (!Camera.main.transform.GetComponent<TrainManager>()._trainDict.ContainsKey(newCaboose.transform.GetInstanceID()))
                {
                    Camera.main.transform.GetComponent<TrainManager>()._trainDict.Add(newCaboose.transform.GetInstanceID(), (Train)newCaboose.transform.GetComponent<BigTrain>());
                }
            }
            if (backMostCaboose != null)
            {
                // Clearing the behind link on the last car ends the chain, so TurnOnRelevantTrains
                // marks that car as the caboose.
                backMostCaboose._attachedTrainBehind = null;
                backMostCaboose.transform.GetComponent<BigTrain>()._myAudioSourceTransform.SetParent(transform.GetComponent<AudioRegister>()._myAudioTile);
            }
            // shove engine back on track
            _myTrain.transform.position = _myTrack._directionArrows[0].transform.position;
            _myTrain.transform.rotation = _myTrack._directionArrows[0].transform.rotation;
            _myTrain.SendEngineBack(_myTrain);
            _myTrain.gameObject.SetActive(true);
            _myTrain.UpdateFrontTrain(_myTrain);
            _myTrain.TurnOnTrainsIterate();
            _myTrack.transform.GetComponent<TrackIDHolder>().SpreadNewTrain(_myTrain.transform.GetInstanceID(), _myTrain.transform.gameObject);
            TurnOnRelevantTrains(_myTrain);
        }
        else
        {
            GameObject newEngine = Instantiate(_enginePrefab, _myTrack._directionArrows[0].transform.position, _myTrack._directionArrows[0].transform.rotation);
            BigTrain enginePrep = newEngine.GetComponent<BigTrain>();
            enginePrep._myEntrance = this;
            enginePrep._movingForward = true;
            enginePrep._bezierTime = 0f;
            enginePrep._buildUpSpeed = 0f;
            enginePrep._speedUp = true;
            enginePrep._slowDown = false;
            enginePrep._currentTrack = _myTrack;
            _myTrain = enginePrep;
            ReleaseTrains();
        }
    }

    private void OnDestroy()
    {
        if (_myManager != null)
        {
            // The entrance is queued in the manager's removal dictionary rather than taken out of
            // _trainDict here. The null check covers a manager that has already gone.
            _myManager._removeTrainDict.Add(transform.GetInstanceID(), this);
        }
        RemoveSelfFromSurroundingEntrances();
    }
}
