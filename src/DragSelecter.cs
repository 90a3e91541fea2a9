/*
 * Declares the state of a Unity MonoBehaviour for building and selecting placed pieces: materials,
 * prefab and ghost objects, build prices, layer masks, tuning numbers, selection references, piece
 * pools, position lists and per-drag values. Public fields of Unity types are serialized, so their
 * values come from the saved scene or prefab, and an initializer only supplies the value when the
 * component is first added or reset. Private fields have no SerializeField attribute, so Unity
 * does not save them. They start each run from their initializer or the C# default: lists empty,
 * arrays and object references null, bools false, and numbers, vectors and quaternions all zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class DragSelecter : MonoBehaviour
{
  /// <summary>
  /// Material references are serialized, so each holds whatever asset was assigned in the
  /// inspector, or null if none was.
  /// </summary>
  public Material _pavementFadedMaterialThisMap;
  public Material _resourceMaterialThisMap;
  public Material _dirtplaneMaterialThisMap;
  
  /// <summary>
  /// Factory materials come in two sets with matching suffixes, a plain set and an Int set, each
  /// with four entries.
  /// </summary>
  public Material _factoryMaterial0;
  public Material _factoryMaterial1;
  public Material _factoryMaterial3;
  public Material _factoryMaterial4;
  
  public Material _factoryMaterialInt0;
  public Material _factoryMaterialInt1;
  public Material _factoryMaterialInt3;
  public Material _factoryMaterialInt4;

  /// <summary>
  /// References to other scene components. Their types are not Unity built-ins, so whether Unity
  /// serializes them depends on how those types are declared.
  /// </summary>
  public UIDeleteButton _deleteButton;

  public UIOpenMenu _cachedOpenMenu;

  public GameObject _robotBumper;

  public GameObject _factoryStretchHighlightObject;

  /// <summary>
  /// A LayerMask is a bit per layer. An unassigned mask is 0, which matches no layer in a physics
  /// query.
  /// </summary>
  public LayerMask _doorBottomLayer;

  /// <summary>
  /// Private, so tethering starts false and the tether point starts at the origin.
  /// </summary>
  bool _currentlyTetheringPowerPole;
  Vector3 _powerPoleTetherPoint;

	/// <summary>
	/// Most placeable pieces have a pair of serialized fields: a prefab and a ghost object. Some
	/// ghosts, such as the SL and SR ones, have no prefab partner.
	/// </summary>
	public GameObject _trainTrackStraightPrefab;
	public GameObject _trainTrackStraightGhost;

	public GameObject _trainTrackTurnPrefab;
	public GameObject _trainTrackTurnGhost;

	public GameObject _trainTrackSLGhost;
	public GameObject _trainTrackSRGhost;

	public GameObject _truckSMoveRGhost;
	public GameObject _truckSMoveLGhost;


	public GameObject _truckPitStopStraightPrefab;
	public GameObject _truckPitStopStraightGhost;

	public GameObject _truckTrackStraightPrefab;
	public GameObject _truckTrackStraightGhost;

	public GameObject _truckTrackTurnPrefab;
	public GameObject _truckTrackTurnGhost;

	public GameObject _clawTrainUpLevelPrefab;
	public GameObject _clawTrainUpLevelGhost;

	public GameObject _clawTrainSinglePrefab;
	public GameObject _clawTrainSingleGhost;

	public GameObject _clawTrainTriplePrefab;
	public GameObject _clawTrainTripleGhost;

	public GameObject _clawTrainTurnPrefab;
	public GameObject _clawTrainTurnGhost;

	public GameObject _conveyorPrefab;
	public GameObject _conveyorGhost;
	public GameObject _conveyorTurnRightPrefab;
	public GameObject _conveyorTurnRightGhost;
	public GameObject _conveyorTurnLeftPrefab;
	public GameObject _conveyorTurnLeftGhost;

	public GameObject _loadStationPrefab;
	public GameObject _loadStationGhost;

	public GameObject _unloadStationPrefab;
	public GameObject _unloadStationGhost;

	/// <summary>
	/// Serialized ints. Any price not set in the inspector stays 0. These declarations put no lower
	/// or upper bound on them.
	/// </summary>
	public int _factoryCostPerUnit;
	public int _costOfBuildingFloorUnit;

	public int _mineTrackSinglePrice;
	public int _mineTrackTurnPrice;
	public int _trainTrackPrice;
	public int _trainTrackTurnPrice;
	public int _roadPrice;
	public int _roadTurnPrice;
	public int _clawPrice;
	public int _clawTurnPrice;
	public int _conveyorPrice;
	public int _conveyorTurnPrice;
	public int _clsPrice;

	/// <summary>
	/// Error keys for the cursor. CursorOLD looks each one up by its English text.
	/// </summary>
	string _notEnoughMoneyMessage = "Insufficient funds.";
	/// <summary>
	/// Private and not marked SerializeField, so these strings are not saved by Unity. The literals
	/// here are the values each instance starts with.
	/// </summary>
	string _cantBuildHereMessage = "Can't build here.";
	string _occupiedTracksMessage = "Tracks are occupied.";
	string _buildingTooSmallMessage = "Building is too small.";


	public PlayerMoney _playerMoney;

	public CurosorSetter _cursorSetter;

	/// <summary>
	/// Public, so the empty-string initializer only applies until a serialized value is saved. The
	/// inspector value wins after that.
	/// </summary>
	public string _currentlySelectedObject = "";

	/// <summary>
	/// Selection and hover references of a project type, null until something assigns them.
	/// </summary>
	public PlayerSelectionAndHover _currentlySelectedNonFactoryObject;
	public PlayerSelectionAndHover _currentlySelectedFactoryObject;

	public PlayerSelectionAndHover _currentlyHoverNonFactoryObject;

	/// <summary>
	/// The active menu objects start as whatever reference was saved in the inspector, or null.
	/// </summary>
	public GameObject _currentlyActiveNonFactoryUIMenu;

	public GameObject _currentlyActiveFactoryUIMenu;

	public LayerMask _factoryPlayerSelectRaycast;


	public LayerMask _selectionRaycast;

  
  /// <summary>
  /// Private counter, 0 at the start of every run because it is not serialized.
  /// </summary>
  int _mouseHeldDeleteFrames;

	public LayerMask _deletionRaycast;
  public LayerMask _tileMask;

  public GameObject _pavementStretch;
  public GameObject _houseStretch;

  bool _canCreateBuilding;

  public GameObject _meshCombiner;
  public GameObject _referenceTile;

  /// <summary>
  /// Camera reference set in the inspector. Null if it is left unassigned.
  /// </summary>
  public Camera _myCam;

  /// <summary>
  /// Public mode flags and numbers, all serialized and editable in the inspector.
  /// </summary>
  public bool _createBuilding; 
  public bool _setDoor;
  public bool _makePavement;
  public int _desiredBuildingHeight;
  /// <summary>
  /// The 3 is only the default for a freshly added component. Once the scene is saved, the stored
  /// value replaces it.
  /// </summary>
  public int _factoryColorSelected = 3;
  public bool _autoSelectFactoryOnBuild;

  public bool _destroyFence;

  public bool _selectingFactory;

  public bool _factorySelected;

  /// <summary>
  /// Private and unserialized, so both factory references start null on every load.
  /// </summary>
  FactoryBuilding _selectedFactory;

  FactoryBuilding _cachedSelectedFactory;

  /// <summary>
  /// Drag tiles are private GameObject references, null until the drag code assigns them.
  /// </summary>
  GameObject _dragTileA;
  GameObject _dragTileB;

  /// <summary>
  /// One collider array per wall side plus the floor. These are declared without a value, so each
  /// is null until assigned, and code must not read their Length before then.
  /// </summary>
  Collider[] _northWallColliders;
  Collider[] _southWallColliders;
  Collider[] _eastWallColliders;
  Collider[] _westWallColliders;

  Collider[] _floorColliders;
    
  /// <summary>
  /// Ghost prefabs for walls and ceiling, set in the inspector.
  /// </summary>
  public GameObject _bottomWallPrefabGhost;
  public GameObject _topWallPrefabGhost;
  public GameObject _ceilingPrefabGhost;

  /// <summary>
  /// Public list, so its contents are serialized and can be filled in the inspector. The
  /// initializer keeps it non-null on a fresh component.
  /// </summary>
  public List<GameObject> _floorGhosts = new List<GameObject>();
  /// <summary>
  /// The private counterpart list starts empty each run.
  /// </summary>
  List<GameObject> _floorGhostsInUse = new List<GameObject>();

  /// <summary>
  /// Each wall side has a list of lists. The outer list starts empty, and any inner lists only
  /// exist once something adds them.
  /// </summary>
  List<List<GameObject>> _northWallGhosts = new List<List<GameObject>>();
  List<List<GameObject>> _southWallGhosts = new List<List<GameObject>>();
  List<List<GameObject>> _eastWallGhosts = new List<List<GameObject>>();
  List<List<GameObject>> _westWallGhosts = new List<List<GameObject>>();
  /// <summary>
  /// One flat in-use list per wall side, each empty at start.
  /// </summary>
  List<GameObject> _northWallGhostsInUse = new List<GameObject>();
  List<GameObject> _southWallGhostsInUse = new List<GameObject>();
  List<GameObject> _eastWallGhostsInUse = new List<GameObject>();
  List<GameObject> _westWallGhostsInUse = new List<GameObject>();

  /// <summary>
  /// Wall and ceiling prefabs for building pieces, as opposed to the ghost prefabs above.
  /// </summary>
  public GameObject _bottomWallPrefab;
  public GameObject _bottomOutsideWallPrefab;
  public GameObject _topWallPrefab;
  public GameObject _topOutsideWallPrefab;
  public GameObject _ceilingPrefab;
    
  /// <summary>
  /// Exterior factory wall prefabs. They are split into bottom and top rows, and each row has
  /// plain, left and right corner, and left and right pillar variants.
  /// </summary>
  public GameObject _factoryExtWallBotPrefab;
  public GameObject _factoryExtWallBotLeftCornerPrefab;
  public GameObject _factoryExtWallBotRightCornerPrefab;
  
  public GameObject _factoryExtWallBotLeftPillarPrefab;
  public GameObject _factoryExtWallBotRightPillarPrefab;
  
  public GameObject _factoryExtWallTopPrefab;
  public GameObject _factoryExtWallTopLeftCornerPrefab;
  public GameObject _factoryExtWallTopRightCornerPrefab;
  
  public GameObject _factoryExtWallTopLeftPillarPrefab;
  public GameObject _factoryExtWallTopRightPillarPrefab;
  


  /// <summary>
  /// Interior wall prefabs with bottom and top rows, each with a plain piece and left and right
  /// corners.
  /// </summary>
  public GameObject _factoryIntWallBotPrefab;
  public GameObject _factoryIntWallLeftCornerBotPrefab;
  public GameObject _factoryIntWallRightCornerBotPrefab;
  public GameObject _factoryIntWallTopPrefab;
  public GameObject _factoryIntWallLeftCornerTopPrefab;
  public GameObject _factoryIntWallRightCornerTopPrefab;

  /// <summary>
  /// Two floor prefabs, A and B. The two pools that follow keep them apart.
  /// </summary>
  public GameObject _factoryFloorPrefabA;
  public GameObject _factoryFloorPrefabB;

  /// <summary>
  /// Serialized prefab lists. Their entries come from the inspector, and the initializer only keeps
  /// a new component from holding null.
  /// </summary>
  public List<GameObject> _factoryCeilingCornerPiecesPrefabs = new List<GameObject>();
  public List<GameObject> _factoryCeilingSidePiecesPrefabs = new List<GameObject>();
  public List<GameObject> _factoryCeilingMiddlePiecesPrefabs = new List<GameObject>();
  public List<GameObject> _factoryDirtCornerPiecesPrefabs = new List<GameObject>();
  public List<GameObject> _factoryDirtSidePiecesPrefabs = new List<GameObject>();

  /// <summary>
  /// Pools of factory pieces. SpawnWallPrefabSet adds to them and CreateBuildingFromColliders
  /// takes from their front.
  /// </summary>
  List<GameObject> _factoryFloorsA = new List<GameObject>();
  /// <summary>
  /// Private pools, so every instance starts with all of them empty.
  /// </summary>
  List<GameObject> _factoryFloorsB = new List<GameObject>();

  /// <summary>
  /// Ceiling pieces are pooled per position: four corners, four sides and the middle.
  /// </summary>
  List<GameObject> _factoryCeilingTopRightCornerPieces = new List<GameObject>();
  List<GameObject> _factoryCeilingTopLeftCornerPieces = new List<GameObject>();
  List<GameObject> _factoryCeilingBottomRightCornerPieces = new List<GameObject>();
  List<GameObject> _factoryCeilingBottomLeftCornerPieces = new List<GameObject>();
  List<GameObject> _factoryCeilingRightSidePieces = new List<GameObject>();
  List<GameObject> _factoryCeilingTopSidePieces = new List<GameObject>();
  List<GameObject> _factoryCeilingBottomSidePieces = new List<GameObject>();
  List<GameObject> _factoryCeilingLeftSidePieces = new List<GameObject>();
  List<GameObject> _factoryCeilingMiddlePieces = new List<GameObject>();

  /// <summary>
  /// Dirt pieces follow the same corner and side split as the ceiling pools, without a middle pool.
  /// </summary>
  List<GameObject> _factoryDirtTopRightCornerPieces = new List<GameObject>();
  List<GameObject> _factoryDirtTopLeftCornerPieces = new List<GameObject>();
  List<GameObject> _factoryDirtBottomRightCornerPieces = new List<GameObject>();
  List<GameObject> _factoryDirtBottomLeftCornerPieces = new List<GameObject>();
  List<GameObject> _factoryDirtRightSidePieces = new List<GameObject>();
  List<GameObject> _factoryDirtTopSidePieces = new List<GameObject>();
  List<GameObject> _factoryDirtBottomSidePieces = new List<GameObject>();
  List<GameObject> _factoryDirtLeftSidePieces = new List<GameObject>();

  /// <summary>
  /// The four wall sides each have sixteen pools. Six are for inside pieces (bottom and top, each
  /// plain, left corner and right corner). Ten are for outside pieces (bottom and top, each plain,
  /// two corners and two pillars).
  /// </summary>
  List<GameObject> _northInsideWallPrefab = new List<GameObject>();
  List<GameObject> _northInsideWallLeftCornerPrefab = new List<GameObject>();
  List<GameObject> _northInsideWallRightCornerPrefab = new List<GameObject>();
  List<GameObject> _northTopInsideWallPrefab = new List<GameObject>();
  List<GameObject> _northTopInsideWallLeftCornerPrefab = new List<GameObject>();
  List<GameObject> _northTopInsideWallRightCornerPrefab = new List<GameObject>();
  List<GameObject> _northWallOutsidePrefab = new List<GameObject>();
  List<GameObject> _northWallLeftCornerOutsidePrefab = new List<GameObject>();
  List<GameObject> _northWallRightCornerOutsidePrefab = new List<GameObject>();
  List<GameObject> _northWallLeftPillarOutsidePrefab = new List<GameObject>();
  List<GameObject> _northWallRightPillarOutsidePrefab = new List<GameObject>();
  List<GameObject> _northWallTopOutsidePrefab = new List<GameObject>();
  List<GameObject> _northWallTopLeftCornerOutsidePrefab = new List<GameObject>();
  List<GameObject> _northWallTopRightCornerOutsidePrefab = new List<GameObject>();
  List<GameObject> _northWallTopLeftPillarOutsidePrefab = new List<GameObject>();
  List<GameObject> _northWallTopRightPillarOutsidePrefab = new List<GameObject>();

  /// <summary>
  /// Same sixteen-pool layout as the north side.
  /// </summary>
  List<GameObject> _eastInsideWallPrefab = new List<GameObject>();
  List<GameObject> _eastInsideWallLeftCornerPrefab = new List<GameObject>();
  List<GameObject> _eastInsideWallRightCornerPrefab = new List<GameObject>();
  List<GameObject> _eastTopInsideWallPrefab = new List<GameObject>();
  List<GameObject> _eastTopInsideWallLeftCornerPrefab = new List<GameObject>();
  List<GameObject> _eastTopInsideWallRightCornerPrefab = new List<GameObject>();
  List<GameObject> _eastWallOutsidePrefab = new List<GameObject>();
  List<GameObject> _eastWallLeftCornerOutsidePrefab = new List<GameObject>();
  List<GameObject> _eastWallRightCornerOutsidePrefab = new List<GameObject>();
  List<GameObject> _eastWallLeftPillarOutsidePrefab = new List<GameObject>();
  List<GameObject> _eastWallRightPillarOutsidePrefab = new List<GameObject>();
  List<GameObject> _eastWallTopOutsidePrefab = new List<GameObject>();
  List<GameObject> _eastWallTopLeftCornerOutsidePrefab = new List<GameObject>();
  List<GameObject> _eastWallTopRightCornerOutsidePrefab = new List<GameObject>();
  List<GameObject> _eastWallTopLeftPillarOutsidePrefab = new List<GameObject>();
  List<GameObject> _eastWallTopRightPillarOutsidePrefab = new List<GameObject>();

  /// <summary>
  /// Same sixteen-pool layout as the north side.
  /// </summary>
  List<GameObject> _southInsideWallPrefab = new List<GameObject>();
  List<GameObject> _southInsideWallLeftCornerPrefab = new List<GameObject>();
  List<GameObject> _southInsideWallRightCornerPrefab = new List<GameObject>();
  List<GameObject> _southTopInsideWallPrefab = new List<GameObject>();
  List<GameObject> _southTopInsideWallLeftCornerPrefab = new List<GameObject>();
  List<GameObject> _southTopInsideWallRightCornerPrefab = new List<GameObject>();
  List<GameObject> _southWallOutsidePrefab = new List<GameObject>();
  List<GameObject> _southWallLeftCornerOutsidePrefab = new List<GameObject>();
  List<GameObject> _southWallRightCornerOutsidePrefab = new List<GameObject>();
  List<GameObject> _southWallLeftPillarOutsidePrefab = new List<GameObject>();
  List<GameObject> _southWallRightPillarOutsidePrefab = new List<GameObject>();
  List<GameObject> _southWallTopOutsidePrefab = new List<GameObject>();
  List<GameObject> _southWallTopLeftCornerOutsidePrefab = new List<GameObject>();
  List<GameObject> _southWallTopRightCornerOutsidePrefab = new List<GameObject>();
  List<GameObject> _southWallTopLeftPillarOutsidePrefab = new List<GameObject>();
  List<GameObject> _southWallTopRightPillarOutsidePrefab = new List<GameObject>();

  /// <summary>
  /// Same sixteen-pool layout as the north side.
  /// </summary>
  List<GameObject> _westInsideWallPrefab = new List<GameObject>();
  List<GameObject> _westInsideWallLeftCornerPrefab = new List<GameObject>();
  List<GameObject> _westInsideWallRightCornerPrefab = new List<GameObject>();
  List<GameObject> _westTopInsideWallPrefab = new List<GameObject>();
  List<GameObject> _westTopInsideWallLeftCornerPrefab = new List<GameObject>();
  List<GameObject> _westTopInsideWallRightCornerPrefab = new List<GameObject>();
  List<GameObject> _westWallOutsidePrefab = new List<GameObject>();
  List<GameObject> _westWallLeftCornerOutsidePrefab = new List<GameObject>();
  List<GameObject> _westWallRightCornerOutsidePrefab = new List<GameObject>();
  List<GameObject> _westWallLeftPillarOutsidePrefab = new List<GameObject>();
  List<GameObject> _westWallRightPillarOutsidePrefab = new List<GameObject>();
  List<GameObject> _westWallTopOutsidePrefab = new List<GameObject>();
  List<GameObject> _westWallTopLeftCornerOutsidePrefab = new List<GameObject>();
  List<GameObject> _westWallTopRightCornerOutsidePrefab = new List<GameObject>();
  List<GameObject> _westWallTopLeftPillarOutsidePrefab = new List<GameObject>();
  List<GameObject> _westWallTopRightPillarOutsidePrefab = new List<GameObject>();

  /// <summary>
  /// Serialized size and limit values. Any left unset in the inspector stay 0.
  /// </summary>
  public float _wallSpawnHeight;
  public float _levelHeight;
  public float _levelChange;
  public float _pavementSize;
  public int _maxWallLength;
  public int _maxWallHeight;

  /// <summary>
  /// Four serialized floats for X and Z grid bounds. Each defaults to 0.
  /// </summary>
  public float _minXDimensionGridUnit;
  public float _maxXDimensionGridUnit;
  public float _minZDimensionGridUnit;
  public float _maxZDimensionGridUnit;

  /// <summary>
  /// Private, so the selected ghost is null until assigned at runtime.
  /// </summary>
  GameObject _selectedGhost;

	/// <summary>
	/// Ghost objects used as the origin for turn and straight pieces, set in the inspector.
	/// </summary>
	public GameObject _originTurnGhost;
	public GameObject _originStraightGhost;


  /// <summary>
  /// Mask of layers treated as UI. If left at 0 it selects nothing.
  /// </summary>
  public LayerMask _uiMask;
    
  /// <summary>
  /// Private build state. The flags start false and the int starts at 0 each run.
  /// </summary>
  bool _buildingTestToggle;

  int _buildingToCreate;
    
  bool _attempingBuild;

  bool _currentlyDraggingObject;

  /// <summary>
  /// Public and serialized, so its value is saved with the scene.
  /// </summary>
  public bool _currentlyRenderingAllFactoryInteriors;

  /// <summary>
  /// Ceiling and dirt-plane edges. North and south are stored as Z values, east and west as X
  /// values. All start at 0.
  /// </summary>
  float _ceilingNorthZ;
  float _ceilingSouthZ;
  float _ceilingEastX;
  float _ceilingWestX;

  float _dirtPlaneNorthZ;
  float _dirtPlaneSouthZ;
  float _dirtPlaneEastX;
  float _dirtPlaneWestX;

  /// <summary>
  /// Private vectors, zero until computed.
  /// </summary>
  Vector3 _factoryCeilingPosition;
  Vector3 _factoryCeilingHalfExtents;

  /// <summary>
  /// One position list for each wall side, plus floor, pavement and each fence side. All start
  /// empty.
  /// </summary>
  List<Vector3> _northWallPositions = new List<Vector3>();
  List<Vector3> _southWallPositions = new List<Vector3>();
  List<Vector3> _eastWallPositions = new List<Vector3>();
  List<Vector3> _westWallPositions = new List<Vector3>();
  List<Vector3> _floorPositions = new List<Vector3>();
  List<Vector3> _pavementPosition = new List<Vector3>();
  List<Vector3> _northFencePositions = new List<Vector3>();
  List<Vector3> _southFencePositions = new List<Vector3>();
  List<Vector3> _eastFencePositions = new List<Vector3>();
  List<Vector3> _westFencePositions = new List<Vector3>();

  /// <summary>
  /// Public hit positions. They are serialized, so a saved value is restored on load.
  /// </summary>
  public Vector3 _startHitPosition;
  public Vector3 _endHitPosition;

  /// <summary>
  /// True while no factory drag is in progress.
  /// </summary>
  bool _firstFrameMouseDown = true;

  /// <summary>
  /// Serialized reference to a project type. It holds the last value stored on the component.
  /// </summary>
  public FactoryBuilding _mostRecentlyCreatedFactory;

  /// <summary>
  /// Private collider and edge caches. The arrays start null and the floats start 0.
  /// </summary>
  Collider[] _floorColPlus1Cache;
  Collider[] _floorColCache;

  float _eastXCache;
  float _westXCache;
  float _northZCache;
  float _southZCache;

	/// <summary>
	/// Inspector-set tiles and prefabs, along with the ground-excluding mask.
	/// </summary>
	public GameObject _tileA;
	public GameObject _tileB;
  public GameObject _pavementPrefab;
  public GameObject _fencePrefab;
  public GameObject _factorySelectCollider;
  public LayerMask _everythingExceptGroundMask;
  public GameObject _TESTCUBE0;
  public GameObject _TESTCUBE1;
  public GameObject _TESTCUBE2;
  public GameObject _TESTCUBE3;
  public GameObject _TESTCUBE4;
  public GameObject _TESTCUBE5;
  public GameObject _TESTCUBE6;

  /// <summary>
  /// Object set in the inspector, stored alongside the factory ceiling values.
  /// </summary>
  public GameObject _factoryCeilingCaster;

  /// <summary>
  /// Masks for factory creation checks, walls, fences and factory selection. Each is 0, and so
  /// matches nothing, unless assigned.
  /// </summary>
  public LayerMask _checkCanCreateFactoryMask;

  public LayerMask _wallMask;
  public LayerMask _fenceMask;
  public LayerMask _factorySelectMask;


  /// <summary>
  /// Private rotation value, 0 at start.
  /// </summary>
  int _trackRotationValue;

	/// <summary>
	/// Prefab and ghost pairs for level-change and sideways-shift track pieces.
	/// </summary>
	public GameObject _trackUpLevelPrefab;
	public GameObject _trackUpLevelPrefabGhost;

	public GameObject _trackSMoveLPrefab;
	public GameObject _trackSMoveLPrefabGhost;

	public GameObject _trackSMoveRPrefab;
	public GameObject _trackSMoveRPrefabGhost;




	/// <summary>
	/// Straight and turn track prefabs and ghosts. Some ghosts have no prefab partner.
	/// </summary>
	public GameObject _trackTurnTinyPrefabGhost;
	public GameObject _trackStraightPrefab;
	public GameObject _trackStraightPrefabGhost;

	public GameObject _tinyTrackTurnPrefab;
  public GameObject _trackTurnPrefab;
  public GameObject _trackTurnPrefabGhost;
  public GameObject _trackTurnGhost;

	/// <summary>
	/// Private drag ghost, null until created at runtime.
	/// </summary>
	GameObject _trackDragTurnGhost;

  public GameObject _trackStraightGhost;
	public GameObject _trackStraightS0PrefabGhost;
	public GameObject _trackStraightS1PrefabGhost;


	/// <summary>
	/// Serialized ghost references for the two S variants.
	/// </summary>
	public GameObject _trackS0Ghost;
	public GameObject _trackS1Ghost;

	/// <summary>
	/// Single-width straight track fields: a ghost, a prefab and a ghost prefab.
	/// </summary>
	public GameObject _singleTrackStraightGhost;
	public GameObject _singleTrackStraightPrefab;
	public GameObject _singleTrackStraightPrefabGhost;

	/// <summary>
	/// Private ghost lists kept in pairs per piece kind, one for the up-down axis and one for
	/// left-right. All start empty.
	/// </summary>
	List<GameObject> _trackStraightUpDownGhost = new List<GameObject>();
	List<GameObject> _trackStraightLeftRightGhost = new List<GameObject>();
	List<GameObject> _singleTrackStraightUpDownGhost = new List<GameObject>();
	List<GameObject> _singleTrackStraightLeftRightGhost = new List<GameObject>();
	List<GameObject> _trainGhostListUpDown = new List<GameObject>();
	List<GameObject> _trainGhostListLeftRight = new List<GameObject>();
	List<GameObject> _truckGhostListUpDown = new List<GameObject>();
	List<GameObject> _truckGhostListLeftRight = new List<GameObject>();
	List<GameObject> _clawGhostListUpDown = new List<GameObject>();
	List<GameObject> _clawGhostListLeftRight = new List<GameObject>();
	List<GameObject> _clawGhostListUpDownSingle = new List<GameObject>();
	List<GameObject> _clawGhostListLeftRightSingle = new List<GameObject>();
	List<GameObject> _conveyorGhostListUpDown = new List<GameObject>();
	List<GameObject> _conveyorGhostListLeftRight = new List<GameObject>();
	List<GameObject> _loadStationGhostListUpDown = new List<GameObject>();
	List<GameObject> _loadStationGhostListLeftRight = new List<GameObject>();
	List<GameObject> _unloadStationGhostListUpDown = new List<GameObject>();
	List<GameObject> _unloadStationGhostListLeftRight = new List<GameObject>();

	/// <summary>
	/// Private toggle, false at start, so the tiny-turn mode starts off.
	/// </summary>
	bool _toggledToTinyTurn;


	/// <summary>
	/// Serialized quaternions. The C# default for this struct is all zeros, not
	/// Quaternion.identity, so each needs a saved inspector value.
	/// </summary>
	public Quaternion _upDownRotationStraightTrack;
	public Quaternion _upDownRotationStraightTrackFlip;
	public Quaternion _leftRightRotationStraightTrack;
	public Quaternion _leftRightRotationStraightTrackFlip;

	/// <summary>
	/// The prefab and ghost prefab are serialized. The ghost instance below is private and starts
	/// null.
	/// </summary>
	public GameObject _truckLoadingStationPrefab;
	public GameObject _truckLoadingStationGhostPrefab;
	GameObject _truckLoadingStationGhost;

	/// <summary>
	/// Private quaternion. It starts all zeros, not identity.
	/// </summary>
	Quaternion _currentMainGhostRot;


	/// <summary>
	/// Private ghost reference, null at start.
	/// </summary>
	GameObject _firstGhost;

	/// <summary>
	/// Private int, 0 at start.
	/// </summary>
	int _dragBuildMouseButton;

	public LayerMask _groundMask;

	/// <summary>
	/// Private level value, 0 at start.
	/// </summary>
	int _trackCreateLevel;

	/// <summary>
	/// Private counts and direction flags: the ints start 0 and the bools start false.
	/// </summary>
	int _oneBuildCountZ;
	int _oneBuildCountX;

	int _zAmountBuild;
	int _xAmountBuild;

	bool _zBuildUp;
	bool _zBuildDown;

	bool _xBuildRight;



	/// <summary>
	/// Four private turn-direction flags, all false at start.
	/// </summary>
	bool _buildTurnRight;
	bool _buildTurnLeft;
	bool _buildTurnUp;
	bool _buildTurnDown;



	/// <summary>
	/// Masks for minecart track checks. Each matches nothing until assigned.
	/// </summary>
	public LayerMask _canBuildMinecartTrackMask;
	public LayerMask _shouldRenderMinecartTrackMask;


	/// <summary>
	/// Private flag, false at start.
	/// </summary>
	bool _redGhosts;

	/// <summary>
	/// Serialized turn rotations. Each field name pairs two turn directions that share one rotation
	/// value.
	/// </summary>
	public Quaternion _turnRightUpORTurnDownLeftRot;
	public Quaternion _turnLeftUpORTurnDownRightRot;
	public Quaternion _turnRightDownORTurnUpLeft;
	public Quaternion _turnLeftDownORTurnUpRight;

	/// <summary>
	/// Pipe ghost prefabs, grouped apart from the pipe prefabs that follow.
	/// </summary>
	public GameObject _pipeUpLevelGhostPrefab;
	public GameObject _pipeTurnGhostPrefab;
	public GameObject _pipeStraightSingleGhostPrefab;
	public GameObject _pipeStraightGhostPrefab;
	public GameObject _halfPipeStraightGhostPrefab;

	public GameObject _pipeTurnPrefab;
	public GameObject _pipeStraightSinglePrefab;
	public GameObject _pipeStraightPrefab;
	public GameObject _halfPipeStraightPrefab;

	/// <summary>
	/// Pipe drag ghosts. The first four are serialized, while the half-pipe one is private and
	/// starts null.
	/// </summary>
	public GameObject _pipeSMoveLDragGhost;
	public GameObject _pipeTurnDragGhost;
	public GameObject _pipeTurnGhost;
	public GameObject _pipeStraightSingleDragGhost;
	GameObject _halfPipeDragGhost;


	/// <summary>
	/// Masks for pipe and half-pipe checks, plus a serialized float for pipe turns.
	/// </summary>
	public LayerMask _pipeColMask;
	public LayerMask _halfPipeColMask;

	public float _pipeTurnGenerosity;
	/// <summary>
	/// Private flag, false at start.
	/// </summary>
	bool _allowCachePreHoverRotationPipe;

	/// <summary>
	/// Three private pipe ghost lists, each empty at start.
	/// </summary>
	List<GameObject> _pipeStraightSingleGhostList = new List<GameObject>();
	List<GameObject> _pipeStraightGhostList = new List<GameObject>();
	List<GameObject> _halfPipeGhostList = new List<GameObject>();


  /// <summary>
  /// Serialized build-level floats, 0 if not set.
  /// </summary>
  public float _groundBuildLevel;
  public float _playerSetBuildLevel;

	/// <summary>
	/// Private id cache, 0 at start.
	/// </summary>
	int _hoverTrackCacheID;

	public LayerMask _mineCartTrackMask;




  /// <summary>
  /// Private drag flag, false at start.
  /// </summary>
  bool _shouldDrag;

  /// <summary>
  /// Both drag ends at zero mean no drag has started.
  /// </summary>
  Vector3 _mcDragA;
  Vector3 _mcDragB;
  /// <summary>
  /// Private vector, zero at start.
  /// </summary>
  Vector3 _draggedVector;

  /// <summary>
  /// Private list, empty at start.
  /// </summary>
  List<GameObject> _destroyTracks = new List<GameObject>();


	/// <summary>
	/// Masks for conveyor and rock hits. Each is 0, and so matches nothing, unless assigned.
	/// </summary>
	public LayerMask _hitConveyorMask;

	public LayerMask _rockMask;

	/// <summary>
	/// Private flag, false at start.
	/// </summary>
	bool _pressedRotate;

	public LayerMask _raycastHitWaterPipe;


  /// <summary>
  /// Private rotation value, 0 at start.
  /// </summary>
  int _hoverRotationValue;

	public GameObject _pipeCollisionTestDisplay;

	/// <summary>
	/// Serialized colors. The C# default is (0,0,0,0), which is fully transparent black.
	/// </summary>
	public Color _redGhostColor;
	public Color _greenGhostColor;

	/// <summary>
	/// Ceiling cast masks for track and factory checks.
	/// </summary>
	public LayerMask _trackCeilingCastMask;
	public LayerMask _factoryCeilingCastMask;

	/// <summary>
	/// Private purchase count and success flag: 0 and false at start.
	/// </summary>
	int _trackPurchaseAmount;

	bool _successfullyCreatedGhosts;


	/// <summary>
	/// Private turn ghost, null at start.
	/// </summary>
	GameObject _currentConveyorTurnGhost;

	/// <summary>
	/// Serialized key. Its default is KeyCode.None, which has the value 0.
	/// </summary>
	public KeyCode _turnKey;



	/// <summary>
	/// HideInInspector only hides this public field from the inspector. Unity still serializes it.
	/// </summary>
	[HideInInspector]
  public bool _allowGhostCollisionPause;

	/// <summary>
	/// Public ghost info reference of a project type.
	/// </summary>
	public GhostTrackInfo _loadedGhost;

	/// <summary>
	/// Public int, shown in the inspector.
	/// </summary>
	public int _generalGhostRotationValue;

	public GameObject _TESTSPHERE;

	/// <summary>
	/// Public selection flags, serialized with the component.
	/// </summary>
	public bool _mineTrackSelected;
	public bool _powerPoleSelected;


	/// <summary>
	/// Two height button references set in the inspector.
	/// </summary>
	public UIHeightButton _mineCartUIHeightButton2;
	public UIHeightButton _mineCartUIHeightButton3;

	/// <summary>
	/// Serialized Transform references, null if unassigned.
	/// </summary>
	public Transform _testSphereMover0;
	public Transform _testSphereMover1;

	public Transform _testCubeMover0;
	public Transform _testCubeMover1;


	/// <summary>
	/// Ghost info references of a project type, one field for each placeable kind. Any field left
	/// unassigned is null.
	/// </summary>
	public GhostTrackInfo _container1x1Ghost;
	public GhostTrackInfo _container2x2Ghost;



	public GhostTrackInfo _transfterTubeD2D3Ghost;
	public GhostTrackInfo _transfterTubeD2DGhost;
	public GhostTrackInfo _transfterClawGhost;

	public GhostTrackInfo _bounceGhost;


	public GhostTrackInfo _clawPickUpGhost;
	public GhostTrackInfo _clawPutDownGhost;

	public GhostTrackInfo _truckTrackClawGhost;

	public GhostTrackInfo _powerPoleGhost;

	public GhostTrackInfo _truckTunnelEntranceGhost;
	public GhostTrackInfo _truckTunnelExitGhost;
	
	public GhostTrackInfo _greenFarmGhost;
	public GhostTrackInfo _redFarmGhost;

  public GhostTrackInfo _greenHouseGhost;

	public GhostTrackInfo _combinerGhost;
	public GhostTrackInfo _boxMakerGhost;
	
	public GhostTrackInfo _miningRigGhost;
	public GhostTrackInfo _oilRigGhost;
	public GhostTrackInfo _refinerGhost;
	public GhostTrackInfo _rocketGhost;
	public GhostTrackInfo _waterReservoirGhost;
	public GhostTrackInfo _trainSiloGhost;
	public GhostTrackInfo _researchBayGhost;
	public GhostTrackInfo _droneBayGhost;
	public GhostTrackInfo _droneGhost;

  public GhostTrackInfo _doorGhost;
  public GhostTrackInfo _powerStationGhost;
	public GhostTrackInfo _transfterTubeD2T;
	public GhostTrackInfo _transfterTubeT2D;


	public GhostTrackInfo _trainTunnelEntranceGhost;
	public GhostTrackInfo _trainTunnelExitGhost;
	
	public GhostTrackInfo _undergroundYellowGhost;
	public GhostTrackInfo _undergroundBlueGhost;
	public GhostTrackInfo _undergroundGreenGhost;

	/// <summary>
	/// Private, so the last used ghost starts null on every load.
	/// </summary>
	GhostTrackInfo _lastUsedGhost;

	/// <summary>
	/// Private, so the literal "none" is the start value each run, not an empty string or null.
	/// </summary>
	string _recentlyBuiltObjectCache = "none";

	/// <summary>
	/// Other classes write these to show how far a step got.
	/// </summary>
	public string _factoryBuildTest;
	/// <summary>
	/// These strings are public, so Unity serializes them and they show in the inspector.
	/// </summary>
	public string _removeMCTest;
	public string _addMCTest;
	public string _mcAwakeTest;
	public string _mcContainerTest;
}
