/*
 * Records one pipe's direct links to a storage, generators, users and neighbouring pipes in front
 * and behind. Every dictionary is keyed by the linked object's transform instance ID, so repeating
 * a connect call has no effect. GetPowerStorageInFront and GetPowerStorageBehind walk those
 * neighbour links depth-first in a single direction and return the first storage they reach.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerPipe : MonoBehaviour {
	public PowerPipe _powerStorageInput;
	public PowerPipe _powerStorageOutput;
	public PowerStorage _thisPowerStorage;

	public bool _connectedDirectlyToPowerStorage = false;
	public bool _connectedDirectlyToPowerGenerator = false;
	public bool _connectedDirectlyToPowerUser = false;

	public Dictionary <int, PowerPipe> _inFrontPipeDict = new Dictionary<int, PowerPipe>();
	public Dictionary <int, PowerPipe> _behindPipeDict = new Dictionary<int, PowerPipe>();
	public Dictionary <int, GameObject> _powerGeneratorDict = new Dictionary<int, GameObject>();
	public Dictionary <int, GameObject> _powerUserDict = new Dictionary<int, GameObject>();

	public void ConnectToPowerGenerator(GameObject aGenerator){
		_connectedDirectlyToPowerGenerator = true;
		if (!_powerGeneratorDict.ContainsKey (aGenerator.transform.GetInstanceID())) {
			_powerGeneratorDict.Add (aGenerator.transform.GetInstanceID (), aGenerator);
		}
	}

	public void ConnectToPowerStorage(PowerStorage aStorage){
		_connectedDirectlyToPowerStorage = true;
		_thisPowerStorage = aStorage;
	}

	public void ConnectToPowerUser(GameObject aUser){
		_connectedDirectlyToPowerUser = true;
		if (!_powerUserDict.ContainsKey (aUser.transform.GetInstanceID())) {
			_powerUserDict.Add (aUser.transform.GetInstanceID (), aUser);
		}
	}

	/// <summary>
	/// Stores the given pipe in _inFrontPipeDict, the set searched by GetPowerStorageInFront.
	/// </summary>
	public void ConnectToPowerPipeBehind(PowerPipe pipe){
		if (!_inFrontPipeDict.ContainsKey (pipe.transform.GetInstanceID())) {
			_inFrontPipeDict.Add (pipe.transform.GetInstanceID (), pipe);
		}
	}

	/// <summary>
	/// Stores the given pipe in _behindPipeDict, the set searched by GetPowerStorageBehind.
	/// </summary>
	public void ConnectToPowerPipeFront(PowerPipe pipe){
		if (!_behindPipeDict.ContainsKey (pipe.transform.GetInstanceID())) {
			_behindPipeDict.Add (pipe.transform.GetInstanceID (), pipe);
		}
	}

	public void PostConnectionUpdateValues(){ //deprecated
		if (_inFrontPipeDict.Count > 0 && _behindPipeDict.Count > 0) {

		}
	}

	public void UpdateValuesback(int updateRequester){
	}

	/// <summary>
	/// A directly attached storage wins; otherwise each in-front pipe is asked in turn and the
	/// first non-null answer is returned. Destroyed pipes (compared equal to null) and the pipe
	/// whose ID started the search are skipped, and the result is null if nothing is found.
	/// </summary>
	public PowerStorage GetPowerStorageInFront(int originalRequesterInstanceID){
		if (_thisPowerStorage != null) {
			return _thisPowerStorage;
		} else if (_inFrontPipeDict.Count > 0) {
			PowerStorage triggerReturn = null;
			foreach (PowerPipe pipe in _inFrontPipeDict.Values) {
				if (pipe != null && pipe.transform.GetInstanceID () != originalRequesterInstanceID) {
					triggerReturn = pipe.GetPowerStorageInFront (originalRequesterInstanceID);
					if (triggerReturn != null) {
						return (triggerReturn);
					}
				}
			}
			return (triggerReturn);
		} else {
			return null;
		}
	}

	/// <summary>
	/// Same search as GetPowerStorageInFront, following _behindPipeDict instead.
	/// </summary>
	public PowerStorage GetPowerStorageBehind(int originalRequesterInstanceID){
		if (_thisPowerStorage != null) {
			return _thisPowerStorage;
		} else if (_behindPipeDict.Count > 0) {
			PowerStorage triggerReturn = null;
			foreach (PowerPipe pipe in _behindPipeDict.Values) {
				if (pipe != null && pipe.transform.GetInstanceID () != originalRequesterInstanceID) {
					triggerReturn = pipe.GetPowerStorageBehind (originalRequesterInstanceID);
					if (triggerReturn != null) {
						return (triggerReturn);
					}
				}
			}
			return (triggerReturn);
		} else {
			return null;
		}
	}
}
