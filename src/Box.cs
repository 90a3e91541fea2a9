/*
 * Drives the visuals of one resource container that is pooled by a creator object. It picks which
 * particle effect the box emits or receives, shows the current resource on a fill plane, registers
 * its renderers with the factory building overhead, and snaps its yaw to the nearest quarter turn.
 * On Awake the box hands itself to the BoxParticleManager on the main camera and detaches its
 * prefab particle objects. SetBoxParticle later fetches one particle by take/give flag and
 * resource name, and SetParticlePosition parents it back under the box. ChangeResourcePlane swaps
 * plane materials and either plays the plane animations or places the fill directly, depending on
 * visibility and whether the box's building renders its interior. Reset returns the box to its
 * creator's stock or destroys it; rotation starts with StartRotate and proceeds through repeated
 * RotateBehavior calls until _completeRotate is set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every lookup here keys on the same eighteen resource names, from "Ash" through "Coal Ore",
/// compared case-sensitively by C# switch. A name outside that set matches no case: the collision
/// plane stays where it was, and the particle and material lookups return null.
/// </summary>
public class Box : MonoBehaviour
{
    /// <summary>
    /// Set to the resource name passed to ChangeResourcePlane when turning on, and back to
    /// string.Empty when turning off; _hasItem follows the same two transitions.
    /// </summary>
    public string _itemType = string.Empty;
    public bool _hasItem = false;
    /// <summary>
    /// When assigned, Reset parks the box under this creator and adds it to the creator's
    /// _currentlyStockedBoxes; when null, Reset destroys the box instead.
    /// </summary>
    public BoxCreator _myCreator;
    /// <summary>
    /// Main mesh renderer; its transform is handed to the building via AddMesh/RemoveMesh, and it
    /// is forced on only when detaching with no building.
    /// </summary>
    public MeshRenderer _myRenderer;
    /// <summary>
    /// Becomes plane 0 of the current particle's collision module, and its local y and z are set
    /// from the height fields below by resource type.
    /// </summary>
    public Transform _particleCollisionPlane;
    /// <summary>
    /// Must have at least two children, because ChangeResourcePlane resets GetChild(0) and
    /// GetChild(1) positions.
    /// </summary>
    public Transform _fillParent;

    /// <summary>
    /// Within this class these two flags are only ever cleared, in Reset, so a pooled box starts
    /// its next use with both false.
    /// </summary>
    public bool _ionized = false;
    public bool _refined = false;

    /// <summary>
    /// The animated vector places the fill parent when the on-plane animation plays; the
    /// no-animation vector is used whenever the fill is placed directly.
    /// </summary>
    public Vector3 _animatedFillParentVector;
    public Vector3 _noAnimFillParentVector;
    /// <summary>
    /// Local offsets for the current particle under the box: the set-up vector for give boxes, the
    /// set-down vector for take boxes.
    /// </summary>
    public Vector3 _setUpParticleLocalVector;
    public Vector3 _setDownParticleLocalVector;

    /// <summary>
    /// Each height is written into both the y and z of the collision plane's local position;
    /// liquids, grains, grass and solids share a value per group, with ash on its own.
    /// </summary>
    public float _ashCollisionPlaneHeight = -0.03f;
    public float _liquidCollisionPlaneHeight = -0.01f;
    public float _grainCollisionPlaneHeight = 0.1f;
    public float _grassCollisionPlaneHeight = 0.1f;
    public float _solidCollisionPlaneHeight = -0.1f;

    //redefine every box spawned to make each one unique
    public string _particleType;
    /// <summary>
    /// True selects the Take particle set in GetBoxParticle and in the manager request, and the
    /// set-down particle position.
    /// </summary>
    public bool _particleTake; //some boxes just give, some box get (can get a particle of different type)

    //redefine every particle taken from each box spawned
    public BoxParticleLifeTime _currentBoxParticle;

    //on prefab link all possible box particles for each box prefab

    //Resource On-Take
    public BoxParticleLifeTime _ashBoxParticleTake;
    /// <summary>
    /// The Take references are assigned on the prefab; Awake detaches them from the box, so
    /// destroying the box alone does not remove them, and DestroyParticles does that explicitly.
    /// </summary>
    public BoxParticleLifeTime _ethanolBoxParticleTake;
    public BoxParticleLifeTime _grainMealBoxParticleTake;
    public BoxParticleLifeTime _redGrainBoxParticleTake;
    public BoxParticleLifeTime _greenGrainBoxParticleTake;
    public BoxParticleLifeTime _redGrassBoxParticleTake;
    public BoxParticleLifeTime _greenGrassBoxParticleTake;
    public BoxParticleLifeTime _goldFuelBoxParticleTake;
    public BoxParticleLifeTime _capacitorBoxParticleTake;
    public BoxParticleLifeTime _steelCubeBoxParticleTake;
    public BoxParticleLifeTime _oilBoxParticleTake;
    public BoxParticleLifeTime _goldBoxParticleTake;
    public BoxParticleLifeTime _ironBoxParticleTake;
    public BoxParticleLifeTime _coalBoxParticleTake;
    public BoxParticleLifeTime _crudeOreBoxParticleTake;
    public BoxParticleLifeTime _goldOreBoxParticleTake;
    public BoxParticleLifeTime _ironOreBoxParticleTake;
    public BoxParticleLifeTime _coalOreBoxParticleTake;

    //Resource On-Give
    public BoxParticleLifeTime _ashBoxParticleGive;
    /// <summary>
    /// Give references mirror the Take set one-to-one by resource and are chosen when _particleTake
    /// is false.
    /// </summary>
    public BoxParticleLifeTime _ethanolBoxParticleGive;
    public BoxParticleLifeTime _grainMealBoxParticleGive;
    public BoxParticleLifeTime _redGrainBoxParticleGive;
    public BoxParticleLifeTime _greenGrainBoxParticleGive;
    public BoxParticleLifeTime _redGrassBoxParticleGive;
    public BoxParticleLifeTime _greenGrassBoxParticleGive;
    public BoxParticleLifeTime _goldFuelBoxParticleGive;
    public BoxParticleLifeTime _capacitorBoxParticleGive;
    public BoxParticleLifeTime _steelCubeBoxParticleGive;
    public BoxParticleLifeTime _oilBoxParticleGive;
    public BoxParticleLifeTime _goldBoxParticleGive;
    public BoxParticleLifeTime _ironBoxParticleGive;
    public BoxParticleLifeTime _coalBoxParticleGive;
    public BoxParticleLifeTime _crudeOreBoxParticleGive;
    public BoxParticleLifeTime _goldOreBoxParticleGive;
    public BoxParticleLifeTime _ironOreBoxParticleGive;
    public BoxParticleLifeTime _coalOreBoxParticleGive;

    public List<GameObject> _resourcePlanesTurnOn = new List<GameObject>();
    /// <summary>
    /// Layers that the upward ceiling raycast in RegisterMeshToFactoryCeilingOnReload may hit.
    /// </summary>
    public LayerMask _factoryCeilingMask;

    /// <summary>
    /// The single building this box's renderers are registered with, or null;
    /// AddVariableMeshRenderersToBuilding unregisters from it before registering elsewhere.
    /// </summary>
    private FactoryBuilding _currentlyRegisteredBuilding;

    /// <summary>
    /// Records whether the last turn-off started the off-plane animation; when false, the off
    /// renderer is hidden at once.
    /// </summary>
    private bool _animated;
    /// <summary>
    /// Its isVisible, true while any camera renders it, decides between playing the plane
    /// animations and snapping the fill into place.
    /// </summary>
    public Renderer _testVisibleRenderer;
    /// <summary>
    /// Off plane: on turn-off it takes the on plane's current material, so the closing animation
    /// shows the resource being removed.
    /// </summary>
    public Renderer _matPlaneRendOff;
    public Animation _matPlaneRendOffAnimation;
    /// <summary>
    /// Each ShouldEnableRenderer carries a _shouldEnable flag and a _currentFactoryBuilding. On
    /// detaching from a building, a plane's renderer is re-enabled only when its flag is set.
    /// </summary>
    public ShouldEnableRenderer _matPlaneRendOffShouldEnableRenderer;
    /// <summary>
    /// On plane showing the stored resource; its material comes from GetResourcePlaneMaterial.
    /// </summary>
    public Renderer _matPlaneRendOn;
    public Animation _matPlaneRendOnAnimation;
    public ShouldEnableRenderer _matPlaneRendOnShouldEnableRenderer;
    public List<GameObject> _resourcePlanesTurnOff = new List<GameObject>();

    /// <summary>
    /// Returned by GetResourcePlaneMaterial; "Crude Oil" maps to _crudeOreMat and "Steel Plates" to
    /// _steelCubeMat.
    /// </summary>
    public Material _coalOreMat;
    public Material _ironOreMat;
    public Material _goldOreMat;
    public Material _crudeOreMat;
    public Material _coalMat;
    public Material _ironMat;
    public Material _goldMat;
    public Material _oilMat;
    public Material _steelCubeMat;
    public Material _capacitorMat;
    public Material _goldFuelMat;
    public Material _greenGrassMat;
    public Material _redGrassMat;
    public Material _greenGrainMat;
    public Material _redGrainMat;
    public Material _grainMealMat;
    public Material _ethanolMat;
    public Material _ashMat;

    public AnimationClip _rise;
    public AnimationClip _lower;

    private GameObject _currentlyActiveResourcePlane;

    /// <summary>
    /// Destroys the GameObject of every assigned particle reference, Give set first and then Take
    /// set. Awake unparents these objects, so they are not taken down when the box itself is
    /// destroyed. Unity's Destroy is deferred to the end of the frame, so the objects still exist
    /// for the rest of the current frame.
    /// </summary>
    public void DestroyParticles()
    {
        if (_ashBoxParticleGive != null)
        {
            Destroy(_ashBoxParticleGive.transform.gameObject);
        }
        if (_ethanolBoxParticleGive != null)
        {
            Destroy(_ethanolBoxParticleGive.transform.gameObject);
        }
        if (_grainMealBoxParticleGive != null)
        {
            Destroy(_grainMealBoxParticleGive.transform.gameObject);
        }
        if (_redGrainBoxParticleGive != null)
        {
            Destroy(_redGrainBoxParticleGive.transform.gameObject);
        }
        if (_greenGrainBoxParticleGive != null)
        {
            Destroy(_greenGrainBoxParticleGive.transform.gameObject);
        }
        if (_redGrassBoxParticleGive != null)
        {
            Destroy(_redGrassBoxParticleGive.transform.gameObject);
        }
        if (_greenGrassBoxParticleGive != null)
        {
            Destroy(_greenGrassBoxParticleGive.transform.gameObject);
        }
        if (_goldFuelBoxParticleGive != null)
        {
            Destroy(_goldFuelBoxParticleGive.transform.gameObject);
        }
        if (_capacitorBoxParticleGive != null)
        {
            Destroy(_capacitorBoxParticleGive.transform.gameObject);
        }
        if (_steelCubeBoxParticleGive != null)
        {
            Destroy(_steelCubeBoxParticleGive.transform.gameObject);
        }
        if (_oilBoxParticleGive != null)
        {
            Destroy(_oilBoxParticleGive.transform.gameObject);
        }
        if (_goldBoxParticleGive != null)
        {
            Destroy(_goldBoxParticleGive.transform.gameObject);
        }
        if (_ironBoxParticleGive != null)
        {
            Destroy(_ironBoxParticleGive.transform.gameObject);
        }
        if (_coalBoxParticleGive != null)
        {
            Destroy(_coalBoxParticleGive.transform.gameObject);
        }
        if (_crudeOreBoxParticleGive != null)
        {
            Destroy(_crudeOreBoxParticleGive.transform.gameObject);
        }
        if (_goldOreBoxParticleGive != null)
        {
            Destroy(_goldOreBoxParticleGive.transform.gameObject);
        }
        if (_ironOreBoxParticleGive != null)
        {
            Destroy(_ironOreBoxParticleGive.transform.gameObject);
        }
        if (_coalOreBoxParticleGive != null)
        {
            Destroy(_coalOreBoxParticleGive.transform.gameObject);
        }
        if (_ashBoxParticleTake != null)
        {
            Destroy(_ashBoxParticleTake.transform.gameObject);
        }
        if (_ethanolBoxParticleTake != null)
        {
            Destroy(_ethanolBoxParticleTake.transform.gameObject);
        }
        if (_grainMealBoxParticleTake != null)
        {
            Destroy(_grainMealBoxParticleTake.transform.gameObject);
        }
        if (_redGrainBoxParticleTake != null)
        {
            Destroy(_redGrainBoxParticleTake.transform.gameObject);
        }
        if (_greenGrainBoxParticleTake != null)
        {
            Destroy(_greenGrainBoxParticleTake.transform.gameObject);
        }
        if (_redGrassBoxParticleTake != null)
        {
            Destroy(_redGrassBoxParticleTake.transform.gameObject);
        }
        if (_greenGrassBoxParticleTake != null)
        {
            Destroy(_greenGrassBoxParticleTake.transform.gameObject);
        }
        if (_goldFuelBoxParticleTake != null)
        {
            Destroy(_goldFuelBoxParticleTake.transform.gameObject);
        }
        if (_capacitorBoxParticleTake != null)
        {
            Destroy(_capacitorBoxParticleTake.transform.gameObject);
        }
        if (_steelCubeBoxParticleTake != null)
        {
            Destroy(_steelCubeBoxParticleTake.transform.gameObject);
        }
        if (_oilBoxParticleTake != null)
        {
            Destroy(_oilBoxParticleTake.transform.gameObject);
        }
        if (_goldBoxParticleTake != null)
        {
            Destroy(_goldBoxParticleTake.transform.gameObject);
        }
        if (_ironBoxParticleTake != null)
        {
            Destroy(_ironBoxParticleTake.transform.gameObject);
        }
        if (_coalBoxParticleTake != null)
        {
            Destroy(_coalBoxParticleTake.transform.gameObject);
        }
        if (_crudeOreBoxParticleTake != null)
        {
            Destroy(_crudeOreBoxParticleTake.transform.gameObject);
        }
        if (_goldOreBoxParticleTake != null)
        {
            Destroy(_goldOreBoxParticleTake.transform.gameObject);
        }
        if (_ironOreBoxParticleTake != null)
        {
            Destroy(_ironOreBoxParticleTake.transform.gameObject);
        }
        if (_coalOreBoxParticleTake != null)
        {
            Destroy(_coalOreBoxParticleTake.transform.gameObject);
        }
    }
    /// <summary>
    /// Detaches every assigned particle from its parent, leaving each at the root of the scene.
    /// SetParent(null) keeps the world position by default, so the particles do not visibly move.
    /// </summary>
    public void UnparentParticles()
    {
        if (_ashBoxParticleGive != null)
        {
            _ashBoxParticleGive.transform.SetParent(null);
        }
        if (_ethanolBoxParticleGive != null)
        {
            _ethanolBoxParticleGive.transform.SetParent(null);
        }
        if (_grainMealBoxParticleGive != null)
        {
            _grainMealBoxParticleGive.transform.SetParent(null);
        }
        if (_redGrainBoxParticleGive != null)
        {
            _redGrainBoxParticleGive.transform.SetParent(null);
        }
        if (_greenGrainBoxParticleGive != null)
        {
            _greenGrainBoxParticleGive.transform.SetParent(null);
        }
        if (_redGrassBoxParticleGive != null)
        {
            _redGrassBoxParticleGive.transform.SetParent(null);
        }
        if (_greenGrassBoxParticleGive != null)
        {
            _greenGrassBoxParticleGive.transform.SetParent(null);
        }
        if (_goldFuelBoxParticleGive != null)
        {
            _goldFuelBoxParticleGive.transform.SetParent(null);
        }
        if (_capacitorBoxParticleGive != null)
        {
            _capacitorBoxParticleGive.transform.SetParent(null);
        }
        if (_steelCubeBoxParticleGive != null)
        {
            _steelCubeBoxParticleGive.transform.SetParent(null);
        }
        if (_oilBoxParticleGive != null)
        {
            _oilBoxParticleGive.transform.SetParent(null);
        }
        if (_goldBoxParticleGive != null)
        {
            _goldBoxParticleGive.transform.SetParent(null);
        }
        if (_ironBoxParticleGive != null)
        {
            _ironBoxParticleGive.transform.SetParent(null);
        }
        if (_coalBoxParticleGive != null)
        {
            _coalBoxParticleGive.transform.SetParent(null);
        }
        if (_crudeOreBoxParticleGive != null)
        {
            _crudeOreBoxParticleGive.transform.SetParent(null);
        }
        if (_goldOreBoxParticleGive != null)
        {
            _goldOreBoxParticleGive.transform.SetParent(null);
        }
        if (_ironOreBoxParticleGive != null)
        {
            _ironOreBoxParticleGive.transform.SetParent(null);
        }
        if (_coalOreBoxParticleGive != null)
        {
            _coalOreBoxParticleGive.transform.SetParent(null);
        }
        if (_ashBoxParticleTake != null)
        {
            _ashBoxParticleTake.transform.SetParent(null);
        }
        if (_ethanolBoxParticleTake != null)
        {
            _ethanolBoxParticleTake.transform.SetParent(null);
        }
        if (_grainMealBoxParticleTake != null)
        {
            _grainMealBoxParticleTake.transform.SetParent(null);
        }
        if (_redGrainBoxParticleTake != null)
        {
            _redGrainBoxParticleTake.transform.SetParent(null);
        }
        if (_greenGrainBoxParticleTake != null)
        {
            _greenGrainBoxParticleTake.transform.SetParent(null);
        }
        if (_redGrassBoxParticleTake != null)
        {
            _redGrassBoxParticleTake.transform.SetParent(null);
        }
        if (_greenGrassBoxParticleTake != null)
        {
            _greenGrassBoxParticleTake.transform.SetParent(null);
        }
        if (_goldFuelBoxParticleTake != null)
        {
            _goldFuelBoxParticleTake.transform.SetParent(null);
        }
        if (_capacitorBoxParticleTake != null)
        {
            _capacitorBoxParticleTake.transform.SetParent(null);
        }
        if (_steelCubeBoxParticleTake != null)
        {
            _steelCubeBoxParticleTake.transform.SetParent(null);
        }
        if (_oilBoxParticleTake != null)
        {
            _oilBoxParticleTake.transform.SetParent(null);
        }
        if (_goldBoxParticleTake != null)
        {
            _goldBoxParticleTake.transform.SetParent(null);
        }
        if (_ironBoxParticleTake != null)
        {
            _ironBoxParticleTake.transform.SetParent(null);
        }
        if (_coalBoxParticleTake != null)
        {
            _coalBoxParticleTake.transform.SetParent(null);
        }
        if (_crudeOreBoxParticleTake != null)
        {
            _crudeOreBoxParticleTake.transform.SetParent(null);
        }
        if (_goldOreBoxParticleTake != null)
        {
            _goldOreBoxParticleTake.transform.SetParent(null);
        }
        if (_ironOreBoxParticleTake != null)
        {
            _ironOreBoxParticleTake.transform.SetParent(null);
        }
        if (_coalOreBoxParticleTake != null)
        {
            _coalOreBoxParticleTake.transform.SetParent(null);
        }
    }

    /// <summary>
    /// The manager is given this box while its particle references are still children of the box;
    /// they are detached only afterwards. With no main camera, registration is skipped but
    /// detaching still happens.
    /// </summary>
    void Awake()
    {
        if (Camera.main != null)
        {
            // Assumes the main camera carries a BoxParticleManager component, since the
            // GetComponent result is used directly.
            Camera.main.transform.GetComponent<BoxParticleManager>().AddParticlesFromBox(this);
        }
        UnparentParticles();
    }

    /// <summary>
    /// Re-parents the current particle under this box and places it at the take or give offset; it
    /// does nothing when SetBoxParticle has not supplied a particle.
    /// </summary>
    public void SetParticlePosition()
    {
        if (_currentBoxParticle != null)
        {
            // SetParent keeps the world position, but the next assignment overwrites
            // localPosition, so the final spot depends only on the offset vector.
            _currentBoxParticle.transform.SetParent(this.transform);
            if (_particleTake)
            {
                _currentBoxParticle.transform.localPosition = _setDownParticleLocalVector;
            }
            else
            {
                _currentBoxParticle.transform.localPosition = _setUpParticleLocalVector;
            }
        }
    }

    /// <summary>
    /// Moves the particle collision plane to the height of the resource's group; for example "Ash"
    /// gives local position (0, -0.03, -0.03) with the default field values.
    /// </summary>
    public void SetParticleCollisionPlaneLocalHeight(string name)
    {
        switch (name)
        {
            case "Ash":
                _particleCollisionPlane.transform.localPosition = new Vector3(0, _ashCollisionPlaneHeight, _ashCollisionPlaneHeight);
                break;
            case "Ethanol":
                // Ethanol, Gold Fuel, Oil and Crude Oil all use the liquid height, -0.01 by
                // default.
                _particleCollisionPlane.transform.localPosition = new Vector3(0, _liquidCollisionPlaneHeight, _liquidCollisionPlaneHeight);
                break;
            case "Grain Meal":
                // The three grain types share the grain height and the two grass types share the
                // grass height, both 0.1 by default.
                _particleCollisionPlane.transform.localPosition = new Vector3(0, _grainCollisionPlaneHeight, _grainCollisionPlaneHeight);
                break;
            case "Red Grain":
                _particleCollisionPlane.transform.localPosition = new Vector3(0, _grainCollisionPlaneHeight, _grainCollisionPlaneHeight);
                break;
            case "Green Grain":
                _particleCollisionPlane.transform.localPosition = new Vector3(0, _grainCollisionPlaneHeight, _grainCollisionPlaneHeight);
                break;
            case "Red Grass":
                _particleCollisionPlane.transform.localPosition = new Vector3(0, _grassCollisionPlaneHeight, _grassCollisionPlaneHeight);
                break;
            case "Green Grass":
                _particleCollisionPlane.transform.localPosition = new Vector3(0, _grassCollisionPlaneHeight, _grassCollisionPlaneHeight);
                break;
            case "Gold Fuel":
                _particleCollisionPlane.transform.localPosition = new Vector3(0, _liquidCollisionPlaneHeight, _liquidCollisionPlaneHeight);
                break;
            case "Capacitors":
                // Capacitors, Steel Plates, the refined metals, coal and the three solid ores use
                // the solid height, -0.1 by default.
                _particleCollisionPlane.transform.localPosition = new Vector3(0, _solidCollisionPlaneHeight, _solidCollisionPlaneHeight);
                break;
            case "Steel Plates":
                _particleCollisionPlane.transform.localPosition = new Vector3(0, _solidCollisionPlaneHeight, _solidCollisionPlaneHeight);
                break;
            case "Oil":
                _particleCollisionPlane.transform.localPosition = new Vector3(0, _liquidCollisionPlaneHeight, _liquidCollisionPlaneHeight);
                break;
            case "Gold":
                _particleCollisionPlane.transform.localPosition = new Vector3(0, _solidCollisionPlaneHeight, _solidCollisionPlaneHeight);
                break;
            case "Iron":
                _particleCollisionPlane.transform.localPosition = new Vector3(0, _solidCollisionPlaneHeight, _solidCollisionPlaneHeight);
                break;
            case "Coal":
                _particleCollisionPlane.transform.localPosition = new Vector3(0, _solidCollisionPlaneHeight, _solidCollisionPlaneHeight);
                break;
            // "Crude Oil" takes the liquid height, unlike the other ore-named resources.
            case "Crude Oil":
                _particleCollisionPlane.transform.localPosition = new Vector3(0, _liquidCollisionPlaneHeight, _liquidCollisionPlaneHeight);
                break;
            case "Gold Ore":
                _particleCollisionPlane.transform.localPosition = new Vector3(0, _solidCollisionPlaneHeight, _solidCollisionPlaneHeight);
                break;
            case "Iron Ore":
                _particleCollisionPlane.transform.localPosition = new Vector3(0, _solidCollisionPlaneHeight, _solidCollisionPlaneHeight);
                break;
            case "Coal Ore":
                _particleCollisionPlane.transform.localPosition = new Vector3(0, _solidCollisionPlaneHeight, _solidCollisionPlaneHeight);
                break;
        }
    }

    /// <summary>
    /// Asks the camera's BoxParticleManager for a particle matching this box's take flag and type,
    /// points its collision module at this box's plane, then sets that plane's height. It expects a
    /// main camera and a non-null particle, since both are dereferenced directly.
    /// </summary>
    public void SetBoxParticle() //take vs. give -> box-defined (keep in mind that every single box is a new script instance, will be initialized separately)
    {
        _currentBoxParticle = Camera.main.transform.GetComponent<BoxParticleManager>().GetParticleOfType(_particleTake, _particleType);
        // Collision planes are assigned only to particles whose collision module is enabled;
        // others still get the plane height set, which then has no effect on them.
        if (_currentBoxParticle._myParticleSystem.collision.enabled)
        {
            // The plane is referenced by Transform, so the height change on the next line still
            // applies to this particle.
            _currentBoxParticle._myParticleSystem.collision.SetPlane(0, _particleCollisionPlane.transform);
        }
        SetParticleCollisionPlaneLocalHeight(_particleType);
    }

    /// <summary>
    /// Returns the prefab particle for a resource from the Take or Give set according to
    /// _particleTake. Null is returned both for an unknown name and for a known name whose field
    /// was never assigned.
    /// </summary>
    public BoxParticleLifeTime GetBoxParticle(string name) //take vs. give -> can be specific for take-only and give-only boxes
    {
        if (_particleTake)
        {
            switch (name)
            {
                case "Ash":
                    return _ashBoxParticleTake;
                case "Ethanol":
                    return _ethanolBoxParticleTake;
                case "Grain Meal":
                    return _grainMealBoxParticleTake;
                case "Red Grain":
                    return _redGrainBoxParticleTake;
                case "Green Grain":
                    return _greenGrainBoxParticleTake;
                case "Red Grass":
                    return _redGrassBoxParticleTake;
                case "Green Grass":
                    return _greenGrassBoxParticleTake;
                case "Gold Fuel":
                    return _goldFuelBoxParticleTake;
                case "Capacitors":
                    return _capacitorBoxParticleTake;
                case "Steel Plates":       
                    // The key "Steel Plates" maps to the steelCube fields.
                    return _steelCubeBoxParticleTake;
                case "Oil":
                    return _oilBoxParticleTake;
                case "Gold":
                    return _goldBoxParticleTake;
                case "Iron":
                    return _ironBoxParticleTake;
                case "Coal":
                    return _coalBoxParticleTake;
                case "Crude Oil":
                    // The key "Crude Oil" maps to the crudeOre fields.
                    return _crudeOreBoxParticleTake;
                case "Gold Ore":
                    return _goldOreBoxParticleTake;
                case "Iron Ore":
                    return _ironOreBoxParticleTake;
                case "Coal Ore":
                    return _coalOreBoxParticleTake;
            }
        }
        else
        {
            switch (name)
            {
                case "Ash":
                    return _ashBoxParticleGive;
                case "Ethanol":
                    return _ethanolBoxParticleGive;
                case "Grain Meal":
                    return _grainMealBoxParticleGive;
                case "Red Grain":
                    return _redGrainBoxParticleGive;
                case "Green Grain":
                    return _greenGrainBoxParticleGive;
                case "Red Grass":
                    return _redGrassBoxParticleGive;
                case "Green Grass":
                    return _greenGrassBoxParticleGive;
                case "Gold Fuel":
                    return _goldFuelBoxParticleGive;
                case "Capacitors":
                    return _capacitorBoxParticleGive;
                case "Steel Plates":
                    return _steelCubeBoxParticleGive;
                case "Oil":
                    return _oilBoxParticleGive;
                case "Gold":
                    return _goldBoxParticleGive;
                case "Iron":
                    return _ironBoxParticleGive;
                case "Coal":
                    return _coalBoxParticleGive;
                case "Crude Oil":
                    return _crudeOreBoxParticleGive;
                case "Gold Ore":
                    return _goldOreBoxParticleGive;
                case "Iron Ore":
                    return _ironOreBoxParticleGive;
                case "Coal Ore":
                    return _coalOreBoxParticleGive;
            }
        }
        return null;
    }

    /// <summary>
    /// Casts straight up from the box's position, up to 80 units, against the ceiling mask, and
    /// registers with the building found at the root of whatever was hit. With no hit, any existing
    /// registration is left as it is.
    /// </summary>
    public void RegisterMeshToFactoryCeilingOnReload()
    {
        RaycastHit hit;

        if (Physics.Raycast(this.transform.position, new Vector3(0, 1, 0), out hit, 80, _factoryCeilingMask))
        {
            // If the hit root has no FactoryBuilding, null is passed, which unregisters the box
            // and turns its renderers back on.
            AddVariableMeshRenderersToBuilding(hit.transform.root.GetComponent<FactoryBuilding>());
        }
    }

    public void RegisterMeshToTrackFactoryCeilingOnReload()
    {
    }

    /// <summary>
    /// Moves the box's renderers to the given building, or detaches them entirely when building is
    /// null.
    /// </summary>
    public void AddVariableMeshRenderersToBuilding(FactoryBuilding building)
    {
        // Clearing the old registration first keeps the box in at most one building's mesh lists.
        if (_currentlyRegisteredBuilding != null)
        {
            RemoveVariableMeshRenderersFromBuilding(_currentlyRegisteredBuilding);
        }
        if (building != null)
        {
            _currentlyRegisteredBuilding = building;
            // Both plane renderers go into the building's variable list and the main renderer into
            // its fixed list, so all three are tracked together.
            building.AddVariableMesh(_matPlaneRendOffShouldEnableRenderer);
            building.AddVariableMesh(_matPlaneRendOnShouldEnableRenderer);
            building.AddMesh(_myRenderer.transform, false);
        }
        else
        {
            // At this point _currentlyRegisteredBuilding is already null, so the call takes the
            // null-argument path and re-enables the renderers.
            RemoveVariableMeshRenderersFromBuilding(building);
        }
    }
    /// <summary>
    /// Unregisters the box's renderers from the currently recorded building and then, separately,
    /// from the given building. After each removal it turns back on those plane renderers whose
    /// _shouldEnable flag is set.
    /// </summary>
    public void RemoveVariableMeshRenderersFromBuilding(FactoryBuilding building)
    {
        if (_currentlyRegisteredBuilding != null)
        {
            _currentlyRegisteredBuilding.RemoveVariableMesh(_matPlaneRendOffShouldEnableRenderer);
            // Re-enable is done per plane because a building may have left a renderer off; only a
            // flagged plane is meant to be visible.
            if (_matPlaneRendOffShouldEnableRenderer._shouldEnable)
            {
                _matPlaneRendOffShouldEnableRenderer._myRenderer.enabled = true;
            }
            _currentlyRegisteredBuilding.RemoveVariableMesh(_matPlaneRendOnShouldEnableRenderer);
            if (_matPlaneRendOnShouldEnableRenderer._shouldEnable)
            {
                _matPlaneRendOnShouldEnableRenderer._myRenderer.enabled = true;
            }
            _currentlyRegisteredBuilding.RemoveMesh(_myRenderer.transform);
            // Clearing the record here means a later AddVariableMeshRenderersToBuilding does not
            // try to remove the box from this building again.
            _currentlyRegisteredBuilding = null;
        }
        // The argument is handled independently of the recorded building. When called from
        // AddVariableMeshRenderersToBuilding it is the same building, so the removal calls run
        // against it a second time.
        if (building != null)
        {
            building.RemoveVariableMesh(_matPlaneRendOffShouldEnableRenderer);
            if (_matPlaneRendOffShouldEnableRenderer._shouldEnable)
            {
                _matPlaneRendOffShouldEnableRenderer._myRenderer.enabled = true;
            }
            building.RemoveVariableMesh(_matPlaneRendOnShouldEnableRenderer);
            if (_matPlaneRendOnShouldEnableRenderer._shouldEnable)
            {
                _matPlaneRendOnShouldEnableRenderer._myRenderer.enabled = true;
            }
            building.RemoveMesh(_myRenderer.transform);
        }
        else
        {
            // With no building involved, the flagged planes are restored and the main renderer is
            // switched on unconditionally; this is the only place _myRenderer is forced on.
            if (_matPlaneRendOffShouldEnableRenderer._shouldEnable)
            {
                _matPlaneRendOffShouldEnableRenderer._myRenderer.enabled = true;
            }
            if (_matPlaneRendOnShouldEnableRenderer._shouldEnable)
            {
                _matPlaneRendOnShouldEnableRenderer._myRenderer.enabled = true;
            }
            _myRenderer.enabled = true;
        }
    }

    /// <summary>
    /// Shows or clears the resource on the box's fill planes. Turning on sets the on-plane material
    /// and, unless forced otherwise, animates the fill when the box is visible and either has no
    /// building or its building renders the interior. Turning off copies the material to the off
    /// plane and animates it under the same visibility rule. type is only read when turning on.
    /// </summary>
    public void ChangeResourcePlane(bool turnOn, string type, bool forceNoAnimationRefiner = false)
    {
        if (turnOn)
        {
            // An unknown type yields a null material here.
            _matPlaneRendOn.material = GetResourcePlaneMaterial(type);

            // Only the on plane is flagged, so detaching from a building later re-enables the on
            // plane and not the off plane.
            _matPlaneRendOnShouldEnableRenderer._shouldEnable = true;
            _matPlaneRendOffShouldEnableRenderer._shouldEnable = false;
            _matPlaneRendOff.enabled = false;

            if (!forceNoAnimationRefiner)
            {
                // Inside a building, the on renderer is enabled only while the building renders
                // its interior; otherwise only the fill position is set, and the renderer state is
                // left to the building.
                if (_matPlaneRendOnShouldEnableRenderer._currentFactoryBuilding != null)
                {
                    if (_matPlaneRendOnShouldEnableRenderer._currentFactoryBuilding._renderingInterior)
                    {
                        _matPlaneRendOn.enabled = true;
                        // Animation is played only when the test renderer is being drawn;
                        // otherwise the fill is placed directly at its resting position.
                        if (_testVisibleRenderer.isVisible)
                        {
                            _fillParent.transform.localPosition = _animatedFillParentVector;
                            _matPlaneRendOnAnimation.Play();
                        }
                        else
                        {
                            _fillParent.transform.localPosition = _noAnimFillParentVector;
                            // Resets the second child of the fill parent so the plane does not
                            // stay at an intermediate animated position.
                            _fillParent.transform.GetChild(1).localPosition = Vector3.zero;
                        }
                    }
                    else
                    {
                        _fillParent.transform.localPosition = _noAnimFillParentVector;
                        _fillParent.transform.GetChild(1).localPosition = Vector3.zero;
                    }
                }
                else
                {
                    // With no building, the on renderer is always enabled and the same visibility
                    // rule picks animation or direct placement.
                    _matPlaneRendOn.enabled = true;
                    if (_testVisibleRenderer.isVisible)
                    {
                        _fillParent.transform.localPosition = _animatedFillParentVector;
                        _matPlaneRendOnAnimation.Play();
                    }
                    else
                    {
                        // This branch also zeroes the first child, which the in-building
                        // no-animation branches do not.
                        _fillParent.transform.GetChild(0).localPosition = Vector3.zero;
                        _fillParent.transform.localPosition = _noAnimFillParentVector;
                        _fillParent.transform.GetChild(1).localPosition = Vector3.zero;
                    }
                }
            }
            else
            {
                // Forced placement skips the visibility and building checks and puts both children
                // and the fill parent at their resting positions.
                _matPlaneRendOn.enabled = true;
                _fillParent.transform.GetChild(0).localPosition = Vector3.zero;
                _fillParent.transform.localPosition = _noAnimFillParentVector;
                _fillParent.transform.GetChild(1).localPosition = Vector3.zero;
            } //Rendering bugs out when no-animation setting is triggered and the box is outside of the view box the player is looking into
            //animation only "works" if it can be drawn because only then does the box's execution order change and it ends up being last
            //so that the fill plane doesn't get overridden by the idle state of the material off plane mesh at the opening decorations anim's end

            _itemType = type;
            // These are set whichever display branch ran, so _itemType and _hasItem do not depend
            // on visibility.
            _hasItem = true;
        }
        else
        {
            // Copying the on plane's material lets the closing animation show the resource that is
            // being removed.
            _matPlaneRendOff.material = _matPlaneRendOn.material;
            _matPlaneRendOffShouldEnableRenderer._shouldEnable = false;
            _matPlaneRendOnShouldEnableRenderer._shouldEnable = false;
            _matPlaneRendOn.enabled = false;

            // Reset before the checks so that it records only this call's decision.
            _animated = false;
            if (_matPlaneRendOffShouldEnableRenderer._currentFactoryBuilding != null)
            {
                // Inside a building, the off plane animates only when the building renders its
                // interior and the box is visible; without a building, visibility alone decides.
                if (_matPlaneRendOffShouldEnableRenderer._currentFactoryBuilding._renderingInterior && _testVisibleRenderer.isVisible)
                {
                    _matPlaneRendOff.enabled = true;
                    _animated = true;
                    _matPlaneRendOffAnimation.Play();
                }
            }
            else
            {
                if (_testVisibleRenderer.isVisible)
                {
                    _matPlaneRendOff.enabled = true;
                    _animated = true;
                    _matPlaneRendOffAnimation.Play();
                }
            }

            // Cleared regardless of whether the closing animation runs.
            _itemType = string.Empty;
            _hasItem = false;

            // When no animation started, the off renderer is hidden right away; otherwise it stays
            // on for the animation to play out.
            if (!_animated)
            {
                _matPlaneRendOff.enabled = false;
                _matPlaneRendOffShouldEnableRenderer._shouldEnable = false;
            }
        }
    }

    /// <summary>
    /// Maps a resource name to its fill material, or null for a name outside the eighteen keys.
    /// </summary>
    private Material GetResourcePlaneMaterial(string name)
    {
        switch (name)
        {
            case "Ash":
                return _ashMat;
            case "Ethanol":
                return _ethanolMat;
            case "Grain Meal":
                return _grainMealMat;
            case "Red Grain":
                return _redGrainMat;
            case "Green Grain":
                return _greenGrainMat;
            case "Red Grass":
                return _redGrassMat;
            case "Green Grass":
                return _greenGrassMat;
            case "Gold Fuel":
                return _goldFuelMat;
            case "Capacitors":
                return _capacitorMat;
            case "Steel Plates":
                return _steelCubeMat;
            case "Oil":
                return _oilMat;
            case "Gold":
                return _goldMat;
            case "Iron":
                return _ironMat;
            case "Coal":
                return _coalMat;
            case "Crude Oil":
                return _crudeOreMat;
            case "Gold Ore":
                return _goldOreMat;
            case "Iron Ore":
                return _ironOreMat;
            case "Coal Ore":
                return _coalOreMat;
        }
        return null;
    }

    private GameObject GetResourcePlane(string name, bool turnOn)
    {
        if (turnOn)
        {
            switch (name)
            {
                case "ore":
                    return _resourcePlanesTurnOn[0];
            }
        }
        else
        {
            switch (name)
            {
                case "ore":
                    return _resourcePlanesTurnOff[0];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the box to its creator's pool when it has one, and destroys it otherwise. Pooling
    /// clears the fill, detaches from any building, deactivates the box, parks it at the creator's
    /// origin and clears the processing flags.
    /// </summary>
    public void Reset()
    {
        if (_myCreator != null)
        {
            // Turning off also clears _itemType and _hasItem; the empty type is not read on this
            // path.
            ChangeResourcePlane(false, string.Empty);
            // Passing null unregisters from the current building and turns the renderers back on,
            // so the pooled box is not left hidden by a building.
            AddVariableMeshRenderersToBuilding(null);
            gameObject.SetActive(false);
            // Deactivating before re-parenting means the parked box is never shown at the
            // creator's position.
            gameObject.transform.SetParent(_myCreator.transform);
            gameObject.transform.localPosition = Vector3.zero;
            // Adding to the creator's list is what makes the box available for reuse; nothing here
            // guards against adding the same box twice.
            _myCreator._currentlyStockedBoxes.Add(this);

            _ionized = false;
            _refined = false;
        }
        else
        {
            // Particles unparented in Awake are not children of the box any more, so they survive
            // this Destroy.
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// True makes the next RotateBehavior call pick a target angle and direction from the current
    /// yaw; it is set back to true when a rotation finishes.
    /// </summary>
    bool _firstFrameRotate = true;

    /// <summary>
    /// Enlists the box in the robot's _rotatingBoxes and arms a fresh rotation; RotateBehavior then
    /// has to be called repeatedly until _completeRotate turns true.
    /// </summary>
    public void StartRotate(Robot rotatingRobot)
    {
        _firstFrameRotate = true;
        rotatingRobot._rotatingBoxes.Add(this);
        _completeRotate = false;
    }

    /// <summary>
    /// Target yaw in degrees, one of 0, 90, 180 or 270, chosen as the nearest quarter turn.
    /// </summary>
    float rotateTo;

    float currentAngle;

    /// <summary>
    /// Sign and size of (yaw - target) at the start, plus the last measured distance; these are
    /// used to detect overshooting the target.
    /// </summary>
    float minusValueSign;
    float absValue;
    float previousAbsValue;

    /// <summary>
    /// Set once the yaw has been snapped to rotateTo; StartRotate clears it.
    /// </summary>
    public bool _completeRotate;
    /// <summary>
    /// +1 or -1, multiplied into the per-frame step so the box turns the short way to rotateTo.
    /// </summary>
    float rotateDirectionValue = 1;

    /// <summary>
    /// Turns the box about world up toward the nearest quarter-turn yaw, speed in degrees per
    /// second, and snaps it exactly onto the target once the remaining gap is within teleportAngle
    /// degrees or an overshoot is detected. The first call fixes the target; each later call takes
    /// one step.
    /// </summary>
    public void RotateBehavior(int teleportAngle, float rotateSpeed)
    {
        if (_firstFrameRotate == true)
        {
            _firstFrameRotate = false;
            currentAngle = this.transform.localRotation.eulerAngles.y;
            // Yaw comes from eulerAngles in the range [0, 360). Exactly 45, 135, 225 or 315 match
            // none of these branches, leaving rotateTo and the direction from the previous
            // rotation.
            if (currentAngle < 45 || currentAngle > 315)
            {
                rotateTo = 0;
                if (currentAngle < 45)
                {
                    rotateDirectionValue = -1;
                }
                else
                {
                    rotateDirectionValue = 1;
                }
            }
            else if (currentAngle > 45 && currentAngle < 135)
            {
                // Example: a yaw of 100 gives rotateTo 90 and direction -1, and a yaw of 80 gives
                // rotateTo 90 and direction +1.
                rotateTo = 90;
                if (currentAngle > 90)
                {
                    rotateDirectionValue = -1; 
                }
                else
                {
                    rotateDirectionValue = 1; 
                }
            }
            else if (currentAngle > 135 && currentAngle < 225)
            {
                rotateTo = 180; 
                if (currentAngle > 180)
                {
                    rotateDirectionValue = -1;
                }
                else
                {
                    rotateDirectionValue = 1;
                }
            }
            else if (currentAngle > 225 && currentAngle < 315)
            {
                rotateTo = 270;
                if (currentAngle > 270)
                {
                    rotateDirectionValue = -1;
                }
                else
                {
                    rotateDirectionValue = 1;
                }
            }
            // Unity's Mathf.Sign returns 1 for zero, so a yaw already at the target counts as
            // positive.
            minusValueSign = Mathf.Sign(this.transform.localRotation.eulerAngles.y - rotateTo);
            absValue = Mathf.Abs(this.transform.localRotation.eulerAngles.y - rotateTo);
            previousAbsValue = absValue;
            // Keeps only the yaw, removing any x or z tilt from the box.
            this.transform.localRotation = Quaternion.Euler(0, this.transform.localRotation.eulerAngles.y, 0);

            // Already within teleportAngle: snap at once and finish in this same call, and re-arm
            // for the next rotation.
            if (absValue <= teleportAngle)
            {
                _firstFrameRotate = true;
                _completeRotate = true;
                this.transform.RotateAround(this.transform.position, new Vector3(0, 1, 0), rotateTo - this.transform.localRotation.eulerAngles.y);
                this.transform.localRotation = Quaternion.Euler(0, this.transform.localRotation.eulerAngles.y, 0);
            }
        }
        else
        {
            // The remaining gap is measured without wrap-around, so a target of 0 approached from
            // 359 still reads as 359 here and keeps stepping.
            if (Mathf.Abs(this.transform.localRotation.eulerAngles.y - rotateTo) > teleportAngle)
            {
                // Each call advances deltaTime × rotateSpeed degrees; for example 0.1 s at 90
                // degrees per second is a 9-degree step.
                this.transform.RotateAround(this.transform.position, new Vector3(0, 1, 0), Time.deltaTime * rotateSpeed * rotateDirectionValue);
                // Approaching 0 from above 315, the distance is measured to 360. Trace from 350
                // with 9-degree steps: 359 gives distance 1; the next step wraps to 8, distance 8
                // exceeds 1, and the box snaps to 0.
                if (rotateTo > 0 || this.transform.localRotation.eulerAngles.y <= 315)
                {
                    absValue = Mathf.Abs(this.transform.localRotation.eulerAngles.y - rotateTo);
                }
                else
                {
                    absValue = Mathf.Abs(this.transform.localRotation.eulerAngles.y - 360);
                }
                // Trace toward 90 from 100 with teleportAngle 5 and a 9-degree step: the yaw
                // becomes 91, distance 1 is below 10 and the sign is unchanged, but 91 % 90 = 1 <
                // 5, so the box snaps to 90.
                if (absValue > previousAbsValue || (Mathf.Sign(this.transform.localRotation.eulerAngles.y - rotateTo) != minusValueSign || Mathf.Abs(this.transform.localRotation.eulerAngles.y) % 90 < teleportAngle))
                {
                    //if absValue is greater than the previousAbsValue, then it's no longer moving towards the target rotation. It's moving away from it, and thus the absValue is the inverse of what it should be (ie. -44 instead of 44, -359 instead of 1, or -90 etc.)
                    //if the sign changed from one box update cycle to the other (ie. -10 to 10, like when rotating from 355 to 5 in many cases)
                    //if it's at or approaching 0 or 90 or 180 or 270 - I'll take the close-enough, it's good enough. It's ugly but it works. Those rotations don't work any other way.
                    this.transform.RotateAround(this.transform.position, new Vector3(0, 1, 0), rotateTo - this.transform.localRotation.eulerAngles.y);
                    // The rotating branch does not re-arm _firstFrameRotate; if the method is
                    // called again, the gap is now within teleportAngle and the else branch
                    // re-arms it.
                    _completeRotate = true;
                }
                // Stored for the next call's growth check whether or not a snap happened.
                previousAbsValue = absValue;
                this.transform.localRotation = Quaternion.Euler(0, this.transform.localRotation.eulerAngles.y, 0);
            }
            else
            {
                // The gap is within teleportAngle: snap exactly onto the target, mark the rotation
                // complete and re-arm for the next StartRotate.
                _firstFrameRotate = true;
                _completeRotate = true;
                this.transform.RotateAround(this.transform.position, new Vector3(0, 1, 0), rotateTo - this.transform.localRotation.eulerAngles.y);
                this.transform.localRotation = Quaternion.Euler(0, this.transform.localRotation.eulerAngles.y, 0);
            }
        }
    }

    /// <summary>
    /// Stateless variant of RotateBehavior using world rotation: every call re-picks the nearest
    /// quarter-turn target from the current yaw and takes one step. It returns true while still
    /// turning and false once the yaw is within teleportAngle and has been snapped.
    /// </summary>
    public bool RotateBehaviorTransform(int teleportAngle, float rotateSpeed, Transform transformToRotateFor)
    {
        // Cleared so that a later RotateBehavior call does not treat itself as a first frame
        // unless a snap below re-arms it.
        _firstFrameRotate = false;
        // World yaw is used here, unlike the local yaw in RotateBehavior, so a rotated parent
        // changes which target is chosen.
        currentAngle = this.transform.rotation.eulerAngles.y;
        if (currentAngle < 45 || currentAngle > 315)
        {
            rotateTo = 0;
            if (currentAngle < 45)
            {
                rotateDirectionValue = -1;
            }
            else
            {
                rotateDirectionValue = 1;
            }
        }
        else if (currentAngle > 45 && currentAngle < 135)
        {
            rotateTo = 90;
            if (currentAngle > 90)
            {
                rotateDirectionValue = -1;
            }
            else
            {
                rotateDirectionValue = 1;
            }
        }
        else if (currentAngle > 135 && currentAngle < 225)
        {
            rotateTo = 180;
            if (currentAngle > 180)
            {
                rotateDirectionValue = -1;
            }
            else
            {
                rotateDirectionValue = 1;
            }
        }
        else if (currentAngle > 225 && currentAngle < 315)
        {
            rotateTo = 270;
            if (currentAngle > 270)
            {
                rotateDirectionValue = -1;
            }
            else
            {
                rotateDirectionValue = 1;
            }
        }
        // The target is recomputed every call, so the overshoot test compares with this call's
        // starting distance and not with a previous frame's.
        minusValueSign = Mathf.Sign(this.transform.rotation.eulerAngles.y - rotateTo);
        previousAbsValue = Mathf.Abs(this.transform.rotation.eulerAngles.y - rotateTo);

        // The gap is measured without wrap-around, so the same 359-to-0 case applies as in
        // RotateBehavior.
        if (Mathf.Abs(this.transform.rotation.eulerAngles.y - rotateTo) > teleportAngle)
        {
            // One step about world up through the box's own position, sized deltaTime ×
            // rotateSpeed × direction degrees.
            this.transform.RotateAround(this.transform.position, new Vector3(0, 1, 0), Time.deltaTime * rotateSpeed * rotateDirectionValue);
            absValue = Mathf.Abs(this.transform.rotation.eulerAngles.y - rotateTo);
            if (rotateTo > 0 || this.transform.rotation.eulerAngles.y <= 315)
            {
                absValue = Mathf.Abs(this.transform.rotation.eulerAngles.y - rotateTo);
            }
            else
            {
                absValue = Mathf.Abs(this.transform.rotation.eulerAngles.y - 360);
            }
            // Trace from yaw 100 with teleportAngle 5 and a 9-degree step: 91 % 90 = 1 < 5, so the
            // box snaps to 90 within this call.
            if (absValue > previousAbsValue || (Mathf.Sign(this.transform.rotation.eulerAngles.y - rotateTo) != minusValueSign || Mathf.Abs(this.transform.rotation.eulerAngles.y) % 90 < teleportAngle))
            {
                //if absValue is greater than the previousAbsValue, then it's no longer moving towards the target rotation. It's moving away from it, and thus the absValue is the inverse of what it should be (ie. -44 instead of 44, -359 instead of 1, or -90 etc.)
                //if the sign changed from one box update cycle to the other (ie. -10 to 10, like when rotating from 355 to 5 in many cases)
                //if it's at or approaching 0 or 90 or 180 or 270 - I'll take the close-enough, it's good enough. It's ugly but it works. Those rotations don't work any other way.
                this.transform.RotateAround(this.transform.position, new Vector3(0, 1, 0), rotateTo - this.transform.rotation.eulerAngles.y);
            }
            previousAbsValue = absValue;
            // Removes any tilt so that only yaw remains.
            this.transform.rotation = Quaternion.Euler(0, this.transform.rotation.eulerAngles.y, 0);
            // True is returned even when a snap just happened; the following call finds the gap
            // within teleportAngle and returns false.
            return true;
        }
        else
        {
            // Unlike the stepping branch, finishing here also sets _completeRotate and re-arms
            // _firstFrameRotate.
            _firstFrameRotate = true;
            _completeRotate = true;
            this.transform.RotateAround(this.transform.position, new Vector3(0, 1, 0), rotateTo - this.transform.rotation.eulerAngles.y);
            this.transform.rotation = Quaternion.Euler(0, this.transform.rotation.eulerAngles.y, 0);
            // False tells the caller that the yaw now sits exactly on a quarter turn.
            return false;
        }
    }
}
