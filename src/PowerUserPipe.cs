/*
 * Links pipe segments into a Transform hierarchy by probing overlap spheres at both ends of each
 * pipe and parenting toward any neighbour whose root holds a PowerStorage. Once linked, coroutines
 * walk down the tree and register every PowerUser under a pipe into the root storage's
 * _powerUserDict. Removal walks the tree the same way to unregister those users, then detaches
 * child pipes and destroys the pipe. _startingUp and _doneSetUp keep recursive setup between
 * neighbours from re-entering a pipe that is already being set up. A separate check shows support
 * geometry when nothing lies below and no nearby pipe already shows supports.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerUserPipe : MonoBehaviour {

	public LayerMask	_pipeLayer;
	public LayerMask 	_groundLayer;

	/// <summary>
	/// Set when setup begins; a neighbour that finds this flag true skips this pipe, which stops
	/// two adjacent pipes from recursing into each other.
	/// </summary>
	public bool		_startingUp		= false;
	/// <summary>
	/// Set at the end of setup; Start runs setup only when both flags are false, so a pipe already
	/// set up by a neighbour's recursive call is not set up again.
	/// </summary>
	public bool 	_doneSetUp		= false;

	public PowerStorage _thisStorage;
	public PowerUser	_thisUser;

	public Dictionary<int, GameObject> _powerUserDict = new Dictionary<int, GameObject>();
	public Dictionary<int, PowerUserPipe> _inFrontPipeDict = new Dictionary<int, PowerUserPipe>();
	public Dictionary<int, PowerUserPipe> _behindPipeDict = new Dictionary<int, PowerUserPipe>();

	public bool	_storageInFront 	= false;
	public bool _storageBehind 		= false;

	public bool _directPowerStorageConnectionInFront = false;
	public bool _directPowerGeneratorConnectionInFront = false;
	public bool _directPowerStorageConnectionBehind = false;
	public bool _directPowerGeneratorConnectionBehind = false;

	public BoxCollider		_backCollider;
	public BoxCollider		_frontCollider0;
	public BoxCollider		_frontCollider1;
	public BoxCollider		_frontCollider2;

	public float			_distanceOfEndsFromMiddle = 1f;
	public List<Vector3> 	_connectPointList = new List<Vector3>();

	public GameObject	_pipeSupports;
	public LayerMask 	_checkLayer;

	public float _halfLength = 0.5f;

	void Start(){
		if (!_startingUp && !_doneSetUp){
			SetupConnections();
		}
	}

	/// <summary>
	/// Turns supports on only if nothing on _checkLayer is within 10 units straight below, no
	/// active supports are found on the first two ancestor pipes, and none are found among
	/// descendant pipes.
	/// </summary>
	public void CheckToTurnOnSupports(){
		RaycastHit hit;
		Ray ray = new Ray(this.transform.position, -Vector3.up);
		float distanceToGround = 0f;
		float distanceToGround2 = 0f;

		if (!Physics.Raycast(ray, out hit, 10, _checkLayer)){

			int siblingCount = 0;
			Transform theParent = this.transform;
			bool foundSupports = false;
			// Climbs at most two parents and stops at the first parent that has no PowerUserPipe.
			while (siblingCount < 2){
		
				theParent = theParent.parent;
				if (theParent == null){
					break;
				}
				PowerUserPipe par = theParent.GetComponent<PowerUserPipe>();

				if (par != null){
					if (par._pipeSupports.gameObject.activeSelf){
						foundSupports = true;
						break;
					}
				}
				else{
					break;
				}
				siblingCount++;
			}
			if (!foundSupports && !FindSupportInChildren(0)){
				this._pipeSupports.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Depth-first search for active supports; count is incremented before use, so a call with 0
	/// checks children (1), grandchildren (2) and great-grandchildren (3), and 3 &lt; 3 stops the
	/// recursion there.
	/// </summary>
	public bool FindSupportInChildren(int count){
		count++;
		bool foundSupport = false;
		foreach (Transform child in this.transform) {
			PowerUserPipe pipe = child.GetComponent<PowerUserPipe>();
			if (pipe != null) {
				if (pipe._pipeSupports.activeSelf) {
					foundSupport = true;
					break;
				}
				else{
					if (count < 3){
						foundSupport = pipe.FindSupportInChildren(count);
						if (foundSupport){
							break;
						}
					} 
				}
			}
		}
		return foundSupport;
	}

	/// <summary>
	/// Casts down from points _halfLength behind and ahead of the centre; a ray that misses ground
	/// within 10 units leaves that height at 0, and heightToMove is the gap between the two ends,
	/// e.g. 1.2 and 0.7 give 0.5.
	/// </summary>
	public void AdjustForHeight(){
		RaycastHit hit;
		Ray ray = new Ray(this.transform.position - (this.transform.forward * _halfLength), -Vector3.up);
		float distanceToGround = 0f;
		float distanceToGround2 = 0f;

		if (Physics.Raycast(ray, out hit, 10, _groundLayer)){
			distanceToGround = Mathf.Abs(this.transform.position.y - hit.point.y);
		}
		ray = new Ray(this.transform.position + (this.transform.forward * _halfLength), -Vector3.up);
		if (Physics.Raycast(ray, out hit, 10, _groundLayer)){
			distanceToGround2 = Mathf.Abs(this.transform.position.y - hit.point.y);
		}

		float heightToMove = Mathf.Abs(distanceToGround2 - distanceToGround);
	}

	/// <summary>
	/// Appends the two end points one forward unit each way, then handles every pipe-layer collider
	/// within 0.1 of them: if the other object's root is a storage, this pipe moves under it so the
	/// storage stays the root; otherwise the other tree moves under this pipe.
	/// </summary>
	public void SetupConnections(){
		_connectPointList.Add(this.transform.position + this.transform.forward);
		_connectPointList.Add(this.transform.position - this.transform.forward);
	
		_startingUp	= true;

		foreach (Vector3 connectPoint in _connectPointList){
			Collider[] colliderList = Physics.OverlapSphere(connectPoint, 0.1f, _pipeLayer);
			foreach (Collider col in colliderList){
				// Skips a hit on this pipe's own transform.
				if (col.transform.GetInstanceID() != this.transform.GetInstanceID()){
					PowerUserPipe aPipe = col.transform.GetComponent<PowerUserPipe>();
					if (aPipe != null){
						if (aPipe._doneSetUp){
							if (col.transform.root.GetComponent<PowerStorage>() != null){
								this.transform.SetParent(col.transform);	
							}
							else{
								col.transform.root.SetParent(this.transform);	
							}
						}
						else{
							// A neighbour that is mid-setup is skipped to break the recursion
							// loop.
							if (aPipe._startingUp){
								continue;
							}
							// Sets the neighbour up first, so its own links exist before the
							// parenting choice below reads its root.
							aPipe.SetupConnections();

							if (col.transform.root.GetComponent<PowerStorage>() != null){
								this.transform.SetParent(col.transform);	
							}
							else{
								col.transform.root.SetParent(this.transform);	
							}
						}
					}
					else{ //there is no pipe connection
						if (col.transform.root.GetComponent<PowerStorage>() != null){
							this.transform.SetParent(col.transform);	
						}
						else{
							// Moves only the hit object, not its whole root tree.
							col.transform.SetParent(this.transform);	
						}
					}
				}
			}
		}

		// A pipe that is still a root and has more than one child sets up its leaf pipes first;
		// any other pipe starts user registration right away.
		if (this.transform.parent == null && this.transform.childCount > 1){
			StartLowestChildrenCheckConnect(0);
		}
		else{
			StartCoroutine(GeneratorChildrenCo(0));
		}

		_doneSetUp	= true;
	}
		
	// need to make sure the leaves are connected first
	// the goal is to get to this state first
	// because it is more spread out, that will ensure that less requests for
	// power are made by storages
	public void StartLowestChildrenCheckConnect(int pipeCount){
		StartCoroutine(LowestChildrenCheckConnect(pipeCount));
	}

	IEnumerator LowestChildrenCheckConnect(int pipeCount){
		int originalPipeCount = pipeCount;
		foreach (Transform child in this.transform) {
			// Branches count separately: a call with 0 waits one fixed update before its first
			// child, and after that the wait repeats only while pipeCount sits on a multiple of
			// 15.
			if (pipeCount % 15 == 0){
				yield return new WaitForFixedUpdate();
			}
			if (child.GetComponent<PowerUser>() != null){
				continue;
			}
			// A child pipe with exactly one child is treated as a leaf and set up again; one with
			// more children recurses with pipeCount one higher.
			if (child.childCount == 1){
				if (child.GetComponent<PowerUserPipe>() != null){
					child.GetComponent<PowerUserPipe>().SetupConnections();	
				}	
			}
			else{
				if (child.GetComponent<PowerUserPipe>() != null){
					pipeCount++;
					child.GetComponent<PowerUserPipe>().StartLowestChildrenCheckConnect(pipeCount);
				}
			}
		}

		// to make sure the root doesnt mistakingly call GeneratorChildrenCo before the storage is awoken
		// the pipe number could get pretty high, later though
		// start the GeneratorChildrenCo action lower down.... seems stupid but will probably help
		if (originalPipeCount == 0){ 
			// Registration starts from here only when the tree's root is a storage.
			if (this.transform.root.GetComponent<PowerStorage>() != null){
				StartCoroutine(GeneratorChildrenCo(0));
			}
		}
	}

	/// <summary>
	/// Spreads the same linking over fixed updates; when neither side is under a storage, a
	/// neighbour moves under this pipe only if GeneratorChildrenBool finds a power user under it.
	/// </summary>
	IEnumerator SetupConnectionsCoroutine(){
		_connectPointList.Add(this.transform.position + this.transform.forward);
		_connectPointList.Add(this.transform.position - this.transform.forward);
	
		_startingUp	= true;

		foreach (Vector3 connectPoint in _connectPointList){
			Collider[] colliderList = Physics.OverlapSphere(connectPoint, 0.1f, _pipeLayer);
			foreach (Collider col in colliderList){
				if (col.transform.GetInstanceID() != this.transform.GetInstanceID()){
					PowerUserPipe aPipe = col.transform.GetComponent<PowerUserPipe>();
					if (aPipe != null){
						if (aPipe._doneSetUp){
							if (col.transform.root.GetComponent<PowerStorage>() != null){
								this.transform.SetParent(col.transform);	
							}
							else if (this.transform.root.GetComponent<PowerStorage>() != null){
								col.transform.SetParent(this.transform);
							}
							else if (col.transform.GetComponent<PowerUserPipe>().GeneratorChildrenBool()){
								col.transform.SetParent(this.transform);
							}
						}
						else{
							if (aPipe._startingUp){
								continue;
							}
							aPipe.SetupConnections();

							// Applies the parenting choice once per fixed update for as long as
							// the neighbour reports setup unfinished.
							while(!aPipe._doneSetUp){
								if (col.transform.root.GetComponent<PowerStorage>() != null){
									this.transform.SetParent(col.transform);	
								}
								else if (this.transform.root.GetComponent<PowerStorage>() != null){
									col.transform.SetParent(this.transform);
								}
								else if (col.transform.GetComponent<PowerUserPipe>().GeneratorChildrenBool()){
									col.transform.SetParent(this.transform);
								}
								yield return new WaitForFixedUpdate();
							}
						}
					}
					else{ //there is no pipe connection
						if (col.transform.root.GetComponent<PowerStorage>() != null){
							this.transform.SetParent(col.transform);	
						}
						else{
							col.transform.SetParent(this.transform);	
						}
					}
				}
				yield return new WaitForFixedUpdate();
			}
		}
		// Registration is started before _doneSetUp is set.
		StartGeneratorChildrenCo(0);
		_doneSetUp	= true;

	}

	/// <summary>
	/// After two fixed updates, a pipe that is still a root with exactly one child clears both
	/// flags, so a neighbour's later setup call no longer skips it.
	/// </summary>
	IEnumerator UndoSetupNextFrame(){
		yield return new WaitForFixedUpdate ();
		yield return new WaitForFixedUpdate ();
		if (this.transform.parent == null){
			if (this.transform.childCount == 1){
				_startingUp = false;
				_doneSetUp	= false;
			}
		}
	}
		
	// The goal of these two functions is to create a dictionary in the powerstorage of all the 
	// power users the storage should power.
	// even though I dont laze load, this at least is done only once each time something is built
	public void GeneratorChildren(List<GameObject> addList){
		foreach(Transform child in this.transform){
			if (child.GetComponent<PowerUser>() != null){
				addList.Add(child.gameObject);
			}
			else{
				if (child.GetComponent<PowerUserPipe>() != null){
					child.GetComponent<PowerUserPipe>().GeneratorChildren(addList);
				}		
			}
		}
	}

	public void StartGeneratorChildrenCo(int count){
		StartCoroutine(GeneratorChildrenCo(count));
	}

	/// <summary>
	/// Adds directly attached users to the root storage's dictionary, keyed by transform instance
	/// ID; the ContainsKey check lets repeat runs skip users already present, and with no storage
	/// at the root nothing is added.
	/// </summary>
	IEnumerator GeneratorChildrenCo(int pipeCount){
		foreach(Transform child in this.transform){
			if (pipeCount % 15 == 0){
				yield return new WaitForFixedUpdate();
			}
			if (child.GetComponent<PowerUser>() != null){
				if(this.transform.root.GetComponent<PowerStorage>() != null){
					if (!this.transform.root.GetComponent<PowerStorage>()._powerUserDict.ContainsKey (child.transform.GetInstanceID())){
						this.transform.root.GetComponent<PowerStorage>()._powerUserDict.Add (child.transform.GetInstanceID(), child.gameObject);
					}
				}
			}
			else{
				if (child.GetComponent<PowerUserPipe>() != null){
					pipeCount++;
					// Each child pipe runs its own coroutine, so branches go on in parallel rather
					// than one after another.
					child.GetComponent<PowerUserPipe>().StartGeneratorChildrenCo(pipeCount);
				}		
			}
		}
	}

	/// <summary>
	/// A pipe under a storage first unregisters its users and is destroyed by that coroutine; any
	/// other pipe is destroyed at once.
	/// </summary>
	public void DestroyThisPipe(){
		if (this.transform.root.GetComponent<PowerStorage>() != null){
			StartCoroutine(RemoveGeneratorChildrenCo(0, this.transform.root.GetComponent<PowerStorage>()));
		}
		else{
			GameObject.Destroy(this.gameObject);
		}
	}

	public void StartRemoveGeneratorChildrenCo(int pipeCount, PowerStorage removeStorage){
		StartCoroutine (RemoveGeneratorChildrenCo (pipeCount, removeStorage));
	}

	/// <summary>
	/// Mirrors GeneratorChildrenCo, removing users from the given storage and passing the same
	/// storage down to child pipes.
	/// </summary>
	IEnumerator RemoveGeneratorChildrenCo(int pipeCount, PowerStorage removeStorage){
		int originalPipeCount = pipeCount;
		foreach(Transform child in this.transform){
			if (pipeCount % 15 == 0){
				yield return new WaitForFixedUpdate();
			}
			Debug.Log (pipeCount);
			if (child.GetComponent<PowerUser>() != null){
				if(removeStorage != null){
					if (removeStorage._powerUserDict.ContainsKey (child.transform.GetInstanceID())){
						removeStorage._powerUserDict.Remove (child.transform.GetInstanceID());
					}
				}
			}
			else{
				if (child.GetComponent<PowerUserPipe>() != null){
					pipeCount++;
					child.GetComponent<PowerUserPipe>().StartRemoveGeneratorChildrenCo(pipeCount, removeStorage);
				}		
			}
		}

		if (originalPipeCount == 0){  //when the first one is reached, after the entire if statement above has been done once completely
			// Walks backwards because SetParent(null) takes a child out of this transform's list
			// and shifts later indices; the detached pipes become roots and are not destroyed with
			// this object.
			for (int i = this.transform.childCount - 1; i >= 0; i--){
				Transform child = this.transform.GetChild(i);
				if (child.GetComponent<PowerUserPipe>() != null){
					child.SetParent(null);
				}
			}

			GameObject.Destroy(this.gameObject);
		}
			
	}

	/// <summary>
	/// Looks only at the first child: true if it is a PowerUser, otherwise whatever that child pipe
	/// reports; with no children it returns false.
	/// </summary>
	public bool GeneratorChildrenBool(){
		foreach(Transform child in this.transform){
			if (child.GetComponent<PowerUser>() != null){
				return true;
			}
			else{
				return child.GetComponent<PowerUserPipe>().GeneratorChildrenBool();
			}
		}
		return false;
	}

	public void UpdateSurroundingPipes(){

	}
}
