/*
 * Hands a mesh piece to a StaticMeshCombineMaster for combining and later detaches it again.
 * RegisterMesh, run from Awake when _registersMeshOnAwake is set or called from elsewhere, first
 * asks its DirtPlane whether the piece should show, then casts rays upward for a factory ceiling:
 * a hit whose root holds a StaticMeshCombineMaster takes the mesh, otherwise the master on the
 * main camera does. The root after registration is kept in _combinerTransform, which TransformSwap
 * uses to trade this piece's place with another transform. The removal methods detach the piece
 * before asking the combiner to regenerate, so the rebuilt mesh leaves it out.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainMesh: MonoBehaviour
{
    public bool _canGoOverFactory = false;
    public bool _clsScrollMesh;

    public string _combineType = string.Empty;
    public int _renderQueueType = 2000;

    public bool _checkForFactory = true;
    public bool _trackCheckForFactory = true;

    /// <summary>
    /// Checked as a guard in RegisterMesh; while true, the call does nothing.
    /// </summary>
    public bool _registered;
    /// <summary>
    /// Set when a factory ceiling's combine master took this mesh.
    /// </summary>
    public bool _insideFactory;
    /// <summary>
    /// Combiner used by the removal methods; DestroyMe looks it up on the root when unset, the
    /// scaffolding methods do not.
    /// </summary>
    public StaticMeshCombine _myCombiner;
    private int _defaultRenderQueue = 2000;

    /// <summary>
    /// Vertex count recorded at registration; DestroyMe subtracts it from the combiner's running
    /// total.
    /// </summary>
    public int _vertexCount;

    /// <summary>
    /// _ceilingCastMask serves the upward ray when _trackCheckForFactory is false,
    /// _trackCeilingCastMask when it is true.
    /// </summary>
    public LayerMask _ceilingCastMask;
    public LayerMask _trackCeilingCastMask;

    /// <summary>
    /// When false, the mesh registers even if its DirtPlane says it should not be active.
    /// </summary>
    public bool _caresAboutShouldCombine = true;


    public DirtPlane _myDirtOrAOPlane;
    public FactoryBuilding _myBuilding;

    public bool _specialTestAwakeCode;
    public bool _registersMeshOnAwake;
    public bool _grabsDirtAoPlaneOnAwake;
    /// <summary>
    /// Root transform recorded at registration; TransformSwap parents pieces back under it.
    /// </summary>
    public Transform _combinerTransform;

    public bool _loadStationSwapActive;
    public ScaffoldingCheck _myScaffoldingCheck;

    /// <summary>
    /// Probe points for track pieces; every one must see a ceiling within 80 units for the piece to
    /// count as indoors.
    /// </summary>
    public List<Transform> _checkTrackIndoorTransforms = new List<Transform>();

    void Awake()
    {
        if (_specialTestAwakeCode)
        {
        }
        if (_registersMeshOnAwake)
        {
            RegisterMesh();
        }
    }
    public void RegisterMesh()
    {
        if (!_registered)
        {
            bool active = true;
            if (_grabsDirtAoPlaneOnAwake)
            {
                _myDirtOrAOPlane = transform.GetComponent<DirtPlane>();
            }
            if (_myDirtOrAOPlane != null)
            {
                // Without a DirtPlane the mesh is always treated as active.
                active = _myDirtOrAOPlane.ShouldBeActive();
            }
            if(active || !_caresAboutShouldCombine)
            {
                transform.GetComponent<MeshRenderer>().enabled = true;
                // Requires a MeshFilter with a sharedMesh on this object.
                _vertexCount = GetComponent<MeshFilter>().sharedMesh.vertexCount;

                if (_canGoOverFactory)
                {
                    // Pieces allowed over factories and higher than y = 5 skip the ceiling test
                    // and go to the camera's master, so _combinerTransform is set here before
                    // returning.
                    if(this.transform.position.y > 5)
                    {
                        Camera.main.GetComponent<StaticMeshCombineMaster>().AddMesh(this);
                        _combinerTransform = this.transform.root;
                        return;
                    }
                }

                if (_trackCheckForFactory)
                {
                    RaycastHit hit; //Cast a ray above, if it hits a ceiling we are in a factory.
                    if (_checkTrackIndoorTransforms.Count > 0){
                        bool insideFactoryAll = true;

                        foreach (Transform t in _checkTrackIndoorTransforms) {
                            // Stops at the first miss; with _checkForFactory false the result
                            // turns false after the first probe, sending the piece to the camera's
                            // master.
                            insideFactoryAll = insideFactoryAll && Physics.Raycast(t.position, Vector3.up, out hit, 80, _trackCeilingCastMask) && _checkForFactory;
                            if (!insideFactoryAll) {
                                break;
                            }
                        }

                        if (insideFactoryAll) {
                            // After the loop hit holds the last probe's result, so the first probe
                            // is cast again and its ceiling chooses the combiner.
                            Physics.Raycast(_checkTrackIndoorTransforms[0].position, Vector3.up, out hit, 80, _trackCeilingCastMask);

                            // A ceiling whose root has no StaticMeshCombineMaster is treated as
                            // outdoors.
                            StaticMeshCombineMaster scm = hit.transform.root.GetComponent<StaticMeshCombineMaster>();
                            if (scm != null)
                            {
                                _insideFactory = true;
                                scm.AddMesh(this);
                                _myBuilding = hit.transform.root.GetComponent<FactoryBuilding>();
                            }
                            else
                            {
                                Camera.main.GetComponent<StaticMeshCombineMaster>().AddMesh(this);
                            }
                        }
                        else {
                            Camera.main.GetComponent<StaticMeshCombineMaster>().AddMesh(this);
                        }
                    }
                    else if (Physics.Raycast(transform.position, Vector3.up, out hit, 80, _trackCeilingCastMask) && _checkForFactory)
                    {
                        StaticMeshCombineMaster scm = hit.transform.root.GetComponent<StaticMeshCombineMaster>();
                        if (scm != null)
                        {
                            _insideFactory = true;
                            scm.AddMesh(this);
                            _myBuilding = hit.transform.root.GetComponent<FactoryBuilding>();
                        }
                        else
                        {
                            Camera.main.GetComponent<StaticMeshCombineMaster>().AddMesh(this);
                        }
                    }
                    else
                    {
                        Camera.main.GetComponent<StaticMeshCombineMaster>().AddMesh(this);
                    }
                }
                else
                {
                    RaycastHit hit; //Cast a ray above, if it hits a ceiling we are in a factory.
                    if (Physics.Raycast(transform.position, Vector3.up, out hit, 80, _ceilingCastMask) && _checkForFactory)
                    {
                        StaticMeshCombineMaster scm = hit.transform.root.GetComponent<StaticMeshCombineMaster>();
                        if (scm != null)
                        {
                            _insideFactory = true;
                            scm.AddMesh(this);
                            // This branch reads FactoryBuilding from the hit collider's own
                            // object, whereas the track branches read it from the root.
                            _myBuilding = hit.transform.GetComponent<FactoryBuilding>();
                        }
                        else
                        {
                            Camera.main.GetComponent<StaticMeshCombineMaster>().AddMesh(this);
                        }
                    }
                    else
                    {
                        Camera.main.GetComponent<StaticMeshCombineMaster>().AddMesh(this);
                    }
                }
                _combinerTransform = this.transform.root;
            }
            else if (_registersMeshOnAwake)
            {
                // Only pieces registered from Awake are deactivated when their DirtPlane says
                // inactive; other callers leave the object as it is.
                transform.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// With swapToMe, swapTransform is detached and this piece goes back under _combinerTransform;
    /// otherwise this piece is detached and, if addNewTransform, swapTransform takes its place. The
    /// combiner regenerates after either change. In the swapToMe branch the combiner must carry a
    /// StaticMeshCombine, and when _myBuilding is set swapTransform must carry a TrainMesh to
    /// receive it.
    /// </summary>
    public void TransformSwap(Transform swapTransform, bool swapToMe, bool addNewTransform)
    {
        if (_combinerTransform == null)
        {
            _combinerTransform = this.transform.root;
            if (_combinerTransform == null)
            {
                RegisterMesh();
            }
        }

        if (swapToMe) {
            swapTransform.SetParent(null);
            this.transform.SetParent(_combinerTransform);
            if (_combinerTransform != null)
            {
                _combinerTransform.GetComponent<StaticMeshCombine>().RegenChildren();
            }
        }
        else {
            this.transform.SetParent(null);
            if (addNewTransform)
            {
                swapTransform.SetParent(_combinerTransform);
            }

            if (_myBuilding != null)
            {
                swapTransform.transform.GetComponent<TrainMesh>()._myBuilding = _myBuilding;
            }

            if (_combinerTransform != null)
            {
                if (_combinerTransform.GetComponent<StaticMeshCombine>() != null)
                {
                    _combinerTransform.GetComponent<StaticMeshCombine>().RegenChildren();
                }
            }
        }
    }

    /// <summary>
    /// Clears the flag so RegisterMesh can run again, and detaches without regenerating the
    /// combiner.
    /// </summary>
    public void UnRegisterMesh()
    {
        _registered = false;
        transform.SetParent(null);
    }
    /// <summary>
    /// Subtracts this piece's vertices from the combiner's total, then detaches before
    /// RegenChildren so the rebuild excludes it; Destroy takes effect only at the end of the frame,
    /// so detaching is what removes the piece from the combine.
    /// </summary>
    public void DestroyMe()
    {
        if (_myCombiner != null)
        {
            _myCombiner._vertexCount -= _vertexCount;
            transform.SetParent(null);
            _myCombiner.RegenChildren();
        }
        else
        {
            // Falls back to the root's StaticMeshCombine when none was stored; if the root has
            // none, the piece is only detached.
            _myCombiner = transform.root.GetComponent<StaticMeshCombine>();
            if (_myCombiner != null)
            {
                _myCombiner._vertexCount -= _vertexCount;
                transform.SetParent(null);
                _myCombiner.RegenChildren();
            }
            transform.SetParent(null);
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Detaches and regenerates, then deactivates; the combiner's vertex total is not adjusted
    /// here.
    /// </summary>
    public void UnregisterScaffolding() {
        if (_myCombiner != null)
        {
            transform.SetParent(null);
            _myCombiner.RegenChildren();
        }
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same as UnregisterScaffolding but leaves RegenChildren to the caller.
    /// </summary>
    public void UnregisterScaffoldingNoRecombine() {
        if (_myCombiner != null)
        {
            transform.SetParent(null);
        }
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the stored combiner, possibly null, so a caller detaching several pieces can
    /// regenerate it once afterwards.
    /// </summary>
    public StaticMeshCombine UnregisterScaffoldingNoRecombineReturnCombiner() {
        if (_myCombiner != null)
        {
            transform.SetParent(null);
        }
        this.gameObject.SetActive(false);
        return _myCombiner;
    }
}
