/*
 * Links a tube between one input endpoint and one output endpoint, each a conveyor slot, a
 * standalone container or a track, and moves item counts between them. Awake probes a sphere in
 * front of each location transform, keeps the first acceptable collider, stores the endpoint kind
 * as the string "conveyor", "container" or "track" and registers the tube with that endpoint.
 * Outside callers then drive transfers through TransferRequest, TransferRequestConveyorManager,
 * QueryInput or QueryOutput, which read what the input offers and what the output can take. When
 * neither end is a container, the tube's own BasicContainer acts as a buffer. TurnOff and
 * OnDestroy undo the registrations.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Endpoint kind strings are compared literally throughout, so a new endpoint kind needs its own
/// case in every switch and every if below.
/// </summary>
public class TransferTubeSimple : MonoBehaviour {


	//This category tells what tubes should keep track of.  
	public bool _underGroundTube;


	public Vector3 _setParticleVector = Vector3.zero;
	public bool _outputDisplaysParticle;
	public bool _inputDisplaysParticle;


	/// <summary>
	/// Its _myAudioTile becomes the parent of box particles in SetTransferTypeInput and
	/// SetTransferTypeOutput, and their sound and particles only play while that tile's GameObject
	/// is active.
	/// </summary>
	public AudioRegister _myAudioRegister;


	//The new axis direction things
	public Transform _inputLocationTransform;
	/// <summary>
	/// Probe points are this transform's position plus its forward vector, one unit ahead; the
	/// input side uses _inputLocationTransform the same way.
	/// </summary>
	public Transform _outputLocationTransform;
	/// <summary>
	/// Shown while the tube is off and hidden while it is on, by the _isOn setter.
	/// </summary>
	public GameObject _offModel;

	//All the logistics related things.
	public LayerMask _conveyorMask;
	/// <summary>
	/// Only the first entry of a conveyor trigger's _myItems is read, as the box sitting in the
	/// slot; a slot with no entries offers and accepts nothing.
	/// </summary>
	public ConveyorTrigger _inputConveyor;
	public ConveyorTrigger _outputConveyor;
	/// <summary>
	/// Layers hit by a 40 unit upward ray from the tube, used to find the ConveyorManagerRunner
	/// that conveyor-linked tubes register with.
	/// </summary>
	public LayerMask _findFactoryCeilingMask;
	public LayerMask _containerMask;
	/// <summary>
	/// The input container lists this tube in its _outputTransferTubeList and the output container
	/// in its _inputTransferTubeList; TurnOff and OnDestroy remove those entries.
	/// </summary>
	public BasicContainerStandalone _inputContainer;
	public BasicContainerStandalone _outputContainer;
	public LayerMask _trackMask;
	/// <summary>
	/// A track holds up to three tube slots (back, middle, front); a linked tube writes itself into
	/// one of them, with a matching flag saying whether it outputs to the track.
	/// </summary>
	public Track _inputTrack;
	public Track _outputTrack;
	/// <summary>
	/// Buffer for transfers that have no container at either end; fetched from this GameObject in
	/// Awake and assumed present by the transfer and query methods.
	/// </summary>
	private BasicContainer _myContainer; //It is a tube container now.


	/// <summary>
	/// Both branches store the value and ask any linked containers to rebalance; the only
	/// difference is the off model, which is hidden when on and shown when off.
	/// </summary>
	public bool _isOn{
		get{ return _onValue;}
		set{ if(value == true){
				_onValue = value;
				if(_inputContainer != null){
					_inputContainer.CreateEquillibrium();
				}
				if(_outputContainer != null){
					_outputContainer.CreateEquillibrium();
				}
				if(_offModel != null){
					_offModel.gameObject.SetActive(false);
				}
			}else{
				_onValue = value;
				if(_inputContainer != null){
					_inputContainer.CreateEquillibrium();
				}
				if(_outputContainer != null){
					_outputContainer.CreateEquillibrium();
				}
				if(_offModel != null){
					_offModel.gameObject.SetActive(true);
				}
			}
		}
	}
	/// <summary>
	/// Backing value for _isOn; writing it directly skips the rebalancing and model toggling done
	/// by the setter.
	/// </summary>
	public bool _onValue = true;
	/// <summary>
	/// Empty when no endpoint was found; TurnOff resets both kinds to empty, which also stops a
	/// later OnDestroy from unregistering again.
	/// </summary>
	public string _inputType = string.Empty;
	public string _outputType = string.Empty;
	private Vector3 _inputLocation;
	private Vector3 _outputLocation;
	/// <summary>
	/// Not assigned in this class; while a train field is null, every track availability query
	/// returns 0 and every track transfer does nothing.
	/// </summary>
	public Train _inputTrain;
	public Train _outputTrain;
	/// <summary>
	/// The track flags also gate conveyor hits in SetInput and SetOutput; the container flags gate
	/// only containers.
	/// </summary>
	public bool _allowsTrackInput = true;
	public bool _allowsContainerInput = true;
	public bool _allowsTrackOutput = true;
	public bool _allowsContainerOutput = true;
	/// <summary>
	/// Found by the upward ray in SetInput or SetOutput and kept until replaced, so it can stay set
	/// from an earlier probe when a later ray finds nothing.
	/// </summary>
	private ConveyorManagerRunner _myRunner;

	/// <summary>
	/// _myMesh is registered in Awake for tubes that are not underground; all three meshes are
	/// destroyed in OnDestroy.
	/// </summary>
	public TrainMesh _myMesh;
	public TrainMesh _aoPlane;
	public TrainMesh _dirtPlane;


	/// <summary>
	/// Read only in Awake; if both are true, only the output is probed.
	/// </summary>
	public bool _onlySetsOutput;
	public bool _onlySetsInput;

	public GameObject _testSphere;

	/// <summary>
	/// A track is accepted only when its _trackTypeInt equals this value.
	/// </summary>
	public int _desiredTrackType;


	/// <summary>
	/// Probe radii per side; a value of 0 or less falls back to the shared _castForInputOutputSize,
	/// so 0 for the output size gives a 0.3 sphere.
	/// </summary>
	public float _castForOutputSize = 0.0f;
	public float _castForInputSize = 0.0f;
	public float _castForInputOutputSize = 0.3f;

	//allows transporters to check these things and increment skip numbers.

	public int _currentSkipNumber;
	/// <summary>
	/// Counter and limit for SkipNumberAllowsTransfer, which lets one transfer through every
	/// _skipNumber + 1 calls.
	/// </summary>
	public int _skipNumber;
	public bool _hasSkipEveryOption = true;
	public bool _bradRequestTransferTest;



	/// <summary>
	/// Probing comes before switching on so the _isOn setter rebalances the containers that were
	/// just linked.
	/// </summary>
	public void TurnOn(){
		SetInputAndOutput ();
		_isOn = true;	

	}
	/// <summary>
	/// Unregisters the tube from each endpoint kind it holds, clears both kinds and switches off.
	/// </summary>
	public void TurnOff(){
		if(_inputType == "container" && _inputContainer != null){
			int placenumber = 0;
			foreach(TransferTubeSimple ttc in _inputContainer._outputTransferTubeList){
				// Matching is by the transform's instance ID, so placenumber ends at this tube's
				// index in the container's list.
				if(ttc.transform.GetInstanceID() == this.transform.GetInstanceID()){
					break;
				}else{
					placenumber++;
				}
			}
			_inputContainer._outputTransferTubeList.RemoveAt(placenumber);
		}
		// Input conveyors are queued in the runner's removal dictionary, while output conveyors
		// below are removed from _transferTubeSimpleDict at once.
		if(_inputType == "conveyor" && _myRunner != null){
			_myRunner._transferTubeSimpleDictRemove.Add(transform.GetInstanceID(), this);
		}
		// Tracks without exactly three check points only use the middle slot; with three, the slot
		// is found by the same distance test as SetInput and SetOutput, so an unmoved tube clears
		// the slot it took.
		if(_inputType == "track" && _inputTrack._transferTubeCheckTransforms.Count != 3){
			_inputTrack._middleTube = null;
			_inputTrack._middleTubeOutput = false;
		}else if(_inputType == "track"){
			float dist1 = Vector3.Distance(transform.position, _inputTrack._transferTubeCheckTransforms[0].position);
			float dist2 = Vector3.Distance(transform.position, _inputTrack._transferTubeCheckTransforms[1].position);
			float dist3 = Vector3.Distance(transform.position, _inputTrack._transferTubeCheckTransforms[2].position);
			// Each end point is compared only with the middle point and the back test runs first:
			// distances 2, 5 and 1 pick the back slot.
			if(dist1 < dist2){
				_inputTrack._backTube = null;
				_inputTrack._backTubeOutput = false;
			}else if(dist3 < dist2){
				_inputTrack._frontTube = null;
				_inputTrack._frontTubeOutput = false;
			}else{
				_inputTrack._middleTube = null;
				_inputTrack._middleTubeOutput = false;
			}
		}




		// After the link is removed, both containers are asked to rebalance their surroundings.
		if(_outputType == "container"){
			if(_outputContainer != null){
				int placenumber = 0;
				foreach(TransferTubeSimple ttc in _outputContainer._inputTransferTubeList){
					if(ttc.transform.GetInstanceID() == this.transform.GetInstanceID()){
						break;
					}else{
						placenumber++;
					}
				}
				_outputContainer._inputTransferTubeList.RemoveAt(placenumber);
				_outputContainer.UpdateSurroundingEquillibriumListStart();
			}
			if(_inputContainer != null){
				_inputContainer.UpdateSurroundingEquillibriumListStart();
			}
		}
		if(_outputType == "conveyor" && _myRunner != null){
			// The key is checked first, since the tube is only registered when a runner was found
			// during probing.
			if(_myRunner._transferTubeSimpleDict.ContainsKey(transform.GetInstanceID())){
				_myRunner._transferTubeSimpleDict.Remove(transform.GetInstanceID());
			}

		}
		if(_outputType == "track" && _outputTrack._transferTubeCheckTransforms.Count != 3){
			_outputTrack._middleTube = null;
			_outputTrack._middleTubeOutput = false;
		}else if(_outputType == "track"){
			float dist1 = Vector3.Distance(transform.position, _outputTrack._transferTubeCheckTransforms[0].position);
			float dist2 = Vector3.Distance(transform.position, _outputTrack._transferTubeCheckTransforms[1].position);
			float dist3 = Vector3.Distance(transform.position, _outputTrack._transferTubeCheckTransforms[2].position);
			if(dist1 < dist2){
				_outputTrack._backTube = null;
				_outputTrack._backTubeOutput = false;
			}else if(dist3 < dist2){
				_outputTrack._frontTube = null;
				_outputTrack._frontTubeOutput = false;
			}else{
				_outputTrack._middleTube = null;
				_outputTrack._middleTubeOutput = false;
			}
		}	
		// The container fields stay set, so the _isOn setter below still rebalances the containers
		// just unlinked.
		_inputType = string.Empty;
		_outputType = string.Empty;
		_isOn = false;
	}

	private int OutputAvailable(){
		switch(_outputType){
		case "conveyor":
			if(_outputConveyor != null){
				if(_outputConveyor._myItems.Count > 0){ //there should really always be only one item in the conveyor
					Box myBox = _outputConveyor._myItems [0].GetComponent<Box>();
					if(myBox._hasItem == false){
						return 1;
					}else{
						return 0;
					}
				}else{
					return 0;
				}
			}else{
				return 0;
			}
		case "container":
			if(_outputContainer != null){
				if(_outputContainer._ItemAmount < _outputContainer._maxItemAmount ){
					return _outputContainer._maxItemAmount - _outputContainer._ItemAmount;
				}else{
					
					return 0;
				}
			}else{
				return 0;
			}
		case "track":
			if(_outputTrain != null){
				if(_outputTrain._myContainer._itemAmount < _outputTrain._myContainer._maxItemAmount ){
					return _outputTrain._myContainer._maxItemAmount - _outputTrain._myContainer._itemAmount;
				}else{
					return 0;
				}
			}else{
				return 0;
			}
		default:
			return 0;
		}
	}



	/// <summary>
	/// The buffer is fetched before probing. Tubes with _underGroundTube set skip probing and mesh
	/// registration and stay unlinked until TurnOn or a Set call links them.
	/// </summary>
	protected virtual void Awake () {


		_myContainer = transform.GetComponent<BasicContainer>();

		if(_underGroundTube == false){

			if(_onlySetsOutput){ //sometimes tubes only have one direction connection they want to check..
				SetOutput();
			}else if(_onlySetsInput){
				SetInput();
			}else{
				SetInputAndOutput();
			}

			if(_myMesh != null){
				_myMesh.RegisterMesh();
			}
		}
		
	}
	/// <summary>
	/// Scans colliders in the output sphere in the order Unity returns them; for each it tries
	/// conveyor, then container, then track, and the first accepted one ends the scan. A collider
	/// rejected as one kind is still tested as the next. _outputType is not reset first, so when
	/// nothing is accepted the previous link values stay.
	/// </summary>
	public void SetOutput(){
		_outputLocation = _outputLocationTransform.transform.position + _outputLocationTransform.transform.forward;

		float soverlap = 0.0f;
		if(_castForOutputSize > 0.0f){
			soverlap = _castForOutputSize;
		}else{
			soverlap = _castForInputOutputSize;
		}
		// The three masks are combined so one overlap query finds every endpoint kind.
		Collider[] hitColliders = Physics.OverlapSphere(_outputLocation, soverlap, _conveyorMask | _containerMask | _trackMask);
		int i = 0;
		while (i < hitColliders.Length) {
			ConveyorTrigger getConn = hitColliders[i].transform.GetComponent<ConveyorTrigger>();

			if(getConn != null && _allowsTrackOutput){
				_outputType = "conveyor";

				_outputConveyor = getConn;
			
				RaycastHit insideFactory;
				//add a raycast here to grab the factory manager..
				if(Physics.Raycast(transform.position, Vector3.up, out insideFactory, 40.0f, _findFactoryCeilingMask)){
					// Only a runner on the first collider the ray hits within 40 units is taken.
					ConveyorManagerRunner findRunner = insideFactory.transform.GetComponent<ConveyorManagerRunner>();
					if(findRunner != null){
						_myRunner = findRunner;
					}
				}

				// ContainsKey guards the Add, since Dictionary.Add throws on a duplicate key.
				if(_myRunner!= null && !_myRunner._transferTubeSimpleDict.ContainsKey(transform.GetInstanceID() )){
					_myRunner._transferTubeSimpleDict.Add(transform.GetInstanceID(), this );
				}
				break;
			}
			BasicContainerStandalone cont2 = hitColliders[i].transform.GetComponent<BasicContainerStandalone>();
			// Containers that force items onward cannot be an output, and a container already
			// listing this tube is skipped so the tube is never added twice.
			if(cont2 != null && _allowsContainerOutput && cont2._forcesItemsToOtherContainers == false){
				bool canConnect = true;
				foreach(TransferTubeSimple ttc in cont2._inputTransferTubeList){
					if(ttc.transform.GetInstanceID() == this.transform.GetInstanceID()){
						canConnect = false;
						break;
					}
				}

				// Directional containers accept the tube only within 20 degrees of their back: the
				// vector from container to tube is compared with the container's negative forward.
				if(cont2._onlyAllowConnectionsFromMyForwardVector){
					if( Vector3.Angle(transform.position - cont2.transform.position, -cont2.transform.forward) > 20.0f){
						canConnect = false;
					}
				}


				// A farm container still ends the scan but sets no output, so this scan leaves the
				// tube without a new output link.
				if(canConnect){
					if(cont2._farmContainer == false){
							_outputType = "container";
							_outputContainer = cont2;
							_outputContainer._inputTransferTubeList.Add(this);
					}
					break;
				}
			}
			Track tr = hitColliders[i].transform.GetComponent<Track>();

			// CheckForTrackUpdate is called on a track whose _setupTracks is false before its
			// check points are used for slot choice.
			if(tr != null && _allowsTrackOutput && tr._trackTypeInt == _desiredTrackType){
				
				if(tr._transferTubeCheckTransforms.Count > 0){
					_outputType = "track";

					_outputTrack = tr;
					if(!_outputTrack._setupTracks){
						_outputTrack.CheckForTrackUpdate();
					}
					// With three check points the tube takes the back, front or middle slot by
					// distance and flags it as an output; otherwise it takes the middle slot.
					if(tr._transferTubeCheckTransforms.Count == 3){
						float dist1 = Vector3.Distance(transform.position, _outputTrack._transferTubeCheckTransforms[0].position);
						float dist2 = Vector3.Distance(transform.position, _outputTrack._transferTubeCheckTransforms[1].position);
						float dist3 = Vector3.Distance(transform.position, _outputTrack._transferTubeCheckTransforms[2].position);
						if(dist1 < dist2){
							_outputTrack._backTube = this;
							_outputTrack._backTubeOutput = true;
						}else if(dist3 < dist2){
							_outputTrack._frontTube = this;
							_outputTrack._frontTubeOutput = true;
						}else{
							_outputTrack._middleTube = this;
							_outputTrack._middleTubeOutput = true;
						}
						
					}else{
						_outputTrack._middleTube = this;
						_outputTrack._middleTubeOutput = true;
					}

					break;
				}

			}

			i++;
		}
		//run an equillibrium calculator on inputcontainer and or output container if they both exist.... 
		//only check if these containers have attributes that do weird things through tubes..
		if(_inputType == "container" && _outputType == "container"){
			// With containers at both ends, a forcing container pushes its items on, the input
			// side being tested first; otherwise the input container rebalances its surroundings.
			if(_inputContainer != null && _outputContainer != null){
				if(_inputContainer._forcesItemsToOtherContainers){
					_inputContainer.ForceItemsToOtherContainers();
				}else if(_outputContainer._forcesItemsToOtherContainers){
					_outputContainer.ForceItemsToOtherContainers();
				}else{
					//it's the normal thing.
					_inputContainer.UpdateSurroundingEquillibriumListStart();
				}
			}

		}

	}
	/// <summary>
	/// Mirror of SetOutput for the input sphere, with three differences: containers marked
	/// _itemSucker are refused instead of forcing ones, farm containers are accepted, and track
	/// slots are flagged as not output. The container records the tube in its
	/// _outputTransferTubeList, since items leave the container through it.
	/// </summary>
	public void SetInput(){
		
			_inputLocation = _inputLocationTransform.transform.position + _inputLocationTransform.transform.forward;

		float soverlap = 0.0f;
		if(_castForInputSize > 0.0f){
			soverlap = _castForInputSize;
		}else{
			soverlap = _castForInputOutputSize;
		}

		Collider[] hitColliders = Physics.OverlapSphere(_inputLocation, soverlap, _conveyorMask | _containerMask | _trackMask);
		int i = 0;
		while (i < hitColliders.Length) {
			ConveyorTrigger getConn = hitColliders[i].transform.GetComponent<ConveyorTrigger>();

			if(getConn != null && _allowsTrackInput){
				_inputType = "conveyor";
				_inputConveyor = getConn;
			
				RaycastHit insideFactory;
				//add a raycast here to grab the factory manager..
				if(Physics.Raycast(transform.position, Vector3.up, out insideFactory, 40.0f, _findFactoryCeilingMask)){
					ConveyorManagerRunner findRunner = insideFactory.transform.GetComponent<ConveyorManagerRunner>();
					if(findRunner != null){
						_myRunner = findRunner;
					}
				}

				if(_myRunner != null &&!_myRunner._transferTubeSimpleDict.ContainsKey(transform.GetInstanceID()  )){
					_myRunner._transferTubeSimpleDict.Add(transform.GetInstanceID(), this );
				}

				break;
			}
			BasicContainerStandalone cont2 = hitColliders[i].transform.GetComponent<BasicContainerStandalone>();
			if(cont2 != null && _allowsContainerInput && cont2._itemSucker == false){
				bool canConnect = true;
				foreach(TransferTubeSimple ttc in cont2._outputTransferTubeList){
					if(ttc.transform.GetInstanceID() == this.transform.GetInstanceID()){
						canConnect = false;
						break;
					}
				}
				if(cont2._onlyAllowConnectionsFromMyForwardVector){
					if( Vector3.Angle(transform.position - cont2.transform.position, -cont2.transform.forward) > 20.0f){
						canConnect = false;
					}
				}
				if(canConnect){
					_inputType = "container";
					_inputContainer = cont2;
					_inputContainer._outputTransferTubeList.Add(this);
					break;
				}
			}
			Track tr = hitColliders[i].transform.GetComponent<Track>();
			if(tr != null && _allowsTrackInput && tr._trackTypeInt == _desiredTrackType){
				if(tr._transferTubeCheckTransforms.Count > 0){
					_inputType = "track";
					
					_inputTrack = tr;
					if(!_inputTrack._setupTracks){
						_inputTrack.CheckForTrackUpdate();
					}

					// Same slot choice as SetOutput, but the chosen slot gets its Output flag set
					// to false for the input side.
					if(tr._transferTubeCheckTransforms.Count == 3){
						float dist1 = Vector3.Distance(transform.position, _inputTrack._transferTubeCheckTransforms[0].position);
						float dist2 = Vector3.Distance(transform.position, _inputTrack._transferTubeCheckTransforms[1].position);
						float dist3 = Vector3.Distance(transform.position, _inputTrack._transferTubeCheckTransforms[2].position);
						if(dist1 < dist2){
							_inputTrack._backTube = this;
							_inputTrack._backTubeOutput = false;
						}else if(dist3 < dist2){
							_inputTrack._frontTube = this;
							_inputTrack._frontTubeOutput = false;
						}else{
							_inputTrack._middleTube = this;
							_inputTrack._middleTubeOutput = false;
						}
						
					}else{
						_inputTrack._middleTube = this;
						_inputTrack._middleTubeOutput = false;
					}

					break;
				}
			}
			
			i++;
		}
		//run an equillibrium calculator on inputcontainer and or output container if they both exist.... 
		//only check if these containers have attributes that do weird things through tubes..
		if(_inputType == "container" && _outputType == "container"){
			if(_inputContainer != null && _outputContainer != null){
				if(_inputContainer._forcesItemsToOtherContainers){
					_inputContainer.ForceItemsToOtherContainers();
				}else if(_outputContainer._forcesItemsToOtherContainers){
					_outputContainer.ForceItemsToOtherContainers();
				}else{
					//it's the normal thing.
					_inputContainer.UpdateSurroundingEquillibriumListStart();
				}
			}
		

		}
	}
	/// <summary>
	/// Runs the input probe before the output probe; each probe and this method end with the same
	/// container-pair check, so on this path it can run up to three times.
	/// </summary>
	public virtual void SetInputAndOutput(){
		SetInput();
		SetOutput();

		if(_inputType == "container" && _outputType == "container"){
			if(_inputContainer != null && _outputContainer != null){
				if(_inputContainer._forcesItemsToOtherContainers){
					_inputContainer.ForceItemsToOtherContainers();
				}else if(_outputContainer._forcesItemsToOtherContainers){
					_outputContainer.ForceItemsToOtherContainers();
				}else{
					//it's the normal thing.
					_inputContainer.UpdateSurroundingEquillibriumListStart();
				}
			}

		}
	}
	/// <summary>
	/// Unlike TurnOff, the container lookups skip null entries and remove only when this tube is
	/// found, and track slots are cleared wherever they point at this tube rather than chosen by
	/// distance.
	/// </summary>
	void OnDestroy(){

		if(_inputType == "container" || _outputType == "container" ){
			if(_inputContainer != null){
				int placenumber = 0;
				bool proceed = false;
				foreach(TransferTubeSimple ttc in _inputContainer._outputTransferTubeList){
					if(ttc != null && ttc.transform.GetInstanceID() == this.transform.GetInstanceID()){
						proceed = true;
						break;
					}else{
						placenumber++;
					}
				}
				if(proceed == true){
					_inputContainer._outputTransferTubeList.RemoveAt(placenumber);
				}

			}
			if(_outputContainer != null){
				int placenumber = 0;
				bool proceed = false;
				foreach(TransferTubeSimple ttc in _outputContainer._inputTransferTubeList){
					if(ttc != null && ttc.transform.GetInstanceID() == this.transform.GetInstanceID()){
						proceed = true;
						break;
					}else{
						placenumber++;
					}
				}
				if(proceed == true){
					_outputContainer._inputTransferTubeList.RemoveAt(placenumber);
				}
				_outputContainer.UpdateSurroundingEquillibriumListStart();
			}
			if(_inputContainer != null){
				_inputContainer.UpdateSurroundingEquillibriumListStart();
			}

		}
		// Both conveyor directions go to the runner's deferred removal dictionary here;
		// Dictionary.Add throws if this ID is already queued.
		if(_inputType == "conveyor" || _outputType == "conveyor" ){
			if(_myRunner != null ){
				_myRunner._transferTubeSimpleDictRemove.Add(transform.GetInstanceID(), this );

				
			}
		}

		if(_inputType == "track"){
			if(_inputTrack != null){
				if(_inputTrack._backTube != null){
					if(_inputTrack._backTube.transform.GetInstanceID() == this.transform.GetInstanceID()){
						_inputTrack._backTube = null;
						_inputTrack._backTubeOutput = false;
					}
				}

				if(_inputTrack._middleTube != null){
					if(_inputTrack._middleTube.transform.GetInstanceID() == this.transform.GetInstanceID()){
						_inputTrack._middleTube = null;
						_inputTrack._middleTubeOutput = false;
					}
				}

				if(_inputTrack._frontTube != null){
					if(_inputTrack._frontTube.transform.GetInstanceID() == this.transform.GetInstanceID()){
						_inputTrack._frontTube = null;
						_inputTrack._frontTubeOutput = false;
					}
				}
			}
		}
		if(_outputType == "track"){
			if(_outputTrack != null){
				if(_outputTrack._backTube != null){
					if(_outputTrack._backTube.transform.GetInstanceID() == this.transform.GetInstanceID()){
						_outputTrack._backTube = null;
						_outputTrack._backTubeOutput = false;
					}
				}
				
				if(_outputTrack._middleTube != null){
					if(_outputTrack._middleTube.transform.GetInstanceID() == this.transform.GetInstanceID()){
						_outputTrack._middleTube = null;
						_outputTrack._middleTubeOutput = false;
					}
				}
				
				if(_outputTrack._frontTube != null){
					if(_outputTrack._frontTube.transform.GetInstanceID() == this.transform.GetInstanceID()){
						_outputTrack._frontTube = null;
						_outputTrack._frontTubeOutput = false;
					}
				}
			}
		}	
		// The mesh pieces are released last, after every endpoint link has been cleared.
		if(_myMesh != null){
			_myMesh.DestroyMe();
		}
		if(_dirtPlane != null){
			_dirtPlane.DestroyMe();
		}
		if(_aoPlane != null){
			_aoPlane.DestroyMe();
		}
	}





	/// <summary>
	/// Counts this call and returns true once the counter passes _skipNumber, then restarts from 0:
	/// with _skipNumber 2, calls return false, false, true; with 0, every call returns true.
	/// </summary>
	public bool SkipNumberAllowsTransfer(){ //and increment the skip number;
		_currentSkipNumber++;
		if(_currentSkipNumber > _skipNumber){
			_currentSkipNumber = 0;
			return true;
		}else{
			return false;
		}
	}
	/// <summary>
	/// Resets the counter so the next transfer waits a full cycle of the new value.
	/// </summary>
	public void SetSkipNumber(int value){
		_currentSkipNumber = 0;
		_skipNumber = value;
	}



	/// <summary>
	/// Moves items in one step. With no container at either end, the buffer absorbs the mismatch
	/// between the input amount and the output space; otherwise the smaller of the two moves
	/// straight across, with particle effects set on both ends.
	/// </summary>
	public void TransferRequest(string itemTypeRequested = ""){ //for when each tube is only tugging on the first box type item.
		if(_isOn){
			if(_inputType != "container" && _outputType != "container" ){
				string inputType = string.Empty;
				// inputType comes back even when the requested type does not match, in which case
				// the amount is 0.
				int inputItemAmount = AmountInputItemAvailable(out inputType, itemTypeRequested);
				// With nothing at the input, the buffer's type stands in, so buffered items can
				// still move out.
				if(inputType == string.Empty){
					inputType = _myContainer._singleItemType;
				}
				int outputItemAvailable = AmountOutputSpaceAvailable(inputType);
				// The output has room beyond the input, so the input is taken whole and the buffer
				// tops up the rest. Example: input 3, space 10, buffer 4 sends 7 and empties the
				// buffer; with buffer 9, the buffer drops to 2 and 10 are sent.
				if(outputItemAvailable > inputItemAmount){
					ReduceItemAmountInput(inputItemAmount);
					int storeOutput = outputItemAvailable;
					outputItemAvailable -= inputItemAmount;//guarenteed to be more than 0 in this case
					if(outputItemAvailable > _myContainer._itemAmount ){
						inputItemAmount += _myContainer._itemAmount;
						_myContainer._itemAmount = 0; //set to 0
						IncreaseItemAmountOutput(inputItemAmount, inputType);

					}else{
						_myContainer._itemAmount -= outputItemAvailable;
						IncreaseItemAmountOutput(storeOutput, inputType);	
					}
				}else if(outputItemAvailable < inputItemAmount){
					IncreaseItemAmountOutput(outputItemAvailable, inputType);
					//line this up for the transfer tube that goes to the other structure

					int emptySpaces = _myContainer._maxItemAmount - _myContainer._itemAmount;
					int inputLeftover = inputItemAmount - outputItemAvailable;
					if(emptySpaces >= inputLeftover){//the input is way bigger here than the output.. 
						_myContainer._itemAmount += inputLeftover;
						ReduceItemAmountInput(inputItemAmount); //all the input has been reduced!
					}else{
						_myContainer._itemAmount += emptySpaces;
						ReduceItemAmountInput(outputItemAvailable + emptySpaces);
					}

				}else{
					//output is exactly equillibriumn
					ReduceItemAmountInput(outputItemAvailable);
					IncreaseItemAmountOutput(outputItemAvailable, inputType); //this increases the outputItemAvailable by the amount.
				}

			}else{
				// With a container at either end the buffer is not used.
				string inputType = string.Empty;
				int inputItemAmount = AmountInputItemAvailable(out inputType, itemTypeRequested);
				if(inputType == string.Empty && _myContainer != null){
					inputType = _myContainer._singleItemType;
				}

				if(inputType != string.Empty){ //just need to make sure type is not empty

					int outputItemAvailable = AmountOutputSpaceAvailable(inputType);
					//so if the itemtype is actually wrong this doesn't happen...
					//forces the setting of the input and output type on track situations, 
					//NOT ON thE conveyor and containers because they handle their own situation..
					if(outputItemAvailable > 0){
						// Particle effects are set up only when something can move; then the
						// smaller of input amount and free space moves, for example 12 available
						// and 5 free moves 5.
						SetTransferTypeInput(inputType);
						SetTransferTypeOutput(inputType);
						if(outputItemAvailable > inputItemAmount){
							ReduceItemAmountInput(inputItemAmount);
							IncreaseItemAmountOutput(inputItemAmount, inputType);
						}else{
		
							ReduceItemAmountInput(outputItemAvailable);
							IncreaseItemAmountOutput(outputItemAvailable, inputType);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Same as TransferRequest, except that container-linked transfers also need
	/// SkipNumberAllowsTransfer to return true, so with _skipNumber n only one of every n + 1
	/// qualifying calls moves anything.
	/// </summary>
	public void TransferRequestConveyorManager(string itemTypeRequested = ""){
		if(_isOn){
			if(_inputType != "container" && _outputType != "container" ){
				string inputType = string.Empty;
				int inputItemAmount = AmountInputItemAvailable(out inputType, itemTypeRequested);
				if(inputType == string.Empty){
					inputType = _myContainer._singleItemType;
				}
				int outputItemAvailable = AmountOutputSpaceAvailable(inputType);
				if(outputItemAvailable > inputItemAmount){
					ReduceItemAmountInput(inputItemAmount);
					int storeOutput = outputItemAvailable;
					outputItemAvailable -= inputItemAmount;//guarenteed to be more than 0 in this case
					if(outputItemAvailable > _myContainer._itemAmount ){
						inputItemAmount += _myContainer._itemAmount;
						_myContainer._itemAmount = 0; //set to 0
						IncreaseItemAmountOutput(inputItemAmount, inputType);
						
						
					}else{
						_myContainer._itemAmount -= outputItemAvailable;
						IncreaseItemAmountOutput(storeOutput, inputType);	
					}
				}else if(outputItemAvailable < inputItemAmount){
					IncreaseItemAmountOutput(outputItemAvailable, inputType);
					//line this up for the transfer tube that goes to the other structure
					
					int emptySpaces = _myContainer._maxItemAmount - _myContainer._itemAmount;
					int inputLeftover = inputItemAmount - outputItemAvailable;
					if(emptySpaces >= inputLeftover){//the input is way bigger here than the output.. 
						_myContainer._itemAmount += inputLeftover;
						ReduceItemAmountInput(inputItemAmount); //all the input has been reduced!
					}else{
						_myContainer._itemAmount += emptySpaces;
						ReduceItemAmountInput(outputItemAvailable + emptySpaces);
					}
					
				}else{
					//output is exactly equillibriumn
					ReduceItemAmountInput(outputItemAvailable);
					IncreaseItemAmountOutput(outputItemAvailable, inputType); //this increases the outputItemAvailable by the amount.
				}
				
				
				
			}else{
				string inputType = string.Empty;
				int inputItemAmount = AmountInputItemAvailable(out inputType, itemTypeRequested);
				if(inputType == string.Empty && _myContainer != null){
					inputType = _myContainer._singleItemType;
				}
				
				if(inputType != string.Empty){ //just need to make sure type is not empty
					
					int outputItemAvailable = AmountOutputSpaceAvailable(inputType);
					//so if the itemtype is actually wrong this doesn't happen...
					//forces the setting of the input and output type on track situations, 
					//NOT ON thE conveyor and containers because they handle their own situation..
					if(outputItemAvailable > 0){
						// The skip counter advances only on calls that reach here, meaning the
						// input type is known and the output space is above 0.
						if(outputItemAvailable > inputItemAmount){
	
							//only do a transfer if the current skip number allows us too..
							if(SkipNumberAllowsTransfer()){//it's no problem for this to do it when the items are zero because it
								//doesn't do anything in that case other than increment the skip number..
								SetTransferTypeInput(inputType);
								SetTransferTypeOutput(inputType);
								ReduceItemAmountInput(inputItemAmount);
								IncreaseItemAmountOutput(inputItemAmount, inputType);

							}

							
						}else{
							
							if(SkipNumberAllowsTransfer()){//it's no problem for this to do it when the items are zero because it
								//doesn't do anything in that case other than increment the skip number..
								SetTransferTypeInput(inputType);
								SetTransferTypeOutput(inputType);
								ReduceItemAmountInput(outputItemAvailable);
								IncreaseItemAmountOutput(outputItemAvailable, inputType);
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Prepares the input end for a visible transfer: the first box on a conveyor gets a particle
	/// of the item type with _particleTake false, reparented under the audio tile with a 0.65
	/// lifetime; a train gets _particleTake true.
	/// </summary>
	private void SetTransferTypeInput(string type){
		switch(_inputType){ //This is reversed, this is the input!!!
		case "conveyor":
			if(_inputConveyor != null && _inputConveyor._myItems.Count > 0){
				_inputConveyor._myItems[0].GetComponent<Box>()._particleType = type;
					_inputConveyor._myItems[0].GetComponent<Box>()._particleTake = false;//false here too!
				
				_inputConveyor._myItems[0].GetComponent<Box>().SetBoxParticle();
				_inputConveyor._myItems[0].GetComponent<Box>().SetParticlePosition();
							if(_inputConveyor._myItems[0].GetComponent<Box>()._currentBoxParticle != null){

							_inputConveyor._myItems[0].GetComponent<Box>()._currentBoxParticle._lifeTimeCurrent = 0.65f; 
							_inputConveyor._myItems[0].GetComponent<Box>()._currentBoxParticle.transform.SetParent(_myAudioRegister._myAudioTile); 
							// Sound and particles play only while the audio tile is active;
							// otherwise the particle is just reparented.
							if(_myAudioRegister._myAudioTile.gameObject.activeSelf){
								_inputConveyor._myItems[0].GetComponent<Box>()._currentBoxParticle.transform.GetComponent<AudioSource>().Play();
								_inputConveyor._myItems[0].GetComponent<Box>()._currentBoxParticle.gameObject.SetActive(true);
								_inputConveyor._myItems[0].GetComponent<Box>()._currentBoxParticle._myParticleSystem.Play();
							}

				}
			}
			break;
		case "track":
			if(_inputTrain != null){
				_inputTrain._particleType = type;
				_inputTrain._particleTake = true;
			}
			break;
		}
		
	}
	/// <summary>
	/// Output counterpart of SetTransferTypeInput, with the take flags the other way round: the
	/// conveyor box gets true and the train false.
	/// </summary>
	private void SetTransferTypeOutput(string type){
		switch(_outputType){
		case "conveyor":
			if(_outputConveyor != null && _outputConveyor._myItems.Count > 0){
				_outputConveyor._myItems[0].GetComponent<Box>()._particleType = type;
				_outputConveyor._myItems[0].GetComponent<Box>()._particleTake = true; //this does not get changed by the action of the other thing..
				_outputConveyor._myItems[0].GetComponent<Box>().SetBoxParticle();
				_outputConveyor._myItems[0].GetComponent<Box>().SetParticlePosition();
				if(_outputConveyor._myItems[0].GetComponent<Box>()._currentBoxParticle != null){
					
					_outputConveyor._myItems[0].GetComponent<Box>()._currentBoxParticle._lifeTimeCurrent = 0.65f; 
					_outputConveyor._myItems[0].GetComponent<Box>()._currentBoxParticle.transform.SetParent(_myAudioRegister._myAudioTile); 
					if(_myAudioRegister._myAudioTile.gameObject.activeSelf){
						_outputConveyor._myItems[0].GetComponent<Box>()._currentBoxParticle.transform.GetComponent<AudioSource>().Play();
						_outputConveyor._myItems[0].GetComponent<Box>()._currentBoxParticle.gameObject.SetActive(true);
						_outputConveyor._myItems[0].GetComponent<Box>()._currentBoxParticle._myParticleSystem.Play();
					}


				}

			}
			break;
		case "track":
			if(_outputTrain != null){
				_outputTrain._particleType = type;
				_outputTrain._particleTake = false;

			}
			break;
		}
	}
	/// <summary>
	/// A zero amount changes nothing. A conveyor input empties its single box whatever the amount;
	/// containers and trains lose exactly amount, and the train also records it in _transferAmount.
	/// </summary>
	private void ReduceItemAmountInput(int amount){
		if(amount != 0){
			switch(_inputType){
			case "conveyor":
				if(_inputConveyor != null && _inputConveyor._myItems.Count > 0){
					Box myBox = _inputConveyor._myItems[0].GetComponent<Box>();
					if(myBox._hasItem){
						myBox.ChangeResourcePlane(false, string.Empty);
					}
				}
				break;
			case "container":
				if(_inputContainer != null){
					_inputContainer._ItemAmount = _inputContainer._ItemAmount - amount;
				}
				break;
			case "track":
				if(_inputTrain != null){
					_inputTrain._transferAmount = amount;
					_inputTrain._myContainer._itemAmount = _inputTrain._myContainer._itemAmount - amount;
				}
				break;
			}
		}
	}
	/// <summary>
	/// A zero amount changes nothing. A conveyor output fills its single box with itemType whatever
	/// the amount; containers and trains gain amount and take on itemType, and the train records
	/// the amount in _transferAmount.
	/// </summary>
	private void IncreaseItemAmountOutput(int amount, string itemType){
		if(amount != 0){
			switch(_outputType){
			case "conveyor":
				if(_outputConveyor != null && _outputConveyor._myItems.Count > 0){
					Box myBox = _outputConveyor._myItems[0].GetComponent<Box>();
					myBox.ChangeResourcePlane(true, itemType);
				}
				break;
			case "container":
				if(_outputContainer != null){
					_outputContainer._singleItemType = itemType;
					_outputContainer._ItemAmount = _outputContainer._ItemAmount + amount;
				}
				break;
			case "track":
				if(_outputTrain != null){
					_outputTrain._transferAmount = amount;
					_outputTrain._myContainer._itemAmount = _outputTrain._myContainer._itemAmount + amount;
					_outputTrain._myContainer._singleItemType = itemType;
				}
				break;
			}
		}
	}




	/// <summary>
	/// With no container at either end, the buffer's free room counts when its type matches or it
	/// has none; for example 7 free in the buffer and 20 free in the output train give 27. With a
	/// container end, only the output space counts.
	/// </summary>
	public int TrackRequestTotalOutputSpaceAvailable(string itemType){ //this is the amount that all the pipes between the two trains and their empty space total
		if(_inputType != "container" && _outputType != "container" ){
			int returnAmount = 0;
			if(_myContainer._singleItemType == itemType || _myContainer._singleItemType == string.Empty ){
				returnAmount += _myContainer._maxItemAmount - _myContainer._itemAmount; //disadvantage here since there are three pipe scenarios, while you only consider nearest pipe
			}
			returnAmount += AmountOutputSpaceAvailable(itemType);
			return returnAmount;
		}else{
			return AmountOutputSpaceAvailable(itemType); //uses the up to to the container output..
		}
	}
	/// <summary>
	/// Buffer items count when the buffer holds itemType or no type was requested, then the input's
	/// offer is added; with a container end only the input counts.
	/// </summary>
	public int TrackRequestTotalAmountContained(string itemType){
		if(_inputType != "container" && _outputType != "container" ){
			int returnAmount = 0;
			if(_myContainer._singleItemType == itemType || itemType == string.Empty ){
				returnAmount += _myContainer._itemAmount; //disadvantage here since there are three pipe scenarios, while you only consider nearest pipe
			}
			string returnItemType = string.Empty;
			returnAmount += AmountInputItemAvailable(out returnItemType, itemType);
			return returnAmount;
		}else{
			string returnItemType = string.Empty;
			return AmountInputItemAvailable(out returnItemType, itemType);
			
		}
	}

	/// <summary>
	/// Returns what the input can give: 1 for a filled conveyor box, the whole container network's
	/// contained count, or the train's load. containedItemType is set whenever something is there,
	/// even when it does not match itemTypeRequested and 0 is returned; an empty request matches
	/// any type.
	/// </summary>
	public int AmountInputItemAvailable(out string containedItemType, string itemTypeRequested = ""){ 
		containedItemType = string.Empty;
		switch(_inputType){
		case "conveyor":
			if(_inputConveyor != null && _inputConveyor._myItems.Count>0){ //added this fix for when there isn't a box there
				Box myBox = _inputConveyor._myItems[0].GetComponent<Box>();
				if(myBox._hasItem){
					containedItemType = myBox._itemType;
					if(itemTypeRequested == string.Empty){
						return 1;
					}else{
						if(myBox._itemType == itemTypeRequested){
							return 1;
						}
					}
				}
			}
			break;
		case "container":
			// A container needs both a non-zero network count and a known type to offer anything.
			if(_inputContainer != null && _inputContainer._totalNetworkContainedItems > 0 && _inputContainer._singleItemType != string.Empty){ //this is what does the containers, calculates the networks of containers instead of only doing the input one
				containedItemType = _inputContainer._singleItemType;
				if(itemTypeRequested == string.Empty){
					return _inputContainer._totalNetworkContainedItems;
				}else{
					if(_inputContainer._singleItemType == itemTypeRequested){
						return _inputContainer._totalNetworkContainedItems;
					}
				}
			}
			break;
		case "track":
			if(_inputTrain != null && _inputTrain._myContainer._itemAmount > 0){
				containedItemType = _inputTrain._myContainer._singleItemType;
				if(itemTypeRequested == string.Empty){
					return _inputTrain._myContainer._itemAmount;
				}else{
					if(_inputTrain._myContainer._singleItemType == itemTypeRequested){
						return _inputTrain._myContainer._itemAmount;
					}
				}
			}
			break;
		}
		return 0;
	}
	/// <summary>
	/// For tracks the train's type is returned even when the train is empty; the other kinds need
	/// content first.
	/// </summary>
	public string GetItemTypeToTransfer(){ //conveyors, containers, tracks are covered..
		switch(_inputType){
		case "conveyor":
			if(_inputConveyor != null && _inputConveyor._myItems.Count > 0){
				Box myBox = _inputConveyor._myItems[0].GetComponent<Box>();
				if(myBox._hasItem){
					return myBox._itemType;
				}
			}
			break;
		case "container":
			if(_inputContainer != null && _inputContainer._totalNetworkContainedItems > 0 && _inputContainer._singleItemType != string.Empty ){ //should contain item type
				return _inputContainer._singleItemType;
			}
			break;
		case "track":
			if(_inputTrain != null){
				
				return _inputTrain._myContainer._singleItemType;
					
			}
			break;
		}
		return string.Empty;
	}
	/// <summary>
	/// Returns room at the output: 1 for an empty conveyor box whatever the type, the container
	/// network's free storage, or the train's free load. A container or train with no type yet
	/// accepts any type, and an empty request skips the type check.
	/// </summary>
	public int AmountOutputSpaceAvailable(string itemTypeRequested = ""){
		switch(_outputType){
		case "conveyor":
			if(_outputConveyor != null && _outputConveyor._myItems.Count>0){
				Box myBox = _outputConveyor._myItems[0].GetComponent<Box>();
				if(myBox._hasItem == false){
					return 1;
				}
			}
			break;
		case "container":
			if(_outputContainer != null){
					if(itemTypeRequested == string.Empty){ //it uses the application of the limiters throughout the entire network of pipes
						return _outputContainer._totalNetworkStorage - _outputContainer._totalNetworkContainedItems;
					}else{
						if(_outputContainer._singleItemType == itemTypeRequested || _outputContainer._singleItemType == string.Empty){
							return _outputContainer._totalNetworkStorage - _outputContainer._totalNetworkContainedItems;
						}
					}
			}
			break;
		case "track":
			if(_outputTrain != null){
					if(itemTypeRequested == string.Empty){
						return _outputTrain._myContainer._maxItemAmount - _outputTrain._myContainer._itemAmount;
					}else{
						if(_outputTrain._myContainer._singleItemType == itemTypeRequested || _outputTrain._myContainer._singleItemType == string.Empty){
							return _outputTrain._myContainer._maxItemAmount - _outputTrain._myContainer._itemAmount;
						}
					}
			}
			break;
		}
		return 0;
	}
	/// <summary>
	/// Does nothing while the buffer is full, even for container inputs that bypass it. callLevel
	/// marks nested calls, and only the outermost call, at 0, goes on to QueryOutput.
	/// </summary>
	public virtual void QueryInput(int callLevel = 0){

		if(_myContainer._itemAmount < _myContainer._maxItemAmount){ 
			switch(_inputType){
			case "conveyor":
				if(_inputConveyor != null && _inputConveyor._myItems.Count > 0){
					Box myBox = _inputConveyor._myItems[0].GetComponent<Box>();
					if(myBox._hasItem){
						// One item per call; the buffer adopts the box's type without comparing it
						// to what it already holds.
						_myContainer._itemAmount ++;
						_myContainer._singleItemType = myBox._itemType;
						myBox.ChangeResourcePlane(false, string.Empty);
						
					}
				}
				if(callLevel == 0 && _myContainer._itemAmount > 0){
					QueryOutput();
				}
				break;
			case "container":
				// Container inputs skip the buffer and feed the output directly; for container and
				// train outputs the amount is the smaller of the input's items and the output's
				// free room, so 9 items and 4 free moves 4.
				if(_inputContainer._ItemAmount > 0 ){
					switch(_outputType){
					case "conveyor":
						if(_outputConveyor != null && _outputConveyor._myItems.Count > 0){
							Box myBox = _outputConveyor._myItems[0].GetComponent<Box>();
							if(myBox._hasItem == false){
								_inputContainer._ItemAmount --;
								myBox.ChangeResourcePlane(true, _inputContainer._singleItemType);
								
							}
						}
						break;
					case "container":
						if(_outputContainer != null && _outputContainer._ItemAmount < _outputContainer._maxItemAmount){
							// Types are compatible when they match or either side has no type yet.
							if(_outputContainer._singleItemType == _inputContainer._singleItemType || _outputContainer._singleItemType == string.Empty || _inputContainer._singleItemType == string.Empty){
								int inputLeftover = _inputContainer._ItemAmount;
								int emptySpaces = _outputContainer._maxItemAmount - _outputContainer._ItemAmount;
								int decrement = Mathf.Min(inputLeftover, emptySpaces);
								//the item value in the output can't be incremented or the regulation is overly exceeded..
								_outputContainer._ItemAmount += decrement;
								_inputContainer._ItemAmount -= decrement;
							}
						}
						break;
					case "track":
						if(_outputTrain != null && _outputTrain._myContainer._itemAmount < _outputTrain._myContainer._maxItemAmount){
							if(_outputTrain._myContainer._singleItemType == _inputContainer._singleItemType ||  _outputTrain._myContainer._singleItemType == string.Empty){
								int inputLeftover = _inputContainer._ItemAmount;
								int emptySpaces = _outputTrain._myContainer._maxItemAmount - _outputTrain._myContainer._itemAmount;
								int decrement = Mathf.Min(inputLeftover, emptySpaces);
								_outputTrain._myContainer._itemAmount += decrement;
								_inputContainer._ItemAmount -= decrement;
							}
						}
						break;
					}
				}
				break;
			case "track":
				// Pulls one item per nested call while the types agree, until the train is empty
				// or the buffer is full, so the nesting depth is bounded by the buffer's free
				// room.
				if(_inputTrain != null && _inputTrain._myContainer._itemAmount > 0){
					if(_inputTrain._myContainer._singleItemType == _myContainer._singleItemType || _myContainer._singleItemType == string.Empty ){
						_myContainer._itemAmount ++;
						_inputTrain._myContainer._itemAmount --;
						_myContainer._singleItemType = _inputTrain._myContainer._singleItemType;
						//better call it again, in track cases because it takes time, and want to get things flowing at max for a transfer tube..
						QueryInput(callLevel + 1);
					}
				}
				if(callLevel == 0 && _myContainer._itemAmount > 0){
					QueryOutput();
				}
				break;
			}

		}
	}

	private string OutputType(){
		return string.Empty;
	}
	/// <summary>
	/// Pushes toward the output. For conveyor and track outputs an empty buffer is refilled through
	/// QueryInput(0) first; container outputs are fed straight from the input.
	/// </summary>
	public void QueryOutput(){


		switch(_outputType){
		case "conveyor":
			if(_outputConveyor != null){
				// Trace with an empty buffer and a loaded input box: QueryInput(0) pulls 1 item
				// and calls QueryOutput, which places it, so the buffer is back at 0 and the check
				// below skips.
				if(_myContainer._itemAmount == 0){
					QueryInput(0);
				}
				if(_myContainer._itemAmount > 0){
					if(_outputConveyor._myItems.Count > 0){ //there wasn't a box there yet..
						Box myBox = _outputConveyor._myItems[0].GetComponent<Box>();
						if(myBox._hasItem == false){
							_myContainer._itemAmount --;
							myBox.ChangeResourcePlane(true, _myContainer._singleItemType);
						}	
					}
				}
				
			}
			break;
		case "container":
			if(_outputContainer != null && _outputContainer._ItemAmount < _outputContainer._maxItemAmount){
				switch(_inputType){
				case "conveyor":
					if(_inputConveyor != null && _inputConveyor._myItems.Count > 0){
						Box myBox = _inputConveyor._myItems[0].GetComponent<Box>();
						if(myBox._hasItem){
							// Adds one item per call from the conveyor box and does not set the
							// container's type.
							_outputContainer._ItemAmount ++;
							myBox.ChangeResourcePlane(false, string.Empty);
						}
					}
					break;
				case "container":
					if(_inputContainer != null && _inputContainer._ItemAmount > 0){
						if(_outputContainer._singleItemType == _inputContainer._singleItemType || _outputContainer._singleItemType == string.Empty || _inputContainer._singleItemType == string.Empty){
							int inputLeftover = _inputContainer._ItemAmount;
							int emptySpaces = _outputContainer._maxItemAmount - _outputContainer._ItemAmount;
							int decrement = Mathf.Min(inputLeftover, emptySpaces);
							_outputContainer._ItemAmount += decrement;
							_inputContainer._ItemAmount -= decrement;
							
						}
					}

					break;
				case "track":
					if(_inputTrain != null && _inputTrain._myContainer._itemAmount > 0){
						if(_inputTrain._myContainer._singleItemType == _outputContainer._singleItemType || _outputContainer._singleItemType == string.Empty ){
							// The container takes the train's type; the amount moved is the
							// smaller of its free room and the train's load, so 8 free and 3
							// loaded moves 3.
							_outputContainer._singleItemType = _inputTrain._myContainer._singleItemType;
							int inputLeftover = _outputContainer._maxItemAmount - _outputContainer._ItemAmount;
							int emptySpaces = _inputTrain._myContainer._itemAmount;
							int decrement = Mathf.Min(inputLeftover, emptySpaces);
							_inputTrain._myContainer._itemAmount -= decrement;
							_outputContainer._ItemAmount += decrement;
							
						}
					}
					break;
				}
			}
			break;
		case "track":
			if(_outputTrain != null){
				if(_myContainer._itemAmount == 0){
					QueryInput(0);
				}
				// One item per call while the train has room and the types agree; the nested
				// QueryOutput repeats this and may refill the buffer again, so one call can move
				// many items one by one from the input train to the output train.
				if(_myContainer._itemAmount > 0 && _outputTrain._myContainer._itemAmount < _outputTrain._myContainer._maxItemAmount){
					if(_outputTrain._myContainer._singleItemType == _myContainer._singleItemType || _outputTrain._myContainer._singleItemType == string.Empty){
						_myContainer._itemAmount--;
						_outputTrain._myContainer._itemAmount++;
						_outputTrain._myContainer._singleItemType = _myContainer._singleItemType;
						QueryOutput(); //call it again to save time
					}
				}
				
			}
			break;
		}
	}
}
