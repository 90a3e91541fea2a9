/*
 * Links a truck track piece to neighbouring truck tracks found by physics overlap at its two ends,
 * records whether each neighbour runs the opposite way, and keeps an on/off state plus the item
 * types it reports as a load station. Start sets up the direction arrows, can attach a claw track
 * found above the piece, and for pieces not made by the player schedules CheckForTrackUpdate for a
 * later frame. CheckForTrackUpdate fills empty forward and back links, asks each new neighbour to
 * re-check so it can link back, then moves the shared end arrows to their midpoint.
 * SetItemTypeAndReportPriority and AcceptAllTypesPitStopItems rebuild the accepted-item dictionary
 * and the report list together. OnDestroy releases matching neighbour occupancy and destroys the
 * detached claw track and meshes.
 */
using System.Collections.Generic;
using UnityEngine;

public class TruckTrack : Track
{

	public bool _allowTruckReport = true;

	public bool _ignoreOccupancyOnThisTrack = false;

	public TruckTrack _positionSetterForClawTrack;

	/// <summary>
	/// Root object of the claw track tied to this piece; Awake detaches it from this transform, so
	/// OnDestroy must destroy it explicitly or it would outlive the track.
	/// </summary>
	public GameObject _currentClawTrackTrack;

	public bool _findsClawTrainTrackOnStart = false;

	public bool _truckTunnelExit = false;
	public bool _truckTunnelEntrance = false;

	public bool _isSingleTrack = false;

	public bool _truckClaimed = false;

	public List<TruckTrack> _myTruckLoadStationsForward = new List<TruckTrack>();
	public List<TruckTrack> _myTruckTracksForward = new List<TruckTrack>();
	public List<TruckTrack> _myTruckLoadStationsBack = new List<TruckTrack>();
	public List<TruckTrack> _myTruckTracksBack = new List<TruckTrack>();

	public bool _isLoadStation = false;
	public bool _connectLoadStationEntrance = false;
	public bool _connectLoadStationExit = false;
	private TruckTunnelEntrance _attachedTunnelEntrance;

	public TruckTunnelExit _attachedTunnelExit;

	public Vector3 _clawTrackSetPosition = new Vector3();
	public Quaternion _clawTrackSetRotation = new Quaternion();

	private TruckTunnelEntrance _mainTunnelEntrance;

	/// <summary>
	/// Backing value for _isOn; a piece starts on unless a load station's Start call sets a report
	/// priority of 0.
	/// </summary>
	private bool _onValue = true;

	public bool _setup = false;

	public bool _foundBackwardTracks = false;
    public bool _foundForwardTracks = false;

    public bool _loadStationEntrance = false;
    public bool _isPreLoadStationTrack = false;
    public string _loadStationItemType = string.Empty;
    public bool _setItemTypeAndReportPriorityStart = true;

    public bool _trackRedirectCaresAboutBack = false;

    public bool _trackRedirectCaresAboutFront = false;

    public TruckTrack _trackRedirect;
    public TruckTrack _trackRedirectLoadStationEntrance;

    public GameObject _redModel;    //model showing it is off

    public GameObject _testSphere;

    public TruckTunnelEntrance _myTruckTunnelEntrance;
    public TruckTrack _myLoadStation;

    /// <summary>
    /// Each mesh listed here gets DestroyMe when this track is destroyed.
    /// </summary>
    public List<TrainMesh> _destroyMeshList = new List<TrainMesh>();

    public GameObject _offModel;    //used for on off functionality

    public bool _trackRedirectFacesMyDirection = true;

    public bool _pitStopEntranceExit = false;

    public Truck _currentlyOccupyingTruck = null;

    /// <summary>
    /// When set, the orientation checks in CheckForTrackUpdate treat a neighbour as pointing at
    /// this piece if its link points at this track instead, and this track is re-checked along with
    /// this one.
    /// </summary>
    public TruckTrack _loadEntranceCorrespondingTrack = null;

    /// <summary>
    /// Keys are the accepted item types; every entry added in this class maps to true, and the keys
    /// mirror _itemTypesToReport.
    /// </summary>
    public Dictionary<string, bool> _acceptedResourceDict = new Dictionary<string, bool>();

    public List<string> _itemTypesToReport = new List<string>();    //list of item types this will report for pit stop if this is a load track
    /// <summary>
    /// A value of 0 turns the piece off in SetItemTypeAndReportPriority; any other value turns it
    /// on.
    /// </summary>
    public int _reportPriority = 3;

    /// <summary>
    /// Setting false shows _offModel and setting true hides it; with no _offModel only the stored
    /// value changes.
    /// </summary>
    public bool _isOn {
        get { return _onValue; }
        set {
            if (value) {
                if(_offModel != null) {
                    _offModel.gameObject.SetActive(false);
                }
            } else {
                if(_offModel != null) {
                    _offModel.gameObject.SetActive(true);
                }
            }
            _onValue = value;
        }
    }

    public void TurnOnTruckReport() {
        _allowTruckReport = true;
    }

    public void TurnOffTruckReport() {
        _allowTruckReport = false;
    }

    /// <summary>
    /// Detaching here keeps the claw track's world position independent of this piece from the
    /// first frame onwards.
    /// </summary>
    private void Awake() {
        if (_currentClawTrackTrack != null) {
            _currentClawTrackTrack.transform.SetParent(null);
        }
    }

    private void Start()
    {
        SetUpDirectionArrows();
        if (_findsClawTrainTrackOnStart) {
            // Searches a box with half extents of 1 centred 5 units above the piece, and keeps the
            // root object of the first collider whose ClawTrack is marked as part of a truck
            // track.
            foreach (Collider c in Physics.OverlapBox(transform.position + new Vector3(0, 5, 0), new Vector3(1, 1, 1))) {
                if (c.transform.GetComponent<ClawTrack>() != null && c.transform.GetComponent<ClawTrack>()._partOfTruckTrack) {
                    _currentClawTrackTrack = c.transform.root.gameObject;
                    break;
                }
            }
        }

        // Pieces not made by the player link up through the delayed check and register their mesh
        // here.
        if (!_playerMade) {
            CheckForTrackUpdateInvoke();
            if (_trackMesh!=null) {
                _trackMesh.RegisterMesh();
            }
        }
        GetArcLength();
        // Load stations that opt in start with no item types and priority 0, which leaves them off
        // with the red model shown.
        if(_isLoadStation && _setItemTypeAndReportPriorityStart) {
            List<string> itemTypesToReport = new List<string>();
            SetItemTypeAndReportPriority(itemTypesToReport, 0);
        }
    }
    /// <summary>
    /// Records the current frame so the delayed call can tell whether a frame has passed.
    /// </summary>
    override public void CheckForTrackUpdateInvoke() {
        _invokeCallFrame = Time.frameCount;
        Invoke("CheckForTrackUpdateFrameCountDelay", 0.01f);
    }
    /// <summary>
    /// Runs CheckForTrackUpdate only once the frame count is past the recorded frame; otherwise it
    /// retries after 0.1 s, so linking never happens in the frame it was requested.
    /// </summary>
    override public void CheckForTrackUpdateFrameCountDelay() {
        if (Time.frameCount > _invokeCallFrame) {
            CheckForTrackUpdate();
        } else {
            Invoke("CheckForTrackUpdateFrameCountDelay", 0.1f);
        }
    }

    private void OnDestroy() {
        // Releases the neighbours, and their _xRoad, only when they hold the same occupant id as
        // this piece, so a neighbour claimed by another occupant keeps its claim.
        if (_occupant != string.Empty) {
            if (_forwardTrack != null && _forwardTrack._occupant == _occupant) {
                _forwardTrack._occupant = string.Empty;
                if (_forwardTrack._xRoad != null && _forwardTrack._xRoad._occupant == _occupant) {
                    _forwardTrack._xRoad._occupant = string.Empty;
                }
            }
            if (_backTrack != null && _backTrack._occupant == _occupant) {
                _backTrack._occupant = string.Empty;
                if(_backTrack._xRoad != null && _backTrack._xRoad._occupant == _occupant) {
                    _backTrack._xRoad._occupant = string.Empty;
                }
            }
        }

        if (transform.GetComponent<TrackIDHolder>() != null) {
            transform.GetComponent<TrackIDHolder>().DestroyBehavior();
        }

        if (_currentClawTrackTrack != null) {
            Destroy(_currentClawTrackTrack);
        }

        foreach (TrainMesh t in _destroyMeshList) {
            t.DestroyMe();
        }

        SetFrontBackTransformHolders(false);
        // If scaffolding has an active model, that model is destroyed instead of _trackMesh.
        if (_myScaffolding != null) {
            if (_myScaffolding._currentlyActiveModel == null) {
                if (_trackMesh != null) {
                    _trackMesh.DestroyMe();
                }
            } else {
                _myScaffolding._currentlyActiveModel.DestroyMe();
            }
        } else {
            if(_trackMesh != null) {
                _trackMesh.DestroyMe();
            }
        }
    }

    override public void CheckForTrackUpdate() {
        // While this flag is set, the _xRoad and corresponding-track calls below skip a track that
        // is already evaluating, which stops two tracks from calling each other without end.
        _currentEvaluatingCheckForTrackUpdate = true;

        SetUpDirectionArrows();
        if (_xRoad != null && !_xRoad._currentEvaluatingCheckForTrackUpdate) {
            _xRoad.CheckForTrackUpdate();
        }
        if(_loadEntranceCorrespondingTrack != null && !_loadEntranceCorrespondingTrack._currentEvaluatingCheckForTrackUpdate) {
            _loadEntranceCorrespondingTrack.CheckForTrackUpdate();
        }
        if (_forwardTrack == null) {
            // The probe is a sphere of radius 0.45 centred 0.5 units beyond the forward arrow
            // (index 4), limited to _trackMask.
            Collider[] hitColliders = Physics.OverlapSphere(_directionArrows[4].transform.position + _directionArrows[4].transform.forward * 0.5f, 0.45f, _trackMask);
            foreach (Collider c in hitColliders) {
                // The piece's own collider is skipped, and a candidate must be a TruckTrack of the
                // same _trackTypeInt that ShouldConnect accepts.
                if (c.transform.GetInstanceID() != transform.GetInstanceID()) {
                    TruckTrack ft = c.GetComponent<TruckTrack>();
                    if (ft != null && ft._trackTypeInt == _trackTypeInt) {
                        if (ShouldConnect(ft, _directionArrows[4].transform)) {
                            // After linking, the neighbour re-checks so it can fill its own empty
                            // link back to this piece, and its redirect track re-checks as well.
                            transform.GetComponent<TrackForwardBackwardTransformHolder>()._forwardSpotTaken = true;
                            _forwardTrack = ft;
                            ft.CheckForTrackUpdate();
                            if (_forwardTrack.transform.GetComponent<TruckTrack>() != null && _forwardTrack.transform.GetComponent<TruckTrack>()._trackRedirect != null) {
                                _forwardTrack.transform.GetComponent<TruckTrack>()._trackRedirect.CheckForTrackUpdate();
                            }
                            // Only the first accepted collider is linked.
                            break;
                        }
                    }
                }
            }
        }
        // Same search as the forward one, centred 0.5 units behind the back arrow (index 0).
        if (_backTrack == null) {
            Collider[] hitColliders2 = Physics.OverlapSphere(_directionArrows[0].transform.position - _directionArrows[0].transform.forward * 0.5f, 0.45f, _trackMask);
            foreach (Collider c in hitColliders2) {
                if (c.transform.GetInstanceID() != transform.GetInstanceID()) {
                    TruckTrack bt = c.GetComponent<TruckTrack>();
                    if (bt != null && bt._trackTypeInt == _trackTypeInt) {
                        if (ShouldConnect(bt, _directionArrows[0].transform)) {
                            transform.GetComponent<TrackForwardBackwardTransformHolder>()._backSpotTaken = true;
                            _backTrack = bt;
                            bt.CheckForTrackUpdate();
                            if (_backTrack.transform.GetComponent<TruckTrack>() != null && _backTrack.transform.GetComponent<TruckTrack>()._trackRedirect != null) {
                                _backTrack.transform.GetComponent<TruckTrack>()._trackRedirect.CheckForTrackUpdate();
                            }
                            break;
                        }
                    }
                }
            }
        }

        SetFrontBackTransformHolders(true);
        if (_forwardTrack!=null) {
            // Reset before the test below so the flag only stays true while the neighbour still
            // meets this piece end to end.
            _forwardTrackFacesOppositeDirection = false;
            // The neighbour's forward link points back here, so the two pieces meet forward end to
            // forward end and run in opposite directions.
            if(_forwardTrack._forwardTrack != null && ((_loadEntranceCorrespondingTrack == null) ? (_forwardTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID()) : (_forwardTrack._forwardTrack.transform.GetInstanceID() == _loadEntranceCorrespondingTrack.transform.GetInstanceID()))) {
                _forwardTrack.SetUpDirectionArrows();
                Transform thisForwardDirection = _directionArrows[4].transform;
                Transform foundForwardDirection = _forwardTrack._directionArrows[4].transform;
                // Both arrows move to the midpoint, e.g. arrows at (0,0,0) and (0,0,0.2) both end
                // at (0,0,0.1), so the two pieces share one joint position.
                Vector3 _averagePos = (thisForwardDirection.transform.position + foundForwardDirection.transform.position) / 2;
                thisForwardDirection.transform.position = _averagePos;
                foundForwardDirection.transform.position = _averagePos;
                thisForwardDirection.SetParent(transform);
                foundForwardDirection.transform.SetParent(_forwardTrack.transform);

                _forwardTrackFacesOppositeDirection = true;

                // A redirect track facing the same way copies this result onto its forward flag;
                // one facing the other way sets its back flag instead.
                if(_trackRedirect != null && _trackRedirectCaresAboutFront) {
                    if (_trackRedirectFacesMyDirection) {
                        _trackRedirect._forwardTrackFacesOppositeDirection = true;
                    } else {
                        _trackRedirect._backTrackFacesOppositeDirection = false;
                    }
                }
            }

            // The neighbour's back link points here, so the pieces meet forward to back, run the
            // same way, and _forwardTrackFacesOppositeDirection stays false.
            if (_forwardTrack._backTrack != null && ((_loadEntranceCorrespondingTrack == null) ? (_forwardTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID()) : (_forwardTrack._backTrack.transform.GetInstanceID() == _loadEntranceCorrespondingTrack.transform.GetInstanceID()))) {
                _forwardTrack.SetUpDirectionArrows();
                Transform thisForwardDirection = _directionArrows[4].transform;
                Transform foundForwardDirection = _forwardTrack._directionArrows[0].transform;
                Vector3 _averagePos = (thisForwardDirection.transform.position + foundForwardDirection.transform.position) / 2;
                thisForwardDirection.transform.position = _averagePos;
                foundForwardDirection.transform.position = _averagePos;
                thisForwardDirection.SetParent(transform);
                foundForwardDirection.transform.SetParent(_forwardTrack.transform);
                foundForwardDirection.transform.SetSiblingIndex(1);

                if (_trackRedirect != null && _trackRedirectCaresAboutFront) {
                    if (_trackRedirectFacesMyDirection) {
                        _trackRedirect._forwardTrackFacesOppositeDirection = false;
                    } else {
                        _trackRedirect._backTrackFacesOppositeDirection = true;
                    }
                }
            }
        }
        // Mirrors the forward handling for the back end: a neighbour whose forward link points
        // here runs the same way, and one whose back link points here runs the opposite way.
        if (_backTrack!=null) {
            _backTrackFacesOppositeDirection = false;
            if (_backTrack._forwardTrack != null && ((_loadEntranceCorrespondingTrack == null) ? (_backTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID()) : (_backTrack._forwardTrack.transform.GetInstanceID() == _loadEntranceCorrespondingTrack.transform.GetInstanceID()))) {
                _backTrack.SetUpDirectionArrows();
                Transform thisBackDirection = _directionArrows[0].transform;
                Transform foundBackDirection = _backTrack._directionArrows[4].transform;
                Vector3 _averagePos = (thisBackDirection.transform.position + foundBackDirection.transform.position) / 2;
                thisBackDirection.transform.position = _averagePos;
                foundBackDirection.transform.position = _averagePos;
                thisBackDirection.SetParent(transform);
                thisBackDirection.SetSiblingIndex(1);
                foundBackDirection.transform.SetParent(_backTrack.transform);

                if (_trackRedirect != null && _trackRedirectCaresAboutBack) {
                    if (_trackRedirectFacesMyDirection) {
                        _trackRedirect._backTrackFacesOppositeDirection = false;
                    } else {
                        _trackRedirect._forwardTrackFacesOppositeDirection = true;
                    }
                }
            }

            // Back end meets back end, so the two pieces run in opposite directions.
            if (_backTrack._backTrack != null && ((_loadEntranceCorrespondingTrack == null) ? (_backTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID()) : (_backTrack._backTrack.transform.GetInstanceID() == _loadEntranceCorrespondingTrack.transform.GetInstanceID()))) {
                _backTrack.SetUpDirectionArrows();
                Transform thisBackDirection = _directionArrows[0].transform;
                Transform foundBackDirection = _backTrack._directionArrows[0].transform;
                Vector3 _averagePos = (thisBackDirection.transform.position + foundBackDirection.transform.position) / 2;
                thisBackDirection.transform.position = _averagePos;
                foundBackDirection.transform.position = _averagePos;
                thisBackDirection.SetParent(transform);
                foundBackDirection.transform.SetParent(_backTrack.transform);
                thisBackDirection.transform.SetSiblingIndex(1);
                foundBackDirection.transform.SetSiblingIndex(1);
                
                _backTrackFacesOppositeDirection = true;

                if (_trackRedirect != null && _trackRedirectCaresAboutBack) {
                    if (_trackRedirectFacesMyDirection) {
                        _trackRedirect._backTrackFacesOppositeDirection = true;
                    } else {
                        _trackRedirect._forwardTrackFacesOppositeDirection = false;
                    }
                }
            }
        }

        // Cleared only at the end, so re-entrant calls made during the update still see this track
        // as busy.
        _currentEvaluatingCheckForTrackUpdate = false;
    }

    public void SetItemTypeAndReportPriority(List<string> newItemTypes, int newReportPriority) {
        // Copies the list so later changes to the caller's list do not alter what this piece
        // reports.
        _itemTypesToReport = new List<string>(newItemTypes);
        _reportPriority = newReportPriority;
        // Priority 0 turns the piece off and any other value turns it on; the red model below is
        // shown only while it is off.
        _isOn = (_reportPriority == 0) ? false : true;

        if (_redModel != null) {
            if (_isOn) {
                _redModel.gameObject.SetActive(false);
            } else {
                _redModel.gameObject.SetActive(true);
            }
        }
        // The dictionary is rebuilt from the copied list; a duplicate item type in newItemTypes
        // makes Dictionary.Add throw.
        _acceptedResourceDict.Clear();
        foreach (string s in _itemTypesToReport) {
            _acceptedResourceDict.Add(s, true);
        }
    }

    /// <summary>
    /// Fills the dictionary with 18 fixed item types but leaves _reportPriority and _isOn
    /// unchanged.
    /// </summary>
    public void AcceptAllTypesPitStopItems() {
        _acceptedResourceDict.Clear();
        _acceptedResourceDict.Add("Ash", true);
        _acceptedResourceDict.Add("Ethanol", true);
        _acceptedResourceDict.Add("Grain Meal", true);
        _acceptedResourceDict.Add("Red Grain", true);
        _acceptedResourceDict.Add("Green Grain", true);
        _acceptedResourceDict.Add("Red Grass", true);
        _acceptedResourceDict.Add("Green Grass", true);
        _acceptedResourceDict.Add("Gold Fuel", true);
        _acceptedResourceDict.Add("Capacitors", true);
        _acceptedResourceDict.Add("Steel Plates", true);
        _acceptedResourceDict.Add("Oil", true);
        _acceptedResourceDict.Add("Gold", true);
        _acceptedResourceDict.Add("Iron", true);
        _acceptedResourceDict.Add("Coal", true);
        _acceptedResourceDict.Add("Crude Oil", true);
        _acceptedResourceDict.Add("Gold Ore", true);
        _acceptedResourceDict.Add("Iron Ore", true);
        _acceptedResourceDict.Add("Coal Ore", true);
        // The report list is rebuilt from the dictionary keys so both keep the same set of item
        // types.
        _itemTypesToReport.Clear();
        foreach(string s in _acceptedResourceDict.Keys) {
            _itemTypesToReport.Add(s);
        }
    }
}
