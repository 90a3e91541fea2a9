/*
 * Pools items by type name in _contents, filling it from trains, containers, rockets, conveyor
 * items and conveyor containers and emptying it into them. CheckForInput and CheckForOutput
 * raycast down beside the tube, at +right and -right, and sort each neighbour into a group of
 * flags. The input and output triggers read those flags to pick a transfer path. Take methods add
 * a load to the pool and empty its source. Give methods subtract, and those that read _contents by
 * key need the type to have been added first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using S_Inventory;


public class TransferTube : MonoBehaviour {
	public TransferTubeInputTrigger _inputTrigger;
	public TransferTubeOutputTrigger _outputTrigger;
	public S_Inventory.Container _inputContainer;
	public S_Inventory.Container _outputContainer;
	/// <summary>
	/// Each side's four flags are set together by CheckForInput or CheckForOutput, with at most one
	/// true. A rocket's container also fills _inputContainer or _outputContainer, but it sets the
	/// rocket flag rather than the container flag.
	/// </summary>
	public bool _inputConveyor;
	public bool _inputTrain;
	public bool _hasInputContainer;
	public bool _inputRocket;
	public bool _outputConveyor;
	public bool _outputTrain;
	public bool _hasOutputContainer;
	public bool _outputRocket;
	/// <summary>
	/// Counts stay here between transfers, so leftovers from a refused or partial dispense serve
	/// later vehicles.
	/// </summary>
	public Dictionary<string, int> _contents = new Dictionary<string, int>();

	//TRAIN TRAIN TRAIN TRAIN TRAIN TRAIN TRAIN TRAIN TRAIN TRAIN
	
	public void TakeFromCart (Train aCart) {
		// An empty cart adds nothing; otherwise its whole load joins the pool and only its amount
		// is zeroed, so _storedOreType still names the type afterwards.
		if(aCart._storedAmount > 0) {
			string itemType = aCart._storedOreType;
			int amount = aCart._storedAmount;

			if (_contents.ContainsKey(itemType)) {
				_contents[itemType] += amount;
			} else {
				_contents.Add(itemType, amount);
			}

			aCart._storedAmount = 0;
		}
	}

	public void GiveToCart (Train aCart, string giveItem) {
		// All or nothing: the cart must be empty and the pool must hold a full load. Example with
		// _maxStoreAmount 5: a pool of 7 fills the cart and leaves 2, while a pool of 4 changes
		// nothing.
		if(aCart._storedAmount == 0 && _contents[giveItem] >= aCart._maxStoreAmount) {
			aCart._storedOreType = giveItem;
			aCart._storedAmount = aCart._maxStoreAmount;
			_contents[giveItem] -= aCart._maxStoreAmount;
		}
	}
	
	//CONTAINER CONTAINER CONTAINER CONTAINER CONTAINER CONTAINER CONTAINER CONTAINER CONTAINER

	IEnumerator GiveToContainerCo (S_Inventory.Container aContainer, string itemTypeGive) {
		Dictionary<string, int> fruitReduction = new Dictionary<string, int>();
		fruitReduction.Add(itemTypeGive, 0);
		
		// The count is read once, so items pooled after this starts are not part of the run.
		// Example: a pool of 3 and a container that accepts two leaves 1 once both physics steps
		// pass, and the third copy is destroyed.
		int fruitCount = _contents[itemTypeGive];
		GameObject fruitGO = Resources.Load(itemTypeGive + "C", typeof(GameObject)) as GameObject;

		while(fruitCount > 0){
			GameObject fruitObject = Instantiate(fruitGO, transform.position, transform.rotation);

			if(aContainer.AddItemBool(fruitObject.transform, 0)) {
				fruitReduction[itemTypeGive]++;
			} else {
				Destroy(fruitObject);
				break;
			}
			
			fruitCount--;
			// The accepted item leaves the pool after the physics step; a refusal stops the loop
			// before any further subtraction.
			yield return new WaitForFixedUpdate();
			_contents[itemTypeGive] -= 1;
		}
	}

	public void GiveToContainer (S_Inventory.Container aContainer, string itemTypeGive) {
		// Returns at once; the pool shrinks over the following physics steps.
		StartCoroutine(GiveToContainerCo(aContainer, itemTypeGive));
	}

	public void TakeFromContainer (S_Inventory.Container aContainer, string itemTake, int amountRequest) {
		
		// Only what RobotRemoveItem reports per type joins the pool, whatever amountRequest was.
		Dictionary<string, int> reductionValues = aContainer.RobotRemoveItem(itemTake, amountRequest);

		foreach(string itemType in reductionValues.Keys) {
			if (_contents.ContainsKey(itemType)) {
				_contents[itemType] += reductionValues[itemType];
			} else {
				_contents[itemType] = reductionValues[itemType];
			}
		}

	}

	//CONVEYOR CONVEYOR CONVEYOR CONVEYOR CONVEYOR CONVEYOR CONVEYOR CONVEYOR CONVEYOR CONVEYOR

	public void TakeFromConveyor (GameObject conveyorObject) {

		// The object's name serves as the pool key, and its Item Amount is added.
		if(_contents.ContainsKey(conveyorObject.name)) {
			_contents[conveyorObject.name] += conveyorObject.GetComponent<S_Inventory.Item>().Amount;
		} else {
			_contents[conveyorObject.name] = conveyorObject.GetComponent<S_Inventory.Item>().Amount;
		}

		Destroy(conveyorObject);			//Destroys the conveyor object on the actual conveyor so that no extra additional objects are being added
	}

	public void GiveToConveyor (string conveyorName) {

		GameObject giveObject = Resources.Load(conveyorName + "C", typeof(GameObject)) as GameObject;	//Fetches a copy of the conveyor object so that it is the right asset
		S_Inventory.Item itemObjectComponent = giveObject.GetComponent<S_Inventory.Item>();

		// Example with MaxAmount 10: a pool of 25 spawns 10 and keeps 15, and a pool of exactly 10
		// spawns 10 and leaves 0. Amount is set on the loaded prefab before Instantiate, so the
		// spawned copy carries it.
		if(_contents[conveyorName] > itemObjectComponent.MaxAmount) {			//Sets correct value to the amount of the item to be added to the conveyor
			itemObjectComponent.Amount = itemObjectComponent.MaxAmount;
			_contents[conveyorName] -= itemObjectComponent.MaxAmount;
		} else {
			itemObjectComponent.Amount = _contents[conveyorName];
			_contents[conveyorName] = 0;
		}

		// It spawns on the output side, one unit along -transform.right.
		Instantiate(giveObject, transform.position - transform.right, giveObject.transform.rotation);			//Spawns the ore object on the conveyor
	}

	//CONVEYORCONTAINER CONVEYORCONTAINER CONVEYORCONTAINER CONVEYORCONTAINER CONVEYORCONTAINER CONVEYORCONTAINER

	public void TakeFromConveyorContainer (ConveyorContainer conveyorContainer) {

		// Like TakeFromCart: the whole load joins the pool, and the item type is kept while the
		// amount is zeroed.
		if(conveyorContainer._storedAmount > 0) {
			string itemType = conveyorContainer._storedItemType;
			int amount = conveyorContainer._storedAmount;

			if (_contents.ContainsKey(itemType)) {
				_contents[itemType] += amount;
			} else {
				_contents.Add(itemType, amount);
			}
			conveyorContainer._storedAmount = 0;
		} 
	}

	public void GiveToConveyorContainer (ConveyorContainer aCart, string giveItem) {
		// Same all-or-nothing rule as GiveToCart, measured against the conveyor container's
		// capacity.
		if(aCart._storedAmount == 0 && _contents[giveItem] >= aCart._maxStoreAmount) {
			aCart._storedItemType = giveItem;
			aCart._storedAmount = aCart._maxStoreAmount;
			_contents[giveItem] -= aCart._maxStoreAmount;
		}
	}

	//////////////////////////////////CHECKS///////////////////////////////////
	//////////////////////////////////CHECKS///////////////////////////////////
	//////////////////////////////////CHECKS///////////////////////////////////

	public void CheckForInput() {
		// The ray starts 20 units above the point one unit along +right and runs 30 units down, so
		// it finds the nearest collider between 20 above and 10 below that point. A container is
		// checked before a conveyor, and a conveyor before a track or train; if nothing matches or
		// nothing is hit, the flags keep their old values.
		Ray createRay = new Ray(transform.position + transform.right + new Vector3(0,20,0), -Vector3.up);
		RaycastHit hit;
		if(Physics.Raycast(createRay, out hit, 30)){
			S_Inventory.Container inputContainer = hit.transform.root.GetComponent<S_Inventory.Container>();
			if(inputContainer != null) {
				_inputContainer = inputContainer;
				if(inputContainer.GetComponent<Rocket>() != null) {
					_inputConveyor = false;
					_inputTrain = false;
					_hasInputContainer = false;
					_inputRocket = true;
				} else {
					_inputConveyor = false;
					_inputTrain = false;
					_hasInputContainer = true;
					_inputRocket = false;
				}

			} else if(hit.transform.root.name.Contains("conveyor") || hit.transform.root.GetComponent<ConveyorContainer>() != null) {
				_inputConveyor 			= true;
				_inputTrain 			= false;
				_hasInputContainer 		= false;
				_inputRocket			= false;
			} else if(hit.transform.root.GetComponent<Track>() != null || hit.transform.root.GetComponent<Train>() != null) {
				_inputConveyor 			= false;
				_inputTrain 			= true;
				_hasInputContainer 		= false;
				_inputRocket			= false;
			}
		} 
	}

	public void CheckForOutput() {
		// Mirrors CheckForInput on the -right side, the same spot where GiveToConveyor spawns.
		Ray createRay = new Ray(transform.position - transform.right + new Vector3(0,20,0), -Vector3.up);
		RaycastHit hit;
		if(Physics.Raycast(createRay, out hit, 30)){
			S_Inventory.Container outputContainer = hit.transform.root.GetComponent<S_Inventory.Container>();
			if(outputContainer != null) {
				_outputContainer = outputContainer;
				if(outputContainer.GetComponent<Rocket>() != null) {
					_outputConveyor = false;
					_outputTrain = false;
					_hasOutputContainer = false;
					_outputRocket = true;
				} else {
					_outputConveyor = false;
					_outputTrain = false;
					_hasOutputContainer = true;
					_outputRocket = false;
				}
			} else if(hit.transform.root.name.Contains("conveyor") || hit.transform.root.GetComponent<ConveyorContainer>() != null) {
				_outputConveyor 		= true;
				_outputTrain 			= false;
				_hasOutputContainer 	= false;
				_outputRocket			= false;
			} else if(hit.transform.root.GetComponent<Track>() != null || hit.transform.root.GetComponent<Train>() != null) {
				_outputConveyor 		= false;
				_outputTrain 			= true;
				_hasOutputContainer 	= false;
				_outputRocket			= false;
			}
		}
	}

}
