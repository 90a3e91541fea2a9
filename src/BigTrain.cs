/*
 * Moves one car of a chained multi-car train along tracks built from two joined Bezier halves, and
 * runs its cargo transfers, its track reservations and the engine's effects and audio. Each
 * physics tick FixedUpdateBehavior lets only the lead car drive: Movement advances its Bezier
 * time, reserves track ahead through RegisterIDAndStop, handles stations and transfer tubes, and
 * places the car behind through MovementParameters, which repeats the placement down the chain.
 * Cars linked by _attachedTrainBehind are also walked recursively to count, sell, toggle audio and
 * mark the caboose. When a car reaches a track flagged as a big-train exit, ArrivedTunnelExit
 * sells its cargo, hands the lead state to the car behind, and parks the car at its entrance or
 * destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One car of a big train. _engine and _caboose mark the first and last car. Most motion state
/// (_bezierTime, _currentTrack, speed flags, the links to other cars) lives in the Train base class
/// and is shared between the cars through the hand-off and placement methods below.
/// </summary>
public class BigTrain : Train
{
    /// <summary>
    /// The horn is armed in Start by copying this 2 second total into _currentHornTimer.
    /// FixedUpdateBehavior then counts it down and plays this object's AudioSource once, when it
    /// first reaches zero. Nothing re-arms it outside Start.
    /// </summary>
    float _totalHornTimer = 2;
    float _currentHornTimer = 0;

    public Transform _engineAudio;

    /// <summary>
    /// Sum of _buildUpSpeed values added once per AccelerationCode call while still below
    /// _turnOnTrainBehindValue. It is not scaled by time, so it is not a world distance: at a
    /// steady 0.2 it passes 0.5 on the third call (0.2, 0.4, 0.6). TurnOnTrainsBehindEnum waits on
    /// it, and ArrivedTunnelExit sets it back to 0.
    /// </summary>
    public float _distanceTraveled;
    float _turnOnTrainBehindValue = 0.5f;

    /// <summary>
    /// Half a car's length in world units. Dividing it by a track's _arcLength turns it into a
    /// share of Bezier time; on a track of arc length 10 it is 0.275.
    /// </summary>
    float _halfTruckLength = 2.75f;

    public AudioSource _trainStopAudio;

    Dictionary<int,Transform> _destroyDict = new Dictionary<int, Transform>();

    /// <summary>
    /// Countdown state for StartTimeToEndParticle and CountToEndParticle. The flag stays true until
    /// the countdown ends or the box particle is gone.
    /// </summary>
    float _currentTimeToStopParticle;
    bool _shouldCountToEndParticle;

    public BigTrainTunnelEntrance _myEntrance;

    public bool _engine;
    public bool _caboose;

    public bool _beingCommandDestroyed;

    /// <summary>
    /// One-shot latch. DisableParticle plays the stop burst only while this is false and then sets
    /// it; EnableParticle clears it, so the burst plays once per stop.
    /// </summary>
    bool _playedStopParticle;

    /// <summary>
    /// Local offsets used in Start and EnableParticle to put the dust and stack particles back on
    /// the car after they have been detached into the world.
    /// </summary>
    Vector3 _relativeDustParticlePosition = new Vector3(0,0.062f,3.327f);
    Vector3 _relativeStackParticlePosition = new Vector3(0,2.723375f,1.783276f);

    public ParticleSystem _dustParticle;
    public ParticleSystem _stackParticle;

    public ParticleSystem _stopParticle;
    public ParticleSystem _stopParticle2;

    public AudioSource _steamAudio;

    public AudioSource _stopAudio;

    public AudioSource _startAudio;

    /// <summary>
    /// A car stops at a tube only when all of these hold: the tube exists and is on; the container
    /// is below its maximum; and the tube's requested total of the container's single item type is
    /// strictly above _stopForTransferThreshold. A null tube returns false.
    /// </summary>
    public override bool ShouldStopForTube(TransferTubeSimple tube)
    {
        if (tube != null && tube._isOn && _myContainer._itemAmount < _myContainer._maxItemAmount)
        {
            if (tube.TrackRequestTotalAmountContained(_myContainer._singleItemType) > _stopForTransferThreshold)
            {
                return true;
            }
        }
        return false;
    }



    /// <summary>
    /// Stops this car at a tube and takes its transfer. RequestTransferStop runs first, then the
    /// tube's TransferRequest, and only then is the stop time computed from _transferAmount as it
    /// stands afterwards.
    /// </summary>
    public override void TransferTubeStopTake(TransferTubeSimple tube)
    {
        RequestTransferStop();
        // _outputTrain points at this car only for the TransferRequest call and is set back to
        // null straight after, so the tube holds no reference to the car once the call returns.
        tube._outputTrain = this;
        tube.TransferRequest(_myContainer._singleItemType);
        tube._outputTrain = null;
        SetBoxParticle();
        // The stop time is the transfer ratio times _maxTransferStopTime; a ratio of 0.5 with a
        // maximum of 4 gives 2. It is copied to _frontTrain as well, because FixedUpdateBehavior
        // counts a transfer stop against the _stopTime of the driving car.
        _stopTime = _transferAmount/_maxTransferAmount * _maxTransferStopTime;
        if (_frontTrain != null)
        {
            _frontTrain._stopTime = _stopTime;
        }
        // The box particle is switched off and stopped while it is set up, and switched back on
        // only after it has been placed, parented and its collision plane set.
        _currentBoxParticle.gameObject.SetActive(false);
        _currentBoxParticle.SetLifeTimeTotal(0.3f);
        _currentBoxParticle._myParticleSystem.Stop();
        // Tags the particle with this car's instance ID. MovementParameters updates the particle
        // only when the tag matches this car.
        _currentBoxParticle._lastUsedID = this.transform.GetInstanceID();
        if (_currentBoxParticle._myParticleSystem.collision.enabled)
        {
            _currentBoxParticle._myParticleSystem.collision.SetPlane(0,_particleCollisionPlane.transform);
        }
        // The particle is first parented to the car so that the local offset applies. It is then
        // moved to the track's audio tile; SetParent keeps the world position by default, so the
        // particle stays where it was dropped while the car moves on.
        _currentBoxParticle.transform.SetParent(transform);
        _currentBoxParticle.transform.localPosition = _setDownParticleLocalVector;

        _currentBoxParticle.transform.SetParent(_currentTrack._myAudioRegister._myAudioTile);
        

        // The container keeps a reference to the particle it is currently showing.
        _myContainer._currentActiveParticle = _currentBoxParticle.gameObject;
        _currentBoxParticle.gameObject.SetActive(true);
        //make the height of the plane reflect this particle type
        SetParticleCollisionPlaneLocalHeight(_particleType);
        

        StartTimerToLowerPlane();

        // Plays the stop sound only when its object is active in the hierarchy.
        if (_trainStopAudio != null && _trainStopAudio.gameObject.activeInHierarchy)
        {
            _trainStopAudio.Play();
        } 
    }
    /// <summary>
    /// Arms the countdown that CountToEndParticle runs down.
    /// </summary>
    void StartTimeToEndParticle(float value)
    {
        _currentTimeToStopParticle = value;
        _shouldCountToEndParticle = true;
    }
    /// <summary>
    /// Meant to be called once per frame. It counts the armed time down with Time.deltaTime and,
    /// when it reaches zero, turns off looping on the box particle and on the particle system of
    /// each direct child, so emission ends after the current cycle. If the box particle is gone, it
    /// disarms and does nothing else.
    /// </summary>
    void CountToEndParticle()
    {
        if (_shouldCountToEndParticle)
        {
            if (_currentBoxParticle == null)
            {
                _shouldCountToEndParticle = false;
                return;
            }
            if (_currentTimeToStopParticle > 0)
            {
                _currentTimeToStopParticle -= Time.deltaTime;
            }
            else
            {
                // The flag is cleared first so the loop settings are changed only once.
                _shouldCountToEndParticle = false;
                var emission = _currentBoxParticle._myParticleSystem.main;
                emission.loop = false;
                emission.duration = 0.1f;
                foreach (Transform child in _currentBoxParticle.transform)
                {
                    var subEmission = child.transform.GetComponent<ParticleSystem>().main;
                    subEmission.loop = false;
                    emission.duration = 0.1f;
                }
            }
        }
    }

    /// <summary>
    /// Each track has three tubes, at Bezier times 0.16, 0.5 and 0.84. A _passed flag makes each
    /// tube count once per track. tubeNum records which tube was passed in this call (1 to 3), or 0
    /// if none was. A stop returns early, so the slow-down release at the end is skipped on that
    /// call.
    /// </summary>
    public override void TransferTubeExchangeCode()
    {
        int tubeNum = 0;
        // Going forward the checks are an else-if chain: only the earliest tube not yet passed is
        // tested, and at most one tube is handled per call.
        if (_movingForward)
        {
            if (_passedFirstTube == false)
            {
                if (_bezierTime >= 0.16f)
                {
                    _passedFirstTube = true;
                    tubeNum = 1;
                    if (ShouldStopForTube(_currentTrack._backTube))
                    {
                        TransferTubeStopTake(_currentTrack._backTube);
                        return;
                    }
                }
            }
            else if (_passedSecondTube == false)
            {
                if (_bezierTime >= 0.5f)
                {
                    _passedSecondTube = true;
                    tubeNum = 2;
                    if (ShouldStopForTube(_currentTrack._middleTube))
                    {
                        TransferTubeStopTake(_currentTrack._middleTube);
                        return;
                    }
                }
            }
            else if (_passedThirdTube == false)
            {
                if (_bezierTime >= 0.84f)
                {
                    _passedThirdTube = true;
                    tubeNum = 3;
                    if (ShouldStopForTube(_currentTrack._frontTube))
                    {
                        TransferTubeStopTake(_currentTrack._frontTube);
                        return;
                    }
                }
            }
        }
        else
        {
            // Going backward, time falls from 1 towards 0, and the checks are separate ifs. At
            // time 0.8 only the 0.84 test passes; at 0.4 the 0.5 test passes as well. If one step
            // jumps past two marks, both are marked in the same call, and tubeNum ends as the last
            // one handled.
            if (_passedFirstTube == false)
            {
                if (_bezierTime <= 0.16f)
                {
                    _passedFirstTube = true;
                    tubeNum = 1;
                    if (ShouldStopForTube(_currentTrack._backTube))
                    {
                        TransferTubeStopTake(_currentTrack._backTube);
                        return;
                    }
                }
            }
            if (_passedSecondTube == false)
            {
                if (_bezierTime <= 0.5f)
                {
                    _passedSecondTube = true;
                    tubeNum = 2;
                    if (ShouldStopForTube(_currentTrack._middleTube))
                    {
                        TransferTubeStopTake(_currentTrack._middleTube);
                        return;
                    }
                }
            }
            if (_passedThirdTube == false)
            {
                if (_bezierTime <= 0.84f)
                {
                    _passedThirdTube = true;
                    tubeNum = 3;
                    if (ShouldStopForTube(_currentTrack._frontTube))
                    {
                        TransferTubeStopTake(_currentTrack._frontTube);
                        return;
                    }
                }
            }
        }
        // A slow-down requested for this track is released only when the tube just passed matches
        // the recorded tube number. Both records are then set back to 0.
        if (_currentTrack.transform.GetInstanceID() == _slowDownTrackID && _slowDownTrackTransferTubeNumber == tubeNum)
        {
            RequestUnslowDown();
            _slowDownTrackID = 0;
            _slowDownTrackTransferTubeNumber = 0;
        }
    }

    /// <summary>
    /// Moves _buildUpSpeed towards _maxSpeed at _acceleration per second while _speedUp is set, or
    /// otherwise towards _minSpeed at _deacceleration while _slowDown is set. Speeding up wins when
    /// both are set. A flag is cleared only when the value overshoots and is clamped: 1.95 plus 0.1
    /// gives 2.05, which is clamped to 2 and clears _speedUp.
    /// </summary>
    public override void AccelerationCode()
    {
        // Both branches change speed in the same way. They differ only in that the distance
        // counter below grows until it passes _turnOnTrainBehindValue and then stays frozen.
        if (_distanceTraveled > _turnOnTrainBehindValue)
        {
            if(_speedUp == true)
            {
                if(_buildUpSpeed < _maxSpeed)
                {
                    _buildUpSpeed += (Time.deltaTime * _acceleration);
                }
                if(_buildUpSpeed > _maxSpeed)
                {
                    _buildUpSpeed = _maxSpeed;
                    _speedUp = false;
                }
            }
            else if(_slowDown == true)
            {
                if(_buildUpSpeed > _minSpeed)
                {
                    _buildUpSpeed -= (Time.deltaTime * _deacceleration);
                }
                if(_buildUpSpeed < _minSpeed)
                {
                    _buildUpSpeed = _minSpeed;
                    _slowDown = false;
                }
            }
        }
        else
        {
            if(_speedUp == true)
            {
                if(_buildUpSpeed < _maxSpeed)
                {
                    _buildUpSpeed += (Time.deltaTime * _acceleration);
                }
                if(_buildUpSpeed > _maxSpeed)
                {
                    _buildUpSpeed = _maxSpeed;
                    _speedUp = false;
                }
            }
            else if(_slowDown == true)
            {
                if(_buildUpSpeed > _minSpeed)
                {
                    _buildUpSpeed -= (Time.deltaTime * _deacceleration);
                }
                if(_buildUpSpeed < _minSpeed)
                {
                    _buildUpSpeed = _minSpeed;
                    _slowDown = false;
                }
            }
            _distanceTraveled += _buildUpSpeed;
        }
    }

    /// <summary>
    /// Runs CheckForTrain first, then sets up the links. _frontTrain is kept if something already
    /// set it, while _attachedTrainInFront is always fetched again. The code needs a main camera
    /// that carries TrackDataManger and PuffManager, and a BasicContainer on this object.
    /// </summary>
    void Awake()
    {
        CheckForTrain();
        if (_frontTrain == null)
        {
            _frontTrain = GetFrontTrain();
        }
        _attachedTrainInFront = GetFrontTrain();
        // The two scalers always add up to 1.
        _smallValueScaler = 1f - _largeValueScaler;
        _trackDataManager = Camera.main.transform.GetComponent<TrackDataManger>();
        _myContainer = transform.GetComponent<BasicContainer>();
        _myOccupantID = transform.GetInstanceID().ToString();
        // Follow distances are half-summed in Movement to space neighbouring cars: engine to first
        // truck is 7.6/2 + 6.3/2 = 6.95, and truck to truck is 6.3.
        if (_trainEngine)
        {
            _followDistance = 7.6f;
        }
        else
        {
            _followDistance = 6.3f;
        }
        _isMineCart = false;
        // Particles are taken off the car here and put back at fixed offsets in Start.
        UnparentParticles();
        if (_dustParticle != null)
        {
            var main = _dustParticle.main;
            // Tints the engine dust with the outside puff colour from the PuffManager on the main
            // camera.
            main.startColor = Camera.main.transform.GetComponent<PuffManager>()._outsidePuffColor;
        } 
    }

    // Start is called before the first frame update
    void Start()
    {
        // These values replace whatever minimum and maximum speed were set before Start, so
        // AccelerationCode keeps speed between 0.2 and 2.
        _minSpeed = 0.2f;
        _maxSpeed = 2f;
        // Only cargo cars set up the fill visual; FixedUpdateBehavior later updates it for the
        // same cars.
        if(_trainEngine == false)
        {
            _myContainer.InitializeFillUpVisual();
        }

        // Puts the particles back on the car at their offsets before InheritParticles runs.
        if (_dustParticle != null)
        {
            _dustParticle.transform.SetParent(transform);
            _dustParticle.transform.localPosition = _relativeDustParticlePosition;
        }
        if (_stackParticle != null)
        {
            _stackParticle.transform.SetParent(transform);
            _stackParticle.transform.localPosition = _relativeStackParticlePosition;
        }
        InheritParticles();
        _currentHornTimer = _totalHornTimer;
        if (_engineAudio != null)
        {
            _engineAudio.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sells this car's single item type and amount through its PlayerSale, empties the container,
    /// and then calls the same method on the car behind, so the sale runs from here to the end of
    /// the chain. The engine is then returned to its entrance's pool, while other cars destroy
    /// their content. The car behind must carry a BigTrain, because the result of GetComponent is
    /// used without a check.
    /// </summary>
    public void SellMyMaterials()
    {
        transform.GetComponent<PlayerSale>().RawSale(_myContainer._singleItemType,_myContainer._itemAmount);
        _myContainer._singleItemType = string.Empty;
        _myContainer._itemAmount = 0;
        if (_attachedTrainBehind != null)
        {
            _attachedTrainBehind.GetComponent<BigTrain>().SellMyMaterials();
        }
        // Reset is reached only through the engine, and it needs _myEntrance to be set.
        if(_engine == true)
        {
            Reset();
        }
        else
        {
            _myContainer.DestroyMyContent();
        }
    }

    /// <summary>
    /// Adds this object back to the entrance's list of available trucks and hides it, so it can be
    /// used again.
    /// </summary>
    void Reset()
    {
        _myEntrance._availableTrucks.Add(this.gameObject);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Particles are destroyed only for a car with no link to another car in either direction. The
    /// removal is queued on the main camera's TrainManager under this transform's instance ID.
    /// </summary>
    void OnDestroy()
    {
        if(_attachedTrainBehind == null && _attachedTrainInFront == null)
        {
            DestroyParticles();
        }
        Camera.main.transform.GetComponent<TrainManager>()._trainDictRemoveRequesters.Add(transform.GetInstanceID(), this);
        if (_myEntrance != null)
        {
            _myEntrance._trainFullyArrived = true;
        }
        // The audio objects live under track audio tiles rather than under the car, so they are
        // destroyed here explicitly along with the car.
        if (_myAudioSourceTransform != null)
        {
            Destroy(_myAudioSourceTransform.gameObject);
        }
        if (_engineAudio != null)
        {
            Destroy(_engineAudio.gameObject);
        }
    }

    /// <summary>
    /// Runs when a car reaches a big-train exit track. The caboose frees its track and the exit's
    /// back track. Cargo cars are paid for their load. The car behind becomes the lead. This car is
    /// then reset, hidden, and either moved back to its entrance or destroyed.
    /// </summary>
    public void ArrivedTunnelExit()
    {
        if(_caboose == true)
        {
            _currentTrack.transform.GetComponent<TrackIDHolder>().SpreadClear();
            _currentTrack._occupant = string.Empty;
            _currentTrack._bigTrainExitBackTrack._occupant = string.Empty;
            _currentTrack.transform.GetComponent<TrackIDHolder>().SpreadClear();
        }
        // The engine carries no cargo, so only non-engine cars sell here.
        if(_engine == false)
        {
            transform.GetComponent<PlayerSale>().RawSale(_myContainer._singleItemType,_myContainer._itemAmount);
            _myContainer._singleItemType = string.Empty;
            _myContainer._itemAmount = 0;
            _myContainer.DestroyMyContent();
        }
        // Hands the driving role to the car behind. With _trainInFront false, FixedUpdateBehavior
        // lets that car run Movement. It takes the same speed and flags, so motion carries on
        // smoothly, and the same occupant ID, so the reservations made under that ID still count
        // as its own. UpdateFrontTrain is given that car itself as its new front.
        if(_attachedTrainBehind != null)
        {
            _attachedTrainBehind._trainInFront = false;
            _attachedTrainBehind._buildUpSpeed = _buildUpSpeed;
            _attachedTrainBehind._myOccupantID = _myOccupantID;
            _attachedTrainBehind.UpdateFrontTrain(_attachedTrainBehind);
            _attachedTrainBehind._transferStop = _transferStop;
            _attachedTrainBehind._slowDown = _slowDown;
            _attachedTrainBehind._speedUp = _speedUp;
        }

        // Per-track and per-trip state is cleared so the car starts fresh if it is used again.
        _distanceTraveled = 0;
        if (_caboose == true && _myEntrance != null)
        {
            _myEntrance._trainFullyArrived = true;
        }
        _passedFirstTube = false;
        _passedSecondTube = false;
        _passedThirdTube = false;
        // The car is hidden before it is moved to the first direction arrow of the entrance track.
        // Without an entrance it is destroyed instead; Unity destroys objects at the end of the
        // frame, so the audio lines below still run.
        gameObject.SetActive(false);
        if(_myEntrance != null)
        {
            transform.position = _myEntrance._myTrack._directionArrows[0].transform.position;
            transform.rotation = _myEntrance._myTrack._directionArrows[0].transform.rotation;
        }
        else
        {
            Destroy(gameObject);
        }

        if (_myAudioSourceTransform != null)
        {
            _myAudioSourceTransform.gameObject.SetActive(false);
        }
        if (_engineAudio != null)
        {
            _engineAudio.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Counts the non-engine cars from this car to the end of the chain. The engine adds 0 and
    /// every other car adds 1. An engine with three trucks behind it returns 3; the first of those
    /// trucks also returns 3.
    /// </summary>
    public int BigTrainLength()
    {
        if(_attachedTrainBehind != null)
        {
            if(_engine == true)
            {
                return _attachedTrainBehind.GetComponent<BigTrain>().BigTrainLength();
            }
            return _attachedTrainBehind.GetComponent<BigTrain>().BigTrainLength() + 1;
        }
        else
        {
            if(_engine == true)
            {
                return 0;
            }
            return 1;
        }
    }

    /// <summary>
    /// Walks the chain from this car to the end. The engine is marked as the lead (_trainInFront
    /// false) and every other car as a follower. Every car but the last has _caboose cleared; the
    /// last one gets it set and is returned. An engine with nothing behind it returns itself as the
    /// caboose.
    /// </summary>
    public BigTrain PrepareBigTrainReleaseReturnCaboose()
    {
        if (_engine == true)
        {
            _trainInFront = false;
        }
        else
        {
            _trainInFront = true;
        }
        if(_attachedTrainBehind != null)
        {
            _caboose = false;
            return _attachedTrainBehind.GetComponent<BigTrain>().PrepareBigTrainReleaseReturnCaboose();
        }
        else
        {
            _caboose = true;
            return this;
        }
    }

    /// <summary>
    /// Runs only on the caboose. It frees the track behind it once its tail has cleared that track:
    /// forward, that is when the distance into the current track (time times arc length) exceeds
    /// 2.75. For example, time 0.3 on a track of arc length 10 gives 3, which frees it. The track
    /// and its crossing are freed only if they still carry the front car's occupant ID, so another
    /// train's reservation stays untouched.
    /// </summary>
    void CabooseUnregisterID()
    {
        if (_caboose == true)
        {
            if (_movingForward)
            {
                if (_currentTrack._backTrack != null)
                {
                    if (_bezierTime * _currentTrack._arcLength > _halfTruckLength)
                    {
                        if (_currentTrack._backTrack._occupant == GetFrontTrain()._myOccupantID)
                        {
                            _currentTrack._backTrack._occupant = string.Empty;
                        }
                        if (_currentTrack._backTrack._xRoad != null)
                        {
                            if (_currentTrack._backTrack._xRoad._occupant == GetFrontTrain()._myOccupantID)
                            {
                                _currentTrack._backTrack._xRoad._occupant = string.Empty;
                            }
                        }
                    }
                }
            }
            else
            {
                if (_currentTrack._forwardTrack != null)
                {
                    // Going backward, the distance into the track is measured from its far end,
                    // using 1 minus the time.
                    if ((1f - _bezierTime) * _currentTrack._arcLength > _halfTruckLength)
                    {
                        if (_currentTrack._forwardTrack._occupant == GetFrontTrain()._myOccupantID)
                        {
                            _currentTrack._forwardTrack._occupant = string.Empty;
                        }
                        if (_currentTrack._forwardTrack._xRoad != null)
                        {
                            if (_currentTrack._forwardTrack._xRoad._occupant == GetFrontTrain()._myOccupantID)
                            {
                                _currentTrack._forwardTrack._xRoad._occupant = string.Empty;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs the reservation against setIdTrack without moving the car: the current track is swapped
    /// in for the call and then put back.
    /// </summary>
    public void RegisterIDAndStopFromLoad(Track setIdTrack)
    {
        Track backCurrentTrack = _currentTrack;
        _currentTrack = setIdTrack;
        RegisterIDAndStop();
        _currentTrack = backCurrentTrack;
    }

    /// <summary>
    /// Only the lead car reserves track. It marks its current track with its ID. When its nose
    /// comes near the end of the track, it asks the next track in its direction whether it must
    /// stop. If so, it force-stops: speed drops to 0, and _speedUp is set so it builds speed again
    /// once released. If not, it claims that track and its crossing. With no next track it always
    /// force-stops.
    /// </summary>
    public void RegisterIDAndStop()
    {
        if(_trainInFront == false)
        {
            _currentTrack._occupant = _myOccupantID;
            if (_movingForward)
            {

                // The nose is the time plus half a car's length as a share of time. On a track of
                // arc length 10 that share is 0.275, so the check starts once the time exceeds
                // 0.625.
                if (_bezierTime + (_halfTruckLength / _currentTrack._arcLength) > 0.9f)
                {
                    if (_currentTrack._forwardTrack != null)
                    {
                        if (_currentTrack._forwardTrack._xRoad == null)
                        {
                            if (_currentTrack._forwardTrack.StopForOccupancy(_myOccupantID, _currentTrack,null))
                            {
                                _triggerForceStop = true;
                                _buildUpSpeed = 0;
                                _speedUp = true;
                            }
                            else
                            {
                                _currentTrack._forwardTrack._occupant = _myOccupantID;
                            }
                        }
                        else
                        {
                            
                            if (_currentTrack._forwardTrack.StopForOccupancy(_myOccupantID, _currentTrack, null))
                            {
                                _triggerForceStop = true;
                                _buildUpSpeed = 0;
                                _speedUp = true;
                            }
                            else
                            {
                                _currentTrack._forwardTrack._occupant = _myOccupantID;
                                _currentTrack._forwardTrack._xRoad._occupant = _myOccupantID;
                            }
                            
                        }
                    }
                    else
                    {
                        //out of track stop
                        _triggerForceStop = true;
                        _buildUpSpeed = 0;
                        _speedUp = true;
                    }
                }
            }
            else
            {
                // Going backward the nose is the time minus half a car's length, checked against
                // 0.1. On a track of arc length 10 this starts below 0.375.
                if (_bezierTime - (_halfTruckLength / _currentTrack._arcLength) < 0.1f)
                {
                    if (_currentTrack._backTrack != null)
                    {
                        if (_currentTrack._backTrack._xRoad == null)
                        {
                            if (_currentTrack._backTrack.StopForOccupancy(_myOccupantID, _currentTrack, null))
                            {
                                _triggerForceStop = true;
                                _buildUpSpeed = 0;
                                _speedUp = true;
                            }
                            else
                            {
                                _currentTrack._backTrack._occupant = _myOccupantID;
                            }
                        }
                        else
                        {
                            if (_currentTrack._backTrack.StopForOccupancy(_myOccupantID, _currentTrack, null))
                            {
                                _triggerForceStop = true;
                                _buildUpSpeed = 0;
                                _speedUp = true;
                            }
                            else
                            {
                                _currentTrack._backTrack._occupant = _myOccupantID;
                                _currentTrack._backTrack._xRoad._occupant = _myOccupantID;
                            }
                            
                        }
                    }
                    else
                    {
                        //out of track stop
                        _triggerForceStop = true;
                        _buildUpSpeed = 0;
                        _speedUp = true;
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// Runs once per physics tick for each car. Horn, particle plane, audio position and fill
    /// visual are updated for every active car. Only the lead car (_trainInFront false) then picks
    /// one mode: a transfer-stop countdown, polling to lift a forced stop, polling to recover when
    /// stopped or off track, or normal Movement. Engine effects follow from _movedThisFrame.
    /// </summary>
    public override void FixedUpdateBehavior()
    {
        

        if (gameObject.activeSelf)
        {
            if (_engineAudio != null && _engineAudio.gameObject.activeSelf == false)
            {
                _engineAudio.gameObject.SetActive(true);
            }
            // Counts down with fixedDeltaTime and plays the horn once, on the tick where the timer
            // crosses zero.
            if (_currentHornTimer > 0)
            {
                _currentHornTimer -= Time.fixedDeltaTime;  
                if (_currentHornTimer <= 0)
                {
                    if (this.GetComponent<AudioSource>() != null)
                    {
                        this.GetComponent<AudioSource>().Play();
                    }
                }
            }
            CheckLowerParticlePlane();
            // Cleared on every tick and set only by Movement, so the audio and particle checks
            // below see whether the lead car actually moved this tick.
            _movedThisFrame = false;

            // Audio objects follow the car only while the tile they are parented to is active.
            if (_myAudioSourceTransform != null && _myAudioSourceTransform.parent != null && _myAudioSourceTransform.parent.gameObject.activeSelf == true)
            {
                _myAudioSourceTransform.transform.position = transform.position;
                if (_engineAudio != null)
                {
                    _engineAudio.transform.position = transform.position;
                }
            }
                
            if (_trainEngine == false)
            {
                _myContainer.FillUpVisual();
            }
            // Follower cars skip all of this; the car in front places them through
            // MovementParameters.
            if (_trainInFront == false)
            {
                if (_transferStop == false)
                {
                    if (_triggerForceStop == false)
                    {
                        if (_currentTrack == null || _stopped == true)
                        {
                            // Stopped or off-track lead cars retry only on every 60th tick. A
                            // stopped car resumes once a next track exists in its direction;
                            // otherwise, or when it has no track, FindTrackPlace runs. The
                            // _checkUnstop counter is shared with the forced-stop poll below.
                            _checkUnstop += 1;
                            if (_checkUnstop > 59)
                            {
                                _checkUnstop = 0;
                                if (_stopped == true)
                                {
                                    if (_currentTrack != null)
                                    {
                                        if (_movingForward)
                                        {
                                            if (_currentTrack._forwardTrack != null)
                                            {
                                                _stopped = false;
                                            }
                                        }
                                        else
                                        {
                                            if (_currentTrack._backTrack != null)
                                            {
                                                _stopped = false;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        FindTrackPlace();
                                    }
                                }
                                else
                                {
                                    FindTrackPlace();
                                }
                            }
                        }
                        else
                        {
                            Movement();
                        }
                    }
                    else
                    {
                        // A forced stop is checked every 4th tick. It is lifted when the next
                        // track in the car's direction is empty or already held under this car's
                        // ID. With no next track the car stays stopped.
                        if (_currentTrack != null)
                        {
                            _checkUnstop += 1;
                            if (_checkUnstop > 3)
                            {
                                _checkUnstop = 0;
                                if (_movingForward)
                                {
                                    if (_currentTrack._forwardTrack != null)
                                    {
                                        if (_currentTrack._forwardTrack._occupant == _myOccupantID ||
                                            _currentTrack._forwardTrack._occupant == string.Empty)
                                        {
                                            _triggerForceStop = false;
                                        }
                                    }
                                }
                                else
                                {
                                    if (_currentTrack._backTrack != null)
                                    {
                                        if (_currentTrack._backTrack._occupant == _myOccupantID ||
                                            _currentTrack._backTrack._occupant == string.Empty)
                                        {
                                            _triggerForceStop = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Counts up with Time.deltaTime, which Unity returns as the fixed step inside
                    // physics callbacks. Once the count exceeds the _stopTime set by
                    // TransferTubeStopTake, the transfer stop and the slow-down end together.
                    _currentStopTime += Time.deltaTime;
                    if (_currentStopTime > _stopTime)
                    {
                        _transferStop = false;
                        _currentStopTime = 0;
                        _slowDown = false;
                    }
                }
            }
            // Only the car that is its own front, the lead, sets audio, and it does so for the
            // whole chain through SetAudioSourceActive.
            if (_frontTrain != null && _frontTrain.transform.GetInstanceID() == transform.GetInstanceID())
            {
                SetAudioSourceActive(_movedThisFrame);
            }
            // When moving on a track whose ScaffoldingCheck reports no active scaffolding, the
            // engine shows all its particles. When moving anywhere else, only the dust stops
            // looping. When not moving, DisableParticle runs, which also plays the one-shot stop
            // burst.
            if (_trainEngine)
            {
                if (_movedThisFrame == true)
                {
                    bool skipTurnOff = false;
                    if (_currentTrack != null)
                    {
                        if (_currentTrack.GetComponent<ScaffoldingCheck>() != null)
                        {
                            if (_currentTrack.GetComponent<ScaffoldingCheck>()._scaffoldingActive == false)
                            {
                                EnableParticle();
                                skipTurnOff = true;
                            }
                        }
                    }
                    if (skipTurnOff == false)
                    {
                        DisableParticleDustOnly();
                    }
                }
                else
                {
                    DisableParticle();
                }
            }
        }
        else
        {
            // An inactive car hides its audio objects, because they sit under track tiles and are
            // not hidden along with the car.
            if (_myAudioSourceTransform.gameObject.activeSelf)
            {
                _myAudioSourceTransform.gameObject.SetActive(false);
            }
            if (_engineAudio != null)
            {
                _engineAudio.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called down the chain with alternaterValue going up by one per car, so only every other car
    /// plays its loop: positions 0, 2, 4 and so on. A loop that switches on starts at a random
    /// point in its clip and plays the start sound; one already playing is left alone. The call
    /// goes on to the car behind only from cars that have an audio transform.
    /// </summary>
    public override void SetAudioSourceActive(bool setValue, int alternaterValue = 0)
    {
        if (_myAudioSourceTransform != null)
        {
            if (setValue && alternaterValue % 2 == 0)
            {
                if (!_myAudioSourceTransform.gameObject.activeSelf)
                {
                    _myAudioSourceTransform.gameObject.SetActive(true);
                    _myAudioSourceTransform.GetComponent<AudioSource>().time =
                        Random.Range(0, _myAudioSourceTransform.GetComponent<AudioSource>().clip.length);
                    if (_startAudio != null)
                    {
                        _startAudio.Play();
                    }
                }
            }
            else
            {
                if (_myAudioSourceTransform.gameObject.activeSelf)
                {
                    _myAudioSourceTransform.gameObject.SetActive(false);
                }
                    
            }

            if (_attachedTrainBehind != null)
            {
                _attachedTrainBehind.SetAudioSourceActive(setValue, alternaterValue + 1);
            }
        }
    }




    /// <summary>
    /// One driving step for the lead car. It reserves track, updates speed, advances Bezier time,
    /// requests slow-downs, runs station or tube logic, sets its position and rotation, places the
    /// cars behind, and moves to the next track once time passes an end. The forward and backward
    /// halves mirror each other.
    /// </summary>
    public override void Movement()
    {
        // On scaffolding the engine stops looping its dust but keeps its stack particle.
        if (_trainEngine)
        {
            if (_currentTrack != null)
            {
                if (_currentTrack.GetComponent<ScaffoldingCheck>() != null)
                {
                    if (_currentTrack.GetComponent<ScaffoldingCheck>()._scaffoldingActive == true)
                    {
                        DisableParticleDustOnly();
                    }
                }
            }
        }
        _movedThisFrame = true;
        if (_movingForward == true)
        {
            RegisterIDAndStop();
            AccelerationCode();
            // The step is scaled by the default arc length over this track's arc length, so the
            // speed along the track stays the same on tracks of different length. With speed 2,
            // default 10, arc 20 and step 0.02, time rises by 0.02.
            _bezierTime += (_buildUpSpeed * (_defaultTrackArcLength / _currentTrack._arcLength) * Time.deltaTime);
            // Only one slow-down is requested per step: for the current track if it needs one,
            // otherwise for the next track. The track whose ID was recorded is the one checked
            // later for the release.
            if (ShouldRequestSlowDown(_currentTrack))
            {
                _slowDownTrackID = _currentTrack.transform.GetInstanceID();
                RequestSlowDown();
            }
            else if(_currentTrack._forwardTrack != null && ShouldRequestSlowDown(_currentTrack._forwardTrack))
            {
                _slowDownTrackID = _currentTrack._forwardTrack.transform.GetInstanceID();
                RequestSlowDown();
            }



            // Station tracks use station logic instead of tubes, and the engine never runs tube
            // logic here.
            if (_currentTrack._loadingStation || _currentTrack._unloadingStation)
            {

                LoadStationBehavior(_currentTrack);
            }
            else if (_trainEngine == false)
            {
                TransferTubeExchangeCode();
            }
            // A track is two quadratic Bezier halves, on arrows 0-1-2 and 2-3-4, each taking half
            // of the time doubled to 0-1. Time 0.75 becomes 0.5 on the second half. The Lerp with
            // 0.7 keeps 70% of the previous position and moves 30% towards the curve point, which
            // smooths out jumps.
            if (_bezierTime < 0.5f)
            {
                transform.position = Vector3.Lerp(
                    PositionFromBezierTime(_bezierTime * 2f,
                        _currentTrack._directionArrows[0].transform.position,
                        _currentTrack._directionArrows[1].transform.position,
                        _currentTrack._directionArrows[2].transform.position), transform.position,0.7f);
            }
            else
            {
                transform.position = Vector3.Lerp(
                    PositionFromBezierTime((_bezierTime - 0.5f) * 2f,
                        _currentTrack._directionArrows[2].transform.position,
                        _currentTrack._directionArrows[3].transform.position,
                        _currentTrack._directionArrows[4].transform.position),transform.position,0.7f);
            }

            transform.rotation = BezierTimeToRotation(_bezierTime,_currentTrack,true);

            // The car behind is placed at half of each car's follow distance back along the track.
            // A car that led on the previous tick is skipped once, and its flag is cleared so it
            // is placed again from the next tick on.
            if (_attachedTrainBehind != null)
            {
                if (_attachedTrainBehind._wasFrontTrainPreviousFrame == false)
                {
                    float timeForTrain = 0;
                    Track outTrack = null;
                    bool outMovingFoward = false;
                    TrackBezierTimeBehind(_currentTrack, _bezierTime, _myRealWorldDistanceAlongTrack,
                        (_followDistance / 2f) + (_attachedTrainBehind._followDistance / 2f), _movingForward, true,
                        out outTrack,
                        out timeForTrain, out outMovingFoward, true);
                    if (outTrack != null)
                    {
                        _attachedTrainBehind.MovementParameters(outTrack, timeForTrain, outMovingFoward);
                    }

                }
                else
                {
                    _attachedTrainBehind._wasFrontTrainPreviousFrame = false;
                }
            }
            // Past the end of the track, per-track flags reset and the car moves to the forward
            // track, with its audio moved under the new track's tile. Without a forward track
            // nothing changes here and time stays above 1.
            if (_bezierTime > 1f)
            {
                if (_currentTrack._forwardTrack != null)
                {
                    _stoppedAtLoadStation = false;
                    _passedFirstTube = false;
                    _passedSecondTube = false;
                    _passedThirdTube = false;
                    if (_turnOnExpectingTransferTrackSwitch)
                    {
                        _turnOnExpectingTransferTrackSwitch = false;
                        _expectingTransfer = true;
                    }
                    _transferedOnThisTrack = false;
                    bool backMovingForward = _currentTrack._forwardTrackFacesOppositeDirection;
                    _currentTrack = _currentTrack._forwardTrack;
                    _myAudioSourceTransform.SetParent(_currentTrack._myAudioRegister._myAudioTile);
                    _myAudioSourceTransform.transform.position = transform.position;
                    if (_engineAudio != null)
                    {
                        _engineAudio.SetParent(_currentTrack._myAudioRegister._myAudioTile);
                        _engineAudio.transform.position = transform.position;
                    }
                    _trackArrowTouched = 0;
                    // If the next track faces the other way, the direction flips and the time is
                    // mirrored: 1.04 becomes 0.96 moving backward. Otherwise the overshoot carries
                    // over: 1.04 becomes 0.04.
                    if (backMovingForward)
                    {
                        _movingForward = false;
                        _bezierTime = 1 - (_bezierTime % 1f);
                    }
                    else
                    {
                        _bezierTime -= 1;
                        _movingForward = true;
                        
                    }

                    // Entering an exit track ends this car's trip.
                    if (_currentTrack._bigTrainExit)
                    {
                        ArrivedTunnelExit();
                        
                    }
                }
            }
        }
        else
        {
            RegisterIDAndStop();
            AccelerationCode();
            // Going backward the time falls; it uses the same scaling as going forward.
            _bezierTime -= (_buildUpSpeed * (_defaultTrackArcLength / _currentTrack._arcLength) * Time.deltaTime);
            if (ShouldRequestSlowDown(_currentTrack))
            {
                _slowDownTrackID = _currentTrack.transform.GetInstanceID();
                RequestSlowDown();
            }
            else if(_currentTrack._backTrack != null && ShouldRequestSlowDown(_currentTrack._backTrack))
            {
                _slowDownTrackID = _currentTrack._backTrack.transform.GetInstanceID();
                RequestSlowDown();
            }


            if (_currentTrack._loadingStation || _currentTrack._unloadingStation)
            {

                LoadStationBehavior(_currentTrack);
            }
            else if (_trainEngine == false)
            {
                TransferTubeExchangeCode();
            }
            if (_bezierTime < 0.5f)
            {
                transform.position = Vector3.Lerp(
                    PositionFromBezierTime(_bezierTime * 2f,
                        _currentTrack._directionArrows[0].transform.position,
                        _currentTrack._directionArrows[1].transform.position,
                        _currentTrack._directionArrows[2].transform.position), transform.position,0.7f);
            }
            else
            {
                transform.position = Vector3.Lerp(
                    PositionFromBezierTime((_bezierTime - 0.5f) * 2f,
                        _currentTrack._directionArrows[2].transform.position,
                        _currentTrack._directionArrows[3].transform.position,
                        _currentTrack._directionArrows[4].transform.position),transform.position,0.7f);
            }

            transform.rotation = BezierTimeToRotation(_bezierTime,_currentTrack,false);

            if (_attachedTrainBehind != null)
            {
                if (_attachedTrainBehind._wasFrontTrainPreviousFrame == false)
                {
                    float timeForTrain = 0;
                    Track outTrack = null;
                    bool outMovingFoward = false;
                    TrackBezierTimeBehind(_currentTrack, _bezierTime, _myRealWorldDistanceAlongTrack,
                        (_followDistance / 2f) + (_attachedTrainBehind._followDistance / 2f), false, true, out outTrack,
                        out timeForTrain, out outMovingFoward, true);
                    if (outTrack != null)
                    {
                        _attachedTrainBehind.MovementParameters(outTrack, timeForTrain, outMovingFoward);
                    }

                }
                else
                {
                    _attachedTrainBehind._wasFrontTrainPreviousFrame = false;
                }

            }

            // Past the start of the track, the same switch happens towards the back track.
            if (_bezierTime <0f)
            {
                if (_currentTrack._backTrack != null)
                {
                    _stoppedAtLoadStation = false;
                    _passedFirstTube = false;
                    _passedSecondTube = false;
                    _passedThirdTube = false;
                    if (_turnOnExpectingTransferTrackSwitch)
                    {
                        _turnOnExpectingTransferTrackSwitch = false;
                        _expectingTransfer = true;
                    }
                    _transferedOnThisTrack = false;
                    bool forwardMovingBackward = _currentTrack._backTrackFacesOppositeDirection;
                    _currentTrack = _currentTrack._backTrack;
                    _myAudioSourceTransform.SetParent(_currentTrack._myAudioRegister._myAudioTile);
                    _myAudioSourceTransform.transform.position = transform.position;
                    if (_engineAudio != null)
                    {
                        _engineAudio.SetParent(_currentTrack._myAudioRegister._myAudioTile);
                        _engineAudio.transform.position = transform.position;
                    }

                    _trackArrowTouched = 0;
                    // If the back track faces the same way, the car keeps going backward from its
                    // far end: -0.03 becomes 0.97. If it faces the opposite way, the direction
                    // flips: -0.03 becomes 0.03 moving forward.
                    if (forwardMovingBackward == false)
                    {
                        _bezierTime = 1 + _bezierTime;
                        _movingForward = false;
                    }
                    else
                    {
                        _bezierTime = -_bezierTime;
                        _movingForward = true;
                        
                    }

                    if (_currentTrack._bigTrainExit)
                    {
                        ArrivedTunnelExit();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places a follower car at the track, time and direction worked out by the car in front, then
    /// repeats the placement for the car behind it. The caboose frees the tracks it has left. A
    /// change of track is detected by instance ID and resets the per-track state.
    /// </summary>
    public override void MovementParameters(Track track, float time, bool movingForward)
    {
        // The box particle is updated here only if TransferTubeStopTake tagged it with this car's
        // ID.
        if (_currentBoxParticle != null && _currentBoxParticle._lastUsedID == transform.GetInstanceID())
        {
            _currentBoxParticle.UpdateBehavior();
        }

        if (track != null)
        {
            _movingForward = movingForward;
            if (movingForward)
            {
                if (time < 0.5f)
                {
                    transform.position = Vector3.Lerp(
                        PositionFromBezierTime(time * 2f,
                            track._directionArrows[0].transform.position,
                            track._directionArrows[1].transform.position,
                            track._directionArrows[2].transform.position), transform.position, 0.7f);
                }
                else
                {
                    transform.position = Vector3.Lerp(
                        PositionFromBezierTime((time - 0.5f) * 2f,
                        track._directionArrows[2].transform.position,
                        track._directionArrows[3].transform.position,
                        track._directionArrows[4].transform.position),transform.position,0.7f);
                }

                // Slow-down checks use the track held before this call, since _currentTrack is
                // replaced only further down.
                if (_currentTrack != null)
                {
                    if (ShouldRequestSlowDown(_currentTrack))
                    {
                        
                        _slowDownTrackID = _currentTrack.transform.GetInstanceID();
                        RequestSlowDown();
                    }
                    else if(_currentTrack._forwardTrack != null && ShouldRequestSlowDown(_currentTrack._forwardTrack))
                    {
                        _slowDownTrackID = _currentTrack._forwardTrack.transform.GetInstanceID();
                        RequestSlowDown();
                    }
                }
                transform.rotation = BezierTimeToRotation(time,track,movingForward);
                if (_attachedTrainBehind != null)
                {
                    if (_attachedTrainBehind._wasFrontTrainPreviousFrame == false)
                    {
                        float timeForTrain = 0;
                        Track outTrack = null;
                        bool outMovingFoward = false;
                        // Unlike Movement, this spacing uses only this car's own follow distance,
                        // for example 6.3 between two trucks.
                        TrackBezierTimeBehind(track, time, _myRealWorldDistanceAlongTrack, _followDistance, movingForward, true,
                            out outTrack,
                            out timeForTrain, out outMovingFoward, true);
                        if (outTrack != null)
                        {
                            _attachedTrainBehind.MovementParameters(outTrack, timeForTrain, outMovingFoward);
                        }

                    }
                    else
                    {
                        _attachedTrainBehind._wasFrontTrainPreviousFrame = false;
                    }
                }

                _movingForward = movingForward;
                _bezierTime = time;
                // The caboose frees tracks once per call: before the track is replaced if it
                // already had one, or after, if this call gives it its first track.
                bool cabooseInsertCheck = false;
                if (_caboose == true && _currentTrack != null)
                {
                    CabooseUnregisterID();
                    cabooseInsertCheck = true;
                }

                // A null track on either side counts as a switch, so a car getting its first track
                // also resets its flags and moves its audio.
                bool switchingTracks = false;
                if (track == null || _currentTrack == null)
                {
                    switchingTracks = true;
                }
                else if (track.transform.GetInstanceID() != _currentTrack.transform.GetInstanceID())
                {
                    switchingTracks = true;
                }
                _currentTrack = track;
                if (_caboose == true && cabooseInsertCheck == false && _currentTrack != null)
                {
                    CabooseUnregisterID();
                }
                _bezierTime = time;
                // Unlike Movement, tube logic runs here for any car that is not on a station
                // track.
                if (_currentTrack._loadingStation || _currentTrack._unloadingStation)
                {
                    LoadStationBehavior(_currentTrack);
                }
                else
                {
                    TransferTubeExchangeCode();
                }

                if (switchingTracks == true)
                {
                    _stoppedAtLoadStation = false;
                    _passedFirstTube = false;
                    _passedSecondTube = false;
                    _passedThirdTube = false;
                    _transferedOnThisTrack = false;
                    if (_turnOnExpectingTransferTrackSwitch)
                    {
                        _turnOnExpectingTransferTrackSwitch = false;
                        _expectingTransfer = true;
                    }

                    _myAudioSourceTransform.SetParent(_currentTrack._myAudioRegister._myAudioTile);
                    if (_engineAudio != null)
                    {
                        _engineAudio.SetParent(_currentTrack._myAudioRegister._myAudioTile);
                    }

                }
            }
            else
            {
                if (time < 0.5f)
                {
                    transform.position = Vector3.Lerp(
                        PositionFromBezierTime(time * 2f,
                            track._directionArrows[0].transform.position,
                            track._directionArrows[1].transform.position,
                            track._directionArrows[2].transform.position), transform.position,0.7f);
                }
                else
                {
                    transform.position = Vector3.Lerp(
                        PositionFromBezierTime((time - 0.5f) * 2f,
                            track._directionArrows[2].transform.position,
                            track._directionArrows[3].transform.position,
                            track._directionArrows[4].transform.position),transform.position,0.7f);
                }

                if (_currentTrack != null)
                {
                    if (ShouldRequestSlowDown(_currentTrack))
                    {
                        _slowDownTrackID = _currentTrack.transform.GetInstanceID();
                        RequestSlowDown();
                    }
                    else if(_currentTrack._backTrack != null && ShouldRequestSlowDown(_currentTrack._backTrack))
                    {
                        _slowDownTrackID = _currentTrack._backTrack.transform.GetInstanceID();
                        RequestSlowDown();
                    }
                }
                transform.rotation = BezierTimeToRotation(time,track,movingForward);
                if (_attachedTrainBehind != null)
                {
                    if (_attachedTrainBehind._wasFrontTrainPreviousFrame == false)
                    {
                        float timeForTrain = 0;
                        Track outTrack = null;
                        bool outMovingFoward = false;
                        TrackBezierTimeBehind(track, time, _myRealWorldDistanceAlongTrack, _followDistance, movingForward, true,
                            out outTrack,
                            out timeForTrain, out outMovingFoward, true);
                        if (outTrack != null)
                        {
                            _attachedTrainBehind.MovementParameters(outTrack, timeForTrain, outMovingFoward);
                        }
                        
                    }
                    else
                    {
                        _attachedTrainBehind._wasFrontTrainPreviousFrame = false;
                    }

                }

                _movingForward = movingForward;
                _bezierTime = time;
                bool cabooseInsertCheck = false;
                if (_caboose == true && _currentTrack != null)
                {
                    CabooseUnregisterID();
                    cabooseInsertCheck = true;
                }
                bool switchingTracks = false;
                if (track == null || _currentTrack == null)
                {
                    switchingTracks = true;
                }
                else if (track.transform.GetInstanceID() != _currentTrack.transform.GetInstanceID())
                {
                    switchingTracks = true;
                }
                _currentTrack = track;
                if (_caboose == true && cabooseInsertCheck == false && _currentTrack != null)
                {
                    CabooseUnregisterID();
                }
                _bezierTime = time;
                if (_currentTrack._loadingStation || _currentTrack._unloadingStation)
                {
                    LoadStationBehavior(_currentTrack);
                }
                else
                {
                    TransferTubeExchangeCode();
                }

                if (switchingTracks == true)
                {
                    _stoppedAtLoadStation = false;
                    _passedFirstTube = false;
                    _passedSecondTube = false;
                    _passedThirdTube = false;
                    if (_turnOnExpectingTransferTrackSwitch)
                    {
                        _turnOnExpectingTransferTrackSwitch = false;
                        _expectingTransfer = true;
                    }
                    _transferedOnThisTrack = false;
                    
                    _myAudioSourceTransform.SetParent(_currentTrack._myAudioRegister._myAudioTile);
                }
            }
        }
        
    }

    /// <summary>
    /// Activates the cars behind one at a time. Every second this car checks its distance counter;
    /// once that counter passes 0.5 it activates the next car, and the next car repeats the
    /// process. Otherwise this car waits another second and tries again. Coroutines belong to this
    /// component and stop if its object is made inactive.
    /// </summary>
    public void TurnOnTrainsIterate()
    {
        StartCoroutine(TurnOnTrainsBehindEnum());
    }

    IEnumerator TurnOnTrainsBehindEnum()
    {
        yield return new WaitForSeconds(1f);
        if (_attachedTrainBehind != null)
        {
            if (_distanceTraveled > _turnOnTrainBehindValue)
            {
                _attachedTrainBehind.transform.gameObject.SetActive(true);
                _attachedTrainBehind.GetComponent<BigTrain>().TurnOnTrainsIterate();
            }
            else
            {
                // Retrying starts a fresh coroutine; the current one ends here.
                TurnOnTrainsIterate();
            }
        }
    }

    /// <summary>
    /// Sets the given train as the track-spread reference on every car behind this one, but not on
    /// this car.
    /// </summary>
    public void SendEngineBack(Train engineSend)
    {
        if (_attachedTrainBehind != null)
        {
            _attachedTrainBehind._bigTrainReferenceForTrackSpread = engineSend;
            _attachedTrainBehind.transform.GetComponent<BigTrain>().SendEngineBack(engineSend);
        }
    }

    /// <summary>
    /// Engine only. It clears the stop latch, then decides whether dust and stack should loop. On a
    /// track whose root is typed "TrainTunnelExit", the particles are detached into the world and
    /// stop looping, so they fade where they are. On a big-train entrance they stay off until time
    /// reaches 0.7. Everywhere else they are put back on the car and looped.
    /// </summary>
    public void EnableParticle()
    {
        if (_trainEngine)
        {
            _playedStopParticle = false;
            if (_currentTrack != null && transform.gameObject.activeSelf)
            {
                bool turnOn = true;
                if (_currentTrack.transform.root.GetComponent<PlayerSelectionAndHover>() != null)
                {
                    if (_currentTrack.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectType ==
                        "TrainTunnelExit")
                    {
                        turnOn = false;
                        
                        if (_dustParticle != null)
                        {
                            _dustParticle.transform.SetParent(null);
                            if (_dustParticle.isPlaying)
                            {
                                if (_dustParticle.main.loop == true)
                                {
                                    var main = _dustParticle.main;
                                    main.loop = false;
                                }
                            }
                        }
                        if (_stackParticle != null)
                        {
                            _stackParticle.transform.SetParent(null);
                            if (_stackParticle.isPlaying)
                            {
                                if (_stackParticle.main.loop == true)
                                {
                                    var main = _stackParticle.main;
                                    main.loop = false;
                                }
                            }
                        }

                        
                        
                    }
                }
                if (_currentTrack._bigTrainEntrance)
                {
                    if (_bezierTime < 0.7f)
                    {
                        turnOn = false;
                    }
                }

                if (turnOn == true)
                {
                    if (_dustParticle != null)
                    {
                        if (_dustParticle.transform.parent == null)
                        {
                            _dustParticle.transform.SetParent(transform);
                            _dustParticle.transform.localPosition = _relativeDustParticlePosition;
                        }
                        // Play is called only when the system is not looping or not playing, so
                        // one already looping is not restarted on every tick.
                        if (!_dustParticle.main.loop || !_dustParticle.isPlaying)
                        {
                            var main = _dustParticle.main;
                            main.loop = true;
                            _dustParticle.Play();
                        }
                    }
                    
                    if (_stackParticle != null)
                    {
                        if (_stackParticle.transform.parent == null)
                        {
                            _stackParticle.transform.SetParent(transform);
                            _stackParticle.transform.localPosition = _relativeStackParticlePosition;
                        }
                        if (!_stackParticle.main.loop || !_stackParticle.isPlaying)
                        {
                            var main = _stackParticle.main;
                            main.loop = true;
                            _stackParticle.Play();
                        }
                    }
                    
                }
            }
        }
        
    }

    /// <summary>
    /// Engine only. Looping stops on dust and stack, so the particles already emitted finish
    /// naturally. The stop burst and its sounds play once per stop, but not when the track's root
    /// carries a BigTrainTunnelEntrance.
    /// </summary>
    public void DisableParticle()
    {
        if (_trainEngine)
        {
            if (_dustParticle != null)
            {
                if (_dustParticle.isPlaying)
                {
                    if (_dustParticle.main.loop == true)
                    {
                        var main = _dustParticle.main;
                        main.loop = false;
                    }
                }
            }
            if (_stackParticle != null)
            {
                if (_stackParticle.isPlaying)
                {
                    if (_stackParticle.main.loop == true)
                    {
                        var main = _stackParticle.main;
                        main.loop = false;
                    }
                }
            }

            if (_stopParticle != null)
            {
                if (!_playedStopParticle)
                {
                    if (_currentTrack != null)
                    {
                        if (_currentTrack.transform.root.GetComponent<BigTrainTunnelEntrance>() == null)
                        {
                            _stopParticle.Play();
                            _stopParticle2.Play();
                            if (_steamAudio != null)
                            {
                                _steamAudio.Play();
                            }

                            if (_stopAudio != null)
                            {
                                _stopAudio.Play();
                            }
                        }
                    }

                    // The latch is set even when nothing played (no track, or at an entrance), so
                    // no burst plays until EnableParticle clears it.
                    _playedStopParticle = true;
                }
            }
        }
        
    }

    /// <summary>
    /// Engine only. It stops looping the dust particle and leaves the stack particle running.
    /// </summary>
    public void DisableParticleDustOnly()
    {
        if (_trainEngine)
        {
            if (_dustParticle != null)
            {
                if (_dustParticle.isPlaying)
                {
                    if (_dustParticle.main.loop == true)
                    {
                        var main = _dustParticle.main;
                        main.loop = false;
                    }
                }
            }
        }
        
    }
}
