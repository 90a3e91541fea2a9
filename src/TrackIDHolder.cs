/*
 * Keeps, on each track piece, a dictionary of the train objects on the whole connected stretch of
 * claw or mine-cart track, and adds, removes, stops, starts and reverses those trains. Membership
 * stays in step through recursive flood fills (SpreadNewTrain, RemoveTrain, SpreadClear,
 * SpreadDictionary, SpreadStopValue). Each fill walks every track's _forwardTrack and _backTrack
 * links and stops at holders that already match, so connected holders end up with the same keys.
 * In the if/else-if chains the claw links are followed when _myClawTrack is set, and the mine-cart
 * links only when it is null. When a track joins, GainThenSpreadDictionary pulls state from a
 * neighbour and pushes it on. When a track is removed, DestroyBehavior either destroys the trains
 * or cuts the track out and has surviving cars rebuild the data.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Methods reach neighbouring holders with GetComponent&lt;TrackIDHolder&gt;() on the linked track
/// objects, so every track a fill can reach must carry one of these holders.
/// </summary>
public class TrackIDHolder : MonoBehaviour {

    /// <summary>
    /// Checked before _myMineCartTrack in the if/else-if chains below, so a holder with both set
    /// follows only the claw links there.
    /// </summary>
    public ClawTrack _myClawTrack;
    /// <summary>
    /// Its _forwardTrack and _backTrack are walked in the chains only when _myClawTrack is null;
    /// the unlinking steps in DestroyBehavior test both fields independently.
    /// </summary>
    public Track _myMineCartTrack;

    /// <summary>
    /// Cloned by both ClawTrainIncreaseCount and TrainIncreaseCount; the claw path reads a
    /// ClawTrain component from the clone and the mine-cart path reads a Train component.
    /// </summary>
    public GameObject _clawTrainPrefab;

    /// <summary>
    /// Cars on the whole connected stretch, keyed by their transform's instance ID. Each holder
    /// owns its own dictionary object, but the same GameObject references are stored in all of
    /// them, and the Spread and Remove methods keep the key sets equal across linked holders.
    /// </summary>
    public Dictionary<int, GameObject> _containedTrains = new Dictionary<int, GameObject>();
    /// <summary>
    /// When true, DestroyBehavior copies the dictionary before clearing it and has every active car
    /// call SpreadTrackData, not just one.
    /// </summary>
    public bool _truckTrack;
    public int _currentID;

    public bool _awakeTest = false;
    /// <summary>
    /// Stop flag given to a lone car created on an empty stretch; starts true, and GainStopValue
    /// can only lower it to false.
    /// </summary>
    public bool _stopValue = true;

    //---------------------------- ClawRackTracks ----------------------
    public ClawTrain GetClawTrain()
    {
        // Returns the front of the chain owning the first non-null entry in enumeration order. It
        // returns null when the dictionary is empty or every entry compares equal to null, which
        // in Unity includes objects already destroyed.
        if (_containedTrains.Count > 0)
        {
            foreach (GameObject tr in _containedTrains.Values)
            {
                if (tr!=null)
                    return tr.GetComponent<ClawTrain>().GetFrontTrain();
            }
        }
        return null;
    }

    public bool ClawTrainReduceCount()
    {
        // Returns false only when the dictionary is empty. Otherwise it takes the back car of the
        // chain, unregisters it from every linked holder and destroys it.
        if (_containedTrains.Count > 0)
        {
            ClawTrain back_tr = GetClawTrain().GetBackTrain();

            //Make sure they're released
            if (back_tr._beginningPickup || back_tr._endingPickup || back_tr._beginningPutDown || back_tr._endingPutDown)
            {
                // Runs before RemoveTrain and Destroy, while the car and its links are still
                // intact.
                back_tr.RequestStart();
            }

            // Uses the same instance ID that SpreadNewTrain stored, so the entry leaves every
            // holder reachable through the track links, not only this one.
            RemoveTrain(back_tr.transform.GetInstanceID());
            // Destroy completes at end of frame; the key is already gone, so no holder is left
            // pointing at the dying car.
            Destroy(back_tr.transform.gameObject);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds one car: behind the current back car when a chain exists, or as a lone car on this
    /// track otherwise. The assumed* arguments apply only to the lone case. ignoringCanAdd skips
    /// the CanAddNewTrain check but not the check that a track exists behind the back car.
    /// </summary>
    public bool ClawTrainIncreaseCount(float assumedBezierTime = 0.5f, bool assumedMovingForward = true, bool ignoringCanAdd = false)
    {
        ClawTrain tr = GetClawTrain();
        if (tr != null)
        {
            ClawTrain back_train = tr.GetBackTrain();
            // With ignoringCanAdd false, a back car that reports no room sends the method straight
            // to return false.
            if (back_train.CanAddNewTrain() || ignoringCanAdd)
            {
                ClawTrack tempTrack = null;
                float tempBezierTime = 0.0f;
                bool tempMovingForward = false;
                // Fills in the track, Bezier time and direction that a car directly behind
                // back_train would have; a null track means there is no place for it and the
                // method falls through to return false.
                back_train.GetWhereBehindTrainWouldBe(out tempTrack, out tempBezierTime, out tempMovingForward);

                if (tempTrack != null)
                {
                    GameObject newTrain = Instantiate(_clawTrainPrefab);
                    newTrain.transform.name = "first cart";

                    ClawTrain nt = newTrain.transform.GetComponent<ClawTrain>();
                    nt._currentTrack = tempTrack;
                    // The new car shares the chain's front train, and the two assignments below
                    // link it to back_train in both directions, so the chain can be walked either
                    // way through _attachedTrainInFront and _attachedTrainBehind.
                    nt._frontTrain = tr._frontTrain;
                    nt._trainInFront = true;
                    nt._attachedTrainInFront = back_train;
                    back_train._attachedTrainBehind = nt;
                    // Placed on the returned track at the returned Bezier time, not at
                    // assumedBezierTime.
                    newTrain.transform.position = tempTrack.BezierTimeToPosition(tempBezierTime);
                    newTrain.transform.rotation = nt._frontTrain.transform.rotation;
                    nt._movingForward = tempMovingForward;
                    nt._bezierTime = tempBezierTime;
                    // Registers the car in this holder and, through the flood fill, in every
                    // linked holder, before its stop flag is copied.
                    SpreadNewTrain(newTrain.transform.GetInstanceID(), newTrain);
                    // An appended car takes the front car's force-stop flag, so it joins a stopped
                    // chain stopped and a running chain running.
                    nt._playerForceStop = tr._frontTrain._playerForceStop;
                    // Replaces the rotation assigned above; the final rotation is whatever
                    // tr.GetBackTrain() returns after the new link has been made.
                    nt.transform.rotation = tr.GetBackTrain().transform.rotation;
                    return true;
                }
            }
        }
        else
        {
            // No chain on the stretch yet: the car goes on this object's own ClawTrack. With the
            // defaults it sits at Bezier time 0.5, rotated for forward movement.
            GameObject train = Instantiate(_clawTrainPrefab);
            train.transform.name = "second cart";
            ClawTrain nt = train.transform.GetComponent<ClawTrain>();
            // Needs a ClawTrack on this same GameObject; the position and rotation below are read
            // from it.
            nt._currentTrack = GetComponent<ClawTrack>();
            train.transform.position = nt._currentTrack.BezierTimeToPosition(assumedBezierTime);
            train.transform.rotation = nt._currentTrack.BezierTimeToRotation(assumedBezierTime, nt._currentTrack, assumedMovingForward);
            nt._movingForward = assumedMovingForward;
            nt._bezierTime = assumedBezierTime;
            SpreadNewTrain(train.transform.GetInstanceID(), train);
            // A lone car takes this holder's _stopValue, which is true unless false has been set
            // or passed in from a neighbour.
            nt._playerForceStop = _stopValue;
            return true;

        }
        // Reached only from the chain branch, when the back car has no room or no track lies
        // behind it.
        return false;
    }
    public void ClawTrainReverseDirection()
    {
        // Reverses through the front car of the chain found by GetClawTrain.
        ClawTrain tr = GetClawTrain();
        tr.ReverseMovingDirection();
    }
    public void ClawTrainStop()
    {
        // Only the front car's flag is set; with no train on the stretch the call does nothing.
        ClawTrain tr = GetClawTrain();
        if (tr != null)
        {
            tr._playerForceStop = true;
        }
    }
    public void ClawTrainStart()
    {
        // Clears the force-stop flag on the front car only; does nothing when GetClawTrain finds
        // no train.
        ClawTrain tr = GetClawTrain();
        if (tr != null)
        {
            tr._playerForceStop = false;
        }
    }

    //-------------- END ClawTracks ------------------------------------
    
    //--------------------- START MINECART ------------------
    public Train GetTrain()
    {
        // Mine-cart counterpart of GetClawTrain: the front Train of the first non-null entry, or
        // null.
        if (_containedTrains.Count > 0)
        {
            foreach (GameObject tr in _containedTrains.Values)
            {
                if (tr != null)
                    return tr.GetComponent<Train>().GetFrontTrain();
            }
        }
        return null;
    }

    public bool TrainReduceCount()
    {
        // Each step writes a marker to _removeMCTest on the main camera's DragSelecter, so the
        // last value shows how far the removal got: "a" on entry, "e" once Destroy has been
        // called. These lines require Camera.main to exist and carry a DragSelecter.
        Camera.main.transform.GetComponent<DragSelecter>()._removeMCTest = "a";
        if (_containedTrains.Count > 0)
        {
            Camera.main.transform.GetComponent<DragSelecter>()._removeMCTest = "b";
            // Unlike ClawTrainReduceCount, the back car is removed here with no release step
            // beforehand.
            Train back_train = GetTrain().GetBackTrain();
            Camera.main.transform.GetComponent<DragSelecter>()._removeMCTest = "c";
            // Unregisters the car from every linked holder before destroying it, as in the claw
            // version.
            RemoveTrain(back_train.transform.GetInstanceID());
            Camera.main.transform.GetComponent<DragSelecter>()._removeMCTest = "d";
            Destroy(back_train.transform.gameObject);
            Camera.main.transform.GetComponent<DragSelecter>()._removeMCTest = "e";
            return true;
        }
        return false;
    }
    /// <summary>
    /// The call is delayed by 0.1 s through Invoke, which calls only methods without parameters,
    /// so it goes through TrainIncreaseCountDefault with the default arguments.
    /// </summary>
    public void TrainIncreaseCountInvoke()
    {
        // Each call schedules a separate add, so two calls within 0.1 s add two cars.
        Invoke("TrainIncreaseCountDefault", 0.1f);
    }

    void TrainIncreaseCountDefault()
    {
        // Runs TrainIncreaseCount with Bezier time 0.5, forward movement and the CanAddNewTrain
        // check in force.
        TrainIncreaseCount();
    }

    /// <summary>
    /// Can only lower _stopValue: it becomes false if either neighbour's holder holds false, and it
    /// is otherwise left as it was; it never sets true. For example, neighbours holding true and
    /// false give false, while two true neighbours leave the current value unchanged.
    /// </summary>
    public void GainStopValue()
    {
        if (_myClawTrack!=null)
        {
            if (_myClawTrack._forwardTrack!=null)
            {
                if (!_myClawTrack._forwardTrack.GetComponent<TrackIDHolder>()._stopValue)
                {
                    _stopValue = false;
                }
            }

            if (_myClawTrack._backTrack != null)
            {
                if (!_myClawTrack._backTrack.GetComponent<TrackIDHolder>()._stopValue)
                {
                    _stopValue = false;
                }
            }
        }
        else if (_myMineCartTrack != null)
        {
            // Mine-cart links are consulted only when _myClawTrack is null.
            if (_myMineCartTrack._forwardTrack != null)
            {
                if (!_myMineCartTrack._forwardTrack.GetComponent<TrackIDHolder>()._stopValue)
                {
                    _stopValue = false;
                }
            }

            if (_myMineCartTrack._backTrack != null)
            {
                if (!_myMineCartTrack._backTrack.GetComponent<TrackIDHolder>()._stopValue)
                {
                    _stopValue = false;
                }
            }
        }
    }

    /// <summary>
    /// Sets the value here, then recurses into each neighbour whose holder differs. A neighbour
    /// that already matches is skipped, and that is what ends the recursion on looped track. For
    /// example, with A-B-C all true, spreading false from A sets A and recurses into B; B sets
    /// itself, skips A and recurses into C; C finds B already false and stops.
    /// </summary>
    public void SpreadStopValue(bool valueToSpread)
    {
        // Set before the neighbours are visited, so a neighbour that links back here sees the new
        // value and does not recurse back.
        _stopValue = valueToSpread;

        if (_myClawTrack != null)
        {
            if (_myClawTrack._forwardTrack != null)
            {
                if (_myClawTrack._forwardTrack.GetComponent<TrackIDHolder>()._stopValue != valueToSpread)
                {
                    _myClawTrack._forwardTrack.GetComponent<TrackIDHolder>().SpreadStopValue(valueToSpread);
                }
            }

            if (_myClawTrack._backTrack != null)
            {
                if (_myClawTrack._backTrack.GetComponent<TrackIDHolder>()._stopValue != valueToSpread)
                {
                    _myClawTrack._backTrack.GetComponent<TrackIDHolder>().SpreadStopValue(valueToSpread);
                }
            }
        }
        else if (_myMineCartTrack != null)
        {
            if (_myMineCartTrack._forwardTrack != null)
            {
                if (_myMineCartTrack._forwardTrack.GetComponent<TrackIDHolder>()._stopValue != valueToSpread)
                {
                    _myMineCartTrack._forwardTrack.GetComponent<TrackIDHolder>().SpreadStopValue(valueToSpread);
                }
            }

            if (_myMineCartTrack._backTrack != null)
            {
                if (_myMineCartTrack._backTrack.GetComponent<TrackIDHolder>()._stopValue != valueToSpread)
                {
                    _myMineCartTrack._backTrack.GetComponent<TrackIDHolder>().SpreadStopValue(valueToSpread);
                }
            }
        }
    }

    /// <summary>
    /// Mine-cart twin of ClawTrainIncreaseCount with the same return rules. Here the appended car's
    /// rotation comes from BezierTimeToRotation on the track behind. On success it writes "d"
    /// (appended) or "e" (lone car) to _addMCTest on the main camera's DragSelecter.
    /// </summary>
    public bool TrainIncreaseCount(float assumedBezierTime = 0.5f, bool assumedMovingForward = true, bool ignoringCanAdd = false)
    {
        Train tr = GetTrain();
        if (tr != null)
        {
            Train back_train = tr.GetBackTrain();
            if (back_train.CanAddNewTrain() || ignoringCanAdd)
            {
                Track tempTrack = null;
                float tempBezierTime = 0.0f;
                bool tempMovingForward = false;
                // A null tempTrack means no place behind the back car, and the method drops to
                // return false.
                back_train.GetWhereBehindTrainWouldBe(out tempTrack, out tempBezierTime, out tempMovingForward);

                if (tempTrack != null)
                {
                    GameObject newTrain = Instantiate(_clawTrainPrefab);
                    newTrain.transform.name = "first cart";

                    Train nt = newTrain.transform.GetComponent<Train>();
                    nt._currentTrack = tempTrack;
                    nt._frontTrain = tr._frontTrain;
                    nt._trainInFront = true;
                    nt._attachedTrainInFront = back_train;
                    back_train._attachedTrainBehind = nt;
                    newTrain.transform.position = tempTrack.BezierTimeToPosition(tempBezierTime);
                    // The rotation is computed from the new car's own track position and
                    // direction, not copied from a neighbouring car.
                    newTrain.transform.rotation = tempTrack.BezierTimeToRotation(tempBezierTime, tempTrack, tempMovingForward);
                    nt._movingForward = tempMovingForward;
                    nt._bezierTime = tempBezierTime;
                    SpreadNewTrain(newTrain.transform.GetInstanceID(), newTrain);
                    // Inherits the front car's force-stop flag so the whole chain keeps one stop
                    // state.
                    nt._playerForceStop = tr._frontTrain._playerForceStop;
                    Camera.main.transform.GetComponent<DragSelecter>()._addMCTest = "d";

                    return true;

                }

            }
        }
        else
        {

            GameObject train = Instantiate(_clawTrainPrefab);
            train.transform.name = "second cart";
            Train nt = train.transform.GetComponent<Train>();

            // The lone-car branch needs a Track component on this same GameObject, since position
            // and rotation are read from it.
            nt._currentTrack= GetComponent<Track>();
            train.transform.position = nt._currentTrack.BezierTimeToPosition(assumedBezierTime);
            train.transform.rotation = nt._currentTrack.BezierTimeToRotation(assumedBezierTime, nt._currentTrack,assumedMovingForward);                      
            nt._movingForward = assumedMovingForward;
            nt._bezierTime = assumedBezierTime;
            SpreadNewTrain(train.transform.GetInstanceID(), train);
            // A lone car starts with this holder's _stopValue, true by default.
            nt._playerForceStop = _stopValue;

            Camera.main.transform.GetComponent<DragSelecter>()._addMCTest = "e";
            return true;
            
        }

            // Reached only when the back car has no room (without ignoringCanAdd) or no track lies
            // behind it.
            return false;
    }
    public void TrainReverseDirection()
    {
        Train tr = GetTrain();
        // Passes false to ReverseMovingDirection on the front car returned by GetTrain.
        tr.ReverseMovingDirection(false);
    }

    public void TrainStop()
    {
        // Only the front car's flag changes; with no train the call does nothing.
        Train tr = GetTrain();
        if (tr!=null)
        {
            tr._playerForceStop = true;
        }
    }

    public void TrainStart()
    {
        // Clears the force-stop flag on the front car only; does nothing without a train.
        Train tr = GetTrain();
        if (tr != null)
        {
            tr._playerForceStop = false;
        }
    }

    /// <summary>
    /// Only fills an empty dictionary, copying the map of a neighbouring holder that has entries.
    /// When both neighbours have entries, the back neighbour's copy is assigned last and wins. Each
    /// copy is a new Dictionary, so later adds or removes on the neighbour do not change this one.
    /// </summary>
    public void GainDictionary()
    {
        if (_containedTrains.Count==0)
        {
            if (_myClawTrack != null)
            {
                if (_myClawTrack._forwardTrack != null)
                    if (_myClawTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains.Count > 0)
                    {
                        _containedTrains = new Dictionary<int, GameObject>(_myClawTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains);
                    }
                if (_myClawTrack._backTrack != null)
                    if (_myClawTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains.Count > 0)
                    {
                        // Replaces the forward neighbour's copy when both neighbours were
                        // non-empty.
                        _containedTrains = new Dictionary<int, GameObject>(_myClawTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains);
                    }
            }
            else if (_myMineCartTrack != null)
            {
                if (_myMineCartTrack._forwardTrack != null)
                    if (_myMineCartTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains.Count > 0)
                    {
                        _containedTrains = new Dictionary<int, GameObject>(_myMineCartTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains);
                    }
                if (_myMineCartTrack._backTrack != null)
                    if (_myMineCartTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains.Count > 0)
                    {
                        // Same precedence on mine-cart track: the back neighbour's map is kept
                        // over the forward one.
                        _containedTrains = new Dictionary<int, GameObject>(_myMineCartTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains);
                    }
            }
        }
    }
    /// <summary>
    /// Pushes a copy of this dictionary into each neighbour whose dictionary is empty and recurses
    /// from it. Holders that already have entries are neither overwritten nor walked through, so
    /// the fill stops at any stretch that already tracks trains.
    /// </summary>
    public void SpreadDictionary()
    {
        if (_myClawTrack != null)
        {
            if (_myClawTrack._forwardTrack != null && _myClawTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains.Count == 0)
            {
                // Assigned before recursing, so when the neighbour looks back here or at a shared
                // neighbour, the Count check sees a non-empty dictionary and stops.
                _myClawTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains = new Dictionary<int, GameObject>(_containedTrains);
                _myClawTrack._forwardTrack.GetComponent<TrackIDHolder>().SpreadDictionary();
            }
            if (_myClawTrack._backTrack != null && _myClawTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains.Count == 0)
            {
                _myClawTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains = new Dictionary<int, GameObject>(_containedTrains);
                _myClawTrack._backTrack.GetComponent<TrackIDHolder>().SpreadDictionary();
            }
        }
        else if (_myMineCartTrack != null)
        {
            if (_myMineCartTrack._forwardTrack != null && _myMineCartTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains.Count == 0)
            {
                _myMineCartTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains = new Dictionary<int, GameObject>(_containedTrains);
                _myMineCartTrack._forwardTrack.GetComponent<TrackIDHolder>().SpreadDictionary();
            }
            if (_myMineCartTrack._backTrack != null && _myMineCartTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains.Count == 0)
            {
                _myMineCartTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains = new Dictionary<int, GameObject>(_containedTrains);
                _myMineCartTrack._backTrack.GetComponent<TrackIDHolder>().SpreadDictionary();
            }
        }
    }


    /// <summary>
    /// Brings a newly connected track into its network. It first takes trains from a neighbour,
    /// then pushes them to any empty neighbours, then takes a false stop value and floods it. A
    /// true stop value is never flooded from here.
    /// </summary>
    public void GainThenSpreadDictionary()
    {
        GainDictionary();
        // SpreadDictionary's recursion stops only at holders with entries, so it is called only
        // when there is at least one entry to hand out.
        if (_containedTrains.Count > 0)
        {
            SpreadDictionary();
        }

        GainStopValue();
        // Spreads only false; GainStopValue cannot have produced a fresh true.
        if (!_stopValue)
        {
            SpreadStopValue(_stopValue);
        }
    }
    /// <summary>
    /// Handles this track being removed. The trains are destroyed when any car sits on this track,
    /// or when this track links two neighbours and cars sit on both of them. Otherwise the trains
    /// survive, every holder is cleared, the neighbours' links to this track are cut, and the
    /// remaining cars rebuild the holder data with SpreadTrackData. Trucks and BigTrains have their
    /// own rules below.
    /// </summary>
    public void DestroyBehavior()
    {
        bool releaseObjects = false;

        if (_myClawTrack != null)
        {
            //are we on the current track
            foreach (GameObject go in _containedTrains.Values)
            {
                // Track identity is compared through transform instance IDs, for both this track
                // and its neighbours.
                if (go != null && go.GetComponent<ClawTrain>()._currentTrack.transform.GetInstanceID() == transform.GetInstanceID())
                {
                    releaseObjects = true;
                    break;
                }
            }
            // This case needs both neighbours present and cars found on the forward neighbour and
            // on the back neighbour.
            if (_myClawTrack._forwardTrack != null && _myClawTrack._backTrack != null)
            {
                bool foundOnOtherTrack = false;

                foreach (GameObject go in _containedTrains.Values)
                {
                    if (go != null && go.GetComponent<ClawTrain>()._currentTrack.transform.GetInstanceID() == _myClawTrack._forwardTrack.transform.GetInstanceID())
                    {
                        foundOnOtherTrack = true;
                        break;
                    }
                }
                if (foundOnOtherTrack)
                {
                    foreach (GameObject go in _containedTrains.Values)
                    {
                        if (go != null && go.GetComponent<ClawTrain>()._currentTrack.transform.GetInstanceID() == _myClawTrack._backTrack.transform.GetInstanceID())
                        {
                            releaseObjects = true;
                            break;
                        }
                    }
                }
            }
        }
        else if (_myMineCartTrack != null)
        {
            //are we on the current track
            GameObject thisTrain = null;
            // The first non-null entry decides which kind of vehicle the mine-cart branch handles.
            foreach (GameObject go in _containedTrains.Values)
            {
                if (go != null)
                {
                    thisTrain = go;
                    break;
                }
            }
            if (thisTrain != null)
            {
                // The truck case never sets releaseObjects: only cars whose current track is this
                // one are unregistered and destroyed, and cars elsewhere stay registered.
                if (thisTrain.transform.GetComponent<Truck>() != null)
                {
                    //when there's a truck
                    List<GameObject> gos = new List<GameObject> ();
                    // Matches are collected first and removed afterwards, because RemoveTrain
                    // edits _containedTrains and a Dictionary cannot be changed while it is being
                    // enumerated.
                    foreach (GameObject go in _containedTrains.Values)
                    {
                        if (go != null && go.GetComponent<Train>()._currentTrack!=null && go.GetComponent<Train>()._currentTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            gos.Add (go.transform.gameObject);
                        }
                    }
                    foreach (GameObject go in gos)
                    {
                        if (go != null)
                        {
                            RemoveTrain(go.transform.GetInstanceID());
                            Destroy(go.gameObject);
                        }
                    }
                }
                else if (thisTrain.transform.GetComponent<BigTrain>() != null)
                {
                    //get all of the trains from the big train
                    Dictionary<int, Train> identifiedTrains = new Dictionary<int, Train>();
                    // Walks the chain from the BigTrain's front through _attachedTrainBehind,
                    // keyed by instance ID, so the checks below cover every car linked in the
                    // chain rather than only those in the dictionary.
                    Train nextTrain = thisTrain.transform.GetComponent<BigTrain>().GetFrontTrain();
                    if (nextTrain != null)
                    {
                        do
                        {
                            if (!identifiedTrains.ContainsKey(nextTrain.transform.GetInstanceID()))
                            {
                                identifiedTrains.Add(nextTrain.transform.GetInstanceID(), nextTrain);
                                nextTrain = nextTrain._attachedTrainBehind;

                            }
                        }
                        while (nextTrain != null);
                    }
                    // Same test as the other branches: any car of the chain on this track forces
                    // release.
                    foreach (Train tr in identifiedTrains.Values)
                    {
                        //are we on the current track
                        if (tr != null && tr.GetComponent<Train>()._currentTrack != null && tr.GetComponent<Train>()._currentTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            releaseObjects = true;
                            break;
                        }
                    }
                    // Bridge case for the BigTrain: both neighbours exist and chain cars are on
                    // each of them.
                    if (_myMineCartTrack._forwardTrack != null && _myMineCartTrack._backTrack != null)
                    {
                        bool foundOnOtherTrack = false;

                        foreach (Train tr in identifiedTrains.Values)
                        {
                            if (tr != null && tr._currentTrack != null && tr.GetComponent<Train>()._currentTrack.transform.GetInstanceID() == _myMineCartTrack._forwardTrack.transform.GetInstanceID())
                            {
                                foundOnOtherTrack = true;
                                break;
                            }
                        }
                        if (foundOnOtherTrack)
                        {
                            foreach (Train tr in identifiedTrains.Values)
                            {
                                if (tr != null && tr._currentTrack != null && tr.GetComponent<Train>()._currentTrack.transform.GetInstanceID() == _myMineCartTrack._backTrack.transform.GetInstanceID())
                                {
                                    releaseObjects = true;
                                    break;
                                }
                            }
                        }
                    }
                    // The BigTrain's cars are destroyed here and the whole network is cleared.
                    if (releaseObjects)
                    {
                        foreach (Train tr in identifiedTrains.Values)
                        {
                            if (tr != null)
                            {
                                Destroy(tr.gameObject);
                            }
                        }
                        SpreadClear();
                    }
                    // Reset so the generic release below does not run a second time for the
                    // BigTrain.
                    releaseObjects = false;
                }
                else
                {
                    //are we on the current track
                    foreach (GameObject go in _containedTrains.Values)
                    {
                        // Plain mine-cart case: the same two release tests as the claw branch,
                        // with an added null check on _currentTrack.
                        if (go != null && go.GetComponent<Train>()._currentTrack != null && go.GetComponent<Train>()._currentTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            releaseObjects = true;
                            break;
                        }
                    }
                    if (_myMineCartTrack._forwardTrack != null && _myMineCartTrack._backTrack != null)
                    {
                        bool foundOnOtherTrack = false;

                        foreach (GameObject go in _containedTrains.Values)
                        {
                            if (go != null && go.GetComponent<Train>()._currentTrack != null && go.GetComponent<Train>()._currentTrack.transform.GetInstanceID() == _myMineCartTrack._forwardTrack.transform.GetInstanceID())
                            {
                                foundOnOtherTrack = true;
                                break;
                            }
                        }
                        if (foundOnOtherTrack)
                        {
                            foreach (GameObject go in _containedTrains.Values)
                            {
                                if (go != null && go.GetComponent<Train>()._currentTrack != null && go.GetComponent<Train>()._currentTrack.transform.GetInstanceID() == _myMineCartTrack._backTrack.transform.GetInstanceID())
                                {
                                    releaseObjects = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Destroys every registered car and clears the linked holders. This also empties this
        // dictionary when the track component sits on this holder's GameObject, in which case the
        // rebuild below is skipped.
        if (releaseObjects)
        {
            foreach (GameObject go in _containedTrains.Values)
            {
                if (go != null)
                {
                    Destroy(go);
                }
            }
            SpreadClear();
        }
        // Cars survive but the track goes: the needed references are kept, the holders are
        // cleared, links back to this track are cut, and the cars rebuild.
        if (_containedTrains.Count > 0)
        {
            if (!_truckTrack)
            {
                // One surviving car is kept in main_go before SpreadClear wipes the dictionaries
                // it came from.
                GameObject main_go = null;
                foreach (GameObject go in _containedTrains.Values)
                {
                    main_go = go;
                    break;
                }
                // Clears every holder on the old stretch, so SpreadTrackData starts from empty
                // holders.
                SpreadClear();

                if (_myClawTrack != null)
                {
                    if (_myClawTrack._forwardTrack != null)
                    {
                        if (_myClawTrack._forwardTrack._forwardTrack!=null && _myClawTrack._forwardTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            // Nulls whichever side of the neighbour points back here, matched by
                            // instance ID, so later spreads from that neighbour no longer walk
                            // into this track.
                            _myClawTrack._forwardTrack._forwardTrack = null;
                        }
                        if (_myClawTrack._forwardTrack._backTrack != null && _myClawTrack._forwardTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            _myClawTrack._forwardTrack._backTrack = null;
                        }
                    }
                    if (_myClawTrack._backTrack != null)
                    {
                        if (_myClawTrack._backTrack._forwardTrack != null && _myClawTrack._backTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            _myClawTrack._backTrack._forwardTrack = null;
                        }
                        if (_myClawTrack._backTrack._backTrack != null && _myClawTrack._backTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            _myClawTrack._backTrack._backTrack = null;
                        }
                    }
                }
                // An independent if rather than else-if, so both link sets are cut when both track
                // fields are set.
                if (_myMineCartTrack != null)
                {
                    if (_myMineCartTrack._forwardTrack != null)
                    {
                        if (_myMineCartTrack._forwardTrack._forwardTrack != null && _myMineCartTrack._forwardTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            _myMineCartTrack._forwardTrack._forwardTrack = null;
                        }
                        if (_myMineCartTrack._forwardTrack._backTrack != null && _myMineCartTrack._forwardTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            _myMineCartTrack._forwardTrack._backTrack = null;
                        }
                    }
                    if (_myMineCartTrack._backTrack != null)
                    {
                        if (_myMineCartTrack._backTrack._forwardTrack != null && _myMineCartTrack._backTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            _myMineCartTrack._backTrack._forwardTrack = null;
                        }
                        if (_myMineCartTrack._backTrack._backTrack != null && _myMineCartTrack._backTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            _myMineCartTrack._backTrack._backTrack = null;
                        }
                    }
                }


                

                //do the connect reroute
                if (main_go != null && main_go.gameObject.activeSelf)
                {
                    if (_myClawTrack != null)
                    {
                        // Only a non-null, active car reaches here, and it runs the
                        // SpreadTrackData of the claw or mine-cart type chosen by the track
                        // fields.
                        main_go.GetComponent<ClawTrain>().SpreadTrackData();
                    }
                    else if (_myMineCartTrack != null)
                    {
                        main_go.GetComponent<Train>().SpreadTrackData();
                    }
                }

            }
            else
            {
                // A copy is taken because SpreadClear empties the live dictionary, and every car
                // in it is still needed afterwards.
                Dictionary<int,GameObject> containedTrains = new Dictionary<int, GameObject>(_containedTrains);
                SpreadClear();

                if (_myClawTrack != null)
                {
                    if (_myClawTrack._forwardTrack != null)
                    {
                        if (_myClawTrack._forwardTrack._forwardTrack != null && _myClawTrack._forwardTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            _myClawTrack._forwardTrack._forwardTrack = null;
                        }
                        if (_myClawTrack._forwardTrack._backTrack != null && _myClawTrack._forwardTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            _myClawTrack._forwardTrack._backTrack = null;
                        }
                    }
                    if (_myClawTrack._backTrack != null)
                    {
                        if (_myClawTrack._backTrack._forwardTrack != null && _myClawTrack._backTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            _myClawTrack._backTrack._forwardTrack = null;
                        }
                        if (_myClawTrack._backTrack._backTrack != null && _myClawTrack._backTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            _myClawTrack._backTrack._backTrack = null;
                        }
                    }
                }
                // Again independent of the claw check above, so both kinds of links are cut when
                // both fields are set.
                if (_myMineCartTrack != null)
                {
                    if (_myMineCartTrack._forwardTrack != null)
                    {
                        if (_myMineCartTrack._forwardTrack._forwardTrack != null && _myMineCartTrack._forwardTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            _myMineCartTrack._forwardTrack._forwardTrack = null;
                        }
                        if (_myMineCartTrack._forwardTrack._backTrack != null && _myMineCartTrack._forwardTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            _myMineCartTrack._forwardTrack._backTrack = null;
                        }
                    }
                    if (_myMineCartTrack._backTrack != null)
                    {
                        if (_myMineCartTrack._backTrack._forwardTrack != null && _myMineCartTrack._backTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            _myMineCartTrack._backTrack._forwardTrack = null;
                        }
                        if (_myMineCartTrack._backTrack._backTrack != null && _myMineCartTrack._backTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID())
                        {
                            _myMineCartTrack._backTrack._backTrack = null;
                        }
                    }
                }


                // Every active car in the copy calls SpreadTrackData, not only the first one as in
                // the non-truck branch.
                foreach (GameObject go in containedTrains.Values)
                {
                    if (go != null && go.gameObject.activeSelf)
                    {
                        if (_myClawTrack != null)
                        {
                            go.GetComponent<ClawTrain>().SpreadTrackData();
                        }
                        else if (_myMineCartTrack != null)
                        {
                            go.GetComponent<Train>().SpreadTrackData();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the holder on its own track, then each neighbour that still has entries, recursing
    /// from there. The Count check stops the walk at holders already cleared, so loops end. For
    /// example, with A-B-C each holding two cars, calling it on A clears A and then B; from B it
    /// skips the empty A, clears C and recurses; C finds B empty and stops.
    /// </summary>
    public void SpreadClear()
    {
        if (_myClawTrack != null)
        {
            // Clears the holder found on the track object, which is this holder when the track
            // sits on the same GameObject.
            _myClawTrack.GetComponent<TrackIDHolder>()._containedTrains.Clear();
            if (_myClawTrack._forwardTrack != null && _myClawTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains.Count > 0)
            {
                // Cleared before recursing, so that neighbour's look back toward this side finds
                // nothing left and stops.
                _myClawTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains.Clear();
                _myClawTrack._forwardTrack.GetComponent<TrackIDHolder>().SpreadClear();
            }
            if (_myClawTrack._backTrack != null && _myClawTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains.Count > 0)
            {
                _myClawTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains.Clear();
                _myClawTrack._backTrack.GetComponent<TrackIDHolder>().SpreadClear();
            }
        }
        else if (_myMineCartTrack != null)
        {
            // Mine-cart version of the same walk, used only when _myClawTrack is null.
            _myMineCartTrack.GetComponent<TrackIDHolder>()._containedTrains.Clear();
            if (_myMineCartTrack._forwardTrack != null && _myMineCartTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains.Count>0)
            {
                _myMineCartTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains.Clear();
                _myMineCartTrack._forwardTrack.GetComponent<TrackIDHolder>().SpreadClear();
            }
            if (_myMineCartTrack._backTrack!=null && _myMineCartTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains.Count>0)
            {
                _myMineCartTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains.Clear();
                _myMineCartTrack._backTrack.GetComponent<TrackIDHolder>().SpreadClear();
            }
        }
    }

    //if there is supposed to be a spread, every connected track gets a copy
    public void SpreadNewTrain(int idToSpread, GameObject newTrain)
    {
        // Adds here if the key is missing, then adds to each neighbour that lacks it and recurses
        // from there. The ContainsKey checks end the walk on loops and make a repeat call a no-op.
        // Every holder stores the same GameObject reference.
        if (!_containedTrains.ContainsKey(idToSpread))
            _containedTrains.Add(idToSpread, newTrain);
        if (_myClawTrack != null)
        {
            if (_myClawTrack._forwardTrack != null && !_myClawTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains.ContainsKey(idToSpread))
            {
                // Added before recursing, so when that neighbour looks back here or at a shared
                // neighbour the key is already present.
                _myClawTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains.Add(idToSpread,newTrain);
                _myClawTrack._forwardTrack.GetComponent<TrackIDHolder>().SpreadNewTrain(idToSpread,newTrain);
            }
            if (_myClawTrack._backTrack != null && !_myClawTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains.ContainsKey(idToSpread))
            {
                _myClawTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains.Add(idToSpread, newTrain);
                _myClawTrack._backTrack.GetComponent<TrackIDHolder>().SpreadNewTrain(idToSpread, newTrain);
            }
        }
        else if (_myMineCartTrack != null)
        {
            if (_myMineCartTrack._forwardTrack != null && !_myMineCartTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains.ContainsKey(idToSpread))
            {
                // Mine-cart links get the same add-then-recurse order.
                _myMineCartTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains.Add(idToSpread, newTrain);
                _myMineCartTrack._forwardTrack.GetComponent<TrackIDHolder>().SpreadNewTrain(idToSpread, newTrain);
            }
            if (_myMineCartTrack._backTrack != null && !_myMineCartTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains.ContainsKey(idToSpread))
            {
                _myMineCartTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains.Add(idToSpread, newTrain);
                _myMineCartTrack._backTrack.GetComponent<TrackIDHolder>().SpreadNewTrain(idToSpread, newTrain);
            }
        }
    }

    /// <summary>
    /// Mirror of SpreadNewTrain: removes the key from the holder on its own track, then from each
    /// neighbour that still has it, recursing from there. An ID that is not present changes nothing
    /// beyond this track.
    /// </summary>
    public void RemoveTrain(int idToRemove)
    {
        if (_myClawTrack!=null)
        {
            // Looks up the holder through the track object, as SpreadClear does.
            if (_myClawTrack.GetComponent<TrackIDHolder>()._containedTrains.ContainsKey(idToRemove))
            {
                _myClawTrack.GetComponent<TrackIDHolder>()._containedTrains.Remove(idToRemove);
            }

            if (_myClawTrack._forwardTrack!=null && _myClawTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains.ContainsKey(idToRemove))
            {
                // Removed before recursing, so the neighbour's look back here finds no key and
                // stops.
                _myClawTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains.Remove(idToRemove);
                _myClawTrack._forwardTrack.GetComponent<TrackIDHolder>().RemoveTrain(idToRemove);
            }
            if (_myClawTrack._backTrack != null && _myClawTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains.ContainsKey(idToRemove))
            {
                _myClawTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains.Remove(idToRemove);
                _myClawTrack._backTrack.GetComponent<TrackIDHolder>().RemoveTrain(idToRemove);
            }
            
        }
        else if (_myMineCartTrack!=null)
        {
            // Mine-cart branch, reached only when _myClawTrack is null.
            if (_myMineCartTrack.GetComponent<TrackIDHolder>()._containedTrains.ContainsKey(idToRemove))
            {
                _myMineCartTrack.GetComponent<TrackIDHolder>()._containedTrains.Remove(idToRemove);
            }

            if (_myMineCartTrack._forwardTrack!=null && _myMineCartTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains.ContainsKey(idToRemove))
            {
                // Same remove-then-recurse order as on claw track, keeping the walk finite on
                // loops.
                _myMineCartTrack._forwardTrack.GetComponent<TrackIDHolder>()._containedTrains.Remove(idToRemove);
                _myMineCartTrack._forwardTrack.GetComponent<TrackIDHolder>().RemoveTrain(idToRemove);
            }
            if (_myMineCartTrack._backTrack != null && _myMineCartTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains.ContainsKey(idToRemove))
            {
                _myMineCartTrack._backTrack.GetComponent<TrackIDHolder>()._containedTrains.Remove(idToRemove);
                _myMineCartTrack._backTrack.GetComponent<TrackIDHolder>().RemoveTrain(idToRemove);
            }
        }
        
    }
}
