/*
 * Controls one hovering robot that carries boxes from conveyor stations to other stations, and
 * charges at a house when its battery runs out. StartupFunction registers the robot, by instance
 * ID, with managers found on the main camera. Targets arrive through SetBringFrom and SetBringTo.
 * Each physics step, FixedUpdateBehavior runs audio, list decay, stuck detection and box timeout,
 * then either plays the multi-step pick-up or put-down sequence or checks distances in
 * PursueTargetRedo. Movement follows the corner list that CanGoPosition caches, walked by
 * AIManualMovement. LateUpdateBehavior turns boxes after motion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Most state is shared between per-step methods through fields. _doingArriveBringFrom and
/// _doingArriveBringTo mark an active arrival sequence, and FixedUpdateBehavior checks bring-from
/// first, so only one sequence runs per step.
/// </summary>
public class Robot : MonoBehaviour {
    /// <summary>
    /// This particle object is detached and activated in OnDestroy, so the explosion can outlive
    /// the robot.
    /// </summary>
    public BoxParticleLifeTime _explosionParticle;
    public List<RobotMeshRegisterTrigger> _listDisplayBrad = new List<RobotMeshRegisterTrigger>();
    [HideInInspector]
    public int _healthPoints = 100;
    /// <summary>
    /// Where the robot stood on the first step it spent on an off-mesh link; MovementOfModel
    /// interpolates from here to the link end.
    /// </summary>
    [HideInInspector]
    public Vector3 _offMeshLinkStartPosition = new Vector3();
    /// <summary>
    /// StartupFunction overwrites this with _floatLevel + 0.8. MovementOfModel subtracts it from
    /// the hover target when ducking, so the body ends about 0.8 below floor level.
    /// </summary>
    [HideInInspector]
    public float _duckDistance = 1;
    /// <summary>
    /// MovementOfModel sets duck behavior when a hit above the floor on _checkDuckMask is farther
    /// than this from the floor.
    /// </summary>
    [HideInInspector]
    public float _minDuckHeight = 1;
    /// <summary>
    /// Fraction of the remaining height gap closed per second. With a fixed step of 0.02 the body
    /// closes 0.02 * 1.7 = 3.4% of the gap each step.
    /// </summary>
    [HideInInspector]
    public float _verticalHoverSpeed = 1.7f;
    /// <summary>
    /// Empty means RequestTarget sends an untyped request; any other value selects the typed
    /// request on the goal manager.
    /// </summary>
    [HideInInspector]
    public string _requestBringFromType = string.Empty;
    [HideInInspector]
    public string _requestBringToType = string.Empty;
    public Dictionary<string, int> _storedItems = new Dictionary<string, int>();
    /// <summary>
    /// Both action distances are compared against sqrMagnitude, so 1.15 is a squared distance of
    /// about 1.07 units. Inside it the robot starts the pick-up or put-down sequence.
    /// </summary>
    public float _startBringFromActionDistance = 1.15f;
    public float _startBringToActionDistance = 1.15f;
    /// <summary>
    /// Squared distances, roughly 5.2 and 4.8 units, at which PursueTargetRedo pauses bobbing and
    /// starts lowering toward grab or put-down height.
    /// </summary>
    private float _startBringFromActionDistanceLower = 27f;
    private float _startBringToActionDistanceLower = 23f;
    /// <summary>
    /// Starts above 2, so the first call to CheckSwitchAvoidanceQuality runs the overlap test at
    /// once; after that it runs on every third call.
    /// </summary>
    public int _countToCheckColliders = 30;
    /// <summary>
    /// PursueTarget drains one unit per second while working or idling and adds five per second
    /// inside a house. From empty, the robot passes the 150 maximum after about 30 seconds.
    /// </summary>
    public float _currentBatteryAmount = 150f;
    public float _maxBatteryAmount = 150f;
    public int _enteredTriggerCount;
    /// <summary>
    /// Seconds IdleBehavior spends walking toward one pace point before it picks another.
    /// </summary>
    public float _paceTime = 10f;
    [HideInInspector]
    public int _resetDestinationCount = 200000000;
    [HideInInspector]
    public int _currentResetDestinationCount = 20;
    /// <summary>
    /// Local hold offset for a box headed to a truck station. MoveBoxToTruckPosition steps toward
    /// it until the box's local y reaches 0.118.
    /// </summary>
    private Vector3 _boxHoldPositionGoingToTruck = new Vector3(0, .118f, .025f);
    /// <summary>
    /// Set in AwakeFunction to the hold offset times fixedDeltaTime over two, so the box climbs the
    /// whole offset in about two seconds of fixed steps.
    /// </summary>
    private Vector3 _boxHoldMovePerFrame = Vector3.zero;
    public string _myBoxItemType = string.Empty;
    public Vector3 _desiredVelocity;
    public Vector3 _currentVelocity;
    public LineRenderer _debugLineRenderer;
    public bool _outside;
    /// <summary>
    /// Reset value for _cannotReachTargetTimer. PursueTarget counts it down only while a bring-from
    /// target is within the 16 squared distance.
    /// </summary>
    private float _cannotReachTargetTimerSetValue = 15f;
    public Transform _myRotationBody;
    private Upgrades _playerUpgrades;
    /// <summary>
    /// Non-null while the robot carries a box. While held, the box's renderer is also kept in
    /// _myRenderers and is removed again on delivery or deletion.
    /// </summary>
    public Box _myHeldBox;
    public List<MeshRenderer> _myRenderers;
    /// <summary>
    /// Set by AddMyMeshesToFactory and cleared by RemoveMyMeshesFromFactory. StartupFunction
    /// derives _outside from it being null, and FixedUpdateBehavior uses it to decide whether
    /// random sounds play.
    /// </summary>
    private FactoryBuilding _currentBuildingFromRobotTrigger;

    [HideInInspector]
    public bool _travellingOnOffMeshLink;
    [HideInInspector]
    public float _onOffMeshLinkTime;
    [HideInInspector]
    public OffMeshLink _currentOffMeshLink;
    public LayerMask _checkDuckMask;
    public float _floatLevel;
    /// <summary>
    /// True while PursueTarget finds the target house occupied; cleared once the house is free or
    /// the robot is inside.
    /// </summary>
    public bool _currentHouseTargetNotAvailable;
    [HideInInspector]
    public bool _requestingSingleItemType;
    public NavMeshAgent _myAgent;
    public LayerMask _groundMask;
    public LayerMask _creatureMask;
    public Rigidbody _myRB;
    public CapsuleCollider _myCollider;
    public float _colliderAvoidanceSize;
    public float _raycastStartingMulti;

    /// <summary>
    /// RequestTarget compares these. When the current count reaches the maximum, it asks only for a
    /// bring-to; otherwise it asks for a bring-from.
    /// </summary>
    public int _maxBringFromCollectionCount;
    public int _currentCollectionCount;
     
    /// <summary>
    /// SetBringFrom clears _bringToTarget and SetBringTo clears _bringFromTarget, so at most one of
    /// the two is set by those calls. When both are null, the robot counts as idle.
    /// </summary>
    public GameObject _bringFromTarget;
    public GameObject _bringToTarget;
    public GameObject _target;
    public GoalManager _goalManager;
    public GoalManager _houseManager;
    /// <summary>
    /// Each flag stops the robot from queueing itself twice in the same goal manager list. They are
    /// cleared when a target is assigned or a box is deleted.
    /// </summary>
    public bool _inBringFromWaitingList;
    public bool _inBringToWaitingList;
    public bool _inHouseWaitingList;
    public bool _goingToHouse;
    public bool _insideHouse;
    public bool _doingAction;
    /// <summary>
    /// Bounds of the bob band. SetFactoryBobHeightValues and SetOutsideBobHeightValues overwrite
    /// them along with _midPoint.
    /// </summary>
    private float _bobHeightMin = -.12f;
    private Vector3 _boxMovemementVector = new Vector3();
    public int _avoidanceColliderCount;
    /// <summary>
    /// Bob speeds are distances per fixed step, not per second: each step adds the current speed
    /// directly to the bob transform's local y.
    /// </summary>
    private float _bobAcceleration = .00004f;
    private float _minBobSpeed = .0004f;
    private float _maxBobSpeed = .005f;
    /// <summary>
    /// Local y the bob transform is lowered to before grabbing or placing. _putDownBoxHeight
    /// switches between the normal and truck values in BobUpAndDown.
    /// </summary>
    private float _grabBoxHeight = -.4f;
    private float _putDownBoxHeight = -.23f;
    private float _putDownBoxHeightNormal = -.23f;
    private float _putDownBoxHeightTruck = 0.17f;
    public float _midPoint = -.06f;
    /// <summary>
    /// Added to the bob band while heading outside to a truck station, so the robot hovers higher.
    /// </summary>
    private float _truckBobHeightAdjustment = 0.4f;
    private float _buildingDuckAdjust = 0.2f;
    /// <summary>
    /// Seconds after a pick-up finishes before BringArmsBack plays the arms-back clip.
    /// </summary>
    private float _countDownToBringArmsBackTotal = 0.3f;
    public float _paceTimeCurrent;
    public ChargingHouse _myHouse;
    private RobotSupplyCapManager _supplyManager;
    private bool _didAwakeFunction;
    protected bool _didStartup;
    public NavMeshPath path;
    /// <summary>
    /// Squared distance to the bring-to target, written by PursueTargetRedo. Heading to a
    /// bring-from resets it to 30, above the 2.5 rotation threshold, so a held box does not start
    /// aligning early.
    /// </summary>
    private float _distanceFromBringTo = 30;
    /// <summary>
    /// Upper limit in seconds on waiting to face _achieveTurnVector before the arms animate anyway.
    /// </summary>
    private float _turnTimerSetValue = .6f;
    /// <summary>
    /// Every 30 seconds while a recently visited list is non-empty, its oldest entry is dropped.
    /// </summary>
    private float _recentlyVisitedListDecayTime = 30f;
    /// <summary>
    /// Recently visited stations, oldest first. A repeat visit moves the station to the end, and
    /// new entries are added only while the list has fewer than _maxRecentlyVisitedListSize items.
    /// </summary>
    public List<ConveyorUnloadingStation> _recentlyVisitedBringTos = new List<ConveyorUnloadingStation>();
    public List<ConveyorUnloadingStation> _recentlyVisitedBringFroms = new List<ConveyorUnloadingStation>();
    private float _recentlyVisitedListDecayTimeBringToCurrent = 30f;
    private float _recentlyVisitedListDecayTimeBringFromCurrent = 30f;
    private int _maxRecentlyVisitedListSize = 3;
    /// <summary>
    /// Anchor position for StuckCode. The countdown restarts whenever the robot moves farther than
    /// the square root of 0.2, about 0.45 units, from it.
    /// </summary>
    private Vector3 _stuckVector = Vector3.zero;
    private float _stuckTimeCurrent = 2;
    private float _stuckTimerSet = 2;
    /// <summary>
    /// Seconds a held box may go without any target before BoxDeletionBehavior deletes it; deletion
    /// also waits until the robot is visible.
    /// </summary>
    public float _boxDeleteTimeCurrent = 60f;
    private float _boxDeleteTimerSet = 60f;
    private Vector3 _ballCacheVector = new Vector3();
    /// <summary>
    /// Corner copy of the last complete path found by CanGoPosition. AIManualMovement walks toward
    /// index 1 and removes index 0 each time it reaches that corner.
    /// </summary>
    public List<Vector3> _cachedNavMeshPath = new List<Vector3>();
    private bool _executePathingAI = true;
    private float _bringFromTimeGrabBox = 1;
    private float _bringToTimeGrabBox = 1;
    public Vector3 _agentDestination = new Vector3();
    private Vector3 _pacePosition = new Vector3();
    private bool _requiresObstacleAvoidReset = true;
    private Vector3 _idleDestination = Vector3.zero;
    /// <summary>
    /// Starts above 5 so the first idle step in RequestTargetRedo picks a destination at once.
    /// </summary>
    private float _idleDestinationPursuitTime = 5.1f;
    /// <summary>
    /// Squared distance to the bring-to target, about 1.58 units, under which the held box is
    /// turned to match the target's transform.
    /// </summary>
    private float _startRotatingBoxBringTo = 2.5f;
    /// <summary>
    /// Squared distance of 4 units. Inside it the cannot-reach timer counts down.
    /// </summary>
    private float _cannotReachTargetTimerStartSqrDistance = 16;
    private float _cannotReachTargetTimer;
    private float _distanceCache;
    /// <summary>
    /// Flat direction of the latest path leg. Arrival sequences wait until the bob transform faces
    /// within 3 degrees of it, or until _currentTurnTimer runs out.
    /// </summary>
    private Vector3 _achieveTurnVector;
    #region Idle Pacing Behavior
    private float _bobHeight = -.5f;
    private float _currentBobHeight;
    #endregion
    public bool _goingToRandomPosition;
    public Vector3 _randomPosition = new Vector3();
    public float _slowSpeed = 3.0f;
    private float _bobHeightMax = .0f;

    private float _bobUpSpeed = 0f;
    private float _bobDownSpeed;

    private bool _bobbingUp = false;
    private bool _bobPaused;

    /// <summary>
    /// Boxes still turning, including boxes already handed to a station. RotateBoxes drops each one
    /// once its _completeRotate is set.
    /// </summary>
    public List<Box> _rotatingBoxes;
    private bool _rotateHeldBox;

    public Transform _holdBoxTransform;

    public Animation _robotArmsAnim;
    public AnimationClip _robotArmsForward;
    public AnimationClip _robotArmsBack;
    public AnimationClip _robotArmsBackMax;
    public AnimationClip _robotArmsForwardFromBack;

    public AudioSource _armAudiosource;
    public AudioClip _armForwardClip;
    public AudioClip _armBackClip;

    public List<AudioClip> _randomAudioList = new List<AudioClip>();
    public AudioSource _randomAudiosource;
    private float _rollMakeNoiseTime = 4;
    /// <summary>
    /// Every _rollMakeNoiseTime seconds without audio playing, Random.Range(0, 5) must return 4, a
    /// one-in-five chance, for a sound to start.
    /// </summary>
    private int _chanceToMakeNoise = 4;
    private float _currentAudioTime = 0;
    public Transform _bobTransform;
    private bool _bobUpFast = false;
    public MeshRenderer _testVisibilityMesh;
    /// <summary>
    /// 0 means arms at rest, 1 means arms forward during pick-up, and 5 means the arms-back-max
    /// clip after a put-down. MoveBoxForwardFromBackPosition returns stage 5 to 0.
    /// </summary>
    private int _animationStage = 0;
    private bool _visibleToPlayer;
    private bool _shouldSetSpeedZero = false;
    private float _countDownToBringArmsBackCurrent;
    private float _currentTurnTimer;
    /// <summary>
    /// Scales how likely ChooseRecentlyVisitedBringFrom and ChooseRecentlyVisitedBringTo are to
    /// reuse a station from the recent lists.
    /// </summary>
    private int _percentFavorOldTask;
    public GameObject _ball;

    private Vector3[] _storedCorners;
    private bool _setStoredCorners;
    private bool _requestedNewNavMeshPath;
    
    private NavMeshPath _emergencyPath;
    private bool _calculatingEmergencyPath;
    
    private bool _doingArriveBringFrom;
    private Animation _myAnimator;
    public AnimationClip _bringFromClip;
    private float _bringFromTimeCurrent;

    private bool _doingArriveBringTo;
    public AnimationClip _bringToClip;
    private float _bringToTimeCurrent;

    /// <summary>
    /// Path given to the agent by SetNewPath. It is applied once each time _requiresNewPathSet is
    /// raised.
    /// </summary>
    private NavMeshPath _storedPath;
    private int _currentCornerIndexOfPath = 0;
    private bool _requiresNewPathSet;

    /// <summary>
    /// Copies agent velocities into inspector fields and draws the agent's path corners. With fewer
    /// than two corners, only point 0 is moved and positionCount is left as it was.
    /// </summary>
    private void ShowPathDebugCode() {
        _desiredVelocity = _myAgent.desiredVelocity;
        _currentVelocity = _myAgent.velocity;
        _debugLineRenderer.SetPosition(0, transform.position);
        if (_myAgent.path.corners.Length < 2) {
            return;
        }
        _debugLineRenderer.positionCount = _myAgent.path.corners.Length;
        for (int i = 0; i < _myAgent.path.corners.Length; i++) {
            _debugLineRenderer.SetPosition(i, _myAgent.path.corners[i]);
        }
    }

    /// <summary>
    /// Registers every robot renderer, plus the held box's renderers, with the factory, and
    /// remembers the factory. This makes _outside-dependent checks and sound gating treat the robot
    /// as inside.
    /// </summary>
    public void AddMyMeshesToFactory(FactoryBuilding factory) {
        _currentBuildingFromRobotTrigger = factory;
        foreach (MeshRenderer meshes in _myRenderers) {
            factory.AddMesh(meshes.transform, false);
        }
        if (_myHeldBox != null) {
            _myHeldBox.AddVariableMeshRenderersToBuilding(factory);
        }
    }

    /// <summary>
    /// Undoes AddMyMeshesToFactory. The held box is then re-registered with a null building so its
    /// renderers no longer point at this factory.
    /// </summary>
    public void RemoveMyMeshesFromFactory(FactoryBuilding factory) {
        foreach (MeshRenderer meshes in _myRenderers) {
            factory.RemoveMesh(meshes.transform);
        }
        if (_myHeldBox != null) {
            _myHeldBox.RemoveVariableMeshRenderersFromBuilding(factory);
            _myHeldBox.AddVariableMeshRenderersToBuilding(null);
        }
        _currentBuildingFromRobotTrigger = null;
    }

    /// <summary>
    /// Guarded by _didAwakeFunction so it runs once even if other code calls it before Awake. It
    /// caches main-camera components, computes the per-step box climb, allocates the NavMeshPath
    /// objects, and leaves the agent stopped.
    /// </summary>
    public void AwakeFunction() {
        if (!_didAwakeFunction) {
            _didAwakeFunction = true;
            _playerUpgrades = Camera.main.GetComponent<Upgrades>();
            _goalManager = Camera.main.GetComponent<GoalManager>();
            _boxHoldMovePerFrame = (_boxHoldPositionGoingToTruck * Time.fixedDeltaTime) / 2f;
            _storedPath = new NavMeshPath();
            _emergencyPath = new NavMeshPath();
            _myAgent.isStopped = true;
        }
    }

    void Awake() {
        AwakeFunction();
    }
    
    /// <summary>
    /// Treats two corner arrays as the same when they have equal length and each pair of corners is
    /// within the square root of 0.3, about 0.55 units. Any longer gap or a length mismatch returns
    /// false.
    /// </summary>
    private bool VectorArraysSame(Vector3[] firstArray, Vector3[] secondArray) {
        if (firstArray.Length != secondArray.Length) {
            return false;
        }
        for (int i = 0; i < firstArray.Length; i++) {
            if ((firstArray[i] - secondArray[i]).sqrMagnitude > .3f) {
                return false;
            }
        }
        return true;
    }
    
    /// <summary>
    /// Pushes each interior corner one unit outward, keeping the endpoints. The first offset along
    /// the incoming leg only sets the direction used next. For corners (0,0,0), (10,0,0),
    /// (10,0,10), the temporary point (11,0,0) gives the direction from (10,0,10) toward (11,0,0).
    /// The result (10.0995,0,-0.995) lies one unit from the corner, away from the next corner.
    /// </summary>
    private Vector3[] ModifyCornerWrap(Vector3[] unModifiedArray) {
        if (unModifiedArray.Length > 2) {
            Vector3[] wrapArray = new Vector3[unModifiedArray.Length];
            wrapArray[0] = unModifiedArray[0];
            wrapArray[unModifiedArray.Length - 1] = unModifiedArray[unModifiedArray.Length - 1];
            Vector3 normVector;
            normVector = new Vector3();
            for (int i = 1; i < (unModifiedArray.Length - 1); i++) {
                normVector = (unModifiedArray[i] - unModifiedArray[i - 1]).normalized;
                wrapArray[i] = unModifiedArray[i] + normVector;
                normVector = (wrapArray[i] - unModifiedArray[i + 1]).normalized;
                wrapArray[i] = unModifiedArray[i] + normVector;
            }
            return wrapArray;
        }
        return unModifiedArray;
    }

    /// <summary>
    /// While the bring-to target is an active truck station, raises the held box one step per call
    /// until its local y reaches the truck hold height. The z offset rises with it, because the
    /// whole step vector is added.
    /// </summary>
    private void MoveBoxToTruckPosition() {
        if (_bringToTarget != null && _bringToTarget.transform.gameObject.activeSelf) {
            if (_bringToTarget.transform.GetComponent<ConveyorUnloadingStation>()._isTruckLoadStation) {
                if (_myHeldBox.transform.localPosition.y < _boxHoldPositionGoingToTruck.y) {
                    _myHeldBox.transform.localPosition += _boxHoldMovePerFrame;
                }
            }
        }
    }
    
    /// <summary>
    /// StartupFunction must run before anything else here. SetOutsideBobHeightValues is applied at
    /// the end, so every robot starts with the outside bob band.
    /// </summary>
    void Start() {
        StartupFunction();
        _currentAudioTime = Random.Range(0, _rollMakeNoiseTime);
        Camera.main.transform.GetComponent<PuffManager>().SetPuff("Robot", transform.position.x, transform.position.z, transform.rotation, _currentBuildingFromRobotTrigger != null, 0f, 0f);
        SetOutsideBobHeightValues();
    }

    /// <summary>
    /// Coroutine that moves the first child to goalVector at one unit per second, with rotation
    /// frozen during the move. It first rises straight up if the child is below the goal height,
    /// then snaps to that height. It then moves along the remaining direction until within about
    /// 0.14 units, or until the next step would overshoot, and finally snaps to goalVector.
    /// </summary>
    private IEnumerator FloatToAboveVector(Vector3 goalVector) {
        _myRB.constraints = RigidbodyConstraints.FreezeAll;
        Vector3 initialChildPos = transform.GetChild(0).position;
        float difference = goalVector.y - initialChildPos.y;
        if (difference > 0) {
            while (transform.GetChild(0).position.y < goalVector.y) {
                transform.GetChild(0).position 
                    = transform.GetChild(0).position + Vector3.up * Time.fixedDeltaTime;
                if (transform.GetChild(0).position.y > goalVector.y) {
                    transform.GetChild(0).position = new Vector3(transform.GetChild(0).position.x, goalVector.y, transform.GetChild(0).position.z);
                }
                yield return new WaitForFixedUpdate();
            }
        }
        transform.GetChild(0).position = new Vector3(transform.GetChild(0).position.x, goalVector.y, transform.GetChild(0).position.z);
        Vector3 directionToGoal = ((goalVector - transform.GetChild(0).position)).normalized;
        float sqrMagDistance = ((transform.GetChild(0).position - goalVector)).sqrMagnitude;
        while (sqrMagDistance > .02f) {
            transform.GetChild(0).position
                = transform.GetChild(0).position + directionToGoal * Time.fixedDeltaTime;
            sqrMagDistance = ((transform.GetChild(0).position - goalVector)).sqrMagnitude;
            Vector3 testVector = transform.GetChild(0).position + directionToGoal * Time.fixedDeltaTime;
            // If one more step would land farther from the goal than the current position, the
            // move has passed the goal, so snap and end the loop.
            if ((goalVector - testVector).sqrMagnitude > sqrMagDistance) {
                transform.GetChild(0).position = goalVector;
                sqrMagDistance = 0;
            }
            yield return new WaitForFixedUpdate();
        }
        transform.GetChild(0).position = goalVector;
        _myRB.constraints = RigidbodyConstraints.None;
        _myRB.constraints = RigidbodyConstraints.FreezeRotationX;
        _myRB.constraints = RigidbodyConstraints.FreezeRotationZ;
    }

    /// <summary>
    /// Every third call, counts colliders on _creatureMask within _colliderAvoidanceSize. When more
    /// than one is found, the agent switches to high-quality avoidance. Nothing here switches it
    /// back down; StuckCode, IdleBehavior and the Set/Arrive methods lower it.
    /// </summary>
    public virtual void CheckSwitchAvoidanceQuality() {
        _countToCheckColliders++;
        if (_countToCheckColliders > 2) {
            _countToCheckColliders = 0;
            _avoidanceColliderCount = 0;
            Collider[] hitColliders = Physics.OverlapSphere(transform.position, _colliderAvoidanceSize, _creatureMask);
            foreach (var hitCollider in hitColliders) {
                _avoidanceColliderCount++;
            }
            if (_avoidanceColliderCount > 1) {
                _myAgent.obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
            }
        }
    }

    /// <summary>
    /// Runs once, guarded by _didStartup. Dictionary.Add throws on a repeated key, so the
    /// registrations keyed by instance ID must not happen twice. Off-mesh links are set to manual
    /// so MovementOfModel can traverse them.
    /// </summary>
    public virtual void StartupFunction() {
        if (!_didStartup) {
            _didStartup = true;
            _myAgent = transform.GetComponent<NavMeshAgent>();
            _myAgent.avoidancePriority = Random.Range(1, 100);
            Camera.main.transform.GetComponent<RobotManager>()._robotDict.Add(transform.GetInstanceID(), this);
            Camera.main.transform.GetComponent<RobotManager>()._robotList.Add(this);
            // Float level is random between 1 and 2, so each robot hovers at its own height;
            // ducking drops it to 0.8 below floor level.
            _floatLevel = Random.Range(1f, 2f);
            _duckDistance = _floatLevel + 0.8f;
            path = new NavMeshPath();
            _supplyManager = Camera.main.GetComponent<RobotSupplyCapManager>();
            _supplyManager._robotDict.Add(transform.GetInstanceID(), this);
            _myAgent.autoTraverseOffMeshLink = false;
            RandomizeBobStatusInitiate();
            _cannotReachTargetTimer = _cannotReachTargetTimerSetValue;
            _outside = _currentBuildingFromRobotTrigger == null;
        }
    }

    /// <summary>
    /// Returns true only for a complete path. On success it also replaces _cachedNavMeshPath with
    /// copies of the path corners, so every successful check changes the route AIManualMovement
    /// follows. A failed check leaves the old cache in place.
    /// </summary>
    public virtual bool CanGoPosition(Vector3 position) {
        if (path == null) {
            path = new NavMeshPath();
        }
        if (transform == null || !gameObject.activeSelf || !_myAgent.enabled) {
            return false;
        }
        // The path is computed with this agent type ID, and the agent is set back to type 0 right
        // after.
        _myAgent.agentTypeID = 1479372276;
        _myAgent.CalculatePath(position, path);
        _myAgent.agentTypeID = 0;
        if (path == null) {
            return false;
        }
        if (path.status == NavMeshPathStatus.PathComplete) {
            _cachedNavMeshPath.Clear();
            for (int i = 0; i < path.corners.Length; i++) {
                _cachedNavMeshPath.Add(new Vector3(path.corners[i].x, path.corners[i].y, path.corners[i].z));
            }
            return true;
        } else if (path.status == NavMeshPathStatus.PathPartial) {
            return false;
        } else {
            return false;
        }
    }
    public void RecalculatePath() {

    }

    /// <summary>
    /// Shifts the robot's local position by a random amount inside the current bob band, and picks
    /// the starting direction with a coin flip so robots bob out of step.
    /// </summary>
    private void RandomizeBobStatusInitiate() {
        transform.localPosition += Vector3.up * Random.Range(_bobHeightMin, _bobHeightMax);
        int randVal = Random.Range(0, 2);
        if (randVal == 0) {
            _bobbingUp = true;
        }
    }

    /// <summary>
    /// Factory band: bob between -0.4 and 0, with all bob speeds scaled by the player's robot speed
    /// multiplier.
    /// </summary>
    public void SetFactoryBobHeightValues() {
        _midPoint = -0.1f;
        _bobHeightMax = 0f;
        _bobHeightMin = -.4f;
        _bobAcceleration = .00016f * Camera.main.transform.GetComponent<Upgrades>()._robotSpeedMult;
        _minBobSpeed = .0001666f * Camera.main.transform.GetComponent<Upgrades>()._robotSpeedMult;
        _maxBobSpeed = 0.008f * Camera.main.transform.GetComponent<Upgrades>()._robotSpeedMult;
        
    }

    /// <summary>
    /// Outside band: a narrow 0.45 to 0.55 with fixed speeds. With acceleration 0.00004 and cap
    /// 0.0006, speed grows for about 14 steps to 0.00056, then stops because the next step would
    /// not stay below the cap.
    /// </summary>
    public void SetOutsideBobHeightValues() {
        _midPoint = 0.5f;
        _bobHeightMax = 0.55f;
        _bobHeightMin = 0.45f;
        _bobAcceleration = .00004f;
        _minBobSpeed = .0004f;
        _maxBobSpeed = 0.0006f;
    }

    /// <summary>
    /// Does nothing while _bobPaused is set, which is the case during arrival sequences. Outside,
    /// carrying toward a truck station and inside no trigger, it bobs in a band raised by
    /// _truckBobHeightAdjustment and uses the truck put-down height. Otherwise it bobs normally,
    /// except that inside a trigger it waits until the bob transform is above _midPoint.
    /// </summary>
    private void BobUpAndDown() {
        if (!_bobPaused) {
            bool specialTruckCondition = false;

            if (_outside && _bringToTarget != null && _bringToTarget.transform.GetComponent<ConveyorUnloadingStation>()._isTruckLoadStation
                && _enteredTriggerCount == 0) {
                specialTruckCondition = true;
                _putDownBoxHeight = _putDownBoxHeightTruck;
                if (_bobbingUp) {
                    BobUp(_bobHeightMax + _truckBobHeightAdjustment, _minBobSpeed, _bobAcceleration, _midPoint + _truckBobHeightAdjustment, _maxBobSpeed);
                } else {
                    BobDown(_bobHeightMin + _truckBobHeightAdjustment * 1.15f, _minBobSpeed, _bobAcceleration, _midPoint + _truckBobHeightAdjustment, _maxBobSpeed);
                }
            }
            if (!specialTruckCondition) {
                if ((_enteredTriggerCount > 0 && (_bobTransform.localPosition.y > _midPoint)) | _enteredTriggerCount == 0) {
                    _putDownBoxHeight = _putDownBoxHeightNormal;
                    if (_bobbingUp) {
                        BobUp(_bobHeightMax, _minBobSpeed, _bobAcceleration, _midPoint, _maxBobSpeed);
                    } else {
                        BobDown(_bobHeightMin, _minBobSpeed, _bobAcceleration, _midPoint, _maxBobSpeed);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Accelerates upward below midPoint, as long as the speed stays under maxBobSpeed, and
    /// decelerates above it down to a floor of minBobSpeed. Passing bobHeightMax flips to bobbing
    /// down and zeroes the down speed. Below the field _bobHeightMin, all three rates are
    /// multiplied by 40.
    /// </summary>
    private void BobUp(float bobHeightMax, float minBobSpeed, float bobAcceleration, float midPoint, float maxBobSpeed) {
        if (_bobTransform.localPosition.y < _bobHeightMin) {
            bobAcceleration *= 40;
            maxBobSpeed *= 40;
            minBobSpeed *= 40;
        }
        if (_bobTransform.localPosition.y > bobHeightMax) {
            _bobbingUp = false;
            _bobDownSpeed = 0;
        } else {
            if (_bobTransform.localPosition.y < midPoint) {
                float howToChange = _bobUpSpeed + bobAcceleration;
                if (howToChange < maxBobSpeed) {
                    _bobUpSpeed += bobAcceleration;
                }
            } else {
                
                float howToChange = _bobUpSpeed - bobAcceleration;
                if (_bobUpSpeed - bobAcceleration > minBobSpeed) {
                    _bobUpSpeed = howToChange;
                } else {
                    _bobUpSpeed = minBobSpeed;
                }
            }
            _bobTransform.localPosition += Vector3.up * _bobUpSpeed;
        }
    }

    /// <summary>
    /// Mirror of BobUp, moving down. Arrival code passes -1 as midPoint, so while the body is above
    /// -1 it stays in the accelerating branch and drops quickly toward the grab or put-down height.
    /// </summary>
    private void BobDown(float bobHeightMin, float minBobSpeed, float bobAcceleration, float midPoint, float maxBobSpeed) {
        if (_bobTransform.localPosition.y < bobHeightMin) {
            _bobbingUp = true;
            _bobUpSpeed = 0;
        } else {
            if (_bobTransform.localPosition.y > midPoint) {
                float howToChange = _bobDownSpeed + bobAcceleration;
                if (howToChange < maxBobSpeed) {
                    _bobDownSpeed += bobAcceleration;
                }
            } else {
                
                float howToChange = _bobDownSpeed - bobAcceleration;
                if (_bobDownSpeed - bobAcceleration > minBobSpeed) {
                    _bobDownSpeed = howToChange;
                } else {
                    _bobDownSpeed = minBobSpeed;
                }
            }
            _bobTransform.localPosition -= Vector3.up * _bobDownSpeed;
        }
    }

    /// <summary>
    /// A station can supply a box only when it holds a box with a non-empty item type.
    /// </summary>
    private bool CanTakeFromLoadStation(GameObject aLoadStation) {
        ConveyorUnloadingStation loadStation = aLoadStation.GetComponent<ConveyorUnloadingStation>();
        if (loadStation._myBox != null ) {
            if (loadStation._myBox._itemType != string.Empty) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts down the delay set after a pick-up. When it reaches zero, plays the arms-back clip
    /// and returns to stage 0. A delay that is already at or below zero does nothing.
    /// </summary>
    private void BringArmsBack() {
        if (_animationStage != 0) {
            if (_countDownToBringArmsBackCurrent > 0) {
                _countDownToBringArmsBackCurrent -= Time.fixedDeltaTime;
                if (_countDownToBringArmsBackCurrent <= 0) {
                    _animationStage = 0;
                    _robotArmsAnim.clip = _robotArmsBack;
                    _robotArmsAnim.Play();
                }
            }
        }
    }

    /// <summary>
    /// When visible, moves a held box 10% of the way to its hold point each call and snaps it there
    /// within 0.01 units. From 0.1 units away this takes about 22 calls. When not visible, it snaps
    /// at once.
    /// </summary>
    private void MoveBoxToZeroVector(bool visibleToPlayer) {
        if (_myHeldBox != null) {
            if (visibleToPlayer) {
                if (_myHeldBox.transform.localPosition.sqrMagnitude > .0001f) {
                    _myHeldBox.transform.localPosition = _myHeldBox.transform.localPosition * 9 / 10;
                } else if (_myHeldBox.transform.localPosition.sqrMagnitude > 0) {
                    _myHeldBox.transform.localPosition = Vector3.zero;
                }
            } else if (_myHeldBox.transform.localPosition.sqrMagnitude > 0) {
                _myHeldBox.transform.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// After a put-down has left the arms in stage 5, waits for that clip to finish, then plays the
    /// forward-from-back clip and returns to stage 0.
    /// </summary>
    private void MoveBoxForwardFromBackPosition() {
        if (_animationStage == 5 && _robotArmsForwardFromBack != null) {
            if (!_robotArmsAnim.isPlaying) {
                _robotArmsAnim.clip = _robotArmsForwardFromBack;
                _robotArmsAnim.Play();
                _animationStage = 0;
            }
        }
    }
    
    /// <summary>
    /// Runs after movement for the step: first advances all rotating boxes, then aligns the held
    /// box to the bring-to target when close.
    /// </summary>
    public void LateUpdateBehavior() {
        RotateBoxes();
        RotateHeldBoxToMatchTransform();
    }

    /// <summary>
    /// Rolls whether to reuse a recent bring-from. The chance is half of _percentFavorOldTask plus
    /// that half scaled by how full the list is. With 60 and 3 of 3 entries the threshold is 30 +
    /// 30 = 60, so rolls 1 to 59 win; with one entry it is 30 + 10 = 40. It then picks the
    /// reachable station with the highest positive _reportPriority. Since _cachedNavMeshPath
    /// changes only on success, the cache ends on the returned station. Null entries are removed as
    /// the loop passes them.
    /// </summary>
    public ConveyorUnloadingStation ChooseRecentlyVisitedBringFrom() {
        if (_recentlyVisitedBringFroms.Count > 0) {
            int randChance = Random.Range(1, 100);
            float favorHalf = ((float)_percentFavorOldTask) / 2;
            float percentPossible = (favorHalf + favorHalf * ((float)_recentlyVisitedBringFroms.Count / (float)_maxRecentlyVisitedListSize));
            int intPercentPossible = (int)percentPossible;
            if (randChance < intPercentPossible) {
                int i = 0;
                int bestIndex = 0;
                ConveyorUnloadingStation retVal = null;
                for (; i < _recentlyVisitedBringFroms.Count; i++) {
                    if (_recentlyVisitedBringFroms[i] != null) {
                        if (_recentlyVisitedBringFroms[i]._reportPriority > bestIndex && _goalManager.IsBringFromContained(_recentlyVisitedBringFroms[i])) {
                            if (_recentlyVisitedBringFroms[i]._myBox != null) {
                                if (_goalManager._bringToTypeDict.ContainsKey(_recentlyVisitedBringFroms[i]._myBox._itemType)) {
                                    if (CanGoPosition(_recentlyVisitedBringFroms[i].transform.position)) {
                                        bestIndex = _recentlyVisitedBringFroms[i]._reportPriority;
                                        retVal = _recentlyVisitedBringFroms[i];
                                    }
                                }
                            }
                        }
                    } else {
                        // Stepping i back after RemoveAt keeps the loop from skipping the entry
                        // that moved into this index.
                        _recentlyVisitedBringFroms.RemoveAt(i);
                        i--;
                    }
                }
                return retVal;
            }
        }
        return null;
    }

    /// <summary>
    /// Same roll and priority scan as ChooseRecentlyVisitedBringFrom, but it filters by whether the
    /// goal manager accepts the held box's type at that station, so it needs _myHeldBox to be set.
    /// </summary>
    public ConveyorUnloadingStation ChooseRecentlyVisitedBringTo() {
        if (_recentlyVisitedBringTos.Count > 0) {
            int randChance = Random.Range(1, 100);
            float favorHalf = ((float)_percentFavorOldTask) / 2;
            float percentPossible = (favorHalf + favorHalf * ((float)_recentlyVisitedBringTos.Count / (float)_maxRecentlyVisitedListSize));
            int intPercentPossible = (int)percentPossible;
            if (randChance < intPercentPossible) {
                int i = 0;
                int bestIndex = 0;
                ConveyorUnloadingStation retVal = null;
                for (; i < _recentlyVisitedBringTos.Count; i++) {
                    if (_recentlyVisitedBringTos[i] != null) {
                        if (_recentlyVisitedBringTos[i]._reportPriority > bestIndex && _goalManager.IsBringToContained(_recentlyVisitedBringTos[i], _myHeldBox._itemType)) {
                            if (CanGoPosition(_recentlyVisitedBringTos[i].transform.position)) {
                                bestIndex = _recentlyVisitedBringTos[i]._reportPriority;
                                retVal = _recentlyVisitedBringTos[i];
                            }
                        }
                    } else {
                        _recentlyVisitedBringTos.RemoveAt(i);
                        i--;
                    }
                }
                return retVal;
            }
        }
        return null;
        
    }

    /// <summary>
    /// If the robot stays within about 0.45 units of its anchor for two seconds while using
    /// obstacle avoidance, avoidance is turned off so other agents stop pushing it. Moving farther
    /// re-anchors and restarts the timer.
    /// </summary>
    private void StuckCode() {
        if ((_stuckVector - transform.position).sqrMagnitude < .2f && _myAgent.obstacleAvoidanceType != ObstacleAvoidanceType.NoObstacleAvoidance) {
            _stuckTimeCurrent -= Time.fixedDeltaTime;
            if (_stuckTimeCurrent < 0) {
                _myAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                _stuckTimeCurrent = _stuckTimerSet;
            }
        } else {
            _stuckVector = transform.position;
            _stuckTimeCurrent = _stuckTimerSet;
        }
    }

    /// <summary>
    /// Returns the held box's item type, or an empty string when nothing is held.
    /// </summary>
    public string GetMyBoxType() {
        if (_myHeldBox == null) {
            return string.Empty;
        } else {
            return _myHeldBox._itemType;
        }
    }

    /// <summary>
    /// Drops the held box without delivering it. It removes the box's renderer from _myRenderers by
    /// instance ID, resets the box, and clears targets and waiting flags so RequestTargetRedo
    /// queues the robot again.
    /// </summary>
    public void BoxDelete() {
        if (_myHeldBox != null) {
            int i = 0;
            bool foundIndex = false;
            foreach (var meshes in _myRenderers) {
                if (meshes != null && meshes.transform.GetInstanceID() == _myHeldBox._myRenderer.transform.GetInstanceID()) {
                    foundIndex = true;
                    break;
                }
                i++;
            }
            if (foundIndex) {
                _myRenderers.RemoveAt(i);
            }
            _myHeldBox.Reset();
            _myHeldBox = null;
            _bringFromTarget = null;
            _bringToTarget = null;
            _inBringFromWaitingList = false;
            _inBringToWaitingList = false;
        }
    }

    /// <summary>
    /// Counts down only while a box is held with no target; any target resets the timer. After 60
    /// seconds it deletes the box only on a step where the robot's first renderer is visible. Until
    /// then the timer stays negative and is rechecked every step.
    /// </summary>
    private void BoxDeletionBehavior() {
        if (_bringToTarget == null && _bringFromTarget == null && _myHeldBox != null) {
            _boxDeleteTimeCurrent -= Time.fixedDeltaTime;
            if (_boxDeleteTimeCurrent < 0) {
                bool visibleToPlayer = false;
                if (_myRenderers.Count > 0) {
                    if (_myRenderers[0] != null) {
                        if (_myRenderers[0].isVisible) {
                            visibleToPlayer = true;
                        }
                    }
                }
                if (visibleToPlayer) { 
                    BoxDelete();
                    _boxDeleteTimeCurrent = _boxDeleteTimerSet;
                }
            }
        } else {
            _boxDeleteTimeCurrent = _boxDeleteTimerSet;
        }
    }

    /// <summary>
    /// When both targets are set, the bring-to destination wins, because it is set last.
    /// </summary>
    public void SetDestinationAgain() {
        if (_myAgent != null) {
            if (_bringFromTarget != null) {
                _myAgent.SetDestination(_bringFromTarget.transform.position);
            }
            if (_bringToTarget != null) {
                _myAgent.SetDestination(_bringToTarget.transform.position);
            }
        }
    }

    /// <summary>
    /// Re-paths only when the ball has moved. It then steps toward the agent's second corner at 3
    /// units per second and turns at most 3 radians per second. isStopped stays true, so the
    /// agent's own steering does not move the robot.
    /// </summary>
    public void BallChaseDebugTest() {
        if (_ball.transform.position != _ballCacheVector) {
            _ballCacheVector = _ball.transform.position;
            _myAgent.SetDestination(_ball.transform.position);
            _myAgent.isStopped = true;
            _currentCornerIndexOfPath = 0;
            _setStoredCorners = false;
        }
        if (_myAgent.path != null) {
            if (_myAgent.path.corners.Length > 1) {
                Vector3 tempCurrent = new Vector3(_myAgent.path.corners[1].x, 0, _myAgent.path.corners[1].z);
                Vector3 currentVector = new Vector3(transform.position.x, 0.0f, transform.position.z);
                Vector3 directionVector = (tempCurrent - currentVector).normalized;
                
                Vector3 rotateTowardsVector = Vector3.RotateTowards(_bobTransform.forward, directionVector,
                    Time.deltaTime * 3f, 0);
                _bobTransform.rotation = Quaternion.LookRotation(rotateTowardsVector);
                _myAgent.Move(directionVector * Time.deltaTime * 3f);
                float distance = (tempCurrent - currentVector).sqrMagnitude;
            }
        }
    }

    /// <summary>
    /// Moves the transform itself along _cachedNavMeshPath at the player speed multiplier in units
    /// per second, on a flat plane at y 0.5833. Reaching corner 1 within about 0.03 units snaps to
    /// it and removes corner 0, so the next leg begins. With more than two corners it moves unless
    /// an arrival is running. On the last leg it stops once inside the squared action distance.
    /// With no usable path and no target it idles.
    /// </summary>
    public void AIManualMovement() {
        if (_cachedNavMeshPath.Count > 1) {
            if (_bringFromTarget != null || _bringToTarget != null) {
                _requiresObstacleAvoidReset = true;
                // Three or more corners means the current leg ends at an intermediate corner, so
                // no distance-to-target check is needed yet.
                if (_cachedNavMeshPath.Count > 2) {
                    Vector3 tempCurrent = new Vector3(_cachedNavMeshPath[1].x, 0.5833f, _cachedNavMeshPath[1].z);
                    Vector3 currentVector = new Vector3(transform.position.x, 0.5833f, transform.position.z);
                    Vector3 directionVector = (tempCurrent - currentVector).normalized;
                    _achieveTurnVector = directionVector;
                    Vector3 rotateTowardsVector = Vector3.RotateTowards(_bobTransform.forward, directionVector,
                        Time.deltaTime * 2f, 0);
                    _bobTransform.rotation = Quaternion.LookRotation(rotateTowardsVector);
                    if (!_doingArriveBringFrom && !_doingArriveBringTo)
                    {
                        Vector3 newPosition = Vector3.MoveTowards(currentVector, tempCurrent, Time.deltaTime *
                            _playerUpgrades._robotSpeedMult);
                        transform.position = newPosition;
                        if ((transform.position - tempCurrent).sqrMagnitude < .001f) {
                            transform.position = tempCurrent;
                            _cachedNavMeshPath.RemoveAt(0);
                        }
                    }
                } else if (_bringFromTarget != null) {
                    float distance = (transform.position - _bringFromTarget.transform.position).sqrMagnitude;
                    
                    Vector3 tempCurrent = new Vector3(_cachedNavMeshPath[1].x, 0.5833f, _cachedNavMeshPath[1].z);
                    Vector3 currentVector = new Vector3(transform.position.x, 0.5833f, transform.position.z);
                    Vector3 directionVector = (tempCurrent - currentVector).normalized;
                    _achieveTurnVector = directionVector;
                    Vector3 rotateTowardsVector = Vector3.RotateTowards(_bobTransform.forward, directionVector,
                        Time.deltaTime * 2f, 0);
                    _bobTransform.rotation = Quaternion.LookRotation(rotateTowardsVector);
                    if (!_doingArriveBringFrom && !_doingArriveBringTo && distance > _startBringFromActionDistance) {
                        Vector3 newPosition = Vector3.MoveTowards(currentVector, tempCurrent, Time.deltaTime *
                            _playerUpgrades._robotSpeedMult);
                        transform.position = newPosition;
                        if ((transform.position - tempCurrent).sqrMagnitude < .001f) {
                            transform.position = tempCurrent;
                            _cachedNavMeshPath.RemoveAt(0);
                        }
                    }
                } else if (_bringToTarget != null) {
                    float distance = (transform.position - _bringToTarget.transform.position).sqrMagnitude;

                    Vector3 tempCurrent = new Vector3(_cachedNavMeshPath[1].x, 0.5833f, _cachedNavMeshPath[1].z);
                    Vector3 currentVector = new Vector3(transform.position.x, 0.5833f, transform.position.z);
                    Vector3 directionVector = (tempCurrent - currentVector).normalized;
                    Vector3 rotateTowardsVector = Vector3.RotateTowards(_bobTransform.forward, directionVector,
                        Time.deltaTime * 2f, 0);
                    _achieveTurnVector = directionVector;
                    _bobTransform.rotation = Quaternion.LookRotation(rotateTowardsVector);
                    
                    if (!_doingArriveBringFrom && !_doingArriveBringTo && distance > _startBringToActionDistance)
                    {
                        Vector3 newPosition = Vector3.MoveTowards(currentVector, tempCurrent, Time.deltaTime *
                            _playerUpgrades._robotSpeedMult);
                        transform.position = newPosition;
                        if ((transform.position - tempCurrent).sqrMagnitude < .001f) {
                            transform.position = tempCurrent;
                            _cachedNavMeshPath.RemoveAt(0);
                        }
                    }
                }
            } else if (_bringFromTarget == null && _bringToTarget == null) {
                IdleBehavior();
            } else {
                // A target is set, but there is no path to walk yet. Raising the flag makes the
                // next IdleBehavior reset avoidance and choose a new pace point.
                _requiresObstacleAvoidReset = true;
            }
        } else if (_bringFromTarget == null && _bringToTarget == null) {
            IdleBehavior();
        } else {
            _requiresObstacleAvoidReset = true;
        }
    }

    /// <summary>
    /// Compares only the x and z signs. Mathf.Sign returns 1 for zero, so a zero component counts
    /// as positive.
    /// </summary>
    private bool VectorsSignEqual(Vector3 vectorA, Vector3 vectorB) {
        return Mathf.Sign(vectorA.x) == Mathf.Sign(vectorB.x) && Mathf.Sign(vectorA.z) == Mathf.Sign(vectorB.z);
    }

    /// <summary>
    /// Per-physics-step driver; the order of steps matters. Speed is set to full before
    /// RequestTargetRedo, so an idle robot's reduced speed wins for this step. After the shared
    /// housekeeping, exactly one branch runs: the pick-up sequence, the put-down sequence, or
    /// distance checks through PursueTargetRedo.
    /// </summary>
    public virtual void FixedUpdateBehavior() {
        // Sounds are only rolled while nothing is playing. Inside a building they play only when
        // that building renders its interior.
        if (!_randomAudiosource.isPlaying) {
            _currentAudioTime += Time.fixedDeltaTime;
            if (_currentAudioTime > _rollMakeNoiseTime) {
                _currentAudioTime = 0;
                if (Random.Range(0, _chanceToMakeNoise + 1) == _chanceToMakeNoise) {
                    if (_randomAudioList.Count > 0) {
                        _randomAudiosource.clip = _randomAudioList[Random.Range(0, _randomAudioList.Count)];
                        if (_outside) {
                            _randomAudiosource.Play();
                        } else {
                            if (_currentBuildingFromRobotTrigger != null) {
                                if (_currentBuildingFromRobotTrigger._renderingInterior) {
                                    _randomAudiosource.Play();
                                }
                            }
                        }
                    }
                }
            }
        }
        
        // Decay runs only while a list has entries, so the 30-second timer is paused while the
        // list is empty.
        if (_recentlyVisitedBringTos.Count > 0) {
            _recentlyVisitedListDecayTimeBringToCurrent -= Time.fixedDeltaTime;
            if (_recentlyVisitedListDecayTimeBringToCurrent < 0) {
                _recentlyVisitedBringTos.RemoveAt(0);
                _recentlyVisitedListDecayTimeBringToCurrent = _recentlyVisitedListDecayTime;
            }
        } 
        if (_recentlyVisitedBringFroms.Count > 0) {
            _recentlyVisitedListDecayTimeBringFromCurrent -= Time.fixedDeltaTime;
            if (_recentlyVisitedListDecayTimeBringFromCurrent < 0) {
                _recentlyVisitedBringFroms.RemoveAt(0);
                _recentlyVisitedListDecayTimeBringFromCurrent = _recentlyVisitedListDecayTime;
            }
        } 
        
        StuckCode();
        BoxDeletionBehavior();

        // Bobbing, spinning the rotation body and easing the box into place run only while the
        // visibility mesh is both enabled and seen by a camera.
        _visibleToPlayer = _testVisibilityMesh.isVisible && _testVisibilityMesh.enabled;
        if (_visibleToPlayer) {
            BobUpAndDown();
            _myRotationBody.transform.RotateAround(_myRotationBody.transform.position, Vector3.up, Time.fixedDeltaTime * 400f);
            MoveBoxToZeroVector(_visibleToPlayer);
        }
        MoveBoxForwardFromBackPosition();

        _myAgent.speed = _playerUpgrades._robotSpeedMult;
        _myAgent.angularSpeed = 120;

        RequestTargetRedo();
        MoveBoxToTruckPosition();
        BringArmsBack();
        
        // Pick-up sequence started by ArriveBringFromAction. If visible and the station still has
        // a box, the robot lowers to grab height at 32 times bob speed. It then waits to face its
        // travel direction, or for the turn timer to run out, plays the arms-forward clip, and
        // takes the box when the clip ends. When not visible, the box is taken at once with no
        // animation.
        if (_doingArriveBringFrom) {
            if (_bringFromTarget != null && _bringFromTarget.gameObject.activeSelf) {
                if (_visibleToPlayer && CanTakeFromLoadStation(_bringFromTarget)) {
                    _bobPaused = true;

                    if (_bobTransform.localPosition.y > _grabBoxHeight) {
                        BobDown((_grabBoxHeight - .01f), _minBobSpeed * 32, _bobAcceleration * 32, -1, _maxBobSpeed * 32);
                    } else if (Vector3.Angle(new Vector3(_achieveTurnVector.x, 0, _achieveTurnVector.z), new Vector3(_bobTransform.forward.x, 0, _bobTransform.forward.z)) < 3 || _currentTurnTimer < 0) {
                        _bobbingUp = true;
                        if (_animationStage == 0) {
                            _robotArmsAnim.clip = _robotArmsForward;
                            _robotArmsAnim.Play();
                            _animationStage++;
                        }
                        if (_animationStage == 1) {
                            if (!_robotArmsAnim.isPlaying) {
                                _bobPaused = false;
                                _countDownToBringArmsBackCurrent = _countDownToBringArmsBackTotal;
                                _doingArriveBringFrom = false;
                                ConveyorUnloadingStation loadStation = _bringFromTarget.GetComponent<ConveyorUnloadingStation>();

                                // PursueTargetRedo turned off updatePosition on arrival. Warping
                                // to the current transform first makes the agent resume from where
                                // the robot is, not from its old position.
                                _myAgent.Warp(transform.position);
                                _myAgent.updatePosition = true;
                                if (loadStation._myBox != null) {
                                    if (loadStation._myBox._itemType != string.Empty) {
                                        _myHeldBox = loadStation.RemoveBox();
                                        _myRenderers.Add(_myHeldBox._myRenderer);
                                        _myBoxItemType = _myHeldBox._itemType;
                                        _myHeldBox.transform.SetParent(_holdBoxTransform);
                                        _myHeldBox._completeRotate = false;
                                        _rotatingBoxes.Add(_myHeldBox);
                                        _bringFromTarget = null;
                                        _bringToTarget = null;
                                        loadStation._hasRobotInteracting = false;
                                        _bringFromTimeCurrent = 0;
                                        // Records the station as recently visited only while the
                                        // list has room. An entry already present is moved to the
                                        // end as the most recent. When the list is full it is left
                                        // unchanged.
                                        if (_recentlyVisitedBringFroms.Count < _maxRecentlyVisitedListSize) {
                                            bool recentlyVisitedContains = false;
                                            int i = 0;
                                            foreach (var recentlyVisitedBringFrom in _recentlyVisitedBringFroms) {
                                                if (recentlyVisitedBringFrom != null && recentlyVisitedBringFrom.transform.GetInstanceID() == loadStation.transform.GetInstanceID()) {
                                                    recentlyVisitedContains = true;
                                                    break;
                                                }
                                                i++;
                                            }
                                            if (!recentlyVisitedContains) {
                                                _recentlyVisitedBringFroms.Add(loadStation);
                                            } else {
                                                _recentlyVisitedBringFroms.RemoveAt(i);
                                                _recentlyVisitedBringFroms.Add(loadStation);
                                            }
                                        }
                                    } else {
                                        loadStation._hasRobotInteracting = false;
                                        _doingArriveBringFrom = false;
                                        _bringFromTarget = null;
                                        _bringToTarget = null;
                                    }
                                } else {
                                    loadStation._hasRobotInteracting = false;
                                    _doingArriveBringFrom = false;
                                    _bringFromTarget = null;
                                    _bringToTarget = null;
                                }
                            }
                        }
                    } else {
                        _currentTurnTimer -= Time.fixedDeltaTime;
                    }
                } else {
                    // Invisible, or the station has no usable box: skip the animation, restore
                    // bobbing and agent control, and try to take the box directly.
                    _bobPaused = false;
                    _bobbingUp = true;
                    _myAgent.Warp(transform.position);
                    _myAgent.updatePosition = true;
                    if (_animationStage != 0) {
                        _countDownToBringArmsBackCurrent = _countDownToBringArmsBackTotal;
                    }
                    _doingArriveBringFrom = false;
                    ConveyorUnloadingStation loadStation = _bringFromTarget.GetComponent<ConveyorUnloadingStation>();
                    if (loadStation._myBox != null) {
                        if (loadStation._myBox._itemType != string.Empty) {
                            _myHeldBox = loadStation.RemoveBox();
                            _myRenderers.Add(_myHeldBox._myRenderer);
                            _myBoxItemType = _myHeldBox._itemType;
                            _myHeldBox.transform.SetParent(_holdBoxTransform);
                            _myHeldBox._completeRotate = false;
                            _rotatingBoxes.Add(_myHeldBox);
                            _bringFromTarget = null;
                            _bringToTarget = null;
                            loadStation._hasRobotInteracting = false;
                            _bringFromTimeCurrent = 0;
                            if (_recentlyVisitedBringFroms.Count < _maxRecentlyVisitedListSize) {
                                bool recentlyVisitedContains = false;
                                int i = 0;
                                foreach (var recentlyVisitedBringFrom in _recentlyVisitedBringFroms) {
                                    if (recentlyVisitedBringFrom != null && recentlyVisitedBringFrom.transform.GetInstanceID() == loadStation.transform.GetInstanceID()) {
                                        recentlyVisitedContains = true;
                                        break;
                                    }
                                    i++;
                                }
                                if (!recentlyVisitedContains) {
                                    _recentlyVisitedBringFroms.Add(loadStation);
                                } else {
                                    _recentlyVisitedBringFroms.RemoveAt(i);
                                    _recentlyVisitedBringFroms.Add(loadStation);
                                }
                            }
                        } else {
                            loadStation._hasRobotInteracting = false;
                            _doingArriveBringFrom = false;
                            _bringFromTarget = null;
                            _bringToTarget = null;
                        }
                    } else {
                        loadStation._hasRobotInteracting = false;
                        _doingArriveBringFrom = false;
                        _bringFromTarget = null;
                        _bringToTarget = null;
                    }
                }
            } else {
                // The target vanished or was deactivated mid-sequence. Release the station claim
                // if the object still exists, and drop both targets so new work is requested.
                _myAgent.Warp(transform.position);
                _myAgent.updatePosition = true;
                if (_bringFromTarget != null) {
                    _bringFromTarget.GetComponent<ConveyorUnloadingStation>()._hasRobotInteracting = false;
                }
                _bobPaused = false;
                if (_animationStage != 0) {
                    _bobbingUp = true;
                    _countDownToBringArmsBackCurrent = _countDownToBringArmsBackTotal;
                }
                _doingArriveBringFrom = false;
                _bringFromTarget = null;
                _bringToTarget = null;
            }
        } else if (_doingArriveBringTo) {
            if (_bringToTarget != null && _bringToTarget.gameObject.activeSelf) {
                ConveyorUnloadingStation bringToStation = _bringToTarget.GetComponent<ConveyorUnloadingStation>();
                if (_visibleToPlayer && bringToStation._myBox == null)
                {
                    _bobbingUp = true;
                    _bobPaused = true;
                    _rotateHeldBox = true;
                    if (_bobTransform.localPosition.y > _putDownBoxHeight)
                    { 
                        BobDown((_putDownBoxHeight - .01f), _minBobSpeed * 32, _bobAcceleration * 32, -1, _maxBobSpeed * 32);
                    } else if (Vector3.Angle(new Vector3(_achieveTurnVector.x, 0, _achieveTurnVector.z), new Vector3(_bobTransform.forward.x, 0, _bobTransform.forward.z)) < 3 || _currentTurnTimer < 0) {
                        if (_animationStage == 0 && !_robotArmsAnim.isPlaying) {
                            _robotArmsAnim.clip = _robotArmsBackMax;
                            _robotArmsAnim.Play();
                            _animationStage = 5;
                            _myAgent.Warp(transform.position);
                            _myAgent.updatePosition = true;
                            _bobPaused = false;

                            _doingArriveBringTo = false;
                            // The delivered box stays in _rotatingBoxes so it keeps turning after
                            // it leaves the robot; it is removed from _myRenderers because it no
                            // longer belongs to the robot.
                            if (bringToStation.PlaceBoxOn(_myHeldBox)) {
                                _myBoxItemType = string.Empty;
                                int i = 0;
                                bool foundIndex = false;
                                foreach (var meshes in _myRenderers) {
                                    if (meshes != null && meshes.transform.GetInstanceID() == _myHeldBox._myRenderer.transform.GetInstanceID()) {
                                        foundIndex = true;
                                        break;
                                    }
                                    i++;
                                }
                                if (foundIndex) {
                                    _myRenderers.RemoveAt(i);
                                }
                                _myHeldBox._completeRotate = false;
                                _rotatingBoxes.Add(_myHeldBox);

                                _myHeldBox = null;
                                if (_recentlyVisitedBringTos.Count < _maxRecentlyVisitedListSize) {
                                    bool recentlyVisitedContains = false;
                                    int i2 = 0;
                                    foreach (var recentlyVisitedBringTo in _recentlyVisitedBringTos) {
                                        if (recentlyVisitedBringTo != null && recentlyVisitedBringTo.transform.GetInstanceID() == bringToStation.transform.GetInstanceID()) {
                                            recentlyVisitedContains = true;
                                            break;
                                        }
                                        i2++;
                                    }
                                    if (!recentlyVisitedContains) {
                                        _recentlyVisitedBringTos.Add(bringToStation);
                                    } else {
                                        _recentlyVisitedBringTos.RemoveAt(i2);
                                        _recentlyVisitedBringTos.Add(bringToStation);
                                    }
                                }
                            }
                            _bringToTarget = null;
                            bringToStation._hasRobotInteracting = false;
                            _bringToTimeCurrent = 0;
                            _doingArriveBringTo = false;
                        }
                    } else {
                        _currentTurnTimer -= Time.fixedDeltaTime;
                    }
                } else {
                    // Invisible, or the station already holds a box: placement is tried at once
                    // without animation, and PlaceBoxOn decides whether the box actually leaves.
                    _bobbingUp = true;
                    _myAgent.Warp(transform.position);
                    _myAgent.updatePosition = true;
                    _bobPaused = false;

                    _doingArriveBringTo = false;
                    if (bringToStation.PlaceBoxOn(_myHeldBox)) {
                        _myBoxItemType = string.Empty;
                        int i = 0;
                        bool foundIndex = false;
                        foreach (var meshes in _myRenderers) {
                            if (meshes != null && meshes.transform.GetInstanceID() == _myHeldBox._myRenderer.transform.GetInstanceID()) {
                                foundIndex = true;
                                break;
                            }
                            i++;
                        }
                        if (foundIndex) {
                            _myRenderers.RemoveAt(i);
                        }
                        _myHeldBox._completeRotate = false;
                        _rotatingBoxes.Add(_myHeldBox);

                        _myHeldBox = null;
                        if (_recentlyVisitedBringTos.Count < _maxRecentlyVisitedListSize) {
                            bool recentlyVisitedContains = false;
                            int i2 = 0;
                            foreach (var recentlyVisitedBringTo in _recentlyVisitedBringTos) {
                                if (recentlyVisitedBringTo != null && recentlyVisitedBringTo.transform.GetInstanceID() == bringToStation.transform.GetInstanceID()) {
                                    recentlyVisitedContains = true;
                                    break;
                                }
                                i2++;
                            }
                            if (!recentlyVisitedContains) {
                                _recentlyVisitedBringTos.Add(bringToStation);
                            } else {
                                _recentlyVisitedBringTos.RemoveAt(i2);
                                _recentlyVisitedBringTos.Add(bringToStation);
                            }
                        }
                    }
                    _bringToTarget = null;
                    bringToStation._hasRobotInteracting = false;
                    _bringToTimeCurrent = 0;
                    _doingArriveBringTo = false;
                }
            } else {
                // Bring-to target lost during the sequence. The held box is kept, and only the
                // target is cleared.
                _myAgent.Warp(transform.position);
                _myAgent.updatePosition = true;
                _bobPaused = false;
                _bringToTarget = null;
                _doingArriveBringTo = false;
            }
        } else {
            // Normal travel. Gives position control back to the agent if an earlier arrival took
            // it away, then checks distances.
            if (!_myAgent.updatePosition) {
                _myAgent.Warp(transform.position);
                _myAgent.updatePosition = true;
            }
            _bobPaused = false;
            PursueTargetRedo();
        }
    }

    /// <summary>
    /// Claims the station only when no other robot is interacting and its claw is not paused. A
    /// busy station leaves everything unchanged, so the call is retried on later steps. A station
    /// with no box drops the target.
    /// </summary>
    public virtual void ArriveBringFromAction() {
        if (_bringFromTarget != null) {
            if (_myAgent.obstacleAvoidanceType != ObstacleAvoidanceType.LowQualityObstacleAvoidance) {
                _myAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
            }
            _cannotReachTargetTimer = _cannotReachTargetTimerSetValue;
            _animationStage = 0;
            ConveyorUnloadingStation clawPoint = _bringFromTarget.transform.GetComponent<ConveyorUnloadingStation>();
            if (!clawPoint._hasRobotInteracting && !clawPoint._clawPaused) {
                if (clawPoint._myBox == null) {
                    _bringFromTarget = null;
                } else {
                    clawPoint._hasRobotInteracting = true;

                    _doingArriveBringFrom = true;

                    _bringFromTimeCurrent = 0;
                    _shouldSetSpeedZero = true;
                    _currentTurnTimer = _turnTimerSetValue;
                }
            }
        }
    }

    /// <summary>
    /// Claims the bring-to station only if the robot holds a box, the station is active, and it
    /// accepts the box's type or lists no types at all. Otherwise the target is dropped. A busy or
    /// paused station leaves the target for a later retry.
    /// </summary>
    public virtual void ArriveBringToAction() {
        if (_bringToTarget != null) {
            if (_myAgent.obstacleAvoidanceType != ObstacleAvoidanceType.LowQualityObstacleAvoidance) {
                _myAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
            }
            _cannotReachTargetTimer = _cannotReachTargetTimerSetValue;
            _animationStage = 0;
            ConveyorUnloadingStation clawPoint = _bringToTarget.transform.GetComponent<ConveyorUnloadingStation>();
            if (!clawPoint._hasRobotInteracting && !clawPoint._clawPaused && _myHeldBox != null) {
                if (clawPoint.gameObject.activeSelf 
                    && (clawPoint._allPossibleItemTypes.Contains(_myHeldBox._itemType) || clawPoint._allPossibleItemTypes.Count == 0)) {
                    clawPoint._hasRobotInteracting = true;

                    _doingArriveBringTo = true;

                    _bringToTimeCurrent = 0;
                    _shouldSetSpeedZero = true;

                    _currentTurnTimer = _turnTimerSetValue;
                } else
                    _bringToTarget = null;
            }
        }
    }

    
    /// <summary>
    /// Expects _bringFromTarget to hold a ChargingHouse. Marks it occupied and lowers its cap, and
    /// remembers it so PursueTarget can free it once charged.
    /// </summary>
    public virtual void ArriveHouse() {
        _bringFromTarget.GetComponent<ChargingHouse>()._occupied = true;
        _bringFromTarget.GetComponent<ChargingHouse>().LowerCap();
        _goingToHouse = false;
        _insideHouse = true;
        _myHouse = _bringFromTarget.GetComponent<ChargingHouse>();
        
    }

    /// <summary>
    /// Removes only the manager dictionary entry. Camera.main can be null during scene teardown,
    /// hence the check.
    /// </summary>
    private void OnDisable() {
        if (Camera.main != null)
        {
            Camera.main.transform.GetComponent<RobotManager>()._robotDict.Remove(transform.GetInstanceID());
        }
    }

    /// <summary>
    /// Hands _storedPath to the agent once per raised _requiresNewPathSet, and only when that path
    /// has corners.
    /// </summary>
    private void SetNewPath() {
        if (_storedPath != null) {
            if (_storedPath.corners.Length > 0) {
                if (_requiresNewPathSet) {
                    _requiresNewPathSet = false;
                    _myAgent.SetPath(_storedPath);
                }
            }
        }
    }

    /// <summary>
    /// Assigning a bring-from clears the bring-to and all waiting flags, and empties the cached
    /// path so AIManualMovement waits for a fresh CanGoPosition result.
    /// </summary>
    public virtual void SetBringFrom(GameObject bringFrom) {
        if (_myAgent.obstacleAvoidanceType != ObstacleAvoidanceType.LowQualityObstacleAvoidance) {
            _myAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
        }
        _goingToRandomPosition = false;
        _bringFromTarget = bringFrom;
        _inBringFromWaitingList = false;
        _inBringToWaitingList = false;
        _inHouseWaitingList = false;
        _bringToTarget = null;
        _requestedNewNavMeshPath = true;
        _cachedNavMeshPath.Clear();
        _calculatingEmergencyPath = false;
        _requiresNewPathSet = true;
    }

    /// <summary>
    /// Mirror of SetBringFrom for delivery targets.
    /// </summary>
    public virtual void SetBringTo(GameObject bringTo) {
        if (_myAgent.obstacleAvoidanceType != ObstacleAvoidanceType.LowQualityObstacleAvoidance) {
            _myAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
        }
        _goingToRandomPosition = false;
        _bringToTarget = bringTo;
        _inBringFromWaitingList = false;
        _inBringToWaitingList = false;
        _inHouseWaitingList = false;
        _bringFromTarget = null;
        _requestedNewNavMeshPath = true;
        _cachedNavMeshPath.Clear();
        _calculatingEmergencyPath = false;
        _requiresNewPathSet = true;
    }
    /// <summary>
    /// On the first idle step after work it turns off avoidance and picks a pace point within 4
    /// units on x and z. It then walks toward that point at one unit per second on the y 0.5833
    /// plane, and picks a new point every _paceTime seconds. The y of the pace point is ignored,
    /// because the target is flattened.
    /// </summary>
    public virtual void IdleBehavior() {
        if (_requiresObstacleAvoidReset) {
            _requiresObstacleAvoidReset = false;
            _myAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
            _paceTimeCurrent = _paceTime;
            _pacePosition = transform.position + new Vector3(Random.Range(-4.0f, 4.0f), 0.5833f, Random.Range(-4.0f, 4.0f));
        }

        _paceTimeCurrent -= Time.fixedDeltaTime;
        Vector3 finalVector = new Vector3(_pacePosition.x, 0.5833f, _pacePosition.z);
        Vector3 currentVector = new Vector3(transform.position.x, 0.5833f, transform.position.z);
        Vector3 directionVector = (finalVector - currentVector).normalized;
        Vector3 rotateTowardsVector = Vector3.RotateTowards(_bobTransform.forward, directionVector,
            Time.deltaTime * 2f, 0);
        _bobTransform.rotation = Quaternion.LookRotation(rotateTowardsVector);
        Vector3 newPosition = Vector3.MoveTowards(currentVector, finalVector, Time.deltaTime);
        transform.position = newPosition;
        if (_paceTimeCurrent < 0) {
            _paceTimeCurrent = _paceTime;
            _pacePosition = transform.position + new Vector3(Random.Range(-4.0f, 4.0f), 0.0f, Random.Range(-4.0f, 4.0f));
        }
    }

    /// <summary>
    /// Drops any target that has no complete path. Each successful check also refreshes
    /// _cachedNavMeshPath.
    /// </summary>
    public void CheckCanGoDestination() {
        if (!_goingToRandomPosition) {
            if (_bringFromTarget != null) {
                if (!CanGoPosition(_bringFromTarget.transform.position)) {
                    _bringFromTarget = null;
                }
            }
            if (_bringToTarget != null) {
                if (!CanGoPosition(_bringToTarget.transform.position)) {
                    _bringToTarget = null;
                }
            }
        }
    }

    /// <summary>
    /// Queues requests on the goal manager only when the robot has no targets and is not charging.
    /// With an empty battery it only marks itself as going to a house.
    /// </summary>
    public virtual void RequestTarget() {
        if (_bringFromTarget == null && _bringToTarget == null && !_insideHouse) {
            if (_currentBatteryAmount > 0) {
                _goingToHouse = false;
                if (_currentCollectionCount >= _maxBringFromCollectionCount) {
                    if (!_inBringToWaitingList) {
                        if (_requestBringToType != string.Empty) {
                            _goalManager.RequestBringToCoTypePriorityStart(transform.gameObject, _requestBringToType);
                        } else {
                            _goalManager.RequestBringToCoPriorityStart(transform.gameObject);
                        }
                        _inBringToWaitingList = true;
                    }
                } else {
                    if (!_inBringFromWaitingList) {
                        if (_requestBringFromType != string.Empty) {
                            _goalManager.RequestBringFromCoTypePriorityStart(transform.gameObject, _requestBringFromType);
                        } else {
                            _goalManager.RequestBringFromCoPriorityStart(transform.gameObject);
                        }
                        _inBringFromWaitingList = true;
                    }
                    // Under the collection limit, a robot that has already collected something
                    // also asks for a bring-to, so either kind of job can arrive.
                    if (!_inBringToWaitingList && _bringFromTarget == null && _currentCollectionCount > 0) {
                        if (_requestBringToType != string.Empty) {
                            _goalManager.RequestBringToCoTypePriorityStart(transform.gameObject, _requestBringToType);
                        } else {
                            _goalManager.RequestBringToCoPriorityStart(transform.gameObject);
                        }
                        _inBringToWaitingList = true;
                    }
                }
            } else {
                _goingToHouse = true;
                if (!_inHouseWaitingList) {
                    _inHouseWaitingList = true;
                }
            }
        }
    }

    /// <summary>
    /// For an idle robot, joins the bring-from or bring-to waiting list depending on whether a box
    /// is held, once per flag. It slows the agent to a third of the speed multiplier with 40
    /// degrees per second turning, and every 5 seconds rolls an idle destination within 5 units.
    /// </summary>
    public virtual void RequestTargetRedo() {
        if (_bringFromTarget == null && _bringToTarget == null) {
            if (_myHeldBox == null) {
                if (!_inBringFromWaitingList) {
                    _goalManager._waitingRequestBringFromsList.Add(this);
                    _inBringFromWaitingList = true;
                }
            } else {
                if (!_inBringToWaitingList) {
                    _goalManager._waitingRequestBringTosList.Add(this);
                    _inBringToWaitingList = true;
                }
            }
            _myAgent.speed = _playerUpgrades._robotSpeedMult / 3;
            _myAgent.angularSpeed = 40;
            _idleDestinationPursuitTime += Time.fixedDeltaTime;
            if (_idleDestinationPursuitTime > 5f) {
                _idleDestinationPursuitTime = 0;
                _idleDestination = transform.position + Vector3.forward * Random.Range(-5f, 5f) + Vector3.right * Random.Range(-5f, 5f);
            }
        }
    }

    /// <summary>
    /// Works on squared distances. Inside the action distance it takes position control from the
    /// agent and starts the arrival. Within the lower distance it pauses bobbing and starts
    /// lowering. A station whose _on is false is dropped unless an arrival is already running on
    /// it.
    /// </summary>
    public virtual void PursueTargetRedo() {
        if (_bringFromTarget != null) {
            float distance = (transform.position - _bringFromTarget.transform.position).sqrMagnitude;
            
            if (_bringFromTarget != null) {
                if (distance < _startBringFromActionDistance) {
                    _myAgent.updatePosition = false;
                    ArriveBringFromAction();
                } else if (distance < _startBringFromActionDistanceLower) {
                    _bobPaused = true;
                    BobDown((_grabBoxHeight - .01f), _minBobSpeed * 2, _bobAcceleration * 2, -1, _maxBobSpeed);
                }
                _distanceFromBringTo = 30;
                if (_bringFromTarget != null && !_bringFromTarget.transform.GetComponent<ConveyorUnloadingStation>()._on && !_doingArriveBringFrom) {
                    _bringFromTarget = null;
                }
            }
        } else if (_bringToTarget != null) {
            float distance = (transform.position - _bringToTarget.transform.position).sqrMagnitude;
            // Stored for RotateHeldBoxToMatchTransform, which turns the box once this drops under
            // 2.5.
            _distanceFromBringTo = distance;
            if (_bringToTarget != null) {
                if (distance < _startBringToActionDistance) {
                    _myAgent.updatePosition = false;
                    ArriveBringToAction();
                } else if (distance < _startBringToActionDistanceLower) {
                    if (_bringToTarget.transform.GetComponent<ConveyorUnloadingStation>()._isTruckLoadStation) {
                        if (distance < (_startBringToActionDistance / 2)) {
                            _bobPaused = true;
                            BobDown((_putDownBoxHeight - .01f), _minBobSpeed * 2, _bobAcceleration * 2, -1, _maxBobSpeed);
                        }
                    } else {
                        _bobPaused = true;
                        BobDown((_putDownBoxHeight - .01f), _minBobSpeed * 2, _bobAcceleration * 2, -1, _maxBobSpeed);
                    }
                }
                if (_bringToTarget != null && !_bringToTarget.transform.GetComponent<ConveyorUnloadingStation>()._on && !_doingArriveBringTo) {
                    _bringToTarget = null;
                }
            }
        }
    }

    /// <summary>
    /// Charging: adds five per second until the battery exceeds its maximum, then frees the house
    /// and raises its cap. Otherwise the battery drains one per second while not heading to a
    /// house. A house counts as reached within about 1.5 units (2.251 squared). An occupied house
    /// is approached until 23 squared units (1.15 times 20), and then the robot idles there.
    /// </summary>
    public virtual void PursueTarget() {
        if (_insideHouse) {
            _currentHouseTargetNotAvailable = false;
            _currentBatteryAmount += Time.fixedDeltaTime * 5;
            if (_currentBatteryAmount > _maxBatteryAmount) {
                _insideHouse = false;
                _goingToHouse = false;
                _inHouseWaitingList = false;
                _myHouse._occupied = false;
                _myHouse.RaiseCap();
                _bringFromTarget = null;
                _bringToTarget = null;
            }
        } else if (_bringFromTarget != null) {
            if (_currentBatteryAmount > 0 && _bringFromTarget.GetComponent<ChargingHouse>() == null) {
                _currentBatteryAmount -= Time.fixedDeltaTime;
            }
            if (_bringFromTarget.GetComponent<ChargingHouse>() == null) {
                _distanceCache = (transform.position - _bringFromTarget.transform.position).sqrMagnitude;

                if (_distanceCache < _cannotReachTargetTimerStartSqrDistance) {
                    _cannotReachTargetTimer -= Time.fixedDeltaTime;
                }
                if ((transform.position - _bringFromTarget.transform.position).sqrMagnitude < _startBringFromActionDistance) {
                    ArriveBringFromAction();
                } else {
                    _myAgent.SetDestination(_bringFromTarget.transform.position);
                }

            } else if (!_bringFromTarget.GetComponent<ChargingHouse>()._occupied) {
                _currentHouseTargetNotAvailable = false;
                if ((transform.position - _bringFromTarget.transform.position).sqrMagnitude < 2.251f) {
                    ArriveHouse();
                } else {
                    _myAgent.SetDestination(_bringFromTarget.transform.position);
                }
            } else {
                _currentHouseTargetNotAvailable = true;
                if ((transform.position - _bringFromTarget.transform.position).sqrMagnitude > _startBringFromActionDistance * 20) {
                    _myAgent.SetDestination(_bringFromTarget.transform.position);
                } else {
                    IdleBehavior();
                }
            }

        } else if (_bringToTarget != null) {
            if (_currentBatteryAmount > 0) {
                _currentBatteryAmount -= Time.fixedDeltaTime;
            }
            if ((transform.position - _bringToTarget.transform.position).sqrMagnitude < _startBringToActionDistance) {
                ArriveBringToAction();
            } else {
                _myAgent.SetDestination(_bringToTarget.transform.position);
            }
        } else {
            if (_currentBatteryAmount > 0) {
                _currentBatteryAmount -= Time.fixedDeltaTime;
            }
            IdleBehavior();
        }
    }

    /// <summary>
    /// Off-mesh links are traversed by hand. The robot is interpolated from its start point to the
    /// link end over one second, keeping its own height, then the link is completed.
    /// </summary>
    public virtual void MovementOfModel() {
        if (_myAgent.isOnOffMeshLink) {
            if (!_travellingOnOffMeshLink) {
                _offMeshLinkStartPosition = transform.position;
                _travellingOnOffMeshLink = true;
            }
            _onOffMeshLinkTime += Time.fixedDeltaTime;
            transform.position = Vector3.Lerp(_offMeshLinkStartPosition, new Vector3(_myAgent.currentOffMeshLinkData.endPos.x, transform.position.y, _myAgent.currentOffMeshLinkData.endPos.z), _onOffMeshLinkTime);
            if (_onOffMeshLinkTime >= 1) {
                _onOffMeshLinkTime = 0;
                _myAgent.CompleteOffMeshLink();
                _travellingOnOffMeshLink = false;
            }
        }
        
        // The first child smoothly follows a hover height. The target is the higher of the ground
        // below and the ground one unit ahead, plus the float level, so the robot climbs before
        // reaching a step. If a low overhead hit is found at either point, the target becomes the
        // floor below minus _duckDistance.
        float initalVerticalHeight = transform.GetChild(0).position.y;
        float groundHeight = 0;
        float raisedPosition = 0;
        float vertPosition;
        bool forceDuckBehavior = false;

        // Primary Floor Raycast
        RaycastHit hit;
        Ray ray = new Ray(transform.position + new Vector3(0, 20.0f, 0), -Vector3.up);
        if (Physics.Raycast(ray, out hit, 30.0f, _groundMask)) {
            groundHeight = hit.point.y + _floatLevel;
        }

        // Floor above Primary Floor Raycast
        ray = new Ray(hit.point, Vector3.up);
        float lastPrimeFloorValue = hit.point.y;
        if (Physics.Raycast(ray, out hit, 4.0f, _checkDuckMask)) {
            if (Mathf.Abs(lastPrimeFloorValue - hit.point.y) > _minDuckHeight) {
                forceDuckBehavior = true;
            }
        }

        // Forward Floor Raycast
        ray = new Ray(transform.position + transform.forward + new Vector3(0, 20.0f, 0), -Vector3.up);
        if (Physics.Raycast(ray, out hit, 30.0f, _groundMask)) {
            raisedPosition = hit.point.y + _floatLevel;
        }
        // Floor above Forward Floor Raycast; a low ceiling causes Duck Behavior
        if (!forceDuckBehavior) {
            lastPrimeFloorValue = hit.point.y;
            ray = new Ray(hit.point, Vector3.up);
            if (Physics.Raycast(ray, out hit, 4.0f, _checkDuckMask)) {
                if (Mathf.Abs(lastPrimeFloorValue - hit.point.y) > _minDuckHeight) {
                    forceDuckBehavior = true;
                }
            }
        }

        if (!forceDuckBehavior) {
            float finalHeightCheck = Mathf.Max(groundHeight, raisedPosition);
            // Moves a fraction fixedDeltaTime * _verticalHoverSpeed of the remaining gap, so the
            // approach slows as the gap closes instead of jumping.
            vertPosition = initalVerticalHeight + (finalHeightCheck - initalVerticalHeight) * Time.fixedDeltaTime * _verticalHoverSpeed;
            transform.GetChild(0).position = 
                new Vector3(transform.GetChild(0).position.x, vertPosition, transform.GetChild(0).position.z);
        } else {
            vertPosition = initalVerticalHeight + ((groundHeight - _duckDistance) - initalVerticalHeight) * Time.fixedDeltaTime * _verticalHoverSpeed;
            transform.GetChild(0).position = new Vector3(transform.GetChild(0).position.x, vertPosition, transform.GetChild(0).position.z);
        }
    }

    /// <summary>
    /// Alternates the sign of _bobHeight, picking a new random size between 0.01 and 0.5 each call.
    /// </summary>
    private void SetBobHeight() {
        if (_bobHeight < 0) {
            _bobHeight = Random.Range(.01f, .5f);
        } else {
            _bobHeight = Random.Range(-.01f, -.5f);
        }
    }

    /// <summary>
    /// Picks a point up to 100 units away on x and z and sets the slow speed. The flag also makes
    /// CheckCanGoDestination skip reachability checks.
    /// </summary>
    public void RandomPositionRoll() {
        _myAgent.speed = _slowSpeed;
        _randomPosition = transform.position + (10 * new Vector3(Random.Range(-10.0f, 10.0f), 0.0f, Random.Range(-10.0f, 10.0f)));
        _goingToRandomPosition = true;
    }

    /// <summary>
    /// Advances every rotating box each late update and removes boxes that finished turning or were
    /// destroyed. i is stepped back after each removal so no entry is skipped.
    /// </summary>
    private void RotateBoxes() {
        for (int i = 0; i < _rotatingBoxes.Count; i++) {
            if (_rotatingBoxes[i] != null) { 
                if (_rotatingBoxes[i]._completeRotate) {
                    _rotatingBoxes.RemoveAt(i);
                    i--;
                } else {
                    _rotatingBoxes[i].RotateBehavior(2, 120);
                }
            } else {
                _rotatingBoxes.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Turns the held box toward the bring-to target's orientation only on the final approach, when
    /// the stored squared distance is under 2.5.
    /// </summary>
    private void RotateHeldBoxToMatchTransform() {
        if (_bringToTarget != null && _myHeldBox != null) {
            if (_distanceFromBringTo < _startRotatingBoxBringTo) {
                _myHeldBox.RotateBehaviorTransform(1, 120, _bringToTarget.transform);
            }
        }
    }

    /// <summary>
    /// Used on destruction to finish turning any boxes still in the list, with larger rates than
    /// RotateBoxes.
    /// </summary>
    private void RotateBoxesCompletely() {
        for (int i = 0; i < _rotatingBoxes.Count; i++) {
            if (_rotatingBoxes[i] != null) {
                if (_rotatingBoxes[i]._completeRotate) {
                    _rotatingBoxes.RemoveAt(i);
                    i--;
                } else {
                    _rotatingBoxes[i].RotateBehavior(360, 250);
                }
            }
        }
    }

    /// <summary>
    /// Queues the robot for removal in the manager, unregisters it from the supply manager, and
    /// releases any station it was mid-interaction with so other robots can claim it. The explosion
    /// particle is registered with the camera's particle component, detached and activated, so it
    /// is not destroyed along with the robot.
    /// </summary>
    private void OnDestroy() {
        if (Camera.main != null) {
            if (Camera.main.transform.GetComponent<RobotManager>() != null) {
                Camera.main.transform.GetComponent<RobotManager>()._robotRemoveDict.Add(transform.GetInstanceID(), this);
            }
        }

        if (_supplyManager != null) {
            _supplyManager._robotDict.Remove(transform.GetInstanceID());
        }
        RotateBoxesCompletely();
        if (_doingArriveBringFrom && _bringFromTarget != null) {
            ConveyorUnloadingStation bringFromStation = _bringFromTarget.GetComponent<ConveyorUnloadingStation>();
            if (bringFromStation != null) {
                bringFromStation._hasRobotInteracting = false;
            }
        }
        if (_doingArriveBringTo && _bringToTarget != null) {
            ConveyorUnloadingStation bringFromStation = _bringToTarget.GetComponent<ConveyorUnloadingStation>();
            if (bringFromStation != null) {
                bringFromStation._hasRobotInteracting = false;
            }
        }
        if (Camera.main != null) {
            Camera.main.transform.GetComponent<BackupParticleLifeTimeComputer>()._boxParticleDict.Add(_explosionParticle.transform.GetInstanceID(), _explosionParticle);
        }
        _explosionParticle.transform.SetParent(null);
        _explosionParticle.gameObject.SetActive(true);

    }
}
