/*
 * Keeps a graph of neighbouring water pipes and works out which pipes can reach a water source.
 * Each pipe starts on a delayed, two-stage schedule. First it finds nearby pipes with physics
 * overlap queries and links them both ways in `_surroundingPipes` and `_surroundingDictionaryIDS`,
 * then it enables edge objects and half-pipe spot flags. At least two frames later it floods a
 * connected value through the graph. Depth-first walks share a visited dictionary keyed by
 * transform instance ID, so each pipe is entered once. They decide reachability and then collect
 * capacity users and suppliers by root object. Destroying a pipe unlinks it, hides its edges and
 * rechecks what remains.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class WaterPipe : MonoBehaviour {
	/// <summary>
	/// Set by DiscoverUtilitySuppliersAndUsersInitiate on every capacity user of a network, to the
	/// first supplier found or to null when there is none.
	/// </summary>
	public UtilityCapacitySupplier _knownCapacitySupplier;
	/// <summary>
	/// Above zero, the pipe is registered as a capacity user under its root's instance ID. At zero,
	/// only the connection flag matters to DetermineWaterConnectionActive.
	/// </summary>
	public int _capacityRequirement;
	public GameObject _noWaterBillboard;
	public Transform _halfPipeCollidersParent;
	public LayerMask _wallMask;
	public LayerMask _waterPipeMask;

	public PowerConsumer _myPowerConsumer;
	public bool _halfPipe;
	/// <summary>
	/// Instance ID of the nearest neighbour's transform, chosen by SetPipeFacingIntoForHalfPipe and
	/// compared with transform.GetInstanceID() elsewhere.
	/// </summary>
	public int _halfPipeFacingIntoID;

	/// <summary>
	/// Keys are world positions times 10, rounded, so positions that agree to about 0.1 units share
	/// a key. For example, (1.04, 0, 2.96) becomes (10, 0, 30).
	/// </summary>
	public Dictionary<IntCoordinates3, bool> _halfPipeSpots = new Dictionary<IntCoordinates3, bool>(); // true if there's a half pipe there
	public Dictionary<IntCoordinates3, Transform> _halfPipeSpotTransforms = new Dictionary<IntCoordinates3, Transform>();
	public bool _dead = false;
	/// <summary>
	/// Marks a source. CheckConnected stops with true when it meets one as a neighbour, and
	/// StartFunction floods true outward from it.
	/// </summary>
	public bool _immediateConnectWaterSupply;

	public bool _connectedWaterSupply = false;
	// optimization for mid game, not used (doesn't really matter for WaterPipe, Power is another story)
	public bool _connectedWaterUser;

	/// <summary>
	/// The next four fields serve the coroutine query. The initiating pipe counts open and resolved
	/// branches, and the query ends when the two counts match or when the cache turns true.
	/// </summary>
	public int _branchesInConsideration;
	public int _branchesResolved;
	public bool _connectedWaterSupplyCache;
	public bool _requestingCheckConnected;

	public bool _playerCreated;

	public bool _initialized;

	/// <summary>
	/// The coroutine floods only step into neighbours whose stamp is older than the current one.
	/// </summary>
	public float _timestampConnectivityCheck;


	/// <summary>
	/// AwakeFunction's sphere search links building-to-plain and plain-to-plain pairs, but never
	/// two building pipes.
	/// </summary>
	public bool _buildingPipe = true;

	/// <summary>
	/// Read by TurnOnPipeEdge to place the edge child at 0.7 instead of 0.35 along local z.
	/// </summary>
	public bool _pushBackPipeEdgesForMyBuilding = true;

	/// <summary>
	/// Mirrors _surroundingPipes for constant-time membership tests. The values are always 0 and
	/// only the keys are read.
	/// </summary>
	public Dictionary<int, int> _surroundingDictionaryIDS = new Dictionary<int, int>(); // int is the InstanceID
	/// <summary>
	/// An entry is deactivated and removed when the keyed pipe is removed through
	/// RemovePipeFromSurrounding or destroyed.
	/// </summary>
	Dictionary<int, GameObject> _pipeEdgeRecord = new Dictionary<int, GameObject>(); // all of the edges that this pipe has shut off, the key is the InstanceID of the pipe that this pipe had shut off 
    public List<GameObject> _pipeEdges = new List<GameObject>();

	/// <summary>
	/// Filled once by SetPipeEdges, with keys rounded at the same ×10 scale as the half-pipe spots.
	/// </summary>
	Dictionary<IntCoordinates3, GameObject> _vectorToPipeEdge = new Dictionary<IntCoordinates3, GameObject>();

	/// <summary>
	/// Probe offsets in local space. They are used by AwakeFunction for sphere searches and by
	/// ReachesFactoryWall.
	/// </summary>
	public List<Vector3> _findWaterPipeLocations = new List<Vector3>();


	public List<WaterPipe> _surroundingPipes = new List<WaterPipe>();

	/// <summary>
	/// Edges on neighbours that BuildingPipeAddEdges turned on. OnDestroy hides them again.
	/// </summary>
	private List<GameObject> _foundSurroundingPipeEdges = new List<GameObject>();


	public bool _playerMade;

	public bool _factoryWaterPipe;

	public GameObject _testSphere;
	public PowerConsumerAC _myAC;
	public ScaffoldingCheck _myScaffolding;


	/// <summary>
	/// The next two fields drive the staged start: AwakeFunction runs once, then StartFunction runs
	/// on a later frame.
	/// </summary>
	private bool _executedAwake;
	private int _invokeCallFrame;


	/// <summary>
	/// Integer grid key. Equals compares all three components, and == and != both route through
	/// Equals.
	/// </summary>
	public struct IntCoordinates3 
	{
		public int x, y, z;
		
		public IntCoordinates3(int vX, int vY, int vZ) 
		{
			x = vX;
			y = vY;
			z = vZ;
		}

		public override bool Equals(object obj) 
		{
			if (!(obj is IntCoordinates3)) 
			{
				return false;
			}
			
			IntCoordinates3 coordinates = (IntCoordinates3) obj;
			return x == coordinates.x &&
				y == coordinates.y &&
					z == coordinates.z;
		}
		
		// OverOP == 
		public static bool operator ==(IntCoordinates3 a, IntCoordinates3 b) { return a.Equals(b); }

		// OverOP !=
		public static bool operator !=(IntCoordinates3 a, IntCoordinates3 b) { return !a.Equals(b); }
	}

	/// <summary>
	/// Fills the spots only while the dictionary is empty, so repeat calls never hit a duplicate
	/// Add. Every child position starts as false.
	/// </summary>
	public void JustSetHalfPipeSpots () {
		if (_halfPipeCollidersParent != null && _halfPipeSpots.Count == 0) {
			WaterPipe.IntCoordinates3 tempCoords = new WaterPipe.IntCoordinates3();
			foreach (Transform spot in _halfPipeCollidersParent.transform) {
				tempCoords = new IntCoordinates3(Mathf.RoundToInt(spot.transform.position.x * 10f), Mathf.RoundToInt(spot.transform.position.y * 10f), Mathf.RoundToInt(spot.transform.position.z * 10f) );
				_halfPipeSpots.Add(tempCoords, false);
				_halfPipeSpotTransforms.Add(tempCoords, spot);

			}
		}
	}

	/// <summary>
	/// With a spot parent, this marks true the spot at each neighbouring half pipe that faces this
	/// pipe. Without one, this pipe writes its own position into the faced neighbour's spots.
	/// </summary>
	void SetHalfPipeSpotsAndValues () {

		if (_halfPipeCollidersParent != null) {
			JustSetHalfPipeSpots();

			foreach (WaterPipe surroundingPipe in _surroundingPipes) {
				if (surroundingPipe._halfPipe) {
					if (surroundingPipe._halfPipeFacingIntoID == transform.GetInstanceID() ) {
						// Assigning through the indexer adds a new key if the neighbour's rounded
						// position is not already a spot, rather than throwing.
						_halfPipeSpots[new IntCoordinates3(Mathf.RoundToInt(surroundingPipe.transform.position.x * 10f), Mathf.RoundToInt(surroundingPipe.transform.position.y * 10f), Mathf.RoundToInt(surroundingPipe.transform.position.z * 10f) )] = true;
					}
				}
			}

		}
		else {

			foreach (WaterPipe surroundingPipe in _surroundingPipes) {
				if (!surroundingPipe._halfPipe) {
					if (_halfPipeFacingIntoID == surroundingPipe.transform.GetInstanceID() ) {
						// The faced pipe fills its spots first, or this entry would keep it from
						// filling them later.
						surroundingPipe.JustSetHalfPipeSpots();
						surroundingPipe._halfPipeSpots[new IntCoordinates3(Mathf.RoundToInt(transform.position.x * 10f), Mathf.RoundToInt(transform.position.y * 10f), Mathf.RoundToInt(transform.position.z * 10f) )] = true;
					}
				}
			}

		}
	}

	/// <summary>
	/// Undoes the half-pipe branch of SetHalfPipeSpotsAndValues. It sets the faced pipe's entry to
	/// false and leaves the key in place.
	/// </summary>
	void UnsetHalfPipeSpots () {
		if (_halfPipe) {
			foreach (WaterPipe surroundingPipe in _surroundingPipes) {
				if (surroundingPipe._halfPipe) {
					continue;
				}
				if (_halfPipeFacingIntoID == surroundingPipe.transform.GetInstanceID()) {
					surroundingPipe._halfPipeSpots[new IntCoordinates3(Mathf.RoundToInt(transform.position.x * 10f), Mathf.RoundToInt(transform.position.y * 10f), Mathf.RoundToInt(transform.position.z * 10f))] = false;
				}
			}
		}
	}

	/// <summary>
	/// Has no body, so calling it changes nothing.
	/// </summary>
	public void SetScaffoldingLevel(int level) {
	}


	/// <summary>
	/// The door test runs over every probe before any wall test. A door found within 0.44 of any
	/// probe raised by 2.25 makes the result false, even if another probe touches a wall.
	/// </summary>
	public bool ReachesFactoryWall() {
		// first check for the door 
		foreach (Vector3 location in _findWaterPipeLocations) {
			// TransformPoint applies this transform's position, rotation and scale to the local
			// probe offset.
			Vector3 point = transform.TransformPoint(location) + Vector3.up * 2.25f;
			Collider[] cols = Physics.OverlapSphere(point, 0.44f, _wallMask);
			foreach (Collider col in cols) {
				if (col.transform.GetComponent<WallTag>() != null && col.transform.GetComponent<WallTag>()._isDoor) {
					return false;
				}
			}
		}
		// next check for the wall
		foreach (Vector3 location in _findWaterPipeLocations) {
			// The wall test uses the probe at its own height, without the 2.25 lift used for
			// doors.
			Vector3 point = transform.TransformPoint(location);
			Collider[] cols = Physics.OverlapSphere(point, 0.44f, _wallMask);
			foreach (Collider col in cols) {
				if (col.transform.GetComponent<WallTag>() != null && !col.transform.GetComponent<WallTag>()._isDoor) {
					return true;
				}
			}
		}
		return false;
	}


	/// <summary>
	/// True only when the pipe is connected and either needs no capacity or has a known supplier
	/// whose used capacity is within its maximum. For example, used 5 with max 5 gives true, and
	/// used 6 gives false.
	/// </summary>
	public bool DetermineWaterConnectionActive () {
		if (_connectedWaterSupply) {
			if (_capacityRequirement > 0) {
				if (_knownCapacitySupplier != null && _knownCapacitySupplier._currentUsedNetworkCapacity <= _knownCapacitySupplier._currentMaxNetworkCapacity ) {
					return true;
				}
				else {
					return false;
				}
			}
			return true;
		}
		else {
			return false;
		}

	}

	/// <summary>
	/// Runs two walks in a row: the flood sets the value, then the visited set is cleared and
	/// reused so discovery starts fresh and includes this pipe.
	/// </summary>
	void InitiateSpreadConnectValue (bool value) {
		Dictionary <int, int> visitedPipes = new Dictionary<int, int>();
		// Seeding this pipe's own ID stops neighbours from stepping back into it during the flood.
		visitedPipes.Add(transform.GetInstanceID(), 0);
		SpreadConnectValue(visitedPipes, value);
		visitedPipes.Clear();

		Dictionary <int, WaterPipe> capacityUsers = new Dictionary<int, WaterPipe>();
		Dictionary <int, UtilityCapacitySupplier> capacitySuppliers = new Dictionary<int, UtilityCapacitySupplier>();
		DiscoverUtilitySuppliersAndUsersInitiate(visitedPipes, capacityUsers, capacitySuppliers);
	}

	/// <summary>
	/// After collection, every user gets the first supplier in enumeration order, and that supplier
	/// receives both maps. The loop breaks after one supplier. With no supplier, users are set back
	/// to null before billboards are updated.
	/// </summary>
	void DiscoverUtilitySuppliersAndUsersInitiate (Dictionary <int, int> visitedPipes, Dictionary <int, WaterPipe> capacityUsers, Dictionary <int, UtilityCapacitySupplier> capacitySuppliers) {
		DiscoverUtilitySuppliersAndUsers(visitedPipes, capacityUsers, capacitySuppliers);
		// after this discovery... Send the suppliers the users available...
		if (capacitySuppliers.Count > 0) {
			foreach (UtilityCapacitySupplier supplier in capacitySuppliers.Values) {
				// break down this supplier into how many networks are diverting to it...
				foreach (WaterPipe capacityUser in capacityUsers.Values) {
					capacityUser._knownCapacitySupplier = supplier;
				}
				supplier.SetSuppliersAndUsersWater(capacitySuppliers, capacityUsers);
				break; // just set only... probably wont have more than 1 though
			}
		}
		else {
			foreach (WaterPipe capacityUser in capacityUsers.Values) {
				capacityUser._knownCapacitySupplier = null;
			}
		}
		foreach (WaterPipe user in capacityUsers.Values) {
			if (user._myPowerConsumer != null) {
				// Every user's power consumer gets an AddConsume(null) call after the supplier
				// assignment, whether or not a supplier was found.
				user._myPowerConsumer.AddConsume(null);
			}
			if (user._noWaterBillboard != null) {
				
				if (user._capacityRequirement > 0) {
					// Repeats the capacity test of DetermineWaterConnectionActive, without the
					// connection check, to decide whether the no-water billboard shows.
					if (user._knownCapacitySupplier != null && user._knownCapacitySupplier._currentUsedNetworkCapacity <= user._knownCapacitySupplier._currentMaxNetworkCapacity ) {
						user._noWaterBillboard.gameObject.SetActive(false);
					}
					else {
						user._noWaterBillboard.gameObject.SetActive(true);
					}
				}
				else {
					user._noWaterBillboard.gameObject.SetActive(!_connectedWaterSupply);
				}
			}
		}


	}

	/// <summary>
	/// Depth-first walk over neighbours. Users are keyed by root instance ID, so a building with
	/// several pipes is counted once, through the first of its pipes reached. Suppliers are found
	/// by a UtilityCapacitySupplier component on the root.
	/// </summary>
	void DiscoverUtilitySuppliersAndUsers (Dictionary <int, int> visitedPipes, Dictionary <int, WaterPipe> capacityUsers, Dictionary <int, UtilityCapacitySupplier> capacitySuppliers) {

		if (!visitedPipes.ContainsKey(transform.GetInstanceID())) {
			visitedPipes.Add(transform.GetInstanceID(), 0);

			// check to add itself as a capacity user
			if (_capacityRequirement > 0) {
				// check for its root's ID as the check
				if (!capacityUsers.ContainsKey(transform.root.GetInstanceID())) {
					capacityUsers.Add(transform.root.GetInstanceID(), this);
				}
			}

			if (transform.root.GetComponent<UtilityCapacitySupplier>() != null) {
				// check if it already contains before trying again
				if (!capacitySuppliers.ContainsKey(transform.root.GetInstanceID())) {
					capacitySuppliers.Add(transform.root.GetInstanceID(), transform.root.GetComponent<UtilityCapacitySupplier>());
				}
			}

			foreach (WaterPipe pipe in _surroundingPipes) {
				if (!visitedPipes.ContainsKey(pipe.transform.GetInstanceID())) {
					pipe.DiscoverUtilitySuppliersAndUsers(visitedPipes, capacityUsers, capacitySuppliers);
				}
			}
		}

	}

	/// <summary>
	/// The visited set must not already hold this pipe, because Add throws on a duplicate key.
	/// </summary>
	bool InitiateCheckConnected (Dictionary <int, int> visitedPipes) {
		visitedPipes.Add(transform.GetInstanceID(), 0);
		return CheckConnected(visitedPipes);
	}
	
	/// <summary>
	/// Floods a new value only when reachability differs from the stored flag, which saves a walk
	/// when nothing changed.
	/// </summary>
	void NeighborDeath (Dictionary <int, int> visitedPipes) {
		bool value = InitiateCheckConnected(visitedPipes);
		if (value != _connectedWaterSupply) {
			InitiateSpreadConnectValue(value);
		}
	}

	/// <summary>
	/// Links both sides only when not already linked. It then takes, across all building
	/// neighbours, the edge with the smallest distance to its owner pipe (under 99), enables it and
	/// records it under addPipe's ID. A second record under the same ID would make Add throw.
	/// </summary>
	public void AddPipeToSurrounding(WaterPipe addPipe) {

		// check to add pipes to each sides surroundingPipes list
		if (!_surroundingDictionaryIDS.ContainsKey(addPipe.transform.GetInstanceID())) {
			_surroundingPipes.Add(addPipe);
			_surroundingDictionaryIDS.Add(addPipe.transform.GetInstanceID(), 0);
			if (!addPipe._surroundingDictionaryIDS.ContainsKey(transform.GetInstanceID() )) {
				addPipe._surroundingPipes.Add(this);
				addPipe._surroundingDictionaryIDS.Add(transform.GetInstanceID(), 0);
			}

			// once a pipe is added, do the additional logic for building water pipes
				GameObject farthestPipeEdge = null;
				foreach (WaterPipe pipe in _surroundingPipes) {
					if (pipe._buildingPipe) {
						float farthestDistance = 99f;
						foreach (GameObject pipeEdge in pipe._vectorToPipeEdge.Values) {
							float checkDir = Vector3.Distance(pipeEdge.transform.position, pipe.transform.position);
							if (checkDir < farthestDistance) {
								farthestPipeEdge = pipeEdge;
								farthestDistance = checkDir;
							}
						}
					}
				}
				if (farthestPipeEdge != null) {
					
					farthestPipeEdge.gameObject.SetActive(true);
					_pipeEdgeRecord.Add(addPipe.transform.GetInstanceID(), farthestPipeEdge);
				}
		}
	}

	/// <summary>
	/// For each building neighbour, picks this pipe's own edge closest to that neighbour (under
	/// 999) and moves its first child along local z. It then enables the edge and records it under
	/// the neighbour's ID if no record exists yet.
	/// </summary>
	public void TurnOnPipeEdge() {
		foreach (WaterPipe pipe in _surroundingPipes) {
			GameObject farthestPipeEdge = null;
			bool pushBack = false;
			if (pipe._buildingPipe) {
				pushBack = pipe._pushBackPipeEdgesForMyBuilding; // just set using the last one... all should be same
				float farthestDistance = 999f;
				foreach (GameObject pipeEdge in _vectorToPipeEdge.Values) {
					Vector3 findEdgeDistance = pipe.transform.position - pipeEdge.transform.position;
					float checkDir = findEdgeDistance.magnitude;
					if (checkDir < farthestDistance) {
						farthestPipeEdge = pipeEdge;
						farthestDistance = checkDir;
					}
				}
				if (farthestPipeEdge != null) {
					
					// The sign of the child's z is kept and only its size changes. For example,
					// -0.2 becomes -0.7 with push-back and -0.35 without.
					if (pushBack) {
						// turn on the pipe edge according to the pipeEdgeFieldPosition
						farthestPipeEdge.transform.GetChild(0).localPosition = new Vector3(0, 0, Mathf.Sign(farthestPipeEdge.transform.GetChild(0).localPosition.z) * 0.7f);
					}
					else {
						// turn on the pipe edge according to the pipeEdgeFieldPosition
						farthestPipeEdge.transform.GetChild(0).localPosition = new Vector3(0, 0, Mathf.Sign(farthestPipeEdge.transform.GetChild(0).localPosition.z) * 0.35f);
					}
					farthestPipeEdge.gameObject.SetActive(true);
					if (!_pipeEdgeRecord.ContainsKey(pipe.transform.GetInstanceID())) {
						_pipeEdgeRecord.Add(pipe.transform.GetInstanceID(), farthestPipeEdge);
					}
				}
			}
		}

	}

	/// <summary>
	/// First hides and forgets any edge a neighbour recorded for removePipe, then removes
	/// removePipe from this side's list only. If removePipe is absent, index reaches Count and
	/// RemoveAt throws.
	/// </summary>
	public void RemovePipeFromSurrounding(WaterPipe removePipe) {
		
		foreach (WaterPipe pipe in _surroundingPipes) {
			if (pipe._pipeEdgeRecord.ContainsKey(removePipe.transform.GetInstanceID())) {
				pipe._pipeEdgeRecord[removePipe.transform.GetInstanceID()].gameObject.SetActive(false);
				pipe._pipeEdgeRecord.Remove(removePipe.transform.GetInstanceID());
			}
		}

		// check to remove pipes from each sides surroundingPipes list
		int index = 0;
		foreach (WaterPipe pipe in _surroundingPipes) {
			if (pipe.transform.GetInstanceID() == removePipe.transform.GetInstanceID()) {
				break;
			}
			index++;
		}
		_surroundingPipes.RemoveAt(index); // the pipe is expected to always be in the list
		_surroundingDictionaryIDS.Remove(removePipe.transform.GetInstanceID()); // dictionary should be same as list...
	}

	/// <summary>
	/// Order matters. Half-pipe spots are unset while the neighbour list is intact, and neighbours
	/// drop their back-links before the rechecks, so fresh discovery walks cannot re-enter this
	/// pipe.
	/// </summary>
	void OnDestroy () {
		UnsetHalfPipeSpots();
		_dead = true;
		// remove this pipe from its neighbours' lists
		foreach (WaterPipe wtrpe in _surroundingPipes) {
			if (wtrpe != null) {
				bool foundPipe = false;
				int index = 0;
				foreach (WaterPipe wtrPSurr in wtrpe._surroundingPipes) {
					if (wtrPSurr != null && wtrPSurr.transform.GetInstanceID() == transform.GetInstanceID()) {
						foundPipe = true;
						break;
					}
					else {
						index++;
					}
				}
				if (foundPipe) {
					wtrpe._surroundingPipes.RemoveAt(index);
					wtrpe._surroundingDictionaryIDS.Remove(transform.GetInstanceID());
				}
			}
		}

		foreach (WaterPipe pipe in _surroundingPipes) {
			if (pipe._pipeEdgeRecord.ContainsKey(transform.GetInstanceID())) {
					pipe._pipeEdgeRecord[transform.GetInstanceID()].gameObject.SetActive(false);
				pipe._pipeEdgeRecord.Remove(transform.GetInstanceID());
			}
		}

		// Adjacent half pipes are removed and destroyed, and i-- keeps the index on the element
		// that shifted in. For example, with [A, H, B], H is removed at i=1, i goes back to 0, and
		// the next step checks B.
		for (int i = 0; i < _surroundingPipes.Count; i++) {
			WaterPipe halfOne = _surroundingPipes[i];
			if (halfOne._halfPipe) {
				_surroundingPipes.RemoveAt(i);
				i--;
				Destroy(halfOne.gameObject);
			}
		}

		// Each remaining neighbour rechecks reachability with a fresh set seeded with this pipe,
		// so the walk treats it as gone. Source pipes are skipped.
		foreach (WaterPipe wtrpe in _surroundingPipes) {
			Dictionary<int, int> visitedPipesDestroy = new Dictionary<int, int>();
			visitedPipesDestroy.Add(transform.GetInstanceID(), 0);
			if (!wtrpe._immediateConnectWaterSupply && !visitedPipesDestroy.ContainsKey(wtrpe.transform.GetInstanceID() )) {
				wtrpe.NeighborDeath(visitedPipesDestroy);
			}
		}

		// therefore, run the capacity requirement checker through each one i think
		// only want to run checker on the reachable thing from this destroyed pipe
		// so just check from branches off this destoryed pipe
		foreach (WaterPipe wtrpe in _surroundingPipes) {
			// Each neighbour runs discovery with its own fresh maps, so fragments split by this
			// removal each report to their own supplier.
			Dictionary <int, int> visitedPipes = new Dictionary<int, int>();
			Dictionary <int, WaterPipe> capacityUsers = new Dictionary<int, WaterPipe>();
			Dictionary <int, UtilityCapacitySupplier> capacitySuppliers = new Dictionary<int, UtilityCapacitySupplier>();
			wtrpe.DiscoverUtilitySuppliersAndUsersInitiate(visitedPipes, capacityUsers, capacitySuppliers);
		}

		// The null test covers edges whose objects were already destroyed, since Unity compares
		// destroyed objects equal to null.
		foreach (GameObject gmob in _foundSurroundingPipeEdges) {
			if (gmob != null) {
				gmob.gameObject.SetActive(false);
			}
		}
	}



	/// <summary>
	/// Sets its own value, then marks each unvisited neighbour and recurses only into those whose
	/// flag differs. Pipes already holding the value stop the spread along that branch.
	/// </summary>
	public void SpreadConnectValue (Dictionary <int, int> visitedPipes, bool value) {
		_connectedWaterSupply = value;
		foreach (WaterPipe wtrpe in _surroundingPipes) {
			if (!visitedPipes.ContainsKey(wtrpe.transform.GetInstanceID())) {
				visitedPipes.Add(wtrpe.transform.GetInstanceID(), 0);
				if (wtrpe._connectedWaterSupply != value) {
					wtrpe.SpreadConnectValue(visitedPipes, value);
				}
			}
		}
	}

	

	/// <summary>
	/// True as soon as any reachable pipe has a source neighbour. The starting pipe's own
	/// _immediateConnectWaterSupply is not consulted, only its neighbours'.
	/// </summary>
	public bool CheckConnected (Dictionary <int, int> visitedPipes) {
		foreach (WaterPipe wtrpe in _surroundingPipes) {
			if (wtrpe._immediateConnectWaterSupply) {
				return true;
			}
			else {
				if (!visitedPipes.ContainsKey(wtrpe.transform.GetInstanceID())) {
					visitedPipes.Add(wtrpe.transform.GetInstanceID(), 0);
					if (wtrpe.CheckConnected(visitedPipes)) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Has no body.
	/// </summary>
	public void SetupInitial () {
	}

	/// <summary>
	/// Builds the map once while it is empty. Two edges that round to the same ×10 key would make
	/// Add throw.
	/// </summary>
	public void SetPipeEdges () {
		if (_vectorToPipeEdge.Count == 0) {
			foreach (GameObject pipeEdge in _pipeEdges) {
				IntCoordinates3 tempInt = new IntCoordinates3(
					Mathf.RoundToInt(pipeEdge.transform.position.x * 10f),
					Mathf.RoundToInt(pipeEdge.transform.position.y * 10f),
					Mathf.RoundToInt(pipeEdge.transform.position.z * 10f)
				);
				
				_vectorToPipeEdge.Add(tempInt, pipeEdge);
			}
		}
	}

	/// <summary>
	/// Links neighbours and sets up edges. A factory pipe searches a box for plain pipes that reach
	/// a factory wall. Other pipes sphere-search each probe and link by pair kind, then half-pipe
	/// facing and spots are settled.
	/// </summary>
	public void AwakeFunction () {

		SetPipeEdges();
		
		if (_factoryWaterPipe) {

			// The box half extents are half the root scale plus (0.2, 20, 0.2). For example, root
			// scale (10, 3, 8) gives (5.2, 21.5, 4.2), turned by this transform's rotation.
			Collider[] cols = Physics.OverlapBox(transform.position, transform.root.localScale / 2f + new Vector3(0.2f, 20f, 0.2f), transform.rotation, _waterPipeMask);
			foreach (Collider col in cols) {
					WaterPipe wpsite = col.GetComponent<WaterPipe>();
					
					if (wpsite != null && wpsite.transform.GetInstanceID() != transform.GetInstanceID()) {
						
						if (wpsite._buildingPipe == false && !_surroundingDictionaryIDS.ContainsKey(wpsite.transform.GetInstanceID())) {
							// The linked plain pipe then builds its edge map and enables its edge
							// nearest to this factory pipe.
							if (wpsite.ReachesFactoryWall()) {
								
								_surroundingPipes.Add(wpsite);
								_surroundingDictionaryIDS.Add(wpsite.transform.GetInstanceID(), 0);
								if (!wpsite._surroundingDictionaryIDS.ContainsKey(transform.GetInstanceID() )) {
									wpsite._surroundingPipes.Add(this);
									wpsite._surroundingDictionaryIDS.Add(transform.GetInstanceID(), 0);
								}
								
								wpsite.SetPipeEdges();
								wpsite.TurnOnPipeEdge();
							}
						}
					}
			}
			
		}
		else {

			foreach (Vector3 findWater in _findWaterPipeLocations) {
				// Offsets along the local axes apply rotation but not scale, unlike the
				// TransformPoint call in ReachesFactoryWall.
				Vector3 findWaterWorld = transform.position + transform.right * findWater.x + transform.up * findWater.y + transform.forward * findWater.z;
				Collider[] cols = Physics.OverlapSphere(findWaterWorld, 0.3f, _waterPipeMask);
				foreach (Collider col in cols) {
						WaterPipe wpsite = col.GetComponent<WaterPipe>();
						
						if (wpsite != null && wpsite.transform.GetInstanceID() != transform.GetInstanceID()) {
							
							wpsite.SetPipeEdges();
							
							// A plain pipe meeting a building pipe. When the building pipe is a
							// factory pipe, the link is made only if this pipe reaches a factory
							// wall.
							if (wpsite._buildingPipe && !_buildingPipe) {
								bool next = true;
								if (wpsite._factoryWaterPipe) {
									if (!ReachesFactoryWall()) {
										next = false;
									}
								}

								if (!_surroundingDictionaryIDS.ContainsKey(wpsite.transform.GetInstanceID()) && next) {
									_surroundingPipes.Add(wpsite);
									_surroundingDictionaryIDS.Add(wpsite.transform.GetInstanceID(), 0);
									if (!wpsite._surroundingDictionaryIDS.ContainsKey(transform.GetInstanceID() )) {
										wpsite._surroundingPipes.Add(this);
										wpsite._surroundingDictionaryIDS.Add(transform.GetInstanceID(), 0);
									}
									// Enables this plain pipe's own edge facing the building pipe.
									TurnOnPipeEdge();
								}
								
							}
							else if (!wpsite._buildingPipe && _buildingPipe) {
								
								if (!_surroundingDictionaryIDS.ContainsKey(wpsite.transform.GetInstanceID())) {
									_surroundingPipes.Add(wpsite);
									_surroundingDictionaryIDS.Add(wpsite.transform.GetInstanceID(), 0);
									if (!wpsite._surroundingDictionaryIDS.ContainsKey(transform.GetInstanceID() )) {
										wpsite._surroundingPipes.Add(this);
										wpsite._surroundingDictionaryIDS.Add(transform.GetInstanceID(), 0);
									}
									
									// Here the plain neighbour enables its edge facing this
									// building pipe.
									wpsite.TurnOnPipeEdge();
								}
							}
							
							else if (!wpsite._buildingPipe && !_buildingPipe) {
								// Two half pipes are never linked to each other.
								if (_halfPipe) {
									if (wpsite._halfPipe) {
										continue;
									}
								}
								if (!_surroundingDictionaryIDS.ContainsKey(wpsite.transform.GetInstanceID())) {
									_surroundingPipes.Add(wpsite);
									_surroundingDictionaryIDS.Add(wpsite.transform.GetInstanceID(), 0);
									if (!wpsite._surroundingDictionaryIDS.ContainsKey(transform.GetInstanceID() )) {
										wpsite._surroundingPipes.Add(this);
										wpsite._surroundingDictionaryIDS.Add(transform.GetInstanceID(), 0);
									}
								}
								
								
								
							}
						}
				}
			}
			

		}
		// Facing must be chosen first, because SetHalfPipeSpotsAndValues matches spots by
		// _halfPipeFacingIntoID.
		SetPipeFacingIntoForHalfPipe();
		// before this you need to set the halfpipes
		SetHalfPipeSpotsAndValues();

		// A building pipe enables its neighbours' nearest edges itself. A plain pipe asks each
		// linked building pipe to do so, so newly linked pipes are covered.
		if (_buildingPipe) {
			BuildingPipeAddEdges();
		}
		else {
			foreach (WaterPipe pipe in _surroundingPipes) {
				if (pipe._buildingPipe) {
					pipe.BuildingPipeAddEdges();
				}
			}
		}
	}

	/// <summary>
	/// pipeToTurnOff and closestDistance are not reset between neighbours. After each neighbour,
	/// the nearest edge so far (under 99) is enabled and appended, so one edge can be appended more
	/// than once.
	/// </summary>
	public void BuildingPipeAddEdges () {
		// find the surrounding pipes' closest edges to this building pipe and enable them
		if (_buildingPipe) {
			float closestDistance = 99f;
			GameObject pipeToTurnOff = null;
			foreach (WaterPipe wtrpe in _surroundingPipes) {
				foreach (GameObject wtrPipeEdge in wtrpe._pipeEdges) {
					float checkDir = Vector3.Distance(wtrPipeEdge.transform.position, transform.position);
					if (checkDir < closestDistance) {
						pipeToTurnOff = wtrPipeEdge;
						closestDistance = checkDir;
					}
				}
				if (pipeToTurnOff != null) {
					pipeToTurnOff.gameObject.SetActive(true);
					_foundSurroundingPipeEdges.Add(pipeToTurnOff);
				}
			}
		}
	}



	void Awake () {
		Invoke ("CheckForWaterInvoke", 0.0001f); // deferred so that all of the pipes are referable before connecting, because it makes other pipes do stuff
	}

	/// <summary>
	/// Records the frame of the call, so the delayed step can tell whether a frame has passed.
	/// </summary>
	public virtual void CheckForWaterInvoke () {
		_invokeCallFrame = Time.frameCount;
		Invoke("CheckForWaterInvokeFrameCountDelay", 0.01f);
	}
	/// <summary>
	/// Works as a small state machine. Once the frame has advanced, AwakeFunction runs and the
	/// marker moves to current+1. On a later call at least two frames on, StartFunction runs. Calls
	/// made too early retry after 0.1 seconds.
	/// </summary>
	public virtual void CheckForWaterInvokeFrameCountDelay () {
		if (Time.frameCount > _invokeCallFrame && _executedAwake == false) {
			AwakeFunction();
			_invokeCallFrame = Time.frameCount + 1;
			_executedAwake = true;
			Invoke("CheckForWaterInvokeFrameCountDelay", 0.1f);
		}
		else if (Time.frameCount > _invokeCallFrame && _executedAwake == true) {
			StartFunction();
		}
		else if (Time.frameCount <= _invokeCallFrame) {
			Invoke("CheckForWaterInvokeFrameCountDelay", 0.1f);
		}
	}

	/// <summary>
	/// A half pipe faces its nearest neighbour by squared distance under 999, about 31.6 units. Any
	/// other pipe asks each half-pipe neighbour to choose.
	/// </summary>
	public void SetPipeFacingIntoForHalfPipe () {
		if (_halfPipe) {

			float max = 999;
			WaterPipe find = null;
			float check = 0f;
			foreach (WaterPipe res in _surroundingPipes) {
				check = (res.transform.position - transform.position).sqrMagnitude;
				if (check < max) {
					max = check;
					find = res;
				}
			}
			if (find != null) {
				_halfPipeFacingIntoID = find.transform.GetInstanceID();
			}
		}
		else {
			foreach (WaterPipe res in _surroundingPipes) {
				if (res._halfPipe ) {
					res.SetPipeFacingIntoForHalfPipe();
				}
			}
		}
	}

	/// <summary>
	/// Sources flood true. Other pipes flood true only if some neighbour is already connected, and
	/// nothing here floods false. Scaffolding reset, AC initialisation and the billboard follow.
	/// </summary>
	public void StartFunction () {
		if (_immediateConnectWaterSupply) {
			InitiateSpreadConnectValue(true);
		}
		else {
			bool foundSupply = false;
			foreach (WaterPipe pipe in _surroundingPipes) {
				if (pipe._connectedWaterSupply) {
					foundSupply = true;
					break;
				}
			}
			if (foundSupply) {
				InitiateSpreadConnectValue(true);
			}
		}
		if (!_playerMade) {
			if (_myScaffolding != null) {
				_myScaffolding.ResetScaffolding();
			}
		}
		if (_myAC != null) {
			_myAC.Initialize();
		}
		if (_connectedWaterSupply && _noWaterBillboard != null) {
			_noWaterBillboard.gameObject.SetActive(false);
		}
		else if (!_connectedWaterSupply && _noWaterBillboard != null) {
			_noWaterBillboard.gameObject.SetActive(true);
		}
	}

	void Start () {

	}

	/// <summary>
	/// Each step waits one fixed update, then stamps the pipe, sets its flag and starts the same
	/// coroutine on neighbours with older stamps. The chain stops once the initiating pipe is
	/// destroyed, because the null check then fails.
	/// </summary>
	public IEnumerator SpreadConnectedCo (WaterPipe initialRequestingPipe, float timeStamp) {
		yield return new WaitForFixedUpdate();
		if (initialRequestingPipe != null) {
			_timestampConnectivityCheck = timeStamp;
			_connectedWaterSupply = true;
			foreach (WaterPipe wpsite in _surroundingPipes) {
				if (wpsite._timestampConnectivityCheck < timeStamp) {
					wpsite.StartCoroutine( wpsite.SpreadConnectedCo(initialRequestingPipe, timeStamp) );
				}
			}
		}
	}

	/// <summary>
	/// Mirrors SpreadConnectedCo, setting false instead of true.
	/// </summary>
	public IEnumerator SpreadDisconnectedCo (WaterPipe initialRequestingPipe, float timeStamp) {
		yield return new WaitForFixedUpdate();
		if (initialRequestingPipe != null) {
			_timestampConnectivityCheck = timeStamp;
			_connectedWaterSupply = false;
			foreach (WaterPipe wpsite in _surroundingPipes) {
				if (wpsite._timestampConnectivityCheck < timeStamp) {
					wpsite.StartCoroutine( wpsite.SpreadDisconnectedCo(initialRequestingPipe, timeStamp) );
				}
			}
		}
	}
	
	/// <summary>
	/// Sources just set true. Other pipes start an asynchronous branch search with one open branch,
	/// plus a watcher coroutine that applies the result.
	/// </summary>
	void InitialQueryConnectedWaterSupply () {
		if (!_immediateConnectWaterSupply) {
			Dictionary<int, int> visitedPipeDict = new Dictionary<int, int>();
			_connectedWaterSupplyCache = false;
			visitedPipeDict.Add(transform.GetInstanceID(), 0);
			_branchesResolved = 0;
			_branchesInConsideration = _branchesInConsideration = 1; 
			_requestingCheckConnected = true;
			StartCoroutine( CoroutineQuerySurroundingPipesConnectedWaterSupply(visitedPipeDict, this) ); // need to pass self of instigating func
			StartCoroutine( CheckDoneFindingWaterSupply() ); // need to pass self of instigating func
		}
		else {
			_connectedWaterSupply = true;
		}
	}



	/// <summary>
	/// Polls once per fixed update and finishes when every branch is resolved, taking the cached
	/// result, or earlier as soon as the cache turns true.
	/// </summary>
	IEnumerator CheckDoneFindingWaterSupply () {
		while (true) {
			if (_branchesResolved == _branchesInConsideration) {
				_connectedWaterSupply = _connectedWaterSupplyCache;
				_requestingCheckConnected = false;
				_timestampConnectivityCheck = Time.time;
				break;
			}
			else {
				if (_connectedWaterSupplyCache) { // found true now...
					_connectedWaterSupply = true;
					_requestingCheckConnected = false;
					_timestampConnectivityCheck = Time.time;
					break;
				}
			}
			yield return new WaitForFixedUpdate();
		}
	}

	public void QueryConnectedWaterSupply (Dictionary<int, int> visitedPipeDict, WaterPipe initialRequestingPipe) {
		StartCoroutine( CoroutineQuerySurroundingPipesConnectedWaterSupply(visitedPipeDict, initialRequestingPipe) );
	}

	/// <summary>
	/// Counts this pipe's unvisited neighbours as branches. Several branches add n-1 to the open
	/// count, none resolves one branch, and exactly one just carries the branch on. For example, a
	/// start with 1 open branch that meets 3 dead ends ends at 3 open and 3 resolved.
	/// </summary>
	IEnumerator CoroutineQuerySurroundingPipesConnectedWaterSupply (Dictionary<int, int> visitedPipeDict, WaterPipe initialRequestingPipe) {
		yield return new WaitForFixedUpdate(); // not really needed here as u should never pass null
		if (initialRequestingPipe != null && initialRequestingPipe._requestingCheckConnected) {
			int branches = 0;
			List<WaterPipe> tempBranches = new List<WaterPipe>();
			foreach (WaterPipe surroundPipe in _surroundingPipes) {
				if (!visitedPipeDict.ContainsKey(surroundPipe.transform.GetInstanceID() )) {
					visitedPipeDict.Add(surroundPipe.transform.GetInstanceID(), 0);
					branches++;
					tempBranches.Add(surroundPipe);

				}
			}
			if (branches > 1) { // +1 extra for each additional beyond the first, first is a replacement
				initialRequestingPipe._branchesInConsideration += branches - 1;
			}
			else if (branches == 0) {
				initialRequestingPipe._branchesResolved++;
			}
			// Meeting a source stops the request, so later steps drop out at the
			// _requestingCheckConnected test.
			foreach (WaterPipe pipeFind in tempBranches) {
				if (pipeFind._immediateConnectWaterSupply) {
					initialRequestingPipe._connectedWaterSupplyCache = true;
					initialRequestingPipe._requestingCheckConnected = false;
					break; // no need to continue 
				}
				else {
					pipeFind.QueryConnectedWaterSupply(visitedPipeDict, initialRequestingPipe);
				}
			}
		}
	}
}
