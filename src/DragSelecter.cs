using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class DragSelecter : MonoBehaviour
{
  /// <summary>
  /// Public fields here are set in the Unity Inspector, and this class is partial, so other files
  /// of it use them. Fields that are not public start as false, 0 or null until code in this class
  /// sets them.
  /// </summary>
  public Material _pavementFadedMaterialThisMap;
  public Material _resourceMaterialThisMap;
  public Material _dirtplaneMaterialThisMap;
  
  public Material _factoryMaterial0;
  public Material _factoryMaterial1;
  public Material _factoryMaterial3;
  public Material _factoryMaterial4;
  
  public Material _factoryMaterialInt0;
  public Material _factoryMaterialInt1;
  public Material _factoryMaterialInt3;
  public Material _factoryMaterialInt4;

  public UIDeleteButton _deleteButton;

  public UIOpenMenu _cachedOpenMenu;

  public GameObject _robotBumper;

  public GameObject _factoryStretchHighlightObject;

  /// <summary>
  /// A LayerMask holds one bit per layer. A mask left at zero matches no layer, so any physics
  /// query that uses it hits nothing.
  /// </summary>
  public LayerMask _doorBottomLayer;

  bool _currentlyTetheringPowerPole;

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

	public int _factoryCostPerUnit;


	public PlayerMoney _playerMoney;

	public CurosorSetter _cursorSetter;

	public PlayerSelectionAndHover _currentlySelectedNonFactoryObject;
	public PlayerSelectionAndHover _currentlySelectedFactoryObject;

	public PlayerSelectionAndHover _currentlyHoverNonFactoryObject;

	public GameObject _currentlyActiveNonFactoryUIMenu;

	public GameObject _currentlyActiveFactoryUIMenu;

	public LayerMask _factoryPlayerSelectRaycast;


	public LayerMask _selectionRaycast;

  
  int _mouseHeldDeleteFrames;

	public LayerMask _deletionRaycast;
  public LayerMask _tileMask;

  public GameObject _pavementStretch;
  public GameObject _houseStretch;

  bool _canCreateBuilding;

  public GameObject _meshCombiner;
  public GameObject _referenceTile;

  public Camera _myCam;

  public bool _createBuilding; 
  public bool _setDoor;
  public bool _makePavement;

  public bool _destroyFence;

  public bool _selectingFactory;

  public bool _factorySelected;

  FactoryBuilding _selectedFactory;

  FactoryBuilding _cachedSelectedFactory;

  GameObject _dragTileA;
  GameObject _dragTileB;

  /// <summary>
  /// These collider arrays are null until something assigns them, so reading them before that
  /// throws.
  /// </summary>
  Collider[] _northWallColliders;
  Collider[] _southWallColliders;
  Collider[] _eastWallColliders;
  Collider[] _westWallColliders;

  Collider[] _floorColliders;
    
  public GameObject _bottomWallPrefabGhost;
  public GameObject _topWallPrefabGhost;
  public GameObject _ceilingPrefabGhost;

  public GameObject _bottomWallPrefab;
  public GameObject _bottomOutsideWallPrefab;
  public GameObject _topWallPrefab;
  public GameObject _topOutsideWallPrefab;
  public GameObject _ceilingPrefab;
    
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
  


  public GameObject _factoryIntWallBotPrefab;
  public GameObject _factoryIntWallLeftCornerBotPrefab;
  public GameObject _factoryIntWallRightCornerBotPrefab;
  public GameObject _factoryIntWallTopPrefab;
  public GameObject _factoryIntWallLeftCornerTopPrefab;
  public GameObject _factoryIntWallRightCornerTopPrefab;

  public GameObject _factoryFloorPrefabA;
  public GameObject _factoryFloorPrefabB;

  public float _wallSpawnHeight;

  GameObject _selectedGhost;

	public GameObject _originTurnGhost;
	public GameObject _originStraightGhost;


  public LayerMask _uiMask;
    
  bool _buildingTestToggle;

  int _buildingToCreate;
    
  bool _attempingBuild;

  bool _currentlyDraggingObject;

  public bool _currentlyRenderingAllFactoryInteriors;

  float _ceilingNorthZ;
  float _ceilingSouthZ;
  float _ceilingEastX;
  float _ceilingWestX;

  float _dirtPlaneNorthZ;
  float _dirtPlaneSouthZ;
  float _dirtPlaneEastX;
  float _dirtPlaneWestX;

  public FactoryBuilding _mostRecentlyCreatedFactory;

  Collider[] _floorColPlus1Cache;
  Collider[] _floorColCache;

  float _eastXCache;
  float _westXCache;
  float _northZCache;
  float _southZCache;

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

  public GameObject _factoryCeilingCaster;

  public LayerMask _checkCanCreateFactoryMask;

  public LayerMask _wallMask;
  public LayerMask _fenceMask;
  public LayerMask _factorySelectMask;


  int _trackRotationValue;

	public GameObject _trackUpLevelPrefab;
	public GameObject _trackUpLevelPrefabGhost;

	public GameObject _trackSMoveLPrefab;
	public GameObject _trackSMoveLPrefabGhost;

	public GameObject _trackSMoveRPrefab;
	public GameObject _trackSMoveRPrefabGhost;




	public GameObject _trackTurnTinyPrefabGhost;
	public GameObject _trackStraightPrefab;
	public GameObject _trackStraightPrefabGhost;

	public GameObject _tinyTrackTurnPrefab;
  public GameObject _trackTurnPrefab;
  public GameObject _trackTurnPrefabGhost;
  public GameObject _trackTurnGhost;

	GameObject _trackDragTurnGhost;

  public GameObject _trackStraightGhost;
	public GameObject _trackStraightS0PrefabGhost;
	public GameObject _trackStraightS1PrefabGhost;


	public GameObject _trackS0Ghost;
	public GameObject _trackS1Ghost;

	public GameObject _singleTrackStraightGhost;
	public GameObject _singleTrackStraightPrefab;
	public GameObject _singleTrackStraightPrefabGhost;


	/// <summary>
	/// A Quaternion that is never set in the Inspector keeps all four parts at zero. That is not a
	/// valid rotation, so each of these needs a value before it is used.
	/// </summary>
	public Quaternion _upDownRotationStraightTrack;
	public Quaternion _upDownRotationStraightTrackFlip;
	public Quaternion _leftRightRotationStraightTrack;
	public Quaternion _leftRightRotationStraightTrackFlip;

	public GameObject _truckLoadingStationPrefab;
	public GameObject _truckLoadingStationGhostPrefab;
	GameObject _truckLoadingStationGhost;

	Quaternion _currentMainGhostRot;


	GameObject _firstGhost;

	int _dragBuildMouseButton;

	public LayerMask _groundMask;

	int _trackCreateLevel;

	int _oneBuildCountZ;
	int _oneBuildCountX;

	int _zAmountBuild;
	int _xAmountBuild;

	bool _zBuildUp;
	bool _zBuildDown;

	bool _xBuildRight;



	bool _buildTurnRight;
	bool _buildTurnLeft;
	bool _buildTurnUp;
	bool _buildTurnDown;



	public LayerMask _canBuildMinecartTrackMask;
	public LayerMask _shouldRenderMinecartTrackMask;


	bool _redGhosts;

	public Quaternion _turnRightUpORTurnDownLeftRot;
	public Quaternion _turnLeftUpORTurnDownRightRot;
	public Quaternion _turnRightDownORTurnUpLeft;
	public Quaternion _turnLeftDownORTurnUpRight;

	public GameObject _pipeUpLevelGhostPrefab;
	public GameObject _pipeTurnGhostPrefab;
	public GameObject _pipeStraightSingleGhostPrefab;
	public GameObject _pipeStraightGhostPrefab;
	public GameObject _halfPipeStraightGhostPrefab;

	public GameObject _pipeTurnPrefab;
	public GameObject _pipeStraightSinglePrefab;
	public GameObject _pipeStraightPrefab;
	public GameObject _halfPipeStraightPrefab;

	public GameObject _pipeSMoveLDragGhost;
	public GameObject _pipeTurnDragGhost;
	public GameObject _pipeTurnGhost;
	public GameObject _pipeStraightSingleDragGhost;
	GameObject _halfPipeDragGhost;


	public LayerMask _pipeColMask;
	public LayerMask _halfPipeColMask;


  /// <summary>
  /// These are plain floats that default to 0 unless the Inspector or code in this class sets them.
  /// </summary>
  public float _groundBuildLevel;
  public float _playerSetBuildLevel;

	int _hoverTrackCacheID;

	public LayerMask _mineCartTrackMask;




  bool _shouldDrag;


	public LayerMask _hitConveyorMask;

	public LayerMask _rockMask;

	bool _pressedRotate;

	public LayerMask _raycastHitWaterPipe;


  int _hoverRotationValue;

	public GameObject _pipeCollisionTestDisplay;

	public Color _redGhostColor;
	public Color _greenGhostColor;

	public LayerMask _trackCeilingCastMask;
	public LayerMask _factoryCeilingCastMask;

	int _trackPurchaseAmount;

	bool _successfullyCreatedGhosts;


	GameObject _currentConveyorTurnGhost;

	/// <summary>
	/// If this is not set in the Inspector it stays KeyCode.None, which matches no key press.
	/// </summary>
	public KeyCode _turnKey;



	/// <summary>
	/// HideInInspector only hides the field in the editor. It stays public and serialized, so other
	/// scripts can still read and change it.
	/// </summary>
	[HideInInspector]
  public bool _allowGhostCollisionPause;

	/// <summary>
	/// This and the GhostTrackInfo fields below are references set in the Inspector. Any left
	/// unassigned stay null.
	/// </summary>
	public GhostTrackInfo _loadedGhost;

	public int _generalGhostRotationValue;

	public GameObject _TESTSPHERE;

	public bool _mineTrackSelected;
	public bool _powerPoleSelected;


	public UIHeightButton _mineCartUIHeightButton2;
	public UIHeightButton _mineCartUIHeightButton3;

	public Transform _testSphereMover0;
	public Transform _testSphereMover1;

	public Transform _testCubeMover0;
	public Transform _testCubeMover1;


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

	GhostTrackInfo _lastUsedGhost;
}
