/*
 * Packs meshes first-fit into combiner objects made from a prefab, keeping each combiner under
 * 10,000 vertices. It also scrolls the main texture of every combiner each frame. Each added mesh
 * needs a MeshFilter for its vertex count and a TrainMesh, which is told its combiner.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConveyorScrollMeshCombiner : MonoBehaviour
{

    public GameObject _meshCombinerPrefab;
    int _madeCount;
    /// <summary>
    /// The limit is strict: a combiner at 9,500 vertices rejects a 500-vertex mesh, since 10,000 is
    /// not below 10,000.
    /// </summary>
    int _vertexPerCombinerCount = 10000;
    List<StaticMeshCombine> _staticMeshCombineList = new List<StaticMeshCombine>();

    public void AddNewMesh(Transform addMesh, int identity)
    {
        int vertexCount = addMesh.GetComponent<MeshFilter>().sharedMesh.vertexCount;
        bool placed = false;
        // The first combiner with room takes the mesh, and the break stops the search there.
        foreach (StaticMeshCombine meshCombiner in _staticMeshCombineList)
        {
            if (meshCombiner._vertexCount + vertexCount < _vertexPerCombinerCount)
            {
                placed = true;
                addMesh.transform.SetParent(meshCombiner.transform);
                meshCombiner.RegenChildren();
                meshCombiner._vertexCount += vertexCount;
                addMesh.GetComponent<TrainMesh>()._myCombiner = meshCombiner;
                break;
            }
        }

        if (!placed)
        {
            // When no combiner has room, a new one is made from the prefab and takes the mesh as
            // its first vertices.
            GameObject newCombiner = Instantiate(_meshCombinerPrefab);
            StaticMeshCombine newMeshCombiner = newCombiner.GetComponent<StaticMeshCombine>();
            _staticMeshCombineList.Add(newMeshCombiner);
            newMeshCombiner._vertexCount += vertexCount;
            addMesh.transform.SetParent(newMeshCombiner.transform);
            addMesh.GetComponent<TrainMesh>()._myCombiner = newMeshCombiner;
        }
    }

    /// <summary>
    /// Uses the same first-fit placement as AddNewMesh, for a single transform.
    /// </summary>
    public void AddNewMeshList(Transform addMesh, int identity)
    {
        int vertexCount = addMesh.GetComponent<MeshFilter>().sharedMesh.vertexCount;
        bool placed = false;
        foreach (StaticMeshCombine meshCombiner in _staticMeshCombineList)
        {
            if (meshCombiner._vertexCount + vertexCount < _vertexPerCombinerCount)
            {
                placed = true;
                addMesh.transform.SetParent(meshCombiner.transform);
                meshCombiner.RegenChildren();
                meshCombiner._vertexCount += vertexCount;
                addMesh.GetComponent<TrainMesh>()._myCombiner = meshCombiner;
                break;
            }
        }

        if (!placed)
        {
            GameObject newCombiner = Instantiate(_meshCombinerPrefab);
            StaticMeshCombine newMeshCombiner = newCombiner.GetComponent<StaticMeshCombine>();
            _staticMeshCombineList.Add(newMeshCombiner);
            newMeshCombiner._vertexCount += vertexCount;
            addMesh.transform.SetParent(newMeshCombiner.transform);
            addMesh.GetComponent<TrainMesh>()._myCombiner = newMeshCombiner;
        }


        
    }

    public void RecombineChildren()
    {

    }


    public void Update()
    {
        // The offset grows by 1.2 per second along x and wraps at 10,000; for example, it is 12 at
        // ten seconds.
        Vector2 scrollValue = new Vector2((Time.time * 1.2f) % 10000f, 0);
        foreach (StaticMeshCombine combiner in _staticMeshCombineList)
        {
            // Renderer.material gives each combiner its own material instance to offset.
            combiner.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", scrollValue);
        }
    }
}
