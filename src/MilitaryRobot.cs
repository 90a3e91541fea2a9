/*
 * A robot that patrols the points of a convex hull, answers military beacons and hunts aliens.
 * Fighting outranks beacon duty, and beacon duty outranks patrol. Each physics tick
 * FixedUpdateBehavior asks the alien manager for a target and then the beacon manager for a
 * beacon. PursueTarget then steers to whichever is active, and TravelToConvexPoint patrols only
 * when neither is. The flags for fighting, attending, requesting and waiting are set through
 * SetBringFrom and SetMilitaryBeacon and are cleared as targets vanish. Shooting runs as a
 * coroutine that holds _doingAction, which pauses the whole tick, while MovementOfModel separately
 * raises and lowers the first child over terrain and drives off-mesh link crossings by hand.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MilitaryRobot : Robot
{
    /// <summary>
    /// Beacon handed over by SetMilitaryBeacon; MovementOfModel also reads it to decide whether to
    /// hover toward a tower beacon.
    /// </summary>
    private Transform _myMilitaryBeacon;
    public bool _unreachableToAlien;
    public bool _attendingMilitaryBeacon;
    public bool _requestedAliens;
    public bool _fightingAliens;
    public bool _requestedMilitaryBeacon;
    public int _attackDamage = 10;
    private Vector3 _currentConvexPoint;
    private FindConvexHull _convexHullManager;
    private BeaconGoalManager _beaconGoalManager;

    private bool _arrivedBeacon;
    private bool _travellingToTowerBeacon;
    /// <summary>
    /// Direction of travel round the hull, chosen at random in Start so robots split between both
    /// directions.
    /// </summary>
    private bool _travelConvexHullLowToHigh = true;
    /// <summary>
    /// These distances are compared with squared magnitudes, so 10 means about 3.2 units and 20
    /// about 4.5 units.
    /// </summary>
    private float _startShootAlienDistance = 10.0f;
    private float _shootCooldown = 1.0f;
    private float _arriveBeaconDistance = 20.0f;
    private float _arriveConvexPointDistance = 10.0f;
    /// <summary>
    /// -1 means no hull point is held, which makes TravelToConvexPoint ask for a random starting
    /// point.
    /// </summary>
    private int _convexHullPointIndex = -1;

    private void Start()
    {
        StartupFunction();

        _goalManager = Camera.main.transform.parent.GetComponent<PlayerPerspective>()._alienMilitaryManager;
        _convexHullManager = Camera.main.transform.parent.GetComponent<PlayerPerspective>()._militaryRobotConvexHull;
        _beaconGoalManager = Camera.main.transform.parent.GetComponent<PlayerPerspective>()._beaconGoalManager;
        
        // Random.Range with int bounds excludes the upper bound, so this is a 50% chance of
        // reversing direction.
        if (Random.Range(0, 2) == 0)
        {
            _travelConvexHullLowToHigh = false;
        }

    }

    private void CheckForAliensToAttack()
    {
        RequestTarget();     
    }

    private void CheckForBeaconToAttend()
    {
        // _requestedMilitaryBeacon stops the request from repeating every tick while the manager
        // answers; SetMilitaryBeacon and PursueTarget clear it.
        if(!_fightingAliens && !_attendingMilitaryBeacon && !_requestedMilitaryBeacon && _beaconGoalManager._bringFrom.Count > 0)
        {
            _beaconGoalManager.RequestBeacon(transform.gameObject);
            _requestedMilitaryBeacon = true;
        }
    }

    private void TravelToConvexPoint()
    {
        if(!_fightingAliens && !_attendingMilitaryBeacon)
        {

            if(_convexHullPointIndex == -1)
            {
                RequestNextConvexPoint();
            }

            else if((new Vector3(transform.position.x, 0, transform.position.z) - _currentConvexPoint).sqrMagnitude < _arriveConvexPointDistance)
            {
                // Arrival is tested on the horizontal plane (the robot's y set to 0) with a
                // squared distance under 10, and then the next hull point is taken.
                RequestNextConvexPoint();
            }
            else
            {
                _myAgent.SetDestination(_currentConvexPoint);
            }

            // Still -1 after asking means the hull gave no usable point, so the robot idles this
            // tick and asks again on the next.
            if (_convexHullPointIndex == -1)
            {
                IdleBehavior();
            }
        }
    }


    public void SetMilitaryBeacon(GameObject beacon)
    {
        // Attending a beacon suspends patrol; SetBringFrom cancels it when an alien is assigned.
        _attendingMilitaryBeacon = true;
        _myMilitaryBeacon = beacon.transform;
        _requestedMilitaryBeacon = false;
    }


    public void RequestAlienTarget()
    {
        if(_bringFromTarget == null && !_inBringFromWaitingList)
        {
            Debug.Log("RequestBringFrom");
            Debug.Log(_requestBringFromType);
            // The nearest alien already listed is taken at once; with none, the robot waits for the
            // next one to be added.
            GameObject alien = _goalManager.RequestBringFrom(transform.gameObject);
            // Set before SetBringFrom, which clears it again, so the flag stays on only when no
            // alien was returned.
            _inBringFromWaitingList = true;
            if (alien != null)
            {
                SetBringFrom(alien);
            }
        }
    }

    public override void FixedUpdateBehavior()
    {
        // ShootAlien holds _doingAction for the cooldown, so the whole tick is skipped while a
        // shot is pending.
        if (_myAgent.isOnNavMesh && !_doingAction)
        {
            // Order matters: an alien assigned here sets _fightingAliens before
            // CheckForBeaconToAttend and TravelToConvexPoint test it, so fighting wins within the
            // same tick.
            RequestAlienTarget();
            CheckForBeaconToAttend();
            PursueTarget();
            TravelToConvexPoint();
            CheckSwitchAvoidanceQuality();
        }
    }

    private void ArriveBringFromAlienAction()
    {
        StartCoroutine(ShootAlien());
    }

    /// <summary>
    /// One shot per cooldown; an alien at 0 is destroyed (its OnDisable takes it off the managers)
    /// and the robot stops fighting until it is handed the next one.
    /// </summary>
    IEnumerator ShootAlien()
    {
        // Holding _doingAction keeps PursueTarget from starting another shot each tick during the
        // cooldown. Example: 10 damage against 30 health points kills on the third shot, about two
        // seconds after the first.
        _doingAction = true;
        Alien alien = _bringFromTarget.GetComponent<Alien>();
        alien._healthPoints -= _attackDamage;
        if (alien._healthPoints <= 0)
        {
            // Destroy is deferred to the end of the frame; afterwards _bringFromTarget compares
            // equal to null under Unity's overloaded ==, which lets RequestAlienTarget ask for
            // another alien.
            Destroy(alien.gameObject);
            _fightingAliens = false;
        }
        // Real time is used, as for the aliens' own attacks.
        yield return new WaitForSecondsRealtime(_shootCooldown);
        _doingAction = false;
    }

    private void ArriveBeaconAction()
    {

        // Only sets the arrival flag; PursueTarget clears it whenever the robot is outside the
        // beacon radius.
        if(!_arrivedBeacon)
        {
            _arrivedBeacon = true;
        }



    }

    private void RequestNextConvexPoint()
    {
        if(_convexHullPointIndex == -1)
        {
            // The starting point is a random index that the hull manager treats as valid, or -1
            // when there is none.
            int validHullPointIndex = _convexHullManager.GetRandomValidIndex();

            if (validHullPointIndex != -1)
            {
                Dictionary<int, Vector3> convexDict = _convexHullManager.GetIndexAndHullPointDict(validHullPointIndex, _travelConvexHullLowToHigh);

                if(convexDict.Count > 0)
                {
                    // The loop keeps the last entry enumerated, so if several entries come back,
                    // only one becomes the current point.
                    foreach (int index in convexDict.Keys)
                    {
                        _convexHullPointIndex = index;
                        _currentConvexPoint = convexDict[index];
                    }
                }
                else
                {
                    // An empty answer drops the patrol point, so the caller idles and starts again
                    // from a random index on the next tick.
                    _convexHullPointIndex = -1;
                }
            }
        }
       else
        {
            Debug.Log("------------------------------------------------------------------------------------------");
            Debug.Log(_currentConvexPoint);
            Debug.Log(_convexHullPointIndex);
            // Advances from the current index in the direction chosen in Start.
            Dictionary<int, Vector3> convexDict = _convexHullManager.GetIndexAndHullPointDict(_convexHullPointIndex, _travelConvexHullLowToHigh);
            if (convexDict.Count > 0)
            {
                foreach (int index in convexDict.Keys)
                {
                    _convexHullPointIndex = index;
                    _currentConvexPoint = convexDict[index];
                    Debug.Log(_currentConvexPoint);
                    Debug.Log(_convexHullPointIndex);
                }
            }
            else
            {
                _convexHullPointIndex = -1;
            }
        }


     



    }

    public override void PursueTarget()
    {

        if (_fightingAliens)
        {
            if (_bringFromTarget != null)
            {
                // Holding a target means the manager's wait is over, so the waiting flag is
                // cleared here too.
                _inBringFromWaitingList = false;
                // A full 3D squared distance under 10 starts a shot, and the destination is still
                // updated every tick so the robot keeps following a moving alien.
                if ((transform.position - _bringFromTarget.transform.position).sqrMagnitude < _startShootAlienDistance)
                {
                    ArriveBringFromAlienAction();
                }

                _myAgent.SetDestination(_bringFromTarget.transform.position);

            }
            else
            {
                // A destroyed alien reads as null, which ends fighting and lets beacon and patrol
                // logic resume on the next tick.
                _fightingAliens = false;
            }
        }
        else if (_attendingMilitaryBeacon && _myMilitaryBeacon != null)
        {
            _requestedMilitaryBeacon = false;
            float distanceToBeacon = (transform.position - _myMilitaryBeacon.position).sqrMagnitude;


            if (distanceToBeacon < _arriveBeaconDistance)
            {
                ArriveBeaconAction();
            }
            else if (distanceToBeacon > 0.0f )
            {
                // Outside the radius the arrival flag is cleared and the agent is steered back, so
                // a robot pushed away returns.
                _arrivedBeacon = false;
                _myAgent.SetDestination(_myMilitaryBeacon.position);
            }
            else
            {
                //do nothing.
            }

        }
    }

    public override void SetBringFrom(GameObject bringFrom)
    {
        // Assigning an alien overrides beacon duty: attendance and any pending beacon request are
        // dropped and fighting begins.
        _bringFromTarget = bringFrom;

        _inBringFromWaitingList = false;
        _inBringToWaitingList = false;
        _requestedAliens = false;

        _attendingMilitaryBeacon = false;
        _requestedMilitaryBeacon = false;

        _fightingAliens = true;
    }

    public override void MovementOfModel()
    {
        // The agent's own link traversal is bypassed: the robot lerps from its entry point to the
        // link's end in x and z, keeping its current height.
        if (_myAgent.isOnOffMeshLink)
        {
            if (!_travellingOnOffMeshLink)
            {
                _offMeshLinkStartPosition = transform.position;
                _travellingOnOffMeshLink = true;
            }

            // Time accumulates in fixed steps and serves directly as the lerp parameter, so a
            // crossing takes one second whatever the link length; at 0.02 s per step it ends after
            // 50 steps.
            _onOffMeshLinkTime += Time.fixedDeltaTime;

            transform.position = Vector3.Lerp(_offMeshLinkStartPosition, new Vector3(_myAgent.currentOffMeshLinkData.endPos.x, transform.position.y, _myAgent.currentOffMeshLinkData.endPos.z), _onOffMeshLinkTime);

            if (_onOffMeshLinkTime >= 1.0f)
            {
                _onOffMeshLinkTime = 0.0f;
                _myAgent.CompleteOffMeshLink();
                _myAgent.isStopped = false;
                _travellingOnOffMeshLink = false;
            }
        }

        // Everything below changes only the first child's height; the root's position is left to
        // the agent.
        float startY = transform.GetChild(0).position.y;
        float groundHeight = 0.0f;
        float duckHeight = 0.0f;
        float finalY = 0.0f;

        //ground check below
        RaycastHit hit;
        bool duckCheck = false;

        // Casts from 20 units above, straight down for 30 units, so ground up to 10 units below
        // the origin is found; the hover height is that point plus _floatLevel.
        Ray ray = new Ray(transform.position + new Vector3(0, 20, 0), -Vector3.up);
        if (Physics.Raycast(ray, out hit, 30, (int)_groundMask))
        {
            groundHeight = hit.point.y + _floatLevel;
        }

        // From the ground point, a 4-unit ray upward looks for a ceiling; one more than
        // _minDuckHeight above the ground makes the robot duck.
        ray = new Ray(hit.point, Vector3.up);
        float startPoint = hit.point.y;
        if (Physics.Raycast(ray, out hit, 4, (int)_checkDuckMask))
        {
            if (Mathf.Abs(startPoint - hit.point.y) > _minDuckHeight)
            {
                duckCheck = true;
            }
        }

        //ground check forward
        ray = new Ray(transform.position + transform.forward + new Vector3(0, 20, 0), -Vector3.up);
        // The same downward cast one unit ahead (transform.forward is unit length) gives the
        // ground height in front, so the model rises before reaching a step.
        if (Physics.Raycast(ray, out hit, 30, (int)_groundMask))
        {
            duckHeight = hit.point.y + _floatLevel;
        }

        // Attending a tower beacon replaces terrain following with rising toward the beacon's
        // height.
        if(_myMilitaryBeacon != null && _attendingMilitaryBeacon)
        {
            _travellingToTowerBeacon = _myMilitaryBeacon.GetComponent<MilitaryBeacon>()._towerBeacon;
        }
        else
        {
            _travellingToTowerBeacon = false;
        }
        if (!_travellingToTowerBeacon)
        {
            // The ceiling test is repeated from the forward ray's hit point, so an overhang just
            // ahead also triggers ducking.
            if (!duckCheck)
            {
                startPoint = hit.point.y;
                ray = new Ray(hit.point, Vector3.up);
                if (Physics.Raycast(ray, out hit, 4, (int)_checkDuckMask))
                {
                    if (Mathf.Abs(startPoint - hit.point.y) > _minDuckHeight)
                    {
                        duckCheck = true;
                    }
                }
            }

            if (!duckCheck)
            {
                // Follows the higher of the two ground heights and closes a share of the gap each
                // step: with startY 2, a target of 3, a step of 0.02 and _verticalHoverSpeed 5,
                // finalY is 2 + 1 × 0.1 = 2.1.
                finalY = Mathf.Max(groundHeight, duckHeight);
                finalY = startY + (finalY - startY) * Time.fixedDeltaTime * _verticalHoverSpeed;

                transform.GetChild(0).position = new Vector3(transform.GetChild(0).position.x, finalY, transform.GetChild(0).position.z);
            }
            else
            {
                // Ducking aims _duckDistance below the hover height over the ground beneath the
                // robot.
                finalY = startY + ((groundHeight - _duckDistance) - startY) * Time.fixedDeltaTime * _verticalHoverSpeed;
                transform.GetChild(0).position = new Vector3(transform.GetChild(0).position.x, finalY, transform.GetChild(0).position.z);
            }
        }
        else
        {
            // Toward a tower beacon, the model eases to the beacon's y at a third of the normal
            // rate.
            finalY = startY + ((_myMilitaryBeacon.position.y) - startY) * Time.fixedDeltaTime * _verticalHoverSpeed / 3.0f;
            transform.GetChild(0).position = new Vector3(transform.GetChild(0).position.x, finalY, transform.GetChild(0).position.z);
        }

    }


  

}
