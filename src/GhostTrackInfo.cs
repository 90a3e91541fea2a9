/*
 * Holds a build ghost's per-piece settings as public fields and answers placement questions with
 * Unity physics queries (boxes, spheres, capsules and one raycast) centred on child check
 * transforms. Callers read a bool, plus an optional error message and priority, from the Test and
 * Valid methods. They ask TestFrontCollisionGetGO and TestBackCollisionGetGO which neighbour each
 * end joins, and use TurnColor, UpdateWireRenderers and the pipe-edge methods to update the
 * preview's look. Most checks keep no state and query the scene again on each call;
 * CheckInsideFactory also feeds the indoor rules of TestCollision and TestCollisionSingle. The
 * only shared state is the colour cached by TurnColor, which UpdateWireRenderers puts on ghost
 * nubs, and the wire pool, whose materials the next TurnColor call recolours, so calling TurnColor
 * before UpdateWireRenderers gives new nubs the current colour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GhostTrackInfo : MonoBehaviour
{
    public int _buildClipSoundSize;
    /// <summary>
    /// When true, the collision tests tolerate overlaps whose root carries a NonStaticTag.
    /// </summary>
    public bool _ignoresNonStaticObjects;
    public bool _pipeRequiresStrangeExchangeVector;
    public bool _isRocketGhost;
    public bool _isResearchDomeGhost;
    /// <summary>
    /// Renderers whose first material TurnColor swaps between _zoneBlueMaterial and
    /// _zoneRedMaterial.
    /// </summary>
    public List<Transform> _zoneMaterials;
    /// <summary>
    /// Must carry a BoxCollider; ZoneCheck uses its position, its rotation and the halved collider
    /// size.
    /// </summary>
    public Transform _zoneCheckTransform;
    public Material _zoneRedMaterial, _zoneBlueMaterial;
    public bool _usesSpecialZoneCheckMask;
    /// <summary>
    /// Layers queried by ZoneCheck when _usesSpecialZoneCheckMask is set; otherwise that check
    /// covers all layers.
    /// </summary>
    public LayerMask _specialZoneCheckMask;

    public bool _isClawBounceStation;
    public bool _isTinyMineTrackTurn;
    public bool _requiresGridAdjustment;
    public float _horizontalOffset;

    /// <summary>
    /// Layer filter for the claw-track and mine-track pre-checks in TestCollision,
    /// TestCollisionSingle and TestCollisionSingleWaterPipe.
    /// </summary>
    public LayerMask _specialCheckLayer;

    public bool _specialCheckForMineCart;
    /// <summary>
    /// When both flags are set, the claw-train check wins and the mine-cart checks are skipped.
    /// </summary>
    public bool _specialCheckForClawTrain;

    /// <summary>
    /// Optional; LoadStationCheckForTransferClaw returns false when it is unset.
    /// </summary>
    public Transform _loadStationCheckForTransferClawTransform;
    public bool _isPowerStationGhost;

    public GameObject _myPowerWireNub;
    public bool _isBoxMakerGhost;

    public bool _sTrackMineOrTrain;

    public bool _isExchangedGhost;
    /// <summary>
    /// Together with _isWaterReservoir, this selects capsule-based tests in CheckInsideFactory and
    /// TestCollisionSingle instead of box tests.
    /// </summary>
    public bool _isLargeContainer;
    public bool _isWaterReservoir;
    public bool _isTrainTunnelEntrance;
    public bool _isTrainTunnelExit;
    public bool _isTruckTunnelEntrance;
    public bool _isTruckTunnelExit;
    public bool _isMiningRigGhost;
    public bool _isOilRigGhost;

    public bool _createsXRoads;
    public float _requiresAdjustmentValue = 0.5f;

    public Transform _frontArrowStandin;
    public Transform _backArrowStandin;

    public MeshRenderer _myMesh;

    public int _price;

    public GameObject _crossedByTruckPrefabReference, _crossedByTrainPrefabReference;
    public bool _isTruckPitStop;

    public bool _isTruckCrossedByTrainGhost;
    public bool _isTruckCrossedByTruckGhost;
    public bool _isTrainCrossedByTruckGhost;
    public bool _isTrainCrossedByTrainGhost;
    public bool _straightGhost;
    public bool _isTruckTrackGhost;
    public bool _isTrainTrackGhost;

    public bool _defaultOrientationClawTruckPitStop = true;

    /// <summary>
    /// Side boxes, sized by local scale, read by SetWaterPipeEdgeBuilding.
    /// </summary>
    public Transform _leftCheckTransformPipeEdge, _rightCheckTransformPipeEdge, _frontCheckTransformPipeEdge, _backCheckTransformPipeEdge;

    /// <summary>
    /// Boxes sized by local scale for the claw-track, mine-track and factory-clearance pre-checks.
    /// </summary>
    public List<Transform> _checksForSpecialOtherTrackCollisionList = new List<Transform>();

    /// <summary>
    /// When false, UpdateWireRenderers hides every pooled wire and draws none.
    /// </summary>
    public bool _myPowerWiresActive = true;
    public bool _canTraverseRavine = true;
    public Vector3 _strangeExchangeVectorCachePos = default(Vector3);
    public float _exchangeGhostLeftRightMult = 0.5f;
    public float _exchangeGhostUpDownMult = 0.5f;
    public bool _allowsSetInactiveDragBehavior = true;

    public GameObject _prefabReference;
    public bool _isOnePiece;
    public bool _isTurn;
    public float _topOrRightSideHeightModifier, _topOrRightSideAdjustModifier, _bottomOrLeftSideHeightModifier, _bottomOrLeftSideAdjustModifier;

    public GameObject _exchangeGhost;
    public bool _isPipe;

    /// <summary>
    /// Layers treated as factory ceiling or interior by the ray and volume tests in
    /// CheckInsideFactory.
    /// </summary>
    public LayerMask _factoryCeilingMask;

    public List<int> _rotationValues = new List<int>();

    public bool _allowTurn = true;

    public float _lengthWiseHalfSize = 1.5f;

    /// <summary>
    /// Main collision volumes. Depending on the method, each needs a BoxCollider or a
    /// CapsuleCollider, or is sized by its local scale; the door methods also read the fixed
    /// entries 1 and 2.
    /// </summary>
    public List<Transform> _testCollisionTransform = new List<Transform>();
    /// <summary>
    /// End boxes for the front and back tests; the GetGO searches read a BoxCollider on them, while
    /// the other end tests use local scale.
    /// </summary>
    public Transform _frontCheckTransform, _backCheckTransform;

    public Dictionary<int, int> _exchangeKeys = new Dictionary<int, int>();
    /// <summary>
    /// Renderers tinted by TurnColor on material slot _materialIndex.
    /// </summary>
    public List<Transform> _materialList = new List<Transform>();
    /// <summary>
    /// Boxes in which a load station may only touch tracks already marked for replacement.
    /// </summary>
    public List<Transform> _truckLoadStationNoCollisionsAllowed = new List<Transform>();
    /// <summary>
    /// Boxes whose overlaps must all be replaceable straight truck tracks.
    /// </summary>
    public List<Transform> _truckLoadStationTrackCollisionsAllowed = new List<Transform>();
    public float _maxDragMagnitude = 30f;
    public List<Transform> _makeWallExceptionTransforms = new List<Transform>();

    public bool _requiresCollisionTest = true;

    /// <summary>
    /// When true, CheckInsideFactory first requires a ceiling hit above the pivot.
    /// </summary>
    public bool _requiresRaycastCheckInside;

    public float _gridSizeX = 1f, _gridSizeZ = 1f;

    /// <summary>
    /// Each point is the centre of the capsule searches in UpdateWireRenderers and
    /// GetPowerPoleNumber.
    /// </summary>
    public List<Transform> _powerPoleConnectionPoints = new List<Transform>();
    /// <summary>
    /// Pool of instantiated wire objects parented to this ghost; entries are only added, so it
    /// grows to the largest wire count seen.
    /// </summary>
    List<GameObject> _ghostWires = new List<GameObject>();
    float _belowCheckDistancePowerWire = 30;
    /// <summary>
    /// The wire search spans _belowCheckDistancePowerWire below and _aboveCheckDistancePowerWire
    /// above each point; power poles use _checkRadiusPowerWire, other ghosts _checkRadius.
    /// </summary>
    float _aboveCheckDistancePowerWire = 30, _checkRadiusPowerWire = 9, _checkRadius = 9;
    /// <summary>
    /// One material per pooled wire, recoloured by TurnColor.
    /// </summary>
    List<Material> _ghostWireMaterials = new List<Material>();

    /// <summary>
    /// Boxes that must each touch rock for a tunnel ghost to be valid.
    /// </summary>
    public List<Transform> _buildTunnelPositionTestTransforms = new List<Transform>();
    /// <summary>
    /// Boxes that must stay clear of everything except colliders on the Nothing layer.
    /// </summary>
    public List<Transform> _buildTunnelNoRockAllowedTestTransforms = new List<Transform>();

    public bool _clawTrainChangeLevelPiece;
    public int _materialIndex;

    public bool _isStraightTrackGhost = true;

    /// <summary>
    /// Last colour passed to TurnColor, used for ghost nubs in UpdateWireRenderers; it holds the
    /// default colour until TurnColor runs.
    /// </summary>
    Color _currentSetColor;

    public List<Transform> _findTransferTubeList = new List<Transform>();

    /// <summary>
    /// Switches TransferTubeOutputPortsValid from container rules to conveyor-or-mine-track rules.
    /// </summary>
    public bool _outputForConveyorOrMineTracks;

    /// <summary>
    /// Output port. The tube checks use a sphere one unit ahead of it with radius equal to its
    /// local x scale; the transfer-claw check uses its box instead.
    /// </summary>
    public Transform _outputPortCheck;

    public LayerMask _outputPortCheckLayerMask;

    /// <summary>
    /// Input-side counterpart of _outputForConveyorOrMineTracks.
    /// </summary>
    public bool _inputForConveyorOrMineTracks;

    public Transform _inputPortCheck;

    public LayerMask _inputPortCheckLayerMask;

    public LayerMask _transferClawCheckMask;

    /// <summary>
    /// Factory floors larger than 3.5 units in x or z skip TestCollisionSingle entirely.
    /// </summary>
    public bool _factoryFloor;
    /// <summary>
    /// When true, TestCollisionSingle tolerates overlaps with Farm roots.
    /// </summary>
    public bool _ignoresFarms;
    public Transform _conveyorTurnFrontOrientation, _conveyorTurnBackOrientation;

    /// <summary>
    /// Objects hidden by DisableMyDragGhosts and TurnDragGhostsColor.
    /// </summary>
    public List<GameObject> _myDisableDragGOs = new List<GameObject>();
    public Dictionary<int, GameObject> _myDisableDragDictionary = new Dictionary<int, GameObject>();

    /// <summary>
    /// Sphere centres for SpecialLoadUnloadCheckTransferTubes, each with a radius from its
    /// transform's local x scale.
    /// </summary>
    public List<Transform> _loadUnloadCheckTransferTubes = new List<Transform>();

    public bool _isConveyorGhost;

    public bool _isLoadGhost;

    public GameObject _conveyorTurnRightGhost;
    public bool _isConveyorTurnRightGhost;

    public GameObject _conveyorTurnLeftGhost;
    public bool _isConveyorTurnLeftGhost;

    public List<PlayerSelectionAndHover> _setPriceList = new List<PlayerSelectionAndHover>();

    public bool _caresAboutShouldRenderDragNonTurn = true;

    public LayerMask _myCollisionTestMaskGeneral;

    public bool _requiresInside, _requiresOutside;

    public bool _isTransferTube;

    public bool _isTransferClaw;

    public bool _isClawTrainPickupStation, _isClawTrainPutdownStation;

    public bool _isGreenHouse;

    public bool _isTruckTrackClaw;

    public List<Transform> _checkAboveForFactoryTransform = new List<Transform>();

    public bool _requiresTurnOnGo;

    public bool _hasPowerPole;

    /// <summary>
    /// Instantiated when the wire pool runs short; the prefab needs LineParabola and LineRenderer
    /// components.
    /// </summary>
    public GameObject _parabolaRendererPrefab;

    /// <summary>
    /// Selects the power-pole search radius in UpdateWireRenderers.
    /// </summary>
    public bool _isPowerPole;

    /// <summary>
    /// Switches TestCollisionSingle to tolerating only rocks, dropping its other exemptions.
    /// </summary>
    public bool _ignoresRockCollisions;
    public bool _isRobotGhost;
    public bool _isDoorGhost;
    public bool _chargesPlayerOnGhostCreation;
    public bool _isLoadStation;
    public bool _isTrainSilo;
    /// <summary>
    /// Sphere centre for VerifyBuildAreaOkayTrainSilo, with a radius from its local x scale.
    /// </summary>
    public Transform _collisionFindTrackTrainSilo;
    public GameObject _frontBuildingPipeEdgeGhost, _backBuildingPipeEdgeGhost, _leftBuildingPipeEdgeGhost, _rightBuildingPipeEdgeGhost;
    public bool _setWaterPipeEdgeForMe;
    /// <summary>
    /// Makes TestCollision refuse any overlap with a transfer tube before its other checks.
    /// </summary>
    public bool _specialLoadUnloadCheck;
    /// <summary>
    /// Clearance box for TestCollisionSingle, in which type-0 tracks and claw tracks are tolerated.
    /// </summary>
    public Transform _testCollisionIgnoreMineTrackClawTrack;
    public bool _forceTrueRedesignTurnShouldRender;
    /// <summary>
    /// Makes TestCollision refuse any BuildingMeshCombiner root inside the
    /// _checkAboveForFactoryTransform boxes.
    /// </summary>
    public bool _specialCheckForFactory;

    /// <summary>
    /// Returns true when no instance of the counted kind exists yet, or when the zone box overlaps
    /// a collider whose root carries a T; otherwise false. The layers tested depend on
    /// _usesSpecialZoneCheckMask.
    /// </summary>
    public bool ZoneCheck<T>(int currentlyExistingInScene) where T : Component
    {
        //don't show zone if none exist
        if (currentlyExistingInScene == 0)
            return true;

        //some factories extend a little past the ground plane, allow different layers to be tested for specifics
        if (_usesSpecialZoneCheckMask)
        {
            // Half-extents are the BoxCollider's local size halved, so a size of (10, 2, 10) gives
            // (5, 1, 5); the transform's scale is not applied to them. Only layers in
            // _specialZoneCheckMask are queried.
            foreach (Collider col in Physics.OverlapBox(_zoneCheckTransform.transform.position, _zoneCheckTransform.GetComponent<BoxCollider>().size / 2, _zoneCheckTransform.rotation, _specialZoneCheckMask))
            {
                //get the building component
                T rockComponent = col.transform.root.GetComponent<T>();
                // Because the T lookup goes through the collider's root, a hit on any child
                // collider of a matching object counts, and the first match ends the search.
                if (rockComponent != null)
                {
                    return true;
                }
            }
        }
        else
        {
            // With no mask, this query covers every layer.
            foreach (Collider col in Physics.OverlapBox(_zoneCheckTransform.transform.position, _zoneCheckTransform.GetComponent<BoxCollider>().size / 2, _zoneCheckTransform.rotation))
            {
                T rockComponent = col.transform.root.GetComponent<T>();
                if (rockComponent != null)
                {
                    Debug.LogError(col.transform.name);
                    return true;
                }
            }
        }

        // Reached only when the box found no root holding a T.
        return false;
    }

    /// <summary>
    /// Reports whether a collider whose root holds a RobotArm lies inside the check box. An unset
    /// check transform gives false rather than an error.
    /// </summary>
    public bool LoadStationCheckForTransferClaw()
    {
        if (_loadStationCheckForTransferClawTransform != null)
        {
            // Half-extents are the transform's local scale halved, so a scale of (2, 1, 4) gives
            // (1, 0.5, 2); every layer is queried.
            Collider[] collidersNearby = Physics.OverlapBox(_loadStationCheckForTransferClawTransform.position, _loadStationCheckForTransferClawTransform.localScale / 2, _loadStationCheckForTransferClawTransform.rotation);
            for (int i = 0; i < collidersNearby.Length; i++)
            {
                if (collidersNearby[i].transform.root.GetComponent<RobotArm>() != null)
                {
                    return true;
                }
            }
            return false;
        }
        return false;
    }

    public List<GameObject> HalfPipeCreationCollisions(LayerMask collisionMask)
    {
        List<GameObject> _pipesToDestroy = new List<GameObject>();
        
        return _pipesToDestroy;
    }

    /// <summary>
    /// Decides whether the ghost counts as inside a factory, testing against _factoryCeilingMask in
    /// three stages: an optional upward ray, a height cut-off, then per-test-transform volumes that
    /// reach up toward the ceiling. A single test transform touching the mask is enough, and an
    /// empty _testCollisionTransform list yields false.
    /// </summary>
    public bool CheckInsideFactory()
    {
        RaycastHit hit;
        if (_requiresRaycastCheckInside)
        {
            // The ray starts at the ghost's pivot and looks 60 units straight up. With no ceiling
            // hit in that range, the ghost is outside whatever the volume tests would find.
            if (!Physics.Raycast(transform.position, Vector3.up, out hit, 60, _factoryCeilingMask))
            {
                return false;
            }
        }

        // Any pivot height above 5 is treated as outside, even when a ceiling was found above.
        if (transform.position.y > 5)
        {
            return false;
        }

        // Reservoirs and large containers use upright capsules and need a CapsuleCollider on every
        // test transform; all other ghosts use boxes and need a BoxCollider on each.
        if(_isWaterReservoir || _isLargeContainer)
        {
            foreach (Transform sc in _testCollisionTransform)
            {
                // The capsule runs from the test point to 60 units above it with the collider's
                // radius, so only the footprint and the column above it matter.
                if (Physics.OverlapCapsule(sc.position, sc.position + new Vector3(0, 60, 0), sc.GetComponent<CapsuleCollider>().radius, _factoryCeilingMask).Length > 0)
                {
                    return true;
                }
            }
        }
        else
        {
            foreach (Transform sc in _testCollisionTransform)
            {
                // The box is lifted 40 units and stretched 30 units each way vertically. For a
                // BoxCollider of size (2, 2, 2) at y = 0, the half-extents become (1, 31, 1) and
                // the box spans y = 9 to y = 71, so it tests the space above the piece, not the
                // piece itself.
                if (Physics.OverlapBox(sc.position + new Vector3(0, 40, 0), sc.GetComponent<BoxCollider>().size / 2 + new Vector3(0, 30, 0), sc.rotation, _factoryCeilingMask).Length > 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true when the ghost is blocked. Optional pre-checks run first, and each can return
    /// true on its own. The main test then branches on createsXRoad: one branch rejects nearly any
    /// overlap, the other lets the piece cross straight tracks at an angle. em carries a message
    /// only for the transfer-tube and claw or mine track cases; other blocked results leave it
    /// empty, so em alone can't signal a block.
    /// </summary>
    public bool TestCollision(LayerMask collisionMask, bool createsXRoad, out string em)
    {
        // Cleared up front so every path hands back an empty message unless a case sets one.
        em = string.Empty;
        Collider[] _collisionArray = null;
        if (_specialLoadUnloadCheck)
        {
            foreach (Transform sc in _testCollisionTransform)
            {
                // Adding Vector3.up before halving grows the half-height by 0.5, so a size (2, 1,
                // 2) box is tested as (1, 1, 1). No mask is passed, so all layers count.
                _collisionArray = Physics.OverlapBox(sc.position, (sc.GetComponent<BoxCollider>().size + Vector3.up) / 2, sc.rotation);
                foreach (Collider col in _collisionArray)
                {
                    if (col.transform.root.GetComponent<PlayerSelectionAndHover>() != null)
                    {
                        // This is a substring match, so any object type containing that text is
                        // refused.
                        if (col.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectType.Contains("TransferTube"))
                        {
                            em = "Doesn't interact with Transfer Tubes";
                            return true;
                        }
                    }
                }
            }
        }

        // Any collider in the above-checks whose root has a BuildingMeshCombiner blocks the ghost,
        // with no message.
        if (_specialCheckForFactory)
        {
            foreach (Transform sc in _checkAboveForFactoryTransform)
            {
                // These boxes are sized by each transform's local scale, while the main test reads
                // the BoxCollider size.
                _collisionArray = Physics.OverlapBox(sc.position, (sc.transform.localScale) / 2, sc.rotation);
                foreach (Collider col in _collisionArray)
                {
                    if (col.transform.root.GetComponent<BuildingMeshCombiner>() != null)
                    {
                        return true;
                    }
                }
            }
        }


        // The claw-track check takes precedence: when it is set, the mine-cart checks below are
        // skipped entirely.
        if (_specialCheckForClawTrain)
        {
            foreach (Transform sc in _checksForSpecialOtherTrackCollisionList)
            {
                // Only layers in _specialCheckLayer are queried; a root holding either a ClawTrack
                // or a ClawTrackCollection blocks.
                _collisionArray = Physics.OverlapBox(sc.position, (sc.transform.localScale) / 2, sc.rotation, _specialCheckLayer);
                foreach (Collider col in _collisionArray)
                {
                    //means it was built adjacent to a claw track, find which one
                    if (col.transform.root.GetComponent<ClawTrack>() != null || col.transform.root.GetComponent<ClawTrackCollection>() != null)
                    {
                        em = "Can't build under claw track.";
                        return true;
                    }
                }
            }
        }
        else if (_specialCheckForMineCart)
        {
            // Runs only when the claw-train flag is off. A root holding a Track or a WaterPipe
            // inside any special box blocks the ghost.
            foreach (Transform sc in _checksForSpecialOtherTrackCollisionList)
            {
                _collisionArray = Physics.OverlapBox(sc.position, (sc.transform.localScale) / 2, sc.rotation, _specialCheckLayer);
                foreach (Collider col in _collisionArray)
                {
                    //means it was built adjacent to a mine track, find which one
                    if (col.transform.root.GetComponent<Track>() != null || col.transform.root.GetComponent<WaterPipe>() != null)
                    {
                        em = "Can't build over mine track.";
                        return true;
                    }
                }
            }
            // A level-change piece, or any piece whose pivot sits above y = -0.4, must also stay
            // clear of factory buildings. A pivot at y = 0 is tested; one at y = -1 is not, unless
            // it is a level-change piece.
            if (_clawTrainChangeLevelPiece || transform.position.y > -0.4f)
            {
                foreach (Transform sc in _checksForSpecialOtherTrackCollisionList)
                {
                    // Grown one unit vertically and unmasked, so any factory collider touching the
                    // grown box counts.
                    _collisionArray = Physics.OverlapBox(sc.position, (sc.transform.localScale + Vector3.up) / 2, sc.rotation);
                    foreach (Collider col in _collisionArray)
                    {
                        if (col.transform.root.GetComponent<BuildingMeshCombiner>() != null || col.transform.root.GetComponent<FactoryBuilding>() != null)
                        {
                            // Colliders that carry a RobotMeshRegisterTrigger on their own
                            // transform are skipped even when their root is a factory; all others
                            // return true with no message.
                            if (col.transform.GetComponent<RobotMeshRegisterTrigger>() == null)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }

        // Ordinary placement: inside the masked boxes, each overlap blocks unless one of the
        // exemptions below applies.
        if (!createsXRoad)
        {
            foreach (Transform sc in _testCollisionTransform)
            {
                // Each test transform needs a BoxCollider, whose local size halved gives the
                // half-extents.
                _collisionArray = Physics.OverlapBox(sc.position, sc.GetComponent<BoxCollider>().size / 2, sc.rotation, collisionMask);

                PlayerSelectionAndHover newSel = null;
                bool canInside = false;

                foreach (Collider col in _collisionArray)
                {
                    newSel = col.transform.root.GetComponent<PlayerSelectionAndHover>();
                    if (newSel != null)
                    {
                        // An overlap with a Factory is allowed only while CheckInsideFactory says
                        // the whole ghost is inside one; otherwise the factory blocks at once. The
                        // inside test runs again for each factory collider found.
                        if (newSel._myObjectType == "Factory")
                        {
                            if (CheckInsideFactory())
                            {
                                canInside = true;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // Other selectable objects block, unless this ghost ignores non-static
                            // objects and their root carries a NonStaticTag.
                            if (_ignoresNonStaticObjects)
                            {
                                if (col.transform.root.GetComponent<NonStaticTag>() == null)
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        // Colliders with no selection component on their root are exempt when
                        // their own name contains SubPowerConsumerFactory; the rest follow the
                        // same non-static rule as above.
                        if(!col.transform.name.Contains("SubPowerConsumerFactory"))
                        {
                            if (_ignoresNonStaticObjects)
                            {
                                if (col.transform.root.GetComponent<NonStaticTag>() == null)
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            // Reached only when every overlap in every test box was exempt, including the case of
            // no overlaps at all.
            return false;
        }
        else
        {
            // Crossing placement: the piece may overlap straight tracks of type 1 or 2 as long as
            // it crosses them, and nothing else.
            Track testTrack;
            foreach (Transform sc in _testCollisionTransform)
            {
                foreach (Collider col in Physics.OverlapBox(sc.position, sc.GetComponent<BoxCollider>().size / 2, sc.rotation, collisionMask))
                {
                    testTrack = col.transform.root.GetComponent<Track>();
                    // Pit-stop collections block before any track rule is considered.
                    if (col.transform.root.GetComponent<TruckPitStopTrackCollection>() != null)
                    {
                        return true;
                    }
                    else if (testTrack != null)
                    {
                        // A truck track that belongs to a load station can't be crossed.
                        if (testTrack.transform.GetComponent<TruckTrack>() != null && testTrack.transform.GetComponent<TruckTrack>()._myLoadStation != null)
                        {
                            return true;
                        }

                        // Turns, and straight tracks of any type other than 1 or 2, block.
                        if (testTrack._isStraight)
                        {
                            if (testTrack._trackTypeInt == 1 || testTrack._trackTypeInt == 2)
                            {
                                //make sure they aren't literally overlapping
                                float totalAngle2 = Vector3.Angle(this.transform.forward, testTrack.GetComponent<TrackForwardBackwardTransformHolder>()._forwardTransform.forward);
                                // Vector3.Angle returns 0 to 180 degrees, so this catches tracks
                                // running the same or the opposite way. At 3 or 178 degrees the
                                // piece would lie along the track and blocks; a 90-degree crossing
                                // passes, and the loop moves on.
                                if (totalAngle2 < 5 || (totalAngle2 > 175 && totalAngle2 < 185))
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                return true;
                            }

                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // Non-track overlaps follow the same non-static rule as the other branch.
                        if (_ignoresNonStaticObjects)
                        {
                            if (col.transform.root.GetComponent<NonStaticTag>() == null)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
    
    /// <summary>
    /// Applies the same crossing rules as the createsXRoad branch of TestCollision, without the
    /// pit-stop and load-station tests, and also reports the crossable track through touchedTrack.
    /// A false result with touchedTrack set means the ghost crosses that track cleanly. When
    /// several crossable tracks overlap, the last one met wins, because each overwrites the
    /// previous.
    /// </summary>
    public bool TestCollisionXRoadGetGo(LayerMask collisionMask, bool createsXRoad, out GameObject touchedTrack)
    {
        // Starts null so that a result with no crossable track reports none.
        touchedTrack = null;
        Track testTrack;
        foreach (Transform sc in _testCollisionTransform)
        {
            foreach (Collider col in Physics.OverlapBox(sc.position, sc.GetComponent<BoxCollider>().size / 2, sc.rotation, collisionMask))
            {
                testTrack = col.transform.root.GetComponent<Track>();
                if (testTrack != null)
                {
                    if (testTrack._isStraight)
                    {
                        if(testTrack._trackTypeInt == 1 || testTrack._trackTypeInt == 2)
                        {
                            //make sure they aren't literally overlapping
                            float totalAngle2 = Vector3.Angle(this.transform.forward, testTrack.GetComponent<TrackForwardBackwardTransformHolder>()._forwardTransform.forward);
                            // A near-parallel track counts as an overlap, and touchedTrack is
                            // cleared before the blocked result.
                            if (totalAngle2 < 5 || (totalAngle2 > 175 && totalAngle2 < 185))
                            {
                                touchedTrack = null;
                                return true;
                            }
                            // Remembered as a candidate crossing; scanning continues, so a later
                            // blocker can still fail the placement.
                            touchedTrack = testTrack.transform.gameObject;
                        }
                        else
                        {
                            // This and the other blocked returns below leave touchedTrack as it
                            // was, so it may still name an earlier crossable track; it is
                            // meaningful only when the method returns false.
                            return true;
                        }

                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    if (_ignoresNonStaticObjects)
                    {
                        if (col.transform.root.GetComponent<NonStaticTag>() == null)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Reports whether any collider in collisionMask overlaps the front check box, which is sized
    /// by the transform's local scale halved. Without a front check transform it returns false.
    /// </summary>
    public bool TestFrontCollision(LayerMask collisionMask, bool createsXRoad)
    {
        if(_frontCheckTransform == null)
        {
            return false;
        }
        // Returns on the first element, so this loop only asks whether the overlap array is
        // non-empty.
        foreach (Collider collider in Physics.OverlapBox(_frontCheckTransform.position, _frontCheckTransform.transform.localScale / 2, _frontCheckTransform.rotation, collisionMask))
        {
            //means it was built adjacent to another player building, find which one
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds what the front end should join and returns the first qualifying collider's object, or
    /// null. A Track or ClawTrack on the hit collider itself is returned when its ShouldConnect
    /// accepts the front check transform. Otherwise any collider not in excludeObjects is returned
    /// as a plain object, including tracks that declined to connect. With castTransform given, a
    /// small cube at that point is searched instead, but ShouldConnect still receives
    /// _frontCheckTransform.
    /// </summary>
    public GameObject TestFrontCollisionGetGO(LayerMask collisionMask, bool createsXRoad, Transform castTransform = null, List<GameObject> excludeObjects = null)
    {
        Track testTrack;
        bool goodToGo;
        if (castTransform == null)
        {
            // The box uses the BoxCollider's size, not local scale, so _frontCheckTransform needs
            // a BoxCollider here.
            foreach (Collider collider in Physics.OverlapBox(_frontCheckTransform.position, _frontCheckTransform.transform.GetComponent<BoxCollider>().size / 2, _frontCheckTransform.rotation, collisionMask))
            {
                // The Track is read from the collider's own transform, not its root, so a track
                // whose collider sits on a child object is not matched as a track.
                testTrack = collider.transform.GetComponent<Track>();
                if (testTrack != null)
                {
                    if (testTrack.ShouldConnect(testTrack, _frontCheckTransform))
                    {
                        goodToGo = true;
                        if (excludeObjects != null)
                        {
                            foreach (GameObject go in excludeObjects)
                            {
                                // Exclusion compares transform instance IDs against both the
                                // track's own transform and its root, so excluding a track's root
                                // object also excludes the track.
                                if (go.transform.GetInstanceID() == testTrack.transform.GetInstanceID() || go.transform.GetInstanceID() == testTrack.transform.root.GetInstanceID())
                                {
                                    goodToGo = false;
                                    break;
                                }
                            }
                        }
                        if (goodToGo)
                        {
                            return testTrack.transform.gameObject;
                        }
                    }
                }
                else
                {
                    // A ClawTrack on the collider is returned only when it accepts the connection;
                    // a refusing claw track falls through to the generic check below.
                    ClawTrack testClawTrack = collider.transform.GetComponent<ClawTrack>();
                    if (testClawTrack != null && testClawTrack.ShouldConnect(testClawTrack, _frontCheckTransform))
                    {
                        return testClawTrack.transform.gameObject;
                    }
                }
                // Generic fallback for the same collider. A connecting Track that was excluded
                // lands here too and is rejected again by the same ID test, so the loop moves on.
                goodToGo = true;
                if (excludeObjects != null)
                {
                    foreach (GameObject go in excludeObjects)
                    {
                        if (go.transform.GetInstanceID() == collider.transform.GetInstanceID() || go.transform.GetInstanceID() == collider.transform.root.GetInstanceID())
                        {
                            goodToGo = false;
                            break;
                        }
                    }
                }
                if (goodToGo)
                {
                    return collider.gameObject;
                }
            }
        }
        else
        {
            // Half-extents of 0.4 give a 0.8-unit cube at castTransform, rotated like the front
            // check transform; the rest of this branch repeats the rules above.
            foreach (Collider collider in Physics.OverlapBox(castTransform.position, new Vector3(.4f, .4f, .4f), _frontCheckTransform.rotation, collisionMask))
            {
                testTrack = collider.transform.GetComponent<Track>();
                if (testTrack != null)
                {
                    if (testTrack.ShouldConnect(testTrack, _frontCheckTransform))
                    {
                        goodToGo = true;
                        if (excludeObjects != null)
                        {
                            foreach (GameObject go in excludeObjects)
                            {
                                if (go.transform.GetInstanceID() == testTrack.transform.GetInstanceID() || go.transform.GetInstanceID() == testTrack.transform.root.GetInstanceID())
                                {
                                    goodToGo = false;
                                    break;
                                }
                            }
                        }
                        if (goodToGo)
                        {
                            return testTrack.transform.gameObject;
                        }
                    }
                }
                else
                {
                    ClawTrack testClawTrack = collider.transform.GetComponent<ClawTrack>();
                    if (testClawTrack != null && testClawTrack.ShouldConnect(testClawTrack, _frontCheckTransform))
                    {
                        return testClawTrack.transform.gameObject;
                    }
                }
                goodToGo = true;
                if (excludeObjects != null)
                {
                    foreach (GameObject go in excludeObjects)
                    {
                        if (go.transform.GetInstanceID() == collider.transform.GetInstanceID() || go.transform.GetInstanceID() == collider.transform.root.GetInstanceID())
                        {
                            goodToGo = false;
                            break;
                        }
                    }
                }
                if (goodToGo)
                {
                    return collider.gameObject;
                }
            }
        }
        

        // Null means nothing qualified: either there were no overlaps or every hit was excluded.
        return null;
    }

    /// <summary>
    /// Mirror of TestFrontCollisionGetGO for the back end, using _backCheckTransform. The one
    /// difference is that a connecting ClawTrack is reported by its root object, while plain Tracks
    /// and fallback colliders are still reported by their own objects.
    /// </summary>
    public GameObject TestBackCollisionGetGO(LayerMask collisionMask, bool createsXRoad, Transform castTransform = null, List<GameObject> excludeObjects = null)
    {
        Track testTrack;
        bool goodToGo;
        if (castTransform == null)
        {
            // Needs a BoxCollider on _backCheckTransform for its size.
            foreach (Collider collider in Physics.OverlapBox(_backCheckTransform.position, _backCheckTransform.transform.GetComponent<BoxCollider>().size / 2, _backCheckTransform.rotation, collisionMask))
            {
                testTrack = collider.transform.GetComponent<Track>();
                if (testTrack != null)
                {
                    if (testTrack.ShouldConnect(testTrack, _backCheckTransform))
                    {
                        goodToGo = true;
                        if (excludeObjects != null)
                        {
                            foreach (GameObject go in excludeObjects)
                            {
                                if (go.transform.GetInstanceID() == testTrack.transform.GetInstanceID() || go.transform.GetInstanceID() == testTrack.transform.root.GetInstanceID())
                                {
                                    goodToGo = false;
                                    break;
                                }
                            }
                        }
                        if (goodToGo)
                        {
                            return testTrack.transform.gameObject;
                        }
                    }
                }
                else
                {
                    ClawTrack testClawTrack = collider.transform.GetComponent<ClawTrack>();
                    if (testClawTrack != null && testClawTrack.ShouldConnect(testClawTrack, _backCheckTransform))
                    {
                        // Root object here, where the front search returns the claw track's own
                        // object.
                        return testClawTrack.transform.root.gameObject;
                    }
                }
                goodToGo = true;
                if (excludeObjects != null)
                {
                    foreach (GameObject go in excludeObjects)
                    {
                        if (go.transform.GetInstanceID() == collider.transform.GetInstanceID() || go.transform.GetInstanceID() == collider.transform.root.GetInstanceID())
                        {
                            goodToGo = false;
                            break;
                        }
                    }
                }
                if (goodToGo)
                {
                    return collider.gameObject;
                }
            }
        }
        else
        {
            // A 0.8-unit cube at castTransform with the back check transform's rotation.
            foreach (Collider collider in Physics.OverlapBox(castTransform.position, new Vector3(.4f, .4f, .4f), _backCheckTransform.rotation, collisionMask))
            {
                testTrack = collider.transform.GetComponent<Track>();
                if (testTrack != null)
                {
                    if (testTrack.ShouldConnect(testTrack, _backCheckTransform))
                    {
                        goodToGo = true;
                        if (excludeObjects != null)
                        {
                            foreach (GameObject go in excludeObjects)
                            {
                                if (go.transform.GetInstanceID() == testTrack.transform.GetInstanceID() || go.transform.GetInstanceID() == testTrack.transform.root.GetInstanceID())
                                {
                                    goodToGo = false;
                                    break;
                                }
                            }
                        }
                        if (goodToGo)
                        {
                            return testTrack.transform.gameObject;
                        }
                    }
                }
                else
                {
                    ClawTrack testClawTrack = collider.transform.GetComponent<ClawTrack>();
                    if (testClawTrack != null && testClawTrack.ShouldConnect(testClawTrack, _backCheckTransform))
                    {
                        // Root object again, matching the branch without a cast transform.
                        return testClawTrack.transform.root.gameObject;
                    }
                }
                goodToGo = true;
                if (excludeObjects != null)
                {
                    foreach (GameObject go in excludeObjects)
                    {
                        if (go.transform.GetInstanceID() == collider.transform.GetInstanceID() || go.transform.GetInstanceID() == collider.transform.root.GetInstanceID())
                        {
                            goodToGo = false;
                            break;
                        }
                    }
                }
                if (goodToGo)
                {
                    return collider.gameObject;
                }
            }
        }
        

        return null;
    }

    /// <summary>
    /// Returns true when either pipe end overlaps something that is not a water pipe, a ghost or
    /// one of the ignorable scene colliders. The front is tested first and a bad front returns at
    /// once; the back end is examined only when the front passes. Both boxes cover all layers and
    /// are sized by local scale.
    /// </summary>
    public bool PipeAttemptingToConnectToNonWaterPipe()
    {
        bool hitPipe = false, hitNonPipe = false;
        int numHits2 = 0;
        // _frontCheckTransform and _backCheckTransform must both be set here; neither is tested
        // for null.
        Collider[] collidersNearby = Physics.OverlapBox(_frontCheckTransform.position, _frontCheckTransform.transform.localScale / 2, _frontCheckTransform.rotation);
        foreach (Collider collider in collidersNearby)
        {
            // A ghost or water pipe makes hitNonPipe true, which suppresses the result for this
            // end only.
            if (collider.transform.root.GetComponent<GhostTrackInfo>() != null)
            {
                hitNonPipe = true;
                break;
            }
            else if (collider.transform.GetComponent<WaterPipe>() != null)
            {
                hitNonPipe = true;
                break;
            }
            else if (collider.transform.name == "Ground" || collider.transform.name == "PillarHitbox" ||
                collider.transform.name.Contains("RobotFactoryMeshCollider")
                || collider.transform.gameObject.layer == LayerMask.NameToLayer("Scaffolding") || 
                collider.transform.gameObject.layer == LayerMask.NameToLayer("Robot"))
            {
                // Ground, pillar hitboxes, robot factory mesh colliders and anything on the
                // Scaffolding or Robot layers are counted so they can be subtracted from the total
                // below.
                numHits2 += 1;
            }
        }
        // Worked case: the front box hits Ground and a conveyor, so a length of 2 minus 1 ignored
        // leaves 1 and the pipe is reported as touching a non-pipe. Ground alone leaves 0, and the
        // end passes.
        if (hitNonPipe == false && collidersNearby.Length - numHits2 > 0)
        {
            return true;
        }

        // Both the flag and the ignore count are reset for the back end.
        hitNonPipe = false;
        numHits2 = 0;
        
        collidersNearby = Physics.OverlapBox(_backCheckTransform.position, _backCheckTransform.transform.localScale / 2, _backCheckTransform.rotation);

        foreach (Collider collider in collidersNearby)
        {
            if (collider.transform.root.GetComponent<GhostTrackInfo>() != null)
            {
                hitNonPipe = true;
                break;
            }
            else if (collider.transform.GetComponent<WaterPipe>() != null)
            {
                hitNonPipe = true;
                break;
            }
            else if (collider.transform.name == "Ground" || collider.transform.name == "PillarHitbox" ||
                collider.transform.name.Contains("RobotFactoryMeshCollider")
                || collider.transform.gameObject.layer == LayerMask.NameToLayer("Scaffolding") ||
                collider.transform.gameObject.layer == LayerMask.NameToLayer("Robot"))
            {
                numHits2 += 1;
            }

        }

        // Same subtraction for the back end; false means both ends passed.
        if (hitNonPipe == false && collidersNearby.Length - numHits2 > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reports whether any masked collider in the front box is aligned with this ghost, meaning its
    /// forward lies within 10 degrees of this ghost's forward or of its reverse. Perpendicular
    /// neighbours, such as a pipe meeting at 90 degrees, are not counted.
    /// </summary>
    public bool TestFrontCollisionPipe(LayerMask collisionMask)
    {
        Collider[] collidersNearby = Physics.OverlapBox(_frontCheckTransform.position, _frontCheckTransform.transform.localScale / 2, _frontCheckTransform.rotation, collisionMask);

        foreach (Collider collider in collidersNearby)
        {
            float angle2 = Vector3.Angle(collider.transform.forward, this.transform.forward);
            // Vector3.Angle never exceeds 180, so the second test reduces to angles above 170. For
            // example, 5 and 175 degrees count, while 45 does not.
            if (angle2 < 10 || (angle2 > 170 && angle2 < 190))
            {
                //means it was built adjacent to another player building, find which one
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Any masked collider in the back box makes this true. Unlike TestFrontCollision, this reads
    /// _backCheckTransform without a null test, so it must be assigned.
    /// </summary>
    public bool TestBackCollision(LayerMask collisionMask, bool createsXRoad)
    {
        if (Physics.OverlapBox(_backCheckTransform.position, _backCheckTransform.transform.localScale / 2, _backCheckTransform.rotation, collisionMask).Length > 0)
        {
            //means it was built adjacent to another player building, find which one
            return true;
        }
        return false;
    }

    /// <summary>
    /// Back-end counterpart of TestFrontCollisionPipe, with the same 10-degree alignment rule.
    /// </summary>
    public bool TestBackCollisionPipe(LayerMask collisionMask)
    {
        Collider[] collidersNearby = Physics.OverlapBox(_backCheckTransform.position, _backCheckTransform.transform.localScale / 2, _backCheckTransform.rotation, collisionMask);

        foreach (Collider collider in collidersNearby)
        {
            float angle2 = Vector3.Angle(collider.transform.forward, this.transform.forward);
            if (angle2 < 10 || (angle2 > 170 && angle2 < 190))
            {
                //means it was built adjacent to another player building, find which one
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Tints the ghost in three steps: it sets emission on one material slot of each listed
    /// renderer, swaps the zone renderers to the blue or red material, and recolours every pooled
    /// wire material. The branch depends only on the red channel, so the wire tint is one of two
    /// fixed colours rather than setColor itself.
    /// </summary>
    public void TurnColor(Color setColor)
    {
        // Cached for UpdateWireRenderers, which applies it to the ghost nubs of the wires it sets
        // up.
        _currentSetColor = setColor;
        foreach (Transform tr in _materialList)
        {
            // Renderer.materials returns instantiated copies, so the change stays on this
            // renderer; _materialIndex must be a valid slot on every renderer in _materialList.
            tr.GetComponent<MeshRenderer>().materials[_materialIndex].EnableKeyword("_Emission");
            tr.GetComponent<MeshRenderer>().materials[_materialIndex].SetColor("_Emission", setColor);
        }
        Color wireColor = new Color();
        wireColor = setColor;
        // A red channel under 0.01 picks blue. Color.green or Color.cyan give the blue zone
        // material and a light translucent blue wire, while Color.red or Color.white give red.
        if (setColor.r < .01f)
        {
            wireColor = new Color(0.37f, 0.87f, 1f, .75f);
            foreach (Transform tr in _zoneMaterials)
            {
                // Assigning .material replaces the renderer's first material slot.
                tr.GetComponent<MeshRenderer>().material = _zoneBlueMaterial;
            }
        }
        else
        {
            wireColor = new Color(1f, .43f, .43f, .75f);
            foreach (Transform tr in _zoneMaterials)
            {
                tr.GetComponent<MeshRenderer>().material = _zoneRedMaterial;
            }
        }

        // Only materials of wires already pooled are recoloured; wires created later keep their
        // own colour until the next call.
        foreach(Material mt in _ghostWireMaterials)
        {
            mt.SetColor("_Color", wireColor);
        }
    }

    /// <summary>
    /// Decides whether a truck load station can be placed and collects, in tracksToDestroy, the
    /// straight single truck tracks it may replace. Every collider in the track-allowed boxes must
    /// be a replaceable track aligned with the station, and every collider in the no-collision
    /// boxes must belong to one of those collected tracks; any other hit returns false.
    /// tracksToDestroy can hold partial results when false is returned.
    /// </summary>
    public bool CanTruckLoadStationRenderHere(out List<GameObject> tracksToDestroy, LayerMask noCollisionAllowedMask, LayerMask trackCollisionAllowedMask)
    {
        tracksToDestroy = new List<GameObject>();

        // Keyed by the track root's instance ID, so a track hit by several colliders or boxes is
        // listed once and the second pass can match hits by root ID.
        Dictionary<int, GameObject> _myTracksToDestroyDictionary = new Dictionary<int, GameObject>();
        foreach (Transform tr in _truckLoadStationTrackCollisionsAllowed)
        {
            foreach (Collider col in Physics.OverlapBox(tr.position, tr.transform.localScale / 2, tr.rotation, trackCollisionAllowedMask))
            {
                // The component comes from the collider's root, so the recorded ID is the root's
                // and matches the root IDs tested in the second pass.
                TruckTrack myTrack = col.transform.root.GetComponent<TruckTrack>();
                if (myTrack != null)
                {
                    if (myTrack._trackTypeInt == 1)
                    {
                        if (myTrack.transform.root.GetComponent<PlayerSelectionAndHover>() != null)
                        {
                            // Only single tracks on a selectable root whose object type isn't
                            // PitStop can be replaced; anything else here fails the placement.
                            if (myTrack._isSingleTrack && myTrack.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectType != "PitStop")
                            {
                                // The angle uses the hit collider's forward, not the track root's.
                                // A track at 0 or 180 degrees is accepted; one at 90 degrees
                                // crosses the station and is rejected.
                                float totalAngle = Vector3.Angle(col.transform.forward, this.transform.forward);
                                if (totalAngle < 5 || (totalAngle > 175 && totalAngle < 185))
                                {
                                    if (!_myTracksToDestroyDictionary.ContainsKey(myTrack.transform.GetInstanceID()))
                                    {
                                        _myTracksToDestroyDictionary.Add(myTrack.transform.GetInstanceID(), myTrack.gameObject);
                                        tracksToDestroy.Add(myTrack.transform.gameObject);
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        //we don't want to delete pit stops or trucktracks without load stations
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        // Second pass: these boxes may only touch tracks already marked for replacement, and an
        // empty overlap passes.
        foreach (Transform tr in _truckLoadStationNoCollisionsAllowed)
        {
            foreach (Collider col in Physics.OverlapBox(tr.position, tr.transform.localScale / 2, tr.rotation, noCollisionAllowedMask))
            {
                if (!_myTracksToDestroyDictionary.ContainsKey(col.transform.root.GetInstanceID()))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Returns true, with a priority-1 message, when either port would touch another transfer tube.
    /// The output port is checked first, and both spheres sit one unit ahead of their port.
    /// </summary>
    public bool TransferTubeAttemptingConnectionTransferTube(LayerMask layerMask, out string errorMessage, out int messagePriority)
    {
        errorMessage = string.Empty;
        messagePriority = 0;

        // The centre is the port position plus its unit-length forward, and the radius is the
        // port's local x scale. A port at the origin facing +z with an x scale of 1 tests a
        // radius-1 sphere centred at (0, 0, 1).
        Collider[] collidersNearby = Physics.OverlapSphere(_outputPortCheck.position + _outputPortCheck.forward, _outputPortCheck.transform.localScale.x, layerMask);
        foreach (Collider collider in collidersNearby)
        {
            if (collider.transform.root.GetComponent<TransferTubeSimple>() != null)
            {
                errorMessage = "Transfer tubes don't connect to transfer tubes.";
                messagePriority = 1;
                return true;
            }
        }

        collidersNearby = Physics.OverlapSphere(_inputPortCheck.position + _inputPortCheck.forward, _inputPortCheck.transform.localScale.x, layerMask);
        foreach (Collider collider in collidersNearby)
        {
            if (collider.transform.root.GetComponent<TransferTubeSimple>() != null)
            {
                errorMessage = "Transfer tubes don't connect to transfer tubes.";
                messagePriority = 1;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true when the output port's surroundings are acceptable, otherwise false with a
    /// priority-1 message. In conveyor-or-mine-track mode, the first conveyor or straight type-0
    /// track found makes the port valid at once, and any other collider that is not ignored makes
    /// it invalid at the end. In container mode, containers that force items onward, transfer
    /// tubes, and water pipes with no container beside them are refused. An empty overlap is valid
    /// in both modes.
    /// </summary>
    public bool TransferTubeOutputPortsValid(out string errorMessage, out int messagePriority)
    {
        errorMessage = string.Empty;
        messagePriority = 0;
        // Same sphere placement as TransferTubeAttemptingConnectionTransferTube, but filtered by
        // the output port mask.
        Collider[] collidersNearby = Physics.OverlapSphere(_outputPortCheck.position + _outputPortCheck.forward, _outputPortCheck.transform.localScale.x, _outputPortCheckLayerMask);

        bool waterPipe = false;
        bool container = false;
        int wireNum2 = 0;
        
        foreach (Collider collider in collidersNearby)
        {
            // Colliders with these exact names are counted as ignorable and skip every other test.
            if(collider.transform.name == "FactoryWaterPipe" || collider.transform.name == "FactorySelectCollider(Clone)")
            {
                wireNum2 += 1;
            }
            else
            {
                if (_outputForConveyorOrMineTracks)
                {
                    // Because this returns on the first match, a conveyor listed before any
                    // refused collider makes the port valid.
                    if (collider.transform.root.GetComponent<ConveyorTrigger>() != null)
                    {
                        //it's a valid conveyor position!
                        return true;
                    }
                    else if (collider.transform.root.GetComponent<Track>() != null)
                    {
                        // Only type-0 tracks qualify, and among those only straight ones.
                        if (collider.transform.root.GetComponent<Track>()._trackTypeInt == 0)
                        {
                            if (collider.transform.root.GetComponent<Track>()._isStraight)
                            {
                                return true;
                            }
                            else
                            {
                                errorMessage = "Only connects to straight tracks.";
                                messagePriority = 1;
                                return false;
                            }
                        }
                        else
                        {
                            errorMessage = "Output only connects to conveyors or mine tracks.";
                            messagePriority = 1;
                            return false;
                        }
                    }
                }
                else
                {
                    // The container is looked up on the hit collider itself, not on its root.
                    BasicContainerStandalone bcs = collider.transform.GetComponent<BasicContainerStandalone>();
                    if (bcs != null)
                    {
                        container = true;
                        if (bcs._forcesItemsToOtherContainers)
                        {
                            errorMessage = "Port doesn't accept input.";
                            messagePriority = 1;
                            return false;
                        }
                    }
                }
                
                // Reached in both modes for colliders not decided above; a water-pipe root only
                // sets a flag, which is judged after the loop.
                if (collider.transform.root.GetComponent<WaterPipe>() != null)
                {
                    waterPipe = true;
                }
                if (collider.transform.root.GetComponent<TransferTubeSimple>() != null)
                {
                    errorMessage = "Transfer tubes don't connect to transfer tubes.";
                    messagePriority = 1;
                    return false;
                }
            }
            
        }

        // A water pipe is refused only when no container shared the sphere, so a container with a
        // pipe beside it passes.
        if (!container && waterPipe && !_outputForConveyorOrMineTracks)
        {
            errorMessage = "Port only for water pipes.";
            messagePriority = 1;
            return false;
        }

        if (_outputForConveyorOrMineTracks)
        {
            // Every valid case returned early, so any collider left that is not ignored is
            // refused. A FactorySelectCollider(Clone) plus a rock gives 2 minus 1 = 1, which
            // fails.
            if (collidersNearby.Length - wireNum2 > 0)
            {
                errorMessage = "Output only connects to conveyors or mine tracks.";
                messagePriority = 1;
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Input-port counterpart of TransferTubeOutputPortsValid, with the same sphere layout and
    /// ignored names. Containers are refused when they are item suckers rather than when they force
    /// items onward. Transfer tubes are refused inside each mode branch, so in conveyor mode a
    /// transfer tube gets its own message instead of the generic one.
    /// </summary>
    public bool TransferTubeInputPortsValid(out string errorMessage, out int messagePriority)
    {
        errorMessage = string.Empty;
        messagePriority = 0;
        Collider[] collidersNearby = Physics.OverlapSphere(_inputPortCheck.position + _inputPortCheck.forward, _inputPortCheck.transform.localScale.x, _inputPortCheckLayerMask);

        bool waterPipe = false;
        bool container = false;
        int wireNum = 0;

        foreach (Collider collider in collidersNearby)
        {
            if (collider.transform.name == "FactoryWaterPipe" || collider.transform.name == "FactorySelectCollider(Clone)")
            {
                wireNum += 1;
            }
            else
            {
                if (_inputForConveyorOrMineTracks)
                {
                    if (collider.transform.root.GetComponent<ConveyorTrigger>() != null)
                    {
                        //it's a valid conveyor position!
                        return true;
                    }
                    else if (collider.transform.root.GetComponent<Track>() != null)
                    {
                        if (collider.transform.root.GetComponent<Track>()._trackTypeInt == 0)
                        {
                            if (collider.transform.root.GetComponent<Track>()._isStraight)
                            {
                                return true;
                            }
                            else
                            {
                                errorMessage = "Only connects to straight tracks.";
                                messagePriority = 1;
                                return false;
                            }
                        }
                        else
                        {
                            errorMessage = "Input only connects to conveyors or mine tracks.";
                            messagePriority = 1;
                            return false;
                        }
                    }
                    else if (collider.transform.root.GetComponent<TransferTubeSimple>() != null)
                    {
                        errorMessage = "Transfer tubes don't connect to transfer tubes.";
                        messagePriority = 1;
                        return false;
                    }
                }
                else
                {

                    BasicContainerStandalone bcs = collider.transform.GetComponent<BasicContainerStandalone>();
                    if (bcs != null)
                    {
                        container = true;
                        // On the input side, a container marked _itemSucker is refused.
                        if (bcs._itemSucker)
                        {
                            errorMessage = "Port doesn't output.";
                            messagePriority = 1;
                            return false;
                        }
                    }

                    if (collider.transform.root.GetComponent<TransferTubeSimple>() != null)
                    {
                        errorMessage = "Transfer tubes don't connect to transfer tubes.";
                        messagePriority = 1;
                        return false;
                    }
                }
                
                // As on the output side, water-pipe roots are only flagged here and judged after
                // the loop.
                if (collider.transform.root.GetComponent<WaterPipe>() != null)
                {
                    waterPipe = true;
                }
            }
        }

        if (!container && waterPipe && !_inputForConveyorOrMineTracks)
        {
            errorMessage = "Port only for water pipes.";
            messagePriority = 1;
            return false;
        }

        if (_inputForConveyorOrMineTracks)
        {
            // Worked case: a FactoryWaterPipe alone gives 1 minus 1 = 0 and the input passes; one
            // more unmatched collider makes it fail.
            if (collidersNearby.Length - wireNum > 0)
            {
                errorMessage = "Input only connects to conveyors or mine tracks.";
                messagePriority = 1;
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Checks both transfer-claw port boxes, sized by local scale halved and filtered by
    /// _transferClawCheckMask. Each overlap must belong to a selectable root that is either a
    /// Factory, which is skipped, or carries a ConveyorTrigger; anything else fails with priority
    /// 2. Boxes with no overlaps pass, so a claw with nothing at either port is valid.
    /// </summary>
    public bool TestTransferClawConveyorAreasValid(out string errorMessage, out int messagePriority)
    {
        errorMessage = string.Empty;
        messagePriority = 0;
        // Unlike the tube port spheres, this box sits on the port itself with no forward offset.
        Collider[] collidersNearby = Physics.OverlapBox(_outputPortCheck.position, _outputPortCheck.transform.localScale / 2, _outputPortCheck.rotation, _transferClawCheckMask);

        foreach (Collider collider in collidersNearby)
        {
            if (collider.transform.root.GetComponent<PlayerSelectionAndHover>() == null)
            {
                errorMessage = "Only connects to conveyors.";
                messagePriority = 2;
                return false;
            }
            else
            {
                if (collider.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectType == "Factory")
                {
                    continue;
                }
                else
                {
                    //we're adjacent to something, test all adjacent colliders to find out if we're good
                    if (collider.transform.root.GetComponent<ConveyorTrigger>() == null)
                    {
                        errorMessage = "Only connects to conveyors.";
                        messagePriority = 2;
                        return false;
                    }
                }
            }
        }

        collidersNearby = Physics.OverlapBox(_inputPortCheck.position, _inputPortCheck.transform.localScale / 2, _inputPortCheck.rotation, _transferClawCheckMask);

        foreach (Collider collider in collidersNearby)
        {
            if(collider.transform.root.GetComponent<PlayerSelectionAndHover>() == null)
            {
                errorMessage = "Only connects to conveyors.";
                messagePriority = 2;
                return false;
            }
            else
            {
                if (collider.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectType == "Factory")
                {
                    continue;
                }
                else
                {
                    //we're adjacent to something, test all adjacent colliders to find out if we're good
                    if (collider.transform.root.GetComponent<ConveyorTrigger>() == null)
                    {
                        errorMessage = "Only connects to conveyors.";
                        messagePriority = 2;
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Returns true, with a generic priority-2 message, when a single water pipe ghost is blocked.
    /// After the optional claw or mine track checks, each test box counts its overlaps; existing
    /// water pipes not marked _buildingPipe are tolerated, as are non-static objects when this
    /// ghost ignores them.
    /// </summary>
    public bool TestCollisionSingleWaterPipe(LayerMask collisionMask, out string errorMessage, out int messagePriority)
    {
        errorMessage = string.Empty;
        messagePriority = 0;
        Collider[] nearbyColliders = null;
        if (_specialCheckForClawTrain)
        {
            foreach (Transform sc in _checksForSpecialOtherTrackCollisionList)
            {
                // The claw-train check here looks only for a ClawTrack, where TestCollision also
                // accepts a ClawTrackCollection.
                nearbyColliders = Physics.OverlapBox(sc.position, sc.transform.localScale / 2, sc.rotation, _specialCheckLayer);
                foreach (Collider col in nearbyColliders)
                {
                    //means it was built adjacent to a claw track, find which one
                    if (col.transform.root.GetComponent<ClawTrack>() != null)
                    {
                        errorMessage = "Can't build here.";
                        messagePriority = 2;
                        return true;
                    }
                }
            }
        }
        else if(_specialCheckForMineCart)
        {
            foreach (Transform sc in _checksForSpecialOtherTrackCollisionList)
            {
                nearbyColliders = Physics.OverlapBox(sc.position, sc.transform.localScale / 2, sc.rotation, _specialCheckLayer);
                foreach (Collider col in nearbyColliders)
                {
                    //means it was built adjacent to a mine track, find which one
                    if (col.transform.root.GetComponent<Track>() != null || col.transform.root.GetComponent<WaterPipe>() != null)
                    {
                        errorMessage = "Can't build here.";
                        messagePriority = 2;
                        return true;
                    }
                }
            }
        }
        foreach (Transform sc in _testCollisionTransform)
        {
            // Sized by local scale rather than by a BoxCollider size.
            nearbyColliders = Physics.OverlapBox(sc.position, sc.transform.localScale / 2, sc.rotation, collisionMask);
            int numGraceful = 0;
            foreach (Collider col in nearbyColliders)
            {
                // A water-pipe root marked _buildingPipe is not tolerated, and because of the
                // else-if it is not tested for NonStaticTag either.
                if (col.transform.root.GetComponent<WaterPipe>() != null)
                {
                    if (!col.transform.root.GetComponent<WaterPipe>()._buildingPipe)
                    {
                        numGraceful += 1;
                    }
                }
                else if (_ignoresNonStaticObjects)
                {
                    if(col.transform.root.GetComponent<NonStaticTag>() != null)
                    {
                        numGraceful += 1;
                    }
                }
            }
            // Worked case: three overlaps, one an ordinary water pipe and one non-static with the
            // flag set, give 3 minus 2 = 1, which blocks.
            if (nearbyColliders.Length - numGraceful > 0)
            {
                errorMessage = "Can't build here.";
                messagePriority = 2;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// General blocking test for single-piece ghosts, returning true with a generic priority-2
    /// message. After the early factory-floor exit and the claw or mine track checks, the main test
    /// depends on _ignoresRockCollisions. Without it, reservoirs use a capsule, while other pieces
    /// subtract tolerated overlaps per test transform and may add a vertical clearance box; with
    /// it, only rocks are tolerated.
    /// </summary>
    public bool TestCollisionSingle(LayerMask collisionMask, out string errorMessage, out int messagePriority)
    {
        errorMessage = string.Empty;
        messagePriority = 0;
        if (_factoryFloor)
        {
            // Factory floors wider than 3.5 in x or z skip every test and report no collision, so
            // a scale of (4, 1, 2) returns false here.
            if (transform.localScale.x > 3.5f || transform.localScale.z > 3.5f)
            {
                return false;
            }
        }

        Collider[] nearbyColliders = null;
        if (_specialCheckForClawTrain)
        {
            foreach (Transform sc in _checksForSpecialOtherTrackCollisionList)
            {
                nearbyColliders = Physics.OverlapBox(sc.position, sc.transform.localScale / 2, sc.rotation, _specialCheckLayer);
                foreach (Collider col in nearbyColliders)
                {
                    //means it was built adjacent to a claw track, find which one
                    if (col.transform.root.GetComponent<ClawTrack>() != null)
                    {
                        errorMessage = "Can't build here.";
                        messagePriority = 2;
                        return true;
                    }
                }
            }
        }
        else if (_specialCheckForMineCart)
        {
            foreach (Transform sc in _checksForSpecialOtherTrackCollisionList)
            {
                nearbyColliders = Physics.OverlapBox(sc.position, sc.transform.localScale / 2, sc.rotation, _specialCheckLayer);
                foreach (Collider col in nearbyColliders)
                {
                    //means it was built adjacent to a mine track, find which one
                    if (col.transform.root.GetComponent<Track>() != null || col.transform.root.GetComponent<WaterPipe>() != null)
                    {
                        errorMessage = "Can't build here.";
                        messagePriority = 2;
                        return true;
                    }
                }
            }
        }

        int vegNum;

        if (!_ignoresRockCollisions)
        {
            if (_isWaterReservoir)
            {
                if (_isLargeContainer)
                {
                    // The capsule runs from 5 units below to 5 units above the pivot with the
                    // radius of the first test transform's CapsuleCollider, so that collider must
                    // exist. Any masked overlap blocks a large-container reservoir.
                    nearbyColliders = Physics.OverlapCapsule(transform.position - Vector3.up * 5, transform.position + Vector3.up * 5, _testCollisionTransform[0].GetComponent<CapsuleCollider>().radius, collisionMask);
                    if (nearbyColliders.Length > 0)
                    {
                        errorMessage = "Can't build here.";
                        messagePriority = 2;
                        return true;
                    }
                }
                else
                {
                    nearbyColliders = Physics.OverlapCapsule(transform.position - Vector3.up * 5, transform.position + Vector3.up * 5, _testCollisionTransform[0].GetComponent<CapsuleCollider>().radius, collisionMask);
                    // For plain reservoirs, map-edge colliders are tolerated.
                    int numStagnant = 0;
                    foreach (Collider col in nearbyColliders)
                    {
                        if (col.transform.root.GetComponent<MapEdgeDisplay>() != null)
                        {
                            numStagnant += 1;
                        }
                    }
                    if (nearbyColliders.Length - numStagnant > 0)
                    {
                        errorMessage = "Can't build here.";
                        messagePriority = 2;
                        return true;
                    }
                }
            }
            else
            {
                foreach (Transform sc in _testCollisionTransform)
                {
                    // Reset for each test transform, so tolerated counts never carry over between
                    // boxes.
                    vegNum = 0;
                    if (_isLargeContainer)
                    {
                        // This capsule is built from the ghost pivot, not from sc, so each
                        // iteration repeats the same query; it spans 5 units below to 1 above.
                        nearbyColliders = Physics.OverlapCapsule(transform.position - Vector3.up * 5, transform.position + Vector3.up, _testCollisionTransform[0].GetComponent<CapsuleCollider>().radius, collisionMask);
                        foreach (Collider col in nearbyColliders)
                        {
                            if (col.transform.root.GetComponent<Track>() != null)
                            {
                                // For large containers, tracks whose root sits above y = 0.6 are
                                // tolerated.
                                if (col.transform.root.position.y > .6f)
                                {
                                    vegNum += 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Other pieces use each test transform's box, sized by local scale.
                        nearbyColliders = Physics.OverlapBox(sc.position, sc.transform.localScale / 2, sc.rotation, collisionMask);
                    }

                    if (_ignoresFarms)
                    {
                        foreach(Collider col in nearbyColliders)
                        {
                            if (col.transform.root.GetComponent<Farm>() != null)
                            {
                                vegNum += 1;
                            }
                        }
                    }

                    if (_ignoresNonStaticObjects)
                    {
                        foreach (Collider col in nearbyColliders)
                        {
                            if (col.transform.root.GetComponent<NonStaticTag>() != null)
                            {
                                vegNum += 1;
                            }
                        }
                    }

                    // Inside a factory, one overlap beyond the tolerated ones is allowed. For
                    // example, 2 overlaps with 1 tolerated leave 1, which passes inside but blocks
                    // outside.
                    if (CheckInsideFactory())
                    {
                        if (nearbyColliders.Length - vegNum > 1)
                        {
                            errorMessage = "Can't build here.";
                            messagePriority = 2;
                            return true;
                        }
                    }
                    else
                    {
                        if (nearbyColliders.Length - vegNum > 0)
                        {
                            errorMessage = "Can't build here.";
                            messagePriority = 2;
                            return true;
                        }
                    }
                }


                //this is for things that need a bunch of vertical clearance, like wind turbines, we need to check a space above tracks or stations
                if (_testCollisionIgnoreMineTrackClawTrack != null)
                {
                    // The clearance box is sized by local scale and filtered by collisionMask.
                    nearbyColliders = Physics.OverlapBox(_testCollisionIgnoreMineTrackClawTrack.position, _testCollisionIgnoreMineTrackClawTrack.transform.localScale / 2, _testCollisionIgnoreMineTrackClawTrack.rotation,collisionMask);
                    vegNum = 0;
                    // Counts type-0 tracks, claw tracks and, when flagged, non-static objects; any
                    // overlap beyond that count blocks.
                    int stationAndTrackNum = 0;
                    foreach (Collider col in nearbyColliders)
                    {
                        if (col.transform.root.GetComponent<Track>() != null)
                        {
                            if (col.transform.root.GetComponent<Track>()._trackTypeInt == 0)
                            {
                                stationAndTrackNum += 1;
                            }
                        }
                        else if (col.transform.root.GetComponent<ClawTrack>() != null)
                        {
                            stationAndTrackNum += 1;
                        }
                        if (_ignoresNonStaticObjects)
                        {
                            if (col.transform.root.GetComponent<NonStaticTag>() != null)
                            {
                                stationAndTrackNum += 1;
                            }
                        }
                    }
                    if (nearbyColliders.Length - stationAndTrackNum > 0)
                    {
                        errorMessage = "Can't build here.";
                        messagePriority = 2;
                        return true;
                    }
                }
            }

        }
        else
        {
            // Rock-ignoring mode: any overlap whose root lacks a RockTag blocks, and neither the
            // reservoir capsule nor the clearance box is used.
            nearbyColliders = null;
            foreach (Transform sc in _testCollisionTransform)
            {
                int rockBits = 0;
                foreach (Collider col in Physics.OverlapBox(sc.position, sc.transform.localScale / 2, sc.rotation, collisionMask))
                {
                    if (col.transform.root.GetComponent<RockTag>() == null)
                    {
                        errorMessage = "Can't build here.";
                        messagePriority = 2;
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Tests only the third test transform, so _testCollisionTransform needs at least three
    /// entries. Every layer is queried. Factory buildings, objects whose root is named Ground,
    /// walls and Scaffolding-layer colliders are tolerated; anything else blocks with priority 2.
    /// </summary>
    public bool TestCollisionSingleSpecialDoor(LayerMask collisionMask, out string errorMessage, out int messagePriority)
    {
        errorMessage = string.Empty;
        messagePriority = 0;
        Transform sc = _testCollisionTransform[2];
        int rockBits = 0;
        foreach (Collider col in Physics.OverlapBox(sc.position, sc.transform.localScale / 2, sc.rotation))
        {
            if (col.transform.root.GetComponent<FactoryBuilding>() == null && col.transform.root.name != "Ground" && col.transform.GetComponent<WallTag>() == null 
                && LayerMask.LayerToName(col.transform.gameObject.layer) != "Scaffolding")
            {
                // Wall pieces whose WallTag sits on the parent rather than the collider are
                // skipped as well.
                if(col.transform.parent != null && col.transform.parent.GetComponent<WallTag>() != null)
                {
                    continue;
                }

                errorMessage = "Can't build here.";
                messagePriority = 2;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Rebuilds the ghost's preview wires. Every pooled wire is hidden first. Then, if wires are
    /// enabled, each connection point searches a vertical capsule for PowerWire colliders and gets
    /// one wire per hit, reusing pooled objects in order and instantiating from
    /// _parabolaRendererPrefab when the pool runs out.
    /// </summary>
    public void UpdateWireRenderers()
    {
        foreach (GameObject go in _ghostWires)
        {
            go.gameObject.SetActive(false);
        }
        if (_myPowerWiresActive)
        {
            // A working copy of the pool. New wires are added both to it and to _ghostWires, so
            // later connection points can index them.
            List<GameObject> pooledWires = new List<GameObject>(_ghostWires);
            // Shared across all connection points, so wires for different points take different
            // pooled objects. With a pool of 2, point A finding 2 wires and point B finding 1
            // reuse slots 0 and 1 and instantiate a third.
            int i = 0;
            float testDistance = 0;
            foreach (Transform tr in _powerPoleConnectionPoints)
            {
                List<PowerWire> connectionsList = new List<PowerWire>();
                float actualRadius = 0;
                // Power poles search with _checkRadiusPowerWire, other ghosts with _checkRadius.
                if (_isPowerPole)
                {
                    actualRadius = _checkRadiusPowerWire;
                }
                else
                {
                    actualRadius = _checkRadius;
                }

                // The capsule reaches 30 units below and 30 above the point, so a point at y = 2
                // searches from y = -28 to y = 32. No mask is used.
                foreach (Collider col in Physics.OverlapCapsule(tr.position + Vector3.down * _belowCheckDistancePowerWire, tr.position + Vector3.up * _aboveCheckDistancePowerWire, actualRadius))
                {
                    // Only a collider on this component's own transform is skipped; colliders on
                    // children are not compared.
                    if (col.transform.GetInstanceID() != transform.GetInstanceID())
                    {
                        PowerWire newWire = col.transform.GetComponent<PowerWire>();
                        if (newWire != null)
                        {
                            bool goodToAdd = true;
                            testDistance = Vector3.Distance(tr.position, newWire._wireConnectionPointTransform.position);

                            if (_isPowerStationGhost && goodToAdd)
                            {
                                if (newWire._immediateConnectWaterSupply)
                                {
                                    goodToAdd = true;
                                }
                            }

                            if (goodToAdd)
                            {
                                connectionsList.Add(newWire);
                            }
                        }
                    }
                }

                foreach (PowerWire newWire in connectionsList)
                {
                    //we need to figure out which renderers to enable
                    if (i < pooledWires.Count)
                    {
                        pooledWires[i].gameObject.SetActive(true);
                        LineParabola lp = pooledWires[i].GetComponent<LineParabola>();
                        lp._pointA = tr.gameObject;
                        lp._pointB = newWire._wireConnectionPointTransform.gameObject;
                        // When the wire has a _myFactory, its _myFactoryBuilding is read too, so
                        // both must be set. The nub shows only while that building isn't rendering
                        // its interior; it sits 0.53 below the wire point and is lit with the
                        // colour cached by TurnColor.
                        if (newWire._myFactory != null)
                        {
                            if(!newWire._myFactoryBuilding._renderingInterior && lp._ghostNubB != null)
                            {
                                lp._ghostNubB.GetComponent<MeshRenderer>().materials[0].EnableKeyword("_Emission");
                                lp._ghostNubB.GetComponent<MeshRenderer>().materials[0].SetColor("_Emission", _currentSetColor);
                                lp._ghostNubB.transform.position = newWire._wireConnectionPointTransform.position - Vector3.up * .53f;
                                lp._ghostNubB.gameObject.SetActive(true);
                            }
                        }
                        lp.ReAdjustPointsGhost();
                    }
                    else
                    {
                        // New wires are parented to the ghost so they move and are destroyed with
                        // it, and their line material is tracked for TurnColor.
                        GameObject generatedGameObject = Instantiate(_parabolaRendererPrefab);
                        generatedGameObject.transform.SetParent(this.transform);
                        LineParabola lp = generatedGameObject.GetComponent<LineParabola>();
                        lp._pointA = tr.gameObject;
                        lp._pointB = newWire._wireConnectionPointTransform.gameObject;
                        if (newWire._myFactory != null)
                        {
                            if (!newWire._myFactoryBuilding._renderingInterior && lp._ghostNubB != null)
                            {
                                lp._ghostNubB.GetComponent<MeshRenderer>().materials[0].EnableKeyword("_Emission");
                                lp._ghostNubB.GetComponent<MeshRenderer>().materials[0].SetColor("_Emission", _currentSetColor);
                                lp._ghostNubB.transform.position = newWire._wireConnectionPointTransform.position - Vector3.up * .53f;
                                lp._ghostNubB.gameObject.SetActive(true);
                            }
                        }
                        pooledWires.Add(generatedGameObject);
                        _ghostWires.Add(generatedGameObject);
                        _ghostWireMaterials.Add(lp.transform.GetComponent<LineRenderer>().materials[0]);
                    }
                    i += 1;
                }
            }
        }
    }

    /// <summary>
    /// Counts PowerWire colliders marked _isPowerPole within each connection point's capsule, using
    /// the power-pole radius whatever this ghost is. Hits are counted per collider and per point,
    /// so a pole reached from two connection points counts 2.
    /// </summary>
    public int GetPowerPoleNumber()
    {
        int current = 0;
        float actualRadius = _checkRadiusPowerWire;
        List<PowerWire> connectionsList = new List<PowerWire>();
        foreach (Transform tr in _powerPoleConnectionPoints)
        {
            foreach (Collider col in Physics.OverlapCapsule(tr.position + Vector3.down * _belowCheckDistancePowerWire, tr.position + Vector3.up * _aboveCheckDistancePowerWire, actualRadius))
            {
                if (col.transform.GetInstanceID() != transform.GetInstanceID())
                {
                    PowerWire newWire = col.transform.GetComponent<PowerWire>();
                    if (newWire != null && newWire._isPowerPole)
                    {
                        current += 1;
                    }
                }
            }
        }

        return current;
    }

    /// <summary>
    /// Valid only when every position test box touches a rock root and every no-rock box is empty
    /// apart from colliders on the Nothing layer. Empty lists pass.
    /// </summary>
    public bool BuildPositionValidTunnel(out string errorMessage)
    {
        errorMessage = string.Empty;
        //stand in ground
        foreach (Transform tr in _buildTunnelPositionTestTransforms)
        {
            bool isRockAboveMe = false;

            // The box is sized by local scale and covers every layer; one rock root is enough for
            // this transform.
            foreach (Collider col in Physics.OverlapBox(tr.position, tr.transform.localScale / 2, tr.rotation))
            {
                if (col.transform.root.GetComponent<RockTag>() != null)
                {
                    isRockAboveMe = true;
                    break;
                }
            }

            if (!isRockAboveMe)
            {
                errorMessage = "Must be built into a cliffside.";
                return false;
            }
        }

        foreach (Transform loopTr in _buildTunnelNoRockAllowedTestTransforms)
        {
            Collider[] collidersHit = Physics.OverlapBox(loopTr.position, loopTr.transform.localScale / 2, loopTr.rotation);
            int numInvisRock = 0;
            foreach (Collider col in collidersHit)
            {
                // NameToLayer returns -1 for a layer name that isn't defined, and then no collider
                // is exempt.
                if(col.gameObject.layer == LayerMask.NameToLayer("Nothing"))
                {
                    numInvisRock += 1;
                }
            }

            // Worked case: two hits, one of them on the Nothing layer, leave 1 and fail the
            // placement.
            if (collidersHit.Length - numInvisRock > 0)
            {
                errorMessage = "Can't build here.";
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Reports only through its out parameters; an empty message means the silo may be built. A
    /// sphere whose radius is the finder transform's local x scale looks for track roots, and the
    /// first turn found sets a priority-1 message.
    /// </summary>
    public void VerifyBuildAreaOkayTrainSilo(LayerMask collisionMask, out string errorMessage, out int messagePriority)
    {
        errorMessage = string.Empty;
        messagePriority = 0;
        Collider[] nearbyColliders = Physics.OverlapSphere(_collisionFindTrackTrainSilo.position, _collisionFindTrackTrainSilo.transform.localScale.x, collisionMask);

        Track foundTrack;
        foreach (Collider col in nearbyColliders)
        {
            foundTrack = col.transform.root.GetComponent<Track>();
            if (foundTrack != null)
            {
                if (!foundTrack._isStraight)
                {
                    errorMessage = "Cannot be built over turn.";
                    messagePriority = 1;
                    return;
                }
            }
        }
        return;
    }

    /// <summary>
    /// True when any sphere from _findTransferTubeList touches a transfer-tube root. Each sphere's
    /// radius is its transform's local x scale, and selectLayer filters the hits; an empty list
    /// gives false.
    /// </summary>
    public bool CurvedGhostTrackUnderTransferTube(LayerMask selectLayer)
    {
        Collider[] collidersHit;
        foreach (Transform tr in _findTransferTubeList)
        {
            collidersHit = Physics.OverlapSphere(tr.position, tr.localScale.x, selectLayer);
            foreach (Collider col in collidersHit)
            {
                if (col.transform.root.GetComponent<TransferTubeSimple>() != null)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Deactivates every object in _myDisableDragGOs.
    /// </summary>
    public void DisableMyDragGhosts()
    {
        foreach (GameObject go in _myDisableDragGOs)
        {
            go.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Deactivates the listed objects that are currently active and leaves hidden ones as they are.
    /// </summary>
    public void TurnDragGhostsColor(Color turnColor)
    {
        foreach (GameObject go in _myDisableDragGOs)
        {
            if (go.gameObject.activeSelf)
            {
                go.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the front and back pipe-edge ghosts where an end box touches a water pipe marked
    /// _buildingPipe. It hides an edge again when a door is found in a box raised 2.25 units above
    /// that end. Edges with no matching pipe are hidden.
    /// </summary>
    public void SetWaterPipeEdges()
    {
        //set the water pipe edges
        Collider[] collidersNearby = null;

        //test front
        if (_frontCheckTransform != null)
        {
            // The end boxes cover every layer and are sized by local scale. Assign an edge ghost
            // only together with its end's check transform, because the loops below read whatever
            // collidersNearby last held.
            collidersNearby = Physics.OverlapBox(_frontCheckTransform.position, _frontCheckTransform.transform.localScale / 2, _frontCheckTransform.rotation);
        }
        bool innerHit = false;
        if (_frontBuildingPipeEdgeGhost != null)
        {
            foreach (Collider collider in collidersNearby)
            {
                if (collider.transform.GetComponent<WaterPipe>() != null)
                {
                    if (collider.transform.GetComponent<WaterPipe>()._buildingPipe)
                    {
                        innerHit = true;
                        _frontBuildingPipeEdgeGhost.gameObject.SetActive(true);
                    }
                }
            }

            //make sure there's NOT a door right above us
            if (innerHit)
            {
                // Same size and rotation, lifted 2.25 units; an end box at y = 0.5 probes around y
                // = 2.75.
                collidersNearby = Physics.OverlapBox(_frontCheckTransform.position + Vector3.up * 2.25f, _frontCheckTransform.transform.localScale / 2, _frontCheckTransform.rotation);
                foreach (Collider collider in collidersNearby)
                {
                    if (collider.transform.GetComponent<WallTag>() != null)
                    {
                        //this is a wall
                        if (collider.transform.GetComponent<WallTag>()._isDoor)
                        {
                            innerHit = false;
                            _frontBuildingPipeEdgeGhost.gameObject.SetActive(false);
                            break;
                        }
                    }
                    // Doors are also found through a WallTag on the collider's parent.
                    if(collider.transform.parent != null)
                    {
                        if (collider.transform.parent.GetComponent<WallTag>() != null)
                        {
                            if (collider.transform.parent.GetComponent<WallTag>()._isDoor)
                            {
                                innerHit = false;
                                _frontBuildingPipeEdgeGhost.gameObject.SetActive(false);
                                break;
                            }
                        }
                    }
                }
            }
            
            if (!innerHit)
            {
                _frontBuildingPipeEdgeGhost.gameObject.SetActive(false);
            }
        }

        if (_backCheckTransform != null)
        {
            collidersNearby = Physics.OverlapBox(_backCheckTransform.position, _backCheckTransform.transform.localScale / 2, _backCheckTransform.rotation);
        }
        // Reset so the back end is judged on its own.
        innerHit = false;
        if (_backBuildingPipeEdgeGhost != null)
        {
            foreach (Collider collider in collidersNearby)
            {
                if (collider.transform.GetComponent<WaterPipe>() != null)
                {
                    if (collider.transform.GetComponent<WaterPipe>()._buildingPipe)
                    {
                        innerHit = true;
                        _backBuildingPipeEdgeGhost.gameObject.SetActive(true);
                    }
                }
            }
            //make sure there's NOT a door right above us
            if (innerHit)
            {
                collidersNearby = Physics.OverlapBox(_backCheckTransform.position + Vector3.up * 2.25f, _backCheckTransform.transform.localScale / 2, _backCheckTransform.rotation);
                foreach (Collider collider in collidersNearby)
                {
                    if (collider.transform.GetComponent<WallTag>() != null)
                    {
                        //this is a wall
                        if (collider.transform.GetComponent<WallTag>()._isDoor)
                        {
                            innerHit = false;
                            _backBuildingPipeEdgeGhost.gameObject.SetActive(false);
                            break;
                        }
                    }
                    if (collider.transform.parent != null)
                    {
                        if (collider.transform.parent.GetComponent<WallTag>() != null)
                        {
                            if (collider.transform.parent.GetComponent<WallTag>()._isDoor)
                            {
                                innerHit = false;
                                _backBuildingPipeEdgeGhost.gameObject.SetActive(false);
                                break;
                            }
                        }
                    }
                }
            }

            if (!innerHit)
            {
                _backBuildingPipeEdgeGhost.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Building-side counterpart of SetWaterPipeEdges. For each of four sides, it shows the
    /// matching edge ghost when that side's box touches a water pipe not marked _buildingPipe, and
    /// hides the ghost otherwise. There is no door test here.
    /// </summary>
    public void SetWaterPipeEdgeBuilding()
    {
        Collider[] collidersNearby = null;

        bool innerHit = false;
        if (_frontBuildingPipeEdgeGhost != null)
        {
            collidersNearby = Physics.OverlapBox(_frontCheckTransformPipeEdge.position, _frontCheckTransformPipeEdge.transform.localScale / 2, _frontCheckTransformPipeEdge.rotation);
            foreach (Collider collider in collidersNearby)
            {
                if (collider.transform.GetComponent<WaterPipe>() != null)
                {
                    if (!collider.transform.GetComponent<WaterPipe>()._buildingPipe)
                    {
                        innerHit = true;
                        _frontBuildingPipeEdgeGhost.gameObject.SetActive(true);
                    }
                }
            }

            if (!innerHit)
            {
                _frontBuildingPipeEdgeGhost.gameObject.SetActive(false);
            }
        }

        innerHit = false;
        if (_backBuildingPipeEdgeGhost != null)
        {
            collidersNearby = Physics.OverlapBox(_backCheckTransformPipeEdge.position, _backCheckTransformPipeEdge.transform.localScale / 2, _backCheckTransformPipeEdge.rotation);
            foreach (Collider collider in collidersNearby)
            {
                if (collider.transform.GetComponent<WaterPipe>() != null)
                {
                    if (!collider.transform.GetComponent<WaterPipe>()._buildingPipe)
                    {
                        innerHit = true;
                        _backBuildingPipeEdgeGhost.gameObject.SetActive(true);
                    }
                }
            }

            if (!innerHit)
            {
                _backBuildingPipeEdgeGhost.gameObject.SetActive(false);
            }
        }

        innerHit = false;
        // The left and right sides are gated on their check transforms, not their ghosts, so a
        // check transform that is set needs its ghost assigned too.
        if (_rightCheckTransformPipeEdge != null)
        {
            //test right
            collidersNearby = Physics.OverlapBox(_rightCheckTransformPipeEdge.position, _rightCheckTransformPipeEdge.transform.localScale / 2, _rightCheckTransformPipeEdge.rotation);
            foreach (Collider collider in collidersNearby)
            {
                if (collider.transform.GetComponent<WaterPipe>() != null)
                {
                    if (!collider.transform.GetComponent<WaterPipe>()._buildingPipe)
                    {
                        innerHit = true;
                        _rightBuildingPipeEdgeGhost.gameObject.SetActive(true);
                    }
                }
            }

            if (!innerHit)
            {
                _rightBuildingPipeEdgeGhost.gameObject.SetActive(false);
            }
        }

        innerHit = false;
        if (_leftCheckTransformPipeEdge != null)
        {
            //test left
            collidersNearby = Physics.OverlapBox(_leftCheckTransformPipeEdge.position, _leftCheckTransformPipeEdge.transform.localScale / 2, _leftCheckTransformPipeEdge.rotation);
            foreach (Collider collider in collidersNearby)
            {
                if (collider.transform.GetComponent<WaterPipe>() != null)
                {
                    if (!collider.transform.GetComponent<WaterPipe>()._buildingPipe)
                    {
                        innerHit = true;
                        _leftBuildingPipeEdgeGhost.gameObject.SetActive(true);
                    }
                }
            }

            if (!innerHit)
            {
                _leftBuildingPipeEdgeGhost.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// True when the second test transform's box touches no water-pipe root. No rotation is passed,
    /// so the box is axis-aligned whatever the transform's rotation; all layers are queried.
    /// </summary>
    public bool DoorGhostWaterPipeCheck()
    {
        Collider[] collidersNearby = Physics.OverlapBox(_testCollisionTransform[1].transform.position, _testCollisionTransform[1].transform.localScale / 2);
        foreach(Collider col in collidersNearby)
        {
            if(col.transform.root.GetComponent<WaterPipe>() != null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// True when any listed sphere touches a ConveyorUnloadingStation root, and then sets a
    /// priority-1 message. Unlike the tube port checks, each sphere is centred on the transform
    /// itself with no forward offset, and every layer is searched.
    /// </summary>
    public bool SpecialLoadUnloadCheckTransferTubes(out string errorMessage, out int messagePriority)
    {
        errorMessage = string.Empty;
        // Starts at -1 rather than 0 and stays -1 when nothing is found.
        messagePriority = -1;
        foreach (Transform tr in _loadUnloadCheckTransferTubes)
        {
            //the same as the output port check, so a collider size is 1 (the width)
            foreach (Collider col in Physics.OverlapSphere(tr.transform.position, tr.localScale.x))
            {
                if (col.transform.root.GetComponent<ConveyorUnloadingStation>() != null)
                {
                    errorMessage = "Can't build here.";
                    messagePriority = 1;
                    return true;
                }
            }
        }

        return false;
    }
}
