/*
 * Batches meshes by their _combineType: one TrainMeshCombiner per type string, created on first
 * use from the "TrainMeshCombiner" prefab in Resources, and each mesh is handed over with its
 * transform's instance ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class DirtPlaneCombineMaster : MonoBehaviour
{


    public Dictionary<string, TrainMeshCombiner> _combineTypeDict = new Dictionary<string, TrainMeshCombiner>();


    public void AddMesh(TrainMesh newMesh)
    {
        if (_combineTypeDict.ContainsKey(newMesh._combineType))
        {
            _combineTypeDict[newMesh._combineType].AddNewMeshReturnRenderer(newMesh.transform, newMesh.transform.GetInstanceID());
        }
        else
        {
            // The prefab must exist under a Resources folder; the new combiner is stored before
            // the mesh is added.
            GameObject holder = Resources.Load("TrainMeshCombiner", typeof(GameObject)) as GameObject;
            TrainMeshCombiner master = Instantiate(holder).GetComponent<TrainMeshCombiner>();
            _combineTypeDict.Add(newMesh._combineType, master);
            _combineTypeDict[newMesh._combineType].AddNewMeshReturnRenderer(newMesh.transform, newMesh.transform.GetInstanceID());
        }
    }
}
