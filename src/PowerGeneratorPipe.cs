/*
 * Joins pipe segments into a Transform hierarchy that grows toward a PowerStorage at its root, and
 * keeps that storage's generator dictionary in step with the generators hanging beneath it.
 * SetupConnections probes both ends of a pipe, reparents whatever it touches, and recursively
 * starts setup on neighbours that have not begun, using _startingUp and _doneSetUp to stop
 * re-entry. Registration and removal then walk the hierarchy in coroutines, each pipe starting one
 * on its child pipes. DestroyThisPipe unregisters generators before detaching child pipes and
 * destroying the segment. Support visuals are switched on only where no nearby pipe in the
 * hierarchy already shows them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerGeneratorPipe : MonoBehaviour {

	public LayerMask _pipeLayer;
	public LayerMask _groundLayer;
	/// <summary>
	/// Set at the start of SetupConnections so a neighbour reached during its recursion does not
	/// call back into this pipe; _doneSetUp is set only when setup finishes.
	/// </summary>
	public bool _startingUp = false;
	public bool _doneSetUp = false;

	public Dictionary <int, GameObject> _powerGeneratorDict = new Dictionary<int, GameObject>();
	public PowerStorage _thisStorage;
	public PowerGenerator _thisGenerator;
	public Dictionary <int, PowerGeneratorPipe> _inFrontPipeDict = new Dictionary<int, PowerGeneratorPipe>();
	public Dictionary <int, PowerGeneratorPipe> _behindPipeDict = new Dictionary<int, PowerGeneratorPipe>();
	public bool _storageInFront = false;
	public bool _storageBehind = false;
	public bool _directPowerStorageConnectionInFront = false;
	public bool _directPowerGeneratorConnectionInFront = false;
	public bool _directPowerStorageConnectionBehind = false;
	public bool _directPowerGeneratorConnectionBehind = false;
	public BoxCollider _backCollider;
	public BoxCollider _frontCollider0;
	public BoxCollider _frontCollider1;
	public BoxCollider _frontCollider2;
	public GameObject _pipeSupports;
	/// <summary>
	/// Layer for the downward ray in CheckToTurnOnSupports; a hit within 10 units means no supports
	/// are needed.
	/// </summary>
	public LayerMask _checkLayer;
	public float _distanceOfEndsFromMiddle = 1f;

	/// <summary>
	/// End probe positions filled by SetupConnections, one unit ahead of and behind the centre
	/// along transform.forward.
	/// </summary>
	public List <Vector3> _connectPointList = new List<Vector3> ();
	/// <summary>
	/// Offset along forward for the two ground rays in AdjustForHeight.
	/// </summary>
	public float _halfLength = 0.5f;

	// Use this for initialization
	void Start () {
		// Skips setup when a neighbour's recursion already ran or is running it for this pipe.
		if (_startingUp == false && _doneSetUp == false) {
			SetupConnections ();
		}
	}

	public void CheckToTurnOnSupports (){
		RaycastHit hit; 
		Ray ray = new Ray(transform.position, -Vector3.up); 
		float distance = 0f;
		float distance2 = 0f;

		// A hit leaves supports unchanged; only the else path can turn them on.
		if (Physics.Raycast (ray, out hit, 10, (int)_checkLayer)) {

		} else { //if no support is beneath this pipe
			int parentCount = 0;
			Transform parentTrans = transform;
			bool foundSupport = false;

			// Looks at most two ancestors up, stopping at the first one that is missing or is not
			// a pipe.
			while (parentCount < 2) { //check parents for support
				parentTrans = parentTrans.parent;

				if (parentTrans != null) {
					PowerGeneratorPipe pipe = parentTrans.GetComponent<PowerGeneratorPipe> ();
					if (pipe != null) {
						if (pipe._pipeSupports.gameObject.activeSelf == true) {
							foundSupport = true;
							break;
						}
					} else {
						break;
					}
				} else {
					break;
				}
				parentCount += 1;
			}

			// Supports are enabled only when no checked ancestor or descendant pipe already shows
			// its own.
			if (foundSupport == false && FindSupportInChildren (0) == false) {
				_pipeSupports.gameObject.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Depth-limited search: count is raised before the test, so a call with 0 checks children
	/// (count 1), grandchildren (count 2) and great-grandchildren (count 3), and then stops because
	/// 3 &lt; 3 fails. Returns true at the first active support found.
	/// </summary>
	public bool FindSupportInChildren(int count){
		count++;
		bool check = false;

		foreach (Transform t in transform) {
			PowerGeneratorPipe pipe = t.GetComponent<PowerGeneratorPipe>();
			if (pipe != null) {
				if (pipe._pipeSupports.activeSelf == true) {
					check = true;
					break;
				} else {
					if (count < 3) {
						check = pipe.FindSupportInChildren (count);
						if (check == true) {
							break;
						}
					}
				}
			}
		}
		return check;
	}

	public void AdjustForHeight (){
		RaycastHit hit; 
		Ray ray = new Ray(transform.position - transform.forward * _halfLength, -Vector3.up); 
		float distance = 0f;
		float distance2 = 0f;

		if (Physics.Raycast (ray, out hit, 10f, (int)_groundLayer)) {
			distance = Mathf.Abs(transform.position.y - hit.point.y);
		}

		// Second ray from the other end; a ray with no hit leaves its distance at 0.
		ray = new Ray(transform.position + transform.forward * _halfLength, -Vector3.up); 
		if (Physics.Raycast (ray, out hit, 10f, (int)_groundLayer)) {
			distance2 = Mathf.Abs(transform.position.y - hit.point.y);
		}

		// Difference between the two ground drops, for example 0.2 and 1.2 give 1.0, which falls
		// in the band above 0.5 and below 1.49.
		float distance3 = Mathf.Abs (distance2 - distance);

		if (distance3 > 0.5f) {
			if (distance3 < 1.49f) {
				if (distance2 > distance) { //2nd point is lower

				}
			} else {
				if (distance2 > distance) {
				}	
			}
		}
	}

	public void SetupConnections(){ //no coroutines
		_connectPointList.Add (transform.position + transform.forward);
		_connectPointList.Add (transform.position - transform.forward);
		_startingUp = true;

		foreach (Vector3 point in _connectPointList) {
			// A 0.1 radius sphere at each end picks up only colliders on _pipeLayer that sit at
			// that join.
			Collider[] hitColliders = Physics.OverlapSphere (point, 0.1f, (int)_pipeLayer);

			foreach (Collider col in hitColliders) {
				// The sphere can catch this pipe's own collider, which must not be linked to
				// itself.
				if (col.transform.GetInstanceID () != transform.GetInstanceID ()) {
					PowerGeneratorPipe aPipe = col.transform.GetComponent<PowerGeneratorPipe> ();
					if (aPipe != null) { //other pipe
						if (aPipe._doneSetUp == true) { //other pipe's done with setup, so this will connect to it and be a child
							// If the neighbour already hangs under a storage, this pipe joins
							// beneath it; otherwise the neighbour's whole tree is pulled under
							// this pipe, so storage stays at the root.
							if (col.transform.root.GetComponent<PowerStorage> () != null) {
								transform.SetParent (col.transform);
							} else {
								col.transform.root.SetParent (transform);
							}
						} else if (aPipe._startingUp == false) { //other pipe isn't doing setup, so this will start doing its setup
							// Recursive and synchronous, so the neighbour's own probes and
							// reparenting finish before the parenting choice below is made.
							aPipe.SetupConnections ();
							if (col.transform.root.GetComponent<PowerStorage> () != null) {
								transform.SetParent (col.transform);
							} else {
								col.transform.root.SetParent (transform);
							}
						}
					} else { //storage
						// Non-pipe object on the pipe layer: this pipe goes under it if its root
						// holds a storage, otherwise the object becomes this pipe's child, where
						// generator walks can find it.
						if (col.transform.root.GetComponent<PowerStorage> () != null) {
							transform.SetParent (col.transform);
						} else {
							col.transform.SetParent (transform);
						}
					}
				}
			}
		}

		// A parentless pipe with several children is the top of a fresh tree, so its descendants
		// are rechecked; any other pipe goes straight to generator registration.
		if (transform.parent == null && transform.childCount > 1) {
			StartLowestChildrenCheckConnect (0);
		} else {
			StartCoroutine (GeneratorChildrenCo (0));
		}
		_doneSetUp = true;
	}

	public void StartLowestChildrenCheckConnect(int pipeCount){
		StartCoroutine (LowestChildrenCheckConnect (pipeCount));
	}

	/// <summary>
	/// pipeCount is handed down and raised once per child pipe; whenever it is a multiple of 15 at
	/// the top of an iteration (including 0 on the first), the coroutine waits one fixed update. A
	/// child with exactly one child reruns its own setup, while deeper branches recurse.
	/// </summary>
	private IEnumerator LowestChildrenCheckConnect(int pipeCount){//start from ground up, so no nested updates
		int originalPipeCount = pipeCount;
		foreach (Transform child in transform){
			if (pipeCount % 15 == 0) {
				yield return new WaitForFixedUpdate ();
			}
			if (child.GetComponent<PowerGenerator> () == null) {
				if (child.childCount == 1) { //then just check for connections, cause it should have none from before
					if (child.GetComponent<PowerGeneratorPipe> () != null) {
						child.GetComponent<PowerGeneratorPipe> ().SetupConnections ();
					}
				} else {
					if (child.GetComponent<PowerGeneratorPipe> () != null) {
						pipeCount += 1;
						child.GetComponent<PowerGeneratorPipe> ().StartLowestChildrenCheckConnect (pipeCount);
					}
				}
			}
		}

		// Only the outermost call (count 0) under a storage starts registration, so it runs once
		// for the whole tree.
		if (originalPipeCount == 0 && transform.root.GetComponent<PowerStorage>() != null) {
			StartCoroutine(GeneratorChildrenCo(0));
		}
	}

	private IEnumerator SetupConnectionsCoroutine(){ //deprecated
		_connectPointList.Add (transform.position + transform.forward);
		_connectPointList.Add (transform.position - transform.forward);
		_startingUp = true;

		foreach (Vector3 point in _connectPointList) {
			Collider[] hitColliders = Physics.OverlapSphere (point, 0.1f, (int)_pipeLayer);

			foreach (Collider col in hitColliders) {
				if (col.transform.GetInstanceID () != transform.GetInstanceID ()) {
					PowerGeneratorPipe aPipe = col.transform.GetComponent<PowerGeneratorPipe> ();
					if (aPipe != null) { //other pipe
						if (aPipe._doneSetUp == true) { //other pipe's done with setup, so this will connect to it and be a child
							if (col.transform.root.GetComponent<PowerStorage> () != null) {
								transform.SetParent (col.transform);
							} else if (transform.root.GetComponent<PowerStorage> () != null) {
								col.transform.SetParent (transform);
							} else if (col.transform.GetComponent<PowerGeneratorPipe> ().GeneratorChildrenBool ()) {
								col.transform.SetParent (transform);
							}
						} else if (aPipe._startingUp == false) { //other pipe isn't doing setup, so this will start doing its setup
							aPipe.SetupConnections ();
							while (aPipe._doneSetUp == false) {
								if (col.transform.root.GetComponent<PowerStorage> () != null) {
									transform.SetParent (col.transform);
								} else if (transform.root.GetComponent<PowerStorage> () != null) {
									col.transform.SetParent (transform);
								} else if (col.transform.GetComponent<PowerGeneratorPipe> ().GeneratorChildrenBool ()) {
									col.transform.SetParent (transform);
								}
								yield return new WaitForFixedUpdate();
							} 
						} else {
							continue;
						}
					} else { //storage
						if (col.transform.root.GetComponent<PowerStorage> () != null) {
							transform.SetParent (col.transform);
						} else {
							col.transform.SetParent (transform);
						}
					}
				}
				yield return new WaitForFixedUpdate();
			}
		}

		StartGeneratorChildrenCo (0);
		_doneSetUp = true;
	}

	private IEnumerator UndoSetupNextFrame(){ //deprecated
		yield return new WaitForFixedUpdate ();
		yield return new WaitForFixedUpdate ();
		if (transform.parent == null && transform.childCount == 1) {
			_startingUp = false;
			_doneSetUp = false;
		}
	}

	/// <summary>
	/// Synchronous depth-first collection into addList, descending only through pipe children.
	/// </summary>
	public void GeneratorChildren(List <GameObject> addList){
		foreach (Transform t in transform) {
			if (t.GetComponent<PowerGenerator> () != null) {
				addList.Add (t.gameObject);
			} else if (t.GetComponent<PowerGeneratorPipe> () != null) {
				t.GetComponent<PowerGeneratorPipe> ().GeneratorChildren (addList);
			}
		}
	}

	public void StartGeneratorChildrenCo(int count){
		StartCoroutine (GeneratorChildrenCo (count));
	}

	/// <summary>
	/// Registers each generator child in the root storage's dictionary under its transform instance
	/// ID and starts the same coroutine on each child pipe, sharing the every-15 wait rule.
	/// </summary>
	private IEnumerator GeneratorChildrenCo(int pipeCount){
		foreach (Transform t in transform){
			if (pipeCount % 15 == 0) {
				yield return new WaitForFixedUpdate ();
			}


			if (t.GetComponent<PowerGenerator> () != null) {
				if (transform.root.GetComponent<PowerStorage> () != null) {
					// The key check stops a duplicate-key exception when a branch is walked more
					// than once.
					if (!transform.root.GetComponent<PowerStorage> ()._powerGeneratorDict.ContainsKey (t.transform.GetInstanceID ())) {
						transform.root.GetComponent<PowerStorage> ()._powerGeneratorDict.Add (t.transform.GetInstanceID (), t.gameObject);
					}
				}
			} else if (t.GetComponent<PowerGeneratorPipe> () != null) {
				pipeCount += 1;
				t.GetComponent<PowerGeneratorPipe> ().StartGeneratorChildrenCo (pipeCount);
			}
		}
	}

	public void DestroyThisPipe(){
		// Outside a storage tree there is nothing to unregister, so the pipe is destroyed at once.
		if (transform.root.GetComponent<PowerStorage> () != null) {
			StartCoroutine (RemoveGeneratorChildrenCo (0, transform.root.GetComponent<PowerStorage>()));
		} else {
			Destroy (gameObject);
		}
	}

	public void StartRemoveGeneratorChildrenCo(int pipeCount, PowerStorage removeStorage){
		StartCoroutine (RemoveGeneratorChildrenCo (pipeCount, removeStorage));
	}

	/// <summary>
	/// The storage comes in as an argument instead of being read from transform.root, so removal
	/// still works after the outermost call detaches child pipes and their root changes.
	/// </summary>
	private IEnumerator RemoveGeneratorChildrenCo(int pipeCount, PowerStorage removeStorage){
		int originalPipeCount = pipeCount;

		foreach (Transform t in transform){
			if (pipeCount % 15 == 0) {
				yield return new WaitForFixedUpdate ();
			}

			Debug.Log (pipeCount);

			if (t.GetComponent<PowerGenerator> () != null) {
				if (removeStorage!= null) {
					if (removeStorage._powerGeneratorDict.ContainsKey (t.transform.GetInstanceID ())) {
						removeStorage._powerGeneratorDict.Remove (t.transform.GetInstanceID ());
					}
				}
			} else if (t.GetComponent<PowerGeneratorPipe> () != null) {
				pipeCount += 1;
				t.GetComponent<PowerGeneratorPipe> ().StartRemoveGeneratorChildrenCo (pipeCount, removeStorage);
			}
		}

		// Only the first call detaches and destroys; nested calls just unregister.
		if (originalPipeCount == 0) {//then destroy pipes
			// Iterates backward because SetParent(null) drops the child from this transform's list
			// and would shift later indexes.
			for (int i = transform.childCount - 1; i >= 0; i--){
				Transform t = transform.GetChild (i);
				if (t.GetComponent<PowerGeneratorPipe> () != null) {
					t.SetParent (null);
				}
			}
			// Destroying the GameObject also destroys its remaining non-pipe children, such as
			// attached generators.
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// The result comes from the first child alone: true if it is a generator, otherwise that child
	/// pipe's own check; false when there are no children.
	/// </summary>
	public bool GeneratorChildrenBool(){
		foreach (Transform t in transform) {
			if (t.GetComponent<PowerGenerator> () != null) {
				return true;
			} else {
				return t.GetComponent<PowerGeneratorPipe>().GeneratorChildrenBool ();
			}
		}
		return false;
	}

	public void UpdateSurroundingPipes(){
	}
}
