/*
 * Shows or hides the renderers, images, particles and wires tied to one factory building, so the
 * building can be seen from inside or from outside. Other code registers each part through an Add
 * method, which files it in a dictionary keyed by transform instance ID and sets it to match the
 * current _renderingInterior value. MeshSwitch then flips that value and walks every dictionary,
 * dropping entries whose objects have been destroyed. Awake and OnDestroy keep the building listed
 * in the FactoryInteriorViewManager on the main camera. DestroyMe tears down the building together
 * with everything it has registered or linked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FactoryBuilding : MonoBehaviour

{

    /// <summary>
    /// Integer grid position used as the key of _doorLocations. Equals, the hash and both operators
    /// are overridden so two instances with the same x, y and z count as the same key.
    /// </summary>
    public struct IntCoordinates3
    {

        public int x;
        public int y;
        public int z;

        public IntCoordinates3(int vX, int vY, int vZ)
        {
            x = vX;
            y = vY;
            z = vZ;
        }

        /// <summary>
        /// Returns false for any object that is not an IntCoordinates3, including null, before
        /// unboxing, so the cast below cannot throw.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is IntCoordinates3))
                return false;

            IntCoordinates3 vOther = (IntCoordinates3)obj;

            return x == vOther.x && y == vOther.y && z == vOther.z;
        }

        /// <summary>
        /// Permutations of the same values share a hash: (1,2,3) and (3,2,1) both give 1^2^3 = 0.
        /// Such keys only land in the same bucket, and Equals still tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            return x ^ y ^ z;
        }

        public static bool operator ==(IntCoordinates3 a, IntCoordinates3 b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(IntCoordinates3 a, IntCoordinates3 b)
        {
            return !a.Equals(b);
        }

    }

    public int _buildingColor = 3;

    /// <summary>
    /// Half extents of the building on X and Z.
    /// </summary>
    public float _halfSizeXDimension;
    public float _halfSizeZDimension;

    public GameObject _fadeWirePrefab;

    public GameObject _centerKeeper;
    public GameObject _noDoorBillboard;
    /// <summary>
    /// Backing field for _hasDoor. Assigning it directly skips the billboard update in the setter.
    /// </summary>
    bool _HasDoor;

    public int _monetaryValue;

    public Transform _robotFactoryMeshCollider;
    public float _middleForwardBack;
    public float _middleLeftRight;

    public Transform _trackCeiling;

    public GameObject _mySelectCollider;

    /// <summary>
    /// Maps a door cell to a byte value. Duplicate cells collapse into one entry because
    /// IntCoordinates3 compares by value.
    /// </summary>
    public Dictionary<IntCoordinates3, byte> _doorLocations = new Dictionary<IntCoordinates3, byte>();

    /// <summary>
    /// Objects destroyed along with the building in DestroyMe.
    /// </summary>
    public List<Transform> _subPowerConsumerTransforms = new List<Transform>();

    /// <summary>
    /// Line renderers in _lineMeshDict are shown only from outside. The ones in _lineMeshDictFade
    /// come from CreateNewFadeMesh and are shown only from inside.
    /// </summary>
    public Dictionary <int, LineRenderer> _lineMeshDict = new Dictionary<int, LineRenderer> ();
    public Dictionary <int, LineRenderer> _lineMeshDictFade = new Dictionary<int, LineRenderer> ();

    /// <summary>
    /// _outsideMeshDict is shown from outside and _meshDict from inside. Every registry here is
    /// keyed by the registered transform's GetInstanceID, so adding the same transform twice keeps
    /// only one entry.
    /// </summary>
    public Dictionary<int, MeshRenderer> _outsideMeshDict = new Dictionary<int, MeshRenderer>();
    public Dictionary<int, MeshRenderer> _meshDict = new Dictionary<int, MeshRenderer>();

    public Dictionary<int, Image> _imageDict = new Dictionary<int, Image>();

    public Dictionary<int, SkinnedMeshRenderer> _skinnedmeshDict = new Dictionary<int, SkinnedMeshRenderer>();

    /// <summary>
    /// Entries here are enabled only when both the entry's _shouldEnable and _renderingInterior are
    /// true.
    /// </summary>
    public Dictionary<int, ShouldEnableRenderer> _variableMeshDict = new Dictionary<int, ShouldEnableRenderer>();

    /// <summary>
    /// Black-box meshes behave like outside meshes: they are enabled only while the interior is not
    /// shown.
    /// </summary>
    public Dictionary<int, MeshRenderer> _blackBoxMeshDict = new Dictionary<int, MeshRenderer>();

    /// <summary>
    /// The view state every Add method copies onto a newly registered part. MeshSwitch is the only
    /// method here that changes it.
    /// </summary>
    public bool _renderingInterior;

    public Transform _ceilingParent;

    public Transform _exterior;
    public Transform _floor;
    public Transform _pavement;

    /// <summary>
    /// Fetched lazily by MeshSwitch from this object's own components and cached once found.
    /// </summary>
    AudioFactory _myAudioFactory;

    public Transform _northWallInterior;
    public Transform _southWallInterior;
    public Transform _eastWallInterior;
    public Transform _westWallInterior;
    public Transform _edge;

    /// <summary>
    /// Setting this also shows the no-door billboard when false and hides it when true. The
    /// billboard is skipped when it is not assigned.
    /// </summary>
    public bool _hasDoor
    {
        get
        {
            return _HasDoor;
        }
        set
        {
            _HasDoor = value;
            if (_HasDoor)
            {
                if (_noDoorBillboard != null)
                {
                    _noDoorBillboard.gameObject.SetActive(false);
                }
            }
            else
            {
                if (_noDoorBillboard != null)
                {
                    _noDoorBillboard.gameObject.SetActive(true);
                }
            }
        }
    }

    public Vector3 _dragA;
    public Vector3 _dragB;

    /// <summary>
    /// Original start colour of each registered alpha particle, keyed like
    /// _particleChangeColorDict. The two maps are added to and removed from together.
    /// </summary>
    public Dictionary <int, Color> _particleChangeColorAlphaDict = new Dictionary<int, Color>();
    public Dictionary <int, ParticleSystem> _particleChangeColorDict = new Dictionary<int, ParticleSystem>();
    public Dictionary <int, GameObject> _activeParticleColorDict = new Dictionary<int, GameObject>();

	/// <summary>
	/// Registers the renderer and points it back at this building, then enables it only if it wants
	/// to be shown and the interior is in view. A repeat call skips registration but still
	/// reapplies the enabled state.
	/// </summary>
	public void AddVariableMesh (ShouldEnableRenderer meshTransform)
	{
        if (meshTransform != null)
        {
            if (!_variableMeshDict.ContainsKey (meshTransform.transform.GetInstanceID ()))
            {
                _variableMeshDict.Add (meshTransform.transform.GetInstanceID (), meshTransform);

                meshTransform._currentFactoryBuilding = this;
            }
            
            if (meshTransform._shouldEnable && _renderingInterior)
            {
                meshTransform._myRenderer.enabled = true;
            }
            else
            {
                meshTransform._myRenderer.enabled = false;
            }
        }
        
	}

    /// <summary>
    /// Unregisters the renderer and clears its back-reference, then leaves its visibility to
    /// _shouldEnable alone, as if it were outside any building.
    /// </summary>
    public void RemoveVariableMesh(ShouldEnableRenderer meshTransform)
    {
        if (meshTransform != null)
        {
            if (_variableMeshDict.ContainsKey(meshTransform.transform.GetInstanceID()))
            {
                _variableMeshDict.Remove(meshTransform.transform.GetInstanceID());
                meshTransform._currentFactoryBuilding = null;
            }

            if (meshTransform._shouldEnable)
            {
                meshTransform._myRenderer.enabled = true;
            }
            else
            {
                meshTransform._myRenderer.enabled = false;
            }
        }
    }

    /// <summary>
    /// The enabled state is set on every call, even when the transform is already registered.
    /// Black-box meshes get the opposite of _renderingInterior, and other meshes get the same
    /// value. The transform is assumed to carry a MeshRenderer.
    /// </summary>
    public void AddMesh(Transform meshTransform, bool isBlackBox = false)
    {
        if (meshTransform != null)
        {
            if (isBlackBox)
            {
                if (!_blackBoxMeshDict.ContainsKey(meshTransform.GetInstanceID()))
                {
                    _blackBoxMeshDict.Add(meshTransform.GetInstanceID(), meshTransform.GetComponent<MeshRenderer>());
                }
                meshTransform.GetComponent<MeshRenderer>().enabled = !_renderingInterior;
            }
            else
            {
                if (!_meshDict.ContainsKey(meshTransform.GetInstanceID()))
                {
                    _meshDict.Add(meshTransform.GetInstanceID(), meshTransform.GetComponent<MeshRenderer>());
                }
                meshTransform.GetComponent<MeshRenderer>().enabled = _renderingInterior;
            }

        }
    }

    /// <summary>
    /// The second parameter is not read: images are always treated as interior parts.
    /// </summary>
    public void AddImage(Transform meshTransform, bool isBlackBox = false)
    {
        if (meshTransform != null)
        {
            if (!_imageDict.ContainsKey(meshTransform.GetInstanceID()))
            {
                _imageDict.Add(meshTransform.GetInstanceID(), meshTransform.GetComponent<Image>());
            }
            meshTransform.GetComponent<Image>().enabled = _renderingInterior;
        }
    }

    /// <summary>
    /// Besides unregistering, the image is always re-enabled, whether or not it was registered.
    /// </summary>
    public void RemoveImage(Transform meshTransform)
    {
        if (meshTransform != null)
        {
            if (_imageDict.ContainsKey(meshTransform.GetInstanceID()))
            {
                _imageDict.Remove(meshTransform.GetInstanceID());
            }

            meshTransform.GetComponent<Image>().enabled = true;
        }
    }

    /// <summary>
    /// Same pattern as AddMesh for skinned meshes: register once, then match the interior state on
    /// every call.
    /// </summary>
    public void AddSkinnedMesh(Transform meshTransform)
    {
        if (meshTransform != null)
        {
            if (!_skinnedmeshDict.ContainsKey(meshTransform.GetInstanceID()))
            {
                _skinnedmeshDict.Add(meshTransform.GetInstanceID(), meshTransform.GetComponent<SkinnedMeshRenderer>());
            }

            meshTransform.GetComponent<SkinnedMeshRenderer>().enabled = _renderingInterior;
        }

    }

    /// <summary>
    /// The original colour is captured only on the first registration. Later calls keep that first
    /// colour even if the particle's start colour has since changed to transparent.
    /// </summary>
    public void AddAlphaParticle(ParticleSystem passedParticle)
    {
        if (passedParticle != null)
        {
            if (!_particleChangeColorDict.ContainsKey(passedParticle.transform.GetInstanceID()))
            {
                _particleChangeColorDict.Add(passedParticle.transform.GetInstanceID(), passedParticle);
            }

            if (!_particleChangeColorAlphaDict.ContainsKey(passedParticle.transform.GetInstanceID()))
            {
                _particleChangeColorAlphaDict.Add(passedParticle.transform.GetInstanceID(), passedParticle.main.startColor.color);
            }

            // MainModule is a struct, but its setters write through to the particle system, so
            // assigning startColor on this local copy changes the particle.
            if (_renderingInterior)
            {
                ParticleSystem.MainModule _tempColorChange = passedParticle.main;
                _tempColorChange.startColor = _particleChangeColorAlphaDict [passedParticle.transform.GetInstanceID()];
            }
            else
            {
                ParticleSystem.MainModule _tempColorChange = passedParticle.main;
                // From outside, the particle keeps its RGB but gets alpha 0. For example, a stored
                // (1, 0.5, 0, 0.8) becomes (1, 0.5, 0, 0).
                _tempColorChange.startColor = new Color (_particleChangeColorAlphaDict[passedParticle.transform.GetInstanceID ()].r, _particleChangeColorAlphaDict[passedParticle.transform.GetInstanceID ()].g, _particleChangeColorAlphaDict[passedParticle.transform.GetInstanceID ()].b, 0);
            }
        }
    }

    /// <summary>
    /// Active particles are shown by switching their whole GameObject on or off rather than a
    /// renderer.
    /// </summary>
    public void AddActiveParticle(GameObject passedParticle)
    {
        if (passedParticle != null)
        {
            if (!_activeParticleColorDict.ContainsKey(passedParticle.transform.GetInstanceID()))
            {
                _activeParticleColorDict.Add(passedParticle.transform.GetInstanceID(), passedParticle);
            }
            
            // Applied on every call, so registering again also resyncs the object with the current
            // view.
            passedParticle.gameObject.SetActive(_renderingInterior);
        }
    }

    /// <summary>
    /// Unregisters only. The particle keeps whatever start colour it has at that moment, which can
    /// be the transparent one.
    /// </summary>
    public void RemoveAlphaParticle(ParticleSystem passedParticle)
    {
        if (passedParticle != null)
        {
            if (_particleChangeColorDict.ContainsKey (passedParticle.transform.GetInstanceID()))
            {
                _particleChangeColorDict.Remove (passedParticle.transform.GetInstanceID());
            }

            if (_particleChangeColorAlphaDict.ContainsKey (passedParticle.transform.GetInstanceID()))
            {
                _particleChangeColorAlphaDict.Remove (passedParticle.transform.GetInstanceID());
            }
        }
    }

    /// <summary>
    /// Unregisters only, leaving the GameObject in its current active state.
    /// </summary>
    public void RemoveActiveParticle(GameObject passedParticle)
    {
        if (passedParticle != null)
        {
            if (_activeParticleColorDict.ContainsKey (passedParticle.transform.GetInstanceID()))
            {
                _activeParticleColorDict.Remove (passedParticle.transform.GetInstanceID());
            }
        }
    }

    /// <summary>
    /// Removes from _meshDict only, not _blackBoxMeshDict, and always re-enables the renderer.
    /// </summary>
    public void RemoveMesh(Transform meshTransform)
    {
        if (meshTransform != null)
        {
            if (_meshDict.ContainsKey(meshTransform.GetInstanceID()))
            {
                _meshDict.Remove(meshTransform.GetInstanceID());
            }

            meshTransform.GetComponent<MeshRenderer>().enabled= true;
        }
    }

    public void RemoveSkinnedMesh(Transform meshTransform)
    {
        if (meshTransform != null)
        {
            if (_skinnedmeshDict.ContainsKey(meshTransform.GetInstanceID()))
            {
                _skinnedmeshDict.Remove(meshTransform.GetInstanceID());
            }

            meshTransform.GetComponent<SkinnedMeshRenderer>().enabled = true;
        }
    }

    /// <summary>
    /// Unlike AddMesh, the outside state is applied only on first registration. A repeat call does
    /// not resync the renderer.
    /// </summary>
    public void AddOutsideMesh(Transform meshTransform)
    {
        if (meshTransform != null)
        {
            if (!_outsideMeshDict.ContainsKey(meshTransform.GetInstanceID()))
            {
                _outsideMeshDict.Add(meshTransform.GetInstanceID(), meshTransform.GetComponent<MeshRenderer>());
                meshTransform.GetComponent<MeshRenderer>().enabled = !_renderingInterior;
            }
        }
    }

    /// <summary>
    /// Line renderers registered here are visible only from outside, and like AddOutsideMesh their
    /// state is set only when first added.
    /// </summary>
    public void AddLineMesh(Transform meshTransform)
    {
        if (meshTransform != null)
        {
            if (!_lineMeshDict.ContainsKey(meshTransform.GetInstanceID()))
            {
                _lineMeshDict.Add(meshTransform.GetInstanceID(), meshTransform.GetComponent<LineRenderer>());
                meshTransform.GetComponent<LineRenderer>().enabled = !_renderingInterior;
            }
        }
    }

    /// <summary>
    /// Builds a new wire from _fadeWirePrefab with the given points and registers it as an
    /// interior-only fade line. The prefab must carry both a LineRenderer and a FadeLineWire.
    /// </summary>
    public GameObject CreateNewFadeMesh (Vector3[] points, LineParabola passedLine)
    {
        GameObject _temp = (GameObject)Instantiate (_fadeWirePrefab);

        LineRenderer _templine = _temp.GetComponent<LineRenderer> ();


        // positionCount must be set before SetPositions, because SetPositions only fills that many
        // slots.
        _templine.positionCount = points.GetLength (0);

        _templine.SetPositions (points);

        // When _powerWireA is null, _fadeTowardsEnd keeps the prefab's value. Otherwise the fade
        // runs toward the end only if wire A belongs to a factory building.
        if (passedLine._powerWireA != null)
        {
            if (passedLine._powerWireA._myFactoryBuilding != null)
            {
                _temp.transform.GetComponent<FadeLineWire> ()._fadeTowardsEnd = true;
            }
            else
            {
                _temp.transform.GetComponent<FadeLineWire> ()._fadeTowardsEnd = false;
            }
        }
        // Called after _fadeTowardsEnd is decided, so the fade uses the direction just chosen.
        _temp.GetComponent<FadeLineWire> ().SetFade ();

        // A freshly instantiated object has a new instance ID, so this adds the line and sets it
        // to the current interior state.
        if (!_lineMeshDictFade.ContainsKey (_temp.transform.GetInstanceID())){
            _lineMeshDictFade.Add (_temp.transform.GetInstanceID (), _templine);
            _templine.enabled = _renderingInterior;
        }

        return _temp;
    }

    /// <summary>
    /// true shows the inside of the building and false the outside. Each registry is walked in
    /// turn. Destroyed entries, which compare equal to null under Unity's object equality, are
    /// collected and removed after each loop.
    /// </summary>
    public void MeshSwitch(bool setStatus)
    {
        _renderingInterior = setStatus;

        // The AudioFactory lookup repeats on every call until one is found. When there is none,
        // the sound step is skipped.
        if (_myAudioFactory == null)
        {
            _myAudioFactory = transform.GetComponent<AudioFactory> ();
        }

        if (_myAudioFactory != null)
        {
            _myAudioFactory._active = setStatus;
            _myAudioFactory.SetSoundOn (_renderingInterior);
        }

        // The center keeper is visible only from outside.
        if (_centerKeeper != null)
        {
            if (_renderingInterior)
            {
                _centerKeeper.gameObject.SetActive(false);
            }
            else
            {
                _centerKeeper.gameObject.SetActive(true);
            }
        }

        // One shared list of stale keys. Removing from a Dictionary while enumerating its Keys
        // would throw InvalidOperationException, so keys are gathered first and removed afterward.
        List<int> _toRemoveList = new List<int>();

        foreach (int _key in _activeParticleColorDict.Keys)
        {
            if (_activeParticleColorDict[_key] != null)
            {
                _activeParticleColorDict[_key].gameObject.SetActive (_renderingInterior);
            }
            else
            {
                _toRemoveList.Add (_key);
            }
        }


        foreach (int _remove in _toRemoveList)
        {
            _activeParticleColorDict.Remove (_remove);
        }

        // Must be cleared between registries, or keys from one dictionary would be removed from
        // the next.
        _toRemoveList.Clear();

        // Assumes every key here also has a stored colour, since AddAlphaParticle fills both maps
        // together. A missing key would throw KeyNotFoundException.
        foreach (int _key in _particleChangeColorDict.Keys)
        {
            if (_particleChangeColorDict[_key] != null)
            {
                if (_renderingInterior)
                {
                    ParticleSystem.MainModule _tempColorChange = _particleChangeColorDict[_key].main;
                    _tempColorChange.startColor = _particleChangeColorAlphaDict [_key];
                }
                else
                {
                    ParticleSystem.MainModule _tempColorChange = _particleChangeColorDict[_key].main;
                    _tempColorChange.startColor = new Color (_particleChangeColorAlphaDict[_key].r, _particleChangeColorAlphaDict[_key].g, _particleChangeColorAlphaDict[_key].b, 0);
                }
            }
            else
            {
                _toRemoveList.Add (_key);
            }
        }

        // A destroyed particle loses its stored colour too, keeping both maps in step.
        foreach (int _remove in _toRemoveList)
        {
            _particleChangeColorDict.Remove (_remove);

            if (_particleChangeColorAlphaDict.ContainsKey (_remove))
            {
                _particleChangeColorAlphaDict.Remove (_remove);
            }
        }

        _toRemoveList.Clear();

        // Interior meshes, images and skinned meshes below follow _renderingInterior directly.
        foreach (int _key in _meshDict.Keys)
        {
            if (_meshDict[_key]!= null)
            {
                _meshDict[_key].enabled = _renderingInterior;
            }
            else
            {
                _toRemoveList.Add(_key);
            }
        }

        foreach (int _remove in _toRemoveList)
        {
            _meshDict.Remove(_remove);
        }

        _toRemoveList.Clear();

        foreach (int _key in _imageDict.Keys)
        {
            if (_imageDict[_key] != null)
            {
                _imageDict[_key].enabled = _renderingInterior;
            }
            else
            {
                _toRemoveList.Add(_key);
            }
        }

        foreach (int _remove in _toRemoveList)
        {
            _imageDict.Remove(_remove);
        }

        _toRemoveList.Clear();

        foreach (int _key in _skinnedmeshDict.Keys)
        {
            if (_skinnedmeshDict[_key] != null)
            {
                _skinnedmeshDict[_key].enabled = _renderingInterior;
            }
            else
            {
                _toRemoveList.Add(_key);
            }
        }

        foreach (int _remove in _toRemoveList)
        {
            _skinnedmeshDict.Remove(_remove);
        }

        _toRemoveList.Clear();

        // Same rule as AddVariableMesh: a renderer is shown only if _shouldEnable is set and the
        // interior is in view.
        foreach (int _key in _variableMeshDict.Keys)
        {
            if (_variableMeshDict[_key] != null)
            {
                if (_variableMeshDict[_key]._shouldEnable && _renderingInterior)
                {
                    _variableMeshDict[_key]._myRenderer.enabled = true;
                }
                else
                {
                    _variableMeshDict[_key]._myRenderer.enabled = false;
                }
            }
            else
            {
                _toRemoveList.Add(_key);
            }
        }

        foreach (int _remove in _toRemoveList)
        {
            _variableMeshDict.Remove(_remove);
        }

        _toRemoveList.Clear();

        // Computed once and shared by the black-box, outside and line loops, which all show only
        // from outside.
        bool _setOppositeInternal = !_renderingInterior;

        foreach (int _key in _blackBoxMeshDict.Keys)
        {
            if (_blackBoxMeshDict[_key] != null)
            {
                _blackBoxMeshDict[_key].enabled = _setOppositeInternal;
            }
            else
            {
                _toRemoveList.Add(_key);
            }
        }

        foreach (int _remove in _toRemoveList)
        {
            _blackBoxMeshDict.Remove(_remove);
        }

        _toRemoveList.Clear();
        
        foreach (int _key in _outsideMeshDict.Keys)
        {
            if (_outsideMeshDict[_key] != null)
            {
                _outsideMeshDict[_key].enabled = _setOppositeInternal;
            }
            else
            {
                _toRemoveList.Add(_key);
            }
        }

        foreach (int _remove in _toRemoveList)
        {
            _outsideMeshDict.Remove(_remove);
        }

        _toRemoveList.Clear();
        
        // Stale keys from this loop and the fade loop below share the list, and each gathered key
        // is removed from both maps. Dictionary.Remove on a missing key just returns false, so
        // this is harmless.
        foreach (int _key in _lineMeshDict.Keys)
        {
            if (_lineMeshDict[_key] != null)
            {
                _lineMeshDict[_key].enabled = _setOppositeInternal;
            }
            else
            {
                _toRemoveList.Add(_key);
            }
        }

        // Fade lines are the inverse of outside lines: they are enabled when the interior is
        // shown.
        foreach (int _key in _lineMeshDictFade.Keys)
        {
            if (_lineMeshDictFade[_key] != null)
            {
                _lineMeshDictFade [_key].enabled = _renderingInterior;
            }
            else
            {
                _toRemoveList.Add (_key);
            }
        }

        foreach (int _remove in _toRemoveList)
        {
            _lineMeshDict.Remove(_remove);
            _lineMeshDictFade.Remove(_remove);
        }

        _toRemoveList.Clear();
    }

    /// <summary>
    /// Undoes the registration done in Awake, using the same transform instance ID as the key. It
    /// is skipped when there is no main camera or the manager component is missing.
    /// </summary>
    void OnDestroy()
    {
        if (Camera.main != null  && Camera.main.transform.GetComponent<FactoryInteriorViewManager> () != null)
        {
            Camera.main.transform.GetComponent<FactoryInteriorViewManager> ()._factoryCollection.Remove (transform.GetInstanceID ());
        }
    }

    /// <summary>
    /// Registers the building with the view manager on the main camera when both exist. Without
    /// them the building is never listed there.
    /// </summary>
    void Awake()
    {
        if (Camera.main != null  && Camera.main.transform.GetComponent<FactoryInteriorViewManager> () != null)
        {
            Camera.main.transform.GetComponent<FactoryInteriorViewManager> ()._factoryCollection.Add (transform.GetInstanceID (), this);
        }
    }

    /// <summary>
    /// Requires PowerConsumer and PlayerSelectionAndHover on this object and a DragSelecter on the
    /// main camera, since they are used below without null checks. Every registered renderer is
    /// removed by destroying its root object, so anything sharing that root goes too.
    /// </summary>
    public void DestroyMe()
    {
        // Flagged before any destruction is requested.
        if (transform.GetComponent<PlayerSelectionAndHover>() != null)
        {
            transform.GetComponent<PlayerSelectionAndHover>()._factoryDestroyMeCalled = true;
        }

        // The whole hierarchy goes, from the root of this transform. It goes first: the end of the
        // frame destroys in the order asked, and the building's selection, still open in its
        // panel, turns off through the interior walls destroyed below.
        Destroy (transform.root.gameObject);

        // Destroy is deferred to the end of the frame, so these fields still hold live references
        // for the rest of this method.
        if (_centerKeeper != null)
        {
            Destroy (_centerKeeper.transform.gameObject);
        }

        if (_edge != null)
        {
            Destroy (_edge.gameObject);
        }

        if (_westWallInterior != null)
        {
            Destroy (_westWallInterior.gameObject);
        }

        if (_eastWallInterior != null)
        {
            Destroy (_eastWallInterior.gameObject);
        }

        if (_southWallInterior != null)
        {
            Destroy (_southWallInterior.gameObject);
        }

        if (_northWallInterior != null)
        {
            Destroy (_northWallInterior.gameObject);
        }

        if (_exterior != null)
        {
            Destroy (_exterior.gameObject);
        }

        if (_floor != null)
        {
            Destroy (_floor.gameObject);
        }

        if (_pavement != null)
        {
            Destroy (_pavement.gameObject);
        }

        if (_trackCeiling != null)
        {
            Destroy (_trackCeiling.gameObject);
        }

        if (_ceilingParent != null)
        {
            Destroy (_ceilingParent.gameObject);
        }

        // This aliases the field rather than copying it, so these Destroy calls do not change its
        // count during the loop.
        List<Transform> _tempList = _subPowerConsumerTransforms;

        for (int i=0; i<_tempList.Count; ++i)
        {
            if (_tempList[i]!= null)
            {
                Destroy (_tempList[i].gameObject);
            }
        }

        // Values are copied into a list before the loop. Each entry's root object is destroyed,
        // not just the object holding the renderer.
        List <LineRenderer> _tempList2 = new List<LineRenderer> (_lineMeshDict.Values);

        for (int i=0; i<_tempList2.Count; ++i)
        {
            if (_tempList2[i]!= null)
            {
                Destroy (_tempList2[i].transform.root.gameObject);
            }
        }

        _tempList2 = new List<LineRenderer> (_lineMeshDictFade.Values);
        
        for (int i=0; i<_tempList2.Count; ++i)
        {
            if (_tempList2[i]!= null)
            {
                Destroy (_tempList2[i].transform.root.gameObject);
            }
        }

        List <MeshRenderer> _tempList3 = new List<MeshRenderer> (_outsideMeshDict.Values);

        for (int i=0; i<_tempList3.Count; ++i)
        {
            if (_tempList3[i]!= null)
            {
                Destroy (_tempList3[i].transform.root.gameObject);
            }
        }

        _tempList3 = new List<MeshRenderer> (_meshDict.Values);

        for (int i=0; i<_tempList3.Count; ++i)
        {
            if (_tempList3[i]!= null)
            {
                Destroy (_tempList3[i].transform.root.gameObject);
            }
        }

        _tempList3 = new List<MeshRenderer> (_blackBoxMeshDict.Values);

        for (int i=0; i<_tempList3.Count; ++i)
        {
            if (_tempList3[i]!= null)
            {
                Destroy (_tempList3[i].transform.root.gameObject);
            }
        }

        List <ShouldEnableRenderer> _tempList4 = new List<ShouldEnableRenderer> (_variableMeshDict.Values);

        for (int i=0; i<_tempList4.Count; ++i)
        {
            if (_tempList4[i]!= null)
            {
                Destroy (_tempList4[i].transform.root.gameObject);
            }
        }

        // The pipes come from this object's PowerConsumer. Only each pipe's own GameObject is
        // destroyed, not its root.
        List <WaterPipe> _tempList6 = transform.GetComponent<PowerConsumer>()._myPipes;

        for (int i=0; i<_tempList6.Count; ++i)
        {
            if (_tempList6[i]!= null)
            {
                Destroy (_tempList6[i].transform.gameObject);
            }
        }

        // Every live held selection is flagged with _factoryCommandingDie as it is collected, and
        // again just before its root is destroyed.
        List <PlayerSelectionAndHover> _toDestroyList = new List<PlayerSelectionAndHover>();

        foreach (PlayerSelectionAndHover _item in transform.GetComponent<PlayerSelectionAndHover>()._factoryHoldingDict.Values)
        {
            if (_item != null)
            {
                _item._factoryCommandingDie = true;
                _toDestroyList.Add (_item);
            }
        }

        // Drains the list from the front until it is empty. Entries that became null between
        // collection and here are dropped without a Destroy call.
        while (_toDestroyList.Count>0)
        {
            if (_toDestroyList[0]!= null)
            {
                
                _toDestroyList [0]._factoryCommandingDie = true;
                Destroy (_toDestroyList[0].transform.root.gameObject);
            }

            _toDestroyList.RemoveAt (0);
        }
        // Clears the drag selecter's current factory selection.
        Camera.main.transform.GetComponent<DragSelecter>()._currentlySelectedFactoryObject = null;

        // Conveyor movement transforms are handed to the runner for teardown when this object has
        // one.
        if (transform.GetComponent<ConveyorManagerRunner> () != null)
        {
            transform.GetComponent<ConveyorManagerRunner> ().DestroyMovementTransforms ();
        }
        Debug.LogError ("A");
    }

    /// <summary>
    /// Resets the box on the transform's BoxTag and returns true. It returns false when the
    /// transform, the tag or the tag's box is missing.
    /// </summary>
    bool ResetBox(Transform passedTransform)
    {
        if (passedTransform != null && passedTransform.transform.GetComponent<BoxTag>() != null && passedTransform.transform.GetComponent<BoxTag>()._myBox != null)
        {
            passedTransform.transform.GetComponent<BoxTag>()._myBox.Reset();
            return true;
        }
        return false;
    }
}
