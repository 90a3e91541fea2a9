/*
 * A production building. On Awake it finds the deposit underneath it, copies the deposit's item
 * type to itself and its container, and registers with the manager that the main camera's director
 * picks for that type. That manager then drives its particles, animation and audio and advances
 * _myResource._amountTaken. OnDestroy unregisters it and destroys its meshes and audio objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceProducer : MonoBehaviour
{
    public AudioRegister _myAudio;
    public AudioRegister _myShutdownAudio;
    public PowerWire _myWire;
    public BasicContainerStandalone _myContainer;
    /// <summary>
    /// First set by the director in Awake, then reassigned by ResourceManager.AddResourceType when
    /// water connectivity routes the producer elsewhere.
    /// </summary>
    public ResourceManager _myManager;
    public string _singleItemType;
    
    public bool _requiresPower = true;
    
    public List<WaterPipe> _myPipes = new List<WaterPipe>();
    
    /// <summary>
    /// Added to the produce amount when ResourceManager advances the deposit's _amountTaken.
    /// </summary>
    public int _amountAccumulated;
    public Resource _myResource;

    public Animation _myAnimation;

    public TrainMesh _myMesh;
    public TrainMesh _aoPlane;

    public ParticleSystem _myParticleSystem;

    /// <summary>
    /// Restarts when either looping was turned off by DisableParticle or the system has stopped,
    /// and sets looping back on first.
    /// </summary>
    public void EnableParticle()
    {
        if (!_myParticleSystem.main.loop || !_myParticleSystem.isPlaying)
        {
            ParticleSystem.MainModule mainModule = _myParticleSystem.main;
            mainModule.loop = true;
            _myParticleSystem.Play();
        }
    }

    /// <summary>
    /// Turning looping off lets the current cycle finish instead of cutting the particles. The loop
    /// check means the shutdown sound plays only on the transition, not on every call.
    /// </summary>
    public void DisableParticle()
    {
        if (_myParticleSystem.isPlaying)
        {
            if (_myParticleSystem.main.loop)
            {
                Camera.main.transform.GetComponent<ShutDownAudioMain>().ShutDownAudio();
                ParticleSystem.MainModule mainModule = _myParticleSystem.main;
                mainModule.loop = false;
            }
        }
    }

    /// <summary>
    /// _myContainer is read from this object before the deposit lookup, which gives it the
    /// deposit's item type.
    /// </summary>
    private void Awake()
    {
        _myContainer = transform.GetComponent<BasicContainerStandalone>();
        //find resource
        Collider[] overlapSphere = Physics.OverlapSphere(transform.position, 1f);

        // The first collider within radius 1 that carries a Resource wins. If none is found,
        // _myResource and _singleItemType keep their serialized values.
        for (int i = 0; i < overlapSphere.Length; i++)
        {
            Resource myResource = overlapSphere[i].transform.GetComponent<Resource>();
            if (myResource != null)
            {
                //assign
                _myResource = myResource;
                _singleItemType = _myResource._singleItemType;
                _myContainer._singleItemType = _singleItemType;
                break;
            }
        }

        // Registration needs _singleItemType, so it must come after the deposit lookup above.
        _myManager = Camera.main.GetComponent<ResourceManagerDirector>().GetResourceManager(this);
        if (_myManager != null)
        {
            _myManager.AssignManager(this);
        }

        if (_myMesh != null)
        {
            _myMesh.RegisterMesh();
        }
    }

    private void OnDestroy()
    {
        if (_aoPlane != null)
        {
            _aoPlane.DestroyMe();
        }

        if (_myMesh != null)
        {
            _myMesh.DestroyMe();
        }

        if (_myManager != null)
        {
            // Removed by the same transform instance ID key that AddResourceType used.
            if (_myManager._resourceProducerDict.ContainsKey(transform.GetInstanceID()))
            {
                _myManager._resourceProducerDict.Remove(transform.GetInstanceID());
            }
        }

        if (_myAudio != null)
        {
            Destroy(_myAudio.transform.gameObject);
        }

        if (_myShutdownAudio != null)
        {
            Destroy(_myShutdownAudio.transform.gameObject);
        }
    }

    /// <summary>
    /// Returns true as soon as any pipe reports an active water connection.
    /// </summary>
    public bool HasWater()
    {
        for (int i = 0; i < _myPipes.Count; i++)
        {
            if (_myPipes[i].DetermineWaterConnectionActive())
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Returns the percentage of the deposit taken, truncated by integer division. For example,
    /// taken 37 and max 120 gives 3700 / 120 = 30. A zero max returns 0 instead of dividing by
    /// zero.
    /// </summary>
    public int ExtractorBadgePercent()
    {
        if (_myResource != null)
        {
            int numLeft = _myResource._amountTaken * 100;
            int numRight = _myResource._amountTakeMax * 100;

            if (numRight == 0)
            {
                return 0;
            }

            return numLeft / _myResource._amountTakeMax;
        }

        return 0;
    }
}
