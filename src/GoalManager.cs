/*
 * Matches robots with places to pick items up from (bring-froms) and drop them off at (bring-tos).
 * Targets are kept in flat dictionaries and in per-item-type dictionaries split into priority
 * tiers, all keyed by instance ID. A robot asks through one of the public Start methods, which
 * launches a coroutine that picks a target by distance or at random and hands it over with
 * Robot.SetBringFrom or SetBringTo; a robot left without a target is parked in a waiting
 * dictionary. The Add methods register a new target and offer it to robots already waiting, while
 * Update takes turns, one frame each, retrying one robot from each of two waiting lists against
 * the typed registries. Most coroutines copy the dictionary they scan and yield a physics step per
 * candidate, so a search spans several steps and rechecks the robot's targets before assigning
 * anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

/// <summary>
/// Must sit on an active scene object: matching runs from Update and from coroutines started with
/// StartCoroutine, and those coroutines stop if this GameObject is deactivated or destroyed.
/// </summary>
public class GoalManager : MonoBehaviour {
	/// <summary>
	/// Round-robin cursors into _waitingRequestBringTosList and _waitingRequestBringFromsList.
	/// Removals can leave a cursor equal to the list's count, so each is wrapped back to 0 before
	/// it is used as an index.
	/// </summary>
	private int _bringToIterationCount;
	private int _bringFromIterationCount;

	/// <summary>
	/// Scratch lists shared by ReturnScrambledList and ReturnGO. Each call overwrites
	/// _unscrambledgoAIList, so their contents only mean something right after the call that filled
	/// them.
	/// </summary>
	private List<GameObject> _unscrambledgoAIList = new List<GameObject> ();
	private List<GameObject> _scrambledgoAIList = new List<GameObject> ();

	/// <summary>
	/// Flat registries of pickups and drop-offs, keyed by the target's transform instance ID. They
	/// are filled by AddBringFrom, AddBringFromHouse, AddBringFromAliens and AddBringTo and
	/// searched by the untyped Request methods. Entries go stale when an object is destroyed, which
	/// is why the coroutine searches skip null values.
	/// </summary>
	public Dictionary<int,GameObject> _bringFrom = new Dictionary<int, GameObject> ();
	public Dictionary<int,GameObject> _bringTo = new Dictionary<int, GameObject> ();


	/// <summary>
	/// Robots whose untyped request found nothing, keyed by the robot's transform instance ID. The
	/// Add methods draw from these, and a successful Request assignment removes the robot from both
	/// dictionaries before the target is handed over.
	/// </summary>
	public Dictionary<int,GameObject> _waitingRequestBringTos = new Dictionary<int, GameObject> ();
	public Dictionary<int,GameObject> _waitingRequestBringFroms = new Dictionary<int, GameObject> ();

	/// <summary>
	/// Robots retried by Update, one per call, through CheckBringFromsList and CheckBringTosList.
	/// An entry leaves its list when it is matched or null; in the bring-to list it also leaves
	/// when the robot no longer holds a box.
	/// </summary>
	public List<Robot> _waitingRequestBringTosList = new List<Robot> ();
	public List<Robot> _waitingRequestBringFromsList = new List<Robot> ();

	/// <summary>
	/// Per-item-type waiting robots for the typed requests, keyed by item type and then by robot
	/// instance ID. AddBringFromCoTypePriority and AddBringToCoTypePriority serve them when a
	/// target of that type is registered.
	/// </summary>
	public Dictionary<string,Dictionary<int,GameObject>> _waitingRequestBringTosTypeDict = new Dictionary<string, Dictionary<int,GameObject>> ();
	public Dictionary<string,Dictionary<int,GameObject>> _waitingRequestBringFromsTypeDict = new Dictionary<string, Dictionary<int,GameObject>> ();

	/// <summary>
	/// Typed registries: item type, then priority tier, then transform instance ID to target.
	/// Searches start at tier 3 and step down, so higher numbers are offered first. The coroutine
	/// searches stop after tier 2; among the methods that pick a target, only CheckBringTosList and
	/// CheckBringFromsList also reach tier 1. A station registered at tier p is removed from the
	/// tiers above p.
	/// </summary>
	public Dictionary<string,Dictionary<int,Dictionary<int,GameObject>>> _bringFromTypeDict = new Dictionary<string, Dictionary<int, Dictionary<int,GameObject>>> ();
	public Dictionary<string,Dictionary<int,Dictionary<int,GameObject>>> _bringToTypeDict = new Dictionary<string, Dictionary<int, Dictionary<int,GameObject>>> ();

	public Dictionary<int,GameObject> _availableRobotDispenserBoxes = new Dictionary<int, GameObject> ();

	/// <summary>
	/// Flips every frame so that Update alternates between the bring-from and bring-to waiting
	/// lists.
	/// </summary>
	private bool checkSwitch = true;
	private int count;

	/// <summary>
	/// Candidate pool rebuilt by CheckBringFromsList. Because it is keyed by instance ID, a target
	/// listed under several types or tiers enters it only once.
	/// </summary>
	private Dictionary<int,GameObject> _tempDict = new Dictionary<int, GameObject> ();

	/// <summary>
	/// Only colliders on these layers count as ground for the downward ray in
	/// GetTileDictOfTransform.
	/// </summary>
	public LayerMask _groundMask;
	/// <summary>
	/// Supplies _landDict, the list of tile dictionaries searched by GetTileDictOfTransform.
	/// </summary>
	public TileMeshGenMaster _tileMeshGen;

	private bool _BRADDEBUGPauseForPassIndex;

	/// <summary>
	/// Tells whether a loaded station is registered as a pickup for the item type of the box it
	/// holds, at the tier given by its own _reportPriority. An empty station yields false, and so
	/// does one registered only under another tier. Every dictionary level is checked with
	/// ContainsKey, so a missing type or tier gives false rather than throwing.
	/// </summary>
	public bool IsBringFromContained(ConveyorUnloadingStation potentialBringFrom){
		if(potentialBringFrom._myBox != null){
			if(_bringFromTypeDict.ContainsKey(potentialBringFrom._myBox._itemType)){
				if(_bringFromTypeDict[potentialBringFrom._myBox._itemType].ContainsKey(potentialBringFrom._reportPriority)){
					if(_bringFromTypeDict[potentialBringFrom._myBox._itemType][potentialBringFrom._reportPriority].ContainsKey(potentialBringFrom.transform.GetInstanceID())){
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Drop-off counterpart of IsBringFromContained. Only an empty station can match, the requested
	/// type must be one it accepts, and it must be registered for that type at its _reportPriority.
	/// A station holding a box yields false even if it is still in the registry.
	/// </summary>
	public bool IsBringToContained(ConveyorUnloadingStation potentialBringTo,string requestedType){
		if(potentialBringTo._myBox == null){
			if(potentialBringTo._allPossibleItemTypes.Contains(requestedType)){
				if(_bringToTypeDict.ContainsKey(requestedType) && _bringToTypeDict[requestedType].ContainsKey(potentialBringTo._reportPriority)){
					if(_bringToTypeDict[requestedType][potentialBringTo._reportPriority].ContainsKey(potentialBringTo.transform.GetInstanceID())){
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Fills _scrambledgoAIList with the dictionary's values in random order by repeatedly drawing
	/// a random index and moving that element across. Random.Range with int bounds excludes the
	/// upper bound, so the index is always valid. Example: values [A,B,C] with draws 2, 0, 0 give
	/// C, A, B. This leaves _unscrambledgoAIList empty, and each RemoveAt shifts the tail.
	/// </summary>
	private void ReturnScrambledList(Dictionary<int,GameObject> unscrambledDict){
		_unscrambledgoAIList = unscrambledDict.Values.ToList<GameObject> ();
		_scrambledgoAIList.Clear ();
		while(_unscrambledgoAIList.Count > 0){
			int removeElement = UnityEngine.Random.Range (0, _unscrambledgoAIList.Count);
			_scrambledgoAIList.Add (_unscrambledgoAIList [removeElement]);
			_unscrambledgoAIList.RemoveAt (removeElement);
		}
	}

	/// <summary>
	/// Returns a random value the robot can reach, or null when none qualifies. It draws a random
	/// index and returns that element if it is not null (Unity treats destroyed objects as null)
	/// and passes the robot's CanGoPosition check; otherwise it removes the element and draws
	/// again. Example: with three targets, an unreachable first draw and a reachable second draw
	/// return after two draws. Each value is tried at most once, and an empty dictionary returns
	/// null at once.
	/// </summary>
	private GameObject ReturnGO(Dictionary<int,GameObject> unscrambledDict,Robot requestingRobot){
		_unscrambledgoAIList = unscrambledDict.Values.ToList<GameObject> ();
		while(_unscrambledgoAIList.Count > 0){
			int removeElement = UnityEngine.Random.Range (0, _unscrambledgoAIList.Count);
			if(_unscrambledgoAIList[removeElement] != null){
				if(requestingRobot.CanGoPosition(_unscrambledgoAIList[removeElement].transform.position)){
					return _unscrambledgoAIList[removeElement];
				}
			}
			_unscrambledgoAIList.RemoveAt (removeElement);
		}
		return null;
	}

	/// <summary>
	/// Spreads retry work over frames. Frames alternate between the two waiting lists and each call
	/// examines a single robot, so with n robots in a list and none removed, every robot is
	/// revisited about every 2n frames.
	/// </summary>
	void Update(){
		if (checkSwitch) {
			checkSwitch = false;
			CheckBringFromsList ();
		} else {
			checkSwitch = true;
			CheckBringTosList ();
		}
	}

	/// <summary>
	/// Finds which tile dictionary the ground under a transform belongs to. The ray starts 1 unit
	/// above the position, so a transform resting on the ground is not inside the collider it
	/// should hit. The ray reaches 30 units down against _groundMask only. The hit transform's
	/// instance ID is looked up in each dictionary of _landDict in order, and the first match is
	/// returned. A miss or an unknown ground object gives null.
	/// </summary>
	private Dictionary<int,int> GetTileDictOfTransform(Transform trans){
		RaycastHit cast;
		Ray parentCheckRay = new Ray (trans.position+new Vector3(0,1,0), -Vector3.up);
		if (Physics.Raycast (parentCheckRay, out cast, 30, _groundMask)) {
			int groundGameObjectInsanceID = cast.transform.GetInstanceID ();
			foreach (Dictionary<int,int> tileDict in _tileMeshGen._landDict) {
				if (tileDict.ContainsKey (groundGameObjectInsanceID)) {
					return tileDict;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Retries one waiting robot that holds a box against the drop-offs for its box's item type.
	/// Tiers 3, 2 and 1 are tried in turn, and ReturnGO picks a random reachable drop-off from the
	/// first tier that has one. A matched robot gets the target and is removed. A robot that is
	/// null or holds no box is removed without a search. Any other robot stays, and the cursor
	/// moves on.
	/// </summary>
	private void CheckBringTosList(){
		if (_waitingRequestBringTosList.Count > 0) {
			// Removals shrink the list without moving the cursor, so the cursor can point past the
			// end; it is wrapped to the start before indexing.
			if (_bringToIterationCount >= _waitingRequestBringTosList.Count) {
				_bringToIterationCount = 0;
			}
			Robot bringingRobot = _waitingRequestBringTosList[_bringToIterationCount];
			if (bringingRobot != null) {
				if (bringingRobot._myHeldBox != null) {
					bool hasBeenDealtWith = false;
					if (_bringToTypeDict.ContainsKey (bringingRobot._myBoxItemType)) {
						int priorityNumber = 3;
						List<GameObject> allCandidates = new List<GameObject> ();
						GameObject returnObject = null;
						// returnObject stays null across empty tiers, so the first tier whose
						// ReturnGO finds a reachable drop-off ends the search. A tier that exists
						// but is empty is skipped without calling ReturnGO.
						for (; priorityNumber > 0; priorityNumber--) {
							if (_bringToTypeDict [bringingRobot._myBoxItemType].ContainsKey (priorityNumber) && _bringToTypeDict [bringingRobot._myBoxItemType] [priorityNumber].Count > 0) {

								returnObject = ReturnGO (_bringToTypeDict [bringingRobot._myBoxItemType] [priorityNumber], bringingRobot);
							}

							if (returnObject != null) {
								bringingRobot.SetBringTo (returnObject);
								// The cursor is not advanced after RemoveAt: the next robot has
								// shifted into this index and gets the next turn.
								_waitingRequestBringTosList.RemoveAt (_bringToIterationCount);
								hasBeenDealtWith = true;
								break;
							}
						}
					}
					// Also reached when the robot's item type has no drop-off registry at all. The
					// robot keeps its place and is retried on a later round.
					if (!hasBeenDealtWith) {
						//Add One To Search Iteration
						_bringToIterationCount++;
					}
				} else {
					// A robot with nothing to deliver needs no drop-off, so it leaves the list;
					// the cursor again stays where it is.
					_waitingRequestBringTosList.RemoveAt (_bringToIterationCount);
				}
			} else {
				// Destroyed robots compare equal to null and are dropped the same way.
				_waitingRequestBringTosList.RemoveAt (_bringToIterationCount);
			}
		}
	}

	/// <summary>
	/// True when at least one tier for the type holds a drop-off; empty inner dictionaries left
	/// behind by removals do not count.
	/// </summary>
	private bool BringToDictContains(string itemType){
		if (_bringToTypeDict.ContainsKey (itemType)) {
			foreach (int aPriority in _bringToTypeDict[itemType].Keys) {
				if (_bringToTypeDict [itemType] [aPriority].Count > 0) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Retries one waiting robot against every pickup whose item type currently has at least one
	/// drop-off. _tempDict is cleared once and then grows tier by tier, so the tier-2 pass draws
	/// from tiers 3 and 2 together, and the tier-1 pass from all three. Example: tier 3 holds only
	/// an unreachable A and tier 2 holds B; the tier-3 pass fails, and the tier-2 pass draws from
	/// {A, B} and can return B. An unmatched robot keeps its place while the cursor advances.
	/// </summary>
	private void CheckBringFromsList(){
		if (_waitingRequestBringFromsList.Count > 0) {
			if (_bringFromIterationCount >= _waitingRequestBringFromsList.Count) {
				_bringFromIterationCount = 0;
			}

			Robot bringingRobot = _waitingRequestBringFromsList[_bringFromIterationCount];
			bool hasBeenDealtWith = false;
			if (bringingRobot != null) {
				int priorityNumber = 3;
					
				List<GameObject> allCandidates = new List<GameObject> ();

				GameObject returnObject = null;
				_tempDict.Clear ();
				for (; priorityNumber > 0; priorityNumber--) {
					foreach (string aType in _bringFromTypeDict.Keys) {
						// Skips pickups of a type that has nowhere to deliver, so a robot is not
						// sent for an item it could not drop off.
						if (BringToDictContains (aType) && _bringFromTypeDict [aType].ContainsKey (priorityNumber)) {
							foreach (int aGameObjectInstID in _bringFromTypeDict [aType] [priorityNumber].Keys) {
								if (!_tempDict.ContainsKey (aGameObjectInstID)) {
									_tempDict.Add (aGameObjectInstID, _bringFromTypeDict [aType] [priorityNumber] [aGameObjectInstID]);
								}
							}
						}
					}
					if (_tempDict.Count > 0) {
						// ReturnGO returns only a non-null target this robot can reach, drawn at
						// random from the pool.
						returnObject = ReturnGO (_tempDict, bringingRobot);
						if (returnObject != null) {
							bringingRobot.SetBringFrom (returnObject);
							_waitingRequestBringFromsList.RemoveAt (_bringFromIterationCount);
							hasBeenDealtWith = true;
							break;
						}
					}

				}
				if (!hasBeenDealtWith) {
					//Add One To Search Iteration
					_bringFromIterationCount++;
				}
			} else {
				// Destroyed robots compare equal to null and are removed without advancing the
				// cursor.
				_waitingRequestBringFromsList.RemoveAt (_bringFromIterationCount);
			}
		}
	}

	/// <summary>
	/// The loop covers tiers 3 and 2 only; the result is true if either holds a drop-off for the
	/// type.
	/// </summary>
	private bool CheckBringToTypeDictHasItem32Priority(string itemType){
		if (_bringToTypeDict.ContainsKey (itemType)) {
			for(int aPriority = 3;aPriority > 1;aPriority--){
				if (_bringToTypeDict [itemType].ContainsKey (aPriority) && _bringToTypeDict [itemType][aPriority].Count > 0) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Checks tier 1 alone; every lookup is guarded, so a missing type or tier gives false.
	/// </summary>
	private bool CheckBringToTypeDictHasItem1Priority(string itemType){
		if (_bringToTypeDict.ContainsKey (itemType) && _bringToTypeDict [itemType].ContainsKey (1) && _bringToTypeDict [itemType][1].Count > 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Starts the house-aware random pickup request. The coroutine runs synchronously up to its
	/// first yield, so the candidate is chosen during this call and assigned after the next physics
	/// step.
	/// </summary>
	public void RequestBringFromCoHouseStart(GameObject requestGO){
		StartCoroutine (RequestBringFromCoHouse (requestGO));
	}
		
	/// <summary>
	/// Picks a random pickup from the flat registry and waits one physics step. It then assigns the
	/// pickup only if the robot still exists and has no drop-off target. The robot must also have
	/// either no pickup target or one that is a ChargingHouse marked
	/// _currentHouseTargetNotAvailable. With nothing registered, the robot is queued in
	/// _waitingRequestBringFroms. A busy robot is neither assigned nor queued.
	/// </summary>
	IEnumerator RequestBringFromCoHouse(GameObject requestGO){
		GameObject returnObject = null;
		float closestBringFromDistanceSqrd = Mathf.Infinity;
		bool canPathTo = false;

		Dictionary<int,GameObject> bringFromCopy = new Dictionary<int, GameObject> (_bringFrom);
		List<GameObject> bringFromList = new List<GameObject> ();
		// Works on a copy of _bringFrom, and destroyed entries are filtered out here; if requestGO
		// itself is gone, the list stays empty.
		foreach(GameObject aBringFrom in bringFromCopy.Values){
			if(aBringFrom != null && requestGO != null){
				bringFromList.Add (aBringFrom);
			}
		}

		if(bringFromList.Count > 0){
			returnObject = bringFromList [UnityEngine.Random.Range (0, bringFromList.Count)];
		}

		// State can change during this wait, so requestGO is checked again below and the robot's
		// targets are only read afterwards.
		yield return new WaitForFixedUpdate ();
		if(requestGO != null){
			if(returnObject == null){
				if(!_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
					_waitingRequestBringFroms.Add (requestGO.transform.GetInstanceID (),requestGO);
				}
			}else{
				// The two conditional expressions reduce to: the pickup target is null, or it
				// carries a ChargingHouse and _currentHouseTargetNotAvailable is set. A robot
				// whose pickup target is not a house is left alone.
				if ((requestGO.GetComponent<Robot> ()._bringFromTarget == null ? true : false) || (requestGO.GetComponent<Robot> ()._bringFromTarget.GetComponent<ChargingHouse> () != null ? requestGO.GetComponent<Robot> ()._currentHouseTargetNotAvailable : false)) {
					if (requestGO.GetComponent<Robot> ()._bringToTarget == null) {
						// The robot is cleared from both flat waiting dictionaries before the
						// target is handed over, so the Add methods will not offer it another.
						if (_waitingRequestBringFroms.ContainsKey (requestGO.transform.GetInstanceID ())) {
							_waitingRequestBringFroms.Remove (requestGO.transform.GetInstanceID ());
						}
						if (_waitingRequestBringTos.ContainsKey (requestGO.transform.GetInstanceID ())) {
							_waitingRequestBringTos.Remove (requestGO.transform.GetInstanceID ());
						}
						requestGO.GetComponent<Robot> ().SetBringFrom (returnObject);
					}
				}
			}
		}
	}

	public void AddBringFromHouse(GameObject bringFrom){
		StartCoroutine (AddBringFromHouseCo (bringFrom));
	}

	/// <summary>
	/// Registers a pickup, ignoring duplicates by instance ID. If robots are waiting, it picks one
	/// at random from _waitingRequestBringFroms and, after one physics step, offers the pickup
	/// under the same house rule as RequestBringFromCoHouse. Only that one robot is considered; if
	/// it is busy, the pickup simply stays registered.
	/// </summary>
	IEnumerator AddBringFromHouseCo(GameObject bringFrom){
		if(!_bringFrom.ContainsKey(bringFrom.transform.GetInstanceID())){
			_bringFrom.Add (bringFrom.transform.GetInstanceID (),bringFrom);
		}
		if(_waitingRequestBringFroms.Count > 0){
			GameObject returnObject = null;
			float closestBringFromDistanceSqrd = Mathf.Infinity;

			// The waiting dictionary is copied before filtering, so robots added or removed by
			// other code meanwhile do not disturb this pass.
			Dictionary<int,GameObject> waitingRequestBringFromsCopy = new Dictionary<int,GameObject> (_waitingRequestBringFroms);
			List<GameObject> waitingRequestersList = new List<GameObject> ();
			foreach(GameObject aBringFromRequester in waitingRequestBringFromsCopy.Values){
				if(aBringFromRequester != null && bringFrom != null){
					waitingRequestersList.Add (aBringFromRequester);
				}
			}
			if(waitingRequestersList.Count > 0){
				returnObject = waitingRequestersList [UnityEngine.Random.Range (0, waitingRequestersList.Count)];
			}

			yield return new WaitForFixedUpdate ();

			if(returnObject != null){
				if ((returnObject.GetComponent<Robot> ()._bringFromTarget == null ? true : false) || (returnObject.GetComponent<Robot> ()._bringFromTarget.GetComponent<ChargingHouse> () != null ? returnObject.GetComponent<Robot> ()._currentHouseTargetNotAvailable : false)) {
					if (returnObject.GetComponent<Robot> ()._bringToTarget == null) {
						// Rechecked because either object may have been destroyed during the
						// physics-step wait.
						if (returnObject != null && bringFrom != null) {
							returnObject.GetComponent<Robot> ().SetBringFrom (bringFrom);
							if (_waitingRequestBringFroms.ContainsKey (returnObject.transform.GetInstanceID ())) {
								_waitingRequestBringFroms.Remove (returnObject.transform.GetInstanceID ());
							}
						}
					}
				}
			}
		}
	}

	public void AddBringFrom(GameObject bringFrom){
		StartCoroutine (AddBringFromCo (bringFrom));
	}

	/// <summary>
	/// Registers a pickup and hands it to the nearest waiting robot that can reach it and does not
	/// have _goingToHouse set. If no robot can reach it, a second pass takes the nearest robot
	/// without _goingToHouse, ignoring reachability. Distances are squared magnitudes, which rank
	/// the same as true distances without a square root. The chosen robot gets the pickup only if
	/// it has neither a pickup nor a drop-off target.
	/// </summary>
	IEnumerator AddBringFromCo(GameObject bringFrom){
		if(!_bringFrom.ContainsKey(bringFrom.transform.GetInstanceID())){
			_bringFrom.Add (bringFrom.transform.GetInstanceID (),bringFrom);
		}
		if(_waitingRequestBringFroms.Count > 0){
			GameObject returnObject = null;
			float closestBringFromDistanceSqrd = Mathf.Infinity;

			Dictionary<int,GameObject> waitingRequestBringFromsCopy = new Dictionary<int,GameObject> (_waitingRequestBringFroms);
			foreach(GameObject aBringFromRequester in waitingRequestBringFromsCopy.Values){
				if(aBringFromRequester != null && bringFrom != null){
					Vector3 requestPos = bringFrom.transform.position;

					float sqrMagDistance = (aBringFromRequester.transform.position - requestPos).sqrMagnitude;
					if(sqrMagDistance < closestBringFromDistanceSqrd && aBringFromRequester.GetComponent<Robot>().CanGoPosition(requestPos) && !aBringFromRequester.GetComponent<Robot>()._goingToHouse){
						closestBringFromDistanceSqrd = sqrMagDistance;
						returnObject = aBringFromRequester;
					}
					// One physics step per examined robot: with n waiting robots a pass takes n
					// steps, and the targets checked after the loop reflect the state at its end.
					yield return new WaitForFixedUpdate();
				}
			}
			// closestBringFromDistanceSqrd only changes when returnObject is set. If the first
			// pass found nobody, it is still Infinity and the fallback starts fresh.
			if(returnObject == null){
				foreach(GameObject aBringFromRequester in waitingRequestBringFromsCopy.Values){
					if(aBringFromRequester != null && bringFrom != null){
						Vector3 requestPos = bringFrom.transform.position;

						float sqrMagDistance = (aBringFromRequester.transform.position - requestPos).sqrMagnitude;
						if(sqrMagDistance < closestBringFromDistanceSqrd && !aBringFromRequester.GetComponent<Robot>()._goingToHouse){
							closestBringFromDistanceSqrd = sqrMagDistance;
							returnObject = aBringFromRequester;
						}
						yield return new WaitForFixedUpdate();
					}
				}
			}

			if(returnObject != null){
				if(returnObject.GetComponent<Robot>()._bringFromTarget==null && returnObject.GetComponent<Robot>()._bringToTarget==null){
						// Rechecked after the yields, since the robot or the pickup may have been
						// destroyed, or the robot may have set _goingToHouse, in the meantime.
						if(returnObject != null && bringFrom != null && !returnObject.GetComponent<Robot>()._goingToHouse){
							returnObject.GetComponent<Robot>().SetBringFrom(bringFrom);
							if(_waitingRequestBringFroms.ContainsKey(returnObject.transform.GetInstanceID())){
								_waitingRequestBringFroms.Remove(returnObject.transform.GetInstanceID());
							}
						}
					}
			}
		}
	}

	public void AddBringFromAliens(GameObject bringFrom){
		StartCoroutine (AddBringFromAliensCo (bringFrom));
	}

	/// <summary>
	/// Registers a pickup and offers it to every waiting robot, not just one, so several robots can
	/// be sent to the same pickup. A robot without a pickup target takes it outright. A robot that
	/// has one switches only if the new pickup is closer by more than 1 in squared distance.
	/// Example: current target at 10 and new one at 8.5 gives 9.5 &lt; 10, so it switches; a new
	/// one at 9.5 gives 10.5, so it does not.
	/// </summary>
	IEnumerator AddBringFromAliensCo(GameObject bringFrom){
		if(!_bringFrom.ContainsKey(bringFrom.transform.GetInstanceID())){
			_bringFrom.Add (bringFrom.transform.GetInstanceID (),bringFrom);
		}
		if(_waitingRequestBringFroms.Count > 0){
			GameObject returnObject = null;

			// Copied because matched robots are removed from the live dictionary inside the loop.
			Dictionary<int,GameObject> waitingRequestBringFromsCopy = new Dictionary<int,GameObject> (_waitingRequestBringFroms);
			foreach(GameObject aBringFromRequester in waitingRequestBringFromsCopy.Values){
				if(aBringFromRequester != null && bringFrom != null){
					if(aBringFromRequester.GetComponent<Robot>()._bringFromTarget==null){
						aBringFromRequester.GetComponent<Robot>().SetBringFrom(bringFrom);
						if(_waitingRequestBringFroms.ContainsKey(aBringFromRequester.transform.GetInstanceID())){
							_waitingRequestBringFroms.Remove(aBringFromRequester.transform.GetInstanceID());
						}
					}else{
						Vector3 requestPos = bringFrom.transform.position;

						float sqrMagDistance = (aBringFromRequester.transform.position - requestPos).sqrMagnitude;
						if (sqrMagDistance+1f < (aBringFromRequester.transform.position - aBringFromRequester.GetComponent<Robot> ()._bringFromTarget.transform.position).sqrMagnitude) {
							aBringFromRequester.GetComponent<Robot>().SetBringFrom(bringFrom);
							if(_waitingRequestBringFroms.ContainsKey(aBringFromRequester.transform.GetInstanceID())){
								_waitingRequestBringFroms.Remove(aBringFromRequester.transform.GetInstanceID());
							}
						}
					}
					// One physics step per robot served; a robot destroyed by then fails the null
					// check when its turn comes.
					yield return new WaitForFixedUpdate();
				}
			}
		}
	}

	public void RequestBringFromCoAliensStart(GameObject requestGO){
		StartCoroutine (RequestBringFromCoAliens (requestGO));
	}

	/// <summary>
	/// Nearest-first pickup request over the flat registry. The first pass keeps the nearest pickup
	/// the robot can reach and sets canPathTo; if none is reachable, a second pass keeps the
	/// nearest of all. An idle robot takes the result outright. A robot with only a drop-off
	/// switches only if the pickup was reachable, nearer than its drop-off, and it has spare
	/// collection capacity. If nothing is found, the robot is queued in _waitingRequestBringFroms.
	/// </summary>
	IEnumerator RequestBringFromCoAliens(GameObject requestGO){
		GameObject returnObject = null;
		float closestBringFromDistanceSqrd = Mathf.Infinity;
		bool canPathTo = false;

		Dictionary<int,GameObject> bringFromCopy = new Dictionary<int, GameObject> (_bringFrom);
		foreach(GameObject aBringFrom in bringFromCopy.Values){
			if(aBringFrom != null && requestGO != null){
				Vector3 requestPos = requestGO.transform.position;

				float sqrMagDistance = (aBringFrom.transform.position - requestPos).sqrMagnitude;
				if(sqrMagDistance < closestBringFromDistanceSqrd && requestGO.GetComponent<Robot>().CanGoPosition(aBringFrom.transform.position)){
					closestBringFromDistanceSqrd = sqrMagDistance;
					returnObject = aBringFrom;
					canPathTo = true;
				}
				yield return new WaitForFixedUpdate();
			}
		}
		if(returnObject == null){
			foreach(GameObject aBringFrom in bringFromCopy.Values){
				if(aBringFrom != null && requestGO != null){
					Vector3 requestPos = requestGO.transform.position;
					float sqrMagDistance = (aBringFrom.transform.position - requestPos).sqrMagnitude;
					if(sqrMagDistance < closestBringFromDistanceSqrd){
						closestBringFromDistanceSqrd = sqrMagDistance;
						returnObject = aBringFrom;
					}
					yield return new WaitForFixedUpdate();
				}
			}
		}

		if(requestGO != null){
			if(returnObject == null){
				if(!_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
					_waitingRequestBringFroms.Add (requestGO.transform.GetInstanceID (),requestGO);
				}
			}else{
				if(requestGO.GetComponent<Robot>()._bringFromTarget==null && requestGO.GetComponent<Robot>()._bringToTarget==null){
					if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
					}
					if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
					}
					requestGO.GetComponent<Robot>().SetBringFrom(returnObject);
				}else if(requestGO.GetComponent<Robot>()._bringToTarget!=null && requestGO.GetComponent<Robot>()._bringFromTarget==null && canPathTo && requestGO.GetComponent<Robot>()._currentCollectionCount < requestGO.GetComponent<Robot>()._maxBringFromCollectionCount){
					// Example: a drop-off at squared distance 25 and a pickup at 9 give 25 > 9, so
					// the robot goes to the pickup first; equal distances keep the drop-off.
					if((requestGO.GetComponent<Robot>()._bringToTarget.transform.position - requestGO.transform.position).sqrMagnitude > (returnObject.transform.position - requestGO.transform.position).sqrMagnitude){
						if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
						}
						requestGO.GetComponent<Robot>().SetBringFrom(returnObject);
					}
				}
			}
		}
	}

	public void AddBringTo(GameObject bringTo){
		StartCoroutine (AddBringToCo (bringTo));
	}

	/// <summary>
	/// Registers a drop-off and offers it to every waiting robot that can reach it and does not
	/// have _goingToHouse set. A robot with no drop-off target takes it. A robot that already has
	/// one switches only if the new one is strictly nearer, so equal distances keep the old target.
	/// Several robots can receive the same drop-off in one pass, and each one matched is removed
	/// from _waitingRequestBringTos.
	/// </summary>
	IEnumerator AddBringToCo(GameObject bringTo){
		if(!_bringTo.ContainsKey(bringTo.transform.GetInstanceID())){
			_bringTo.Add (bringTo.transform.GetInstanceID(),bringTo);
		}
		if(_waitingRequestBringTos.Count > 0){
			GameObject returnObject = null;

			Dictionary<int,GameObject> waitingRequestBringTosCopy = new Dictionary<int,GameObject> (_waitingRequestBringTos);
			foreach(GameObject aBringToRequester in waitingRequestBringTosCopy.Values){
				if(aBringToRequester != null && bringTo != null && !aBringToRequester.GetComponent<Robot>()._goingToHouse){
					Vector3 requestPos = bringTo.transform.position;

					float sqrMagDistance = (aBringToRequester.transform.position - requestPos).sqrMagnitude;
					if(aBringToRequester.GetComponent<Robot>().CanGoPosition(requestPos)){
						if(aBringToRequester.GetComponent<Robot>()._bringToTarget != null){
							if((aBringToRequester.GetComponent<Robot>()._bringToTarget.transform.position - aBringToRequester.transform.position).sqrMagnitude > (bringTo.transform.position - aBringToRequester.transform.position).sqrMagnitude){
								aBringToRequester.GetComponent<Robot>().SetBringTo(bringTo);
								if(_waitingRequestBringTos.ContainsKey(aBringToRequester.transform.GetInstanceID())){
									_waitingRequestBringTos.Remove(aBringToRequester.transform.GetInstanceID());
								}
							}
						}else{
							aBringToRequester.GetComponent<Robot>().SetBringTo(bringTo);
							if(_waitingRequestBringTos.ContainsKey(aBringToRequester.transform.GetInstanceID())){
								_waitingRequestBringTos.Remove(aBringToRequester.transform.GetInstanceID());
							}
						}
					}
					// One physics step per robot; robots destroyed in the meantime fail the null
					// check on their turn.
					yield return new WaitForFixedUpdate();
				}
			}
		}
	}

	/// <summary>
	/// Returns the closest bringfrom, or null after queuing the requester as waiting.
	/// </summary>
	/// <returns>The closest bring from.</returns>
	/// <param name="requestGO">Request GO.</param>
	public GameObject RequestBringFrom(GameObject requestGO){
		// Synchronous, with no reachability test. A linear scan keeps the first pickup with the
		// smallest squared distance; the strict < keeps the earlier entry on ties. The robot's
		// targets are not touched; the caller applies the result. With an empty registry, the
		// requester is queued once per transform instance ID.
		Vector3 requestPos = requestGO.transform.position;
		GameObject returnObject = null;
		float closestBringFromDistanceSqrd = Mathf.Infinity;
		foreach(GameObject aBringFrom in _bringFrom.Values){
			float sqrMagDistance = (aBringFrom.transform.position - requestPos).sqrMagnitude;
			if(sqrMagDistance < closestBringFromDistanceSqrd){
				closestBringFromDistanceSqrd = sqrMagDistance;
				returnObject = aBringFrom;
			}
		}
		if(returnObject== null){
			if(!_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
				_waitingRequestBringFroms.Add (requestGO.transform.GetInstanceID (),requestGO);
			}
		}
		return returnObject;

	}

	public void RequestBringFromRandomCoStart(GameObject requestGO){
		StartCoroutine (RequestBringFromRandomCo (requestGO));
	}

	/// <summary>
	/// Random pickup request with no reachability or distance check. It decides before its only
	/// yield, so the whole request runs inside the StartCoroutine call. A robot with _goingToHouse
	/// set leaves the candidate list empty, so it is queued as waiting rather than assigned.
	/// </summary>
	IEnumerator RequestBringFromRandomCo(GameObject requestGO){
		GameObject returnObject = null;

		Dictionary<int,GameObject> bringFromCopy = new Dictionary<int, GameObject> (_bringFrom);
		List<GameObject> bringFromList = new List<GameObject> ();
		foreach(GameObject aBringFrom in bringFromCopy.Values){
			if(aBringFrom != null && requestGO != null && !requestGO.GetComponent<Robot>()._goingToHouse){
				bringFromList.Add (aBringFrom);
			}
		}

		if(bringFromList.Count > 0){
			returnObject = bringFromList [UnityEngine.Random.Range (0, bringFromList.Count)];
		}

		if(requestGO != null){
			if(returnObject == null){
				if(!_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
					_waitingRequestBringFroms.Add (requestGO.transform.GetInstanceID (),requestGO);
				}
			}else if (!requestGO.GetComponent<Robot>()._goingToHouse) {
				if(requestGO.GetComponent<Robot>()._bringFromTarget==null && requestGO.GetComponent<Robot>()._bringToTarget==null){
					if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
					}
					if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
					}
					requestGO.GetComponent<Robot>().SetBringFrom(returnObject);
				}else if(requestGO.GetComponent<Robot>()._bringToTarget!=null && requestGO.GetComponent<Robot>()._bringFromTarget==null && requestGO.GetComponent<Robot>()._currentCollectionCount < requestGO.GetComponent<Robot>()._maxBringFromCollectionCount){
					// A robot with a drop-off, no pickup and spare collection capacity goes to the
					// random pickup only when it is strictly nearer than its drop-off.
					if((requestGO.GetComponent<Robot>()._bringToTarget.transform.position - requestGO.transform.position).sqrMagnitude > (returnObject.transform.position - requestGO.transform.position).sqrMagnitude){
						if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
						}
						requestGO.GetComponent<Robot>().SetBringFrom(returnObject);
					}
				}
			}
		}
		yield return null;
	}

	public void RequestBringFromCoStart(GameObject requestGO){
		StartCoroutine (RequestBringFromCo (requestGO));
	}

	/// <summary>
	/// Nearest-first pickup request like RequestBringFromCoAliens, except that a robot with
	/// _goingToHouse set never gets a candidate in either pass and so ends up queued in
	/// _waitingRequestBringFroms. The final assignment checks the flag again, since it may have
	/// changed during the yields.
	/// </summary>
	IEnumerator RequestBringFromCo(GameObject requestGO){
		GameObject returnObject = null;
		float closestBringFromDistanceSqrd = Mathf.Infinity;
		bool canPathTo = false;

		Dictionary<int,GameObject> bringFromCopy = new Dictionary<int, GameObject> (_bringFrom);
		foreach(GameObject aBringFrom in bringFromCopy.Values){
			if(aBringFrom != null && requestGO != null){
				Vector3 requestPos = requestGO.transform.position;

				float sqrMagDistance = (aBringFrom.transform.position - requestPos).sqrMagnitude;
				if(sqrMagDistance < closestBringFromDistanceSqrd && requestGO.GetComponent<Robot>().CanGoPosition(aBringFrom.transform.position) && !requestGO.GetComponent<Robot>()._goingToHouse){
					closestBringFromDistanceSqrd = sqrMagDistance;
					returnObject = aBringFrom;
					canPathTo = true;
				}
				// Each examined pickup costs one physics step. The requester's position is reread
				// on every iteration, so a moving robot is measured from where it is at that step.
				yield return new WaitForFixedUpdate();
			}
		}
		if(returnObject == null){
			foreach(GameObject aBringFrom in bringFromCopy.Values){
				if(aBringFrom != null && requestGO != null && !requestGO.GetComponent<Robot>()._goingToHouse){
					Vector3 requestPos = requestGO.transform.position;
					float sqrMagDistance = (aBringFrom.transform.position - requestPos).sqrMagnitude;
					if(sqrMagDistance < closestBringFromDistanceSqrd){
						closestBringFromDistanceSqrd = sqrMagDistance;
						returnObject = aBringFrom;
					}
					yield return new WaitForFixedUpdate();
				}
			}
		}

		if(requestGO != null){
			if(returnObject == null){
				if(!_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
					_waitingRequestBringFroms.Add (requestGO.transform.GetInstanceID (),requestGO);
				}
			}else if (!requestGO.GetComponent<Robot>()._goingToHouse) {
				if(requestGO.GetComponent<Robot>()._bringFromTarget==null && requestGO.GetComponent<Robot>()._bringToTarget==null){
					if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
					}
					if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
					}
					requestGO.GetComponent<Robot>().SetBringFrom(returnObject);
				}else if(requestGO.GetComponent<Robot>()._bringToTarget!=null && requestGO.GetComponent<Robot>()._bringFromTarget==null && canPathTo && requestGO.GetComponent<Robot>()._currentCollectionCount < requestGO.GetComponent<Robot>()._maxBringFromCollectionCount){
					if((requestGO.GetComponent<Robot>()._bringToTarget.transform.position - requestGO.transform.position).sqrMagnitude > (returnObject.transform.position - requestGO.transform.position).sqrMagnitude){
						if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
						}
						requestGO.GetComponent<Robot>().SetBringFrom(returnObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the closest bringto, or null after queuing the requester as waiting.
	/// </summary>
	/// <returns>The closest bring to.</returns>
	/// <param name="requestGO">Request GO.</param>
	public GameObject RequestBringTo(GameObject requestGO){
		// Drop-off counterpart of RequestBringFrom: a linear nearest scan over _bringTo by squared
		// distance. It queues the requester in _waitingRequestBringTos when the registry is empty
		// and leaves the robot's targets to the caller.
		Vector3 requestPos = requestGO.transform.position;
		GameObject returnObject = null;
		float closestBringFromDistanceSqrd = Mathf.Infinity;
		foreach(GameObject aBringTo in _bringTo.Values){
			float sqrMagDistance = (aBringTo.transform.position - requestPos).sqrMagnitude;
			if(sqrMagDistance < closestBringFromDistanceSqrd){
				closestBringFromDistanceSqrd = sqrMagDistance;
				returnObject = aBringTo;
			}
		}
		if(returnObject== null){
			if(!_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
				_waitingRequestBringTos.Add (requestGO.transform.GetInstanceID (),requestGO);
			}
		}
		return returnObject;

	}

	public void RequestBringToCoStart(GameObject requestGO){
		StartCoroutine (RequestBringToCo (requestGO));
	}

	/// <summary>
	/// Nearest-first drop-off request over _bringTo, with a reachable pass and a fallback pass as
	/// in the pickup version. An idle robot without _goingToHouse takes the result. A robot that
	/// already has a drop-off and no pickup switches only if the new one was reachable and is
	/// strictly nearer. This path has no collection-count limit.
	/// </summary>
	IEnumerator RequestBringToCo(GameObject requestGO){
		GameObject returnObject = null;
		float closestBringFromDistanceSqrd = Mathf.Infinity;
		bool canPathTo = false;

		Dictionary<int,GameObject> bringToCopy = new Dictionary<int, GameObject> (_bringTo);
		foreach(GameObject aBringTo in bringToCopy.Values){
			if(aBringTo != null && requestGO != null){
				Vector3 requestPos = requestGO.transform.position;

				float sqrMagDistance = (aBringTo.transform.position - requestPos).sqrMagnitude;
				if(sqrMagDistance < closestBringFromDistanceSqrd && requestGO.GetComponent<Robot>().CanGoPosition(aBringTo.transform.position) && !requestGO.GetComponent<Robot>()._goingToHouse){
					canPathTo = true;
					closestBringFromDistanceSqrd = sqrMagDistance;
					returnObject = aBringTo;
				}
				yield return new WaitForFixedUpdate();
			}
		}
		if(returnObject == null){
			foreach(GameObject aBringTo in bringToCopy.Values){
				if(aBringTo != null && requestGO != null){
					Vector3 requestPos = requestGO.transform.position;
					float sqrMagDistance = (aBringTo.transform.position - requestPos).sqrMagnitude;
					if(sqrMagDistance < closestBringFromDistanceSqrd && !requestGO.GetComponent<Robot>()._goingToHouse){
						closestBringFromDistanceSqrd = sqrMagDistance;
						returnObject = aBringTo;
					}
					yield return new WaitForFixedUpdate();
				}
			}
		}

		if(requestGO != null){
			if(returnObject == null){
				if(!_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
					_waitingRequestBringTos.Add (requestGO.transform.GetInstanceID (),requestGO);
				}
			}else{
				if(requestGO.GetComponent<Robot>()._bringFromTarget==null && requestGO.GetComponent<Robot>()._bringToTarget==null && !requestGO.GetComponent<Robot>()._goingToHouse){
					if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
					}
					if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
					}
					requestGO.GetComponent<Robot>().SetBringTo(returnObject);
				}else if(requestGO.GetComponent<Robot>()._bringToTarget!=null && requestGO.GetComponent<Robot>()._bringFromTarget==null && canPathTo && !requestGO.GetComponent<Robot>()._goingToHouse){
					if((requestGO.GetComponent<Robot>()._bringToTarget.transform.position - requestGO.transform.position).sqrMagnitude > (returnObject.transform.position - requestGO.transform.position).sqrMagnitude){
						if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
						}
						requestGO.GetComponent<Robot>().SetBringTo(returnObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts RequestBringToCoPriorityRandom, the random-within-tier search, not the nearest-first
	/// RequestBringToCoPriority.
	/// </summary>
	public void RequestBringToCoPriorityStart(GameObject requestGO){
		StartCoroutine (RequestBringToCoPriorityRandom (requestGO));
	}
	/// <summary>
	/// Priority search through _bringToTypeDict, highest priority first.
	/// </summary>
	/// <param name="requestGO">Request GO.</param>
	IEnumerator RequestBringToCoPriority(GameObject requestGO){
		// Only tiers 3 and 2 are searched, so tier 1 drop-offs are never offered here. Within a
		// tier, item types are visited in dictionary order, and the first type whose tier yields
		// any candidate ends the search. The result is therefore the nearest drop-off of that one
		// type, not across all types. A robot with _goingToHouse set finds nothing and is queued
		// in _waitingRequestBringTos.
		GameObject returnObject = null;
		float closestBringFromDistanceSqrd = Mathf.Infinity;
		bool canPathTo = false;
		string typeCache = string.Empty;
		int priority = 3;
		while(priority > 1){
			foreach(string type in _bringToTypeDict.Keys){
				typeCache = type;
				if (_bringToTypeDict [type].ContainsKey (priority)) {
					// The tier is copied before the yields below, so registrations and removals
					// made in the meantime do not affect this pass.
					Dictionary<int,GameObject> bringToCopy = new Dictionary<int, GameObject> (_bringToTypeDict [type] [priority]);
					foreach(GameObject aBringTo in bringToCopy.Values){
						if(aBringTo != null && requestGO != null){
							Vector3 requestPos = requestGO.transform.position;

							float sqrMagDistance = (aBringTo.transform.position - requestPos).sqrMagnitude;
							if(sqrMagDistance < closestBringFromDistanceSqrd && requestGO.GetComponent<Robot>().CanGoPosition(aBringTo.transform.position) && !requestGO.GetComponent<Robot>()._goingToHouse){
								canPathTo = true;
								closestBringFromDistanceSqrd = sqrMagDistance;
								returnObject = aBringTo;
							}
							yield return new WaitForFixedUpdate();
						}
					}
					if(returnObject == null){
						foreach(GameObject aBringTo in bringToCopy.Values){
							if(aBringTo != null && requestGO != null){
								Vector3 requestPos = requestGO.transform.position;
								float sqrMagDistance = (aBringTo.transform.position - requestPos).sqrMagnitude;
								if(sqrMagDistance < closestBringFromDistanceSqrd&& !requestGO.GetComponent<Robot>()._goingToHouse){
									closestBringFromDistanceSqrd = sqrMagDistance;
									returnObject = aBringTo;
								}
								yield return new WaitForFixedUpdate();
							}
						}
					}
					if (returnObject != null) {
						break;
					}
				}
			}
			if (returnObject != null) {
				break;
			}
			priority--;
		}
		if(requestGO != null){
			if(returnObject == null){
				if(!_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
					_waitingRequestBringTos.Add (requestGO.transform.GetInstanceID (),requestGO);
				}
			}else{
				if(requestGO.GetComponent<Robot>()._bringFromTarget==null && requestGO.GetComponent<Robot>()._bringToTarget==null && !requestGO.GetComponent<Robot>()._goingToHouse){
					if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
					}
					if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
					}
					requestGO.GetComponent<Robot>().SetBringTo(returnObject);
				}else if(requestGO.GetComponent<Robot>()._bringToTarget!=null && requestGO.GetComponent<Robot>()._bringFromTarget==null && canPathTo && !requestGO.GetComponent<Robot>()._goingToHouse){
					if((requestGO.GetComponent<Robot>()._bringToTarget.transform.position - requestGO.transform.position).sqrMagnitude > (returnObject.transform.position - requestGO.transform.position).sqrMagnitude){
						if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
						}
						requestGO.GetComponent<Robot>().SetBringTo(returnObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Random variant of the typed drop-off search. For tiers 3 then 2, and each item type in
	/// dictionary order, it gathers that type's live drop-offs and, after one physics step, picks
	/// one at random. The first non-empty type tier wins, with no reachability check. A robot that
	/// finds nothing, including one with _goingToHouse set, is queued in _waitingRequestBringTos.
	/// </summary>
	IEnumerator RequestBringToCoPriorityRandom(GameObject requestGO){
		GameObject returnObject = null;
		float closestBringFromDistanceSqrd = Mathf.Infinity;
		bool canPathTo = false;
		string typeCache = string.Empty;
		int priority = 3;
		while(priority > 1){
			foreach(string type in _bringToTypeDict.Keys){
				typeCache = type;
				if (_bringToTypeDict [type].ContainsKey (priority)) {
					Dictionary<int,GameObject> bringToCopy = new Dictionary<int, GameObject> (_bringToTypeDict [type] [priority]);
					List<GameObject> bringToList = new List<GameObject> ();
					foreach(GameObject aBringTo in bringToCopy.Values){
						if(aBringTo != null && requestGO != null && !requestGO.GetComponent<Robot>()._goingToHouse){
							bringToList.Add (aBringTo);
						}
					}
					// A physics step is spent on every type tier examined, even an empty one, so a
					// request can take several steps before it decides.
					yield return new WaitForFixedUpdate ();
					if(bringToList.Count > 0){
						returnObject = bringToList [UnityEngine.Random.Range (0, bringToList.Count)];
					}
					if (returnObject != null) {
						break;
					}
				}
			}
			if (returnObject != null) {
				break;
			}
			priority--;
		}

		if(requestGO != null){
			if(returnObject == null){
				if(!_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
					_waitingRequestBringTos.Add (requestGO.transform.GetInstanceID (),requestGO);
				}
			}else{
				if(requestGO.GetComponent<Robot>()._bringFromTarget==null && requestGO.GetComponent<Robot>()._bringToTarget==null && !requestGO.GetComponent<Robot>()._goingToHouse){
					if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
					}
					if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
					}
					requestGO.GetComponent<Robot>().SetBringTo(returnObject);
				}else if(requestGO.GetComponent<Robot>()._bringToTarget!=null && requestGO.GetComponent<Robot>()._bringFromTarget==null && canPathTo && !requestGO.GetComponent<Robot>()._goingToHouse){
					if((requestGO.GetComponent<Robot>()._bringToTarget.transform.position - requestGO.transform.position).sqrMagnitude > (returnObject.transform.position - requestGO.transform.position).sqrMagnitude){
						if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
						}
						requestGO.GetComponent<Robot>().SetBringTo(returnObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts the nearest-first typed pickup search, RequestBringFromCoPriority.
	/// </summary>
	public void RequestBringFromCoPriorityStart(GameObject requestGO){
		StartCoroutine (RequestBringFromCoPriority (requestGO));
	}
	/// <summary>
	/// Priority search through _bringFromTypeDict, highest priority first.
	/// </summary>
	/// <param name="requestGO">Request GO.</param>
	IEnumerator RequestBringFromCoPriority(GameObject requestGO){
		// Mirrors RequestBringToCoPriority for pickups: tiers 3 and 2 only, types in dictionary
		// order, nearest reachable and then nearest overall within the first type tier that has a
		// candidate. A robot with a drop-off can still switch to the pickup if it was reachable,
		// the collection count is below the maximum, and the pickup is nearer.
		GameObject returnObject = null;
		float closestBringFromDistanceSqrd = Mathf.Infinity;
		bool canPathTo = false;
		string typeCache = string.Empty;
		int priority = 3;
		while(priority > 1){
			foreach(string type in _bringFromTypeDict.Keys){
				typeCache = type;
				if (_bringFromTypeDict [type].ContainsKey (priority)) {
					Dictionary<int,GameObject> bringFromCopy = new Dictionary<int, GameObject> (_bringFromTypeDict [type] [priority]);
					foreach(GameObject aBringFrom in bringFromCopy.Values){
						if(aBringFrom != null && requestGO != null){
							Vector3 requestPos = requestGO.transform.position;

							float sqrMagDistance = (aBringFrom.transform.position - requestPos).sqrMagnitude;
							if(sqrMagDistance < closestBringFromDistanceSqrd && requestGO.GetComponent<Robot>().CanGoPosition(aBringFrom.transform.position) && !requestGO.GetComponent<Robot>()._goingToHouse){
								closestBringFromDistanceSqrd = sqrMagDistance;
								returnObject = aBringFrom;
								canPathTo = true;
							}
							yield return new WaitForFixedUpdate();
						}
					}
					if(returnObject == null){
						foreach(GameObject aBringFrom in bringFromCopy.Values){
							if(aBringFrom != null && requestGO != null){
								Vector3 requestPos = requestGO.transform.position;
								float sqrMagDistance = (aBringFrom.transform.position - requestPos).sqrMagnitude;
								if(sqrMagDistance < closestBringFromDistanceSqrd && !requestGO.GetComponent<Robot>()._goingToHouse){
									closestBringFromDistanceSqrd = sqrMagDistance;
									returnObject = aBringFrom;
								}
								yield return new WaitForFixedUpdate();
							}
						}
					}
					if (returnObject != null) {
						break;
					}
				}
			}
			if (returnObject != null) {
				break;
			}
			priority--;
		}


		if(requestGO != null){
			if(returnObject == null){
				if(!_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
					_waitingRequestBringFroms.Add (requestGO.transform.GetInstanceID (),requestGO);
				}
			}else{
				if(requestGO.GetComponent<Robot>()._bringFromTarget==null && requestGO.GetComponent<Robot>()._bringToTarget==null && !requestGO.GetComponent<Robot>()._goingToHouse){
					if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
					}
					if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
					}
					requestGO.GetComponent<Robot>().SetBringFrom(returnObject);
				}else if(requestGO.GetComponent<Robot>()._bringToTarget!=null && requestGO.GetComponent<Robot>()._bringFromTarget==null && canPathTo && requestGO.GetComponent<Robot>()._currentCollectionCount < requestGO.GetComponent<Robot>()._maxBringFromCollectionCount && !requestGO.GetComponent<Robot>()._goingToHouse){
					if((requestGO.GetComponent<Robot>()._bringToTarget.transform.position - requestGO.transform.position).sqrMagnitude > (returnObject.transform.position - requestGO.transform.position).sqrMagnitude){
						if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
						}
						requestGO.GetComponent<Robot>().SetBringFrom(returnObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Random pickup counterpart of RequestBringToCoPriorityRandom over _bringFromTypeDict: tiers 3
	/// and 2, first non-empty type tier wins. Here the pick is made before the physics-step wait
	/// rather than after it.
	/// </summary>
	IEnumerator RequestBringFromCoPriorityRandom(GameObject requestGO){
		GameObject returnObject = null;
		float closestBringFromDistanceSqrd = Mathf.Infinity;
		bool canPathTo = false;
		string typeCache = string.Empty;
		int priority = 3;
		while(priority > 1){
			foreach(string type in _bringFromTypeDict.Keys){
				typeCache = type;
				if (_bringFromTypeDict [type].ContainsKey (priority)) {
					Dictionary<int,GameObject> bringFromCopy = new Dictionary<int, GameObject> (_bringFromTypeDict [type] [priority]);
					List<GameObject> bringFromList = new List<GameObject> ();
					foreach(GameObject aBringFrom in bringFromCopy.Values){
						if(aBringFrom != null && requestGO != null && !requestGO.GetComponent<Robot>()._goingToHouse){
							bringFromList.Add (aBringFrom);
						}
					}
					if(bringFromList.Count > 0){
						returnObject = bringFromList [UnityEngine.Random.Range (0, bringFromList.Count)];
					}
					yield return new WaitForFixedUpdate ();
					if (returnObject != null) {
						break;
					}
				}
			}
			if (returnObject != null) {
				break;
			}
			priority--;
		}


		if(requestGO != null){
			if(returnObject == null){
				if(!_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
					_waitingRequestBringFroms.Add (requestGO.transform.GetInstanceID (),requestGO);
				}
			}else{
				if(requestGO.GetComponent<Robot>()._bringFromTarget==null && requestGO.GetComponent<Robot>()._bringToTarget==null && !requestGO.GetComponent<Robot>()._goingToHouse){
					if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
					}
					if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
					}
					requestGO.GetComponent<Robot>().SetBringFrom(returnObject);
				}else if(requestGO.GetComponent<Robot>()._bringToTarget!=null && requestGO.GetComponent<Robot>()._bringFromTarget==null && canPathTo && requestGO.GetComponent<Robot>()._currentCollectionCount < requestGO.GetComponent<Robot>()._maxBringFromCollectionCount && !requestGO.GetComponent<Robot>()._goingToHouse){
					if((requestGO.GetComponent<Robot>()._bringToTarget.transform.position - requestGO.transform.position).sqrMagnitude > (returnObject.transform.position - requestGO.transform.position).sqrMagnitude){
						if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
						}
						requestGO.GetComponent<Robot>().SetBringFrom(returnObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Priority search of one item type through _bringFromTypeDict, highest priority first.
	/// </summary>
	/// <param name="requestGO">Request GO.</param>
	/// <param name="type">Type.</param>
	IEnumerator RequestBringFromCoTypePriority(GameObject requestGO,string type){
		// Pickup search limited to one item type: tiers 3 then 2, nearest reachable first and
		// nearest overall as a fallback. An unknown type skips the search. An unmatched robot is
		// queued per type in _waitingRequestBringFromsTypeDict, where AddBringFromCoTypePriority
		// looks when a pickup of that type is registered.
		GameObject returnObject = null;
		float closestBringFromDistanceSqrd = Mathf.Infinity;
		bool canPathTo = false;
		int priority = 3;

		if (_bringFromTypeDict.ContainsKey (type)) {
			while (priority > 1) {
				if (_bringFromTypeDict [type].ContainsKey (priority)) {
					Dictionary<int,GameObject> bringFromCopy = new Dictionary<int, GameObject> (_bringFromTypeDict [type] [priority]);
					foreach(GameObject aBringFrom in bringFromCopy.Values){
						if(aBringFrom != null && requestGO != null){
							Vector3 requestPos = requestGO.transform.position;

							float sqrMagDistance = (aBringFrom.transform.position - requestPos).sqrMagnitude;
							if(sqrMagDistance < closestBringFromDistanceSqrd && requestGO.GetComponent<Robot>().CanGoPosition(aBringFrom.transform.position) && !requestGO.GetComponent<Robot>()._goingToHouse){
								closestBringFromDistanceSqrd = sqrMagDistance;
								returnObject = aBringFrom;
								canPathTo = true;
							}
							yield return new WaitForFixedUpdate();
						}
					}
					if(returnObject == null){
						foreach(GameObject aBringFrom in bringFromCopy.Values){
							if(aBringFrom != null && requestGO != null){
								Vector3 requestPos = requestGO.transform.position;
								float sqrMagDistance = (aBringFrom.transform.position - requestPos).sqrMagnitude;
								if(sqrMagDistance < closestBringFromDistanceSqrd && !requestGO.GetComponent<Robot>()._goingToHouse){
									closestBringFromDistanceSqrd = sqrMagDistance;
									returnObject = aBringFrom;
								}
								yield return new WaitForFixedUpdate();
							}
						}
					}
					if (returnObject != null) {
						break;
					}
				}
				priority--;
			}
		}


		if(requestGO != null){
			if(returnObject == null){
				if(!_waitingRequestBringFromsTypeDict.ContainsKey(type)){
					// The first waiter for a type creates that type's inner dictionary.
					Dictionary<int,GameObject> tempDict = new Dictionary<int, GameObject> ();
					tempDict.Add (requestGO.GetInstanceID (), requestGO);

					_waitingRequestBringFromsTypeDict.Add (type, tempDict);
				}else{
					_waitingRequestBringFromsTypeDict [type].Add (requestGO.GetInstanceID (), requestGO);
				}


			}else{
				if(requestGO.GetComponent<Robot>()._bringFromTarget==null && requestGO.GetComponent<Robot>()._bringToTarget==null && !requestGO.GetComponent<Robot>()._goingToHouse){
					if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
					}
					if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
					}
					// A matched robot is also removed from the type's waiting dictionary, so a
					// later pickup of this type is not offered to it.
					if(_waitingRequestBringFromsTypeDict.ContainsKey(type) && _waitingRequestBringFromsTypeDict[type].ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringFromsTypeDict[type].Remove(requestGO.transform.GetInstanceID());
					}
					//Returned Object Not Null, Suggesting Condfirmed Item Availability
					requestGO.GetComponent<Robot>().SetBringFrom(returnObject);
				}else if(requestGO.GetComponent<Robot>()._bringToTarget!=null && requestGO.GetComponent<Robot>()._bringFromTarget==null && canPathTo && requestGO.GetComponent<Robot>()._currentCollectionCount < requestGO.GetComponent<Robot>()._maxBringFromCollectionCount && !requestGO.GetComponent<Robot>()._goingToHouse){
					if((requestGO.GetComponent<Robot>()._bringToTarget.transform.position - requestGO.transform.position).sqrMagnitude > (returnObject.transform.position - requestGO.transform.position).sqrMagnitude){
						if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringFromsTypeDict.ContainsKey(type) && _waitingRequestBringFromsTypeDict[type].ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringFromsTypeDict[type].Remove(requestGO.transform.GetInstanceID());
						}
						requestGO.GetComponent<Robot>().SetBringFrom(returnObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Priority search of one item type through _bringToTypeDict, highest priority first.
	/// </summary>
	/// <param name="requestGO">Request GO.</param>
	/// <param name="type">Type.</param>
	IEnumerator RequestBringToCoTypePriority(GameObject requestGO,string type){
		// Drop-off search for one item type, mirroring RequestBringFromCoTypePriority: tiers 3 and
		// 2, nearest reachable and then nearest overall. An unmatched robot is queued in
		// _waitingRequestBringTosTypeDict for AddBringToCoTypePriority. A matched robot is cleared
		// from the flat waiting dictionaries and from this type's pickup and drop-off waiting
		// dictionaries before SetBringTo.
		GameObject returnObject = null;
		float closestBringFromDistanceSqrd = Mathf.Infinity;
		bool canPathTo = false;
		int priority = 3;

		if (_bringToTypeDict.ContainsKey (type)) {
			while (priority > 1) {
				if (_bringToTypeDict [type].ContainsKey (priority)) {
					Dictionary<int,GameObject> bringToCopy = new Dictionary<int, GameObject> (_bringToTypeDict [type] [priority]);
					foreach(GameObject aBringTo in bringToCopy.Values){
						if(aBringTo != null && requestGO != null){
							Vector3 requestPos = requestGO.transform.position;

							float sqrMagDistance = (aBringTo.transform.position - requestPos).sqrMagnitude;
							if(sqrMagDistance < closestBringFromDistanceSqrd && requestGO.GetComponent<Robot>().CanGoPosition(aBringTo.transform.position) && !requestGO.GetComponent<Robot>()._goingToHouse){
								canPathTo = true;
								closestBringFromDistanceSqrd = sqrMagDistance;
								returnObject = aBringTo;
							}
							yield return new WaitForFixedUpdate();
						}
					}
					if(returnObject == null){
						foreach(GameObject aBringTo in bringToCopy.Values){
							if(aBringTo != null && requestGO != null){
								Vector3 requestPos = requestGO.transform.position;
								float sqrMagDistance = (aBringTo.transform.position - requestPos).sqrMagnitude;
								if(sqrMagDistance < closestBringFromDistanceSqrd && !requestGO.GetComponent<Robot>()._goingToHouse){
									closestBringFromDistanceSqrd = sqrMagDistance;
									returnObject = aBringTo;
								}
								yield return new WaitForFixedUpdate();
							}
						}
					}
					if (returnObject != null) {
						break;
					}
				}
				priority--;
			}
		}

		if(requestGO != null){
			if(returnObject == null){
				// Typed queueing: AddBringToCoTypePriority reads this per-type dictionary when a
				// drop-off of the same type is registered.
				if(!_waitingRequestBringTosTypeDict.ContainsKey(type)){
					Dictionary<int,GameObject> tempDict = new Dictionary<int, GameObject> ();
					tempDict.Add (requestGO.GetInstanceID (), requestGO);

					_waitingRequestBringTosTypeDict.Add (type, tempDict);
				}else{
					_waitingRequestBringTosTypeDict [type].Add (requestGO.GetInstanceID (), requestGO);
				}



			}else{
				if(requestGO.GetComponent<Robot>()._bringFromTarget==null && requestGO.GetComponent<Robot>()._bringToTarget==null && !requestGO.GetComponent<Robot>()._goingToHouse){
					if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
					}
					if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
					}
					if(_waitingRequestBringFromsTypeDict.ContainsKey(type) && _waitingRequestBringFromsTypeDict[type].ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringFromsTypeDict[type].Remove(requestGO.transform.GetInstanceID());
					}
					if(_waitingRequestBringTosTypeDict.ContainsKey(type) && _waitingRequestBringTosTypeDict[type].ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringTosTypeDict[type].Remove(requestGO.transform.GetInstanceID());
					}
					requestGO.GetComponent<Robot>().SetBringTo(returnObject);
				}else if(requestGO.GetComponent<Robot>()._bringToTarget!=null && requestGO.GetComponent<Robot>()._bringFromTarget==null && canPathTo && !requestGO.GetComponent<Robot>()._goingToHouse){
					if((requestGO.GetComponent<Robot>()._bringToTarget.transform.position - requestGO.transform.position).sqrMagnitude > (returnObject.transform.position - requestGO.transform.position).sqrMagnitude){
						if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringFromsTypeDict.ContainsKey(type) && _waitingRequestBringFromsTypeDict[type].ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringFromsTypeDict[type].Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringTosTypeDict.ContainsKey(type) && _waitingRequestBringTosTypeDict[type].ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringTosTypeDict[type].Remove(requestGO.transform.GetInstanceID());
						}
						requestGO.GetComponent<Robot>().SetBringTo(returnObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Removes a target from exactly one tier; a missing type, tier or ID makes the call do
	/// nothing. Other tiers keep their listing, and an emptied tier dictionary stays in place.
	/// </summary>
	public void RemoveBringFromTypePriority(GameObject bringFrom,string type,int priority){
		if (_bringFromTypeDict.ContainsKey (type) && _bringFromTypeDict [type].ContainsKey (priority) && _bringFromTypeDict [type] [priority].ContainsKey (bringFrom.transform.GetInstanceID ())) {
			_bringFromTypeDict [type] [priority].Remove (bringFrom.transform.GetInstanceID ());
		}
	}

	/// <summary>
	/// Registers a station for a type at one priority. Other objects (dirt, plants, a robot transfer
	/// tube) go through AddBringFromCoTypePriority, which also serves a robot waiting for the type.
	/// </summary>
	public void AddBringFromTypePriority(GameObject bringFrom,string type,int priority){
		// Example: registering at tier 1 first removes the station from tiers 2 and 3. At tier 3
		// the cleanup is skipped because priority < 3 fails. Tiers below the given priority are
		// left untouched. A station already listed at the target tier returns early, and missing
		// type or tier dictionaries are created on demand. This branch does not notify waiting
		// robots; only the coroutine used for other objects does. A null bringFrom does nothing.
		if (bringFrom != null && bringFrom.GetComponent<ConveyorUnloadingStation> () != null) {
			//Add ConveyorUnloadingStation to bringFrom with priority LEVEL CHECK add ConveyorUnloadStation GAMEOBJECT to the _bringFromTypeDict with its required stage

			//Remove this Machines Existance as a bring from at every higher priority number
			if (_bringFromTypeDict.ContainsKey (type) && priority < 3) {
				for (int eachPriority = priority + 1; eachPriority <= 3; eachPriority++) {
					if (_bringFromTypeDict [type].ContainsKey (eachPriority) && _bringFromTypeDict [type] [eachPriority].ContainsKey (bringFrom.transform.GetInstanceID ())) {
						_bringFromTypeDict [type] [eachPriority].Remove (bringFrom.transform.GetInstanceID ());
					}
				}
			}
			if (_bringFromTypeDict.ContainsKey (type)) {
					if (_bringFromTypeDict [type].ContainsKey (priority)) {
					
						if (_bringFromTypeDict [type] [priority].ContainsKey (bringFrom.transform.GetInstanceID ())) {
							return;
						}
						_bringFromTypeDict [type] [priority].Add (bringFrom.transform.GetInstanceID (), bringFrom);
					
					} else {
						Dictionary<int,GameObject> newReportDictionary = new Dictionary<int, GameObject> ();
						newReportDictionary.Add (bringFrom.transform.GetInstanceID (), bringFrom);

						_bringFromTypeDict [type].Add (priority, newReportDictionary);
					}
				} else {
				Dictionary<int,Dictionary<int,GameObject>> newDictionary = new Dictionary<int, Dictionary<int, GameObject>> ();
				Dictionary<int,GameObject> newReportDictionary = new Dictionary<int, GameObject> ();
				newReportDictionary.Add(bringFrom.transform.GetInstanceID(),bringFrom);

				newDictionary.Add (priority, newReportDictionary);
				_bringFromTypeDict.Add (type, newDictionary);
				}
		
		} else if (bringFrom != null) {
			StartCoroutine (AddBringFromCoTypePriority (bringFrom, type, priority));
		}
	}

	/// <summary>
	/// Exact-tier membership test by transform instance ID; a listing under another tier or type
	/// gives false.
	/// </summary>
	public bool ContainsBringFromObject(GameObject bringFrom, string type, int priority){
		if (_bringFromTypeDict.ContainsKey (type) && _bringFromTypeDict [type].ContainsKey (priority) && _bringFromTypeDict [type] [priority].ContainsKey (bringFrom.transform.GetInstanceID ())) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Inserts the pickup without clearing other tiers, then serves the first waiting robot of this
	/// type, in dictionary order, that can reach it. The loop stops at that robot without yielding,
	/// while each unreachable robot costs one physics step. The robot is assigned only if it has
	/// neither target, and is then removed from the flat and typed waiting dictionaries. A
	/// duplicate registration exits before anyone is served.
	/// </summary>
	IEnumerator AddBringFromCoTypePriority(GameObject bringFrom,string type,int priority){
		
		//Add ConveyorUnloadingStation to bringFrom with priority LEVEL CHECK add ConveyorUnloadStation GAMEOBJECT to the _bringFromTypeDict with its required stage

		if (_bringFromTypeDict.ContainsKey (type)) {
			if (_bringFromTypeDict [type].ContainsKey (priority)) {
				if (_bringFromTypeDict [type] [priority].ContainsKey (bringFrom.transform.GetInstanceID ())) {
					yield break;
				} else {
					_bringFromTypeDict [type] [priority].Add (bringFrom.transform.GetInstanceID (), bringFrom);
				}
			} else {
				Dictionary<int,GameObject> newReportDictionary = new Dictionary<int, GameObject> ();
				newReportDictionary.Add (bringFrom.transform.GetInstanceID (), bringFrom);

				_bringFromTypeDict [type].Add (priority, newReportDictionary);
			}
		} else {
			Dictionary<int,Dictionary<int,GameObject>> newDictionary = new Dictionary<int, Dictionary<int, GameObject>> ();
			Dictionary<int,GameObject> newReportDictionary = new Dictionary<int, GameObject> ();
			newReportDictionary.Add(bringFrom.transform.GetInstanceID(),bringFrom);

			newDictionary.Add (priority, newReportDictionary);
			_bringFromTypeDict.Add (type, newDictionary);
		}
		// Only robots queued by the typed requests are considered; robots in the flat
		// _waitingRequestBringFroms are not searched here.
		if(_waitingRequestBringFromsTypeDict.ContainsKey (type) &&_waitingRequestBringFromsTypeDict[type].Count > 0){
			GameObject returnObject = null;

			Dictionary<int,GameObject> waitingRequestBringFromsCopy = new Dictionary<int,GameObject> (_waitingRequestBringFromsTypeDict[type]);
			foreach(GameObject aBringFromRequester in waitingRequestBringFromsCopy.Values){
				if(aBringFromRequester != null && bringFrom != null){
					Vector3 requestPos = bringFrom.transform.position;

					if(aBringFromRequester.GetComponent<Robot>().CanGoPosition(requestPos)){
						returnObject = aBringFromRequester;
						break;
					}
					yield return new WaitForFixedUpdate();
				}
			}

			if(returnObject != null){
				if(returnObject.GetComponent<Robot>()._bringFromTarget==null && returnObject.GetComponent<Robot>()._bringToTarget==null){
					if(returnObject != null && bringFrom != null){
						returnObject.GetComponent<Robot>().SetBringFrom(bringFrom);
						if(_waitingRequestBringFroms.ContainsKey(returnObject.transform.GetInstanceID())){
							_waitingRequestBringFroms.Remove(returnObject.transform.GetInstanceID());
						}
						if(_waitingRequestBringFromsTypeDict.ContainsKey(type) && _waitingRequestBringFromsTypeDict[type].ContainsKey(returnObject.transform.GetInstanceID())){
							_waitingRequestBringFromsTypeDict[type].Remove(returnObject.transform.GetInstanceID());
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Removes a drop-off from exactly one tier; a missing type, tier or ID makes the call do
	/// nothing.
	/// </summary>
	public void RemoveBringToTypePriority(GameObject bringTo,string type,int priority){
		if (_bringToTypeDict.ContainsKey (type) && _bringToTypeDict [type].ContainsKey (priority) && _bringToTypeDict [type] [priority].ContainsKey (bringTo.transform.GetInstanceID ())) {
			_bringToTypeDict [type] [priority].Remove (bringTo.transform.GetInstanceID ());
		}
	}

	/// <summary>
	/// Registers a drop-off for a type at one priority, clearing it from higher tiers the same way
	/// as the pickup add. Other objects than stations (containers) go through
	/// AddBringToCoTypePriority, which also serves the robots waiting for the type.
	/// </summary>
	public void AddBringToTypePriority(GameObject bringTo,string type, int priority){
		if (bringTo != null && bringTo.GetComponent<ConveyorUnloadingStation> () != null) {
			// A truck load station is registered only while the Truck on its root object reports
			// _stoppedAtLoadStation. Otherwise the call returns and the station is not listed at
			// any tier.
			if (bringTo.GetComponent<ConveyorUnloadingStation> ()._isTruckLoadStation && bringTo.transform.root.GetComponent<Truck> ()._stoppedAtLoadStation == false) {
				return;
			}
			//Add ConveyorUnloadingStation to bringTo with priority LEVEL CHECK add ConveyorUnloadStation GAMEOBJECT to the _bringToTypeDict with its required stage
			if (_bringToTypeDict.ContainsKey (type) && priority < 3) {
				// Same cleanup as for pickups: priority 2 clears tier 3, and priority 1 clears
				// tiers 2 and 3.
				for (int eachPriority = priority + 1; eachPriority <= 3; eachPriority++) {
					if (_bringToTypeDict [type].ContainsKey (eachPriority) && _bringToTypeDict [type] [eachPriority].ContainsKey (bringTo.transform.GetInstanceID ())) {
						_bringToTypeDict [type] [eachPriority].Remove (bringTo.transform.GetInstanceID ());
					}
				}
			}
			if (_bringToTypeDict.ContainsKey (type)) {
					if (_bringToTypeDict [type].ContainsKey (priority)) {

						if (_bringToTypeDict [type] [priority].ContainsKey (bringTo.transform.GetInstanceID ())) {
							return;
						}
						_bringToTypeDict [type] [priority].Add (bringTo.transform.GetInstanceID (), bringTo);
					} else {
						Dictionary<int,GameObject> newReportDictionary = new Dictionary<int, GameObject> ();
						newReportDictionary.Add (bringTo.transform.GetInstanceID (), bringTo);

						_bringToTypeDict [type].Add (priority, newReportDictionary);
					}
				} else {
				Dictionary<int,Dictionary<int,GameObject>> newDictionary = new Dictionary<int, Dictionary<int, GameObject>> ();
				Dictionary<int,GameObject> newReportDictionary = new Dictionary<int, GameObject> ();
				newReportDictionary.Add(bringTo.transform.GetInstanceID(),bringTo);

				newDictionary.Add (priority, newReportDictionary);
				_bringToTypeDict.Add (type, newDictionary);
				}
		
		} else if (bringTo != null) {
			StartCoroutine (AddBringToCoTypePriority (bringTo, type, priority));
		}
	}

	/// <summary>
	/// Exact-tier membership test for drop-offs by transform instance ID.
	/// </summary>
	public bool ContainsBringToObject(GameObject bringTo, string type, int priority){
		if (_bringToTypeDict.ContainsKey (type) && _bringToTypeDict [type].ContainsKey (priority) && _bringToTypeDict [type] [priority].ContainsKey (bringTo.transform.GetInstanceID ())) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Inserts the drop-off at its tier without clearing others. It then offers it to every robot
	/// queued for this type that can reach it and has no drop-off target. Several robots may be
	/// given the same drop-off; each is removed from the typed waiting dictionary only, not from
	/// the flat ones. Every examined robot, matched or not, costs one physics step.
	/// </summary>
	IEnumerator AddBringToCoTypePriority(GameObject bringTo,string type,int priority){
		//Add ConveyorUnloadingStation to bringTo with priority LEVEL CHECK add ConveyorUnloadStation GAMEOBJECT to the _bringToTypeDict with its required stage

		if (_bringToTypeDict.ContainsKey (type)) {
			if (_bringToTypeDict [type].ContainsKey (priority)) {
				if (_bringToTypeDict [type] [priority].ContainsKey (bringTo.transform.GetInstanceID ())) {
					yield break;
				} else {
					_bringToTypeDict [type] [priority].Add (bringTo.transform.GetInstanceID (), bringTo);
				}
			} else {
				Dictionary<int,GameObject> newReportDictionary = new Dictionary<int, GameObject> ();
				newReportDictionary.Add (bringTo.transform.GetInstanceID (), bringTo);

				_bringToTypeDict [type].Add (priority, newReportDictionary);
			}
		} else {
			Dictionary<int,Dictionary<int,GameObject>> newDictionary = new Dictionary<int, Dictionary<int, GameObject>> ();
			Dictionary<int,GameObject> newReportDictionary = new Dictionary<int, GameObject> ();
			newReportDictionary.Add(bringTo.transform.GetInstanceID(),bringTo);

			newDictionary.Add (priority, newReportDictionary);
			_bringToTypeDict.Add (type, newDictionary);
		}

			if(_waitingRequestBringTosTypeDict.ContainsKey (type) &&_waitingRequestBringTosTypeDict[type].Count > 0){
			GameObject returnObject = null;

			Dictionary<int,GameObject> waitingRequestBringTosCopy = new Dictionary<int,GameObject> (_waitingRequestBringTosTypeDict[type]);
			foreach(GameObject aBringToRequester in waitingRequestBringTosCopy.Values){
				if(aBringToRequester != null && bringTo != null){
					Vector3 requestPos = bringTo.transform.position;

					if(aBringToRequester.GetComponent<Robot>().CanGoPosition(requestPos)){
						if(aBringToRequester.GetComponent<Robot>()._bringToTarget==null){
							aBringToRequester.GetComponent<Robot>().SetBringTo(bringTo);
							if(_waitingRequestBringTosTypeDict.ContainsKey (type) && _waitingRequestBringTosTypeDict[type].ContainsKey (aBringToRequester.transform.GetInstanceID ())){
								_waitingRequestBringTosTypeDict [type].Remove (aBringToRequester.transform.GetInstanceID ());
							}
						}
					}
					yield return new WaitForFixedUpdate();
				}
			}
		}
	}

	/// <summary>
	/// Starts the random typed pickup search, not the nearest-first RequestBringFromCoTypePriority.
	/// </summary>
	public void RequestBringFromCoTypePriorityStart(GameObject requestGO,string type){
		StartCoroutine (RequestBringFromCoTypePriorityRandom (requestGO, type));
	}

	/// <summary>
	/// Random pickup of one item type. For tier 3 then tier 2, it gathers the live pickups, waits
	/// one physics step and picks one at random; the first tier with any wins. There is no
	/// reachability test. An unmatched robot, including one with _goingToHouse set, is queued for
	/// the type once per transform instance ID, so repeated requests do not duplicate it.
	/// </summary>
	IEnumerator RequestBringFromCoTypePriorityRandom(GameObject requestGO,string type){
		GameObject returnObject = null;
		float closestBringFromDistanceSqrd = Mathf.Infinity;
		bool canPathTo = false;
		int priority = 3;

		if (_bringFromTypeDict.ContainsKey (type)) {
			while (priority > 1) {
				if (_bringFromTypeDict [type].ContainsKey (priority)) {
					Dictionary<int,GameObject> bringFromCopy = new Dictionary<int, GameObject> (_bringFromTypeDict [type] [priority]);
					List<GameObject> bringFromList = new List<GameObject> ();
					foreach(GameObject aBringFrom in bringFromCopy.Values){
						if(aBringFrom != null && requestGO != null && !requestGO.GetComponent<Robot>()._goingToHouse){
							bringFromList.Add (aBringFrom);
						}
					}
					yield return new WaitForFixedUpdate ();
					if(bringFromList.Count > 0){
						returnObject = bringFromList [UnityEngine.Random.Range (0, bringFromList.Count)];
					}
					if (returnObject != null) {
						break;
					}
				}
				priority--;
			}
		}


		if(requestGO != null){
			if(returnObject == null){
				if(!_waitingRequestBringFromsTypeDict.ContainsKey(type)){
					Dictionary<int,GameObject> tempDict = new Dictionary<int, GameObject> ();
					tempDict.Add (requestGO.transform.GetInstanceID (), requestGO);

					_waitingRequestBringFromsTypeDict.Add (type, tempDict);
				}else if(!_waitingRequestBringFromsTypeDict [type].ContainsKey (requestGO.transform.GetInstanceID ())){
					_waitingRequestBringFromsTypeDict [type].Add (requestGO.transform.GetInstanceID (), requestGO);
				}


			}else{
				if(requestGO.GetComponent<Robot>()._bringFromTarget==null && requestGO.GetComponent<Robot>()._bringToTarget==null && !requestGO.GetComponent<Robot>()._goingToHouse){
					if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
					}
					if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
					}
					if(_waitingRequestBringFromsTypeDict.ContainsKey(type) && _waitingRequestBringFromsTypeDict[type].ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringFromsTypeDict[type].Remove(requestGO.transform.GetInstanceID());
					}
					requestGO.GetComponent<Robot>().SetBringFrom(returnObject);
				}else if(requestGO.GetComponent<Robot>()._bringToTarget!=null && requestGO.GetComponent<Robot>()._bringFromTarget==null && canPathTo && requestGO.GetComponent<Robot>()._currentCollectionCount < requestGO.GetComponent<Robot>()._maxBringFromCollectionCount && !requestGO.GetComponent<Robot>()._goingToHouse){
					if((requestGO.GetComponent<Robot>()._bringToTarget.transform.position - requestGO.transform.position).sqrMagnitude > (returnObject.transform.position - requestGO.transform.position).sqrMagnitude){
						if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringFromsTypeDict.ContainsKey(type) && _waitingRequestBringFromsTypeDict[type].ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringFromsTypeDict[type].Remove(requestGO.transform.GetInstanceID());
						}
						requestGO.GetComponent<Robot>().SetBringFrom(returnObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts the random typed drop-off search, not the nearest-first RequestBringToCoTypePriority.
	/// </summary>
	public void RequestBringToCoTypePriorityStart(GameObject requestGO,string type){
		StartCoroutine (RequestBringToCoTypePriorityRandom (requestGO, type));
	}

	/// <summary>
	/// Random drop-off of one item type over tiers 3 and 2, mirroring
	/// RequestBringFromCoTypePriorityRandom. An unmatched robot is queued in
	/// _waitingRequestBringTosTypeDict without duplicates. A matched idle robot is cleared from
	/// both flat and both typed waiting dictionaries before SetBringTo.
	/// </summary>
	IEnumerator RequestBringToCoTypePriorityRandom(GameObject requestGO,string type){
		GameObject returnObject = null;
		float closestBringFromDistanceSqrd = Mathf.Infinity;
		bool canPathTo = false;
		int priority = 3;

		if (_bringToTypeDict.ContainsKey (type)) {
			while (priority > 1) {
				if (_bringToTypeDict [type].ContainsKey (priority)) {
					Dictionary<int,GameObject> bringToCopy = new Dictionary<int, GameObject> (_bringToTypeDict [type] [priority]);
					List<GameObject> bringToList = new List<GameObject> ();
					foreach(GameObject aBringTo in bringToCopy.Values){
						if(aBringTo != null && requestGO != null && !requestGO.GetComponent<Robot>()._goingToHouse){
							bringToList.Add (aBringTo);
						}
					}
					yield return new WaitForFixedUpdate ();
					if(bringToList.Count > 0){
						returnObject = bringToList [UnityEngine.Random.Range (0, bringToList.Count)];
					}
					if (returnObject != null) {
						break;
					}
				}
				priority--;
			}
		}

		if(requestGO != null){
			if(returnObject == null){
				if(!_waitingRequestBringTosTypeDict.ContainsKey(type)){
					Dictionary<int,GameObject> tempDict = new Dictionary<int, GameObject> ();
					tempDict.Add (requestGO.transform.GetInstanceID (), requestGO);

					_waitingRequestBringTosTypeDict.Add (type, tempDict);
				}else if(!_waitingRequestBringTosTypeDict [type].ContainsKey (requestGO.transform.GetInstanceID ())){
					_waitingRequestBringTosTypeDict [type].Add (requestGO.transform.GetInstanceID (), requestGO);
				}
			}else{
				if(requestGO.GetComponent<Robot>()._bringFromTarget==null && requestGO.GetComponent<Robot>()._bringToTarget==null && !requestGO.GetComponent<Robot>()._goingToHouse){
					if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
					}
					if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
					}
					if(_waitingRequestBringFromsTypeDict.ContainsKey(type) && _waitingRequestBringFromsTypeDict[type].ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringFromsTypeDict[type].Remove(requestGO.transform.GetInstanceID());
					}
					if(_waitingRequestBringTosTypeDict.ContainsKey(type) && _waitingRequestBringTosTypeDict[type].ContainsKey(requestGO.transform.GetInstanceID())){
						_waitingRequestBringTosTypeDict[type].Remove(requestGO.transform.GetInstanceID());
					}
					requestGO.GetComponent<Robot>().SetBringTo(returnObject);
				}else if(requestGO.GetComponent<Robot>()._bringToTarget!=null && requestGO.GetComponent<Robot>()._bringFromTarget==null && canPathTo && !requestGO.GetComponent<Robot>()._goingToHouse){
					if((requestGO.GetComponent<Robot>()._bringToTarget.transform.position - requestGO.transform.position).sqrMagnitude > (returnObject.transform.position - requestGO.transform.position).sqrMagnitude){
						if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringFromsTypeDict.ContainsKey(type) && _waitingRequestBringFromsTypeDict[type].ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringFromsTypeDict[type].Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringTosTypeDict.ContainsKey(type) && _waitingRequestBringTosTypeDict[type].ContainsKey(requestGO.transform.GetInstanceID())){
							_waitingRequestBringTosTypeDict[type].Remove(requestGO.transform.GetInstanceID());
						}
						requestGO.GetComponent<Robot>().SetBringTo(returnObject);
					}
				}
			}
		}
	}
}
