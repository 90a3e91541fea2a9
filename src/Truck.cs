/*
 * Drives a truck along a network of track pieces, keeping per-piece occupancy strings current so
 * trucks queue behind one another, and parks it at load stations where conveyor stations fill its
 * box slots. Each physics tick FixedUpdateBehavior either calls Movement, waits for a forced stop
 * to clear, or, while parked, recounts boxes and leaves once every slot is full. Movement advances
 * a normalized position along the current piece and calls RegisterIDAndStop to claim or wait for
 * the next piece. When it crosses a piece end it hands over to the neighbour, and it may redirect
 * into a load station entrance instead. Parking wires the slots to claw tracks through
 * AllLoadStationReport and SetLoadStationClawTracks, and leaving undoes that wiring. Reaching a
 * tunnel exit sells the boxes, and Reset then returns the truck to its entrance pool or destroys
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Truck reuses the Train base state (_currentTrack, _bezierTime, _movingForward and the speed
/// flags) and names itself on tracks by _myOccupantID, the string form of its instance ID. Every
/// occupancy check in this class compares a track's _occupant with that string, and string.Empty
/// means the piece is free.
/// </summary>
public class Truck : Train
{
    //made public for the truckmanager script build truck to be able to assign a tunnel piece to a newly made train
    public TruckTunnelEntrance _myEntrance;

    public int _cargoSatisfied = 0;
    int _cargoToSatisfy = 6;

    public int _desiredLoadEntrance = 0;

    public int _claimedLoadStation = -1;
    /// <summary>
    /// Slot order matters. SetLoadStationClawTracks maps indices 0 to 5 onto specific claw tracks
    /// and ignores higher indices. Movement reads index 0 to judge whether the truck is still
    /// empty, so the list needs at least one entry on load-station and entrance pieces. The truck
    /// counts as full when the number of slots holding a box equals Count.
    /// </summary>
    public List<ConveyorUnloadingStation> _myLoadStations = new List<ConveyorUnloadingStation>();

    GoalManager _manager;

    /// <summary>
    /// Resolved from the main camera in Awake. Its _trainDict maps instance IDs to trains, and it
    /// is how occupant strings found on tracks are turned back into Train objects.
    /// </summary>
    TrainManager _myTrainManager;

    public List<GameObject> _boxHoldingLocations = new List<GameObject>();

    /// <summary>
    /// Divided by the current piece's _arcLength in RegisterIDAndStop, so it is in the same units
    /// as arc length. On a piece of length 3 it moves the look-ahead point by 0.25 of the piece.
    /// </summary>
    float _halfTruckLength = 0.75f;

    float _registerOccupiedDistance = 1.00f;

    /// <summary>
    /// Number of slots currently holding a box. It is recounted in Start and on every tick while
    /// the truck is parked. DetectLockUp only considers a lock-up for a truck holding exactly 6.
    /// </summary>
    int _loadedBoxes = 0;

    public float _leaveTimerSet = 300.00f;
    /// <summary>
    /// Gates load-station behaviour. LoadStationBehavior only parks while this is above 1. Movement
    /// only slows for a load station, or redirects into one, while it is above 0.
    /// </summary>
    public float _currentLeaveTimer = 300.00f;

    /// <summary>
    /// Counts the slots that already hold a box before the first tick, so a truck spawned with
    /// cargo starts with the right total.
    /// </summary>
    void Start()
    {
        _loadedBoxes = 0;
        foreach (ConveyorUnloadingStation convo in _myLoadStations)
        {
            if (convo != null && convo._myBox != null)
            {
                _loadedBoxes += 1;
            }
        }
    }


    /// <summary>
    /// Sets the flags to speed up only while the built-up speed is still below _maxSpeed. At or
    /// above it, the flags are left as they are.
    /// </summary>
    void ArtificialSpeedup()
    {
        if (_buildUpSpeed < _maxSpeed)
        {
            _speedUp = true;
            _slowDown = false;
        }
    }

    /// <summary>
    /// Registers the truck with the TrainManager and sets its occupant ID before any tick runs,
    /// because every occupancy check and trainDict lookup depends on both.
    /// </summary>
    void Awake()
    {
        CheckForTrain();
        // _frontTrain is filled here only when CheckForTrain left it null. _attachedTrainInFront
        // is always recomputed.
        if(_frontTrain == null)
        {
            _frontTrain = GetFrontTrain();
        }

        _attachedTrainInFront = GetFrontTrain();
        // The two scalers always sum to 1. For example, a _largeValueScaler of 0.8 gives a small
        // scaler of 0.2.
        _smallValueScaler = 1.00f - _largeValueScaler;

        _myTrainManager = Camera.main.transform.GetComponent<TrainManager>();
        // Keyed by instance ID. Dictionary.Add throws if that key is already present.
        _myTrainManager._trainDict.Add(transform.GetInstanceID(), this);
        _trackDataManager = Camera.main.transform.GetComponent<TrackDataManger>();
        _myContainer = transform.GetComponent<BasicContainer>();

        // The same string becomes the GameObject's name and is what tracks store in _occupant.
        // DetermineForwardTruckFacesIntoMe and DetectLockUp parse it back to an int to look the
        // truck up in _trainDict.
        _myOccupantID = transform.GetInstanceID().ToString();
        transform.name = _myOccupantID;
    }

    /// <summary>
    /// Releases the occupancy claims this truck may hold around its current piece and deregisters
    /// it. The current piece is cleared unconditionally. The neighbours and their crossings are
    /// cleared only when they carry this truck's ID, so claims that belong to another truck
    /// survive.
    /// </summary>
    void OnDestroy()
    {
        if(_currentTrack != null)
        {
            _currentTrack._occupant = string.Empty;
            if(_currentTrack._forwardTrack != null && _currentTrack._forwardTrack._occupant == _myOccupantID)
            {
                _currentTrack._forwardTrack._occupant = string.Empty;
                if(_currentTrack._forwardTrack._xRoad != null && _currentTrack._forwardTrack._xRoad._occupant == _myOccupantID)
                {
                    _currentTrack._forwardTrack._xRoad._occupant = string.Empty;
                }
            }
            if(_currentTrack._backTrack != null && _currentTrack._backTrack._occupant == _myOccupantID)
            {
                _currentTrack._backTrack._occupant = string.Empty;
                if(_currentTrack._backTrack._xRoad != null && _currentTrack._backTrack._xRoad._occupant == _myOccupantID)
                {
                    _currentTrack._backTrack._xRoad._occupant = string.Empty;
                }
            }
        }
        // Camera.main is null when no camera tagged MainCamera is present. Removal is queued
        // through _trainDictRemoveRequesters rather than made on _trainDict here, and that Add
        // throws on a duplicate key.
        if(Camera.main != null)
        {
            Camera.main.transform.GetComponent<TrainManager>()._trainDictRemoveRequesters.Add(transform.GetInstanceID(), this);
        }
        // Movement reparents the audio source onto track audio tiles, so it is not a child of the
        // truck and must be destroyed separately.
        if(_myAudioSourceTransform != null)
        {
            Destroy(_myAudioSourceTransform.gameObject);
        }
        // Tells the piece's TrackIDHolder to drop this truck's instance ID.
        if(_currentTrack != null && _currentTrack.transform.GetComponent<TrackIDHolder>() != null && _currentTrack.transform.GetComponent<TrackIDHolder>() != null)
        {
            _currentTrack.transform.GetComponent<TrackIDHolder>().RemoveTrain(transform.GetInstanceID());
        }
    }

    /// <summary>
    /// Resolves a meeting with the truck whose occupant ID is passed, but only when that truck is
    /// heading into this one. Both sides of the current piece are searched for a tunnel entrance.
    /// Moving forward, an entrance on the forward side destroys this truck, and otherwise one on
    /// the back side destroys the other truck. Moving backward, an entrance on the forward side
    /// destroys the other truck, and otherwise one on the back side destroys this truck. If there
    /// is no entrance either way, nothing is destroyed.
    /// </summary>
    void OccupantDestruction(string occupantToConsider)
    {
        GameObject otherTruck = null;
        bool otherTruckFacesMeUp = DetermineForwardTruckFacesIntoMe(occupantToConsider, out otherTruck);
        if(otherTruckFacesMeUp && otherTruck != null)
        {
            // Each search gets its own visited set seeded with the current piece, so the walk can
            // never pass back through the truck's own piece to the other side.
            bool possibleForwardEntrancePath = false;
            if(_currentTrack._forwardTrack != null)
            {
                Dictionary<int, byte> visitedPieces = new Dictionary<int, byte>();
                visitedPieces.Add(_currentTrack.transform.GetInstanceID(),0);
                possibleForwardEntrancePath = FoundEntranceThisWay(_currentTrack._forwardTrack, visitedPieces);
            }
            bool possibleBackwardEntrancePath = false;
            if(_currentTrack._backTrack != null)
            {
                Dictionary<int, byte> visitedPieces = new Dictionary<int, byte>();
                visitedPieces.Add(_currentTrack.transform.GetInstanceID(),0);
                possibleBackwardEntrancePath = FoundEntranceThisWay(_currentTrack._backTrack, visitedPieces);
            }
            if(_movingForward)
            {
                if(possibleForwardEntrancePath)
                {
                    Destroy(transform.gameObject);
                }
                else if(possibleBackwardEntrancePath)
                {
                    Destroy(otherTruck);
                }
            }
            else
            {
                if(possibleForwardEntrancePath)
                {
                    Destroy(otherTruck);
                }
                else if(possibleBackwardEntrancePath)
                {
                    Destroy(transform.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Walks a single path from passedTrack and returns true as soon as a neighbour's TruckTrack is
    /// flagged _truckTunnelEntrance. At each piece the forward neighbour is tried first. The back
    /// neighbour is tried only when the forward one is missing or already visited, so side branches
    /// are not explored. Every piece stepped onto is added to visitedPieces, which ends the walk on
    /// loops. A dead end returns false. Recursion depth grows with path length, and each neighbour
    /// must carry a TruckTrack component.
    /// </summary>
    bool FoundEntranceThisWay(Track passedTrack, Dictionary<int, byte> visitedPieces)
    {
        if(passedTrack._forwardTrack != null && !visitedPieces.ContainsKey(passedTrack._forwardTrack.transform.GetInstanceID()))
        {
            if(passedTrack._forwardTrack.GetComponent<TruckTrack>()._truckTunnelEntrance)
            {
                return true;
            }
            else
            {
                visitedPieces.Add(passedTrack._forwardTrack.transform.GetInstanceID(),0);
                return FoundEntranceThisWay(passedTrack._forwardTrack, visitedPieces);
            }
        }
        else if(passedTrack._backTrack != null && !visitedPieces.ContainsKey(passedTrack._backTrack.transform.GetInstanceID()))
        {
            if(passedTrack._backTrack.GetComponent<TruckTrack>()._truckTunnelEntrance)
            {
                return true;
            }
            else
            {
                visitedPieces.Add(passedTrack._backTrack.transform.GetInstanceID(),0);
                return FoundEntranceThisWay(passedTrack._backTrack, visitedPieces);
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true when the truck registered under frontOccupantId is travelling toward this one,
    /// treating it as standing on the neighbouring piece in this truck's direction of travel.
    /// _movingForward is relative to each piece's own direction, so the comparison flips when that
    /// neighbour faces the opposite way. Example: this truck moves forward and the forward piece
    /// faces the same way, so a truck there moving backward is coming toward it and the result is
    /// true. An empty or non-numeric ID parses to 0 and gives false with otherTruck null.
    /// </summary>
    bool DetermineForwardTruckFacesIntoMe(string frontOccupantId, out GameObject otherTruck)
    {
        int intOccId = 0;
        int.TryParse(frontOccupantId, out intOccId);
        if(intOccId != 0 && _myTrainManager._trainDict.ContainsKey(intOccId))
        {
            Train possibleTruck = _myTrainManager._trainDict[intOccId];
            otherTruck = possibleTruck.transform.gameObject;
            if(possibleTruck != null)
            {
                if(_movingForward)
                {
                    if(_currentTrack._forwardTrackFacesOppositeDirection)
                    {
                        return possibleTruck._movingForward;
                    }
                    else
                    {
                        return !possibleTruck._movingForward;
                    }
                }
                else
                {
                    if(_currentTrack._backTrackFacesOppositeDirection)
                    {
                        return !possibleTruck._movingForward;
                    }
                    else
                    {
                        return possibleTruck._movingForward;
                    }
                }
            }
        }
        otherTruck = null;
        return false;
    }

    /// <summary>
    /// Turns the carried boxes into income and then retires the truck. Each box adds the value
    /// MarketSaturation.UpdateSatAndPriceNoSale returns for one item of its type and counts as
    /// GetWeightMultInt crates. The box is then reset and detached from its slot. The totals go to
    /// player money, all-time revenue, and the power manager's monthly revenue and crate count.
    /// </summary>
    public void SellMyBoxes()
    {
        MarketSaturation market = Camera.main.transform.GetComponent<MarketSaturation>();
        int addValue = 0;
        int soldBoxCount = 0;
        foreach (ConveyorUnloadingStation convo in _myLoadStations)
        {
            if(convo != null && convo._myBox != null)
            {
                addValue += market.UpdateSatAndPriceNoSale(convo._myBox._itemType, 1, 0);
                market.IncreaseWeeklyNoBonusIncome(convo._myBox._itemType, 1);
                soldBoxCount += market.GetWeightMultInt(convo._myBox._itemType);
                // Because each slot is detached here, Reset later finds no box objects in these
                // slots and destroys none of them.
                convo._myBox.Reset();
                convo._myBox = null;
            }
        }

        PlayerMoney playerMoney = Camera.main.transform.GetComponent<PlayerMoney>();
        PowerConsumerManager powerManager = Camera.main.transform.GetComponent<PowerConsumerManager>();
        playerMoney._doingObjectDeletion = false;

        playerMoney._money += addValue;
        playerMoney._allTimeRevenue += addValue;
		powerManager._currentMonthRevenue += addValue;
        powerManager._currentMonthCratesSold += soldBoxCount;

        // Only the current piece, and a back piece holding this truck's ID, are released here.
        // Reset then deactivates the truck at its entrance or destroys it.
        _currentTrack._occupant = string.Empty;
        if(_currentTrack._backTrack != null && _currentTrack._backTrack._occupant == _myOccupantID)
        {
            _currentTrack._backTrack._occupant = string.Empty;
        }
        _currentTrack.transform.GetComponent<TrackIDHolder>().RemoveTrain(transform.GetInstanceID());
        Reset();
    }

    /// <summary>
    /// Releases only the current piece's load-station claim. Occupancy and the slots themselves are
    /// left untouched.
    /// </summary>
    public void ExitLoadStation()
    {
        if(_currentTrack != null)
        {
            _currentTrack.GetComponent<TruckTrack>()._truckClaimed = false;
        }
    }

    /// <summary>
    /// Per-tick driver, skipped entirely while the truck sits deactivated in its entrance pool. It
    /// has three modes. Normal driving calls Movement. A forced stop waits for the next piece in
    /// the direction of travel. A transfer stop at a load station recounts boxes and leaves once
    /// every slot is full.
    /// </summary>
    public override void FixedUpdateBehavior()
    {
        if(transform.gameObject.activeSelf)
        {
            // Destroy takes effect at the end of the frame, so the rest of this tick still runs,
            // and the checks below guard against the null piece.
            if(_currentTrack == null)
            {
                Destroy(transform.gameObject);
            }
            // On pieces outside a pit-stop collection, the truck is told to accelerate every tick,
            // which overrides any slow-down flag set earlier.
            if(_currentTrack != null && _currentTrack.transform.root.GetComponent<TruckPitStopTrackCollection>() == null)
            {
                _speedUp = true;
                _slowDown = false;
            }
            // The audio source follows the truck's position and is switched back on only while the
            // audio tile it is parented to is active.
            if(_myAudioSourceTransform != null && _myAudioSourceTransform.parent != null && _myAudioSourceTransform.parent.gameObject.activeSelf)
            {
                _myAudioSourceTransform.transform.position = transform.position;
                if(!_myAudioSourceTransform.gameObject.activeSelf)
                {
                    _myAudioSourceTransform.gameObject.SetActive(true);
                }
            }
            if(!_transferStop)
            {
                // Forced stop: Movement is skipped entirely until the next piece in the direction
                // of travel is free or already carries this truck's ID.
                if(!_triggerForceStop)
                {
                    Movement();
                }
                else if(_currentTrack != null)
                {
                    // Clearing the stop here does not move the truck this tick. Movement resumes
                    // from the next tick, with speed building from the zero set when the stop was
                    // triggered. With no neighbour in the direction of travel, the stop is never
                    // cleared here.
                    if(_movingForward)
                    {
                        if(_currentTrack._forwardTrack != null)
                        {
                            if(_currentTrack._forwardTrack.GetComponent<TruckTrack>()._occupant == _myOccupantID || _currentTrack._forwardTrack.GetComponent<TruckTrack>()._occupant == string.Empty)
                            {
                                _slowDown = false;
                                _triggerForceStop = false;
                                _speedUp = true;
                            }
                        }

                    }
                    else
                    {
                        if(_currentTrack._backTrack != null)
                        {
                            if(_currentTrack._backTrack.GetComponent<TruckTrack>()._occupant == _myOccupantID || _currentTrack._backTrack.GetComponent<TruckTrack>()._occupant == string.Empty)
                            {
                                _slowDown = false;
                                _triggerForceStop = false;
                                _speedUp = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // This class never puts boxes into slots, so the count is rebuilt from the slots
                // on every tick while parked.
                _loadedBoxes = 0;
                foreach (ConveyorUnloadingStation convo in _myLoadStations)
                {
                    if(convo != null && convo._myBox != null)
                    {
                        _loadedBoxes += 1;
                    }
                }
                // An empty list counts as full at once (0 equals 0). Clearing
                // _stoppedAtLoadStation after leaving lets LoadStationBehavior park the truck
                // again later.
                if(_loadedBoxes == _myLoadStations.Count)
                {
                    LeaveLoadStationBehavior();
                    _stoppedAtLoadStation = false;
                }
            }
        }
    }

    /// <summary>
    /// Detaches every claw track in the collection above the current piece's claw track from its
    /// front, middle and back load stations. The truck's own slots and their _myClawTrack links are
    /// left as they are.
    /// </summary>
    public void LeaveTruckPitStopOnMapReload()
    {
        if(_currentTrack != null && _currentTrack.GetComponent<TruckTrack>()._currentClawTrackTrack != null && _currentTrack.GetComponent<TruckTrack>()._currentClawTrackTrack.transform.root.GetComponent<ClawTrackCollection>() != null)
        {
            foreach(ClawTrack claw in _currentTrack.GetComponent<TruckTrack>()._currentClawTrackTrack.transform.root.GetComponent<ClawTrackCollection>()._containedTracks)
            {
                if(claw != null)
                {
                    
                    claw._frontloadStation = null;
                    claw._middleloadStation = null;
                    claw._backloadStation = null;
                }
            }
        }
    }

    /// <summary>
    /// Undoes StopAtLoadStationBehavior. The slots stop reporting and unregister from their claw
    /// tracks, the claw tracks forget their stations, and the truck resumes accelerating. The
    /// piece's claim and occupying truck are released, and the NavMeshObstacle is disabled. Each
    /// slot's _myClawTrack is nulled only after UnregisterWithClawTrack has been called on it.
    /// </summary>
    void LeaveLoadStationBehavior()
    {
        foreach (ConveyorUnloadingStation convo in _myLoadStations)
        {
            if(convo != null)
            {
                convo.UnregisterWithClawTrack();
                convo._on = false;
                convo.TruckForceUnreportGM();
            }
        }
        if(_currentTrack != null && _currentTrack.GetComponent<TruckTrack>()._currentClawTrackTrack != null && _currentTrack.GetComponent<TruckTrack>()._currentClawTrackTrack.transform.root.GetComponent<ClawTrackCollection>() != null)
        {
            foreach(ClawTrack claw in _currentTrack.GetComponent<TruckTrack>()._currentClawTrackTrack.transform.root.GetComponent<ClawTrackCollection>()._containedTracks)
            {
                if(claw != null)
                {
                    
                    claw._frontloadStation = null;
                    claw._middleloadStation = null;
                    claw._backloadStation = null;
                }
            }
        }
        // Clearing _transferStop makes FixedUpdateBehavior call Movement again from the next tick.
        _speedUp = true;
        _slowDown = false;
        _transferStop =  false;
        _currentTrack.GetComponent<TruckTrack>()._truckClaimed = false;
        _currentTrack.transform.GetComponent<TruckTrack>()._currentlyOccupyingTruck = null;
        // A disabled NavMeshObstacle no longer carves or blocks the NavMesh, so agents can path
        // through the spot once the truck drives off.
        if(transform.GetComponent<UnityEngine.AI.NavMeshObstacle>() != null)
        {
            transform.GetComponent<UnityEngine.AI.NavMeshObstacle>().enabled = false;
        }
        foreach(ConveyorUnloadingStation convo in _myLoadStations)
        {
            if(convo != null)
            {
                convo._myClawTrack = null;
            }
        }
    }



    /// <summary>
    /// Parks the truck on its current load-station piece. Old claw-track links on the slots are
    /// cleared, and the piece records this truck as its occupying truck. AllLoadStationReport
    /// configures the slots and rewires them to claw tracks. Speed is then zeroed, and an enabled
    /// NavMeshObstacle makes NavMesh agents avoid the truck.
    /// </summary>
    void StopAtLoadStationBehavior(TruckTrack aTrack)
    {
        foreach (ConveyorUnloadingStation convo in _myLoadStations)
        {
            if(convo != null)
            {
                convo._myClawTrack = null;
            }
        }
        _stoppedAtLoadStation = true;
        _currentTrack.transform.GetComponent<TruckTrack>()._currentlyOccupyingTruck = this;
        _slowDown = false;
        AllLoadStationReport();
        _buildUpSpeed = 0.00f;
        if(transform.GetComponent<UnityEngine.AI.NavMeshObstacle>() != null)
        {
            transform.GetComponent<UnityEngine.AI.NavMeshObstacle>().enabled = true;
        }
    }

    /// <summary>
    /// Counterpart to the reporting in AllLoadStationReport: asks every non-null slot to withdraw
    /// its report.
    /// </summary>
    public void AllLoadStationUnreport()
    {
        foreach(ConveyorUnloadingStation convo in _myLoadStations)
        {
            if(convo != null)
            {
                convo.UnreportGM();
            }
        }
    }

    /// <summary>
    /// Configures only slots that still have no box. Each takes the current piece's item types and
    /// priority and is switched on. It reports itself only when that priority is above 0, and with
    /// priority 0 or below the slot is on but unreported. Afterwards every claw track in the
    /// collection has its station links cleared, and SetLoadStationClawTracks assigns fresh ones,
    /// so no claw track keeps stations from an earlier stop.
    /// </summary>
    public void AllLoadStationReport()
    {
        foreach(ConveyorUnloadingStation convo in _myLoadStations)
        {
            if(convo != null && convo._myBox == null)
            {
                convo._allPossibleItemTypes.Clear();
                convo.ChangeReportTypeList(_currentTrack.transform.GetComponent<TruckTrack>()._itemTypesToReport, _currentTrack.transform.GetComponent<TruckTrack>()._reportPriority);
                convo._on = true;
                if(_currentTrack.transform.GetComponent<TruckTrack>()._reportPriority > 0)
                {
                    convo.ReportToGM(true);
                }
            }
        }
        if(_currentTrack != null && _currentTrack.GetComponent<TruckTrack>()._currentClawTrackTrack != null && _currentTrack.GetComponent<TruckTrack>()._currentClawTrackTrack.transform.root.GetComponent<ClawTrackCollection>() != null)
        {
            foreach(ClawTrack claw in _currentTrack.GetComponent<TruckTrack>()._currentClawTrackTrack.transform.root.GetComponent<ClawTrackCollection>()._containedTracks)
            {
                if(claw != null)
                {
                    
                    claw._frontloadStation = null;
                    claw._middleloadStation = null;
                    claw._backloadStation = null;
                }
            }
        }
        SetLoadStationClawTracks();
    }

    /// <summary>
    /// Links each slot to a claw track and sets the slot's _loadStationClawTrackCount. The
    /// _forwardCLS set is used when the collection has default orientation and the truck moves
    /// forward, or non-default orientation and it moves backward. The other two combinations use
    /// the _backwardCLS set. In the forward set, slots 0-1 are back stations with count 3, 2-3 are
    /// middle with 2, and 4-5 are front with 1. In the backward set, 0-1 are back with 3 and 2-5
    /// are middle with 2. Null slots and indices above 5 are skipped.
    /// </summary>
    public void SetLoadStationClawTracks()
    {
        if(_currentTrack != null && _currentTrack.GetComponent<TruckTrack>()._currentClawTrackTrack != null)
        {
            // The collection is looked up on the claw-track object itself rather than on its root,
            // and nothing is assigned if that object has none.
            ClawTrackCollection myCollection = _currentTrack.GetComponent<TruckTrack>()._currentClawTrackTrack.transform.GetComponent<ClawTrackCollection>();
            if(myCollection == null)
            {
                return;
            }
            if(myCollection._defaultOrientation)
            {
                for(int i = 0; i < _myLoadStations.Count; i++)
                {
                    if(_myLoadStations[i] != null)
                    {
                        if(_movingForward)
                        {
                            // Example: slot 2 becomes _forwardCLS3's middle station, with a count
                            // of 2.
                            switch(i)
                            {
                                case 0:
                                    myCollection._forwardCLS1._backloadStation = _myLoadStations[0];
                                    _myLoadStations[0]._myClawTrack = myCollection._forwardCLS1;
                                    _myLoadStations[0]._loadStationClawTrackCount = 3;
                                    break;
                                case 1:
                                    myCollection._forwardCLS2._backloadStation = _myLoadStations[1];
                                    _myLoadStations[1]._myClawTrack = myCollection._forwardCLS2;
                                    _myLoadStations[1]._loadStationClawTrackCount = 3;
                                    break;
                                case 2:
                                    myCollection._forwardCLS3._middleloadStation = _myLoadStations[2];
                                    _myLoadStations[2]._myClawTrack = myCollection._forwardCLS3;
                                    _myLoadStations[2]._loadStationClawTrackCount = 2;
                                    break;
                                case 3:
                                    myCollection._forwardCLS4._middleloadStation = _myLoadStations[3];
                                    _myLoadStations[3]._myClawTrack = myCollection._forwardCLS4;
                                    _myLoadStations[3]._loadStationClawTrackCount = 2;
                                    break;
                                case 4:
                                    myCollection._forwardCLS5._frontloadStation = _myLoadStations[4];
                                    _myLoadStations[4]._myClawTrack = myCollection._forwardCLS5;
                                    _myLoadStations[4]._loadStationClawTrackCount = 1;
                                    break;
                                case 5:
                                    myCollection._forwardCLS6._frontloadStation = _myLoadStations[5];
                                    _myLoadStations[5]._myClawTrack = myCollection._forwardCLS6;
                                    _myLoadStations[5]._loadStationClawTrackCount = 1;
                                    break;
                            
                            }
                        }
                        else
                        {
                            // Example: with default orientation while moving backward, slot 4
                            // becomes _backwardCLS5's middle station with a count of 2, not a
                            // front station.
                            switch(i)
                            {
                                case 0:
                                    myCollection._backwardCLS1._backloadStation = _myLoadStations[0];
                                    _myLoadStations[0]._myClawTrack = myCollection._backwardCLS1;
                                    _myLoadStations[0]._loadStationClawTrackCount = 3;
                                    break;
                                case 1:
                                    myCollection._backwardCLS2._backloadStation = _myLoadStations[1];
                                    _myLoadStations[1]._myClawTrack = myCollection._backwardCLS2;
                                    _myLoadStations[1]._loadStationClawTrackCount = 3;
                                    break;
                                case 2:
                                    myCollection._backwardCLS3._middleloadStation = _myLoadStations[2];
                                    _myLoadStations[2]._myClawTrack = myCollection._backwardCLS3;
                                    _myLoadStations[2]._loadStationClawTrackCount = 2;
                                    break;
                                case 3:
                                    myCollection._backwardCLS4._middleloadStation = _myLoadStations[3];
                                    _myLoadStations[3]._myClawTrack = myCollection._backwardCLS4;
                                    _myLoadStations[3]._loadStationClawTrackCount = 2;
                                    break;
                                case 4:
                                    myCollection._backwardCLS5._middleloadStation = _myLoadStations[4];
                                    _myLoadStations[4]._myClawTrack = myCollection._backwardCLS5;
                                    _myLoadStations[4]._loadStationClawTrackCount = 2;
                                    break;
                                case 5:
                                    myCollection._backwardCLS6._middleloadStation = _myLoadStations[5];
                                    _myLoadStations[5]._myClawTrack = myCollection._backwardCLS6;
                                    _myLoadStations[5]._loadStationClawTrackCount = 2;
                                    break;
                            
                            }
                        }
                    }
                }
            }
            else
            {
                // The choice is mirrored here: moving backward selects the forward set, and moving
                // forward selects the backward set.
                for(int i = 0; i < _myLoadStations.Count; i++)
                {
                    if(_myLoadStations[i] != null)
                    {
                        if(!_movingForward)
                        {
                            switch(i)
                            {
                                case 0:
                                    myCollection._forwardCLS1._backloadStation = _myLoadStations[0];
                                    _myLoadStations[0]._myClawTrack = myCollection._forwardCLS1;
                                    _myLoadStations[0]._loadStationClawTrackCount = 3;
                                    break;
                                case 1:
                                    myCollection._forwardCLS2._backloadStation = _myLoadStations[1];
                                    _myLoadStations[1]._myClawTrack = myCollection._forwardCLS2;
                                    _myLoadStations[1]._loadStationClawTrackCount = 3;
                                    break;
                                case 2:
                                    myCollection._forwardCLS3._middleloadStation = _myLoadStations[2];
                                    _myLoadStations[2]._myClawTrack = myCollection._forwardCLS3;
                                    _myLoadStations[2]._loadStationClawTrackCount = 2;
                                    break;
                                case 3:
                                    myCollection._forwardCLS4._middleloadStation = _myLoadStations[3];
                                    _myLoadStations[3]._myClawTrack = myCollection._forwardCLS4;
                                    _myLoadStations[3]._loadStationClawTrackCount = 2;
                                    break;
                                case 4:
                                    myCollection._forwardCLS5._frontloadStation = _myLoadStations[4];
                                    _myLoadStations[4]._myClawTrack = myCollection._forwardCLS5;
                                    _myLoadStations[4]._loadStationClawTrackCount = 1;
                                    break;
                                case 5:
                                    myCollection._forwardCLS6._frontloadStation = _myLoadStations[5];
                                    _myLoadStations[5]._myClawTrack = myCollection._forwardCLS6;
                                    _myLoadStations[5]._loadStationClawTrackCount = 1;
                                    break;
                            
                            }
                        }
                        else
                        {
                            switch(i)
                            {
                                case 0:
                                    myCollection._backwardCLS1._backloadStation = _myLoadStations[0];
                                    _myLoadStations[0]._myClawTrack = myCollection._backwardCLS1;
                                    _myLoadStations[0]._loadStationClawTrackCount = 3;
                                    break;
                                case 1:
                                    myCollection._backwardCLS2._backloadStation = _myLoadStations[1];
                                    _myLoadStations[1]._myClawTrack = myCollection._backwardCLS2;
                                    _myLoadStations[1]._loadStationClawTrackCount = 3;
                                    break;
                                case 2:
                                    myCollection._backwardCLS3._middleloadStation = _myLoadStations[2];
                                    _myLoadStations[2]._myClawTrack = myCollection._backwardCLS3;
                                    _myLoadStations[2]._loadStationClawTrackCount = 2;
                                    break;
                                case 3:
                                    myCollection._backwardCLS4._middleloadStation = _myLoadStations[3];
                                    _myLoadStations[3]._myClawTrack = myCollection._backwardCLS4;
                                    _myLoadStations[3]._loadStationClawTrackCount = 2;
                                    break;
                                case 4:
                                    myCollection._backwardCLS5._middleloadStation = _myLoadStations[4];
                                    _myLoadStations[4]._myClawTrack = myCollection._backwardCLS5;
                                    _myLoadStations[4]._loadStationClawTrackCount = 2;
                                    break;
                                case 5:
                                    myCollection._backwardCLS6._middleloadStation = _myLoadStations[5];
                                    _myLoadStations[5]._myClawTrack = myCollection._backwardCLS6;
                                    _myLoadStations[5]._loadStationClawTrackCount = 2;
                                    break;
                            
                            }
                        }
                    }
                }
            }
        }
            
        
    }

    /// <summary>
    /// Runs on every Movement tick. It claims the current piece, and once the truck's leading end
    /// is within 5% of the piece end in its direction of travel, it tries to claim the next piece
    /// along with its crossing and linked entrance piece. If either of those pieces answers
    /// StopForOccupancy with a stop, a forced stop is triggered, unless DetectLockUp finds a mutual
    /// block, in which case the pieces are claimed anyway. With no next piece, the truck
    /// force-stops.
    /// </summary>
    void RegisterIDAndStop()
    {
        // Reset at the start of each call, so any _blockerID that DetectLockUp reads during this
        // call was not carried over from an earlier one.
        _blockerID = string.Empty;
        _currentTrack._occupant = _myOccupantID;
        if(_movingForward)
        {
            // Leading-end test: half the truck length is converted to a fraction of the piece.
            // Example: an _arcLength of 3 gives 0.75 / 3 = 0.25. At _bezierTime 0.71 the sum 0.96
            // passes 0.95 and the next piece is checked; at 0.69 it is not.
            if(_bezierTime + (_halfTruckLength / _currentTrack._arcLength) > 0.95f)
            {
                if(_currentTrack._forwardTrack != null)
                {
                    if(_currentTrack._forwardTrack._xRoad == null)
                    {
                        // The linked entrance piece is asked first. If it blocks and there is no
                        // lock-up, the stop is set here, and entranceStopRegistered forces the
                        // branch below even when the next piece itself is free.
                        bool entranceStopRegistered = false;
                        if(_currentTrack._forwardTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack != null && _currentTrack._forwardTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack.StopForOccupancy(_myOccupantID, _currentTrack, this) && !DetectLockUp())
                        {
                            // A forced stop zeroes the built-up speed but leaves _speedUp set, so
                            // the truck accelerates from rest once FixedUpdateBehavior clears the
                            // stop.
                            _triggerForceStop = true;
                            _buildUpSpeed = 0.00f;
                            _speedUp = true;
                            entranceStopRegistered = true;
                        }
                        if(_currentTrack._forwardTrack.StopForOccupancy(_myOccupantID, _currentTrack, this) || entranceStopRegistered)
                        {
                            if(!DetectLockUp())
                            {
                                _triggerForceStop = true;
                                _buildUpSpeed = 0.00f;
                                _speedUp = true;
                                
                            }
                            else
                            {
                                // Mutual block: this truck writes its ID onto the next piece and
                                // entrance piece even though another truck is in the way, so it
                                // does not keep stopping.
                                _currentTrack._forwardTrack._occupant = _myOccupantID;
                                if(_currentTrack._forwardTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack != null &&  _currentTrack._forwardTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack)
                                {
                                    _currentTrack._forwardTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack._occupant = _myOccupantID;
                                }
                            }                          
                        }
                        else
                        {
                            // Free path: the next piece and its linked entrance piece are claimed
                            // now, before the truck crosses the end of its current piece.
                            _currentTrack._forwardTrack._occupant = _myOccupantID;
                            if(_currentTrack._forwardTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack != null &&  _currentTrack._forwardTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack)
                            {
                                _currentTrack._forwardTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack._occupant = _myOccupantID;
                            }
                        }
                        
                    }
                    else
                    {
                        // Same handling as above, except the next piece has a crossing, which is
                        // claimed together with it.
                        bool entranceStopRegistered = false;
                        if(_currentTrack._forwardTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack != null && _currentTrack._forwardTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack.StopForOccupancy(_myOccupantID, _currentTrack, this) && !DetectLockUp())
                        {
                            _triggerForceStop = true;
                            _buildUpSpeed = 0.00f;
                            _speedUp = true;
                            entranceStopRegistered = true;
                        }
                        if(_currentTrack._forwardTrack.StopForOccupancy(_myOccupantID, _currentTrack, this) || entranceStopRegistered)
                        {
                            if(!DetectLockUp())
                            {
                                _triggerForceStop = true;
                                _buildUpSpeed = 0.00f;
                                _speedUp = true;
                                
                            }
                            else
                            {
                                _currentTrack._forwardTrack._occupant = _myOccupantID;
                                _currentTrack._forwardTrack._xRoad._occupant = _myOccupantID;
                                if(_currentTrack._forwardTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack != null &&  _currentTrack._forwardTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack)
                                {
                                    _currentTrack._forwardTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack._occupant = _myOccupantID;
                                }
                            }
                        }
                        else
                        {
                            _currentTrack._forwardTrack._occupant = _myOccupantID;
                            _currentTrack._forwardTrack._xRoad._occupant = _myOccupantID;
                            if(_currentTrack._forwardTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack != null &&  _currentTrack._forwardTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack)
                            {
                                _currentTrack._forwardTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack._occupant = _myOccupantID;
                            }
                        }
                    }
                }
                else
                {
                    // No piece continues this way, so the truck stops at the end of the line.
                    _triggerForceStop = true;
                    _buildUpSpeed = 0.00f;
                    _speedUp = true;
                }

            }
        }
        else
        {
            // Mirror of the forward test for the start of the piece. Example: an _arcLength of 3
            // and _bezierTime of 0.29 give 0.29 - 0.25 = 0.04, below 0.05, so the back piece is
            // checked.
            if(_bezierTime - (_halfTruckLength / _currentTrack._arcLength) < 0.05f)
            {
                if(_currentTrack._backTrack != null)
                {
                    if(_currentTrack._backTrack._xRoad == null)
                    {
                        bool entranceStopRegistered = false;
                        if(_currentTrack._backTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack != null && _currentTrack._backTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack.StopForOccupancy(_myOccupantID, _currentTrack, this) && !DetectLockUp())
                        {
                            _triggerForceStop = true;
                            _buildUpSpeed = 0.00f;
                            _speedUp = true;
                            entranceStopRegistered = true;
                        }
                        if(_currentTrack._backTrack.StopForOccupancy(_myOccupantID, _currentTrack, this) || entranceStopRegistered)
                        {
                            if(!DetectLockUp())
                            {
                                _triggerForceStop = true;
                                _buildUpSpeed = 0.00f;
                                _speedUp = true;
                                
                            }
                            else
                            {
                                _currentTrack._backTrack._occupant = _myOccupantID;
                                if(_currentTrack._backTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack != null &&  _currentTrack._backTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack)
                                {
                                    _currentTrack._backTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack._occupant = _myOccupantID;
                                }
                            }
                        }
                        else
                        {
                            _currentTrack._backTrack._occupant = _myOccupantID;
                            if(_currentTrack._backTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack != null &&  _currentTrack._backTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack)
                            {
                                _currentTrack._backTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack._occupant = _myOccupantID;
                            }
                        }
                    }
                    else
                    {
                        bool entranceStopRegistered = false;
                        if(_currentTrack._backTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack != null && _currentTrack._backTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack.StopForOccupancy(_myOccupantID, _currentTrack, this) && !DetectLockUp())
                        {
                            _triggerForceStop = true;
                            _buildUpSpeed = 0.00f;
                            _speedUp = true;
                            entranceStopRegistered = true;
                        }
                        if(_currentTrack._backTrack.StopForOccupancy(_myOccupantID, _currentTrack, this) || entranceStopRegistered)
                        {
                            if(!DetectLockUp())
                            {
                                _triggerForceStop = true;
                                _buildUpSpeed = 0.00f;
                                _speedUp = true;
                                
                            }
                            else
                            {
                                _currentTrack._backTrack._occupant = _myOccupantID;
                                _currentTrack._backTrack._xRoad._occupant = _myOccupantID;
                                if(_currentTrack._backTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack != null &&  _currentTrack._backTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack)
                                {
                                    _currentTrack._backTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack._occupant = _myOccupantID;
                                }
                            }
                        }
                        else
                        {
                            _currentTrack._backTrack._occupant = _myOccupantID;
                            _currentTrack._backTrack._xRoad._occupant = _myOccupantID;
                            if(_currentTrack._backTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack != null &&  _currentTrack._backTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack)
                            {
                                _currentTrack._backTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack._occupant = _myOccupantID;
                            }
                        }
                    }
                }
                else
                {
                    _triggerForceStop = true;
                    _buildUpSpeed = 0.00f;
                    _speedUp = true;
                }

            }
        }
    }

    /// <summary>
    /// Returns true only when this truck and the truck recorded in _blockerID are each other's
    /// blocker. The check applies only to a truck holding exactly 6 boxes on a piece flagged
    /// _ignoreOccupancyOnThisTrack. The blocker's RegisterIDAndStop runs first, so its _blockerID
    /// is refreshed before it is compared with this truck's instance ID. The blocker must carry a
    /// Truck component.
    /// </summary>
    bool DetectLockUp()
    {
        if(_myTrainManager != null)
        {
            if(_blockerID != string.Empty)
            {
                if(_loadedBoxes == 6)
                {
                    if(_currentTrack.GetComponent<TruckTrack>()._ignoreOccupancyOnThisTrack)
                    {
                        // int.Parse throws a FormatException if _blockerID is not a whole number.
                        // Occupant IDs are instance IDs written as strings.
                        int intId = int.Parse(_blockerID);
                        if(_myTrainManager._trainDict.ContainsKey(intId))
                        {
                            Train blocker = _myTrainManager._trainDict[intId];

                            if(blocker != null)
                            {
                                // This runs the blocker's full occupancy check, which can change
                                // that truck's stop flags and the claims on the pieces around it.
                                blocker.GetComponent<Truck>().RegisterIDAndStop();
                                if(blocker.GetComponent<Truck>()._blockerID == transform.GetInstanceID().ToString())
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Parks the truck once it reaches the middle of a load-station piece in its direction of
    /// travel: _bezierTime at or past 0.5 going forward, or at or before 0.5 going backward. It
    /// does nothing if the truck is already parked, every slot already holds a box, or
    /// _currentLeaveTimer is 1 or less. The same steps run whether aTrack._loadingStation is set or
    /// not: _transferStop is set and StopAtLoadStationBehavior is called.
    /// </summary>
    public override void LoadStationBehavior(Track aTrack)
    {
        if(!_stoppedAtLoadStation && _loadedBoxes != _myLoadStations.Count && _currentLeaveTimer > 1.00f)
        {
            if(_movingForward)
            {
                if(_bezierTime >= 0.5f)
                {
                    _stoppedAtLoadStation = true;
                    if(aTrack._loadingStation)
                    {
                        _transferStop = true;
                        StopAtLoadStationBehavior(aTrack.GetComponent<TruckTrack>());
                    }
                    else
                    {
                        _transferStop = true;
                        StopAtLoadStationBehavior(aTrack.GetComponent<TruckTrack>());
                    }
                }

            }
            else
            {
                if(_bezierTime <= 0.5f)
                {
                    _stoppedAtLoadStation = true;
                    if(aTrack._loadingStation)
                    {
                        _transferStop = true;
                        StopAtLoadStationBehavior(aTrack.GetComponent<TruckTrack>());
                    }
                    else
                    {
                        _transferStop = true;
                        StopAtLoadStationBehavior(aTrack.GetComponent<TruckTrack>());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Parks the truck on aTrack at once, without the midpoint, cargo or timer checks of
    /// LoadStationBehavior. RegisterIDAndStop runs first, so the occupancy claims around the
    /// current piece are up to date.
    /// </summary>
    public void LoadStationBehaviorForceStop(Track aTrack)
    {
        RegisterIDAndStop();
        _stoppedAtLoadStation = true;
        if(aTrack._loadingStation)
        {
            _transferStop = true;
            StopAtLoadStationBehavior(aTrack.GetComponent<TruckTrack>());
        }
        else
        {
            _transferStop = true;
            StopAtLoadStationBehavior(aTrack.GetComponent<TruckTrack>());
        }
    }
    /// <summary>
    /// Moves the truck along its current piece by one physics step. _bezierTime runs from 0 to 1
    /// across the piece; moving forward increases it and moving backward decreases it. When it
    /// passes an end, occupancy on the old piece is released and the truck moves to the neighbour.
    /// _bezierTime and _movingForward are then rebased to the new piece's own orientation.
    /// </summary>
    public override void Movement()
    {
        if(_currentTrack != null)
        {
            if(_movingForward)
            {
                // Claims come first. A forced stop set here only halts the truck from the next
                // tick, and the rest of this tick still runs starting from the zeroed speed.
                RegisterIDAndStop();
                bool skipForwardSlowdownCheck = false;
                // On load-station and pre-load pieces, an empty truck above minimum speed is
                // slowed while its leave timer is above 0. The re-acceleration check below is then
                // skipped so it cannot undo that slow-down in the same tick. Only slot 0 is
                // inspected to judge emptiness.
                if(_currentTrack.GetComponent<TruckTrack>()._isLoadStation || _currentTrack.GetComponent<TruckTrack>()._isPreLoadStationTrack)
                {
                    if(_buildUpSpeed > _minSpeed && _myLoadStations[0]._myBox == null && _currentLeaveTimer > 0.00f)
                    {
                        _slowDown = true;
                        _speedUp = false;
                        skipForwardSlowdownCheck = true;
                    }
                }
                // A slow-down is cancelled when the next piece is free or already carries this
                // truck's ID, but not inside a pit-stop collection.
                if(!skipForwardSlowdownCheck && _currentTrack._forwardTrack != null)
                {
                    if(_currentTrack._forwardTrack.GetComponent<TruckTrack>()._occupant == _myOccupantID || _currentTrack._forwardTrack.GetComponent<TruckTrack>()._occupant == string.Empty)
                    {
                        if(_currentTrack.transform.root.GetComponent<TruckPitStopTrackCollection>() == null)
                        {
                            if(_slowDown)
                            {
                                _slowDown = false;
                                _speedUp = true;
                            }
                        }
                    }
                }
                AccelerationCode();
                // Speed is scaled by the default arc length over this piece's arc length, so the
                // truck covers the same distance per second on long and short pieces. Example: a
                // default of 2 and a piece of 4 halve the rate at which _bezierTime advances.
                _bezierTime += _buildUpSpeed * (_defaultTrackArcLength / _currentTrack._arcLength) * Time.deltaTime;
                if(_currentTrack.GetComponent<TruckTrack>()._isLoadStation)
                {
                    LoadStationBehavior(_currentTrack);
                }
                // The piece is followed as two curve segments through its five direction arrows:
                // arrows 0-1-2 for the first half and 2-3-4 for the second. Each segment is given
                // its own 0 to 1 parameter. Example: _bezierTime 0.75 becomes 0.5 on the second
                // segment.
                if(_bezierTime < 0.5f)
                {   
                    // Lerp with 0.7 toward the current position keeps 70% of the old position and
                    // moves 30% of the way to the curve point each tick, which smooths the motion.
                    transform.position = Vector3.Lerp((PositionFromBezierTime(_bezierTime * 2.00f, _currentTrack._directionArrows[0].transform.position, _currentTrack._directionArrows[1].transform.position,_currentTrack._directionArrows[2].transform.position)), transform.position, 0.7f);
                }
                else
                {
                    transform.position = Vector3.Lerp((PositionFromBezierTime(((_bezierTime - 0.50f) * 2.00f), _currentTrack._directionArrows[2].transform.position, _currentTrack._directionArrows[3].transform.position,_currentTrack._directionArrows[4].transform.position)), transform.position, 0.7f);
                }
                transform.rotation = BezierTimeToRotation(_bezierTime, _currentTrack, true);
                // Past the end of the piece: hand over to the forward neighbour, or force-stop if
                // there is none.
                if(_bezierTime > 1.00f)
                {
                    if(_currentTrack._forwardTrack != null)
                    {
                        _stoppedAtLoadStation = false;
                        _currentTrack._occupant = string.Empty;
                        if(_currentTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack != null)
                        {
                            _currentTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack._occupant = string.Empty;
                        }
                        if(_currentTrack._xRoad != null)
                        {
                            _currentTrack._xRoad._occupant = string.Empty;
                        }
                        if(_currentTrack.transform.GetComponent<TruckTrack>()._pitStopEntranceExit)
                        {
                            _currentTrack._occupant = string.Empty;
                        }
                        // These values describe the piece being left, so they are read before
                        // _currentTrack is replaced.
                        bool sixthPitTrack = _currentTrack._truckTrackPitStopFifthTrack;
                        bool secondPitTrack = _currentTrack._truckTrackPitStopSecondTrack;
                        bool forwardBackwards = _currentTrack._forwardTrackFacesOppositeDirection;
                        bool curPitColec = (_currentTrack.transform.root.GetComponent<TruckPitStopTrackCollection>() != null);
                        bool nextPitColec = (_currentTrack._forwardTrack.transform.root.GetComponent<TruckPitStopTrackCollection>() != null);
                        // Leaving a pit-stop collection for a piece outside it clears this truck's
                        // occupancy across that whole collection.
                        if(!nextPitColec && curPitColec)
                        {
                            _currentTrack.transform.root.GetComponent<TruckPitStopTrackCollection>().ClearParticularOccupant(_myOccupantID);
                        }

                        _currentTrack = _currentTrack._forwardTrack;
                        // The audio source is reparented onto the new piece's audio tile and
                        // snapped to the truck's position.
                        _myAudioSourceTransform.SetParent(_currentTrack._myAudioRegister._myAudioTile);
                        _myAudioSourceTransform.transform.position = transform.position;
                        TruckTrack myTruckTrack = _currentTrack.GetComponent<TruckTrack>();
                        bool redirectedAlready = false;
                        // Redirect into a load station happens when four things hold: the new
                        // piece is a load-station entrance whose station is free, slot 0 is empty,
                        // the piece just left was not the pit stop's second or fifth piece, and
                        // the leave timer is above 0. The entrance piece's claims are released,
                        // and the truck continues forward onto _trackRedirect with the overshoot
                        // kept, so _bezierTime 1.03 becomes 0.03.
                        if (myTruckTrack._loadStationEntrance && myTruckTrack._myLoadStation._occupant == string.Empty && _myLoadStations[0]._myBox == null && !sixthPitTrack && !secondPitTrack && _currentLeaveTimer > 0.00f)
                        {
                            if (_currentTrack._truckTrackPitStopSixthTrack)
                            {
                                if (ShouldRequestSlowDown(_currentTrack._forwardTrack))
                                {
                                    RequestSlowDown();
                                }
                                _bezierTime -= 1;
                                _movingForward = true;
                            }
                            else
                            {
                                if (ShouldRequestSlowDown(_currentTrack._forwardTrack))
                                {
                                    RequestSlowDown();
                                }
                                _bezierTime -= 1;
                                _movingForward = true;
                            }
                            _currentTrack._occupant = string.Empty;
                            if (_currentTrack._xRoad != null)
                            {
                                _currentTrack._xRoad._occupant = string.Empty;
                            }
                            _currentTrack = myTruckTrack._trackRedirect;
                            redirectedAlready = true;
                        }
                        _trackArrowTouched = 0;
                        if(!redirectedAlready)
                        {
                            // Without a redirect, the overshoot carries onto the neighbour. If the
                            // neighbour faces the opposite way, the truck enters it from its far
                            // end moving backward, so 1.04 becomes 1 - 0.04 = 0.96. Otherwise it
                            // enters from the start moving forward, so 1.04 becomes 0.04.
                            if (forwardBackwards)
                            {
                                if (ShouldRequestSlowDown(_currentTrack._backTrack))
                                {
                                    RequestSlowDown();
                                }
                                _movingForward = false;
                                _bezierTime = 1 - (_bezierTime % 1);

                            }
                            else
                            {
                                if (ShouldRequestSlowDown(_currentTrack._forwardTrack))
                                {
                                    RequestSlowDown();
                                }
                                _bezierTime -= 1;
                                _movingForward = true;
                            }
                        }
                        // Arriving on a tunnel exit sells the cargo, which ends with Reset
                        // deactivating or destroying the truck.
                        if(_currentTrack.GetComponent<TruckTrack>()._truckTunnelExit)
                        {
                            SellMyBoxes();
                        }

                    }
                    else
                    {
                        // No forward neighbour, so the truck halts here.
                        _triggerForceStop = true;
                    }
                }
            }
            else
            {
                // Backward mirror of the branch above: _bezierTime decreases, and the piece is
                // left when it drops below 0.
                RegisterIDAndStop();
                bool skipBackwardSlowdownCheck = false;
                if(_currentTrack.GetComponent<TruckTrack>()._isLoadStation || _currentTrack.GetComponent<TruckTrack>()._isPreLoadStationTrack)
                {
                    if(_buildUpSpeed > _minSpeed && _myLoadStations[0]._myBox == null && _currentLeaveTimer > 0.00f)
                    {
                        _slowDown = true;
                        _speedUp = false;
                        skipBackwardSlowdownCheck = true;
                    }
                }
                if(!skipBackwardSlowdownCheck && _currentTrack._backTrack != null)
                {
                    if(_currentTrack._backTrack.GetComponent<TruckTrack>()._occupant == _myOccupantID ||  _currentTrack._backTrack.GetComponent<TruckTrack>()._occupant == string.Empty)
                    {
                        if(_currentTrack.transform.root.GetComponent<TruckPitStopTrackCollection>() == null)
                        {
                            if(_slowDown)
                            {
                                _slowDown = false;
                                _speedUp = true;
                            }
                        }
                    }
                }
                AccelerationCode();
                _bezierTime -= _buildUpSpeed * (_defaultTrackArcLength / _currentTrack._arcLength) * Time.deltaTime;
                if(_currentTrack.GetComponent<TruckTrack>()._isLoadStation)
                {
                    LoadStationBehavior(_currentTrack);
                }
                if(_bezierTime < 0.5f)
                {   
                    transform.position = Vector3.Lerp((PositionFromBezierTime(_bezierTime * 2.00f, _currentTrack._directionArrows[0].transform.position, _currentTrack._directionArrows[1].transform.position,_currentTrack._directionArrows[2].transform.position)), transform.position, 0.7f);
                }
                else
                {
                    transform.position = Vector3.Lerp((PositionFromBezierTime(((_bezierTime - 0.50f) * 2.00f), _currentTrack._directionArrows[2].transform.position, _currentTrack._directionArrows[3].transform.position,_currentTrack._directionArrows[4].transform.position)), transform.position, 0.7f);
                }
                transform.rotation = BezierTimeToRotation(_bezierTime, _currentTrack, false);
                if(_bezierTime < 0.00f)
                {
                    if(_currentTrack._backTrack != null)
                    {
                        _stoppedAtLoadStation = false;
                        _currentTrack._occupant = string.Empty;
                        if(_currentTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack != null)
                        {
                            _currentTrack.GetComponent<TruckTrack>()._loadEntranceCorrespondingTrack._occupant = string.Empty;
                        }
                        if(_currentTrack._xRoad != null)
                        {
                            _currentTrack._xRoad._occupant = string.Empty;
                        }
                        if(_currentTrack.transform.GetComponent<TruckTrack>()._pitStopEntranceExit)
                        {
                            _currentTrack._occupant = string.Empty;
                        }
                        bool sixthPitTrack = _currentTrack._truckTrackPitStopFifthTrack;
                        bool secondPitTrack = _currentTrack._truckTrackPitStopSecondTrack;
                        // In this direction, the flag that decides the rebasing is whether the
                        // back neighbour faces the opposite way.
                        bool forwardBackwards = _currentTrack._backTrackFacesOppositeDirection;
                        bool curPitColec = (_currentTrack.transform.root.GetComponent<TruckPitStopTrackCollection>() != null);
                        bool nextPitColec = (_currentTrack._backTrack.transform.root.GetComponent<TruckPitStopTrackCollection>() != null);
                        if(!nextPitColec && curPitColec)
                        {
                            _currentTrack.transform.root.GetComponent<TruckPitStopTrackCollection>().ClearParticularOccupant(_myOccupantID);
                        }
                        _currentTrack = _currentTrack._backTrack;
                        _myAudioSourceTransform.SetParent(_currentTrack._myAudioRegister._myAudioTile);
                        _myAudioSourceTransform.transform.position = transform.position;
                        TruckTrack myTruckTrack = _currentTrack.GetComponent<TruckTrack>();
                        bool redirectedAlready = false;
                        // Same redirect conditions as going forward. The overshoot below 0 is
                        // mirrored, so -0.03 becomes 0.03, and the truck moves forward on
                        // _trackRedirect.
                        if (myTruckTrack._loadStationEntrance && myTruckTrack._myLoadStation._occupant == string.Empty && _myLoadStations[0]._myBox == null  && !sixthPitTrack && !secondPitTrack && _currentLeaveTimer > 0.00f)
                        {
                            redirectedAlready = true;
                            if (_currentTrack._truckTrackPitStopSixthTrack)
                            {
                                _bezierTime = -_bezierTime;
                                _movingForward = true;
                                if (ShouldRequestSlowDown(_currentTrack._forwardTrack))
                                {
                                    RequestSlowDown();
                                }

                            }
                            else
                            {
                                _bezierTime = -_bezierTime;

                                _movingForward = true;
                                if (ShouldRequestSlowDown(_currentTrack._forwardTrack))
                                {
                                    RequestSlowDown();
                                }
                            }
                            _currentTrack._occupant = string.Empty;
                            if (_currentTrack._xRoad != null)
                            {
                                _currentTrack._xRoad._occupant = string.Empty;
                            }
                            _currentTrack = myTruckTrack._trackRedirect;
                        }
                        _trackArrowTouched = 0;
                        if(!redirectedAlready)
                        {
                            // A same-facing back neighbour is entered at its far end still moving
                            // backward, so -0.04 becomes 0.96. An opposite-facing one is entered
                            // at its start moving forward, so -0.04 becomes 0.04.
                            if (!forwardBackwards)
                            {
                                _bezierTime = 1f + _bezierTime;
                                _movingForward = false;

                                if (ShouldRequestSlowDown(_currentTrack._backTrack))
                                {
                                    RequestSlowDown();
                                }

                            }
                            else
                            {
                                _bezierTime = -_bezierTime;
                                _movingForward = true;

                                if (ShouldRequestSlowDown(_currentTrack._forwardTrack))
                                {
                                    RequestSlowDown();
                                }
                            }
                        }
                        // As in the forward branch, a tunnel exit sells the cargo and retires the
                        // truck.
                        if(_currentTrack.GetComponent<TruckTrack>()._truckTunnelExit)
                        {
                            SellMyBoxes();
                        }


                    }
                    else
                    {
                        // No back neighbour, so the truck halts here.
                        _triggerForceStop = true;
                    }
                }


            }
        }

    }
    /// <summary>
    /// Within the current pit-stop collection, releases every piece that carries this truck's ID
    /// except load-station pieces. Outside such a collection it does nothing.
    /// </summary>
    void ClearOccupancyWhenArriveLoadStation()
    {
        if(_currentTrack != null)
        {
            if(_currentTrack.transform.root.GetComponent<TruckPitStopTrackCollection>() != null)
            {
                foreach(Track aTrack in _currentTrack.transform.root.GetComponent<TruckPitStopTrackCollection>()._trackCollection)
                {
                    if(aTrack.GetComponent<TruckTrack>()._occupant == _myOccupantID && !aTrack.GetComponent<TruckTrack>()._isLoadStation)
                    {
                        aTrack.GetComponent<TruckTrack>()._occupant = string.Empty;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Retires the truck. Box objects still in slots are destroyed, and the position on the piece
    /// and the direction are reset. A truck with an entrance goes back into that entrance's
    /// _availableTrucks pool, parked inactive on the entrance piece's first direction arrow. A
    /// truck without one is destroyed. While inactive, FixedUpdateBehavior does nothing.
    /// </summary>
    void Reset()
    {
        foreach (ConveyorUnloadingStation convo in _myLoadStations)
        {
            if(convo != null)
            {
                if(convo._myBox != null)
                {
                    Destroy(convo._myBox.transform.gameObject);
                }
            }


        }

        // A reused truck starts at the beginning of a piece, moving forward, with no boxes
        // counted.
        _bezierTime = 0.00f;
        _movingForward = true;
        _loadedBoxes = 0;
        if(_myEntrance != null)
        {
            _myEntrance._availableTrucks.Add(this);
            transform.position = _myEntrance.transform.GetComponent<TruckTrack>()._directionArrows[0].transform.position;
            transform.rotation = _myEntrance.transform.GetComponent<TruckTrack>()._directionArrows[0].transform.rotation;
            transform.gameObject.SetActive(false);
            if(_myAudioSourceTransform != null)
            {
                _myAudioSourceTransform.gameObject.SetActive(false);
            }
        }
        else
        {
            Destroy(transform.gameObject);
        }
    }
}
