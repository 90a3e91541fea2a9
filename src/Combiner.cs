/*
 * Combines items from two input containers into an output container over a timed cycle, and only
 * while its building has power. In Awake it registers with the CombinerManager on the main camera,
 * which calls FixedUpdateBehavior on each physics step; OnDestroy queues it for removal. When
 * idle, CheckShouldCombine picks a product from the two input types, takes one item from each
 * input and starts the timer. Once the timer passes _timeToCreateOutput, two items of that product
 * go to the output if it has room. The getters feed display code, and audio, particles and
 * animation follow the power and combining state.
 */
using UnityEngine;

public class Combiner : MonoBehaviour
{
    

    public AudioSource _loopAudio;
    public AudioSource _operationAudio;
    public AudioSource _shutdownAudio;
    public BasicContainerStandalone _input1;
    public BasicContainerStandalone _input2;
    public BasicContainerStandalone _output;
    /// <summary>
    /// Set by GetMinedOrFarmed to 0 for the item types it lists and to 1 for any other type,
    /// including an empty one.
    /// </summary>
    private int _input1MinedOrFarmed;
    private int _input2MinedOrFarmed;
    public FactoryPowerConsumer _myConsumer;
    /// <summary>
    /// Seconds spent in the current cycle. It grows by Time.fixedDeltaTime on each powered call and
    /// is reset to 0 both when a cycle starts and when it finishes.
    /// </summary>
    private float _timeToCreateOutputCurrent = 0;
    private float _timeToCreateOutput = 9;
    /// <summary>
    /// True from the step in which CheckShouldCombine takes the inputs until the step in which the
    /// output is delivered. While it is true, the display getters report the values captured at the
    /// start instead of the live containers.
    /// </summary>
    private bool _workingOnCombining;
    [HideInInspector]
    public string _outputType = string.Empty;
    private CombinerManager _combineManager; 
    public Animation _myAnimation;
    public Animation _myFinishAnimation;
    public MeshRenderer _testShouldAnimateRenderer;
    public TrainMesh _myMesh;
    public TrainMesh _aoPlane;
    /// <summary>
    /// Remembers that the previous powered step ran, so the shutdown sound plays only on the first
    /// unpowered step after running.
    /// </summary>
    private bool _hasBeenRunning;
    public ParticleSystem _processingParticles;
    /// <summary>
    /// Input types captured when a cycle qualifies, so display code keeps showing what was taken
    /// even after the input containers change.
    /// </summary>
    public string _input1Display = string.Empty;
    public string _input2Display = string.Empty;
    public string _outputDisplay = string.Empty;

    public float GetCurrentTimeToCreateOutput()
    {
        return _timeToCreateOutputCurrent;
    }
    public float GetTotalTimeCreateOutput()
    {
        return _timeToCreateOutput;
    }

    void Awake()
    {
        // Needs a CombinerManager on the main camera. Dictionary.Add throws if this transform's
        // instance ID is already registered; the same ID is the key that OnDestroy queues for
        // removal.
        _combineManager = Camera.main.transform.GetComponent<CombinerManager>();
        _combineManager._combinerDict.Add(transform.GetInstanceID(), this);

        if (_myMesh != null)
        {
            _myMesh.RegisterMesh();
        }
    }

    void OnDestroy()
    {

        if (_combineManager != null)
        {
            // Removal is only queued. The manager drops the entry at the start of its next
            // FixedUpdate, before it enumerates its dictionary.
            _combineManager._combinerRemoveDict.Add(transform.GetInstanceID(), this);
        }

        if (_myMesh != null)
        {
            _myMesh.DestroyMe();
        }

        if (_aoPlane != null)
        {
            _aoPlane.DestroyMe();
        }

        if (_operationAudio != null)
        {
            Destroy(_operationAudio.gameObject);
        }
    }

    public void FixedUpdateBehavior()
    {
        // Unpowered steps freeze the cycle: _workingOnCombining and the timer keep their values,
        // so a running cycle resumes when power returns.
        if (_myConsumer._myBuilding.DeterminePowerConnected())
        {
            _hasBeenRunning = true;
            EnableParticle();
            if (!_loopAudio.gameObject.activeSelf)
            {
                _loopAudio.gameObject.SetActive(true);
            }

            // Idle: clear the previous product and the display snapshot, then try to start a new
            // cycle. A cycle that starts here begins counting on the next call.
            if (!_workingOnCombining)
            {
                _outputType = string.Empty;
                _input1Display = string.Empty;
                _input2Display = string.Empty;
                CheckShouldCombine();
                ShouldDestroyOutputContents();
                if(_operationAudio.gameObject.activeSelf)
                {
                    _operationAudio.gameObject.SetActive(false);
                }
            }
            else
            {
                if(!_operationAudio.gameObject.activeSelf)
                {
                    _operationAudio.gameObject.SetActive(true);
                }

                // The comparison is strict. With a 0.02 s fixed step the timer needs roughly 450
                // steps to pass 9 seconds, and the delivery happens on the call after that.
                if (_timeToCreateOutputCurrent > _timeToCreateOutput)
                {


                    // Free space is measured over the whole output network. If there is none, or
                    // the output holds a different type, nothing is added, but the cycle still
                    // ends and the taken inputs are not returned.
                    if (_output._totalNetworkStorage - _output._totalNetworkContainedItems > 0)
                    {
                        if (_output._singleItemType == string.Empty)
                        {
                            _output._singleItemType = _outputType;
                            // Each cycle takes one item from each input and adds two to the
                            // output. For example, 1 Iron and 1 Coal become 2 Steel Plates.
                            _output._ItemAmount += 2;
                        }
                        else if (_output._singleItemType == _outputType)
                        {
                            _output._ItemAmount += 2;
                        }
                    }
                    _timeToCreateOutputCurrent = 0;
                    _workingOnCombining = false;
                }
                else
                {
                    _timeToCreateOutputCurrent += Time.fixedDeltaTime;
                }
            }

            // The animation starts only while combining, when it is not already playing, and when
            // the test renderer is enabled and visible to a camera.
            if (_myAnimation != null && _testShouldAnimateRenderer != null && _testShouldAnimateRenderer.enabled && !_myAnimation.isPlaying && _testShouldAnimateRenderer.isVisible && _workingOnCombining) _myAnimation.Play();
        }
        else
        {
            DisableParticle();

            // Plays the shutdown sound through the ShutDownAudioMain on the main camera.
            // _hasBeenRunning is reset just after, so later unpowered steps stay silent.
            if (_hasBeenRunning)
            {
                Camera.main.transform.GetComponent<ShutDownAudioMain>().ShutDownAudio();
            }
            _hasBeenRunning = false;
            if (_loopAudio.gameObject.activeSelf)
            {
                _loopAudio.gameObject.SetActive(false);
            }

            if(_operationAudio.gameObject.activeSelf)
            {
                _operationAudio.gameObject.SetActive(false);
            }
        }
    }

    public string GetInput1Content()
    {
        // While combining, returns the type captured at cycle start; otherwise returns the input
        // container's current type.
        if(_workingOnCombining)
        {
            return _input1Display;
        }
        return _input1._singleItemType;    
    }

    public string GetInput2Content()
    {
        if (_workingOnCombining)
        {
            return _input2Display;
        }
        return _input2._singleItemType;
    }

    public string GetOutputResult()
    {
        // Order of priority: the type already in the output, then the product of the running
        // cycle, then a prediction from the current inputs.
        if(_output._singleItemType != string.Empty)
        {
                return _output._singleItemType;
        }
        if (_workingOnCombining)
        {
            return _outputType;
        }
        return GetWhatResultWouldBe();
    }

    public int GetInput1ContentAmount()
    {
        // Adds back the item taken at cycle start, so the count stays as it was before the take.
        // An input that held 5 shows 5 while combining, not 4.
        if(_workingOnCombining)
        {
            return _input1._ItemAmount + 1;
        }
        return _input1._ItemAmount;
    }

    public int GetInput2ContentAmount()
    {
        if (_workingOnCombining)
        {
            return _input2._ItemAmount + 1;
        }
        return _input2._ItemAmount;
    }

    /// <summary>
    /// Predicts the product without checking output space and without taking anything. Its product
    /// table must match CheckShouldCombine entry for entry. Type names must match exactly, because
    /// string == is ordinal and case-sensitive. Returns empty unless both inputs hold items.
    /// </summary>
    private string GetWhatResultWouldBe()
    {
        if (_input1._ItemAmount > 0 && _input2._ItemAmount > 0)
        {
            // When both inputs hold the same type, that type passes through unchanged.
            if (_input1._singleItemType == _input2._singleItemType)
            {
                {
                    return _input1._singleItemType;
                }

            }
            _input1MinedOrFarmed = GetMinedOrFarmed(_input1._singleItemType);
            _input2MinedOrFarmed = GetMinedOrFarmed(_input2._singleItemType);

            if (_input1._singleItemType == "Iron" && _input2._singleItemType == "Coal" || _input2._singleItemType == "Iron" && _input1._singleItemType == "Coal")
            {
                return "Steel Plates";
            }
            else if (_input1._singleItemType == "Iron" && _input2._singleItemType == "Gold" || _input2._singleItemType == "Iron" && _input1._singleItemType == "Gold")
            {
                return "Capacitors";
            }
            else if (_input1._singleItemType == "Coal" && _input2._singleItemType == "Gold" || _input2._singleItemType == "Coal" && _input1._singleItemType == "Gold")
            {
                return "Gold Fuel";
            }
            else if (_input1._singleItemType == "Green Grain" && _input2._singleItemType == "Red Grain" || _input2._singleItemType == "Green Grain" && _input1._singleItemType == "Red Grain")
            {
                return "Grain Meal";
            }
            else if (_input1._singleItemType == "Red Grain" && _input2._singleItemType == "Oil" || _input1._singleItemType == "Oil" && _input2._singleItemType == "Red Grain")
            {
                return "Ethanol";
            }
            else if (_input1MinedOrFarmed == 0 || _input2MinedOrFarmed == 0)
            {
                return "Ash";
            }
            else if (_input1MinedOrFarmed == 1 || _input2MinedOrFarmed == 1)
            {
                return "Ash";
            }

        }

        return string.Empty;
    }
    public void CheckShouldCombine()
    {
        // Nothing happens unless both inputs hold items and the output network has at least one
        // free slot.
        if(_input1._ItemAmount > 0 && _input2._ItemAmount > 0 && _output._totalNetworkStorage - _output._totalNetworkContainedItems > 0)
        { 
            // The snapshot is taken whenever the inputs qualify, even if no product then starts.
            // The next idle step clears it again.
            _input1Display = _input1._singleItemType;
            _input2Display = _input2._singleItemType;
            // Matching inputs pass through: one of each input produces two of the same type.
            if(_input1._singleItemType == _input2._singleItemType)
            {
                if (SpaceAvailableForCombine(_input1._singleItemType)) 
                {
                    _outputType = _input1._singleItemType;
                    ///////SET WHAT THE OUTPUT IS
                    _input1._ItemAmount -= 1;
                    _input2._ItemAmount -= 1;
                     _workingOnCombining = true;
                    _timeToCreateOutputCurrent = 0;

                }
                // Returning here, even when the output has no room, keeps matching inputs away
                // from the Ash fallback below.
                return;
            }
            // Each branch below does the same steps: check output room for its product, set
            // _outputType, take one item from each input and restart the timer. Pairs match in
            // either input order.
            _input1MinedOrFarmed = GetMinedOrFarmed(_input1._singleItemType);
            _input2MinedOrFarmed = GetMinedOrFarmed(_input2._singleItemType);

            if (_input1._singleItemType == "Iron" && _input2._singleItemType == "Coal" || _input2._singleItemType == "Iron" && _input1._singleItemType == "Coal")
            {
                if(SpaceAvailableForCombine("Steel Plates")) 
                {
                    _outputType = "Steel Plates";
                    ///////SET WHAT THE OUTPUT IS
                    _input1._ItemAmount -= 1;
                    _input2._ItemAmount -= 1;
                    _workingOnCombining = true;
                    _timeToCreateOutputCurrent = 0;
                }
            }
            else if (_input1._singleItemType == "Iron" && _input2._singleItemType == "Gold" || _input2._singleItemType == "Iron" && _input1._singleItemType == "Gold")
            {
                if (SpaceAvailableForCombine("Capacitors"))
                {
                    _outputType = "Capacitors";
                    ///////SET WHAT THE OUTPUT IS
                    _input1._ItemAmount -= 1;
                    _input2._ItemAmount -= 1;
                    _workingOnCombining = true;
                    _timeToCreateOutputCurrent = 0;
                }
            }
            else if (_input1._singleItemType == "Coal" && _input2._singleItemType == "Gold" || _input2._singleItemType == "Coal" && _input1._singleItemType == "Gold")
            {
                if (SpaceAvailableForCombine("Gold Fuel"))
                {
                    _outputType = "Gold Fuel";
                    ///////SET WHAT THE OUTPUT IS
                    _input1._ItemAmount -= 1;
                    _input2._ItemAmount -= 1;
                    _workingOnCombining = true;
                    _timeToCreateOutputCurrent = 0;
                }
            }
            else if (_input1._singleItemType == "Green Grain" && _input2._singleItemType == "Red Grain" || _input2._singleItemType == "Green Grain" && _input1._singleItemType == "Red Grain")
           {
            if (SpaceAvailableForCombine("Grain Meal"))
            {
                _outputType = "Grain Meal";
                ///////SET WHAT THE OUTPUT IS
                _input1._ItemAmount -= 1;
                _input2._ItemAmount -= 1;
                _workingOnCombining = true;
                _timeToCreateOutputCurrent = 0;
                }
            }
            else if (_input1._singleItemType == "Red Grain" && _input2._singleItemType == "Oil" || _input1._singleItemType == "Oil" && _input2._singleItemType == "Red Grain")
            {
                if (SpaceAvailableForCombine("Ethanol"))
                {
                    _outputType = "Ethanol";
                    ///////SET WHAT THE OUTPUT IS
                    _input1._ItemAmount -= 1;
                    _input2._ItemAmount -= 1;
                    _workingOnCombining = true;
                    _timeToCreateOutputCurrent = 0;
                }
            }
            else if (_input1MinedOrFarmed == 0 || _input2MinedOrFarmed == 0)
            {
                // Fallback for any other pair of different types, kept in step with
                // GetWhatResultWouldBe.
                if (SpaceAvailableForCombine("Ash"))
                {
                    _outputType = "Ash";
                    ///////SET WHAT THE OUTPUT IS
                    _input1._ItemAmount -= 1;
                    _input2._ItemAmount -= 1;
                    _workingOnCombining = true;
                    _timeToCreateOutputCurrent = 0;
                }
            }
             else if (_input1MinedOrFarmed == 1 || _input2MinedOrFarmed == 1)
            {
                if (SpaceAvailableForCombine("Ash"))
                {
                    _outputType = "Ash";
                    ///////SET WHAT THE OUTPUT IS
                    _input1._ItemAmount -= 1;
                    _input2._ItemAmount -= 1;
                    _workingOnCombining = true;
                    _timeToCreateOutputCurrent = 0;
                }
            }
        }
    }
    private void ShouldDestroyOutputContents()
    {
    }

    /// <summary>
    /// True when the output network has a free slot and the output is either empty or already holds
    /// combineResult. A full network, or a different stored type, gives false.
    /// </summary>
    private bool SpaceAvailableForCombine(string combineResult)
    {
        if(_output._totalNetworkStorage - _output._totalNetworkContainedItems > 0)
        {
            {
                if (_output._singleItemType == string.Empty)
                {
                    return true;
                }
            }
            if(_output._singleItemType == combineResult)
            {
                return true;
            }
         }
        return false;
    }

    private int GetMinedOrFarmed(string type)
    {
        // Returns 0 for the listed types and 1 for everything else, including an empty string.
        if (type == "Green Grass" || type == "Red Grass" || type == "Green Grain" || type == "Red Grain" || type == "Grain Meal" || type == "Carbon Fiber Rings" || type == "Scrap Carbon")
        {
            return 0;
        }
        return 1;
    }

    public void EnableParticle()
    {
        // ParticleSystem.MainModule is a struct whose setters write through to the particle
        // system, so setting loop on the local copy takes effect. Play is restarted only when
        // looping was off or the system had stopped.
        if (!_processingParticles.main.loop || !_processingParticles.isPlaying)
        {
            ParticleSystem.MainModule mainTime = _processingParticles.main;
            mainTime.loop = true;
            _processingParticles.Play();
        }       
    }

    public void DisableParticle()
    {
        // Looping is turned off instead of calling Stop, so the current emission cycle finishes
        // and the system then stops on its own.
        if (_processingParticles.isPlaying)
        {
            if (_processingParticles.main.loop)
            {
                ParticleSystem.MainModule mainTime = _processingParticles.main;
                mainTime.loop = false;
            }
        }
    }
}
