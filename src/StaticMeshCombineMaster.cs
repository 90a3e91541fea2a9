/*
 * Sorts TrainMesh objects into combiners by their _combineType string. One TrainMeshCombiner is
 * kept per type in _combineTypeDict and is created from a Resources prefab the first time that
 * type appears. Meshes are passed to the combiner as transforms. Each MeshRenderer the combiner
 * returns is registered with _myBuilding unless the building's _meshDict already holds that
 * renderer's instance ID; with no building, nothing is registered. AddMeshListReturnCombiners also
 * collects the StaticMeshCombine on each returned renderer, keyed by instance ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticMeshCombineMaster : MonoBehaviour {

	public FactoryBuilding _myBuilding;

	/// <summary>
	/// Once a type has a combiner, every later mesh of that type goes to it, so the prefab chosen
	/// at creation stays in force for that type.
	/// </summary>
	public Dictionary<string, TrainMeshCombiner> _combineTypeDict = new Dictionary<string, TrainMeshCombiner>();

	/// <summary>
	/// Always creates combiners from the TrainMeshCombiner prefab, even for a mesh with
	/// _clsScrollMesh set. The mesh's transform instance ID is passed along with it.
	/// </summary>
	public void AddMesh(TrainMesh newMesh){
		if(_myBuilding != null){
			if(_combineTypeDict.ContainsKey(newMesh._combineType)){
				MeshRenderer newRend = _combineTypeDict[newMesh._combineType].AddNewMeshReturnRenderer(newMesh.transform, newMesh.transform.GetInstanceID());
				// The same combined renderer can come back for many meshes, so it is added to the
				// building only the first time its instance ID is seen.
				if(!_myBuilding._meshDict.ContainsKey(newRend.transform.GetInstanceID())){
					_myBuilding.AddMesh(newRend.transform, false);
				}
			} else {
				// The loaded prefab is instantiated, then that instance is instantiated again, and
				// the TrainMeshCombiner of the second copy is the one that is stored.
				GameObject newCombiner = Instantiate(Resources.Load("TrainMeshCombiner", typeof(GameObject))) as GameObject;

				TrainMeshCombiner newScript = ((GameObject) Instantiate (newCombiner)).GetComponent<TrainMeshCombiner>();

				_combineTypeDict.Add(newMesh._combineType, newScript);
				MeshRenderer newRend = _combineTypeDict[newMesh._combineType].AddNewMeshReturnRenderer(newMesh.transform, newMesh.transform.GetInstanceID());
				if(!_myBuilding._meshDict.ContainsKey(newRend.transform.GetInstanceID())){
					_myBuilding.AddMesh(newRend.transform, false);
				}
			}
		} else {
			// Without a building, the combiner is still fed and the returned renderer is
			// discarded.
			if(_combineTypeDict.ContainsKey(newMesh._combineType)){
				_combineTypeDict[newMesh._combineType].AddNewMeshReturnRenderer(newMesh.transform, newMesh.transform.GetInstanceID());
			} else {
				GameObject newCombiner = Instantiate(Resources.Load("TrainMeshCombiner", typeof(GameObject))) as GameObject;
				
				TrainMeshCombiner newScript = ((GameObject) Instantiate (newCombiner)).GetComponent<TrainMeshCombiner>();
				
				_combineTypeDict.Add(newMesh._combineType, newScript);
				_combineTypeDict[newMesh._combineType].AddNewMeshReturnRenderer(newMesh.transform, newMesh.transform.GetInstanceID());
			}
		}
	}

	/// <summary>
	/// Sends the whole list to the combiner for the first element's type, so the caller must pass
	/// meshes of one _combineType; an empty list does nothing.
	/// </summary>
	public void AddMeshList(List<TrainMesh> newMeshList){
		if(newMeshList.Count > 0){
			List<Transform> transList = new List<Transform>();
			foreach(TrainMesh t in newMeshList){
				transList.Add(t.transform);
			}
			if(_myBuilding != null){
				if(_combineTypeDict.ContainsKey(newMeshList[0]._combineType)){
					List<MeshRenderer> newRend = _combineTypeDict[newMeshList[0]._combineType].AddNewMeshList(transList);
					foreach(MeshRenderer t in newRend){
						if(!_myBuilding._meshDict.ContainsKey(t.transform.GetInstanceID())){
							_myBuilding.AddMesh(t.transform, false);
						}
					}
				} else {
					GameObject newCombiner = null;
					// The first element's _clsScrollMesh flag decides between the scrolling and
					// the plain combiner prefab.
					if(newMeshList[0]._clsScrollMesh){
						newCombiner = Instantiate(Resources.Load("ClsScrollMeshCombiner", typeof(GameObject))) as GameObject;
					} else {
						newCombiner = Instantiate(Resources.Load("TrainMeshCombiner", typeof(GameObject))) as GameObject;
					}
					
					TrainMeshCombiner newScript = ((GameObject) Instantiate (newCombiner)).GetComponent<TrainMeshCombiner>();
					
					_combineTypeDict.Add(newMeshList[0]._combineType, newScript);
					List<MeshRenderer> newRend = _combineTypeDict[newMeshList[0]._combineType].AddNewMeshList(transList);
					foreach(MeshRenderer t in newRend){
						if(!_myBuilding._meshDict.ContainsKey(t.transform.GetInstanceID())){
							_myBuilding.AddMesh(t.transform, false);
						}
					}
				}
			} else {
				if(_combineTypeDict.ContainsKey(newMeshList[0]._combineType)){
					_combineTypeDict[newMeshList[0]._combineType].AddNewMeshList(transList);
				} else {
					GameObject newCombiner = null;
					if(newMeshList[0]._clsScrollMesh){
						newCombiner = Instantiate(Resources.Load("ClsScrollMeshCombiner", typeof(GameObject))) as GameObject;
					} else {
						newCombiner = Instantiate(Resources.Load("TrainMeshCombiner", typeof(GameObject))) as GameObject;
					}
					
					TrainMeshCombiner newScript = ((GameObject) Instantiate (newCombiner)).GetComponent<TrainMeshCombiner>();
					
					_combineTypeDict.Add(newMeshList[0]._combineType, newScript);
					_combineTypeDict[newMeshList[0]._combineType].AddNewMeshList(transList);
				}
			}
		}
	}

	/// <summary>
	/// Unlike AddMeshList, this method accepts mixed types because it buckets meshes by
	/// _combineType first. For example, types A, B, A give a bucket A with two meshes and a bucket
	/// B with one, and each bucket goes to its own combiner. The result maps each returned
	/// renderer's transform instance ID to the StaticMeshCombine on that transform, or null if
	/// there is none, and repeated renderers are skipped.
	/// </summary>
	public Dictionary<int,StaticMeshCombine> AddMeshListReturnCombiners(List<TrainMesh> newMeshList){

		Dictionary<int, StaticMeshCombine> newCombinerList = new Dictionary<int, StaticMeshCombine>();

		Dictionary<string, List<TrainMesh>> combineTypeDict = new Dictionary<string, List<TrainMesh>>();

		foreach(TrainMesh t in newMeshList){
			if(combineTypeDict.ContainsKey(t._combineType)){
				combineTypeDict[t._combineType].Add(t);
			} else {
				List<TrainMesh> newList = new List<TrainMesh>();
				newList.Add(t);
				combineTypeDict.Add(t._combineType, newList);
			}
		}

		foreach(List<TrainMesh> newTransList in combineTypeDict.Values){
			// This is always true here, since every bucket is created holding one mesh.
			if(newTransList.Count > 0){
				List<Transform> transList = new List<Transform>();
				foreach(TrainMesh t in newTransList){
					transList.Add(t.transform);
				}
				if(_myBuilding != null){
					if(_combineTypeDict.ContainsKey(newTransList[0]._combineType)){
						List<MeshRenderer> newRendList = _combineTypeDict[newTransList[0]._combineType].AddNewMeshList(transList);
						foreach(MeshRenderer t in newRendList){

							if(!newCombinerList.ContainsKey(t.transform.GetInstanceID())){
								newCombinerList.Add(t.transform.GetInstanceID(),t.transform.GetComponent<StaticMeshCombine>());
							}

							if(!_myBuilding._meshDict.ContainsKey(t.transform.GetInstanceID())){
								_myBuilding.AddMesh(t.transform, false);
							}
						}
					} else {
						GameObject newCombiner = null;
						if(newTransList[0]._clsScrollMesh){
							newCombiner = Instantiate(Resources.Load("ClsScrollMeshCombiner", typeof(GameObject))) as GameObject;
						} else {
							newCombiner = Instantiate(Resources.Load("TrainMeshCombiner", typeof(GameObject))) as GameObject;
						}
						
						TrainMeshCombiner newScript = ((GameObject) Instantiate (newCombiner)).GetComponent<TrainMeshCombiner>();
						
						_combineTypeDict.Add(newTransList[0]._combineType, newScript);

						List<MeshRenderer> newRendList = _combineTypeDict[newTransList[0]._combineType].AddNewMeshList(transList);
						foreach(MeshRenderer t in newRendList){
							
							if(!newCombinerList.ContainsKey(t.transform.GetInstanceID())){
								newCombinerList.Add(t.transform.GetInstanceID(),t.transform.GetComponent<StaticMeshCombine>());
							}
							
							if(!_myBuilding._meshDict.ContainsKey(t.transform.GetInstanceID())){
								_myBuilding.AddMesh(t.transform, false);
							}
						}
					}
				} else {
					// Without a building, the renderers are still collected into the result but
					// are not registered.
					if(_combineTypeDict.ContainsKey(newTransList[0]._combineType)){
						List<MeshRenderer> newRendList = _combineTypeDict[newTransList[0]._combineType].AddNewMeshList(transList);

						foreach(MeshRenderer t in newRendList){
							if(!newCombinerList.ContainsKey(t.transform.GetInstanceID())){
								newCombinerList.Add(t.transform.GetInstanceID(),t.transform.GetComponent<StaticMeshCombine>());
							}
						}
						
					} else {
						GameObject newCombiner = null;
						if(newTransList[0]._clsScrollMesh){
							newCombiner = Instantiate(Resources.Load("ClsScrollMeshCombiner", typeof(GameObject))) as GameObject;
						} else {
							newCombiner = Instantiate(Resources.Load("TrainMeshCombiner", typeof(GameObject))) as GameObject;
						}
						
						TrainMeshCombiner newScript = ((GameObject) Instantiate (newCombiner)).GetComponent<TrainMeshCombiner>();
						
						_combineTypeDict.Add(newTransList[0]._combineType, newScript);
						
						List<MeshRenderer> newRendList = _combineTypeDict[newTransList[0]._combineType].AddNewMeshList(transList);
						foreach(MeshRenderer t in newRendList){
							if(!newCombinerList.ContainsKey(t.transform.GetInstanceID())){
								newCombinerList.Add(t.transform.GetInstanceID(),t.transform.GetComponent<StaticMeshCombine>());
							}
						}
					}
				}
			}
		}
		return newCombinerList;
	}

	void OnDestroy(){
	}
}
