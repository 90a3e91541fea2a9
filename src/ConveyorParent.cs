/*
 * Groups one conveyor's meshes under a combined mesh and links the conveyor to a runner.
 * Registering adds it to the runner's conveyor dictionary and to the building's meshes. The runner
 * then calls ExecuteConveyorBehavior on each conveyor tick and ScrollTextures during movement.
 * Destruction queues removal instead of editing the runner's dictionary directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConveyorParent : StaticMeshCombine
{
    public ConveyorTrigger _frontConveyor;
    public ConveyorTrigger _backConveyor;
    public LayerMask _ceilingCastMask;
    FactoryBuilding _myBuilding;
    public Material _myMat;
    public ConveyorManagerRunner _myRunner;
    public bool _enabled = true;


    /// <summary>
    /// Child meshes keyed by instance ID, so RemoveFromDict detaches only meshes this conveyor took
    /// in.
    /// </summary>
    public Dictionary<int, Transform> _transformIdToTransform = new Dictionary<int, Transform>();

    public void AddToConveyorManagerRunner(ConveyorManagerRunner runner)
    {
        if (runner != null)
        {
            _myRunner = runner;
            // Dictionary.Add throws if this conveyor is registered twice.
            _myRunner._conveyorDict.Add(transform.GetInstanceID(), this);
            _myBuilding = _myRunner.transform.GetComponent<FactoryBuilding>();
            if (_myBuilding != null)
            {
                _myBuilding = _myRunner.transform.GetComponent<FactoryBuilding>();
                _myBuilding.AddMesh(transform, false);
            }
        }
    }
    public void ExecuteConveyorBehavior()
    {
        
        if (_frontConveyor != null)
        {
            // The running flag is set before the two transfer calls and checked after them.
            // Conveyor noise is requested only if the flag is still set once both calls return.
            _frontConveyor._frontConveyorRunning = true;
            _frontConveyor.FrontConveyorPassBoxToUnloadingStation();
            _frontConveyor.TakeItemFromBehindFrontConveyor();
            if (_frontConveyor._frontConveyorRunning)
            {
                _frontConveyor._myFactory._makeConveyorNoise = true;
            }
        }
        
    }

    public void ScrollTextures(Vector2 scrollValue)
    {
        if (_frontConveyor != null && _frontConveyor._frontConveyorRunning)
        {
            // Only conveyors whose front trigger is running scroll, using the material cached by
            // the AddNewMesh methods.
            _myMat.SetTextureOffset("_MainTex", scrollValue);
        }
    }

 

    public void AddNewMesh(Transform addMesh, int identity)
    {
        
        addMesh.transform.SetParent(transform);
        RegenChildren();
        if (!_transformIdToTransform.ContainsKey(addMesh.GetInstanceID()))
        {
            _transformIdToTransform.Add(addMesh.GetInstanceID(), addMesh);
        }
        // Renderer.material returns this renderer's own material instance, which is cached here
        // for ScrollTextures.
        _myMat = transform.GetComponent<Renderer>().material;
    }

    public void AddNewMeshList(List<Transform> addMesh, int identity)
    {
        foreach (Transform mesh in addMesh)
        {
            mesh.transform.SetParent(transform);
            if (!_transformIdToTransform.ContainsKey(mesh.GetInstanceID()))
            {
                _transformIdToTransform.Add(mesh.GetInstanceID(), mesh);
            }
        }
        // RegenChildren runs once after the whole batch rather than once per mesh.
        RegenChildren();
        _myMat = transform.GetComponent<Renderer>().material;
        
    }
    public void RemoveFromDict(Dictionary<int, Transform> transformDict)
    {
        foreach (int id in transformDict.Keys)
        {
            if (_transformIdToTransform.ContainsKey(id))
            {
                // The mesh leaves this hierarchy for the scene root. The combined mesh is not
                // regenerated here.
                _transformIdToTransform[id].SetParent(null);
                _transformIdToTransform.Remove(id);
            }
        }
    }

    void OnDestroy()
    {
        if (_myRunner != null)
        {
            // Queuing lets the runner drop this entry before its next loop over conveyors. Add
            // throws if the ID is already queued.
            _myRunner._conveyorDictRemove.Add(transform.GetInstanceID(), this);
        }
        if (_myBuilding != null)
        {
            _myBuilding.RemoveMesh(transform);
        }
    }
}
