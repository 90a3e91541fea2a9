/*
 * Groups mesh objects under combiner objects spawned from a prefab, keeping each combiner's
 * running vertex total under a per-combiner limit. Every add path scans _staticMeshCombineList in
 * creation order, reparents the mesh under a combiner with room, stores that combiner on the
 * mesh's TrainMesh, and spawns a new combiner when none has room. The single-mesh methods call
 * RegenChildren after each placement, while the list methods place the whole batch first and then
 * call it once per touched combiner. The combiner list and each combiner's _vertexCount are the
 * state all methods share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrainMeshCombiner : MonoBehaviour
{
    public GameObject _meshCombinerPrefab;

    int _madeCount;
    /// <summary>
    /// The fit test is strict: a combiner at 31000 vertices accepts a 999-vertex mesh (31999 &lt;
    /// 32000) but not a 1000-vertex one.
    /// </summary>
    int _vertexPerCombinerCount = 32000;
    /// <summary>
    /// Combiners in creation order; nothing here removes entries, so scans always start at the
    /// oldest.
    /// </summary>
    List<StaticMeshCombine> _staticMeshCombineList = new List<StaticMeshCombine>();

    public void AddNewMesh(Transform addMesh, int identity)
    {
        // Needs a MeshFilter with a sharedMesh and, further down, a TrainMesh component on the
        // added object.
        int addVertexCount = addMesh.GetComponent<MeshFilter>().sharedMesh.vertexCount;

        bool madeCombineChild = false;

        // First fit: the loop stops at the first combiner with room, so older combiners fill
        // before newer ones are tried.
        foreach(StaticMeshCombine sMeshCombine in _staticMeshCombineList)
        {
            if(sMeshCombine._vertexCount + addVertexCount < _vertexPerCombinerCount)
            {
                madeCombineChild = true;

                addMesh.transform.SetParent(sMeshCombine.transform);
                sMeshCombine.RegenChildren();
                sMeshCombine._vertexCount += addVertexCount;
                addMesh.GetComponent<TrainMesh>()._myCombiner = sMeshCombine;
                break;
            }
        }

        if(!madeCombineChild)
        {
            // No existing combiner had room, so a fresh one takes the mesh without a limit check,
            // even if the mesh alone reaches the limit.
            GameObject newCombiner = Instantiate(_meshCombinerPrefab);

            StaticMeshCombine newStaticMeshCombine = newCombiner.GetComponent<StaticMeshCombine>();
            _staticMeshCombineList.Add(newStaticMeshCombine);
            newStaticMeshCombine._vertexCount += addVertexCount;

            addMesh.transform.SetParent(newStaticMeshCombine.transform);
            addMesh.GetComponent<TrainMesh>()._myCombiner = newStaticMeshCombine;

            // Runs after SetParent so the new combiner already has the mesh as a child.
            newStaticMeshCombine.RegenChildren();
        }
    }

    /// <summary>
    /// Same first-fit placement as AddNewMesh, returning the MeshRenderer of whichever combiner
    /// received the mesh.
    /// </summary>
    public MeshRenderer AddNewMeshReturnRenderer(Transform addMesh, int identity)
    {
        int addVertexCount = addMesh.GetComponent<MeshFilter>().sharedMesh.vertexCount;

        bool madeCombineChild = false;

        foreach(StaticMeshCombine sMeshCombine in _staticMeshCombineList)
        {
            if(sMeshCombine._vertexCount + addVertexCount < _vertexPerCombinerCount)
            {
                madeCombineChild = true;

                addMesh.transform.SetParent(sMeshCombine.transform);
                sMeshCombine.RegenChildren();
                addMesh.GetComponent<TrainMesh>()._myCombiner = sMeshCombine;
                return sMeshCombine.GetComponent<MeshRenderer>();
            }
        }

        if(!madeCombineChild)
        {
            GameObject newCombiner = Instantiate(_meshCombinerPrefab);

            StaticMeshCombine newStaticMeshCombine = newCombiner.GetComponent<StaticMeshCombine>();
            _staticMeshCombineList.Add(newStaticMeshCombine);
            newStaticMeshCombine._vertexCount += addVertexCount;

            addMesh.transform.SetParent(newStaticMeshCombine.transform);
            addMesh.GetComponent<TrainMesh>()._myCombiner = newStaticMeshCombine;

            newStaticMeshCombine.RegenChildren();

            return newStaticMeshCombine.GetComponent<MeshRenderer>();
        }

        // Not reached in practice: whenever the loop finds no fit, madeCombineChild is false and
        // the branch above returns.
        return null;
    }

    /// <summary>
    /// Places a batch and returns one renderer per touched combiner. Each placed Transform is
    /// removed from the caller's list, so the list is changed in place.
    /// </summary>
    public List<MeshRenderer> AddNewMeshList(List<Transform> addMesh )
    {
        List<StaticMeshCombine> combineParList = new List<StaticMeshCombine>();
        int currentCombineIndex = 0;
        int addVertexCount = 0;

        // Phase one: currentCombineIndex only moves forward; a misfit advances it and i-- retries
        // the same mesh on the next combiner. Example: combiners at 31500 and 10000, meshes of 600
        // then 400: the 600 mesh fails the first (32100) and lands in the second; the 400 mesh
        // starts at the second, so the first is never revisited though 31900 would fit.
        for( int i = 0; i < addMesh.Count; i++ )
        {
            if(currentCombineIndex < _staticMeshCombineList.Count)
            {
                addVertexCount = addMesh[i].GetComponent<MeshFilter>().sharedMesh.vertexCount;
                TrainMesh currentMesh = addMesh[i].GetComponent<TrainMesh>();

                if( _staticMeshCombineList[currentCombineIndex]._vertexCount + addVertexCount < _vertexPerCombinerCount )
                {
                    combineParList.Add( _staticMeshCombineList[currentCombineIndex] );

                    addMesh[i].SetParent( _staticMeshCombineList[currentCombineIndex].transform );
                    _staticMeshCombineList[currentCombineIndex]._vertexCount += addVertexCount;
                    currentMesh._myCombiner = _staticMeshCombineList[currentCombineIndex];
                    currentMesh._registered = true;

                    addMesh.RemoveAt(i);
                    i--;
                }
                else
                {
                    currentCombineIndex++;
                    i--;
                }

            }
            else
            {
                // Existing combiners are exhausted; the remaining meshes go to new combiners
                // below.
                break;
            }
        }

        // Phase two: the inner loop breaks at the first mesh that does not fit, so the next new
        // combiner starts with that mesh and order is kept.
        while( addMesh.Count > 0 )
        {
            GameObject newCombiner = Instantiate(_meshCombinerPrefab);

            StaticMeshCombine newStaticMeshCombine = newCombiner.GetComponent<StaticMeshCombine>();
            _staticMeshCombineList.Add(newStaticMeshCombine);
            combineParList.Add(newStaticMeshCombine);

            // A mesh with 32000 or more vertices never fits under the limit, so an empty
            // combiner takes it on its own.
            for( int i = 0; i < addMesh.Count; i++ )
            {
                addVertexCount = addMesh[i].GetComponent<MeshFilter>().sharedMesh.vertexCount;
                TrainMesh currentMesh = addMesh[i].GetComponent<TrainMesh>();

                // Example: meshes of 20000 then 15000 go into an empty combiner; the first is
                // taken, 35000 fails, the loop breaks, and a second combiner is created for the
                // 15000 one.
                if( newStaticMeshCombine._vertexCount == 0 || newStaticMeshCombine._vertexCount + addVertexCount < _vertexPerCombinerCount )
                {
                    addMesh[i].SetParent( newStaticMeshCombine.transform );
                    newStaticMeshCombine._vertexCount += addVertexCount;
                    currentMesh._myCombiner = newStaticMeshCombine;
                    currentMesh._registered = true;

                    addMesh.RemoveAt(i);
                    i--;
                }
                else
                {
                    break;
                }
            }
        }

        List<MeshRenderer> renderList = new List<MeshRenderer>();
        // combineParList gets one entry per mesh placed in phase one, so a combiner can repeat;
        // keying by Transform instance ID leaves one entry each, and RegenChildren then runs once
        // per combiner.
        Dictionary<int, StaticMeshCombine> combineDict = new Dictionary<int, StaticMeshCombine>();

        
        foreach( StaticMeshCombine sMC in combineParList )
        {
            if(!combineDict.ContainsKey(sMC.transform.GetInstanceID()))
            {
                combineDict.Add( sMC.transform.GetInstanceID(), sMC );
            }
        }

        foreach( StaticMeshCombine sMC in combineDict.Values )
        {
            sMC.RegenChildren();
            renderList.Add(sMC.GetComponent<MeshRenderer>());
        }

        return renderList;
    }

    /// <summary>
    /// Same two-phase placement as AddNewMeshList, but collects touched combiners straight into a
    /// dictionary keyed by Transform instance ID and returns it.
    /// </summary>
    public Dictionary<int, StaticMeshCombine> AddNewMeshListGetCombiners(List<Transform> addMesh)
    {
        Dictionary<int, StaticMeshCombine> combineParDict = new Dictionary<int, StaticMeshCombine>();

        int currentCombineIndex = 0;
        int addVertexCount = 0;

        for (int i = 0; i < addMesh.Count; i++)
        {
            if (currentCombineIndex < _staticMeshCombineList.Count)
            {
                addVertexCount = addMesh[i].GetComponent<MeshFilter>().sharedMesh.vertexCount;
                TrainMesh currentMesh = addMesh[i].GetComponent<TrainMesh>();

                if (_staticMeshCombineList[currentCombineIndex]._vertexCount + addVertexCount < _vertexPerCombinerCount)
                {
                    if (!combineParDict.ContainsKey(_staticMeshCombineList[currentCombineIndex].transform.GetInstanceID()))
                    {
                        combineParDict.Add
                            (_staticMeshCombineList[currentCombineIndex].transform.GetInstanceID(), 
                                _staticMeshCombineList[currentCombineIndex]);
                    }

                    addMesh[i].SetParent(_staticMeshCombineList[currentCombineIndex].transform);
                    _staticMeshCombineList[currentCombineIndex]._vertexCount += addVertexCount;
                    currentMesh._myCombiner = _staticMeshCombineList[currentCombineIndex];
                    currentMesh._registered = true;

                    addMesh.RemoveAt(i);
                    i--;
                }
                else
                {
                    currentCombineIndex++;
                    i--;
                }

            }
            else
            {
                break;
            }
        }

        while (addMesh.Count > 0)
        {
            GameObject newCombiner = Instantiate(_meshCombinerPrefab);

            StaticMeshCombine newStaticMeshCombine = newCombiner.GetComponent<StaticMeshCombine>();
            _staticMeshCombineList.Add(newStaticMeshCombine);
            // A plain Add is enough: the combiner was just instantiated, so its ID cannot already
            // be a key.
            combineParDict.Add(newStaticMeshCombine.transform.GetInstanceID(), newStaticMeshCombine);

            for (int i = 0; i < addMesh.Count; i++)
            {
                addVertexCount = addMesh[i].GetComponent<MeshFilter>().sharedMesh.vertexCount;
                TrainMesh currentMesh = addMesh[i].GetComponent<TrainMesh>();

                if (newStaticMeshCombine._vertexCount == 0 || newStaticMeshCombine._vertexCount + addVertexCount < _vertexPerCombinerCount)
                {
                    addMesh[i].SetParent(newStaticMeshCombine.transform);
                    newStaticMeshCombine._vertexCount += addVertexCount;
                    currentMesh._myCombiner = newStaticMeshCombine;
                    currentMesh._registered = true;

                    addMesh.RemoveAt(i);
                    i--;
                }
                else
                {
                    break;
                }
            }
        }

        List<MeshRenderer> renderList = new List<MeshRenderer>();

        foreach (StaticMeshCombine sMC in combineParDict.Values)
        {
            sMC.RegenChildren();
            renderList.Add(sMC.GetComponent<MeshRenderer>());
        }

        return combineParDict;
    }
}
