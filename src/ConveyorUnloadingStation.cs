/*
 * Runs one station of a conveyor line. It holds at most one Box, links to forward and backward
 * neighbours found by overlap spheres, slides arriving boxes in and hands them forward. It
 * registers the line's end with the camera's GoalManager: a loading line from its back end as
 * wanting item types, an unloading line from its front end as offering a box's type. Start defers
 * StartFunction to a later frame, which links neighbours, registers with the runner, swaps end
 * models and spreads settings. FixedUpdateBehavior does per-step movement, reporting, sinking,
 * scrolling and refiner work. Most neighbour walks stop where the station kind changes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Neighbour links are kept two-sided. Whenever this class sets a station's
/// _forwardUnloadingStation, it sets that neighbour's _backwardUnloadingStation to the station in
/// the same step, and OnDestroy clears both back-references. Two stations count as the same kind
/// when both have _loadingStation true or both false, and that test recurs throughout the walks
/// below.
/// </summary>
public class ConveyorUnloadingStation : MonoBehaviour {

	/// <summary>
	/// Seconds of fixed-step time that the _hasRobotInteracting flag stays up after being set true.
	/// FixedUpdateBehavior subtracts Time.fixedDeltaTime on each call and clears the flag once the
	/// timer drops below zero, which at a 0.02 s step takes about 500 calls.
	/// </summary>
	float _hasRobotInteractingTimerSet = 10;

	/// <summary>
	/// CheckForAudioReigsterSurround turns this object off when another station within range, whose
	/// register has the same parent, already has its own active, so each such group keeps one
	/// active. OnDestroy destroys it.
	/// </summary>
	public Transform _audioRegisterTransform;

    /// <summary>
    /// GetFrontMostStationCombineScrollers and GetBackMostStationCombineScrollers only step onto
    /// neighbours that have this flag set.
    /// </summary>
    public bool _combinesScrollers;

    public bool _backMostRefinerConveyor;
    public bool _frontMostRefinerConveyor;

    /// <summary>
    /// Having this assigned is what makes a station count in the line walks. GetFrontMostStation
    /// and GetBackMostStation only step onto neighbours that have it, ReportToGM does nothing
    /// without it unless forced, and StartFunction only runs end checks and setting inheritance
    /// when it is set. SetSelectionAndHighlightObject builds the hover highlight through the
    /// front-most station's copy.
    /// </summary>
    public HoverSelectObjects _myHoverObjects;
    /// <summary>
    /// Run on the front-most station with false to build the selection highlight, using the same
    /// timestamp as the hover build.
    /// </summary>
    public HoverSelectObjects _mySelectObjects;

    /// <summary>
    /// Holds the current hover and selection highlight objects. The Send...Forward/Backward methods
    /// overwrite _hoverObject or _selectionObject and destroy the previous object. OnDestroy clears
    /// them only when the station has no neighbours left.
    /// </summary>
    public PlayerSelectionAndHover _myPlayerSelectionAndHover;

    public Animation _refinerAnimation;
    public Animation _refinerAnimationFinish;
    public AnimationClip _refinerBeginAnimation;
    public AnimationClip _refinerEndAnimation;
    public MeshRenderer _refinerTestRenderingMesh;


    public List<MeshRenderer> _refinerModelSwap = new List<MeshRenderer>();
    public List<MeshRenderer> _refinerModelActive = new List<MeshRenderer>();
    /// <summary>
    /// Chosen in StartFunction from the ConveyorManagerRunner above the station, by which world
    /// axis transform.forward lies within 2 degrees of.
    /// </summary>
    public Transform _myFaceDirectionTransform;

    private bool _doingHasRobotInteractingCountdown = false;
    /// <summary>
    /// Backing fields for the _hasRobotInteracting property. The timer only counts down while the
    /// flag is true.
    /// </summary>
    private float _hasRobotInteractingTimer = 0;
    private bool _HasRobotInteracting = false;
    public bool _allowClawTrainInteraction = true;

    /// <summary>
    /// Item type label for the line. SetTypeForward and SetTypeBackward set it along same-kind
    /// stations, and a loading station adopts a neighbour's non-empty value when
    /// CheckForForwardBackward links it.
    /// </summary>
    public string _itemType = string.Empty;
    public ClawTrack _myClawTrack;
    /// <summary>
    /// Selects which load-station slot on _myClawTrack refers to this station, per the switch in
    /// UnregisterWithClawTrack: 1 is front, 2 middle and 3 back. Any other value clears no slot
    /// there, and unregistering resets this field to 0.
    /// </summary>
    public int _loadStationClawTrackCount;
    /// <summary>
    /// When set, FixedUpdateBehavior hands the held box to ConsumeBox on the first working step it
    /// sees it, even while the box is still sliding in, and drops its own reference.
    /// </summary>
    public RocketContainer _myRocketBase;
    /// <summary>
    /// Truck load stations skip three things: the per-step unreporting of non-end stations, the
    /// startup default settings and the audio check in StartFunction.
    /// </summary>
    public bool _isTruckLoadStation;
    public List<Transform> _meshesToAddToFactory = new List<Transform>();

    /// <summary>
    /// The _on setter shows this model when the station is turned off and hides it when turned on.
    /// When shown, its MeshRenderer is also forced on.
    /// </summary>
    public GameObject _offModel;

    /// <summary>
    /// Sets the station's kind. A loading line reports its back end (no backward neighbour) to the
    /// GoalManager as wanting item types. An unloading line reports its front end (no forward
    /// neighbour) as offering its held box. The same flag picks which end swaps to the end model
    /// and which scroll materials get set up.
    /// </summary>
    public bool _loadingStation;

    /// <summary>
    /// GoalManager on the main camera. StartFunction fetches it, and ReportToGM and UnreportGM
    /// fetch it again while it is still null.
    /// </summary>
    GoalManager _manager;
    ConveyorTrigger _forwardConveyor;
    /// <summary>
    /// Next station that boxes are pushed to. Null marks the front of the line.
    /// </summary>
    public ConveyorUnloadingStation _forwardUnloadingStation;
    /// <summary>
    /// Previous station. Null marks the back of the line, which is where a loading line reports
    /// from.
    /// </summary>
    public ConveyorUnloadingStation _backwardUnloadingStation;

    /// <summary>
    /// Layer mask for the 0.4-radius overlap spheres that CheckForForwardBackward uses to find
    /// neighbour stations and conveyor triggers.
    /// </summary>
    public LayerMask _cusMask;

    /// <summary>
    /// The single box on this station, or null. The box is parented to the station, so its local z
    /// shows whether it has finished arriving: below 0 it is still sliding in, and at 0 it rests at
    /// _stationaryVector.
    /// </summary>
    public Box _myBox;
    /// <summary>
    /// Set while a box is moving onto or off this station. Cleared when a box comes to rest with
    /// nowhere to go, or is placed directly.
    /// </summary>
    public bool _pushingMyBoxForward;
    /// <summary>
    /// ReportToGM sets this. UnreportGM and RemoveBox clear it, and so does every working step in
    /// which a loading station holds a box or a box is sliding in.
    /// </summary>
    public bool _reportedToGM;


    /// <summary>
    /// Local resting position of a box. StartFunction sets it to (0, 0.9134, 0) from
    /// _boxAboveDistance; before that it is the zero vector.
    /// </summary>
    Vector3 _stationaryVector = new Vector3();



    /// <summary>
    /// Runner on the main camera that keeps stations in a dictionary keyed by transform instance
    /// ID. StartFunction adds this station, and OnDestroy queues it in the runner's removal
    /// dictionary.
    /// </summary>
    ConveyorLoadStationRunner _myRunner;
    /// <summary>
    /// Default model mesh. It is hidden in favour of _swapModel when this station is its line's
    /// reporting end. StartFunction registers it only when _playerMade is false.
    /// </summary>
    public TrainMesh _myMesh;

    public bool _playerMade = false;

    /// <summary>
    /// Height above the station's origin where a resting box sits. StartFunction copies it into
    /// _stationaryVector.
    /// </summary>
    float _boxAboveDistance = .9134f;

    /// <summary>
    /// When false, StartFunction skips the neighbour search and leaves whatever links were already
    /// assigned.
    /// </summary>
    public bool _findOtherConveyorUnloadingStations = true;

    /// <summary>
    /// Mask for upward raycasts: 60 units to find a ConveyorManagerRunner in StartFunction, and 80
    /// units to find a FactoryBuilding in GetBuildingInside.
    /// </summary>
    public LayerMask _ceilingCastMask;


    /// <summary>
    /// Stays true until StartFunction has run its end checks and inheritance.
    /// CheckInheritanceAndSpread reads it on the line's end stations to decide whether settings
    /// copy from the front backwards or from the back forwards.
    /// </summary>
    bool _createdThisFrame = true;

    ConveyorManagerRunner _conveyorManagerRunner;

    float _defaultScrollValue = 0F;

    /// <summary>
    /// Texture offset added to the scroll material on every Scroll call. At 0.05 per call the
    /// texture moves one full repeat every 20 calls, which at a 0.02 s fixed step is 0.4 s.
    /// </summary>
    Vector2 _scrollVector = new Vector2( 0,-.05F);

    /// <summary>
    /// Materials whose _MainTex offset Scroll advances. StartFunction rereads them from the
    /// renderers' materials arrays, so the offsets are written to each renderer's own material
    /// instance. The mini swap material is only set up for unloading stations.
    /// </summary>
    public Material _scrollMat;
    public Material _scrollMatSwap;
	public Material _scrollMatSwapMini;
    public MeshRenderer _scrollMeshRenderer;
    public MeshRenderer _scrollMeshRendererSwap;
    public MeshRenderer _scrollMeshRendererSwapMini;

    /// <summary>
    /// Frame number at which Start scheduled the deferred setup. StartFrameCountDelay only proceeds
    /// once Time.frameCount has moved past it.
    /// </summary>
    int _invokeCallFrame = 0;

    /// <summary>
    /// Radius of the overlap sphere used to find neighbouring stations for audio register sharing,
    /// both in CheckForAudioReigsterSurround and in OnDestroy.
    /// </summary>
    float _combineAudioRadius = 6f;

    public bool _combinesAudioRegister;

    /// <summary>
    /// Priority reported to the GoalManager. SetPriorityAndType treats 0 as off, and UnreportGM's
    /// bring-from clearing covers priorities 3 down to 1.
    /// </summary>
    public int _reportPriority = 2;

    /// <summary>
    /// Set for restored stations. StartFunction then keeps their stored settings and does not apply
    /// the startup defaults.
    /// </summary>
    public bool _loadedFromSave;

    /// <summary>
    /// End-of-line model that CheckBackOrFront shows in place of _myMesh when this station is its
    /// line's reporting end. PlayDestroyAnimation tests its renderer's visibility.
    /// </summary>
    public Transform _swapModel;

    /// <summary>
    /// Backing value for _on. It starts true, so a new station counts as on until some setting
    /// turns it off.
    /// </summary>
    bool _onValue = true;

    /// <summary>
    /// StartFunction compares this value between the station and both ends of its line, and applies
    /// startup defaults only when all three match.
    /// </summary>
    public string _creationIDTime = string.Empty;

    /// <summary>
    /// Frame stamp that limits CheckBackOrFront to one run per frame per station. Neighbours call
    /// CheckBackOrFront on each other, and without this stamp they would recurse back and forth
    /// without end.
    /// </summary>
    int _lastCheckedBackOrFrontFrame = -1;

    /// <summary>
    /// When false, CheckBackOrFront skips model swapping and neighbour recursion and only updates
    /// the red covers.
    /// </summary>
    public bool _modelSwapActive = true;

    /// <summary>
    /// Mask used to find ClawTrack colliders above the station in CheckForClawTrack and
    /// CheckForClawTrackFromTruck.
    /// </summary>
    public LayerMask _clawTrackMask;

    /// <summary>
    /// While true, FixedUpdateBehavior does not move, push or report boxes here, and a station
    /// behind will not push onto this one. PlayDestroyAnimation and lack of refiner power set it;
    /// the sinking cleanup clears it.
    /// </summary>
    public bool _clawPaused = false;

    /// <summary>
    /// True while a box is sinking during the destroy sequence. Scroll stops while it is set, and
    /// FixedUpdateBehavior lowers the box each step until cleanup.
    /// </summary>
    bool _sinkDestroyBox = false;

    /// <summary>
    /// Optional animation for box destruction. While it plays the box keeps sinking, and cleanup
    /// waits until it stops. Without one, the box is reset on the first sinking step.
    /// </summary>
    public Animation _destroyAnimation;
    /// <summary>
    /// Downward acceleration of a sinking box, in units per second squared. _boxVelocity starts at
    /// 0 in PlayDestroyAnimation and grows by this value times the step on each call.
    /// </summary>
    float _boxAcceleration = 10f;
    float _boxVelocity = 0f;

    /// <summary>
    /// Frame number stored as a string. SetScrollCombine returns early when it matches the current
    /// frame, and both collect methods stamp every station they visit, so a line's combining runs
    /// once per frame even when several of its stations ask.
    /// </summary>
    string _lastCombinedFrameID = string.Empty;

    /// <summary>
    /// Other stations that PlaceBoxOn may hand a box to when this one is already full. The first
    /// empty peer in list order takes it.
    /// </summary>
    public List<ConveyorUnloadingStation> _myTruckLoaderPeers = new List<ConveyorUnloadingStation>();

    /// <summary>
    /// Gate for box work. Only refiner stations recompute it each step, from their building's power
    /// connection.
    /// </summary>
    bool _allowWork = true;

    /// <summary>
    /// When false, FixedUpdateBehavior only runs the interaction countdown, the off-state unreport
    /// and the refiner power effects. It skips box handling and scrolling.
    /// </summary>
    public bool _runsFixedUpdateBehaviorMajority = true;
    /// <summary>
    /// The collect methods set this. It is true when the station's scroll meshes were added to the
    /// combine list, and false when an unloading front end was skipped.
    /// </summary>
    public bool _setStaticMeshCombiner = false;

    /// <summary>
    /// Scroll meshes whose _myBuilding SetScrollCombine checks, default first and then swap, to
    /// find the building whose StaticMeshCombineMaster should take the line's meshes.
    /// </summary>
    public TrainMesh _defaultScrollMesh;
    public TrainMesh _swapScrollMesh;

    int _cachedPriorityReport = 2;

    /// <summary>
    /// UnreportGM removes bring-from entries under this cached type rather than the current box's,
    /// so the entry made by the last report is the one withdrawn.
    /// </summary>
    string _cachedItemTypeReport = string.Empty;

    /// <summary>
    /// Red covers for an off station: _offRed sits over the default model and _offRedSwap over the
    /// end model. SetRedCoverValues picks between them.
    /// </summary>
    public GameObject _offRed;
    public GameObject _offRedSwap;

    public LayerMask _transferTubeMask;
    public LayerMask _armMask;

    /// <summary>
    /// Lets an unloading front end destroy boxes instead of reporting them. This applies to untyped
    /// boxes, or to every box when _destroysAllCrates is set.
    /// </summary>
    public bool _canDestroyBoxes;

    /// <summary>
    /// Refiner stations skip the claw-track search and take their work permission from the refiner
    /// building's power each step.
    /// </summary>
    public bool _refinerStation;
    /// <summary>
    /// At this station an arriving box is handed to _myRefiner.BeginWorkOnBox, and the refiner's
    /// work time, animation, particles and audio are driven from here.
    /// </summary>
    public bool _refinerWorkStation;
    public Refiner _myRefiner;

    /// <summary>
    /// Item types this station reports for. On a loading end each entry becomes a separate bring-to
    /// registration at _reportPriority. When settings spread to neighbours, the list is copied
    /// rather than shared.
    /// </summary>
    public List<string> _allPossibleItemTypes = new List<string>();

    /// <summary>
    /// Records each bring-to registration that ReportToGM made, as one single-entry dictionary of
    /// type to priority per item type. UnreportGM and TruckForceUnreportGM use it to remove exactly
    /// those entries, even after the settings have changed.
    /// </summary>
    List<Dictionary<string,int>> _typesAndPrioritiesReportedBringTo = new List<Dictionary<string,int>>();

    /// <summary>
    /// Its keys mirror _allPossibleItemTypes, and every value this class writes is true.
    /// SetPriorityAndType and its startup form fill it with Dictionary.Add, so a type listed twice
    /// throws there. ReportToGM and ChangeReportTypeList check ContainsKey first.
    /// </summary>
    public Dictionary<string, bool> _acceptedResourceDict = new Dictionary<string, bool>();
    /// <summary>
    /// Makes an unloading front end treat every box it receives like an untyped one. When settings
    /// spread, it also forces unloading neighbours off.
    /// </summary>
    public bool _destroysAllCrates;
    /// <summary>
    /// Frame stamp of the last startup settings pass. SetPriorityAndTypeStartup does nothing if it
    /// already ran this frame, or if a neighbour's startup spread reached this station this frame.
    /// </summary>
    int _frameSetPriorityAndTypeFrame = -1;
    /// <summary>
    /// When false, this station never pushes its box forward.
    /// </summary>
    public bool _shouldFeedForward = true;
    /// <summary>
    /// The push flags pair up. A station pushes onto its forward neighbour only when two flags are
    /// both true. One is its own _pushOntoLoad or _pushOntoUnload, chosen by the neighbour's kind.
    /// The other is the neighbour's _allowLoadPushOntoMe or _allowUnloadPushOntoMe, chosen by this
    /// station's kind.
    /// </summary>
    public bool _allowLoadPushOntoMe = true;
    public bool _allowUnloadPushOntoMe = true;
    public bool _pushOntoUnload = true;
    public bool _pushOntoLoad = true;
    /// <summary>
    /// Finder for the building this station sits in. PlaceBoxOn uses it to add a new box's variable
    /// mesh renderers to that building.
    /// </summary>
    public FactoryFindAwake _myFactoryFinder;

    /// <summary>
    /// Spreads a new hover highlight object to same-kind neighbours on both sides. This station's
    /// instance ID goes into the visited dictionary first, so its own PlayerSelectionAndHover is
    /// left untouched and neither walk comes back into it. Only the keys matter; the byte values
    /// are ignored.
    /// </summary>
    public void SendHoverObjectForwardBackward(GameObject hoverObject)
    {
        if (_myPlayerSelectionAndHover != null)
        {

            Dictionary<int, byte> receivedDict = new Dictionary<int, byte>();

            receivedDict.Add(transform.GetInstanceID(), 0);

            if (_forwardUnloadingStation != null)
            {
                // Only stations of the same kind pass highlights on. A loading station next to an
                // unloading one stops the spread.
                if (_forwardUnloadingStation._loadingStation && _loadingStation || !_forwardUnloadingStation._loadingStation && !_loadingStation)
                {
                    _forwardUnloadingStation.SendHoverObjectForward(hoverObject, receivedDict);
                }
            }
            if (_backwardUnloadingStation != null)
            {
                if (_backwardUnloadingStation._loadingStation && _loadingStation || !_backwardUnloadingStation._loadingStation && !_loadingStation)
                {
                    _backwardUnloadingStation.SendHoverObjectBackward(hoverObject, receivedDict);
                }
            }
        }
    }
    /// <summary>
    /// Forward leg of the hover spread. On the first visit, the old hover object is detached and
    /// destroyed and the new one stored. The station then marks itself visited and recurses to a
    /// same-kind forward neighbour. A station already in the dictionary still stores the new
    /// object, but destroys nothing and recurses no further.
    /// </summary>
    public void SendHoverObjectForward(GameObject hoverObject, Dictionary<int, byte> receivedDict)
    {
        if (_myPlayerSelectionAndHover != null)
        {
            if (!receivedDict.ContainsKey(transform.GetInstanceID()))
            {
                if (_myPlayerSelectionAndHover != null)
                {
                    if (_myPlayerSelectionAndHover._hoverObject != null)
                    {
                        // Unity's Destroy also removes a GameObject's children, so
                        // DetachMyChildren runs on the old highlight before it.
                        _myPlayerSelectionAndHover._hoverObject.GetComponent<CLSHighlightConstructor>().DetachMyChildren();
                        Destroy(_myPlayerSelectionAndHover._hoverObject.gameObject);
                    }
                }
            }

            // Assigned whether or not this station was visited before.
            _myPlayerSelectionAndHover._hoverObject = hoverObject;

            if (!receivedDict.ContainsKey(transform.GetInstanceID()))
            {

                // Marked only after the destroy and store steps, so both visited checks in this
                // method see the same state.
                receivedDict.Add(transform.GetInstanceID(), 0);
                if (_forwardUnloadingStation != null)
                {
                    if (_loadingStation)
                    {
                        if (_forwardUnloadingStation._loadingStation)
                        {
                            _forwardUnloadingStation.SendHoverObjectForward(hoverObject, receivedDict);
                        }
                    }
                    else
                    {
                        if (!_forwardUnloadingStation._loadingStation)
                        {
                            _forwardUnloadingStation.SendHoverObjectForward(hoverObject, receivedDict);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Backward leg of the hover spread. It repeats the forward leg's steps but follows
    /// _backwardUnloadingStation.
    /// </summary>
    public void SendHoverObjectBackward(GameObject hoverObject, Dictionary<int, byte> receivedDict)
    {
        if (_myPlayerSelectionAndHover != null)
        {
            if (!receivedDict.ContainsKey(transform.GetInstanceID()))
            {
                if (_myPlayerSelectionAndHover != null)
                {
                    if (_myPlayerSelectionAndHover._hoverObject != null)
                    {
                        _myPlayerSelectionAndHover._hoverObject.GetComponent<CLSHighlightConstructor>().DetachMyChildren();
                        Destroy(_myPlayerSelectionAndHover._hoverObject.gameObject);
                    }
                }
            }
            _myPlayerSelectionAndHover._hoverObject = hoverObject;

            if (!receivedDict.ContainsKey(transform.GetInstanceID()))
            {

                receivedDict.Add(transform.GetInstanceID(), 0);
                if (_backwardUnloadingStation != null)
                {
                    if (_loadingStation)
                    {
                        if (_backwardUnloadingStation._loadingStation)
                        {
                            _backwardUnloadingStation.SendHoverObjectBackward(hoverObject, receivedDict);
                        }
                    }
                    else
                    {
                        if (!_backwardUnloadingStation._loadingStation)
                        {
                            _backwardUnloadingStation.SendHoverObjectBackward(hoverObject, receivedDict);
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Same spread as SendHoverObjectForwardBackward, applied to the selection highlight object
    /// instead of the hover one.
    /// </summary>
    public void SendSelectObjectForwardBackward(GameObject selectObject)
    {
        if (_myPlayerSelectionAndHover != null)
        {

            Dictionary<int, byte> receivedDict = new Dictionary<int, byte>();

            receivedDict.Add(transform.GetInstanceID(), 0);

            if (_forwardUnloadingStation != null)
            {
                if (_forwardUnloadingStation._loadingStation && _loadingStation || !_forwardUnloadingStation._loadingStation && !_loadingStation)
                {
                    _forwardUnloadingStation.SendSelectObjectForward(selectObject, receivedDict);
                }
            }
            if (_backwardUnloadingStation != null)
            {
                if (_backwardUnloadingStation._loadingStation && _loadingStation || !_backwardUnloadingStation._loadingStation && !_loadingStation)
                {
                    _backwardUnloadingStation.SendSelectObjectBackward(selectObject, receivedDict);
                }
            }
        }
    }
    /// <summary>
    /// Forward leg of the selection spread. On the first visit it destroys the old selection
    /// object, then stores the new one, marks itself visited and recurses to a same-kind forward
    /// neighbour.
    /// </summary>
    public void SendSelectObjectForward(GameObject selectObject, Dictionary<int, byte> receivedDict)
    {
        if (_myPlayerSelectionAndHover != null)
        {
            if (!receivedDict.ContainsKey(transform.GetInstanceID()))
            {
                if (_myPlayerSelectionAndHover != null)
                {
                    if (_myPlayerSelectionAndHover._selectionObject != null)
                    {
                        _myPlayerSelectionAndHover._selectionObject.GetComponent<CLSHighlightConstructor>().DetachMyChildren();
                        Destroy(_myPlayerSelectionAndHover._selectionObject.gameObject);
                    }
                }
            }

            _myPlayerSelectionAndHover._selectionObject = selectObject;

            if (!receivedDict.ContainsKey(transform.GetInstanceID()))
            {

                receivedDict.Add(transform.GetInstanceID(), 0);
                if (_forwardUnloadingStation != null)
                {
                    if (_loadingStation)
                    {
                        if (_forwardUnloadingStation._loadingStation)
                        {
                            _forwardUnloadingStation.SendSelectObjectForward(selectObject, receivedDict);
                        }
                    }
                    else
                    {
                        if (!_forwardUnloadingStation._loadingStation)
                        {
                            _forwardUnloadingStation.SendSelectObjectForward(selectObject, receivedDict);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Backward leg of the selection spread, mirroring SendSelectObjectForward along
    /// _backwardUnloadingStation.
    /// </summary>
    public void SendSelectObjectBackward(GameObject selectObject, Dictionary<int, byte> receivedDict)
    {
        if (_myPlayerSelectionAndHover != null)
        {
            if (!receivedDict.ContainsKey(transform.GetInstanceID()))
            {
                if (_myPlayerSelectionAndHover != null)
                {
                    if (_myPlayerSelectionAndHover._selectionObject != null)
                    {
                        _myPlayerSelectionAndHover._selectionObject.GetComponent<CLSHighlightConstructor>().DetachMyChildren();
                        Destroy(_myPlayerSelectionAndHover._selectionObject.gameObject);
                    }
                }
            }
            _myPlayerSelectionAndHover._selectionObject = selectObject;

            if (!receivedDict.ContainsKey(transform.GetInstanceID()))
            {

                receivedDict.Add(transform.GetInstanceID(), 0);
                if (_backwardUnloadingStation != null)
                {
                    if (_loadingStation)
                    {
                        if (_backwardUnloadingStation._loadingStation)
                        {
                            _backwardUnloadingStation.SendSelectObjectBackward(selectObject, receivedDict);
                        }
                    }
                    else
                    {
                        if (!_backwardUnloadingStation._loadingStation)
                        {
                            _backwardUnloadingStation.SendSelectObjectBackward(selectObject, receivedDict);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks that something is working with this station's box. Setting true always restarts the
    /// countdown at _hasRobotInteractingTimerSet, even when the flag is already true. Setting false
    /// leaves the timer where it was; FixedUpdateBehavior resets it when the countdown expires.
    /// While the flag is true, an unloading front end reports an untyped box instead of destroying
    /// it.
    /// </summary>
    public bool _hasRobotInteracting
    {
        get { return _HasRobotInteracting; }
        set
        {
            if(value)
            {
                _HasRobotInteracting = true;
                _hasRobotInteractingTimer = _hasRobotInteractingTimerSet;
            }
            else
            {
                _HasRobotInteracting = false;
            }
            
        }
    }


    

    /// <summary>
    /// Detaches this station from its claw track. If the track's root holds a ClawTrackCollection,
    /// all three load-station slots on every track in it are cleared, not only this station's slot.
    /// The switch then clears the matching slot on the station's own track, which is what applies
    /// when there is no collection. Both fields are reset even when no track was assigned.
    /// </summary>
    public void UnregisterWithClawTrack()
    {
        if(_myClawTrack != null)
        {
            if(_myClawTrack.transform.root.GetComponent<ClawTrackCollection>() != null)
            {
                foreach (ClawTrack iTrack in _myClawTrack.transform.root.GetComponent<ClawTrackCollection>()._containedTracks)
                {
                    if(iTrack != null)
                    {
                        iTrack._frontloadStation = null;
                        iTrack._middleloadStation = null;
                        iTrack._backloadStation = null;
                    }
                }
            }

            // For example, a count of 2 nulls _middleloadStation.
            switch(_loadStationClawTrackCount)
            {
                case 1:
                    _myClawTrack._frontloadStation = null;
                    break;
                case 2:
                    _myClawTrack._middleloadStation = null;
                    break;
                case 3:
                    _myClawTrack._backloadStation = null;
                    break;
            }

            
        }

        _myClawTrack = null;
        _loadStationClawTrackCount = 0;
    }

    /// <summary>
    /// Turning on re-reports only a line end and hides _offModel. A line end is a loading station
    /// with no backward neighbour, or an unloading station with no forward neighbour. Turning off
    /// unreports and shows _offModel. The stored value changes only at the end, so any ReportToGM
    /// call made here sees _on as it was before this set.
    /// </summary>
    [HideInInspector]
    public bool _on
    {
        get { return _onValue; }
        set
        {
            if (value)
            {
                if (_loadingStation)
                {
                    if (_backwardUnloadingStation == null)
                    {
                        ReportToGM();
                    }
                }
                else
                {
                    if (_forwardUnloadingStation == null)
                    {
                        ReportToGM();
                    }
                }

                if (_offModel != null)
                {
                    _offModel.gameObject.SetActive(false);
                }
            }
            else
            {
                UnreportGM();

                if (_offModel != null)
                {
                    _offModel.gameObject.SetActive(true);

                    _offModel.GetComponent<MeshRenderer>().enabled = true;
                }

            }

            _onValue = value;
        }
    }


    /// <summary>
    /// Advances the scroll texture only on an unloading line's front end (no forward neighbour),
    /// and not while a box is sinking or the destroy animation plays. If the end model's swap
    /// renderer is active, the swap material and its mini copy move; otherwise the default material
    /// does. Inside a building, scrolling needs the building to render its interior and the
    /// renderer to be enabled. Outside one, the renderer must be visible to some camera.
    /// </summary>
    void Scroll()
    {
        if (!_loadingStation)
        {
            if (_forwardUnloadingStation == null)
            {
                if (_scrollMeshRenderer != null)
                {
                    if (!_loadingStation)
                    {
                        if (!_sinkDestroyBox && (_destroyAnimation == null || !_destroyAnimation.isPlaying))
                        {

                            // An active swap renderer means CheckBackOrFront has put the end model
                            // in place.
                            if (_scrollMeshRendererSwap.gameObject.activeSelf)
                            {
                                if (_myMesh._myBuilding != null)
                                {
                                    if (_myMesh._myBuilding._renderingInterior && _scrollMeshRendererSwap.enabled)
                                    {
                                        _scrollMatSwap.SetTextureOffset("_MainTex", _scrollMatSwap.GetTextureOffset("_MainTex") + _scrollVector);
                                        _scrollMatSwapMini.SetTextureOffset("_MainTex", _scrollMatSwapMini.GetTextureOffset("_MainTex") + _scrollVector);
                                    }
                                }
                                else if (_scrollMeshRendererSwap.isVisible)
                                {
                                    _scrollMatSwap.SetTextureOffset("_MainTex", _scrollMatSwap.GetTextureOffset("_MainTex") + _scrollVector);
                                    _scrollMatSwapMini.SetTextureOffset("_MainTex", _scrollMatSwapMini.GetTextureOffset("_MainTex") + _scrollVector);
                                }
                            }
                            else
                            {
                                if (_myMesh._myBuilding != null)
                                {
                                    if (_myMesh._myBuilding._renderingInterior && _scrollMeshRenderer.enabled)
                                    {
                                        _scrollMat.SetTextureOffset("_MainTex", _scrollMat.GetTextureOffset("_MainTex") + _scrollVector);
                                    }
                                }
                                else if (_scrollMeshRenderer.isVisible)
                                {
                                    _scrollMat.SetTextureOffset("_MainTex", _scrollMat.GetTextureOffset("_MainTex") + _scrollVector);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (_scrollMeshRendererSwap.gameObject.activeSelf)
                        {
                            if (_myMesh._myBuilding != null)
                            {
                                if (_myMesh._myBuilding._renderingInterior && _scrollMeshRendererSwap.enabled)
                                {
                                    _scrollMatSwap.SetTextureOffset("_MainTex", _scrollMatSwap.GetTextureOffset("_MainTex") + _scrollVector);
                                }
                            }
                            else if (_scrollMeshRendererSwap.isVisible)
                            {
                                _scrollMatSwap.SetTextureOffset("_MainTex", _scrollMatSwap.GetTextureOffset("_MainTex") + _scrollVector);
                            }
                        }
                        else
                        {
                            if (_myMesh._myBuilding != null)
                            {
                                if (_myMesh._myBuilding._renderingInterior && _scrollMeshRenderer.enabled)
                                {
                                    _scrollMat.SetTextureOffset("_MainTex", _scrollMat.GetTextureOffset("_MainTex") + _scrollVector);
                                }
                            }
                            else if (_scrollMeshRenderer.isVisible)
                            {
                                _scrollMat.SetTextureOffset("_MainTex", _scrollMat.GetTextureOffset("_MainTex") + _scrollVector);
                            }
                        }
                    }
                }
            }
        }
    }



    void Start()
    {
        StartFunctionInvoke();
	}

    /// <summary>
    /// Records the frame and schedules StartFrameCountDelay, so that StartFunction runs on a later
    /// frame than Start.
    /// </summary>
    void StartFunctionInvoke()
    {
        _invokeCallFrame = Time.frameCount;

        Invoke("StartFrameCountDelay", .01f);
    }
    /// <summary>
    /// Runs StartFunction once Time.frameCount is past the recorded frame, and otherwise checks
    /// again after 0.1 s. For example, after Start in frame 100, a check that still finds frame 100
    /// retries, and the first check in frame 101 or later proceeds.
    /// </summary>
    void StartFrameCountDelay()
    {
        if (Time.frameCount > _invokeCallFrame)
        {
            StartFunction();
        }

        else
        {
            Invoke("StartFrameCountDelay", .1f);
        }
    }
    /// <summary>
    /// Per-station setup, in order: instance the scroll materials, find the ConveyorManagerRunner
    /// and facing transform above, fetch the GoalManager, and link neighbours. Then set the box
    /// rest position, poke claw tracks, register with the runner and mesh system, and sort out line
    /// ends and inherited settings. Last come covers, highlights, scroll combining and startup
    /// defaults. Linking must come before the end checks and inheritance, because those walk the
    /// links.
    /// </summary>
    void StartFunction()
    {
        if (!_loadingStation)
        {

            if (_scrollMeshRenderer != null)
            {
                _scrollMeshRenderer.materials[0] = Instantiate(_scrollMeshRenderer.materials[0]);
                _scrollMeshRendererSwap.materials[0] = Instantiate(_scrollMeshRendererSwap.materials[0]);
                _scrollMeshRendererSwapMini.materials[0] = Instantiate(_scrollMeshRendererSwapMini.materials[0]);
                _scrollMat = _scrollMeshRenderer.materials[0];
                _scrollMatSwap = _scrollMeshRendererSwap.materials[0];
                _scrollMatSwapMini = _scrollMeshRendererSwapMini.materials[0];
            }
        }
        else
        {
            if (_scrollMeshRenderer != null)
            {
                _scrollMeshRenderer.materials[0] = Instantiate(_scrollMeshRenderer.materials[0]);
                _scrollMeshRendererSwap.materials[0] = Instantiate(_scrollMeshRendererSwap.materials[0]);
                _scrollMat = _scrollMeshRenderer.materials[0];
                _scrollMatSwap = _scrollMeshRendererSwap.materials[0];
            }
        }

        RaycastHit hitter;

        // Casts a ray straight up for up to 60 units on _ceilingCastMask. The hit's
        // ConveyorManagerRunner, if any, supplies the direction transforms.
        if (Physics.Raycast(transform.position, Vector3.up, out hitter, 60f, _ceilingCastMask))
        {
            _conveyorManagerRunner = hitter.transform.GetComponent<ConveyorManagerRunner>();
        }

        if (_conveyorManagerRunner != null)
        {
            // A facing within 2 degrees of +x picks east, of -x west, and of +z north. Every other
            // facing, including tilted ones, falls through to south.
            if (Vector3.Angle(transform.forward, Vector3.right) < 2f)
            {
                _myFaceDirectionTransform = _conveyorManagerRunner._eastTransform;
            }
            else if (Vector3.Angle(transform.forward, -Vector3.right) < 2f)
            {
                _myFaceDirectionTransform = _conveyorManagerRunner._westTransform;
            }
            else if (Vector3.Angle(transform.forward, Vector3.forward) < 2f)
            {
                _myFaceDirectionTransform = _conveyorManagerRunner._northTransform;
            }
            else
            {
                _myFaceDirectionTransform = _conveyorManagerRunner._southTransform;
            }

        }


        _manager = Camera.main.GetComponent<GoalManager>();

        if (_findOtherConveyorUnloadingStations)
        {
            CheckForForwardBackward();
        }


        _stationaryVector = new Vector3(0, _boxAboveDistance, 0);

        CheckForClawTrack();


        _myRunner = Camera.main.transform.GetComponent<ConveyorLoadStationRunner>();

        // Registered under this transform's instance ID. Dictionary.Add throws if that key is
        // already present.
        _myRunner._trainDict.Add(transform.GetInstanceID(), this);


        // Only stations with _playerMade false register their mesh here.
        if (!_playerMade && _myMesh != null)
        {
            _myMesh.RegisterMesh();
        }

        // Both steps walk the neighbour links, and CheckInheritanceAndSpread reads
        // _createdThisFrame, which is cleared only after them.
        if (_myHoverObjects != null)
        {
            CheckBackOrFront();
            CheckInheritanceAndSpread();
        }

        // From here on, this station counts as pre-existing when later neighbours decide who
        // inherits settings from whom.
        _createdThisFrame = false;

       
        SetRedCoverValues();

        SetSelectionAndHighlightObject();

        SetScrollCombine();

        if (!_isTruckLoadStation)
        {
            // Startup defaults apply only when both line ends exist and share this station's
            // _creationIDTime, and never to stations loaded from a save. A loading station gets an
            // empty type list at priority 0, an unloading one its own types at priority 0.
            // Priority 0 turns the station off, and the startup spread copies that along the line.
            // For example, a fresh three-station unloading line with matching IDs ends up off but
            // keeps its type list.
            if (GetFrontMostStation() != null && GetBackMostStation() != null && GetFrontMostStation()._creationIDTime == _creationIDTime && GetBackMostStation()._creationIDTime == _creationIDTime)
            {
                if (_loadingStation && !_loadedFromSave)
                {
                    List<string> testStrings = new List<string>();

                    SetPriorityAndTypeStartup(testStrings, 0);
                    
                }
                else
                {
                    if (!_loadingStation && !_loadedFromSave)
                    {
                        SetPriorityAndTypeStartup(_allPossibleItemTypes, 0);
                    }
                }
            }

            CheckForAudioReigsterSurround();
        }


        


    }



    /// <summary>
    /// Keeps one active audio register per parent among nearby stations. If any other station
    /// within 6 units has an active register with the same parent as this one, this register
    /// switches off; if none is found, it switches on. For example, A checks first, finds nothing
    /// and stays on; B then finds A active and switches off. The check only runs for stations with
    /// _combinesAudioRegister, a register and a scroll renderer.
    /// </summary>
    public void CheckForAudioReigsterSurround()
    {
        if (_combinesAudioRegister && _audioRegisterTransform != null && _scrollMeshRenderer != null)
        {
            bool shouldActivate = false;

            // No layer mask is given, so every collider in range is tested. The station component
            // is read from the collider's own transform.
            foreach (Collider iCollider in Physics.OverlapSphere(transform.position, _combineAudioRadius))
            {
                if (iCollider.transform.GetInstanceID() != transform.GetInstanceID())
                {
                    ConveyorUnloadingStation thisRobot = iCollider.transform.GetComponent<ConveyorUnloadingStation>();

                    if (thisRobot != null && thisRobot._audioRegisterTransform != null && thisRobot._audioRegisterTransform.gameObject.activeSelf && thisRobot._audioRegisterTransform.parent != null && _audioRegisterTransform.parent != null && thisRobot._audioRegisterTransform.parent.GetInstanceID() == _audioRegisterTransform.parent.GetInstanceID())
                    {
                        shouldActivate = true;
                        break;
                    }
                }
            }

            if (shouldActivate)
            {
                _audioRegisterTransform.gameObject.SetActive(false);
            }
            else
            {
                _audioRegisterTransform.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Walks forward through same-kind neighbours that have _myHoverObjects and returns the last
    /// one reached. It returns null only when this station has no forward neighbour and no hover
    /// objects, so a station that has hover objects always gets a result. For example, in loading
    /// L1 to L2 to L3 followed by an unloading U, a call on L1 returns L3.
    /// </summary>
    public ConveyorUnloadingStation GetFrontMostStation()
    {
        if (_forwardUnloadingStation == null)
        {
            if (_myHoverObjects != null)
            {
                return this;
            }
            else
            {
                return null;
            }
        }
        else
        {
            if (_forwardUnloadingStation._myHoverObjects != null)
            {
                if (_forwardUnloadingStation._loadingStation && _loadingStation || !_forwardUnloadingStation._loadingStation && !_loadingStation)
                {
                    return _forwardUnloadingStation.GetFrontMostStation();
                }
                else
                {
                    return this;
                }
            }


            return this;
        }
    }

    /// <summary>
    /// Same forward walk as GetFrontMostStation, but it steps only onto neighbours with
    /// _combinesScrollers. Returns null when this station has neither a forward neighbour nor the
    /// flag.
    /// </summary>
    public ConveyorUnloadingStation GetFrontMostStationCombineScrollers()
    {
        if (_forwardUnloadingStation == null)
        {
            if (_combinesScrollers)
            {
                return this;
            }
            else
            {
                return null;
            }
        }
        else
        {
            if (_forwardUnloadingStation._combinesScrollers)
            {
                if (_forwardUnloadingStation._loadingStation && _loadingStation || !_forwardUnloadingStation._loadingStation && !_loadingStation)
                {
                    
                    return _forwardUnloadingStation.GetFrontMostStationCombineScrollers();
                }
                else
                {
                    return this;
                }
            }


            return this;
        }
    }

    /// <summary>
    /// Backward counterpart of GetFrontMostStationCombineScrollers: null only when there is no
    /// backward neighbour and this station lacks the flag.
    /// </summary>
    public ConveyorUnloadingStation GetBackMostStationCombineScrollers()
    {
        if (_backwardUnloadingStation == null)
        {
            if (_combinesScrollers)
            {
                return this;
            }
            else
            {
                return null;
            }
        }
        else
        {
            if (_backwardUnloadingStation._combinesScrollers)
            {
                if (_backwardUnloadingStation._loadingStation && _loadingStation || !_backwardUnloadingStation._loadingStation && !_loadingStation)
                {
                    return _backwardUnloadingStation.GetBackMostStationCombineScrollers();
                }
                else
                {
                    return this;
                }  
            }


            return this;
        }
    }
    /// <summary>
    /// Rebuilds the hover and selection highlights for the whole line from its front-most station.
    /// With no hover object present, both are built with the current Time.time as their timestamp.
    /// Otherwise the two comparisons amount to "timestamp differs from now", and in that case the
    /// old hover and selection objects are detached, destroyed and rebuilt. Time.time is constant
    /// within a frame, so an object whose _timeStamp equals this frame's value is kept.
    /// </summary>
    public void SetSelectionAndHighlightObject()
    {
        if (_myHoverObjects != null)
        {

            float timeStamp = Time.time;

            if (_myPlayerSelectionAndHover != null)
            {
                if (_myPlayerSelectionAndHover._hoverObject == null)
                {
                  

                    // true builds the hover highlight and false the selection highlight, both with
                    // the same timestamp.
                    GetFrontMostStation()._myHoverObjects.SelectAndCollectScrollObjects(true, timeStamp);

                    GetFrontMostStation()._mySelectObjects.SelectAndCollectScrollObjects(false, timeStamp);
                }
                else
                {
                    if (_myPlayerSelectionAndHover._hoverObject.GetComponent<CLSHighlightConstructor>()._timeStamp > timeStamp || _myPlayerSelectionAndHover._hoverObject.GetComponent<CLSHighlightConstructor>()._timeStamp < timeStamp)
                    {

                        if (_myPlayerSelectionAndHover != null)
                        {
                            if (_myPlayerSelectionAndHover._hoverObject != null)
                            {
                                _myPlayerSelectionAndHover._hoverObject.GetComponent<CLSHighlightConstructor>().DetachMyChildren();
                            }

                            if (_myPlayerSelectionAndHover._selectionObject != null)
                            {
                                _myPlayerSelectionAndHover._selectionObject.GetComponent<CLSHighlightConstructor>().DetachMyChildren();
                            }
                        }

                        if (_myPlayerSelectionAndHover != null)
                        {
                            if (_myPlayerSelectionAndHover._hoverObject != null)
                            {
                                Destroy(_myPlayerSelectionAndHover._hoverObject.gameObject);
                            }

                            if (_myPlayerSelectionAndHover._selectionObject != null)
                            {
                                Destroy(_myPlayerSelectionAndHover._selectionObject.gameObject);
                            }
                        }
                        



                        GetFrontMostStation()._myHoverObjects.SelectAndCollectScrollObjects(true, timeStamp);

                        GetFrontMostStation()._mySelectObjects.SelectAndCollectScrollObjects(false, timeStamp);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Swaps between the default model and the end model depending on whether this station is its
    /// line's reporting end, then refreshes its neighbours and the red covers. It runs at most once
    /// per frame per station. Neighbour calls pass 0, so the inner block always runs for them, and
    /// the frame stamp is what ends the mutual recursion. For example, with loading L1 to L2, a
    /// call on L2 stamps it and recurses into L1. L1 swaps to the end model, reports, and calls L2,
    /// which returns at once.
    /// </summary>
    public void CheckBackOrFront(int callPass = 0)
    {
        if (Time.frameCount != _lastCheckedBackOrFrontFrame)
        {
            _lastCheckedBackOrFrontFrame = Time.frameCount;

            // Names the GameObject after its transform's instance ID on each run, which gives
            // every station a distinct name.
            transform.name = transform.GetInstanceID().ToString();




            if (callPass < 2)
            {
                callPass ++;




                if (_scrollMeshRendererSwap != null && _myMesh != null && _modelSwapActive)
                {
                    if (_loadingStation)
                    {
                        // Loading back end: hide the default mesh and scroll renderer, show the
                        // end model, and report as a destination. This swap repeats on every run,
                        // while the restore below only happens if the default mesh was hidden.
                        if (_backwardUnloadingStation == null)
                        {

                            _myMesh.gameObject.SetActive(false);
                            _scrollMeshRenderer.gameObject.SetActive(false);
                            _swapModel.gameObject.SetActive(true);
                            _scrollMeshRendererSwap.gameObject.SetActive(true);

                            _myMesh.TransformSwap(_swapModel, false, true);


                            ReportToGM();
                        }
                        else
                        {

                            // Not an end: restore the default model only if it had been swapped
                            // out, so repeated checks change nothing.
                            if (!_myMesh.gameObject.activeSelf)
                            {
                                _myMesh.gameObject.SetActive(true);
                                _scrollMeshRenderer.gameObject.SetActive(true);
                                _swapModel.gameObject.SetActive(false);
                                _scrollMeshRendererSwap.gameObject.SetActive(false);


                                _myMesh.TransformSwap(_swapModel, true, true);
                            }
                        }

                        if (_backwardUnloadingStation != null)
                        {
                            _backwardUnloadingStation.CheckBackOrFront(0);
                        }

                        if (_forwardUnloadingStation != null)
                        {
                            _forwardUnloadingStation.CheckBackOrFront(0);
                        }



                    }
                    else
                    {

                        // Unloading front end: same swap as the loading end, but the mini scroll
                        // renderer is also shown and its ShouldEnableRenderer is told to enable.
                        // The report then offers any held box.
                        if (_forwardUnloadingStation == null)
                        {

                            _scrollMeshRendererSwapMini.transform.GetComponent<ShouldEnableRenderer>()._shouldEnable = true;

                            _myMesh.gameObject.SetActive(false);
                            _swapModel.gameObject.SetActive(true);
                            _scrollMeshRenderer.gameObject.SetActive(false);
                            _scrollMeshRendererSwap.gameObject.SetActive(true);
                            _scrollMeshRendererSwapMini.gameObject.SetActive(true);

                            _myMesh.TransformSwap(_swapModel, false, false);

                            ReportToGM();
                        }
                        else
                        {

                            if (!_myMesh.gameObject.activeSelf)
                            {
                                _scrollMeshRendererSwapMini.transform.GetComponent<ShouldEnableRenderer>()._shouldEnable = false;

                                _myMesh.gameObject.SetActive(true);
                                _swapModel.gameObject.SetActive(false);
                                _myMesh.TransformSwap(_swapModel, true, false);
                                _scrollMeshRenderer.gameObject.SetActive(true);
                                _scrollMeshRendererSwap.gameObject.SetActive(false);
                                _scrollMeshRendererSwapMini.gameObject.SetActive(false);



                            }



                        }

                        if (_forwardUnloadingStation != null)
                        {
                            _forwardUnloadingStation.CheckBackOrFront(0);
                        }

                        if (_backwardUnloadingStation != null)
                        {
                            _backwardUnloadingStation.CheckBackOrFront(0);
                        }
                    }


                }



            }

            // The covers follow whichever model is now active.
            SetRedCoverValues();

        }









    }



    /// <summary>
    /// Asks every ClawTrack within a 0.2-unit sphere, 4.5 units above the station, to re-run its
    /// load-station search. Refiner stations skip this, and the station assigns no track itself.
    /// </summary>
    public void CheckForClawTrack()
    {
        if (!_refinerStation)
        {
            foreach (Collider iCollider in Physics.OverlapSphere(transform.position + Vector3.up * 4.5f, .2f, _clawTrackMask))
            {
                ClawTrack thisTrack = iCollider.transform.GetComponent<ClawTrack>();

                if (thisTrack != null)
                {
                    thisTrack.CheckForLoadStation();
                }
            }
        }




    }

    /// <summary>
    /// Truck variant: one upward ray of up to 10 units, and only the first ClawTrack hit is asked
    /// to re-check.
    /// </summary>
    public void CheckForClawTrackFromTruck()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.up, out hit, 10f, _clawTrackMask))
        {
            ClawTrack thisTrack = hit.transform.GetComponent<ClawTrack>();

            if (thisTrack != null)
            {
                thisTrack.CheckForLoadStation();
            }
        }
    }


    /// <summary>
    /// Takes a box if this station is empty. It parents the box at the rest position, clears the
    /// push and interaction flags, unreports, and adds the box's renderers to the building found by
    /// _myFactoryFinder. Because the box sits at local z 0, it counts as arrived and does not
    /// slide. Otherwise the first empty truck-loader peer takes it the same way, without the
    /// building step. Returns false only when this station and every peer are full.
    /// </summary>
    public bool PlaceBoxOn(Box receiveBox)
    {
        if (_myBox == null)
        {
            _myBox = receiveBox;
            _myBox.transform.SetParent(transform);
            _myBox.transform.localPosition = _stationaryVector;



            _pushingMyBoxForward = false;
            _hasRobotInteracting = false;

            UnreportGM();


            if (_myFactoryFinder != null)
            {
                _myFactoryFinder.FindBuilding();

                _myBox.AddVariableMeshRenderersToBuilding(_myFactoryFinder._myBuilding);
            }

            


            return true;
        }
        else
        {
            foreach (ConveyorUnloadingStation iPeer in _myTruckLoaderPeers)
            {
                if (iPeer._myBox == null)
                {
                    iPeer._myBox = receiveBox;
                    iPeer._myBox.transform.SetParent(iPeer.transform);
                    iPeer._myBox.transform.localPosition = iPeer._stationaryVector;



                    iPeer._pushingMyBoxForward = false;
                    iPeer._hasRobotInteracting = false;

                    iPeer.UnreportGM();
                    return true;
                }
            }
        }

        return false;





    }


    /// <summary>
    /// Hands out the held box. The GoalManager's bring-from entry for this station is removed under
    /// the box's type and the current _reportPriority, keyed by this transform's instance ID; an
    /// entry made under a different priority stays. _myBox must be set, because its type is read
    /// first.
    /// </summary>
    public Box RemoveBox()
    {
        Box returnBox = _myBox;

        if (_manager._bringFromTypeDict.ContainsKey(_myBox._itemType))
        {
            if (_manager._bringFromTypeDict[_myBox._itemType].ContainsKey(_reportPriority))
            {
                if (_manager._bringFromTypeDict[_myBox._itemType][_reportPriority].ContainsKey(transform.GetInstanceID()))
                {
                    _manager._bringFromTypeDict[_myBox._itemType][_reportPriority].Remove(transform.GetInstanceID());
                }

            }
        }
        _myBox.RemoveVariableMeshRenderersFromBuilding(null);
        _myBox = null;

        _reportedToGM = false;

        // Left true while the station is empty. For an unloading station, the next working step
        // with no box clears it.
        _pushingMyBoxForward = true;

        _hasRobotInteracting = false;

        return returnBox;
    }


    public void UnreportCurrentSettings()
    {
       
    }


    /// <summary>
    /// Decides whether the held box may move to the forward neighbour. It needs a forward
    /// neighbour, which is read without a null check. That neighbour must be empty and unpaused,
    /// feeding must be enabled here, and this station must hold a box. The neighbour must also
    /// accept pushes from this kind; then this station's own flag for the neighbour's kind is
    /// returned. For example, loading onto unloading needs the neighbour's _allowLoadPushOntoMe and
    /// returns this station's _pushOntoUnload.
    /// </summary>
    bool AllowPushForward()
    {
        bool returnResult = false;

       

        if (_forwardUnloadingStation._myBox == null && !_forwardUnloadingStation._clawPaused && _shouldFeedForward && _myBox != null)
        {
            if (_loadingStation)
            {
                if (_forwardUnloadingStation._allowLoadPushOntoMe)
                {
                    if (_forwardUnloadingStation._loadingStation)
                    {
                        return _pushOntoLoad;
                    }
                    else
                    {
                        return _pushOntoUnload;
                    }
                }
            }
            else
            {
                if (_forwardUnloadingStation._allowUnloadPushOntoMe)
                {
                    if (_forwardUnloadingStation._loadingStation)
                    {
                        return _pushOntoLoad;
                    }
                    else
                    {
                        return _pushOntoUnload;
                    }
                }
               
            }
            
            
        }

        return returnResult;
    }

    /// <summary>
    /// Moves the box to the forward neighbour without any checks. SetParent keeps the world
    /// position, so the box now sits behind the neighbour's origin with negative local z, and the
    /// neighbour's FixedUpdateBehavior slides it in. For example, with stations one unit apart at
    /// unit scale, local z is about -1, which takes roughly a third of a second at 3 units/s.
    /// </summary>
    public void PushBoxForwardAllowed()
    {
        _forwardUnloadingStation._myBox = _myBox;
        _myBox.transform.SetParent(_forwardUnloadingStation.transform);
        _myBox = null;
        _pushingMyBoxForward = true;
    }

    /// <summary>
    /// Checked form of the transfer: the box only moves when AllowPushForward agrees.
    /// </summary>
    public void PushBoxForward()
    {
        if (AllowPushForward())
        {

            _forwardUnloadingStation._myBox = _myBox;
            _myBox.transform.SetParent(_forwardUnloadingStation.transform);
            _myBox = null;
            _pushingMyBoxForward = true;
        }
    }

    void PushBoxBackward()
    {
        _forwardUnloadingStation._myBox = _myBox;
        _myBox.transform.SetParent(_forwardUnloadingStation.transform);
        _myBox = null;


        _pushingMyBoxForward = true;
    }

    /// <summary>
    /// Starts destroying the held box. If the end model's renderer is enabled and seen by a camera,
    /// the box sinks: the station pauses, marks robot interaction (restarting its timer), zeroes
    /// the fall speed and plays the optional animation, and FixedUpdateBehavior finishes the job.
    /// Otherwise the box is reset and dropped at once, with no sinking.
    /// </summary>
    public void PlayDestroyAnimation()
    {
        if (_swapModel.GetComponent<MeshRenderer>().enabled && _swapModel.GetComponent<MeshRenderer>().isVisible)
        {
            _sinkDestroyBox = true;

            if (_destroyAnimation != null)
            {
                _destroyAnimation.Play();
            }

            
            _clawPaused = true;
            _hasRobotInteracting = true;
            _boxVelocity = 0;
        }
        else
        {
            _myBox.Reset();
            _myBox = null;
        }
    }

    /// <summary>
    /// Casts a ray straight up for up to 80 units on the ceiling mask and returns the
    /// FactoryBuilding on whatever it hits, or null.
    /// </summary>
    public FactoryBuilding GetBuildingInside()
    {
        RaycastHit buildHit;
        if (Physics.Raycast(transform.position, Vector3.up, out buildHit, 80f, _ceilingCastMask))
        {
            return buildHit.transform.GetComponent<FactoryBuilding>();
        }

        return null;
    }

    /// <summary>
    /// Counts this station plus the same-kind stations behind it, so any station returns at least
    /// 1. For example, three loading stations in a row give 3 from the front one and 1 from the
    /// back one.
    /// </summary>
    public int CountFrontToBack()
    {
        if (_backwardUnloadingStation != null)
        {
            if (_backwardUnloadingStation._loadingStation && _loadingStation || !_backwardUnloadingStation._loadingStation && !_loadingStation)
            {
                return _backwardUnloadingStation.CountFrontToBack() + 1;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Gathers the line's scroll meshes and hands them to a StaticMeshCombineMaster. It is skipped
    /// when this station has no scroll renderer, or was already stamped this frame by an earlier
    /// call or a collect walk. The building comes from the front-most combiner's default scroll
    /// mesh, then its swap mesh, then an upward ray. Failing all three, the same order is tried on
    /// the back-most combiner, and failing that the master on the main camera is used.
    /// </summary>
    public void SetScrollCombine()
    {
        if (_scrollMeshRenderer != null)
        {
            if (_lastCombinedFrameID != Time.frameCount.ToString())
            {
                
                _lastCombinedFrameID = Time.frameCount.ToString();

                List<TrainMesh> tempList = new List<TrainMesh>();

                ConveyorUnloadingStation frontMostCombiner = GetFrontMostStationCombineScrollers();

                ConveyorUnloadingStation backMostCombiner = GetBackMostStationCombineScrollers();

                FactoryBuilding foundBuilding = null;

                if (frontMostCombiner._defaultScrollMesh._myBuilding != null)
                {
                    foundBuilding = frontMostCombiner._defaultScrollMesh._myBuilding;
                }
                else if (frontMostCombiner._swapScrollMesh._myBuilding != null)
                {
                    foundBuilding = frontMostCombiner._swapScrollMesh._myBuilding;
                }
                else
                {
                    foundBuilding = frontMostCombiner.GetBuildingInside();
                }



                if (foundBuilding != null)
                {
                    // The front-most station walks backward and the back-most walks forward, and
                    // both stamp each visited station's frame ID.
                    frontMostCombiner.CollectScrollTrainMeshesBackwards(tempList, _creationIDTime);
                    backMostCombiner.CollectScrollTrainMeshesForwards(tempList, _creationIDTime);

                    AddCollectedMeshesToStaticMeshCombineMaster(tempList, foundBuilding.transform.GetComponent<StaticMeshCombineMaster>());
                    
                }
                else
                {

                    if (backMostCombiner._defaultScrollMesh._myBuilding != null)
                    {
                        foundBuilding = backMostCombiner._defaultScrollMesh._myBuilding;
                    }
                    else if (backMostCombiner._swapScrollMesh._myBuilding != null)
                    {
                        foundBuilding = backMostCombiner._swapScrollMesh._myBuilding;
                    }
                    else
                    {
                        foundBuilding = backMostCombiner.GetBuildingInside();
                    }

                  
                    if (foundBuilding != null)
                    {
                        
                        frontMostCombiner.CollectScrollTrainMeshesBackwards(tempList,_creationIDTime);
                        backMostCombiner.CollectScrollTrainMeshesForwards(tempList, _creationIDTime);
                        AddCollectedMeshesToStaticMeshCombineMaster(tempList, foundBuilding.transform.GetComponent<StaticMeshCombineMaster>());
                    }
                    else
                    {
                        frontMostCombiner.CollectScrollTrainMeshesBackwards(tempList, _creationIDTime);
                        backMostCombiner.CollectScrollTrainMeshesForwards(tempList, _creationIDTime);

                        

                        AddCollectedMeshesToStaticMeshCombineMaster(tempList, Camera.main.transform.GetComponent<StaticMeshCombineMaster>());





                    }
                    
                }


            }
        }
    }

    /// <summary>
    /// Adds this station's scroll TrainMesh, plus the swap one for loading stations, then continues
    /// backward while the next station has a scroll renderer, whatever its kind. An unloading
    /// station with no forward neighbour adds nothing and records _setStaticMeshCombiner as false.
    /// Stamping the frame ID makes SetScrollCombine on any visited station return early this frame.
    /// </summary>
    public void CollectScrollTrainMeshesBackwards(List<TrainMesh> collectedMeshes, string requestCreationIDTime)
    {
        _lastCombinedFrameID = Time.frameCount.ToString();

        _setStaticMeshCombiner = true;

        if (_forwardUnloadingStation != null || _loadingStation)
        {
            if (!_loadingStation)
            {
                if (_scrollMeshRenderer != null)
                {
                    collectedMeshes.Add(_scrollMeshRenderer.transform.GetComponent<TrainMesh>());
                }
            }
            else
            {
                if (_scrollMeshRenderer != null)
                {
                    collectedMeshes.Add(_scrollMeshRenderer.transform.GetComponent<TrainMesh>());
                }

                if (_scrollMeshRendererSwap != null)
                {
                    collectedMeshes.Add(_scrollMeshRendererSwap.transform.GetComponent<TrainMesh>());
                }
            }
        }
        else
        {
            _setStaticMeshCombiner = false;
        }
        

        if (_backwardUnloadingStation != null)
        {
            if (_backwardUnloadingStation._scrollMeshRenderer != null)
            {
                _backwardUnloadingStation.CollectScrollTrainMeshesBackwards(collectedMeshes, requestCreationIDTime);
            }
        }

        

    }

    /// <summary>
    /// Forward counterpart of CollectScrollTrainMeshesBackwards. It uses the same inclusion rules
    /// and continues through forward neighbours that have a scroll renderer.
    /// </summary>
    public void CollectScrollTrainMeshesForwards(List<TrainMesh> collectedMeshes, string requestCreationIDTime)
    {
        _lastCombinedFrameID = Time.frameCount.ToString();

        _setStaticMeshCombiner = true;

        if (_forwardUnloadingStation != null || _loadingStation)
        {
            if (!_loadingStation)
            {
                if(_scrollMeshRenderer != null)
                {
                    collectedMeshes.Add(_scrollMeshRenderer.transform.GetComponent<TrainMesh>());
                }
            }
            else
            {
                if(_scrollMeshRenderer != null)
                {
                    collectedMeshes.Add(_scrollMeshRenderer.transform.GetComponent<TrainMesh>());
                }
            
                if(_scrollMeshRendererSwap != null)
                {
                    collectedMeshes.Add(_scrollMeshRendererSwap.transform.GetComponent<TrainMesh>());
                }
            }
        }
        else
        {
            _setStaticMeshCombiner = false;
        }


        if (_forwardUnloadingStation != null)
        {
            if(_forwardUnloadingStation._scrollMeshRenderer != null)
            {
                _forwardUnloadingStation.CollectScrollTrainMeshesForwards(collectedMeshes, requestCreationIDTime);
            }
        }

        





    }

    /// <summary>
    /// Passes the collected list to the chosen master and returns whatever
    /// AddMeshListReturnCombiners returns.
    /// </summary>
    public Dictionary<int, StaticMeshCombine> AddCollectedMeshesToStaticMeshCombineMaster(List<TrainMesh> collectedMeshes, StaticMeshCombineMaster foundMaster)
    {
        return foundMaster.AddMeshListReturnCombiners(collectedMeshes);
    }

    /// <summary>
    /// Per-step logic that advances by Time.fixedDeltaTime. First the interaction countdown runs.
    /// Then, for majority stations: unreport non-ends, advance any sinking box, and either handle
    /// arrival, consumption, destruction, reporting and pushing (unpaused) or run refiner work
    /// (paused), followed by Scroll. Finally every station unreports if off and drives refiner
    /// power effects.
    /// </summary>
    public void FixedUpdateBehavior()
    {
        if (_hasRobotInteracting)
        {
            // For example, a flag set with 10 s at 0.02 s steps clears on about the 501st call,
            // and the timer goes back to 10.
            _hasRobotInteractingTimer -= Time.fixedDeltaTime;

            if (_hasRobotInteractingTimer < 0f)
            {
                _hasRobotInteracting = false;
                _hasRobotInteractingTimer = _hasRobotInteractingTimerSet;
            }
        }

        if (_runsFixedUpdateBehaviorMajority)
        {
            // Only a line's reporting end may stay registered. A loading station with a backward
            // neighbour, or an unloading one with a forward neighbour, unreports on every step.
            // Truck load stations are exempt.
            if (!_isTruckLoadStation)
            {
                if (_loadingStation)
                {
                    if (_backwardUnloadingStation != null)
                    {
                        UnreportGM();
                    }
                }
                else
                {
                    if (_forwardUnloadingStation != null)
                    {
                        UnreportGM();
                    }
                }
            }

            

            // Sinking box: speed grows by 10 units/s each second, and the box drops by speed times
            // step. For example, at 0.02 s steps the speed is 0.2 after one step; after 25 steps
            // (0.5 s) it is 5, and the box is about 1.3 units lower. Cleanup resets the box,
            // unpauses and clears interaction once the animation stops, or at once when there is
            // no animation.
            if (_sinkDestroyBox)
            {
                _boxVelocity += _boxAcceleration * Time.fixedDeltaTime;
                _myBox.transform.position -= Vector3.up * _boxVelocity * Time.fixedDeltaTime;

                if (_destroyAnimation != null)
                {
                    if (!_destroyAnimation.isPlaying)
                    {
                        _myBox.Reset();
                        _myBox = null;
                        _sinkDestroyBox = false;
                        _clawPaused = false;
                        _hasRobotInteracting = false;
                    }
                }
                else
                {
                    _myBox.Reset();
                    _myBox = null;
                    _sinkDestroyBox = false;
                    _clawPaused = false;
                    _hasRobotInteracting = false;
                }

            }


            

            if (!_clawPaused)
            {

                // Refiner stations take work permission from their refiner building's power on
                // each step. Other stations keep _allowWork as it was set.
                if (_refinerStation)
                {
                    _allowWork = _myRefiner._myConsumer._myBuilding.DeterminePowerConnected();
                }

               

                if (_allowWork)
                {
                    _clawPaused = false;

                    if (_myBox != null)
                    {


                        // A loading station that holds a box is not a reported destination.
                        if (_loadingStation)
                        {
                            _reportedToGM = false;
                        }


                        // Negative local z means the box was just pushed here from behind. It
                        // moves 3 units per second along the station's forward direction. Once z
                        // reaches 0 it snaps to the rest position, and a powered refiner work
                        // station starts work on it. For example, from z of -1 at a 0.02 s step it
                        // arrives in about 17 steps.
                        if (_myBox.transform.localPosition.z < 0)
                        {
                            _pushingMyBoxForward = true;

                            _reportedToGM = false;

                            _myBox.transform.position = _myBox.transform.position + Time.fixedDeltaTime * 3f * transform.forward;

                            if (_myBox.transform.localPosition.z >= 0)
                            {
                                _myBox.transform.localPosition = _stationaryVector;

                                if (_refinerWorkStation && _myRefiner._myConsumer._myBuilding.DeterminePowerConnected())
                                {
                                    _myRefiner.BeginWorkOnBox(_myBox);
                                }
                            }
                        }



                        // A rocket base takes the box on the first working step, even mid-slide,
                        // so the checks below find no box.
                        if (_myRocketBase != null)
                        {
                            _myRocketBase.ConsumeBox(_myBox);
                            _myBox = null;
                        }





                        if (_myBox != null)
                        {
                            // Reached only when a box is at rest, so a box still sliding in is
                            // never pushed or reported.
                            if (_myBox.transform.localPosition.z >= 0 && !_clawPaused)
                            {
                                if (!_loadingStation)
                                {

                                    _pushingMyBoxForward = false;
                                    // Unloading front end. An untyped box, or any box when
                                    // _destroysAllCrates is set, is destroyed if destruction is
                                    // allowed and nothing is interacting. In every other case the
                                    // box is reported to the GoalManager as available. For
                                    // example, an untyped box arriving while _hasRobotInteracting
                                    // is true is reported, and the report call repeats on each
                                    // step until the box is taken.
                                    if (_forwardUnloadingStation == null)
                                    {
                                        if (_myBox._itemType == string.Empty || _destroysAllCrates)
                                        {
                                            if (_canDestroyBoxes && !_hasRobotInteracting)
                                            {
                                                PlayDestroyAnimation();
                                            }
                                            else
                                            {
                                                ReportToGM();
                                            }
                                        }
                                        else
                                        {
                                            ReportToGM();
                                        }


                                    }
                                    else
                                    {
                                        // Interior unloading station: the box moves on when the
                                        // forward neighbour is free, and PushBoxForward re-checks
                                        // the push permission flags.
                                        if (_forwardUnloadingStation._myBox == null && !_forwardUnloadingStation._clawPaused && _shouldFeedForward && _myBox != null)
                                        {
                                            PushBoxForward();
                                        }
                                    }
                                }
                                else
                                {
                                    // Loading station: push the box on when possible; otherwise
                                    // hold it and clear the moving flag. A loading front end
                                    // always holds its box.
                                    if (_forwardUnloadingStation != null)
                                    {

                                        if (_forwardUnloadingStation._myBox == null && !_forwardUnloadingStation._clawPaused && _shouldFeedForward)
                                        {
                                            PushBoxForward();
                                        }
                                        else
                                        {
                                            _pushingMyBoxForward = false;
                                        }
                                    }
                                    else
                                    {
                                        _pushingMyBoxForward = false;
                                    }
                                }
                            }
                        }

                    }
                    else
                    {
                        // An empty loading back end reports that it wants its item types. An empty
                        // unloading station only clears its moving flag.
                        if (_loadingStation)
                        {
                            if (_backwardUnloadingStation == null)
                            {
                                ReportToGM();
                            }
                        }
                        else
                        {
                            _pushingMyBoxForward = false;
                        }
                    }
                }



                else//if don't allow work
                {

                    // No power means the station pauses, and from the next step the paused branch
                    // below runs instead.
                    _clawPaused = true;
                }

               

                // The refiner animation starts only when the building is powered, the test mesh is
                // enabled and visible, a box is being worked and the animation is not already
                // playing.
                if (_refinerWorkStation && _myRefiner._myConsumer._myBuilding.DeterminePowerConnected() && _refinerTestRenderingMesh.isVisible && _refinerTestRenderingMesh.enabled)
                {
                    if (_myRefiner._boxWorkingOn != null && !_refinerAnimation.isPlaying)
                    {
                        _refinerAnimation.Play();
                    }
                    
                }


                // An empty unloading front end has nothing to offer, so its report is withdrawn.
                if (!_loadingStation && _forwardUnloadingStation == null && _myBox == null)
                {
                    UnreportGM();
                }

            }
            else
            {
                // Paused refiner work station: while powered, it counts the refiner's _workTime
                // down and calls CompleteWorkOnBox once the time drops below zero. For example, 2
                // s of work at 0.02 s steps completes on about the 101st step.
                if (_refinerWorkStation && _myRefiner._myConsumer._myBuilding.DeterminePowerConnected())
                {

                    if (_refinerTestRenderingMesh.isVisible && _refinerTestRenderingMesh.enabled)
                    {
                        if (_myRefiner._boxWorkingOn != null && !_refinerAnimation.isPlaying)
                        {
                            _refinerAnimation.Play();
                        }
                    }

                    _myRefiner._workTime -= Time.fixedDeltaTime;
                    if (_myRefiner._workTime < 0f)
                    {
                        _myRefiner.CompleteWorkOnBox(_myBox);
                    }
                }
                
            }




            // Scroll runs once per step, and only for majority stations.
            Scroll();
        }

        // An off station withdraws its report on every step, whatever its kind or position in the
        // line.
        if (!_on)
        {
            UnreportGM();
        }


        // Refiner building power drives the particles and the looping audio. When power is lost
        // after the refiner has run, the shutdown sound plays once; _hasBeenRunning is cleared
        // right after, so later unpowered steps skip it.
        if (_refinerWorkStation)
        {
            if (_myRefiner._myConsumer._myBuilding.DeterminePowerConnected())
            {
                _myRefiner._hasBeenRunning = true;
                _myRefiner.EnableParticle();

                if (!_myRefiner._loopAudio.gameObject.activeSelf)
                {
                    _myRefiner._loopAudio.gameObject.SetActive(true);
                }
            }
            else
            {
                _myRefiner.DisableParticle();
                if (_myRefiner._hasBeenRunning)
                {
                    Camera.main.transform.GetComponent<ShutDownAudioMain>().ShutDownAudio();
                }

                if (_myRefiner._loopAudio.gameObject.activeSelf)
                {
                    _myRefiner._loopAudio.gameObject.SetActive(false);
                }
                

                if (_myRefiner._operatingAudio.gameObject.activeSelf)
                {
                    _myRefiner._operatingAudio.gameObject.SetActive(false);
                }

                _myRefiner._hasBeenRunning = false;
            }
        }



    }



    /// <summary>
    /// Returns true if any station behind holds a box, following backward links across kinds, and
    /// false at the back of the line. For example, with a box only two stations back, the walk
    /// passes the empty station and returns true.
    /// </summary>
    public bool IsBoxBehind()
    {
        if (_backwardUnloadingStation == null)
        {
            return false;
        }
        else
        {
            if (_backwardUnloadingStation._myBox != null)
            {
                return true;
            }
            else
            {
                return _backwardUnloadingStation.IsBoxBehind();
            }
        }
    }

    /// <summary>
    /// Registers this station with the GoalManager. It needs hover objects (or a truck forcing it)
    /// and must read as on. A loading station registers as a destination for every item type at
    /// _reportPriority, but only when empty and only when some type is missing from the manager at
    /// that priority; then all old entries are removed and each type is re-registered. An unloading
    /// station with a box registers as a source of that box's type.
    /// </summary>
    public void ReportToGM(bool truckForceReport = false)
    {
        if (_manager == null)
        {
            _manager = Camera.main.transform.GetComponent<GoalManager>();
        }

        if (_myHoverObjects != null || truckForceReport)
        {
            if (_on)
            {
                _reportedToGM = true;
                if (_loadingStation)
                {
                    bool reportMySelf = false;
                    // Checks whether any type lacks a bring-to entry for this object at the
                    // current priority. For example, with types A and B at priority 2 and only A
                    // registered, B triggers a full re-report. An empty type list never triggers
                    // one.
                    foreach(string iItemType in _allPossibleItemTypes)
                    {
                        if (_manager != null)
                        {
                            if (!_manager.ContainsBringToObject(gameObject, iItemType, _reportPriority))
                            {
                                reportMySelf = true;
                                break;
                            }
                        }
                        else
                        {
                            _manager = Camera.main.transform.GetComponent<GoalManager>();
                            if (!_manager.ContainsBringToObject(gameObject, iItemType, _reportPriority))
                            {
                                reportMySelf = true;
                                break;
                            }
                        }
                    }


                    // The old entries and records are cleared first, so each type ends up
                    // registered once at the current priority.
                    if (reportMySelf && _myBox == null)
                    {
                        UnreportGM();

                        _typesAndPrioritiesReportedBringTo.Clear();

                        _acceptedResourceDict.Clear();

                        foreach (string iItemType in _allPossibleItemTypes)
                        {
                            if (!_acceptedResourceDict.ContainsKey(iItemType))
                            {
                                _acceptedResourceDict.Add(iItemType, true);
                            }

                            Dictionary<string, int> typeAndPriorityDict = new Dictionary<string, int>();

                            typeAndPriorityDict.Add(iItemType, _reportPriority);

                            _typesAndPrioritiesReportedBringTo.Add(typeAndPriorityDict);


                            if (_manager != null)
                            {
                                _manager.AddBringToTypePriority(gameObject, iItemType, _reportPriority);
                            }
                            else
                            {
                                _manager = Camera.main.transform.GetComponent<GoalManager>();
                                _manager.AddBringToTypePriority(gameObject, iItemType, _reportPriority);
                            }

                            
                        }
                    }
                    else if (_myBox != null)
                    {
                        // A loading station that holds a box has its registration withdrawn
                        // instead.
                        UnreportGM();
                    }
                }
                else if(_myBox != null)
                {
                    // Just incase they change in the meantime 
                    _cachedPriorityReport = _reportPriority;
                    // UnreportGM removes entries under this cached type, so the entry is still
                    // found after the box has left.
                    _cachedItemTypeReport = _myBox._itemType;

                    _manager.AddBringFromTypePriority(gameObject, _myBox._itemType, _reportPriority);
                }
                else
                {
                    // An unloading station with nothing to offer stays unreported.
                    _reportedToGM = false;
                }
            }
            

        }



    }

    /// <summary>
    /// Shows the red off cover that matches the active model. When on, both covers are flagged not
    /// to enable and are deactivated. When off, the swap cover shows and the default hides if the
    /// end model's scroll renderer is active, and the reverse otherwise. A cover's renderer is
    /// enabled at once when its building renders the interior or it has no building; otherwise only
    /// the flag is set. Off with no swap scroll renderer changes nothing.
    /// </summary>
    public void SetRedCoverValues()
    {
        if (_offRed != null)
        {
            if (_on)
            {
                if(_offRed != null)
                {
                    _offRed.transform.GetComponent<ShouldEnableRenderer>()._shouldEnable = false;
                }
                
                if(_offRedSwap != null)
                {
                    _offRedSwap.transform.GetComponent<ShouldEnableRenderer>()._shouldEnable = false;
                }
                
                if(_offRed != null)
                {
                    _offRed.gameObject.SetActive(false);
                }
                
                if(_offRedSwap != null)
                {
                    _offRedSwap.gameObject.SetActive(false);
                }
            }
            else
            {
                if (_scrollMeshRendererSwap != null)
                {
                    if (_scrollMeshRendererSwap.gameObject.activeSelf)
                    {
                        _offRed.transform.GetComponent<ShouldEnableRenderer>()._shouldEnable = false;
                        
                        if(_offRedSwap != null)
                        {
                            _offRedSwap.transform.GetComponent<ShouldEnableRenderer>()._shouldEnable = true;

                            if (_offRedSwap.transform.GetComponent<ShouldEnableRenderer>()._currentFactoryBuilding != null)
                            {
                                if (_offRedSwap.transform.GetComponent<ShouldEnableRenderer>()._currentFactoryBuilding._renderingInterior)
                                {
                                    _offRedSwap.transform.GetComponent<MeshRenderer>().enabled = true;
                                }
                            }
                            else
                            {
                                _offRedSwap.transform.GetComponent<MeshRenderer>().enabled = true;
                            }
                        }
                        

                        _offRed.gameObject.SetActive(false);
                        
                        if(_offRedSwap != null)
                        {
                            _offRedSwap.gameObject.SetActive(true);
                        }
                        
                    }
                    else
                    {
                        _offRed.transform.GetComponent<ShouldEnableRenderer>()._shouldEnable = true;

                        if (_offRed.transform.GetComponent<ShouldEnableRenderer>()._currentFactoryBuilding != null)
                        {
                            if (_offRed.transform.GetComponent<ShouldEnableRenderer>()._currentFactoryBuilding._renderingInterior)
                            {
                                _offRed.transform.GetComponent<MeshRenderer>().enabled = true;
                            }
                        }
                        else
                        {
                            _offRed.transform.GetComponent<MeshRenderer>().enabled = true;
                        }

                        if(_offRedSwap != null)
                        {
                            _offRedSwap.transform.GetComponent<ShouldEnableRenderer>()._shouldEnable = false;
                        }
                        
                        
                        _offRed.gameObject.SetActive(true);

                        if(_offRedSwap != null)
                        {
                            _offRedSwap.gameObject.SetActive(false);
                        }
                        
                    }
                }

                
            }
        }
    }

    /// <summary>
    /// Copies this station's settings onto a same-kind backward neighbour that has hover objects:
    /// accepted types, a fresh copy of the type list, priority, the destroy-all flag and the on
    /// state. It then updates that neighbour's covers and continues backward. Setting the
    /// neighbour's _on runs that setter's report logic, and an unloading station with destroy-all
    /// forces neighbours off. At the back of the line, a loading station re-registers with the
    /// GoalManager.
    /// </summary>
    public void SendPriorityAndTypeBackwards()
    {
        if (_backwardUnloadingStation != null)
        {
            if (_backwardUnloadingStation._myHoverObjects != null)
            {
                if (_backwardUnloadingStation._loadingStation && _loadingStation || !_backwardUnloadingStation._loadingStation && !_loadingStation)
                {
                    _backwardUnloadingStation._acceptedResourceDict.Clear();

                    foreach (string iKey in _acceptedResourceDict.Keys)
                    {
                        _backwardUnloadingStation._acceptedResourceDict.Add(iKey, true);
                    }

                    _backwardUnloadingStation._allPossibleItemTypes = new List<string>(_allPossibleItemTypes);
                    _backwardUnloadingStation._reportPriority = _reportPriority;

                    _backwardUnloadingStation._destroysAllCrates = _destroysAllCrates;

                    if (!_loadingStation && _destroysAllCrates)
                    {
                        _backwardUnloadingStation._on = false;
                    }
                    else
                    {
                        _backwardUnloadingStation._on = _on;
                    }

                    _backwardUnloadingStation.SetRedCoverValues();
                    _backwardUnloadingStation.SendPriorityAndTypeBackwards();
                }
            }
        }
        else
        {
            if (_loadingStation)
            {
                UnreportGM();
                ReportToGM();
            }
        }
    }

    /// <summary>
    /// Startup form of the backward spread. It also stamps _frameSetPriorityAndTypeFrame on every
    /// station it reaches, so their own SetPriorityAndTypeStartup later in the same frame does
    /// nothing and the first station's values stand.
    /// </summary>
    public void SendPriorityAndTypeBackwardsStartup()
    {
        _frameSetPriorityAndTypeFrame = Time.frameCount;

        if (_backwardUnloadingStation != null)
        {
            if (_backwardUnloadingStation._myHoverObjects != null)
            {
                if (_backwardUnloadingStation._loadingStation && _loadingStation || !_backwardUnloadingStation._loadingStation && !_loadingStation)
                {
                    _backwardUnloadingStation._acceptedResourceDict.Clear();

                    foreach (string iKey in _acceptedResourceDict.Keys)
                    {
                        _backwardUnloadingStation._acceptedResourceDict.Add(iKey, true);
                    }

                    _backwardUnloadingStation._allPossibleItemTypes = new List<string>(_allPossibleItemTypes);
                    _backwardUnloadingStation._reportPriority = _reportPriority;

                    _backwardUnloadingStation._destroysAllCrates = _destroysAllCrates;

                    if (!_loadingStation && _destroysAllCrates)
                    {
                        _backwardUnloadingStation._on = false;
                    }
                    else
                    {
                        _backwardUnloadingStation._on = _on;
                    }

                    _backwardUnloadingStation.SetRedCoverValues();
                    _backwardUnloadingStation.SendPriorityAndTypeBackwardsStartup();
                }
            }
        }
        else
        {
            if (_loadingStation)
            {
                UnreportGM();
                ReportToGM();
            }
        }
    }

    /// <summary>
    /// Forward spread with the same copying rules. Unlike the backward spread, it does not
    /// re-register anything at the line's end.
    /// </summary>
    public void SendPriorityAndTypeForwards()
    {
        if (_forwardUnloadingStation != null)
        {
            if (_forwardUnloadingStation._myHoverObjects != null)
            {
                if (_forwardUnloadingStation._loadingStation && _loadingStation || !_forwardUnloadingStation._loadingStation && !_loadingStation)
                {
                    _forwardUnloadingStation._acceptedResourceDict.Clear();

                    foreach (string iKey in _acceptedResourceDict.Keys)
                    {
                        _forwardUnloadingStation._acceptedResourceDict.Add(iKey, true);
                    }

                    _forwardUnloadingStation._allPossibleItemTypes = new List<string>(_allPossibleItemTypes);
                    _forwardUnloadingStation._reportPriority = _reportPriority;

                    _forwardUnloadingStation._destroysAllCrates = _destroysAllCrates;

                    if (!_loadingStation && _destroysAllCrates)
                    {
                        _forwardUnloadingStation._on = false;
                    }
                    else
                    {
                        _forwardUnloadingStation._on = _on;
                    }

                    _forwardUnloadingStation.SetRedCoverValues();
                    _forwardUnloadingStation.SendPriorityAndTypeForwards();
                }
            }
        }
    }

    /// <summary>
    /// Startup form of the forward spread, stamping the startup frame on each station it reaches.
    /// </summary>
    public void SendPriorityAndTypeForwardsStartup()
    {
        _frameSetPriorityAndTypeFrame = Time.frameCount;

        if (_forwardUnloadingStation != null)
        {
            if (_forwardUnloadingStation._myHoverObjects != null)
            {
                if (_forwardUnloadingStation._loadingStation && _loadingStation || !_forwardUnloadingStation._loadingStation && !_loadingStation)
                {
                    _forwardUnloadingStation._acceptedResourceDict.Clear();

                    foreach (string iKey in _acceptedResourceDict.Keys)
                    {
                        _forwardUnloadingStation._acceptedResourceDict.Add(iKey, true);
                    }

                    _forwardUnloadingStation._allPossibleItemTypes = new List<string>(_allPossibleItemTypes);
                    _forwardUnloadingStation._reportPriority = _reportPriority;

                    _forwardUnloadingStation._destroysAllCrates = _destroysAllCrates;

                    if (!_loadingStation && _destroysAllCrates)
                    {
                        _forwardUnloadingStation._on = false;
                    }
                    else
                    {
                        _forwardUnloadingStation._on = _on;
                    }

                    _forwardUnloadingStation.SetRedCoverValues();
                    _forwardUnloadingStation.SendPriorityAndTypeForwardsStartup();
                }
            }
        }
    }



    /// <summary>
    /// Applies new type and priority settings here and spreads them both ways. Priority 0 turns the
    /// station off and any other value turns it on, through the _on setter. Dictionary.Add throws
    /// if newPossibleItemTypes repeats a type. For example, types [A] at priority 0 give an
    /// accepted dict of {A}, the station turns off, and its neighbours copy the off state.
    /// </summary>
    public void SetPriorityAndType(List<string> newPossibleItemTypes, int newPriority)
    {
        _acceptedResourceDict.Clear();

        foreach (string iKey in newPossibleItemTypes)
        {
            _acceptedResourceDict.Add(iKey, true);
        }


        _allPossibleItemTypes = new List<string>(newPossibleItemTypes);


        _reportPriority = newPriority;

        if (newPriority == 0)
        {
            _on = false;
        }
        else
        {
            _on = true;
        }

        if (_myHoverObjects != null)
        {
            SetRedCoverValues();
            SendPriorityAndTypeBackwards();
            SendPriorityAndTypeForwards();
        }
        



    }
    /// <summary>
    /// Startup form of SetPriorityAndType that runs at most once per frame per station. An
    /// unloading station with _destroysAllCrates is forced off whatever the priority.
    /// </summary>
    public void SetPriorityAndTypeStartup(List<string> newPossibleItemTypes, int newPriority)
    {
        if (Time.frameCount != _frameSetPriorityAndTypeFrame)
        {
            _frameSetPriorityAndTypeFrame = Time.frameCount;
            _acceptedResourceDict.Clear();

            foreach (string iKey in newPossibleItemTypes)
            {
                _acceptedResourceDict.Add(iKey, true);
            }


            _allPossibleItemTypes = new List<string>(newPossibleItemTypes);


            _reportPriority = newPriority;

            if (newPriority == 0)
            {
                _on = false;
            }
            else
            {
                _on = true;
            }

            if (_destroysAllCrates && !_loadingStation)
            {
                _on = false;
                newPriority = 0;
            }

            if (_myHoverObjects != null)
            {
                SetRedCoverValues();
                SendPriorityAndTypeBackwardsStartup();
                SendPriorityAndTypeForwardsStartup();
            }

          


        }
       
    }

    /// <summary>
    /// Walks backward through same-kind neighbours that have _myHoverObjects and returns the last
    /// one reached. Returns null only when this station has no backward neighbour and no hover
    /// objects.
    /// </summary>
    public ConveyorUnloadingStation GetBackMostStation()
    {
        if (_backwardUnloadingStation != null)
        {
            if (_backwardUnloadingStation._myHoverObjects != null)
            {
                if (_backwardUnloadingStation._loadingStation && _loadingStation || !_backwardUnloadingStation._loadingStation && !_loadingStation)
                {
                    return _backwardUnloadingStation.GetBackMostStation();
                }
                else
                {
                    return this;
                }
            }
            else
            {
                return this;
            }

            
        }
        else
        {
            if (_myHoverObjects != null)
            {
                return this;
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Decides which end's settings the line keeps. If the front-most station existed before and
    /// the back-most is new, the front's settings are copied backward; in every other case the
    /// back-most pushes its settings forward. For example, appending a new station behind an
    /// existing loading line copies the line's types onto it. Adding a station at the front lets
    /// the existing back end push forward onto it.
    /// </summary>
    public void CheckInheritanceAndSpread()
    {
        if (_myHoverObjects != null)
        {
            ConveyorUnloadingStation frontStation = GetFrontMostStation();

            ConveyorUnloadingStation backStation = GetBackMostStation();

            if (!frontStation._createdThisFrame && backStation._createdThisFrame)
            {
                frontStation.SendPriorityAndTypeBackwards();
            }
            else
            {
                backStation.SendPriorityAndTypeForwards();
            }
        }

        
    }

    /// <summary>
    /// Withdraws this station from the GoalManager. For a loading station it removes every recorded
    /// bring-to entry and clears the record. For an unloading station it removes bring-from entries
    /// for the cached item type at priorities 3, 2 and 1, which covers any report priority in that
    /// range. It needs a GoalManager, fetched from the main camera if not yet held.
    /// </summary>
    public void UnreportGM()
    {
        if (_manager == null && Camera.main != null)
        {
            _manager = Camera.main.transform.GetComponent<GoalManager>();
        }

        _reportedToGM = false;
        
        if (_loadingStation)
        {
            foreach (Dictionary<string, int> iDict in _typesAndPrioritiesReportedBringTo)
            {
                foreach (string iKey in iDict.Keys)
                {
                    _manager.RemoveBringToTypePriority(gameObject, iKey, iDict[iKey]);
                }
            }

            _typesAndPrioritiesReportedBringTo.Clear();
        }
        else
        {
            for(int iPriority = 3; iPriority > 0; iPriority --)
            {
                _manager.RemoveBringFromTypePriority(gameObject, _cachedItemTypeReport, iPriority);
            }
            
        }
    }

    /// <summary>
    /// Removes the recorded bring-to entries and clears the record whatever the station's kind.
    /// Bring-from entries are left in place.
    /// </summary>
    public void TruckForceUnreportGM()
    {
        if (_manager == null && Camera.main != null)
        {
            _manager = Camera.main.transform.GetComponent<GoalManager>();
        }

        foreach (Dictionary<string, int> iDict in _typesAndPrioritiesReportedBringTo)
        {
            foreach (string iKey in iDict.Keys)
            {
                _manager.RemoveBringToTypePriority(gameObject, iKey, iDict[iKey]);
            }
        }

        _typesAndPrioritiesReportedBringTo.Clear();
    }

    /// <summary>
    /// Walks backward until a station whose scroll renderer's root carries a StaticMeshCombine, and
    /// returns that component. Returns null when a station on the way has no scroll renderer or the
    /// line ends.
    /// </summary>
    public StaticMeshCombine FindStaticMeshCombineBackwards()
    {
        if (_scrollMeshRenderer != null)
        {
            if (_scrollMeshRenderer.transform.root.GetComponent<StaticMeshCombine>() == null)
            {
                if (_backwardUnloadingStation != null)
                {
                    return _backwardUnloadingStation.FindStaticMeshCombineBackwards();
                }
            }
            else
            {
                return _scrollMeshRenderer.transform.root.GetComponent<StaticMeshCombine>();
            }
        }


        return null;
    }

    /// <summary>
    /// Forward counterpart of FindStaticMeshCombineBackwards.
    /// </summary>
    public StaticMeshCombine FindStaticMeshCombineForwards()
    {
        if (_scrollMeshRenderer != null)
        {
            if (_scrollMeshRenderer.transform.root.GetComponent<StaticMeshCombine>() == null)
            {
                if (_forwardUnloadingStation != null)
                {
                    return _forwardUnloadingStation.FindStaticMeshCombineForwards();
                }
            }
            else
            {
                return _scrollMeshRenderer.transform.root.GetComponent<StaticMeshCombine>();
            }
        }


        return null;
    }

    /// <summary>
    /// Removes the station from its line; with no main camera, nothing is done. Otherwise it
    /// withdraws reports, clears highlights if it has no neighbours, queues removal from the runner
    /// and destroys its meshes. Then it unlinks both neighbours and lets them re-check ends,
    /// highlights and covers, and resets any held box. Last, it finds the mesh combiner, destroys
    /// the scroll renderers, regenerates the combiner, removes the audio register, and lets nearby
    /// stations re-pick theirs.
    /// </summary>
    void OnDestroy()
    {
        if (Camera.main == null)
        {
            return;
        }

        UnreportGM();

        if (_forwardUnloadingStation == null && _backwardUnloadingStation == null)
        {
            if (_myPlayerSelectionAndHover != null)
            {
                if (_myPlayerSelectionAndHover._selectionObject != null)
                {
                    _myPlayerSelectionAndHover._selectionObject.GetComponent<CLSHighlightConstructor>().DetachMyChildren();
                    Destroy(_myPlayerSelectionAndHover._selectionObject.gameObject);
                    
                }

                if (_myPlayerSelectionAndHover._hoverObject != null)
                {
                    _myPlayerSelectionAndHover._hoverObject.GetComponent<CLSHighlightConstructor>().DetachMyChildren();
                    Destroy(_myPlayerSelectionAndHover._hoverObject.gameObject);
                }

            }
        }

        // Queued in the runner's removal dictionary. Dictionary.Add throws if the key is already
        // there.
        if (_myRunner != null)
        {
            _myRunner._trainDictRemove.Add(transform.GetInstanceID(), this);
        }


        if (_myMesh != null)
        {
            _myMesh.DestroyMe();
        }

        if (_swapModel != null)
        {
            if (_swapModel.transform.GetComponent<TrainMesh>() != null)
            {
                _swapModel.transform.GetComponent<TrainMesh>().DestroyMe();
            }
        }





        // Unlinking first lets each neighbour see itself as a line end. For example, deleting L2
        // from loading L1 to L2 to L3 makes L3 the back end, which swaps to the end model and
        // reports.
        if (_forwardUnloadingStation != null)
        {
            _forwardUnloadingStation._backwardUnloadingStation = null;
            _forwardUnloadingStation.CheckBackOrFront();
            _forwardUnloadingStation.SetSelectionAndHighlightObject();
            _forwardUnloadingStation.SetRedCoverValues();
        }

        if (_backwardUnloadingStation != null)
        {
            _backwardUnloadingStation._forwardUnloadingStation = null;
            _backwardUnloadingStation.CheckBackOrFront();
            _backwardUnloadingStation.SetSelectionAndHighlightObject();
            _backwardUnloadingStation.SetRedCoverValues();
        }


        if (_myBox != null)
        {
            _myBox.Reset();
        }

        // The combiner is looked up while this station's own links and scroll renderers are still
        // in place, because the search starts from them.
        StaticMeshCombine foundCombiner = FindStaticMeshCombineBackwards();

        if (foundCombiner == null)
        {
            foundCombiner = FindStaticMeshCombineForwards();
        }

        if (_scrollMeshRenderer != null)
        {
            // Unparented before Destroy, which Unity defers to the end of the frame, so
            // RegenChildren below no longer finds these renderers under the combiner.
            _scrollMeshRenderer.transform.SetParent(null);
            Destroy(_scrollMeshRenderer.transform.gameObject);
        }

        if (_scrollMeshRendererSwap != null)
        {
            _scrollMeshRendererSwap.transform.SetParent(null);
            Destroy(_scrollMeshRendererSwap.transform.gameObject);
        }

        if (_scrollMeshRendererSwapMini != null)
        {
            _scrollMeshRendererSwapMini.transform.SetParent(null);
            Destroy(_scrollMeshRendererSwapMini.transform.gameObject);
        }



        if (foundCombiner != null)
        {
            foundCombiner.RegenChildren();
        }

        if (_audioRegisterTransform != null)
        {
            Destroy(_audioRegisterTransform.gameObject);
        }

        if (_audioRegisterTransform != null)
        {
            Destroy(_audioRegisterTransform.gameObject);
        }

        // Nearby stations re-run their audio check so that one of them can take over. Here the
        // station is read from the collider's root.
        if (_combinesAudioRegister)
        {
            foreach (Collider iCollider in Physics.OverlapSphere(transform.position, _combineAudioRadius))
            {
                ConveyorUnloadingStation potentialStation = iCollider.transform.root.GetComponent<ConveyorUnloadingStation>();

                if (potentialStation != null && potentialStation._combinesAudioRegister)
                {
                    potentialStation.CheckForAudioReigsterSurround();
                }
            }
        }



        
    }

    /// <summary>
    /// Unreports under the old type and priority before storing the new ones, so no entry is left
    /// behind under the old values. It does not report again.
    /// </summary>
    public void ChangeReportType(string newItemType, int newPriority)
    {
        UnreportGM();

        _reportPriority = newPriority;
        _itemType = newItemType;
    }

    /// <summary>
    /// Replaces the type list, unreporting first. An empty input appends a fixed list of default
    /// type names to the current list instead of replacing it. Duplicates are then dropped, keeping
    /// first occurrences in order, and the accepted dict is rebuilt. For example, input [A, A, B]
    /// gives [A, B], and an empty input with current [X] gives X followed by the defaults.
    /// </summary>
    public void ChangeReportTypeList(List<string> newItemTypes, int newPriority)
    {
        UnreportGM();

        _reportPriority = newPriority;
        
        if (newItemTypes.Count == 0)
        {
            _allPossibleItemTypes.Add("Coal Ore");
            _allPossibleItemTypes.Add("Iron Ore");
            _allPossibleItemTypes.Add("Gold Ore");
            _allPossibleItemTypes.Add("Crude Oil");
            _allPossibleItemTypes.Add("Coal");
            _allPossibleItemTypes.Add("Iron");
            _allPossibleItemTypes.Add("Gold");

            _allPossibleItemTypes.Add("Oil");

            _allPossibleItemTypes.Add("Steel Plates");

            _allPossibleItemTypes.Add("Capacitors");


            _allPossibleItemTypes.Add("Gold Fuel");
            _allPossibleItemTypes.Add("Green Grass");
            _allPossibleItemTypes.Add("Red Grass");

            _allPossibleItemTypes.Add("Green Grain");
            _allPossibleItemTypes.Add("Red Grain");

            _allPossibleItemTypes.Add("Grain Meal");

            _allPossibleItemTypes.Add("Ethanol");

            _allPossibleItemTypes.Add("Ash");
        }
        else
        {
            _allPossibleItemTypes = new List<string>(newItemTypes);
        }

        _acceptedResourceDict.Clear();
        List<string> uniqueTypes = new List<string>();
        foreach (string iType in _allPossibleItemTypes)
        {
            if (!_acceptedResourceDict.ContainsKey(iType))
            {
                _acceptedResourceDict.Add(iType, true);
                uniqueTypes.Add(iType);
            }
        }
        _allPossibleItemTypes = uniqueTypes;


       
    }

    /// <summary>
    /// Sets the item type here and on every same-kind station ahead.
    /// </summary>
    public void SetTypeForward(string type)
    {
        _itemType = type;
        if (_forwardUnloadingStation != null)
        {
            if (_forwardUnloadingStation._loadingStation && _loadingStation || !_forwardUnloadingStation._loadingStation && !_loadingStation)
            {
                _forwardUnloadingStation.SetTypeForward(type);
            }
        }
    }
    /// <summary>
    /// Sets the item type here and on every same-kind station behind.
    /// </summary>
    public void SetTypeBackward(string type)
    {
        _itemType = type;
        if (_backwardUnloadingStation != null)
        {
            if (_backwardUnloadingStation._loadingStation && _loadingStation || !_backwardUnloadingStation._loadingStation && !_loadingStation)
            {
                _backwardUnloadingStation.SetTypeBackward(type);
            }
        }
    }
    /// <summary>
    /// Sets the type across the whole same-kind run that contains this station.
    /// </summary>
    public void PlayerSetType(string type)
    {
        SetTypeForward(type);
        SetTypeBackward(type);
    }


    /// <summary>
    /// Links this station to neighbours directly ahead and behind. Each unlinked direction is
    /// searched with a 0.4-radius sphere one unit away on _cusMask. A station is accepted if it is
    /// turned within 5 degrees of this one and the push flags allow that direction. Linking sets
    /// both sides, then the neighbour searches too, so a line links outward one station at a time.
    /// The recursion ends because the neighbour's link back to this station is already set.
    /// </summary>
    public void CheckForForwardBackward()
    {
        
        if (_loadingStation)
        {


            if (_forwardUnloadingStation == null)
            {
                Collider[] hitColliders = Physics.OverlapSphere(transform.position + transform.forward, .4f, _cusMask);

                // The loop does not stop at the first match, so when several stations match, the
                // last one checked ends up linked.
                foreach (Collider iCollider in hitColliders)
                {
                    if (iCollider.transform.GetInstanceID() != transform.GetInstanceID())
                    {
                        ConveyorUnloadingStation thisStation = iCollider.transform.GetComponent<ConveyorUnloadingStation>();
                        if (thisStation != null && Quaternion.Angle(thisStation.transform.rotation, transform.rotation) < 5f)
                        {
                            if (thisStation._loadingStation)
                            {
                                if (_pushOntoLoad && thisStation._allowLoadPushOntoMe)
                                {
                                    _forwardUnloadingStation = thisStation;

                                    thisStation._backwardUnloadingStation = this;

                                    thisStation.CheckForForwardBackward();
                                }
                            }
                            else
                            {
                                if (_pushOntoUnload && thisStation._allowLoadPushOntoMe)
                                {
                                    _forwardUnloadingStation = thisStation;

                                    thisStation._backwardUnloadingStation = this;

                                    thisStation.CheckForForwardBackward();
                                }

                                
                            }
                        }

                        ConveyorTrigger thisTrigger = iCollider.transform.GetComponent<ConveyorTrigger>();

                        if (thisTrigger != null)
                        {
                            thisTrigger.FindForward();
                            thisTrigger.FindBackward();
                        }

                        
                    }
                }

            }

            if (_backwardUnloadingStation == null)
            {
                Collider[] hitColliders = Physics.OverlapSphere(transform.position - transform.forward, .4f, _cusMask);

                foreach (Collider iCollider in hitColliders)
                {
                    if (iCollider.transform.GetInstanceID() != transform.GetInstanceID())
                    {
                        ConveyorUnloadingStation thisStation = iCollider.transform.GetComponent<ConveyorUnloadingStation>();

                        if (thisStation != null && Quaternion.Angle(thisStation.transform.rotation, transform.rotation) < 5f)
                        {
                            if (thisStation._loadingStation)
                            {
                                if (_allowLoadPushOntoMe && thisStation._pushOntoLoad)
                                {
                                    _backwardUnloadingStation = thisStation;
                                    thisStation._forwardUnloadingStation = this;
                                    thisStation.CheckForForwardBackward();
                                }
                            }
                            else
                            {
                                if (_allowUnloadPushOntoMe && thisStation._pushOntoLoad)
                                {
                                    _backwardUnloadingStation = thisStation;
                                    thisStation._forwardUnloadingStation = this;
                                    thisStation.CheckForForwardBackward();
                                }
                                
                            }
                        }
                    }
                }
            }


            // A loading station adopts a neighbour's non-empty item type across its same-kind run.
            // The backward neighbour's type is applied second, so it wins when both are set.
            if (_forwardUnloadingStation != null)
            {
                if (_forwardUnloadingStation._itemType != string.Empty)
                {
                    SetTypeBackward(_forwardUnloadingStation._itemType);
                }
            }
            if (_backwardUnloadingStation != null)
            {
                if (_backwardUnloadingStation._itemType != string.Empty)
                {
                    SetTypeForward(_backwardUnloadingStation._itemType);
                }
            }




        }
        else
        {
            // Unloading kind: the same search, with the neighbour's _allowUnloadPushOntoMe checked
            // ahead and the neighbour's _pushOntoUnload checked behind. ConveyorTriggers hit in
            // either sphere are asked to re-find their own neighbours.
            if (_forwardUnloadingStation == null)
            {
                Collider[] hitColliders = Physics.OverlapSphere(transform.position + transform.forward, .4f, _cusMask);

                foreach (Collider iCollider in hitColliders)
                {
                    if (iCollider.transform.GetInstanceID() != transform.GetInstanceID())
                    {
                        ConveyorUnloadingStation thisStation = iCollider.transform.GetComponent<ConveyorUnloadingStation>();
                        if (thisStation != null && Quaternion.Angle(thisStation.transform.rotation, transform.rotation) < 5f)
                        {
                            if (thisStation._loadingStation)
                            {
                                if (_pushOntoLoad && thisStation._allowUnloadPushOntoMe)
                                {
                                    _forwardUnloadingStation = thisStation;

                                    thisStation._backwardUnloadingStation = this;

                                    thisStation.CheckForForwardBackward();
                                }
                            }
                            else
                            {
                                if (_pushOntoUnload && thisStation._allowUnloadPushOntoMe)
                                {
                                    _forwardUnloadingStation = thisStation;

                                    thisStation._backwardUnloadingStation = this;

                                    thisStation.CheckForForwardBackward();
                                }
                            }
                        }

                        ConveyorTrigger thisTrigger = iCollider.transform.GetComponent<ConveyorTrigger>();

                        if (thisTrigger != null)
                        {
                            thisTrigger.FindForward();
                            thisTrigger.FindBackward();
                        }
                    }
                }

            }

            if (_backwardUnloadingStation == null)
            {

                Collider[] hitColliders = Physics.OverlapSphere(transform.position - transform.forward, .4f, _cusMask);

                foreach (Collider iCollider in hitColliders)
                {
                    if (iCollider.transform.GetInstanceID() != transform.GetInstanceID())
                    {
                        ConveyorUnloadingStation thisStation = iCollider.transform.GetComponent<ConveyorUnloadingStation>();

                        if (thisStation != null && Quaternion.Angle(thisStation.transform.rotation, transform.rotation) < 5f)
                        {
                            if (thisStation._loadingStation)
                            {
                                if (_allowLoadPushOntoMe && thisStation._pushOntoUnload)
                                {
                                    _backwardUnloadingStation = thisStation;
                                    thisStation._forwardUnloadingStation = this;
                                    thisStation.CheckForForwardBackward();
                                }
                            }
                            else
                            {
                                if (_allowUnloadPushOntoMe && thisStation._pushOntoUnload)
                                {
                                    _backwardUnloadingStation = thisStation;
                                    thisStation._forwardUnloadingStation = this;
                                    thisStation.CheckForForwardBackward();
                                }
                            }
                        }

                        ConveyorTrigger thisTrigger = iCollider.transform.GetComponent<ConveyorTrigger>();

                        if (thisTrigger != null)
                        {
                            thisTrigger.FindForward();
                            thisTrigger.FindBackward();
                        }
                    }
                }
            }
        }
    }


    void SetInputOutputSurroundingRobotArms()
    {
        foreach (Collider iCollider in Physics.OverlapSphere(transform.position + transform.forward, .3f, _armMask))
        {
            RobotArm thisRobotArm = iCollider.transform.GetComponent<RobotArm>();
            if (thisRobotArm != null)
            {


                thisRobotArm.SetUpInputOutput();


                break;
            }
        }

        foreach (Collider iCollider in Physics.OverlapSphere(transform.position - transform.forward, .3f, _armMask))
        {
            RobotArm thisRobotArm = iCollider.transform.GetComponent<RobotArm>();
            if (thisRobotArm != null)
            {


                thisRobotArm.SetUpInputOutput();


                break;
            }
        }

        foreach (Collider iCollider in Physics.OverlapSphere(transform.position + transform.right, .3f, _armMask))
        {
            RobotArm thisRobotArm = iCollider.transform.GetComponent<RobotArm>();
            if (thisRobotArm != null)
            {


                thisRobotArm.SetUpInputOutput();


                break;
            }
        }

        foreach (Collider iCollider in Physics.OverlapSphere(transform.position - transform.right, .3f, _armMask))
        {
            RobotArm thisRobotArm = iCollider.transform.GetComponent<RobotArm>();
            if (thisRobotArm != null)
            {


                thisRobotArm.SetUpInputOutput();


                break;
            }
        }
    }

    void SetInputOutputSurroundingTransferTubes()
    {
        foreach (Collider iCollider in Physics.OverlapSphere(transform.position + transform.forward, .3f, _transferTubeMask))
        {
            TransferTubeSimple thisTubeSimple = iCollider.transform.GetComponent<TransferTubeSimple>();
            if (thisTubeSimple != null)
            {
                thisTubeSimple.SetInputAndOutput();
                
                break;
            }

            RobotTransferTube thisRobotTubeSimple = iCollider.transform.GetComponent<RobotTransferTube>();
            if (thisRobotTubeSimple != null)
            {
                thisRobotTubeSimple.SetInputAndOutput();
                
                break;
            }
        }

        foreach (Collider iCollider in Physics.OverlapSphere(transform.position - transform.forward, .3f, _transferTubeMask))
        {
            TransferTubeSimple thisTubeSimple = iCollider.transform.GetComponent<TransferTubeSimple>();
            if (thisTubeSimple != null)
            {
                thisTubeSimple.SetInputAndOutput();
                
                break;
            }

            RobotTransferTube thisRobotTubeSimple = iCollider.transform.GetComponent<RobotTransferTube>();
            if (thisRobotTubeSimple != null)
            {
                thisRobotTubeSimple.SetInputAndOutput();
                
                break;
            }
        }

        foreach (Collider iCollider in Physics.OverlapSphere(transform.position + transform.right, .3f, _transferTubeMask))
        {
            TransferTubeSimple thisTubeSimple = iCollider.transform.GetComponent<TransferTubeSimple>();
            if (thisTubeSimple != null)
            {
                thisTubeSimple.SetInputAndOutput();
                
                break;
            }

            RobotTransferTube thisRobotTubeSimple = iCollider.transform.GetComponent<RobotTransferTube>();
            if (thisRobotTubeSimple != null)
            {
                thisRobotTubeSimple.SetInputAndOutput();
                
                break;
            }
        }

        foreach (Collider iCollider in Physics.OverlapSphere(transform.position - transform.right, .3f, _transferTubeMask))
        {
            TransferTubeSimple thisTubeSimple = iCollider.transform.GetComponent<TransferTubeSimple>();
            if (thisTubeSimple != null)
            {
                thisTubeSimple.SetInputAndOutput();
                
                break;
            }

            RobotTransferTube thisRobotTubeSimple = iCollider.transform.GetComponent<RobotTransferTube>();
            if (thisRobotTubeSimple != null)
            {
                thisRobotTubeSimple.SetInputAndOutput();
                
                break;
            }
        }
    }
}
