/*
 * Moves linked mine carts along track pieces and drives their exchanges with transfer tubes and
 * stations. Each piece is crossed by a 0–1 _bezierTime whose position and rotation come from the
 * piece's five direction arrows. The lead cart (_trainInFront false) advances that value in
 * Movement, crosses onto _forwardTrack or _backTrack when it runs past an end, and then places the
 * carts behind it by walking _followDistance backwards with TrackBezierTimeBehind and calling
 * MovementParameters down the _attachedTrainBehind chain. Slow-down, stop and station requests
 * from any cart are written onto the lead cart through _frontTrain, while ReverseMovingDirection
 * rebuilds the chain in reverse order so the rear cart leads. MovementRedo and
 * GetNextPosRotFromTrack are a separate path that reads baked per-frame positions and rotations
 * from TrackDataManger dictionaries instead of evaluating curves.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class Train : MonoBehaviour
{
	/// <summary>
	/// Renderers handed to a FactoryBuilding by SetFactoryForMeshes when the cart enters a straight
	/// factory piece, and re-enabled when it leaves one.
	/// </summary>
	public List<MeshRenderer> _meshRenderers = new List<MeshRenderer>();

	//particles
	public string _blockerID = string.Empty;
	/// <summary>
	/// Set by StartTimerToLowerPlane after a tube-to-cart transfer; while true,
	/// CheckLowerParticlePlane counts _currentTimeToLowerParticlePlane down and then parks the
	/// collision plane.
	/// </summary>
	public bool _shouldLowerPlane;

	/// <summary>
	/// Countdown length in seconds copied into _currentTimeToLowerParticlePlane each time the timer
	/// is restarted.
	/// </summary>
	public float _timeToPlaneLowerForParticle = 0.8f;
	public float _currentTimeToLowerParticlePlane = 0.8f;

	/// <summary>
	/// Plane whose transform is moved per material by SetParticleCollisionPlaneLocalHeight and is
	/// handed to the particle system's collision module in TransferTubeStopTakeGive.
	/// </summary>
	public GameObject _particleCollisionPlane;
	/// <summary>
	/// Material name used as the key in GetBoxParticle and SetParticleCollisionPlaneLocalHeight;
	/// the tube-to-cart branch of TransferTubeStopTakeGive copies it from the container's
	/// _singleItemType.
	/// </summary>
	public string _particleType;
	/// <summary>
	/// Chooses which effect set GetBoxParticle reads from: false returns the ...Take field for the
	/// material and true returns the ...Give field.
	/// </summary>
	public bool _particleTake;

	/// <summary>
	/// Each height is written to both the y and z of the plane's local position, so the plane moves
	/// along a diagonal as the value changes.
	/// </summary>
	public float _ashCollisionPlaneHeight = -0.03f;
	public float _liquidCollisionPlaneHeight = -0.01f;
	public float _grainCollisionPlaneHeight = 0.1f;
	public float _grassCollisionPlaneHeight = 0.1f;
	public float _solidCollisionPlaneHeight = 0.1f;

	public float _transferAmount;
	public float _maxTransferAmount;

	/// <summary>
	/// Effect picked by SetBoxParticle; it is null when _particleType matches none of the names
	/// GetBoxParticle knows.
	/// </summary>
	public BoxParticleLifeTime _currentBoxParticle;

	public Vector3 _setUpParticleLocalVector = default(Vector3);
	public Vector3 _setDownParticleLocalVector = default(Vector3);

	//train types
	public bool _usesAcceleration = true;
	//Transfer "stuff"
	public BoxParticleLifeTime _ashBoxParticleTake;
	/// <summary>
	/// Together with the ash field above, one effect instance per material for the Take set;
	/// InheritParticles points a trailing cart at the same instances another cart holds, so several
	/// carts can reference one object.
	/// </summary>
	public BoxParticleLifeTime _ethanolBoxParticleTake;
	public BoxParticleLifeTime _grainMealBoxParticleTake;
	public BoxParticleLifeTime _redGrainBoxParticleTake;
	public BoxParticleLifeTime _greenGrainBoxParticleTake;
	public BoxParticleLifeTime _redGrassBoxParticleTake;
	public BoxParticleLifeTime _greenGrassBoxParticleTake;
	public BoxParticleLifeTime _goldFuelBoxParticleTake;
	public BoxParticleLifeTime _capacitorBoxParticleTake;
	public BoxParticleLifeTime _steelCubeBoxParticleTake;
	public BoxParticleLifeTime _oilBoxParticleTake;
	public BoxParticleLifeTime _goldBoxParticleTake;
	public BoxParticleLifeTime _ironBoxParticleTake;
	public BoxParticleLifeTime _coalBoxParticleTake;
	public BoxParticleLifeTime _crudeOreBoxParticleTake;
	public BoxParticleLifeTime _goldOreBoxParticleTake;
	public BoxParticleLifeTime _ironOreBoxParticleTake;
	public BoxParticleLifeTime _coalOreBoxParticleTake;

	/// <summary>
	/// Per-material Give effects, shared and released the same way as the Take set: detached from
	/// the cart in Awake, copied by reference in InheritParticles, destroyed in DestroyParticles.
	/// </summary>
	public BoxParticleLifeTime _ashBoxParticleGive;
	public BoxParticleLifeTime _ethanolBoxParticleGive;
	public BoxParticleLifeTime _grainMealBoxParticleGive;
	public BoxParticleLifeTime _redGrainBoxParticleGive;
	public BoxParticleLifeTime _greenGrainBoxParticleGive;
	public BoxParticleLifeTime _redGrassBoxParticleGive;
	public BoxParticleLifeTime _greenGrassBoxParticleGive;
	public BoxParticleLifeTime _goldFuelBoxParticleGive;
	public BoxParticleLifeTime _capacitorBoxParticleGive;
	public BoxParticleLifeTime _steelCubeBoxParticleGive;
	public BoxParticleLifeTime _oilBoxParticleGive;
	public BoxParticleLifeTime _goldBoxParticleGive;
	public BoxParticleLifeTime _ironBoxParticleGive;
	public BoxParticleLifeTime _coalBoxParticleGive;
	public BoxParticleLifeTime _crudeOreBoxParticleGive;
	public BoxParticleLifeTime _goldOreBoxParticleGive;
	public BoxParticleLifeTime _ironOreBoxParticleGive;
	public BoxParticleLifeTime _coalOreBoxParticleGive;

	float _startHeightCollisionPlane;
	float _maxHeightCollisionPlane;
	/// <summary>
	/// GetBoxParticle resets the collision plane to this height and the container's
	/// _maxHeightCollisionPlane to _generalMaxCollisionPlaneHeight every time it runs.
	/// </summary>
	public float _generalStartCollisionPlaneHeight = 0.7f;
	public float _generalMaxCollisionPlaneHeight = 0.7f;


	public bool _isMineCart = true;

	/// <summary>
	/// Stays true until the first Movement call or until MovementParameters puts the cart on a new
	/// piece; TransferTubeExchangeCode does nothing while it is true, so tubes on the piece a cart
	/// spawned on are not acted on.
	/// </summary>
	private bool _onInitialSpawnedTrack = true;

	public Transform _collisionPlane;


	/// <summary>
	/// Set on the cart that called ReverseMovingDirection; while a cart behind has it set, the cart
	/// ahead skips placing that cart for one call and clears the flag instead.
	/// </summary>
	public bool _wasFrontTrainPreviousFrame;
	/// <summary>
	/// Direction relative to the current piece's parameter: true means _bezierTime rises towards 1,
	/// false means it falls towards 0.
	/// </summary>
	public bool _movingForward = true;
	public bool _movingForwardPreviousTrack = true;

	private bool _insideFactory;
	public FactoryBuilding _myFactory;
	/// <summary>
	/// Awake overwrites this with 2 minus _largeValueScaler, so with the default 0.6 it becomes 1.4
	/// regardless of the inspector value.
	/// </summary>
	public float _smallValueScaler = 0.4f;
	public float _largeValueScaler = 0.6f;
	public ShouldEnableRenderer _myVariableRenderer;

	/// <summary>
	/// Real-world spacing kept between consecutive carts by TrackBezierTimeBehind; CanAddNewTrain
	/// asks for 1.2 times this, 0.72 with the default 0.6.
	/// </summary>
	public float _followDistance = 0.6f;

	private Upgrades _playerUpgrades;


	public Transform _myAudioSourceTransform;
	public Transform _myAudioSourceTransform2;


	/// <summary>
	/// Reused buffers that BuildStrings clears and refills to form the position and rotation
	/// dictionary keys.
	/// </summary>
	private System.Text.StringBuilder sbPos = new System.Text.StringBuilder ();
	private System.Text.StringBuilder sbRot = new System.Text.StringBuilder ();


	//trains
	public bool _trainInFront;
	public bool _trainEngine;
	public bool _trainCaboose;
	public string _myOccupantID;

	/// <summary>
	/// Links of the doubly linked chain. A cart with _trainInFront set is led by another cart and
	/// does not drive movement itself; CheckForTrain fills these links and
	/// AttachedTrainSwitchEngine reverses them.
	/// </summary>
	public Train _attachedTrainBehind;
	public Train _attachedTrainInFront;

	//speeds up and down
	public bool _passedFirstTube;
	/// <summary>
	/// Per-piece tube flags, reset whenever the cart moves onto another piece; thresholds are
	/// _passedFirstTubeValue, 0.5 and _passedThirdTubeValue.
	/// </summary>
	public bool _passedSecondTube;
	public bool _passedThirdTube;

	/// <summary>
	/// Bezier positions of the first and third tube; the middle tube is at 0.5 in the code that
	/// uses them.
	/// </summary>
	private float _passedFirstTubeValue = 0.16f;
	private float _passedThirdTubeValue = 0.84f;
	/// <summary>
	/// _turnOnExpectingTransferTrackSwitch is set by RequestSlowDown and converted into
	/// _expectingTransfer the next time the cart moves onto another piece.
	/// </summary>
	public bool _expectingTransfer;
	public bool _turnOnExpectingTransferTrackSwitch;
	public bool _transferedOnThisTrack;

	/// <summary>
	/// Seconds a transfer stop lasts in FixedUpdateBehavior; TransferTubeStopTakeGive raises it to
	/// _maxTransferStopTime (9 by default) before it starts a stop.
	/// </summary>
	public float _stopTime = 2f;
	public float _maxTransferStopTime = 9f;
	/// <summary>
	/// Distance along the track within which a tube ahead makes ShouldRequestSlowDown return true.
	/// </summary>
	public float _slowDownDistance = 5f;
	/// <summary>
	/// Negative offset added to the tube thresholds in TransferTubeExchangeCode: moving forward the
	/// first tube fires at 0.16 - (-0.1) = 0.26, the middle at 0.6, the third at 0.94; moving
	/// backward at 0.06, 0.4 and 0.74.
	/// </summary>
	float _attenuateForwardBackValue = -0.1f;

	/// <summary>
	/// _buildUpSpeed is clamped between these by AccelerationCode: speeding up stops at _maxSpeed,
	/// slowing down stops at _minSpeed.
	/// </summary>
	public float _maxSpeed = 1f;
	public float _minSpeed = 0.3f;

	/// <summary>
	/// Units of speed gained or lost per second while _speedUp or _slowDown is active.
	/// </summary>
	public float _acceleration = 1f;
	public float _deacceleration = 1f;

	public bool _speedUp = true;
	public bool _slowDown;

	//transfer

	private GoalManager _theManager;


	/// <summary>
	/// Lead cart of this chain; stop and slow-down requests are written to it, and the methods fall
	/// back to this cart's own fields when it is null.
	/// </summary>
	public Train _frontTrain;

	/// <summary>
	/// Fetched in Awake; its item amount, item type and visual plane drive transfers, slow-down
	/// decisions and FillUpVisual.
	/// </summary>
	public BasicContainer _myContainer;

	//track tracking
	public Track _currentTrack;

	bool _touchedMidPoint;

	/// <summary>
	/// Layer mask for the radius-1 overlap search in FindTrackPlace.
	/// </summary>
	public LayerMask _trackMask;
	/// <summary>
	/// Reset to 0 whenever the cart moves onto another piece.
	/// </summary>
	public int _trackArrowTouched;
	int _ignoreCount;
	private List<int> _ignoreList = new List<int> ();
	private bool _initialHitMulti = true;

	public float _changeAmountTruckTest;

	/// <summary>
	/// Parameter along _currentTrack, 0 at one end and 1 at the other; Movement lets it pass those
	/// bounds briefly before carrying the overflow onto the next piece.
	/// </summary>
	public float _bezierTime;

	//train next to eachother tracking

	public bool _stopped;
	/// <summary>
	/// Counts fixed steps while the cart is stopped or off track; recovery is attempted when it
	/// passes 59, so once every 60 calls.
	/// </summary>
	public int _checkUnstop;
	/// <summary>
	/// Layer mask for the overlap spheres that find neighbouring carts in CheckForTrain and
	/// CabooseHasTrainBehind.
	/// </summary>
	public LayerMask _trainMask;


	public Quaternion _cacheQuaternionBackTrain;
	public Vector3 _cachePositionBackTrain;

	//turning left and right on track
	public float _buildUpSpeed;
	/// <summary>
	/// Makes CheckForTrain run its neighbour search once per cart, which also stops the mutual
	/// recursion between neighbours.
	/// </summary>
	public bool _checkedForTrain;
	public LayerMask _arrowMask;

	/// <summary>
	/// Distance from the piece start, _bezierTime times arc length; the forward branch of Movement
	/// refreshes it before handing it on.
	/// </summary>
	public float _myRealWorldDistanceAlongTrack;



	float _passBackValue;

	/// <summary>
	/// Both holders are destroyed in OnDestroy; a non-null _modelHolderTransform is what makes
	/// AttachedTrainSwitchEngine request ApplyFlip.
	/// </summary>
	public Transform _modelHolderTransform;
	public Transform _materialHolderTransform;

	/// <summary>
	/// Degrees passed to RotateAround in ApplyFlip, a half turn about each child's own up axis.
	/// </summary>
	private float _adjustmentRotationAngle = 180f;

	//curving 
	private Quaternion _rotationMaintain;
	/// <summary>
	/// Set on the lead cart by station code; while true FixedUpdateBehavior does not move the
	/// chain.
	/// </summary>
	public bool _triggerForceStop;
	/// <summary>
	/// While set on the lead cart, FixedUpdateBehavior accumulates _currentStopTime instead of
	/// moving, and clears the flag once the time passes _stopTime.
	/// </summary>
	public bool _transferStop;
	public float _currentStopTime;

	//Just this train
	public bool _playerForceStop;
	/// <summary>
	/// Consumed on the next FixedUpdateBehavior of the lead cart, which reverses the chain without
	/// the one-call flip delay.
	/// </summary>
	public bool _playerRequestedReversal;

	/// <summary>
	/// Set when the lead cart moved or reversed this step; it decides whether chain audio is
	/// switched on.
	/// </summary>
	public bool _movedThisFrame;

	/// <summary>
	/// FindTrackPlace only snaps to pieces whose Track has the same _trackTypeInt.
	/// </summary>
	public int _trackTypeInt;


	private bool _switchedDirectionThisFrame;
	/// <summary>
	/// Set by AttachedTrainSwitchEngine on carts with a model holder; the next Movement or
	/// MovementParameters call without _swapDelay applies ApplyFlip and clears it.
	/// </summary>
	public bool _requiresReparent;
	/// <summary>
	/// When true, the next Movement or MovementParameters call clears it instead of applying the
	/// pending flip, delaying the flip by one call.
	/// </summary>
	private bool _swapDelay;
	private bool _nextInstanceOfMovementFlip;
	/// <summary>
	/// Piece and tube number that caused the current slow-down; TransferTubeExchangeCode calls
	/// RequestUnslowDown once that tube is passed on that piece and resets both to 0.
	/// </summary>
	[HideInInspector]
	public int _slowDownTrackID;
	[HideInInspector]
	public int _slowDownTrackTransferTubeNumber;
	/// <summary>
	/// Minimum tube content (for taking) or free space (for giving) before a cart slows or stops
	/// for a tube.
	/// </summary>
	public int _stopForTransferThreshold;

	public bool _isTruck;
	/// <summary>
	/// Makes LoadStationBehavior fire once per station piece; it is reset whenever the cart moves
	/// onto another piece.
	/// </summary>
	public bool _stoppedAtLoadStation;

	/// <summary>
	/// Which way the cart has travelled on the current piece; TransferTubeExchangeCode only checks
	/// tubes in one direction when the cart has not moved the other way on the same piece.
	/// </summary>
	private bool _movedForwardOnThisTrack;
	private bool _movedBackwardOnThisTrack;

	/// <summary>
	/// Chooses the rate used when ShouldApplyUpLevelSpeed is false: twice the base rate when false,
	/// half the base rate when true.
	/// </summary>
	public bool _fpsSlowDown;

	/// <summary>
	/// Normalises speed across piece lengths: the bezier step is scaled by this over the piece's
	/// arc length, so on a 6-long piece _bezierTime advances half as fast as on a 3-long one and
	/// ground speed stays equal.
	/// </summary>
	public float _defaultTrackArcLength = 3f;

	/// <summary>
	/// Hold the results of the comparisons in GetNextPosRotFromTrack.
	/// </summary>
	bool antiGC0;
	bool antiGC1;
	bool antiGC2;

	//trail movement
	int _currentFrameSpeed;
	/// <summary>
	/// Frame-table speed ramp: _currentFrameSpeed gains one frame per step every sixth call, up to
	/// _maxFrameSpeed, so reaching 50 takes 300 calls.
	/// </summary>
	int _currentSpeedTickUpCount;
	private int _maxFrameSpeed = 50;
	private int _increaseSpeedFrameRate = 5;
	//mine cart unique tranfer

	public int _maxStoreAmount = 1;
	public int _storedAmount;

	public string _storedOreType = string.Empty;

	/// <summary>
	/// Spacing between consecutive carts in the frame-table path, counted in baked frames.
	/// </summary>
	int _trainTrailFrameDistance = 60;
	/// <summary>
	/// Frame index on _currentTrack for the frame-table path; BuildStrings appends it to the
	/// dictionary keys.
	/// </summary>
	int _currentTrackFrame;
	private int nextFrame;


	/// <summary>
	/// Holds the baked position and rotation dictionaries read by GetNextPosRotFromTrack; fetched
	/// from the main camera in Awake.
	/// </summary>
	public TrackDataManger _trackDataManager;


	/// <summary>
	/// Local position written to _itemPlane by FillUpVisual; only its y changes there.
	/// </summary>
	public Vector3 _setVectorCache = Vector3.zero;

	public Transform _itemPlane;

	public float desiredHeight;

	/// <summary>
	/// Plane heights compared as integer hundredths, see ConvertToIntID.
	/// </summary>
	public int desiredHeightIDTemp;
	public int currentHeightIDTemp;
	/// <summary>
	/// _itemPlane's renderer is hidden in FillUpVisual while the plane sits below _minPlaneHeight.
	/// </summary>
	public float _minPlaneHeight;
	public float _maxPlaneHeight = 2f;

	public float _maxHeight = 1f;

	/// <summary>
	/// Units per second the item plane moves towards its target height in FillUpVisual.
	/// </summary>
	public float _riseLowerSpeed = 0.1f;

	public bool _togglesPlaneRenderer = true;

	/// <summary>
	/// Big trains spread only _bigTrainReferenceForTrackSpread, or the chain from the front cart,
	/// in SpreadTrackData.
	/// </summary>
	public bool _isBigTrain;

	public Train _bigTrainReferenceForTrackSpread;

	/// <summary>
	/// Restarts the countdown; called at the end of a tube-to-cart transfer so the collision plane
	/// is parked _timeToPlaneLowerForParticle seconds later.
	/// </summary>
	public void StartTimerToLowerPlane ()
	{
		_shouldLowerPlane = true;
		_currentTimeToLowerParticlePlane = _timeToPlaneLowerForParticle;
	}

	/// <summary>
	/// Called at the start of each FixedUpdateBehavior. Counts down by Time.deltaTime while armed;
	/// on the first call after it reaches zero or below it disarms and moves the collision plane to
	/// local (0, -10, -10).
	/// </summary>
	public void CheckLowerParticlePlane ()
	{
		if (_shouldLowerPlane) {
			if (_currentTimeToLowerParticlePlane > 0) {
				_currentTimeToLowerParticlePlane -= Time.deltaTime;
			} else {
				_shouldLowerPlane = false;
				if (_particleCollisionPlane != null) {
					_particleCollisionPlane.transform.localPosition = new Vector3 (0, -10, -10);
				}
			}
		}
	}

	/// <summary>
	/// Raises or lowers the particle collision plane according to the material group of the given
	/// name; a name not listed leaves the plane where it is.
	/// </summary>
	public void SetParticleCollisionPlaneLocalHeight (string name)
	{
		switch (name) {
		default: 
			return;
		case "Ash":
			_particleCollisionPlane.transform.localPosition = new Vector3 (0, _ashCollisionPlaneHeight, _ashCollisionPlaneHeight);
			return;
		case "Ethanol": 
			_particleCollisionPlane.transform.localPosition = new Vector3 (0, _liquidCollisionPlaneHeight, _liquidCollisionPlaneHeight);
			return;
		case "Gold Fuel": 
			_particleCollisionPlane.transform.localPosition = new Vector3 (0, _liquidCollisionPlaneHeight, _liquidCollisionPlaneHeight);
			return;
		case "Oil": 
			_particleCollisionPlane.transform.localPosition = new Vector3 (0, _liquidCollisionPlaneHeight, _liquidCollisionPlaneHeight);
			return;
		// Crude Oil shares the liquid height with Ethanol, Gold Fuel and Oil.
		case "Crude Oil": 
			_particleCollisionPlane.transform.localPosition = new Vector3 (0, _liquidCollisionPlaneHeight, _liquidCollisionPlaneHeight);
			return;
		case "Grain Meal": 
			_particleCollisionPlane.transform.localPosition = new Vector3 (0, _grainCollisionPlaneHeight, _grainCollisionPlaneHeight);
			return;
		case "Red Grain": 
			_particleCollisionPlane.transform.localPosition = new Vector3 (0, _grainCollisionPlaneHeight, _grainCollisionPlaneHeight);
			return;
		case "Green Grain": 
			_particleCollisionPlane.transform.localPosition = new Vector3 (0, _grainCollisionPlaneHeight, _grainCollisionPlaneHeight);
			return;
		case "Red Grass": 
			_particleCollisionPlane.transform.localPosition = new Vector3 (0, _grassCollisionPlaneHeight, _grassCollisionPlaneHeight);
			return;
		case "Green Grass": 
			_particleCollisionPlane.transform.localPosition = new Vector3 (0, _grassCollisionPlaneHeight, _grassCollisionPlaneHeight);
			return;
		case "Capacitors": 
			_particleCollisionPlane.transform.localPosition = new Vector3 (0, _solidCollisionPlaneHeight, _solidCollisionPlaneHeight);
			return;
		case "Steel Plates": 
			_particleCollisionPlane.transform.localPosition = new Vector3 (0, _solidCollisionPlaneHeight, _solidCollisionPlaneHeight);
			return;
		case "Gold": 
			_particleCollisionPlane.transform.localPosition = new Vector3 (0, _solidCollisionPlaneHeight, _solidCollisionPlaneHeight);
			return;
		case "Iron": 
			_particleCollisionPlane.transform.localPosition = new Vector3 (0, _solidCollisionPlaneHeight, _solidCollisionPlaneHeight);
			return;
		case "Coal": 
			_particleCollisionPlane.transform.localPosition = new Vector3 (0, _solidCollisionPlaneHeight, _solidCollisionPlaneHeight);
			return;
		case "Gold Ore": 
			_particleCollisionPlane.transform.localPosition = new Vector3 (0, _solidCollisionPlaneHeight, _solidCollisionPlaneHeight);
			return;
		case "Iron Ore": 
			_particleCollisionPlane.transform.localPosition = new Vector3 (0, _solidCollisionPlaneHeight, _solidCollisionPlaneHeight);
			return;
		case "Coal Ore": 
			_particleCollisionPlane.transform.localPosition = new Vector3 (0, _solidCollisionPlaneHeight, _solidCollisionPlaneHeight);
			return;
		}
	}

	/// <summary>
	/// Picks the cart whose effect references this cart copies: the front cart when it is not an
	/// engine, otherwise the cart directly behind the engine; it returns null when the candidate is
	/// this cart or none exists.
	/// </summary>
	Train FindInheritParticleTrain ()
	{
		if (_frontTrain != null) {
			if (!_frontTrain._trainEngine) {
				if (_frontTrain.transform.GetInstanceID () != transform.GetInstanceID ()) {
					return _frontTrain;
				}
			} else {//front train is engine
				//engine can never be the back train
				if (_frontTrain._attachedTrainBehind != null) {
					if (_frontTrain._attachedTrainBehind.transform.GetInstanceID () != transform.GetInstanceID ()) {
						return _frontTrain._attachedTrainBehind;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Called from Start. Engines keep their own effects; any other cart that finds a donor first
	/// destroys its own instances and then points all 36 Take and Give fields at the donor's
	/// objects, so the chain ends up sharing one set.
	/// </summary>
	public void InheritParticles ()
	{
		if (!_trainEngine) {
			var newTrain = FindInheritParticleTrain ();
			if (newTrain != null) {
				// Must run before the fields are overwritten, or this cart's own effect objects
				// would be left with no reference to them.
				DestroyParticles ();

				_ashBoxParticleGive = newTrain._ashBoxParticleGive;
				_ethanolBoxParticleGive = newTrain._ethanolBoxParticleGive;
				_grainMealBoxParticleGive = newTrain._grainMealBoxParticleGive;
				_redGrainBoxParticleGive = newTrain._redGrainBoxParticleGive;
				_greenGrainBoxParticleGive = newTrain._greenGrainBoxParticleGive;
				_redGrassBoxParticleGive = newTrain._redGrassBoxParticleGive;
				_greenGrassBoxParticleGive = newTrain._greenGrassBoxParticleGive;
				_goldFuelBoxParticleGive = newTrain._goldFuelBoxParticleGive;
				_capacitorBoxParticleGive = newTrain._capacitorBoxParticleGive;
				_steelCubeBoxParticleGive = newTrain._steelCubeBoxParticleGive;
				_oilBoxParticleGive = newTrain._oilBoxParticleGive;
				_goldBoxParticleGive = newTrain._goldBoxParticleGive;
				_ironBoxParticleGive = newTrain._ironBoxParticleGive;
				_coalBoxParticleGive = newTrain._coalBoxParticleGive;
				_crudeOreBoxParticleGive = newTrain._crudeOreBoxParticleGive;
				_goldOreBoxParticleGive = newTrain._goldOreBoxParticleGive;
				_ironOreBoxParticleGive = newTrain._ironOreBoxParticleGive;
				_coalOreBoxParticleGive = newTrain._coalOreBoxParticleGive;

				_ashBoxParticleTake = newTrain._ashBoxParticleTake;
				_ethanolBoxParticleTake = newTrain._ethanolBoxParticleTake;
				_grainMealBoxParticleTake = newTrain._grainMealBoxParticleTake;
				_redGrainBoxParticleTake = newTrain._redGrainBoxParticleTake;
				_greenGrainBoxParticleTake = newTrain._greenGrainBoxParticleTake;
				_redGrassBoxParticleTake = newTrain._redGrassBoxParticleTake;
				_greenGrassBoxParticleTake = newTrain._greenGrassBoxParticleTake;
				_goldFuelBoxParticleTake = newTrain._goldFuelBoxParticleTake;
				_capacitorBoxParticleTake = newTrain._capacitorBoxParticleTake;
				_steelCubeBoxParticleTake = newTrain._steelCubeBoxParticleTake;
				_oilBoxParticleTake = newTrain._oilBoxParticleTake;
				_goldBoxParticleTake = newTrain._goldBoxParticleTake;
				_ironBoxParticleTake = newTrain._ironBoxParticleTake;
				_coalBoxParticleTake = newTrain._coalBoxParticleTake;
				_crudeOreBoxParticleTake = newTrain._crudeOreBoxParticleTake;
				_goldOreBoxParticleTake = newTrain._goldOreBoxParticleTake;
				_ironOreBoxParticleTake = newTrain._ironOreBoxParticleTake;
				_coalOreBoxParticleTake = newTrain._coalOreBoxParticleTake;
			}
		}
	}

	/// <summary>
	/// Destroys the GameObject behind each non-null effect field; because instances can be shared,
	/// OnDestroy only calls this for a cart with no neighbours.
	/// </summary>
	public void DestroyParticles ()
	{
		if (_ashBoxParticleGive != null)
			Destroy (_ashBoxParticleGive.transform.gameObject);
		if (_ethanolBoxParticleGive != null)
			Destroy (_ethanolBoxParticleGive.transform.gameObject);
		if (_grainMealBoxParticleGive != null)
			Destroy (_grainMealBoxParticleGive.transform.gameObject);
		if (_redGrainBoxParticleGive != null)
			Destroy (_redGrainBoxParticleGive.transform.gameObject);
		if (_greenGrainBoxParticleGive != null)
			Destroy (_greenGrainBoxParticleGive.transform.gameObject);
		if (_redGrassBoxParticleGive != null)
			Destroy (_redGrassBoxParticleGive.transform.gameObject);
		if (_greenGrassBoxParticleGive != null)
			Destroy (_greenGrassBoxParticleGive.transform.gameObject);
		if (_goldFuelBoxParticleGive != null)
			Destroy (_goldFuelBoxParticleGive.transform.gameObject);
		if (_capacitorBoxParticleGive != null)
			Destroy (_capacitorBoxParticleGive.transform.gameObject);
		if (_steelCubeBoxParticleGive != null)
			Destroy (_steelCubeBoxParticleGive.transform.gameObject);
		if (_oilBoxParticleGive != null)
			Destroy (_oilBoxParticleGive.transform.gameObject);
		if (_goldBoxParticleGive != null)
			Destroy (_goldBoxParticleGive.transform.gameObject);
		if (_ironBoxParticleGive != null)
			Destroy (_ironBoxParticleGive.transform.gameObject);
		if (_coalBoxParticleGive != null)
			Destroy (_coalBoxParticleGive.transform.gameObject);
		if (_crudeOreBoxParticleGive != null)
			Destroy (_crudeOreBoxParticleGive.transform.gameObject);
		if (_goldOreBoxParticleGive != null)
			Destroy (_goldOreBoxParticleGive.transform.gameObject);
		if (_ironOreBoxParticleGive != null)
			Destroy (_ironOreBoxParticleGive.transform.gameObject);
		if (_coalOreBoxParticleGive != null)
			Destroy (_coalOreBoxParticleGive.transform.gameObject);

		// Take set, handled the same way as the Give set above.
		if (_ashBoxParticleTake != null)
			Destroy (_ashBoxParticleTake.transform.gameObject);
		if (_ethanolBoxParticleTake != null)
			Destroy (_ethanolBoxParticleTake.transform.gameObject);
		if (_grainMealBoxParticleTake != null)
			Destroy (_grainMealBoxParticleTake.transform.gameObject);
		if (_redGrainBoxParticleTake != null)
			Destroy (_redGrainBoxParticleTake.transform.gameObject);
		if (_greenGrainBoxParticleTake != null)
			Destroy (_greenGrainBoxParticleTake.transform.gameObject);
		if (_redGrassBoxParticleTake != null)
			Destroy (_redGrassBoxParticleTake.transform.gameObject);
		if (_greenGrassBoxParticleTake != null)
			Destroy (_greenGrassBoxParticleTake.transform.gameObject);
		if (_goldFuelBoxParticleTake != null)
			Destroy (_goldFuelBoxParticleTake.transform.gameObject);
		if (_capacitorBoxParticleTake != null)
			Destroy (_capacitorBoxParticleTake.transform.gameObject);
		if (_steelCubeBoxParticleTake != null)
			Destroy (_steelCubeBoxParticleTake.transform.gameObject);
		if (_oilBoxParticleTake != null)
			Destroy (_oilBoxParticleTake.transform.gameObject);
		if (_goldBoxParticleTake != null)
			Destroy (_goldBoxParticleTake.transform.gameObject);
		if (_ironBoxParticleTake != null)
			Destroy (_ironBoxParticleTake.transform.gameObject);
		if (_coalBoxParticleTake != null)
			Destroy (_coalBoxParticleTake.transform.gameObject);
		if (_crudeOreBoxParticleTake != null)
			Destroy (_crudeOreBoxParticleTake.transform.gameObject);
		if (_goldOreBoxParticleTake != null)
			Destroy (_goldOreBoxParticleTake.transform.gameObject);
		if (_ironOreBoxParticleTake != null)
			Destroy (_ironOreBoxParticleTake.transform.gameObject);
		if (_coalOreBoxParticleTake != null)
			Destroy (_coalOreBoxParticleTake.transform.gameObject);
	}

	public void AdjustParticlePlaneCollisionHeight ()
	{
	}

	/// <summary>
	/// Detaches every non-null effect from its parent so it does not move with the cart and is not
	/// destroyed along with the cart's hierarchy.
	/// </summary>
	public void UnparentParticles ()
	{
		if (_ashBoxParticleGive != null)
			_ashBoxParticleGive.transform.SetParent (null);
		if (_ethanolBoxParticleGive != null)
			_ethanolBoxParticleGive.transform.SetParent (null);
		if (_grainMealBoxParticleGive != null)
			_grainMealBoxParticleGive.transform.SetParent (null);
		if (_redGrainBoxParticleGive != null)
			_redGrainBoxParticleGive.transform.SetParent (null);
		if (_greenGrainBoxParticleGive != null)
			_greenGrainBoxParticleGive.transform.SetParent (null);
		if (_redGrassBoxParticleGive != null)
			_redGrassBoxParticleGive.transform.SetParent (null);
		if (_greenGrassBoxParticleGive != null)
			_greenGrassBoxParticleGive.transform.SetParent (null);
		if (_goldFuelBoxParticleGive != null)
			_goldFuelBoxParticleGive.transform.SetParent (null);
		if (_capacitorBoxParticleGive != null)
			_capacitorBoxParticleGive.transform.SetParent (null);
		if (_steelCubeBoxParticleGive != null)
			_steelCubeBoxParticleGive.transform.SetParent (null);
		if (_oilBoxParticleGive != null)
			_oilBoxParticleGive.transform.SetParent (null);
		if (_goldBoxParticleGive != null)
			_goldBoxParticleGive.transform.SetParent (null);
		if (_ironBoxParticleGive != null)
			_ironBoxParticleGive.transform.SetParent (null);
		if (_coalBoxParticleGive != null)
			_coalBoxParticleGive.transform.SetParent (null);
		if (_crudeOreBoxParticleGive != null)
			_crudeOreBoxParticleGive.transform.SetParent (null);
		if (_goldOreBoxParticleGive != null)
			_goldOreBoxParticleGive.transform.SetParent (null);
		if (_ironOreBoxParticleGive != null)
			_ironOreBoxParticleGive.transform.SetParent (null);
		if (_coalOreBoxParticleGive != null)
			_coalOreBoxParticleGive.transform.SetParent (null);

		if (_ashBoxParticleTake != null)
			_ashBoxParticleTake.transform.SetParent (null);
		if (_ethanolBoxParticleTake != null)
			_ethanolBoxParticleTake.transform.SetParent (null);
		if (_grainMealBoxParticleTake != null)
			_grainMealBoxParticleTake.transform.SetParent (null);
		if (_redGrainBoxParticleTake != null)
			_redGrainBoxParticleTake.transform.SetParent (null);
		if (_greenGrainBoxParticleTake != null)
			_greenGrainBoxParticleTake.transform.SetParent (null);
		if (_redGrassBoxParticleTake != null)
			_redGrassBoxParticleTake.transform.SetParent (null);
		if (_greenGrassBoxParticleTake != null)
			_greenGrassBoxParticleTake.transform.SetParent (null);
		if (_goldFuelBoxParticleTake != null)
			_goldFuelBoxParticleTake.transform.SetParent (null);
		if (_capacitorBoxParticleTake != null)
			_capacitorBoxParticleTake.transform.SetParent (null);
		if (_steelCubeBoxParticleTake != null)
			_steelCubeBoxParticleTake.transform.SetParent (null);
		if (_oilBoxParticleTake != null)
			_oilBoxParticleTake.transform.SetParent (null);
		if (_goldBoxParticleTake != null)
			_goldBoxParticleTake.transform.SetParent (null);
		if (_ironBoxParticleTake != null)
			_ironBoxParticleTake.transform.SetParent (null);
		if (_coalBoxParticleTake != null)
			_coalBoxParticleTake.transform.SetParent (null);
		if (_crudeOreBoxParticleTake != null)
			_crudeOreBoxParticleTake.transform.SetParent (null);
		if (_goldOreBoxParticleTake != null)
			_goldOreBoxParticleTake.transform.SetParent (null);
		if (_ironOreBoxParticleTake != null)
			_ironOreBoxParticleTake.transform.SetParent (null);
		if (_coalOreBoxParticleTake != null)
			_coalOreBoxParticleTake.transform.SetParent (null);
	}

	/// <summary>
	/// Stores the effect matching _particleType and _particleTake in _currentBoxParticle.
	/// </summary>
	public void SetBoxParticle ()
	{
		_currentBoxParticle = GetBoxParticle (_particleType);
	}

	/// <summary>
	/// Besides the lookup, resets _collisionPlane to _generalStartCollisionPlaneHeight and the
	/// container's max plane height on each call. Returns null for a name it does not list.
	/// </summary>
	BoxParticleLifeTime GetBoxParticle (string name)
	{
		_collisionPlane.localPosition = new Vector3 (0, _generalStartCollisionPlaneHeight, 0);
		_myContainer._maxHeightCollisionPlane = _generalMaxCollisionPlaneHeight;
		// _particleTake false reads the Take set.
		if (!_particleTake) {
			switch (name) {
			case "Ash":
				return _ashBoxParticleTake;
			case "Ethanol":
				return _ethanolBoxParticleTake;
			case "Grain Meal":
				return _grainMealBoxParticleTake;
			case "Red Grain":
				return _redGrainBoxParticleTake;
			case "Green Grain":
				return _greenGrainBoxParticleTake;
			case "Red Grass":
				return _redGrassBoxParticleTake;
			case "Green Grass":
				return _greenGrassBoxParticleTake;
			case "Gold Fuel":
				return _goldFuelBoxParticleTake;
			case "Capacitors":
				return _capacitorBoxParticleTake;
			case "Steel Plates":
				return _steelCubeBoxParticleTake;
			case "Oil":
				return _oilBoxParticleTake;
			case "Gold":
				return _goldBoxParticleTake;
			case "Iron":
				return _ironBoxParticleTake;
			case "Coal":
				return _coalBoxParticleTake;
			case "Crude Oil":
				return _crudeOreBoxParticleTake;
			case "Gold Ore":
				return _goldOreBoxParticleTake;
			case "Iron Ore":
				return _ironOreBoxParticleTake;
			case "Coal Ore":
				return _coalOreBoxParticleTake;
			}
		} else {
			// _particleTake true reads the Give set; the names are the same as above.
			switch (name) {
			case "Ash":
				return _ashBoxParticleGive;
			case "Ethanol":
				return _ethanolBoxParticleGive;
			case "Grain Meal":
				return _grainMealBoxParticleGive;
			case "Red Grain":
				return _redGrainBoxParticleGive;
			case "Green Grain":
				return _greenGrainBoxParticleGive;
			case "Red Grass":
				return _redGrassBoxParticleGive;
			case "Green Grass":
				return _greenGrassBoxParticleGive;
			case "Gold Fuel":
				return _goldFuelBoxParticleGive;
			case "Capacitors":
				return _capacitorBoxParticleGive;
			case "Steel Plates":
				return _steelCubeBoxParticleGive;
			case "Oil":
				return _oilBoxParticleGive;
			case "Gold":
				return _goldBoxParticleGive;
			case "Iron":
				return _ironBoxParticleGive;
			case "Coal":
				return _coalBoxParticleGive;
			case "Crude Oil":
				return _crudeOreBoxParticleGive;
			case "Gold Ore":
				return _goldOreBoxParticleGive;
			case "Iron Ore":
				return _ironOreBoxParticleGive;
			case "Coal Ore":
				return _coalOreBoxParticleGive;
			}
		}
		return null;
	}

	/// <summary>
	/// Keeps the cart's renderers registered with at most one FactoryBuilding, checked as the cart
	/// moves onto a piece with newBuilding as that piece's factory.
	/// </summary>
	void SetFactoryForMeshes (FactoryBuilding newBuilding)
	{
		// Registration happens only when the new piece is straight; on a curved factory piece
		// _myFactory stays null.
		if (_myFactory == null) {
			if (newBuilding != null) {
				if (_currentTrack._isStraight) {
					_myFactory = newBuilding;
					_insideFactory = true;
					foreach (var x in _meshRenderers) {
						_myFactory.AddMesh (x.transform, false);
					}
					newBuilding.AddVariableMesh (_myVariableRenderer);
				}
			}
		} else {//we have a factory
			// Leaving a factory unregisters every renderer and turns them back on, because the
			// factory may have disabled them.
			if (newBuilding == null) {//we are exiting our traditional factory
				foreach (var x in _meshRenderers) {
					_myFactory.RemoveMesh (x.transform);
					x.enabled = true;
				}
				_myFactory.RemoveVariableMesh (_myVariableRenderer);
				_myVariableRenderer.enabled = true;
				_myFactory = null;
				_insideFactory = false;
			} else {//we have a new factory possible
				// Same factory still set but flagged as outside: registers again with the stored
				// factory rather than newBuilding.
				if (!_insideFactory) {
					_insideFactory = true;
					foreach (var x in _meshRenderers) {
						_myFactory.AddMesh (x.transform, false);
					}
					_myFactory.AddVariableMesh (_myVariableRenderer);
				}
			}
		}
	}
		
	/// <summary>
	/// Follows _attachedTrainBehind recursively; a cart whose link is null or points at itself is
	/// the back.
	/// </summary>
	public Train GetBackTrain ()
	{
		if (_attachedTrainBehind == null) {
			return this;
		} else {
			// A self-link ends the walk here instead of recursing on the same cart forever.
			if (_attachedTrainBehind.transform.GetInstanceID () == transform.GetInstanceID ()) {
				return this;
			} else {
				return _attachedTrainBehind.GetBackTrain ();
			}
		}
	}

	/// <summary>
	/// Decides whether another cart fits behind the rear cart, using 1.2 × _followDistance as the
	/// required gap. It first measures the room on the rear cart's own piece, then adds up to two
	/// further pieces in the direction behind it, flipping which end it follows on a reversed
	/// piece.
	/// </summary>
	public bool CanAddNewTrain ()
	{
		Train backMostTrain = GetBackTrain ();
		bool shouldTransfer = false;
		Track transferTrack = null;

		Debug.LogError ("CanAddNewTrain");

		// For a rear cart moving forward the free room lies towards the piece start, t × arc
		// length; e.g. t = 0.5 on a 3-long piece gives 1.5, above 0.72.
		if (backMostTrain._movingForward) {
			Debug.LogError ("backMostTrain._movingForward");
			float realWorldDistanceAlongTrack = backMostTrain._bezierTime * backMostTrain._currentTrack._arcLength;
			if (realWorldDistanceAlongTrack > _followDistance + _followDistance / 5f) {
				Debug.LogError ("1");
				shouldTransfer = true;
				Train frontMostTrain = backMostTrain.GetFrontTrain ();
				// If the front cart sits on the same piece behind the rear cart (a chain wrapping
				// onto its own piece), its share of the room is subtracted; 1.5 - 0.2 × 3 = 0.9
				// still fits.
				if (frontMostTrain.transform.GetInstanceID() != backMostTrain.transform.GetInstanceID() && frontMostTrain._currentTrack != null && backMostTrain._currentTrack != null && frontMostTrain._currentTrack.transform.GetInstanceID () == backMostTrain._currentTrack.transform.GetInstanceID () && frontMostTrain._bezierTime < backMostTrain._bezierTime) {
					realWorldDistanceAlongTrack -= frontMostTrain._bezierTime * frontMostTrain._currentTrack._arcLength;
					if (realWorldDistanceAlongTrack < _followDistance + _followDistance / 5f) {
						shouldTransfer = false;
					}
				}
			} else {
				Debug.LogError ("2");
				// Not enough room here: the back piece's length is added; e.g. t = 0.1 on 3 gives
				// 0.3, plus a 3-long back piece gives 3.3, so that piece is the candidate.
				if (backMostTrain._currentTrack._backTrack != null) {
					realWorldDistanceAlongTrack += backMostTrain._currentTrack._backTrack._arcLength;
					if (realWorldDistanceAlongTrack > _followDistance + _followDistance / 5f) {
						Debug.LogError ("3");
						shouldTransfer = true;
						transferTrack = backMostTrain._currentTrack._backTrack;
					} else {
						// When the back piece faces the other way its continuation is its
						// _forwardTrack, otherwise its own _backTrack.
						if (backMostTrain._currentTrack._backTrackFacesOppositeDirection) {
							if (backMostTrain._currentTrack._backTrack._forwardTrack != null) {
								realWorldDistanceAlongTrack += backMostTrain._currentTrack._backTrack._forwardTrack._arcLength;
								if (realWorldDistanceAlongTrack > _followDistance + _followDistance / 5f) {
									Debug.LogError ("4");
									shouldTransfer = true;
									transferTrack = backMostTrain._currentTrack._backTrack._forwardTrack;
								}
							}
						} else {
							if (backMostTrain._currentTrack._backTrack._backTrack != null) {
								realWorldDistanceAlongTrack += backMostTrain._currentTrack._backTrack._backTrack._arcLength;
								if (realWorldDistanceAlongTrack > _followDistance + _followDistance / 5f) {
									Debug.LogError ("5");
									shouldTransfer = true;
									transferTrack = backMostTrain._currentTrack._backTrack._backTrack;
								}
							}
						}
					}
				}
			}
		} else {
			// Moving backward the free room lies towards the piece end, (1 - t) × arc length, and
			// the search continues through _forwardTrack.
			float realWorldDistanceAlongTrack = (1f - backMostTrain._bezierTime) * backMostTrain._currentTrack._arcLength;
			if (realWorldDistanceAlongTrack > _followDistance + _followDistance / 5f) {
				Debug.LogError ("1");
				shouldTransfer = true;
				Train frontMostTrain = backMostTrain.GetFrontTrain ();
				if (frontMostTrain.transform.GetInstanceID() != backMostTrain.transform.GetInstanceID() && frontMostTrain._currentTrack != null && backMostTrain._currentTrack != null && frontMostTrain._currentTrack.transform.GetInstanceID () == backMostTrain._currentTrack.transform.GetInstanceID () && frontMostTrain._bezierTime > backMostTrain._bezierTime) {
					realWorldDistanceAlongTrack -= (1f - frontMostTrain._bezierTime) * frontMostTrain._currentTrack._arcLength;
					if (realWorldDistanceAlongTrack < _followDistance + _followDistance / 5f) {
						shouldTransfer = false;
					}
				}
			} else {
				Debug.LogError ("2");
				if (backMostTrain._currentTrack._forwardTrack != null) {
					realWorldDistanceAlongTrack += backMostTrain._currentTrack._forwardTrack._arcLength;
					if (realWorldDistanceAlongTrack > _followDistance + _followDistance / 5f) {
						Debug.LogError ("3");
						shouldTransfer = true;
						transferTrack = backMostTrain._currentTrack._forwardTrack;
					} else {
						if (backMostTrain._currentTrack._forwardTrackFacesOppositeDirection) {
							if (backMostTrain._currentTrack._forwardTrack._backTrack != null) {
								realWorldDistanceAlongTrack += backMostTrain._currentTrack._forwardTrack._backTrack._arcLength;
								if (realWorldDistanceAlongTrack > _followDistance + _followDistance / 5f) {
									Debug.LogError ("4");
									shouldTransfer = true;
									transferTrack = backMostTrain._currentTrack._forwardTrack._backTrack;
								}
							}
						} else {
							if (backMostTrain._currentTrack._forwardTrack._forwardTrack != null) {
								realWorldDistanceAlongTrack += backMostTrain._currentTrack._forwardTrack._forwardTrack._arcLength;
								if (realWorldDistanceAlongTrack > _followDistance + _followDistance / 5f) {
									Debug.LogError ("5");
									shouldTransfer = true;
									transferTrack = backMostTrain._currentTrack._forwardTrack._forwardTrack;
								}
							}
						}
					}
				}
			}
		}

		// Room on the rear cart's own piece needs no further check; room on another piece is
		// accepted only if TrackNotOccupied reports no cart of the chain on it.
		if (shouldTransfer && transferTrack == null) {
			return true;
		} else if (shouldTransfer && transferTrack != null) {
			return _frontTrain.TrackNotOccupied (transferTrack.transform.GetInstanceID ());
		}
		return false;
	}

	/// <summary>
	/// Finds where a cart placed _followDistance behind this one would sit, using the same walk
	/// Movement uses for trailing carts; the outputs stay null, 0 and false if the walk finds no
	/// track.
	/// </summary>
	public void GetWhereBehindTrainWouldBe (out Track behindTrack, out float behindBezierTime, out bool behindMovingForward)
	{
		behindBezierTime = 0;
		behindTrack = null;
		behindMovingForward = false;
		_myRealWorldDistanceAlongTrack = _bezierTime * _currentTrack._arcLength;
		TrackBezierTimeBehind (_currentTrack, _bezierTime, _myRealWorldDistanceAlongTrack, _followDistance, _movingForward, true, out behindTrack, out behindBezierTime, out behindMovingForward);
	}

	/// <summary>
	/// Walks the chain from this cart backwards and returns false at the first cart whose current
	/// piece has the given instance ID; the last cart returns true without comparing its own piece.
	/// </summary>
	bool TrackNotOccupied (int clawTrackID)
	{
		Debug.LogError ("TrackNotOccupied");
		if (_attachedTrainBehind == null) {
			Debug.LogError ("_attachedTrainBehind == null");
			return true;
		} else {
			if (_currentTrack.transform.GetInstanceID () != clawTrackID) {
				Debug.LogError ("_currentTrack.transform.GetInstanceID () != clawTrackID");
				return _attachedTrainBehind.TrackNotOccupied (clawTrackID);
			} else {
				return false;
			}
		}
	}

	/// <summary>
	/// Both station types put the lead cart into a forced stop.
	/// </summary>
	void CheckReport (Track aTrack)
	{
		if (aTrack._loadingStation) {
			_frontTrain._triggerForceStop = true;
		} else if (aTrack._unloadingStation) {
			_frontTrain._triggerForceStop = true;
		}
	}

	/// <summary>
	/// Builds an instance-ID to GameObject map of carts and hands it to the current piece's
	/// TrackIDHolder, which spreads it; nothing is handed over when there is no current piece or
	/// the map is empty.
	/// </summary>
	public void SpreadTrackData ()
	{
		//if we are NOT a big train
		if (!_isBigTrain) {
			// Ordinary carts collect the chain from the lead cart backwards, or from this cart
			// when it has no lead reference.
			Dictionary<int, GameObject> returnDict = new Dictionary<int, GameObject> ();
			if (_frontTrain != null) {
				_frontTrain.CollectTrainsToSpread (returnDict);
			} else {
				CollectTrainsToSpread (returnDict);
			}

			if (_currentTrack != null && returnDict.Count > 0) {
				_currentTrack.transform.GetComponent <TrackIDHolder> ()._containedTrains = returnDict;
				_currentTrack.transform.GetComponent <TrackIDHolder> ().SpreadDictionary ();
			}
		} else {
			Dictionary<int, GameObject> returnDict = new Dictionary<int, GameObject> ();
			// A big train registers only its reference cart when one is set, otherwise the chain
			// starting from the front cart.
			if (_bigTrainReferenceForTrackSpread != null) {
				returnDict.Add (_bigTrainReferenceForTrackSpread.transform.GetInstanceID (), _bigTrainReferenceForTrackSpread.transform.gameObject);
				if (_currentTrack != null && returnDict.Count > 0) {
					_currentTrack.transform.GetComponent <TrackIDHolder> ()._containedTrains = returnDict;
					_currentTrack.transform.GetComponent <TrackIDHolder> ().SpreadDictionary ();
				}
			} else {
				GetFrontTrain ().AddTrainsToDict (returnDict);
				if (_currentTrack != null && returnDict.Count > 0) {
					_currentTrack.transform.GetComponent <TrackIDHolder> ()._containedTrains = returnDict;
					_currentTrack.transform.GetComponent <TrackIDHolder> ().SpreadDictionary ();
				}
			}
		}
	}

	/// <summary>
	/// Adds this cart and everything behind it, skipping IDs already in the map.
	/// </summary>
	public void AddTrainsToDict (Dictionary<int, GameObject> spreadDict)
	{
		if (!spreadDict.ContainsKey (transform.GetInstanceID ())) {
			spreadDict.Add (transform.GetInstanceID (), gameObject);
		}
		if (_attachedTrainBehind != null) {
			_attachedTrainBehind.AddTrainsToDict (spreadDict);
		}
	}

	/// <summary>
	/// Adds this cart and every cart behind it with Dictionary.Add, then returns the same map it
	/// was given.
	/// </summary>
	Dictionary<int, GameObject> CollectTrainsToSpread (Dictionary<int, GameObject> returnDict)
	{
		returnDict.Add (transform.GetInstanceID (), gameObject);
		if (_attachedTrainBehind != null) {
			_attachedTrainBehind.CollectTrainsToSpread (returnDict);
		}
		return returnDict;
	}

	public virtual void FindMyCurrentTrack ()
	{
	}

	/// <summary>
	/// Walks backwards along the track from a point until remainingFollowDistance is used up and
	/// reports the piece, parameter and direction found there. The first call measures from the
	/// cart's own position; later calls enter a piece at its near end and consume whole pieces.
	/// Entering a piece that faces the other way flips movingForward, so the result is expressed in
	/// that piece's own direction.
	/// </summary>
	public void TrackBezierTimeBehind (Track myTrack, float myBezierTime, float realWorldDistanceAlongTrack, float remainingFollowDistance, bool movingForward, bool checkBehind, out Track behindTrack, out float behindBezierTime, out bool behindMovingForward, bool firstCheck = true)
	{
		behindTrack = null;
		behindBezierTime = 0;
		behindMovingForward = false;
		// Running off the end of the layout leaves the outputs at null, 0 and false; callers skip
		// placing the trailing cart then.
		if (myTrack == null) {
			return;
		}
		if (firstCheck) {
			if (movingForward) {
				// Moving forward, the room behind the cart is the distance back to the piece
				// start; the passed-in distance is ignored and recomputed here.
				realWorldDistanceAlongTrack = myBezierTime * myTrack._arcLength;
				if (realWorldDistanceAlongTrack > remainingFollowDistance) {
					realWorldDistanceAlongTrack -= remainingFollowDistance;
					//Get bezier time on this track based of realWorldDistanceAlongTrack
					behindBezierTime = realWorldDistanceAlongTrack / myTrack._arcLength;
					behindTrack = myTrack;
					behindMovingForward = movingForward;
				} else {
					// Not enough room: the used distance is subtracted, e.g. t = 0.1 on 3 leaves
					// 0.6 - 0.3 = 0.3 to walk on the back piece.
					remainingFollowDistance -= realWorldDistanceAlongTrack;
					if (myTrack._backTrackFacesOppositeDirection) {
						checkBehind = false;
						movingForward = !movingForward;
						TrackBezierTimeBehind (myTrack._backTrack, 0, 0, remainingFollowDistance, movingForward, checkBehind, out behindTrack, out behindBezierTime, out behindMovingForward, false);
					} else {
						checkBehind = true;
						TrackBezierTimeBehind (myTrack._backTrack, 0, 0, remainingFollowDistance, movingForward, checkBehind, out behindTrack, out behindBezierTime, out behindMovingForward, false);
					}
				}
			} else {//moving backwards
				// Moving backward the room behind lies towards the piece end, so the measure is (1
				// - t) × length and the walk continues through _forwardTrack.
				realWorldDistanceAlongTrack = (1f - myBezierTime) * myTrack._arcLength;
				if (realWorldDistanceAlongTrack > remainingFollowDistance) {
					// The landing point counts back from the end: t = 0.8, length 3, follow 0.3
					// gives 0.6 - 0.3 = 0.3 of room left, so 1 - 0.3 / 3 = 0.9.
					realWorldDistanceAlongTrack -= remainingFollowDistance;
					//Get bezier time on this track based of realWorldDistanceAlongTrack

					//this is for backwards
					behindBezierTime = 1f - (realWorldDistanceAlongTrack / myTrack._arcLength);

					behindTrack = myTrack;
					behindMovingForward = movingForward;
				} else {
					remainingFollowDistance -= realWorldDistanceAlongTrack;
					if (myTrack._forwardTrackFacesOppositeDirection) {
						checkBehind = false;
						movingForward = !movingForward;
						TrackBezierTimeBehind (myTrack._forwardTrack, 0, 0, remainingFollowDistance, movingForward, checkBehind, out behindTrack, out behindBezierTime, out behindMovingForward, false);
					} else {
						checkBehind = true;
						TrackBezierTimeBehind (myTrack._forwardTrack, 0, 0, remainingFollowDistance, movingForward, checkBehind, out behindTrack, out behindBezierTime, out behindMovingForward, false);
					}
				}
			}
		} else {
			// The remaining distance ends inside this piece.
			if (myTrack._arcLength > remainingFollowDistance) {
				
				//we are at terminating track
				if (movingForward) {
					//need to track from 1 forward not from 0
					behindBezierTime = remainingFollowDistance / myTrack._arcLength;
					// Walking back into a forward-moving piece means entering at its end: with 0.3
					// left on a 3-long piece the result is 1 - 0.1 = 0.9.
					behindBezierTime = 1 - behindBezierTime;
					behindTrack = myTrack;
					behindMovingForward = true;
				} else {
					// Entering a backward-moving piece at its start: 0.3 left on 3 gives 0.1.
					behindBezierTime = remainingFollowDistance / myTrack._arcLength;
					behindTrack = myTrack;
					behindMovingForward = false;
				}
			} else {
				// The whole piece is consumed and the walk moves on; a piece exactly as long as
				// the remaining distance also goes on to the next piece with 0 left.
				remainingFollowDistance -= myTrack._arcLength;
				if (movingForward) {
					if (myTrack._backTrackFacesOppositeDirection) {
						checkBehind = false;
						movingForward = !movingForward;
						TrackBezierTimeBehind (myTrack._backTrack, 0, 0, remainingFollowDistance, movingForward, checkBehind, out behindTrack, out behindBezierTime, out behindMovingForward, false);
					} else {
						checkBehind = true;
						TrackBezierTimeBehind (myTrack._backTrack, 0, 0, remainingFollowDistance, movingForward, checkBehind, out behindTrack, out behindBezierTime, out behindMovingForward, false);
					}
				} else {//backward
					if (myTrack._forwardTrackFacesOppositeDirection) {
						checkBehind = false;
						movingForward = !movingForward;
						TrackBezierTimeBehind (myTrack._forwardTrack, 0, 0, remainingFollowDistance, movingForward, checkBehind, out behindTrack, out behindBezierTime, out behindMovingForward, false);
					} else {
						checkBehind = true;
						TrackBezierTimeBehind (myTrack._forwardTrack, 0, 0, remainingFollowDistance, movingForward, checkBehind, out behindTrack, out behindBezierTime, out behindMovingForward, false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Linking to neighbours runs first so GetFrontTrain can already follow _attachedTrainInFront;
	/// Start later relies on the _frontTrain set here.
	/// </summary>
	void Awake ()
	{
		Camera.main.transform.GetComponent<DragSelecter> ()._mcAwakeTest = "AwakeIncomplete";
		// Overlap search for carts just behind and ahead; it can recurse into the whole chain and
		// mark it checked.
		CheckForTrain ();
		if (_frontTrain == null) {
			_frontTrain = GetFrontTrain ();
		}
		_smallValueScaler = 2f - _largeValueScaler;

		// Registers the cart by transform instance ID in the camera's TrainManager; OnDestroy
		// queues the matching removal.
		Camera.main.transform.GetComponent<TrainManager> ()._trainDict.Add (transform.GetInstanceID (), this);
		_trackDataManager = Camera.main.transform.GetComponent <TrackDataManger> ();
		_myContainer = transform.GetComponent<BasicContainer> ();
		Camera.main.transform.GetComponent<DragSelecter> ()._mcAwakeTest = _myContainer.ToString ();

		_playerUpgrades = Camera.main.GetComponent<Upgrades>();

		// Effects are detached from the cart up front so they stay in place when the cart moves.
		UnparentParticles ();
	}

	void ApplyStrangeRotation ()
	{
	}

	/// <summary>
	/// Recomputes the per-piece direction and tube flags from the current position and repeats this
	/// for every cart behind. Moving backward a tube counts as passed once _bezierTime is at or
	/// below it; e.g. backward at 0.4 the first tube is not passed while the middle and third are.
	/// </summary>
	public void SetMovedForwardMovedBackwardAndPassedTubeStatus ()
	{
		if (_movingForward) {
			_movedForwardOnThisTrack = true;
			_movedBackwardOnThisTrack = false;

			if (_bezierTime >= _passedFirstTubeValue) {
				_passedFirstTube = true;
			} else {
				_passedFirstTube = false;
			}
			if (_bezierTime >= 0.5f) {
				_passedSecondTube = true;
			} else {
				_passedSecondTube = false;
			}
			if (_bezierTime >= _passedThirdTubeValue) {
				_passedThirdTube = true;
			} else {
				_passedThirdTube = false;
			}
		} else {
			_movedForwardOnThisTrack = false;
			_movedBackwardOnThisTrack = true;

			if (_bezierTime <= _passedFirstTubeValue) {
				_passedFirstTube = true;
			} else {
				_passedFirstTube = false;
			}
			if (_bezierTime <= 0.5f) {
				_passedSecondTube = true;
			} else {
				_passedSecondTube = false;
			}
			if (_bezierTime <= _passedThirdTubeValue) {
				_passedThirdTube = true;
			} else {
				_passedThirdTube = false;
			}
		}
		if (_attachedTrainBehind != null) {
			_attachedTrainBehind.SetMovedForwardMovedBackwardAndPassedTubeStatus ();
		}
	}

	/// <summary>
	/// Turns the chain around. AttachedTrainSwitchEngine reverses the links so the former rear cart
	/// leads, the lead is then found again and pushed down the new chain, its speed is zeroed, and
	/// the tube flags are recomputed for the new direction.
	/// </summary>
	public void ReverseMovingDirection (bool calledFromPlayerInstruction = false)
	{
		// This cart ends up at the rear, so the new lead skips placing it once after the swap.
		_wasFrontTrainPreviousFrame = true;
		_buildUpSpeed = 0f;
		AttachedTrainSwitchEngine (this, false);
		// Must follow the link reversal, because GetFrontTrain walks _attachedTrainInFront as it
		// stands after the swap.
		_frontTrain = GetFrontTrain ();
		_frontTrain.SendFrontTrainBack (_frontTrain);
		_frontTrain._buildUpSpeed = 0f;
		_frontTrain.SetMovedForwardMovedBackwardAndPassedTubeStatus ();

		//this means we need the next frame to be a straight frame, meaning we swapped the direction ourselves
		if (calledFromPlayerInstruction) {
			// A player reversal has no pending flip delay; a reversal from movement at a track end
			// delays the model flip by one Movement call.
			_swapDelay = false;
		} else {//called from movement, need a frame delay
			_swapDelay = true;
		}
	}

	/// <summary>
	/// Writes the lead reference into this cart and every cart behind it.
	/// </summary>
	public void SendFrontTrainBack (Train frontTrain)
	{
		_frontTrain = frontTrain;
		if (_attachedTrainBehind != null) {
			_attachedTrainBehind.SendFrontTrainBack (frontTrain);
		}
	}

	/// <summary>
	/// Walks to the last cart and checks a 0.4-radius sphere one unit behind it on _trainMask; true
	/// when any collider other than the cart's own transform is there.
	/// </summary>
	public bool CabooseHasTrainBehind ()
	{
		if (_attachedTrainBehind != null) {
			return _attachedTrainBehind.CabooseHasTrainBehind ();
		} else {
			Collider[] hitColliders = Physics.OverlapSphere (transform.position - transform.forward, 0.4f, _trainMask);
			bool theReturn = false;
			foreach (var hitColls in hitColliders) {
				if (hitColls.transform.GetInstanceID () != transform.GetInstanceID ()) {
					theReturn = true;
				}
			}
			return theReturn;
		}
	}

	/// <summary>
	/// Links this cart to carts found in 0.4-radius spheres one unit behind and one unit ahead, and
	/// recurses into newly found carts so one call can link the whole chain. Components are read
	/// from the hit collider's root transform.
	/// </summary>
	public void CheckForTrain ()
	{
		if (!_checkedForTrain) {
			_checkedForTrain = true;
			// Cart behind: becomes _attachedTrainBehind and is marked as having a cart in front.
			Collider[] hitColliders = Physics.OverlapSphere (transform.position - transform.forward, 0.4f, _trainMask);
			foreach (var hitColls in hitColliders) {
				if (hitColls.transform.GetInstanceID () != transform.GetInstanceID ()) {
					_attachedTrainBehind = hitColls.transform.root.GetComponent <Train> ();
					_attachedTrainBehind._trainInFront = true;
					_attachedTrainBehind._attachedTrainInFront = this;
					if (!_attachedTrainBehind._checkedForTrain) {
						_attachedTrainBehind.CheckForTrain ();
					}
				}
			}

			// Cart ahead: points its _attachedTrainBehind here, and this cart stops leading.
			hitColliders = Physics.OverlapSphere (transform.position + transform.forward, 0.4f, _trainMask);
			foreach (var hitColls in hitColliders) {
				if (hitColls.transform.GetInstanceID () != transform.GetInstanceID ()) {
					hitColls.transform.root.GetComponent <Train> ()._attachedTrainBehind = this;
					_attachedTrainInFront = hitColls.transform.root.GetComponent <Train> ();
					if (!hitColls.transform.root.GetComponent <Train> ()._checkedForTrain) {
						hitColls.transform.root.GetComponent <Train> ().CheckForTrain ();
					}
					_trainInFront = true;
				}
			}
		}
	}

	/// <summary>
	/// Follows _attachedTrainInFront recursively; a null or self link marks the lead.
	/// </summary>
	public Train GetFrontTrain ()
	{
		if (_attachedTrainInFront == null) {
			return this;
		} else {
			if (_attachedTrainInFront.transform.GetInstanceID () == transform.GetInstanceID ()) {
				return this;
			} else {
				return _attachedTrainInFront.GetFrontTrain ();
			}
		}
	}

	/// <summary>
	/// Stop time is kept on the lead cart when one is known.
	/// </summary>
	public void SetCurrentTransferStopTime (float value)
	{
		if (_frontTrain == null) {
			_currentStopTime = value;
		} else {
			_frontTrain._currentStopTime = value;
		}
	}

	/// <summary>
	/// Keeps engine audio only on carts at an end of the chain while moving: such a cart turns its
	/// source on with a random start offset so loops do not play in step. Otherwise the source is
	/// turned off and the second source is moved to its place and played. Recurses to every cart
	/// behind.
	/// </summary>
	public virtual void SetAudioSourceActive (bool setValue, int alternaterValue = 0)
	{
		if (_myAudioSourceTransform != null) {
			if ((_attachedTrainInFront == null || _attachedTrainBehind == null) && setValue) {
				if (!_myAudioSourceTransform.gameObject.activeSelf) {
					_myAudioSourceTransform.gameObject.SetActive (true);
					if (_myAudioSourceTransform.GetComponent<AudioSource> () != null) {
						// Random start inside the clip length; this reads clip.length, so the
						// source needs a clip assigned.
						_myAudioSourceTransform.GetComponent<AudioSource> ().time = Random.Range (0f, _myAudioSourceTransform.GetComponent<AudioSource> ().clip.length);
					}
				}
			} else {
				if (_myAudioSourceTransform.gameObject.activeSelf) {
					_myAudioSourceTransform.gameObject.SetActive (false);
					if (_myAudioSourceTransform2 != null) {
						// The second source takes over the first one's parent and position before
						// it plays.
						_myAudioSourceTransform2.transform.SetParent (_myAudioSourceTransform.parent);
						_myAudioSourceTransform2.transform.position = _myAudioSourceTransform.position;
						if (_myAudioSourceTransform2.gameObject.activeInHierarchy) {
							if (_myAudioSourceTransform2.GetComponent <AudioSource> () != null) {
								_myAudioSourceTransform2.GetComponent <AudioSource> ().Play ();
							}
						}
					}
				}
			}
			if (_attachedTrainBehind != null) {
				_attachedTrainBehind.SetAudioSourceActive (setValue, 0);
			}
		}
	}

	/// <summary>
	/// Per-step update for each cart. Every cart lowers its particle plane, moves its audio and
	/// refreshes its fill visual; only a cart with _trainInFront false drives motion, and only when
	/// no player, transfer or station stop holds it. A transfer stop is waited out here, and a
	/// stopped or track-less cart retries once per 60 calls.
	/// </summary>
	public virtual void FixedUpdateBehavior ()
	{
		
		// Runs before the movement checks so the plane timer advances even during a stop.
		CheckLowerParticlePlane ();
		_movedThisFrame = false;
		if (_myAudioSourceTransform != null && _myAudioSourceTransform.parent != null) {
			if (_myAudioSourceTransform.parent.gameObject.activeSelf)
				_myAudioSourceTransform.transform.position = transform.position;
		}

		if (_myContainer != null) {
			_myContainer.FillUpVisual ();
		}

		if (_myContainer._matPlaneRend != null) {
			_myVariableRenderer.enabled = _myContainer._matPlaneRend.enabled;
		}
		// Carts led by another cart are placed by the lead's Movement, so their own update ends
		// with the upkeep above.
		if (!_trainInFront) {
			if (!_playerForceStop) {
				if (!_transferStop) {
					if (!_triggerForceStop) {
						// A requested reversal takes this step's move; the flip then applies
						// without delay on the next Movement.
						if (_playerRequestedReversal) {
							_playerRequestedReversal = false;
							_movedThisFrame = true;
							ReverseMovingDirection (true);
						} else {
							_switchedDirectionThisFrame = false;
							// Recovery every 60th call: a stopped cart with a piece ahead in its
							// direction resumes, one at a dead end reverses, and one with no piece
							// searches nearby with FindTrackPlace.
							if (_currentTrack == null || _stopped) {
								_checkUnstop++;
								if (_checkUnstop > 59) {
									_checkUnstop = 0;
									if (_stopped) {
										if (_currentTrack != null) {
											if (_movingForward) {
												if (_currentTrack._forwardTrack != null) {
													_stopped = false;
												} else {
													_movedThisFrame = true;
													ReverseMovingDirection ();
												}
											} else {
												if (_currentTrack._backTrack != null) {
													_stopped = false;
												} else {
													_movedThisFrame = true;
													ReverseMovingDirection ();
												}
											}
										} else {//_currentTrack = null
											FindTrackPlace ();
										}
									} else {//_stopped = false
										FindTrackPlace ();
									}
								}
							} else {
								_movedThisFrame = true;
								Movement ();
							}
						}
					}
				} else {
					// Transfer stop: accumulates time and after _stopTime releases the stop and
					// ends the slow-down, so the next Movement speeds up again from the speed
					// zeroed at the stop.
					_currentStopTime += Time.deltaTime;
					if (_currentStopTime > _stopTime) {
						_transferStop = false;
						_currentStopTime = 0;
						_slowDown = false;
					}
				}
			}
		}

		// Audio is driven from the cart with nothing ahead, and SetAudioSourceActive passes it on
		// to the carts behind.
		if (_attachedTrainInFront == null) {
			SetAudioSourceActive (_movedThisFrame);
		}
	}

	/// <summary>
	/// Sets the lead reference here and marks every cart behind as led.
	/// </summary>
	public void UpdateFrontTrain (Train frontTrain)
	{
		_frontTrain = frontTrain;
		if (_attachedTrainBehind != null) {
			_attachedTrainBehind._trainInFront = true;
			_attachedTrainBehind.UpdateFrontTrain (frontTrain);
		}
	}

	/// <summary>
	/// Zeroing speed and setting _speedUp makes the chain accelerate from rest once
	/// FixedUpdateBehavior ends the stop.
	/// </summary>
	public void RequestTransferStop ()
	{
		_expectingTransfer = false;
		if (_frontTrain == null) {
			_transferStop = true;
			_buildUpSpeed = 0f;
			_speedUp = true;
			_currentStopTime = 0f;
		} else {
			_frontTrain._speedUp = true;
			_frontTrain._transferStop = true;
			_frontTrain._buildUpSpeed = 0f;
			_frontTrain._currentStopTime = 0f;
		}
	}

	/// <summary>
	/// Ends a slow-down on the lead cart so AccelerationCode ramps back up towards _maxSpeed.
	/// </summary>
	public void RequestUnslowDown ()
	{
		_expectingTransfer = false;
		if (_frontTrain == null) {
			_speedUp = true;
			_slowDown = false;
		} else {
			_frontTrain._speedUp = true;
			_frontTrain._slowDown = false;
		}
	}

	/// <summary>
	/// Also arms _turnOnExpectingTransferTrackSwitch on this cart, which turns into
	/// _expectingTransfer when it next moves onto another piece.
	/// </summary>
	public void RequestSlowDown ()
	{
		_turnOnExpectingTransferTrackSwitch = true;
		if (_frontTrain == null) {
			_slowDown = true;
			_speedUp = false;
		} else {
			_frontTrain._slowDown = true;
			_frontTrain._speedUp = false;
		}
	}

	/// <summary>
	/// Snaps a cart onto the nearest piece of its own type within radius 1, using squared
	/// distances. The cart is moved onto the closest child of that piece after the first, and
	/// _bezierTime is set from the child's order.
	/// </summary>
	public void FindTrackPlace ()
	{
		Collider[] hitColls = Physics.OverlapSphere (transform.position, 1f, _trackMask);
		Collider closestColl = null;
		float closestFloat = Mathf.Infinity;
		foreach (var hitCol in hitColls) {
			Track tempTrack = hitCol.transform.root.GetComponent <Track> ();
			// Colliders whose root has no Track, or a Track of another type, are ignored.
			if (tempTrack != null && tempTrack._trackTypeInt == _trackTypeInt) {
				float myFloat = (transform.position - hitCol.transform.position).sqrMagnitude;
				if (myFloat < closestFloat) {
					closestFloat = myFloat;
					closestColl = hitCol;
				}
			}
		}

		if (closestColl != null) {
			_currentTrack = closestColl.transform.root.GetComponent <Track> ();
			Transform closestChildTransform = null;
			float closestChildFloat = Mathf.Infinity;
			int closestChildInt = 0;
			int loopInt = 0;
			foreach (Transform child in _currentTrack.transform) {
				// The first child is skipped; the remaining children stand for parameter points.
				if (loopInt > 0) {
					float myFloat = (transform.position - child.position).sqrMagnitude;
					if (myFloat < closestChildFloat) {
						closestChildFloat = myFloat;
						closestChildTransform = child;
						closestChildInt = loopInt;
					}
				}
				loopInt++;
			}
			if (closestChildTransform != null) {
				transform.position = closestChildTransform.position;
				// Children 1 to 5 map to 0, 0.25, 0.5, 0.75 and 1; e.g. child 3 gives (3 - 1) / 4
				// = 0.5.
				_bezierTime = (closestChildInt - 1f) / 4f;
			}
		}
	}

	/// <summary>
	/// Rotates the first two children a half turn in place about their own up axes, turning the
	/// visible model around after a reversal.
	/// </summary>
	public void ApplyFlip ()
	{
		transform.GetChild (0).RotateAround (transform.GetChild (0).position, transform.GetChild (0).up, _adjustmentRotationAngle);
		transform.GetChild (1).RotateAround (transform.GetChild (1).position, transform.GetChild (1).up, _adjustmentRotationAngle);
	}

	/// <summary>
	/// Reverses the linked chain in one recursive pass. Each cart flips its direction, recurses
	/// into the cart behind with itself as requestTrain, and on return takes that requester as its
	/// new rear link. Example: A→B→C called on A ends as C→B→A, with C leading and A last.
	/// </summary>
	public void AttachedTrainSwitchEngine (Train requestTrain, bool playerForceStopValue = false, int callDepth = 0)
	{
		if (_modelHolderTransform != null) {
			_requiresReparent = true;
		}
		// The outermost call reads this cart's _playerForceStop and passes it down the recursion.
		if (callDepth == 0) {
			callDepth++;
			playerForceStopValue = _playerForceStop;
		}
		// Not the last cart: it is now led by someone, and its direction flips.
		if (_attachedTrainBehind != null) {
			
			_trainInFront = true;

			_movingForward = !_movingForward;

			_attachedTrainBehind.AttachedTrainSwitchEngine (this, playerForceStopValue, callDepth);
			// The requester, the cart that was in front, becomes this cart's rear link; the
			// original caller has nothing behind it any more.
			if (requestTrain.transform.GetInstanceID () != transform.GetInstanceID ()) {
				_attachedTrainBehind = requestTrain;
				requestTrain._attachedTrainInFront = this;
			} else {
				_attachedTrainBehind = null;
			}
		} else {
			// The old last cart becomes the lead: it accelerates from rest, drops any transfer
			// stop and has nothing in front of it.
			_speedUp = true;
			_movingForward = !_movingForward;
			_trainInFront = false;
			_transferStop = false;

			if (requestTrain.transform.GetInstanceID () != transform.GetInstanceID ()) {
				_attachedTrainBehind = requestTrain;
				requestTrain._attachedTrainInFront = this;
			} else {
				_attachedTrainBehind = null;
			}
			_attachedTrainInFront = null;
		}
	}

	/// <summary>
	/// Estimates the distance to a tube on the piece ahead, from here to the end of the current
	/// piece plus the tube's fraction of the next piece, and checks it against _slowDownDistance. A
	/// reversed next piece is entered from its far end, so tubes 1 and 3 swap their fractions.
	/// </summary>
	bool InsideSlowDownDistance (Track slowDownTrack, int transferTubeNumber)
	{
		if (_movingForward) {
			if (_currentTrack._forwardTrackFacesOppositeDirection) {
				float addValueNeededForSwitchArrow = 0f;
				if (transferTubeNumber == 1) {
					addValueNeededForSwitchArrow = 0.66f * slowDownTrack._arcLength;
				} else if (transferTubeNumber == 2) {
					addValueNeededForSwitchArrow = 0.5f * slowDownTrack._arcLength;
				} else if (transferTubeNumber == 3) {
					addValueNeededForSwitchArrow = 0.33f * slowDownTrack._arcLength;
				}

				// E.g. forward at t = 0.5 on a 3-long piece, tube 1 on a same-direction 3-long
				// piece: 1.5 + 0.99 = 2.49, below the default 5.
				return (1 - _bezierTime) * _currentTrack._arcLength + addValueNeededForSwitchArrow < _slowDownDistance;
			} else {
				float addValueNeededForSwitchArrow = 0f;
				if (transferTubeNumber == 1) {
					addValueNeededForSwitchArrow = 0.33f * slowDownTrack._arcLength;
				} else if (transferTubeNumber == 2) {
					addValueNeededForSwitchArrow = 0.5f * slowDownTrack._arcLength;
				} else if (transferTubeNumber == 3) {
					addValueNeededForSwitchArrow = 0.66f * slowDownTrack._arcLength;
				}

				return (1 - _bezierTime) * _currentTrack._arcLength + addValueNeededForSwitchArrow < _slowDownDistance;
			}
		} else {
			if (_currentTrack._backTrackFacesOppositeDirection) {
				float addValueNeededForSwitchArrow = 0f;
				if (transferTubeNumber == 1) {
					addValueNeededForSwitchArrow = 0.33f * slowDownTrack._arcLength;
				} else if (transferTubeNumber == 2) {
					addValueNeededForSwitchArrow = 0.5f * slowDownTrack._arcLength;
				} else if (transferTubeNumber == 3) {
					addValueNeededForSwitchArrow = 0.66f * slowDownTrack._arcLength;
				}
				// Moving backward the distance left on this piece is t × length, to its start.
				return _bezierTime * _currentTrack._arcLength + addValueNeededForSwitchArrow < _slowDownDistance;
			} else {
				float addValueNeededForSwitchArrow = 0f;
				if (transferTubeNumber == 1) {
					addValueNeededForSwitchArrow = 0.66f * slowDownTrack._arcLength;
				} else if (transferTubeNumber == 2) {
					addValueNeededForSwitchArrow = 0.5f * slowDownTrack._arcLength;
				} else if (transferTubeNumber == 3) {
					addValueNeededForSwitchArrow = 0.33f * slowDownTrack._arcLength;
				}
				return _bezierTime * _currentTrack._arcLength + addValueNeededForSwitchArrow < _slowDownDistance;
			}
		}
	}

	/// <summary>
	/// Decides whether the lead cart should be slowed for a tube, either on the current piece or on
	/// the next one. A null piece answers true and engines answer false. The first tube that
	/// reaches a return decides, and _slowDownTrackTransferTubeNumber keeps the number of the last
	/// tube examined.
	/// </summary>
	public virtual bool ShouldRequestSlowDown (Track aTrack)
	{
		if (aTrack == null) {
			return true;
		}
		if (_trainEngine) {
			return false;
		}
		// Cleared first so a call that finds no tube leaves 0.
		_slowDownTrackTransferTubeNumber = 0;
		// Same piece: only tubes still ahead of the cart count, using 0.33, 0.5 and 0.66 as tube
		// positions.
		if (aTrack.transform.GetInstanceID () == _currentTrack.transform.GetInstanceID ()) {//only if we would be hitting the same track (hit the front tube, slow down immediately
			if (_movingForward) {
				if (aTrack._backTube != null) {
					_slowDownTrackTransferTubeNumber = 1;
					if (aTrack._backTube._isOn) {
						if (_bezierTime < 0.33f) {
							// Output type track means the tube gives to carts: a loaded cart
							// returns false, and an empty one slows if the tube holds more than
							// the threshold and is within _slowDownDistance.
							if (aTrack._backTube._outputType == "track") {//able to receive
								if (_myContainer._ItemAmount != 0) {
									return false;
								} else {//if empty
									if (_myContainer._itemAmount == 0) {
										// Distance to the tube along this piece, e.g. (0.33 - 0.1)
										// × 3 = 0.69.
										return (aTrack._backTube.TrackRequestTotalAmountContained (_myContainer._singleItemType) > _stopForTransferThreshold) && (0.33f - _bezierTime) * aTrack._arcLength < _slowDownDistance;
									}
								}
							} else {
								if (_myContainer._itemAmount > 0) {
									// Otherwise the cart gives: it needs items and the tube needs
									// at least the threshold in free space.
									return (aTrack._backTube.TrackRequestTotalOutputSpaceAvailable (_myContainer._singleItemType) >= _stopForTransferThreshold) && (0.33f - _bezierTime) * aTrack._arcLength < _slowDownDistance;
								}
							}
						}
					}
				}
				if (aTrack._middleTube != null) {
					_slowDownTrackTransferTubeNumber = 2;
					if (aTrack._middleTube._isOn) {
						if (_bezierTime < 0.5f) {
							if (aTrack._middleTube._outputType == "track") {//able to receive
								if (_myContainer._ItemAmount != 0) {
									return false;
								} else {//if empty
									if (_myContainer._itemAmount == 0) {
										return (aTrack._middleTube.TrackRequestTotalAmountContained (_myContainer._singleItemType) > _stopForTransferThreshold) && (0.5f - _bezierTime) * aTrack._arcLength < _slowDownDistance;
									}
								}
							} else {
								if (_myContainer._itemAmount > 0) {
									return (aTrack._middleTube.TrackRequestTotalOutputSpaceAvailable (_myContainer._singleItemType) >= _stopForTransferThreshold) && (0.5f - _bezierTime) * aTrack._arcLength < _slowDownDistance;
								}
							}
						}
					}
				}
				if (aTrack._frontTube != null) {
					_slowDownTrackTransferTubeNumber = 3;
					if (aTrack._frontTube._isOn) {
						if (_bezierTime < 0.66f) {
							if (aTrack._frontTube._outputType == "track") {//able to receive

								if (_myContainer._ItemAmount != 0) {
									return false;
								} else {//if empty
									if (_myContainer._itemAmount == 0) {
										return (aTrack._frontTube.TrackRequestTotalAmountContained (_myContainer._singleItemType) > _stopForTransferThreshold) && (0.66f - _bezierTime) * aTrack._arcLength < _slowDownDistance;
									}
								}
							} else {
								if (_myContainer._maxItemAmount - _myContainer._itemAmount != 0) {
									return (aTrack._frontTube.TrackRequestTotalOutputSpaceAvailable (_myContainer._singleItemType) >= _stopForTransferThreshold) && (0.66f - _bezierTime) * aTrack._arcLength < _slowDownDistance;
								}
							}
						}
					}
				}
			} else {//flip all booleans
				// Moving backward the tests mirror: a tube is ahead when the parameter is above
				// it, and the distance is (t - tube) × length.
				if (aTrack._backTube != null) {
					_slowDownTrackTransferTubeNumber = 1;
					if (aTrack._backTube._isOn) {
						if (_bezierTime > 0.33f) {
							if (aTrack._backTube._outputType == "track") {//able to receive
								if (_myContainer._ItemAmount != 0) {
									return false;
								} else {//if empty
									if (_myContainer._itemAmount == 0) {
										return (aTrack._backTube.TrackRequestTotalAmountContained (_myContainer._singleItemType) > _stopForTransferThreshold) && (_bezierTime - 0.33f) * aTrack._arcLength < _slowDownDistance;
									}
								}
							} else {
								if (_myContainer._maxItemAmount - _myContainer._itemAmount != 0) {
									return (aTrack._backTube.TrackRequestTotalOutputSpaceAvailable (_myContainer._singleItemType) >= _stopForTransferThreshold) && (_bezierTime - 0.33f) * aTrack._arcLength < _slowDownDistance;
								}
							}
						}
					}
				}
				if (aTrack._middleTube != null) {
					_slowDownTrackTransferTubeNumber = 2;
					if (aTrack._middleTube._isOn) {
						if (_bezierTime > 0.5f) {
							if (aTrack._middleTube._outputType == "track") {//able to receive
								if (_myContainer._ItemAmount != 0) {
									return false;
								} else {//if empty
									if (_myContainer._itemAmount == 0) {
										return (aTrack._middleTube.TrackRequestTotalAmountContained (_myContainer._singleItemType) > _stopForTransferThreshold) && (_bezierTime - 0.5f) * aTrack._arcLength < _slowDownDistance;
									}
								}
							} else {
								if (_myContainer._maxItemAmount - _myContainer._itemAmount != 0) {
									return (aTrack._middleTube.TrackRequestTotalOutputSpaceAvailable (_myContainer._singleItemType) >= _stopForTransferThreshold) && (_bezierTime - 0.5f) * aTrack._arcLength < _slowDownDistance;
								}
							}
						}
					}
				}
				if (aTrack._frontTube != null) {
					_slowDownTrackTransferTubeNumber = 3;
					if (aTrack._frontTube._isOn) {
						if (_bezierTime > 0.66f) {
							if (aTrack._frontTube._outputType == "track") {//able to receive
								if (_myContainer._ItemAmount != 0) {
									return false;
								} else {//if empty
									if (_myContainer._itemAmount == 0) {
										return (aTrack._frontTube.TrackRequestTotalAmountContained (_myContainer._singleItemType) > _stopForTransferThreshold) && (_bezierTime - 0.66f) * aTrack._arcLength < _slowDownDistance;
									}
								}
							} else {
								if (_myContainer._maxItemAmount - _myContainer._itemAmount != 0) {
									return (aTrack._frontTube.TrackRequestTotalOutputSpaceAvailable (_myContainer._singleItemType) >= _stopForTransferThreshold) && (_bezierTime - 0.66f) * aTrack._arcLength < _slowDownDistance;
								}
							}
						}
					}
				}
			}
		} else {
		// Next piece: only the first tube present, in back, front, middle order, is considered,
		// and distance comes from InsideSlowDownDistance.
		if (aTrack._backTube != null) {
			_slowDownTrackTransferTubeNumber = 1;
			if (aTrack._backTube._isOn) {
				if (aTrack._backTube._outputType == "track") {//able to receive
					if (_myContainer._ItemAmount != 0) {
						return false;
					} else {//if empty
						if (_myContainer._itemAmount == 0) {
							return (aTrack._backTube.TrackRequestTotalAmountContained (_myContainer._singleItemType) > _stopForTransferThreshold) && InsideSlowDownDistance (aTrack, 1);
						}
					}
				} else {
					if (_myContainer._maxItemAmount - _myContainer._itemAmount != 0) {
						return (aTrack._backTube.TrackRequestTotalOutputSpaceAvailable (_myContainer._singleItemType) >= _stopForTransferThreshold) && InsideSlowDownDistance (aTrack, 1);
					}
				}
			}
		} else if (aTrack._frontTube != null) {
			_slowDownTrackTransferTubeNumber = 3;
			if (aTrack._frontTube._isOn) {
				if (aTrack._frontTube._outputType == "track") {//able to receive
					if (_myContainer._ItemAmount != 0) {
						return false;
					} else {//if empty
						if (_myContainer._itemAmount == 0) {
							return (aTrack._frontTube.TrackRequestTotalAmountContained (_myContainer._singleItemType) > _stopForTransferThreshold) && InsideSlowDownDistance (aTrack, 3);
						}
					}
				} else {
					if (_myContainer._maxItemAmount - _myContainer._itemAmount != 0) {
						return (aTrack._frontTube.TrackRequestTotalOutputSpaceAvailable (_myContainer._singleItemType) >= _stopForTransferThreshold) && InsideSlowDownDistance (aTrack, 3);
					}
				}
			}
		} else if (aTrack._middleTube != null) {
			_slowDownTrackTransferTubeNumber = 1;
			if (aTrack._middleTube._isOn) {
				if (aTrack._middleTube._outputType == "track") {//able to receive
					if (_myContainer._ItemAmount != 0) {
						return false;
					} else {//if empty
						if (_myContainer._itemAmount == 0) {
							return (aTrack._middleTube.TrackRequestTotalAmountContained (_myContainer._singleItemType) > _stopForTransferThreshold)
							&& InsideSlowDownDistance (aTrack, 2);
						}
					}
				} else {
					if (_myContainer._maxItemAmount - _myContainer._itemAmount != 0) {
						return (aTrack._middleTube.TrackRequestTotalOutputSpaceAvailable (_myContainer._singleItemType) >= _stopForTransferThreshold)
						&& InsideSlowDownDistance (aTrack, 2);
					}
				}
			}
		}
		}
		return false;
	}

	/// <summary>
	/// Steps _buildUpSpeed towards its target once per call. With acceleration 1 from rest it
	/// reaches _maxSpeed 1 after one second of deltas; hitting the clamp turns _speedUp or
	/// _slowDown off.
	/// </summary>
	public virtual void AccelerationCode ()
	{
		if (_usesAcceleration) {
			if (_speedUp) {
				if (_buildUpSpeed < _maxSpeed) {
					_buildUpSpeed += Time.deltaTime * _acceleration;
				}
				// The clamp ends the speed-up, so the speed is held until another request sets a
				// flag.
				if (_buildUpSpeed > _maxSpeed) {
					_buildUpSpeed = _maxSpeed;
					_speedUp = false;
				}
			} else {
				if (_slowDown) {
					if (_buildUpSpeed > _minSpeed) {
						_buildUpSpeed -= Time.deltaTime * _deacceleration;
					}
					if (_buildUpSpeed < _minSpeed) {
						_buildUpSpeed = _minSpeed;
						_slowDown = false;
					}
				}
			} 
		} else {
			// Without acceleration either flag sets _buildUpSpeed straight to _maxSpeed and clears
			// itself.
			if (_speedUp) {
				_buildUpSpeed = _maxSpeed;
				_speedUp = false;
			} else {
				if (_slowDown) {
					_buildUpSpeed = _maxSpeed;
					_slowDown = false;
				}
			}
		}
	}

	/// <summary>
	/// Start runs after the Awake calls in the scene, so the lead cart found in Awake is in place
	/// when effects are inherited.
	/// </summary>
	void Start ()
	{
		if (_myContainer != null) {
			_myContainer.InitializeFillUpVisual ();
		}
		InheritParticles ();
	}

	/// <summary>
	/// At a station piece, once the cart reaches the middle in its direction of travel, it stops
	/// the chain through the lead cart; _stoppedAtLoadStation keeps it from firing again on that
	/// piece.
	/// </summary>
	public virtual void LoadStationBehavior (Track aTrack)
	{
		if (!_stoppedAtLoadStation) {
			if (_movingForward) {
				if (_bezierTime >= 0.5f) {
					_stoppedAtLoadStation = true;
					if (aTrack._loadingStation) {
						if (_frontTrain == null) {
							_triggerForceStop = true;
						} else {
							_frontTrain._triggerForceStop = true;
						}
					} else {
						if (_frontTrain == null) {
							_triggerForceStop = true;
						} else {
							_frontTrain._triggerForceStop = true;
						}
					}
				}
			} else {
				if (_bezierTime <= 0.5f) {
					_stoppedAtLoadStation = true;
					if (aTrack._loadingStation) {
						if (_frontTrain == null) {
							_triggerForceStop = true;
						} else {
							_frontTrain._triggerForceStop = true;
						}
					} else {
						if (_frontTrain == null) {
							_triggerForceStop = true;
						} else {
							_frontTrain._triggerForceStop = true;
						}
					}
				}
			}
		}
	}

	public virtual bool ShouldStopForTube (TransferTubeSimple tube)
	{
		return true;
	}

	public virtual void TransferTubeStopTake (TransferTubeSimple tube)
	{
	}

	public virtual void TransferTubeStopGive (TransferTubeSimple tube)
	{
	}

	public void SetParticle ()
	{
	}

	/// <summary>
	/// Carries out a transfer at one tube and returns true when it starts a stop. The tube number
	/// picks which output flag of the current piece applies: true means the tube gives to the cart,
	/// false means the cart gives to the tube. A started transfer slows and stops the chain, calls
	/// TransferRequest with the cart registered on the tube, and places the material's effect at
	/// the tube when the piece's audio tile is active.
	/// </summary>
	public bool TransferTubeStopTakeGive (TransferTubeSimple tube, int tubeNumber)
	{
		if (tube != null && tube._isOn) {
			bool outputTube = false;
			if (tubeNumber == 1) {
				outputTube = _currentTrack._backTubeOutput;
			} else if (tubeNumber == 2) {
				outputTube = _currentTrack._middleTubeOutput;
			} else { 
				outputTube = _currentTrack._frontTubeOutput;
			}
			if (outputTube) {//tube gives to train
				if (_myContainer._itemAmount != 0) {
					return false;
				} else {
					// Taking needs an empty cart, more than one item in the tube, and the tube's
					// skip rule allowing it.
					if (_myContainer._itemAmount == 0 && tube.TrackRequestTotalAmountContained (_myContainer._singleItemType) > 1 && tube.SkipNumberAllowsTransfer ()) {

						int amountToReduceTrain = 0;

						// With exactly 3 in the tube the cart takes the tube's item type and reads
						// 2 items during TransferRequest; those 2 are subtracted again after the
						// effect is placed.
						if (tube.TrackRequestTotalAmountContained (_myContainer._singleItemType) == 3) {
							amountToReduceTrain = 2;
							_myContainer._singleItemType = tube.GetItemTypeToTransfer ();
							_particleType = _myContainer._singleItemType;
							_myContainer._ItemAmount = 2;
						}
						// Stop request goes through the lead cart with speed zeroed, and this
						// cart's _stopTime becomes _maxTransferStopTime just below.
						RequestSlowDown ();
						RequestTransferStop ();

						// The cart is registered on the tube only for the duration of
						// TransferRequest.
						tube._outputTrain = this;
						tube.TransferRequest (_myContainer._singleItemType);
						tube._outputTrain = null;
						SetBoxParticle ();

						_stopTime = _maxTransferStopTime;

						// The effect is only set up while the piece's audio tile is active.
						if (_currentTrack._myAudioRegister._myAudioTile.gameObject.activeSelf) {
							_currentBoxParticle.gameObject.SetActive (false);
							// Effect lifetime is the stop time plus one second, 10 with the
							// default 9.
							_currentBoxParticle.SetLifeTimeTotal (_stopTime + 1f);
							_currentBoxParticle._lifeTimeCurrent = _stopTime + 1f;

							_currentBoxParticle._myParticleSystem.Stop ();
							if (_currentBoxParticle._myParticleSystem.collision.enabled) {
								_currentBoxParticle._myParticleSystem.collision.SetPlane (0, _particleCollisionPlane.transform);
							}
							// The effect is placed at the tube's local offset and then moved under
							// the audio tile, so it keeps its world position.
							_currentBoxParticle.transform.SetParent (tube.transform);
							_currentBoxParticle.transform.localPosition = tube._setParticleVector;
							_currentBoxParticle.transform.SetParent (_currentTrack._myAudioRegister._myAudioTile);
							_myContainer._currentActiveParticle = _currentBoxParticle.gameObject;
							_currentBoxParticle.gameObject.SetActive (true);
							_currentBoxParticle._myParticleSystem.Play ();

							// The effect is registered with the camera's
							// BackupParticleLifeTimeComputer once per instance ID.
							if (!Camera.main.transform.GetComponent <BackupParticleLifeTimeComputer> ()._boxParticleDict.ContainsKey (_currentBoxParticle.transform.GetInstanceID ())) {
								Camera.main.transform.GetComponent <BackupParticleLifeTimeComputer> ()._boxParticleDict.Add (_currentBoxParticle.transform.GetInstanceID (), _currentBoxParticle);
							}
						}
						SetParticleCollisionPlaneLocalHeight (_particleType);

						_myContainer._ItemAmount -= amountToReduceTrain;

						// Arms the plane timer so CheckLowerParticlePlane parks the collision
						// plane after _timeToPlaneLowerForParticle seconds.
						StartTimerToLowerPlane ();
						return true;
					}
				}
			} else {//train gives to tube
				// Giving needs items in the cart and at least the threshold in free tube space.
				if (
				    _myContainer._itemAmount > 0
				    && tube.TrackRequestTotalOutputSpaceAvailable (_myContainer._singleItemType) >= _stopForTransferThreshold) {
					if (tube.SkipNumberAllowsTransfer ()) {
						int amountToReduceTrain = 0;
						string itemTr = _myContainer._singleItemType;
						// With exactly 3 free in the tube and 4 in the cart, 2 items are held back
						// during TransferRequest and added again afterwards.
						if (tube.TrackRequestTotalOutputSpaceAvailable (_myContainer._singleItemType) == 3) {
							if (_myContainer._itemAmount == 4) {
								amountToReduceTrain = 2;
								_myContainer._ItemAmount -= 2;
							}
						}
						RequestSlowDown ();
						RequestTransferStop ();
						tube._inputTrain = this;
						tube.TransferRequest (_myContainer._singleItemType);
						tube._inputTrain = null;
						SetBoxParticle ();

						_stopTime = _maxTransferStopTime;

						if (_currentTrack._myAudioRegister._myAudioTile.gameObject.activeSelf) {
							_currentBoxParticle.gameObject.SetActive (false);
							_currentBoxParticle.SetLifeTimeTotal (_stopTime + 1f);
							_currentBoxParticle._lifeTimeCurrent = _stopTime + 1f;

							_currentBoxParticle._myParticleSystem.Stop ();
							_currentBoxParticle.transform.SetParent (tube.transform);
							_currentBoxParticle.transform.localPosition = tube._setParticleVector;
							_currentBoxParticle.transform.SetParent (_currentTrack._myAudioRegister._myAudioTile);
							_myContainer._currentActiveParticle = _currentBoxParticle.gameObject;
							_currentBoxParticle.gameObject.SetActive (true);
							_currentBoxParticle._myParticleSystem.Play ();
							if (!Camera.main.transform.GetComponent <BackupParticleLifeTimeComputer> ()._boxParticleDict.ContainsKey (_currentBoxParticle.transform.GetInstanceID ())) {
								Camera.main.transform.GetComponent <BackupParticleLifeTimeComputer> ()._boxParticleDict.Add (_currentBoxParticle.transform.GetInstanceID (), _currentBoxParticle);
							}
						}

						_myContainer._ItemAmount += amountToReduceTrain;
						// The item type is put back after the transfer if the cart still holds
						// items.
						if (_myContainer._ItemAmount > 0) {
							_myContainer._singleItemType = itemTr;
						}
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Checks tubes as the cart passes them on a piece and starts a transfer at the first one that
	/// accepts. Tubes on the spawn piece are skipped, and a piece is only checked in one direction
	/// of travel.
	/// </summary>
	public virtual void TransferTubeExchangeCode ()
	{
		if (!_onInitialSpawnedTrack) {
			int hasPassedAValue = 0;
			// Moving forward at most one tube is examined per call, in order, using the offset
			// thresholds 0.26, 0.6 and 0.94.
			if (_movingForward && !_movedBackwardOnThisTrack) {
				if (!_passedFirstTube) {//first track
					// Each threshold is met at most once per piece, because the flag is set before
					// the transfer is tried.
					if (_bezierTime >= _passedFirstTubeValue - _attenuateForwardBackValue) {
						_passedFirstTube = true;
						hasPassedAValue = 1;
						if (TransferTubeStopTakeGive (_currentTrack._backTube, 1)) {
							return;
						}
					}
				} else if (!_passedSecondTube) {
					if (_bezierTime >= 0.5f - _attenuateForwardBackValue) {
						_passedSecondTube = true;
						hasPassedAValue = 2;
						if (TransferTubeStopTakeGive (_currentTrack._middleTube, 2)) {
							return;
						}
					}
				} else if (!_passedThirdTube) {
					if (_bezierTime >= _passedThirdTubeValue - _attenuateForwardBackValue) {
						_passedThirdTube = true;
						hasPassedAValue = 3;
						if (TransferTubeStopTakeGive (_currentTrack._frontTube, 3)) {
							return;
						}
					}
				}
			} else if (!_movedForwardOnThisTrack) {
				// Moving backward the three checks are independent, so several tubes can be passed
				// in one call; the thresholds are 0.06, 0.4 and 0.74.
				if (!_passedFirstTube) {
					if (_bezierTime <= _passedFirstTubeValue + _attenuateForwardBackValue) {
						_passedFirstTube = true;
						hasPassedAValue = 1;
						if (TransferTubeStopTakeGive (_currentTrack._backTube, 1)) {
							return;
						}
					}
				}
				if (!_passedSecondTube) {
					if (_bezierTime <= 0.5f + _attenuateForwardBackValue) {
						_passedSecondTube = true;
						hasPassedAValue = 2;
						if (TransferTubeStopTakeGive (_currentTrack._middleTube, 2)) {
							return;
						}
					}
				}
				if (!_passedThirdTube) {
					if (_bezierTime <= _passedThirdTubeValue + _attenuateForwardBackValue) {
						_passedThirdTube = true;
						hasPassedAValue = 3;
						if (TransferTubeStopTakeGive (_currentTrack._frontTube, 3)) {
							return;
						}
					}
				}
			}
			// Passing the tube that caused the slow-down without a transfer ends the slow-down; a
			// started transfer returns before this point.
			if (_currentTrack.transform.GetInstanceID () == _slowDownTrackID && _slowDownTrackTransferTubeNumber == hasPassedAValue) {
				RequestUnslowDown ();
				_slowDownTrackID = 0;
				_slowDownTrackTransferTubeNumber = 0;
			}
		}
	}

	/// <summary>
	/// True only if every cart's piece in the chain, from this one back, sits at y of -0.3 or above
	/// or is marked as an up-level piece; a cart with no piece answers false.
	/// </summary>
	bool ShouldApplyUpLevelSpeed ()
	{
		if (_currentTrack != null) {
			if (_currentTrack.transform.position.y < -0.3f && !_currentTrack._upLevelMineCartPiece) {
				return false;
			} else {
				if (_attachedTrainBehind != null) {
					return _attachedTrainBehind.ShouldApplyUpLevelSpeed ();
				} else {
					return true;
				}
			}
		} else {
			return false;
		}
	}

	/// <summary>
	/// One movement step for the lead cart. It advances _bezierTime, checks for slow-downs,
	/// stations and tubes, sets position and rotation from the piece's curve, places the carts
	/// behind, and moves onto the next piece or reverses when it runs off an end. The flip flags
	/// are settled at the very end.
	/// </summary>
	public virtual void Movement ()
	{
		// After the first step, tubes on the spawn piece become active.
		_onInitialSpawnedTrack = false;
		if (_movingForward) {
			_movedForwardOnThisTrack = true;
			AccelerationCode ();
			if (ShouldApplyUpLevelSpeed ()) {
				// Step = speed × (default length / piece length) × upgrade multiplier × delta;
				// e.g. 1 × (3 / 6) × 1 × 0.02 = 0.01 per step.
				_bezierTime += _buildUpSpeed * (_defaultTrackArcLength / _currentTrack._arcLength) * _playerUpgrades._minecartSpeedMult * Time.deltaTime;
			} else {
				
				// When any cart is below the up level the upgrade is ignored and the rate is
				// doubled or halved instead.
				if (!_fpsSlowDown) {
					_bezierTime += _buildUpSpeed * (_defaultTrackArcLength / _currentTrack._arcLength) * Time.deltaTime * 2f;
				} else {
					_bezierTime += _buildUpSpeed * (_defaultTrackArcLength / _currentTrack._arcLength) * Time.deltaTime / 2f;
				}
			}

			// The current piece is checked first, then the piece ahead in the direction of travel.
			if (ShouldRequestSlowDown (_currentTrack)) {
				_slowDownTrackID = _currentTrack.transform.GetInstanceID ();
				RequestSlowDown ();
			} else if (_currentTrack._forwardTrack != null && ShouldRequestSlowDown(_currentTrack._forwardTrack)) {
				_slowDownTrackID = _currentTrack._forwardTrack.transform.GetInstanceID ();
				RequestSlowDown ();
			}
			// Station pieces use the station stop; other pieces check for tube transfers.
			if (_currentTrack._loadingStation || _currentTrack._unloadingStation) {
				LoadStationBehavior (_currentTrack);
			} else {
				TransferTubeExchangeCode ();
			}

			if (_bezierTime < 0.5f) {
				// The first half of the piece uses arrows 0–1–2 and the second half 2–3–4, each
				// with the local parameter doubled. Lerp with 0.7 keeps 70 % of the old position,
				// so the cart moves 30 % of the way towards the curve point each step.
				transform.position = Vector3.Lerp (PositionFromBezierTime (_bezierTime * 2f, _currentTrack._directionArrows [0].transform.position, _currentTrack._directionArrows [1].transform.position, _currentTrack._directionArrows [2].transform.position), transform.position, 0.7f);
			} else {
				transform.position = Vector3.Lerp (PositionFromBezierTime ((_bezierTime - 0.5f) * 2f, _currentTrack._directionArrows [2].transform.position, _currentTrack._directionArrows [3].transform.position, _currentTrack._directionArrows [4].transform.position), transform.position, 0.7f);
			}

				// Refreshed before trailing carts are placed; the backward branch does not refresh
				// it, and TrackBezierTimeBehind recomputes it on its first step anyway.
				_myRealWorldDistanceAlongTrack = _bezierTime * _currentTrack._arcLength;
			transform.rotation = BezierTimeToRotation (_bezierTime, _currentTrack, true);
				if (_attachedTrainBehind != null) {
					// A cart that was the lead before the last reversal is skipped once so it is
					// not pulled back along the old direction.
					if (!_attachedTrainBehind._wasFrontTrainPreviousFrame) {
						float behindBezierTime = 0f;
						Track behindTrack = null;
						bool behindMovingForward = false;
						TrackBezierTimeBehind (_currentTrack, _bezierTime, _myRealWorldDistanceAlongTrack, _followDistance, true, true, out behindTrack, out behindBezierTime, out behindMovingForward);
						if (behindTrack != null) {
							_attachedTrainBehind.MovementParameters (behindTrack, behindBezierTime, behindMovingForward);
						}
					} else {
						_attachedTrainBehind._wasFrontTrainPreviousFrame = false;
					}
				}
			// Past the end: tube and station flags reset for the new piece, a pending expectation
			// is armed, and the audio source and factory registration move with the cart.
			if (_bezierTime > 1) {
				if (_currentTrack._forwardTrack != null) {
					_movedForwardOnThisTrack = false;
					_movedBackwardOnThisTrack = false;
					_stoppedAtLoadStation = false;
					_passedFirstTube = false;
					_passedSecondTube = false;
					_passedThirdTube = false;



					if (_turnOnExpectingTransferTrackSwitch) {
						_turnOnExpectingTransferTrackSwitch = false;
						_expectingTransfer = true;
					}
					_transferedOnThisTrack = false;
					// Read before _currentTrack changes, since it describes how the old piece
					// joins the next one.
					bool possibleExFacesBack = _currentTrack._forwardTrackFacesOppositeDirection;
					_currentTrack = _currentTrack._forwardTrack;
					// Reparenting under the new piece's audio tile and unmuting it keeps the
					// rolling sound with the cart, except under an AudioFactoryTile.
					if (_myAudioSourceTransform != null) {
						_myAudioSourceTransform.SetParent (_currentTrack._myAudioRegister._myAudioTile);
						_myAudioSourceTransform.transform.position = transform.position;
						if (_myAudioSourceTransform.parent != null && _myAudioSourceTransform.parent.GetComponent<AudioFactoryTile>() == null) {
							if (_myAudioSourceTransform.GetComponent <AudioSource> () != null) {
								if (_myAudioSourceTransform.GetComponent <AudioSource> ().mute) {
									_myAudioSourceTransform.GetComponent <AudioSource> ().mute = false;
								}
							}
						}
					}
					SetFactoryForMeshes (_currentTrack._myFactory);
					_trackArrowTouched = 0;
					if (possibleExFacesBack) {//current
						_movingForward = false;
						// Reversed join: overshoot 1.04 becomes 1 - 0.04 = 0.96 on the new piece,
						// now moving backward.
						_bezierTime = 1f - (_bezierTime % 1f);
					} else {
						// Same-direction join: 1.04 becomes 0.04.
						_bezierTime -= 1f;
						_movingForward = true;
					}
				} else {
					// No piece ahead: the chain turns around, with the model flip delayed one
					// step.
					ReverseMovingDirection ();
				}
			}
		} else {
			// Backward mirror of the forward branch: _bezierTime decreases, the checks look at
			// _backTrack, and the piece ends at 0.
			_movedBackwardOnThisTrack = true;
			AccelerationCode ();

			if (ShouldApplyUpLevelSpeed ()) {
				_bezierTime -= _buildUpSpeed * (_defaultTrackArcLength / _currentTrack._arcLength) * _playerUpgrades._minecartSpeedMult * Time.deltaTime;
			} else {
				if (!_fpsSlowDown) {
					_bezierTime -= _buildUpSpeed * (_defaultTrackArcLength / _currentTrack._arcLength) * Time.deltaTime * 2f;
				} else {
					_bezierTime -= _buildUpSpeed * (_defaultTrackArcLength / _currentTrack._arcLength) * Time.deltaTime / 2f;
				}
			}
			
			if (ShouldRequestSlowDown (_currentTrack)) {
				_slowDownTrackID = _currentTrack.transform.GetInstanceID ();
				RequestSlowDown ();
			} else if (_currentTrack._backTrack != null && ShouldRequestSlowDown(_currentTrack._backTrack)) {
				_slowDownTrackID = _currentTrack._backTrack.transform.GetInstanceID ();
				RequestSlowDown ();
			}
			if (_currentTrack._loadingStation || _currentTrack._unloadingStation) {
				LoadStationBehavior (_currentTrack);
			} else {
				TransferTubeExchangeCode ();
			}
			if (_bezierTime < 0.5f) {
				transform.position = Vector3.Lerp (PositionFromBezierTime (_bezierTime * 2f, _currentTrack._directionArrows [0].transform.position, _currentTrack._directionArrows [1].transform.position, _currentTrack._directionArrows [2].transform.position), transform.position, 0.7f);
			} else {
				transform.position = Vector3.Lerp (PositionFromBezierTime ((_bezierTime - 0.5f) * 2f, _currentTrack._directionArrows [2].transform.position, _currentTrack._directionArrows [3].transform.position, _currentTrack._directionArrows [4].transform.position), transform.position, 0.7f);
			}
				transform.rotation = BezierTimeToRotation (_bezierTime, _currentTrack, false);
				if (_attachedTrainBehind != null) {
					if (!_attachedTrainBehind._wasFrontTrainPreviousFrame) {
						float behindBezierTime = 0f;
						Track behindTrack = null;
						bool behindMovingForward = false;
						// The stale _myRealWorldDistanceAlongTrack passed here is recomputed
						// inside TrackBezierTimeBehind.
						TrackBezierTimeBehind (_currentTrack, _bezierTime, _myRealWorldDistanceAlongTrack, _followDistance, false, true, out behindTrack, out behindBezierTime, out behindMovingForward);
						if (behindTrack != null) {
							_attachedTrainBehind.MovementParameters (behindTrack, behindBezierTime, behindMovingForward);
						}
					} else {
						_attachedTrainBehind._wasFrontTrainPreviousFrame = false;
					}
				}
			// Past the start: the same reset as at the forward end, but through _backTrack.
			if (_bezierTime < 0f) {
				if (_currentTrack._backTrack != null) {
					_movedForwardOnThisTrack = false;
					_movedBackwardOnThisTrack = false;
					_stoppedAtLoadStation = false;
					_passedFirstTube = false;
					_passedSecondTube = false;
					_passedThirdTube = false;
					if (_turnOnExpectingTransferTrackSwitch) {
						_turnOnExpectingTransferTrackSwitch = false;
						_expectingTransfer = true;
					}
					_transferedOnThisTrack = false;
					bool possibleExFacesBack = _currentTrack._backTrackFacesOppositeDirection;
					_currentTrack = _currentTrack._backTrack;
					if (_myAudioSourceTransform != null) {
						_myAudioSourceTransform.SetParent (_currentTrack._myAudioRegister._myAudioTile);
						_myAudioSourceTransform.transform.position = transform.position;
						if (_myAudioSourceTransform.parent != null && _myAudioSourceTransform.parent.GetComponent<AudioFactoryTile>() == null) {
							if (_myAudioSourceTransform.GetComponent <AudioSource> () != null) {
								if (_myAudioSourceTransform.GetComponent <AudioSource> ().mute) {
									_myAudioSourceTransform.GetComponent <AudioSource> ().mute = false;
								}
							}
						}
					}
					
					SetFactoryForMeshes (_currentTrack._myFactory);
					_trackArrowTouched = 0;
					if (!possibleExFacesBack) {//current
						// Same-direction join: -0.03 becomes 0.97, still moving backward.
						_bezierTime = 1 + _bezierTime;
						_movingForward = false;
					} else {
						// Reversed join: -0.03 becomes 0.03, now moving forward.
						_bezierTime = -_bezierTime;
						_movingForward = true;
					}
				} else {
					ReverseMovingDirection ();
				}
			}
		}
		// The flip from a reversal applies only when no delay is pending; a pending delay is
		// consumed instead, so the flip lands on the following step.
		if (_requiresReparent && !_swapDelay) {
			if (_modelHolderTransform != null) {
				_requiresReparent = false;
				ApplyFlip ();
			}
		} else {
			if (_swapDelay) {
				_swapDelay = false;
			}
		}
	}

	/// <summary>
	/// Places a trailing cart at a given piece, parameter and direction, then places the cart
	/// behind it before this cart's own state is updated. Entering a different piece resets
	/// per-piece flags, moves the audio source and updates factory registration. Station and tube
	/// checks run here as well, so trailing carts can also trigger transfers.
	/// </summary>
	public virtual void MovementParameters (Track track, float time, bool movingForward)
	{
		if (track != null) {
			_movingForward = movingForward;
			if (movingForward) {
				_movedForwardOnThisTrack = true;
				if (time < 0.5f) {
					transform.position = Vector3.Lerp (PositionFromBezierTime (time * 2f, track._directionArrows [0].transform.position, track._directionArrows [1].transform.position, track._directionArrows [2].transform.position), transform.position, 0.7f);
				} else {
					transform.position = Vector3.Lerp (PositionFromBezierTime ((time - 0.5f) * 2f, track._directionArrows [2].transform.position, track._directionArrows [3].transform.position, track._directionArrows [4].transform.position), transform.position, 0.7f);
				}
				// Slow-down checks run against the piece the cart was on before this call, since
				// _currentTrack is replaced further down; when neither piece needs a slow-down,
				// any slow-down is released.
				if (_currentTrack != null) {
					if (ShouldRequestSlowDown (_currentTrack)) {
						_slowDownTrackID = _currentTrack.transform.GetInstanceID ();
						RequestSlowDown ();
					} else if (_currentTrack._forwardTrack != null && ShouldRequestSlowDown (_currentTrack._forwardTrack)) {
						_slowDownTrackID = _currentTrack._forwardTrack.transform.GetInstanceID ();
						RequestSlowDown ();
					} else {
						RequestUnslowDown ();
					}
				}
				transform.rotation = BezierTimeToRotation (time, track, movingForward);
				// The next cart is placed from the given track and time rather than this cart's
				// stored state.
				if (_attachedTrainBehind != null) {
					if (!_attachedTrainBehind._wasFrontTrainPreviousFrame) {
						float behindBezierTime = 0f;
						Track behindTrack = null;
						bool behindMovingForward = false;
						TrackBezierTimeBehind (track, time, _myRealWorldDistanceAlongTrack, _followDistance, _movingForward, true, out behindTrack, out behindBezierTime, out behindMovingForward);
						if (behindTrack != null) {
							_attachedTrainBehind.MovementParameters (behindTrack, behindBezierTime, behindMovingForward);
						}
					} else {
						_attachedTrainBehind._wasFrontTrainPreviousFrame = false;
					}
				}
				_movingForward = movingForward;
				_bezierTime = time;
				bool enteredNewTrack = false;
				// A cart with no previous piece counts as entering a new one.
				if (_currentTrack == null) {
					enteredNewTrack = true;
				} else if (track.transform.GetInstanceID () != _currentTrack.transform.GetInstanceID ()) {
					enteredNewTrack = true;
				}
				_currentTrack = track;
				_bezierTime = time;
				// Tube checks see the new piece but the per-piece flags are only reset after this.
				if (_currentTrack._loadingStation || _currentTrack._unloadingStation) {
					LoadStationBehavior (_currentTrack);
				} else {
					TransferTubeExchangeCode ();
				}
				if (enteredNewTrack) {
					_movedForwardOnThisTrack = false;
					_movedBackwardOnThisTrack = false;
					if (_myAudioSourceTransform != null) {
						_myAudioSourceTransform.SetParent (_currentTrack._myAudioRegister._myAudioTile);
						_myAudioSourceTransform.transform.position = transform.position;
						if (_myAudioSourceTransform.parent != null && _myAudioSourceTransform.parent.GetComponent<AudioFactoryTile>() == null) {
							if (_myAudioSourceTransform.GetComponent <AudioSource> () != null) {
								if (_myAudioSourceTransform.GetComponent <AudioSource> ().mute) {
									_myAudioSourceTransform.GetComponent <AudioSource> ().mute = false;
								}
							}
						}
					}
					SetFactoryForMeshes (_currentTrack._myFactory);
					_stoppedAtLoadStation = false;
					_passedFirstTube = false;
					_passedSecondTube = false;
					_passedThirdTube = false;
					_transferedOnThisTrack = false;
					if (_turnOnExpectingTransferTrackSwitch) {
						_turnOnExpectingTransferTrackSwitch = false;
						_expectingTransfer = true;
					}
					_onInitialSpawnedTrack = false;
				}
			} else {
				// Backward mirror of the forward case, with the same ordering of placement, checks
				// and reset.
				_movedBackwardOnThisTrack = true;
				if (time < 0.5f) {
					transform.position = Vector3.Lerp (PositionFromBezierTime (time * 2f, track._directionArrows [0].transform.position, track._directionArrows [1].transform.position, track._directionArrows [2].transform.position), transform.position, 0.7f);
				} else {
					transform.position = Vector3.Lerp (PositionFromBezierTime ((time - 0.5f) * 2f, track._directionArrows [2].transform.position, track._directionArrows [3].transform.position, track._directionArrows [4].transform.position), transform.position, 0.7f);
				}
				if (_currentTrack != null) {
					if (ShouldRequestSlowDown (_currentTrack)) {
						_slowDownTrackID = _currentTrack.transform.GetInstanceID ();
						RequestSlowDown ();
					} else if (_currentTrack._forwardTrack != null && ShouldRequestSlowDown (_currentTrack._forwardTrack)) {
						_slowDownTrackID = _currentTrack._forwardTrack.transform.GetInstanceID ();
						RequestSlowDown ();
					} else {
						RequestUnslowDown ();
					}
				}
				transform.rotation = BezierTimeToRotation (time, track, movingForward);
				if (_attachedTrainBehind != null) {
					if (!_attachedTrainBehind._wasFrontTrainPreviousFrame) {
						float behindBezierTime = 0f;
						Track behindTrack = null;
						bool behindMovingForward = false;
						TrackBezierTimeBehind (track, time, _myRealWorldDistanceAlongTrack, _followDistance, _movingForward, true, out behindTrack, out behindBezierTime, out behindMovingForward);
						if (behindTrack != null) {
							_attachedTrainBehind.MovementParameters (behindTrack, behindBezierTime, behindMovingForward);
						}
					} else {
						_attachedTrainBehind._wasFrontTrainPreviousFrame = false;
					}
				}
				_movingForward = movingForward;
				_bezierTime = time;
				bool enteredNewTrack = false;
				if (_currentTrack == null) {
					enteredNewTrack = true;
				} else if (track.transform.GetInstanceID () != _currentTrack.transform.GetInstanceID ()) {
					enteredNewTrack = true;
				}
				_currentTrack = track;
				_bezierTime = time;
				if (_currentTrack._loadingStation || _currentTrack._unloadingStation) {
					LoadStationBehavior (_currentTrack);
				} else {
					TransferTubeExchangeCode ();
				}
				if (enteredNewTrack) {
					_movedForwardOnThisTrack = false;
					_movedBackwardOnThisTrack = false;
					if (_myAudioSourceTransform != null) {
						_myAudioSourceTransform.SetParent (_currentTrack._myAudioRegister._myAudioTile);
						_myAudioSourceTransform.transform.position = transform.position;
						if (_myAudioSourceTransform.parent != null && _myAudioSourceTransform.parent.GetComponent<AudioFactoryTile>() == null) {
							if (_myAudioSourceTransform.GetComponent <AudioSource> () != null) {
								if (_myAudioSourceTransform.GetComponent <AudioSource> ().mute) {
									_myAudioSourceTransform.GetComponent <AudioSource> ().mute = false;
								}
							}
						}
					}
					SetFactoryForMeshes (_currentTrack._myFactory);
					_stoppedAtLoadStation = false;
					_passedFirstTube = false;
					_passedSecondTube = false;
					_passedThirdTube = false;
					if (_turnOnExpectingTransferTrackSwitch) {
						_turnOnExpectingTransferTrackSwitch = false;
						_expectingTransfer = true;
					}
					_transferedOnThisTrack = false;
					_onInitialSpawnedTrack = false;
				}
			}
		}
		// Same flip handling as at the end of Movement.
		if (_requiresReparent && !_swapDelay) {
			if (_modelHolderTransform != null) {
				_requiresReparent = false;
				ApplyFlip ();
			}
		} else {
			if (_swapDelay) {
				_swapDelay = false;
			}
		}
	}

	void ColliderListLength1 (Collider col)
	{
	}

	/// <summary>
	/// Quadratic Bézier point by nested linear blends; at time 0.5 it gives 0.25 p0 + 0.5 p1 + 0.25
	/// p2.
	/// </summary>
	public Vector3 PositionFromBezierTime (float time, Vector3 p0, Vector3 p1, Vector3 p2)
	{
		var m1 = 1f - time;
		return m1 * (m1 * p0 + time * p1) + time * (m1 * p1 + time * p2);
	}

	/// <summary>
	/// Tears down the objects the cart owns outside its hierarchy and unregisters it. Shared
	/// effects are only destroyed when the cart has no neighbours. The cart is removed from its
	/// piece's TrackIDHolder and queued for removal in the TrainManager instead of being taken out
	/// of _trainDict here.
	/// </summary>
	private void OnDestroy ()
	{
		if (_attachedTrainBehind == null && _attachedTrainInFront == null) {
			DestroyParticles ();
		}
		// Successive marker strings are written to the camera's DragSelecter as each teardown step
		// finishes.
		Camera.main.transform.GetComponent<DragSelecter> ()._removeMCTest = "f";
		if (_modelHolderTransform != null) {
			Destroy (_modelHolderTransform.gameObject);
		}
		Camera.main.transform.GetComponent<DragSelecter> ()._removeMCTest = "g";
		if (_materialHolderTransform != null) {
			Destroy (_materialHolderTransform.gameObject);
		}
		Camera.main.transform.GetComponent<DragSelecter> ()._removeMCTest = "h";
		if (_myContainer != null) {
			if (_myContainer._myUpParticle != null) {
				Destroy (_myContainer._myUpParticle.gameObject);
			}
			Camera.main.transform.GetComponent<DragSelecter> ()._removeMCTest = "i";
			if (_myContainer._myDownParticle != null) {
				Destroy (_myContainer._myDownParticle.gameObject);
			}
		}
		Camera.main.transform.GetComponent<DragSelecter> ()._removeMCTest = "j";
		if (_myAudioSourceTransform != null) {
			Destroy (_myAudioSourceTransform.gameObject);
		}
		Camera.main.transform.GetComponent<DragSelecter> ()._removeMCTest = "k";
		if (_currentTrack != null) {
			Camera.main.transform.GetComponent<DragSelecter> ()._removeMCTest = "l";
			// Removal from the piece's holder needs a TrackIDHolder on the piece.
			_currentTrack.transform.GetComponent <TrackIDHolder> ().RemoveTrain (transform.GetInstanceID ());
			Camera.main.transform.GetComponent<DragSelecter> ()._removeMCTest = "m";
		}

		Camera.main.transform.GetComponent<TrainManager> ()._trainDictRemoveRequesters.Add (transform.GetInstanceID (), this);
		Camera.main.transform.GetComponent<DragSelecter> ()._removeMCTest = "onDestroy";
		if (_myAudioSourceTransform2 != null) {
			Destroy (_myAudioSourceTransform2.gameObject);
		}
	}

	/// <summary>
	/// Blends between the rotations of the five direction arrows, one quarter of the piece per
	/// pair; e.g. t = 0.6 blends arrows 2 and 3 at (0.6 - 0.5) × 4 = 0.4.
	/// </summary>
	public Quaternion BezierTimeToRotation (float time, Track track, bool movingForward)
	{
		if (movingForward) {
			if (time < 0.25f) {
				return Quaternion.Lerp (track._directionArrows [0].transform.rotation, track._directionArrows [1].transform.rotation, time * 4f);
			} else if (time < 0.5f) {
				return Quaternion.Lerp (track._directionArrows [1].transform.rotation, track._directionArrows [2].transform.rotation, (time - 0.25f) * 4f);
			} else if (time < 0.75f) {
				return Quaternion.Lerp (track._directionArrows [2].transform.rotation, track._directionArrows [3].transform.rotation, (time - 0.5f) * 4f);
			}
			return Quaternion.Lerp (track._directionArrows [3].transform.rotation, track._directionArrows [4].transform.rotation, (time - 0.75f) * 4f);
		}
		// Backward travel uses the same quarters, with each arrow rotation multiplied by the
		// constant hm before blending.
		var hm = new Quaternion (0, 10000000000000000000f, 0, 1f);
		if (time < 0.25f) {
			return Quaternion.Lerp (track._directionArrows [0].transform.rotation * hm, track._directionArrows [1].transform.rotation * hm, time * 4f);
		} else if (time < 0.5f) {
			return Quaternion.Lerp (track._directionArrows [1].transform.rotation * hm, track._directionArrows [2].transform.rotation * hm, (time - 0.25f) * 4f);
		} else if (time < 0.75f) {
			return Quaternion.Lerp (track._directionArrows [2].transform.rotation * hm, track._directionArrows [3].transform.rotation * hm, (time - 0.5f) * 4f);
		}
		return Quaternion.Lerp (track._directionArrows [3].transform.rotation * hm, track._directionArrows [4].transform.rotation * hm, (time - 0.75f) * 4f);
	}

	/// <summary>
	/// Builds the lookup keys for the current frame: the piece's _trackTypePlusRotValue, then P and
	/// the frame for position, or rotVal and the frame for rotation. With prefix S and frame 12 the
	/// keys are SP12 and SF12, so position keys do not depend on direction.
	/// </summary>
	void BuildStrings (string rotVal)
	{
		// Setting Length to 0 clears the buffers so each call starts fresh.
		sbPos.Length = 0;
		sbRot.Length = 0;
		sbPos.Append (_currentTrack._trackTypePlusRotValue);
		sbRot.Append (_currentTrack._trackTypePlusRotValue);

		sbPos.Append ("P");
		sbPos.Append (_currentTrackFrame);
		sbRot.Append (rotVal);
		sbRot.Append (_currentTrackFrame);
	}

	/// <summary>
	/// Frame-table step: moves speed frames along the piece and reads position (relative to the
	/// piece) and rotation from the baked dictionaries. Overflow past either end carries over onto
	/// the neighbouring piece, turning the direction around on a reversed join. The dictionaries
	/// must hold every key built, since the indexer throws for a missing one.
	/// </summary>
	public void GetNextPosRotFromTrack (int speed, int trackFrame, Track currentTrack)
	{
		if (_movingForward) {
			
			// Advances from the given frame, not from _currentTrackFrame, so trailing carts can
			// pass their own frame in.
			nextFrame = trackFrame + speed;

			if (antiGC0 = nextFrame < currentTrack._frameCount) {
				_currentTrackFrame = nextFrame;
				BuildStrings ("F");
				transform.position = _trackDataManager._posDict[sbPos.ToString ()] + currentTrack.transform.position;
				transform.rotation = _trackDataManager._rotDict[sbRot.ToString ()];
			} else {
				if (antiGC1 = currentTrack._forwardTrack != null) {
					if (antiGC2 = !currentTrack._forwardTrackFacesOppositeDirection) {
						// Same-direction carry: 100 frames, frame 95 and speed 10 give 105, so
						// frame 5 on the next piece.
						_currentTrackFrame = nextFrame - currentTrack._frameCount;
						currentTrack = currentTrack._forwardTrack;
						_currentTrack = currentTrack;
						BuildStrings ("F");
						transform.position = _trackDataManager._posDict[sbPos.ToString ()] + currentTrack.transform.position;
						transform.rotation = _trackDataManager._rotDict[sbRot.ToString ()];
					} else {
						// Reversed carry counts from the far end: 105 on a 100-frame piece into a
						// 100-frame piece gives 100 - 1 - 5 = 94, now moving backward.
						_currentTrackFrame = currentTrack._forwardTrack._frameCount - 1 - (nextFrame - currentTrack._frameCount);
						currentTrack = currentTrack._forwardTrack;
						_currentTrack = currentTrack;
						_movingForward = false;
						BuildStrings ("B");
						transform.position = _trackDataManager._posDict[sbPos.ToString ()] + currentTrack.transform.position;
						transform.rotation = _trackDataManager._rotDict[sbRot.ToString ()];
					}
				} else {
					// No piece ahead: the chain reverses and no pose is read this step.
					ReverseMovingDirection ();
				}
			}
		} else {
			nextFrame = trackFrame - speed;

			if (antiGC0 = nextFrame > -1) {
				_currentTrackFrame = nextFrame;
				BuildStrings ("B");
				transform.position = _trackDataManager._posDict[sbPos.ToString ()] + currentTrack.transform.position;
				transform.rotation = _trackDataManager._rotDict[sbRot.ToString ()];
			} else {
				if (antiGC1 = currentTrack._backTrack != null) {
					if (antiGC2 = !currentTrack._backTrackFacesOppositeDirection) {
						// Same-direction carry backwards: -3 into a 100-frame piece gives 97.
						_currentTrackFrame = currentTrack._backTrack._frameCount + nextFrame;
						currentTrack = currentTrack._backTrack;
						_currentTrack = currentTrack;
						BuildStrings ("B");
						transform.position = _trackDataManager._posDict[sbPos.ToString ()] + currentTrack.transform.position;
						transform.rotation = _trackDataManager._rotDict[sbRot.ToString ()];
					} else {
						// Reversed carry backwards: -3 gives 2 on the new piece, now moving
						// forward.
						_currentTrackFrame = -nextFrame - 1;
						currentTrack = currentTrack._backTrack;
						_currentTrack = currentTrack;
						_movingForward = true;
						BuildStrings ("F");
						transform.position = _trackDataManager._posDict[sbPos.ToString ()] + currentTrack.transform.position;
						transform.rotation = _trackDataManager._rotDict[sbRot.ToString ()];
					}
				} else {
					ReverseMovingDirection ();
				}
			}
		}
	}

	/// <summary>
	/// Frame-table step for the lead cart: ramps frame speed, moves the lead with
	/// GetNextPosRotFromTrack and places the cart behind _trainTrailFrameDistance frames back, on
	/// this piece or the one behind.
	/// </summary>
	public void MovementRedo ()
	{

		if (_movingForward) {
			// Adds one frame of speed every sixth call until _maxFrameSpeed.
			if (_currentFrameSpeed < _maxFrameSpeed) {
				_currentSpeedTickUpCount++;
				if (_currentSpeedTickUpCount > _increaseSpeedFrameRate) {
					_currentSpeedTickUpCount = 0;
					_currentFrameSpeed++;
				}
			}

			GetNextPosRotFromTrack (_currentFrameSpeed, _currentTrackFrame, _currentTrack);
			if (_attachedTrainBehind != null) {
				
				// E.g. at frame 80 with a gap of 60 the cart behind goes to frame 20 of the same
				// piece.
				if (_currentTrackFrame >= _trainTrailFrameDistance) {
					_attachedTrainBehind.MovementParamatersRedo (_currentTrack, _currentTrackFrame - _trainTrailFrameDistance, _movingForward, _currentFrameSpeed);

				} else {
					if (_currentTrack._backTrackFacesOppositeDirection) {
						_attachedTrainBehind.MovementParamatersRedo (_currentTrack._backTrack, _trainTrailFrameDistance - _currentTrackFrame, !_movingForward, _currentFrameSpeed);
					} else {
						// At frame 20 the cart behind goes onto the back piece: with 100 frames it
						// gets 100 - 60 + 20 = 60.
						_attachedTrainBehind.MovementParamatersRedo (_currentTrack._backTrack, _currentTrack._backTrack._frameCount - _trainTrailFrameDistance + _currentTrackFrame, _movingForward, _currentFrameSpeed);
					}
				}
			}
		} else {

			if (_currentFrameSpeed < _maxFrameSpeed) {
				_currentSpeedTickUpCount++;
				if (_currentSpeedTickUpCount > _increaseSpeedFrameRate) {
					_currentSpeedTickUpCount = 0;
					_currentFrameSpeed++;
				}
			}
			GetNextPosRotFromTrack (_currentFrameSpeed, _currentTrackFrame, _currentTrack);
			if (_attachedTrainBehind != null) {
				// Moving backward the gap is measured from the piece end, frame count minus
				// current frame.
				int track2index = _currentTrack._frameCount - _currentTrackFrame;
				if (track2index >= _trainTrailFrameDistance) {
					_attachedTrainBehind.MovementParamatersRedo (_currentTrack, track2index + _trainTrailFrameDistance, !_movingForward, _currentFrameSpeed);
				} else {
					if (_currentTrack._forwardTrackFacesOppositeDirection) {
						_attachedTrainBehind.MovementParamatersRedo (_currentTrack._forwardTrack, _currentTrack._forwardTrack._frameCount - track2index, _movingForward, _currentFrameSpeed);
					} else {
						_attachedTrainBehind.MovementParamatersRedo (_currentTrack._forwardTrack, _trainTrailFrameDistance - track2index, !_movingForward, _currentFrameSpeed);
					}
				}
			}
		}
	}

	/// <summary>
	/// Frame-table placement for a trailing cart: moves it from the given frame and recurses to the
	/// next cart using the frame it was given, mirroring MovementRedo.
	/// </summary>
	public void MovementParamatersRedo (Track track, int trackFrame, bool movingForward, int speed)
	{
		if (movingForward) {
			GetNextPosRotFromTrack (speed, trackFrame, track);
			
			if (_attachedTrainBehind != null) {
				// Same trailing-frame arithmetic as in MovementRedo, applied to the frame passed
				// in.
				if (trackFrame >= _trainTrailFrameDistance) {
					_attachedTrainBehind.MovementParamatersRedo (track, trackFrame - _trainTrailFrameDistance, movingForward, speed);

				} else {
					if (track._backTrackFacesOppositeDirection) {
						_attachedTrainBehind.MovementParamatersRedo (track._backTrack, _trainTrailFrameDistance - trackFrame, !movingForward, speed);
					} else {
						_attachedTrainBehind.MovementParamatersRedo (track._backTrack, track._backTrack._frameCount - _trainTrailFrameDistance + trackFrame, movingForward, speed);
					}
				}
			}
		} else {


			GetNextPosRotFromTrack (speed, trackFrame, track);
			if (_attachedTrainBehind != null) {
				int track2index = track._frameCount - trackFrame;
				if (track2index >= _trainTrailFrameDistance) {
					_attachedTrainBehind.MovementParamatersRedo (track, track2index + _trainTrailFrameDistance, !movingForward, speed);
				} else {
					if (track._forwardTrackFacesOppositeDirection) {
						_attachedTrainBehind.MovementParamatersRedo (track._forwardTrack, track._forwardTrack._frameCount - track2index, movingForward, speed);
					} else {
						_attachedTrainBehind.MovementParamatersRedo (track._forwardTrack, _trainTrailFrameDistance - track2index, !movingForward, speed);
					}
				}
			}
		}
	}

	/// <summary>
	/// Moves the container's item plane towards a height matching the fill level, in steps of
	/// _riseLowerSpeed × delta. Two passes with different targets run each call, and heights are
	/// compared in hundredths so the plane rests once it is within that rounding. The plane's
	/// renderer is hidden while it sits below _minPlaneHeight.
	/// </summary>
	public void FillUpVisual ()
	{
		// First target: fraction of the maximum height; 2 of 4 with max 2 gives 1.0, ID 100.
		desiredHeightIDTemp = ConvertToIntID((_myContainer._itemAmount * _maxPlaneHeight) / _myContainer._maxItemAmount);
		// Compares with the cached y, not the plane's actual position.
		currentHeightIDTemp = ConvertToIntID(_setVectorCache.y);
		if (currentHeightIDTemp < desiredHeightIDTemp) {
			_setVectorCache.y += Time.deltaTime * _riseLowerSpeed;
			_itemPlane.localPosition = _setVectorCache;
		} else if (currentHeightIDTemp > desiredHeightIDTemp) {
			_setVectorCache.y -= Time.deltaTime * _riseLowerSpeed;
			_itemPlane.localPosition = _setVectorCache;
		}

		// Second target blends from _minPlaneHeight - 0.01 to _maxPlaneHeight; with min 0, 2 of 4
		// gives 0.995, ID 99.
		desiredHeightIDTemp = ConvertToIntID (Mathf.Lerp (_minPlaneHeight - 0.01f, _maxPlaneHeight, (float)_myContainer._itemAmount / (float)_myContainer._maxItemAmount));
		currentHeightIDTemp = ConvertToIntID (_itemPlane.localPosition.y);
		if (currentHeightIDTemp < desiredHeightIDTemp) {
			_setVectorCache.y += Time.deltaTime * _riseLowerSpeed;
			_itemPlane.localPosition = _setVectorCache;
		} else if (currentHeightIDTemp > desiredHeightIDTemp) {
			_setVectorCache.y -= Time.deltaTime * _riseLowerSpeed;
			_itemPlane.localPosition = _setVectorCache;
		}

		// Only when _togglesPlaneRenderer is set; it reads the renderer on the plane's first
		// child.
		if (_togglesPlaneRenderer) {
			if (_itemPlane.localPosition.y < _minPlaneHeight) {
				_itemPlane.transform.GetChild (0).GetComponent <MeshRenderer> ().enabled = false;
			} else {
				_itemPlane.transform.GetChild (0).GetComponent <MeshRenderer> ().enabled = true;
			}
		}
	}

	/// <summary>
	/// Truncates towards zero into hundredths: 0.995 gives 99 and -0.005 gives 0.
	/// </summary>
	public int ConvertToIntID (float value)
	{
		return (int)(value * 100);
	}
}
