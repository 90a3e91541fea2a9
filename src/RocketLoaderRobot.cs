/*
 * A robot that collects items from a source container and unloads them into the container set as
 * its bring-to target, taking its targets from the rocket goal manager. ArriveBringFromAction
 * fills _storedItems up to the robot's capacity. ArriveBringToAction unloads them one per physics
 * step through BringToActionCo. While _doingAction is set, FixedUpdateBehavior skips target
 * requests and movement. Both paths change _currentCollectionCount in step with the stored totals
 * and clear the request types once it reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class RocketLoaderRobot : Robot
{	
	public Dictionary<string, int> _storedItems = new Dictionary<string, int>();
		
	void Start()
	{
		StartupFunction();
		_goalManager = Camera.main.transform.parent.GetComponent<PlayerPerspective>()._rocketGM;
	}

	public override void ArriveBringToAction()
	{
		Debug.Log ("ArriveBringToAction");
		StartCoroutine (BringToActionCo());
	}
	
	IEnumerator BringToActionCo()
	{
		_doingAction = true;
		Dictionary<string, int> fruitReduction = new Dictionary<string, int>();
		
		foreach (string aFruit in _storedItems.Keys) {
			fruitReduction.Add (aFruit, 0);
			int fruitCount = _storedItems[aFruit];
			while (fruitCount > 0) {
				GameObject fruitObject = Instantiate(Resources.Load(aFruit + "C", typeof(GameObject)), transform.position, transform.rotation) as GameObject;
				// Each item is built from the Resources prefab named after the key plus "C" and
				// offered to slot 0 of the target. A refusal destroys that item and moves on to
				// the next key, leaving the rest of that key stored.
				if (_bringToTarget.GetComponent<S_Inventory.Container>().AddItemBool(fruitObject.transform, 0)) {
					fruitReduction[aFruit]++;
				}
				else {
					Destroy (fruitObject);
					break;
				}
				fruitCount--;
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForFixedUpdate();
		}
		
		// Counts are subtracted only after the loop, so _storedItems stays unchanged while its
		// keys are enumerated. Example: with 3 stored and 2 accepted, 1 is left and the count
		// drops by 2.
		foreach (string aKey in fruitReduction.Keys) {
			_currentCollectionCount -= fruitReduction[aKey];
			_storedItems[aKey] -= fruitReduction[aKey];
		}
			
		if (_currentCollectionCount <= 0) {
			_currentCollectionCount = 0;
			_requestBringFromType = string.Empty;
			_requestBringToType = string.Empty;
			_storedItems.Clear();
		}
		
		Debug.Log ("collection count: "+_currentCollectionCount);
		_inBringFromWaitingList = false;
		_inBringToWaitingList = false;
		_bringToTarget = null;
		_doingAction = false;
	}

	public override void ArriveBringFromAction()
	{
		if (_goingToHouse) {
			// If the house is occupied, nothing happens here and the target is kept.
			if (!_bringFromTarget.GetComponent<ChargingHouse>()._occupied) {
				ArriveHouse();
			}
		}
		else {
			Debug.Log ("ArriveBringFromAction");
			Debug.Log (_currentCollectionCount+" before");
			
			_inBringFromWaitingList = false;
			_inBringToWaitingList = false;
			
			// Asks only for the free capacity: a maximum of 10 with 4 held requests 6. Each
			// returned key becomes the request type, so with several keys the last one enumerated
			// wins.
			Dictionary<string, int> retrieveDict = _bringFromTarget.GetComponent<S_Inventory.Container>().RobotRemoveItem("Seed", _maxBringFromCollectionCount - _currentCollectionCount);
			foreach (string keyString in retrieveDict.Keys) {
				_requestBringFromType = keyString;
				_requestBringToType = keyString;
                
                if (_storedItems.ContainsKey(keyString)) {
                    _storedItems[keyString] += retrieveDict[keyString];
                    _currentCollectionCount += retrieveDict[keyString];
                }
                else {
                    _storedItems[keyString] = retrieveDict[keyString];
                    _currentCollectionCount += retrieveDict[keyString];
                }
			}
			
			if (_currentCollectionCount <= 0) {
				_currentCollectionCount = 0;
				_requestBringFromType = string.Empty;
				_requestBringToType = string.Empty;
				_storedItems.Clear();
			}
			
			Debug.Log (_currentCollectionCount+" after");
			_bringFromTarget = null;
		}
	}

	private void AddItemToMyContainer(GameObject addPrefab, int slot)
	{
		Debug.Log ("AddItemToMyContainer");
		Debug.Log (addPrefab.name);
		GameObject newItem = Instantiate(addPrefab, transform.position, Quaternion.identity) as GameObject;
		transform.GetComponent<S_Inventory.Container>().AddItem(newItem.transform, slot);
	}
	
	void OnDisable()
	{
		// Removes this robot, keyed by its transform instance ID, from the manager and from both
		// rocket waiting lists.
		Camera.main.transform.parent.GetComponent<PlayerPerspective>()._robotManager._robotDict.Remove(transform.GetInstanceID());
		GoalManager rocketGM = Camera.main.transform.parent.GetComponent<PlayerPerspective>()._rocketGM;
		if (rocketGM._waitingRequestBringFroms.ContainsKey(transform.GetInstanceID())) {
			rocketGM._waitingRequestBringFroms.Remove(transform.GetInstanceID());
		}
		
		if (rocketGM._waitingRequestBringTos.ContainsKey(transform.GetInstanceID())) {
			rocketGM._waitingRequestBringTos.Remove(transform.GetInstanceID());
		}
	}

	public override void FixedUpdateBehavior()
	{
		// Target selection and pursuit run only on the NavMesh and outside an unloading action.
		if (_myAgent.isOnNavMesh) {
			if (!_doingAction) {
				RequestTarget();
				PursueTarget();
				CheckSwitchAvoidanceQuality();
			}	
		}
	}
}
