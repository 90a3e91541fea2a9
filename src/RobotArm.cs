/*
 * Moves items one at a time between a conveyor on the arm's local right (input) and one on its
 * left (output). Awake finds both conveyors with overlap spheres and casts upward to the building
 * above, taking its factory audio, power consumer and conveyor manager and registering in the
 * manager's _robotArmDict. A transfer runs in steps: StartGrab, UpRightFromGrab, Place,
 * UpRightFromPlace. When the factory is _active, StartGrab and Place play clips and register in
 * _robotArmAnimatingDict, and the item changes hands in the UpRight steps. Otherwise they move the
 * item at once. Grabs are throttled by the skip counter and optionally filtered by item type.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobotArm : MonoBehaviour
{
    public AudioSource _loopAudio;
    public AudioClip _grabNoise;
    public AudioClip _placeNoise;

    public GameObject _offModel;
    
    /// <summary>
    /// With _skipNumber 2, the first and second eligible checks return false and the third returns
    /// true and resets to 0, so one grab happens per _skipNumber + 1 eligible items.
    /// </summary>
    public int _currentSkipNumber;
    public int _skipNumber;

    private AudioFactory _myFactory;
    private FactoryBuilding _myBuilding;

    private bool _grabbed;

    public AnimationClip _grabClip;
    public AnimationClip _placeClip;
    public AnimationClip _returnUpClipGrab;
    public AnimationClip _returnUpClipPlace;
    
    public ConveyorTrigger _inputConveyor;
    public ConveyorTrigger _outputConveyor;

    public Animation _myAnim;

    private ConveyorManagerRunner _myConvManager;
    
    /// <summary>
    /// Empty means any item is accepted. Otherwise only the keys are checked against the Box's
    /// _itemType, and the bool values are never read.
    /// </summary>
    public Dictionary<string, bool> _acceptedTransferTypes = new Dictionary<string, bool>();

    private string _inputIdentifierString = string.Empty;
    private string _outputIdentifierString = string.Empty;

    /// <summary>
    /// Chooses in MakeTransfer between the animated path and the instant move.
    /// </summary>
    private bool _shouldAnimate = true;

    public bool _onValue = true;
    /// <summary>
    /// The setter shows _offModel while the arm is off and hides it while on. Writing _onValue
    /// directly changes the state without toggling the model.
    /// </summary>
    public bool _isOn
    {
        get{
            return _onValue;
        }
        set
        {
            if (value)
            {
                if (_offModel != null)
                {
                    _offModel.gameObject.SetActive(false);
                }
            }
            else
            {
                if (_offModel != null)
                {
                    _offModel.gameObject.SetActive(true);
                }
            }
            _onValue = value;
        }
    }

    /// <summary>
    /// Resetting the counter makes the new interval start from zero.
    /// </summary>
    public void SetSkipNumber(int value)
    {
        _currentSkipNumber = 0;
        _skipNumber = value;
    }

    public Transform _grabberPart;

    /// <summary>
    /// Local position of a held item under _grabberPart.
    /// </summary>
    private Vector3 _grabVector = new Vector3(0f, 0f, -0.735f);
    /// <summary>
    /// Both directions are captured once in Awake, so later SetUpInputOutput calls search relative
    /// to the arm's rotation at Awake.
    /// </summary>
    private Vector3 _inputVector;
    private Vector3 _outputVector;
    /// <summary>
    /// Height above the output conveyor's position at which a placed item is put.
    /// </summary>
    private float _aboveConveyorHeight = 0.9134f;

    public LayerMask _conveyorMask;
    public LayerMask _ceilingCastMask;
    
    public TrainMesh _myMesh;
    
    public PowerConsumer _myPowerConsumer;

    public TrainMesh _aoPlane;

    private void Awake()
    {
        // transform.right is a unit vector, so the input search centre is one unit to the right
        // and the output one unit to the left.
        _inputVector = base.transform.right;
        _outputVector = -base.transform.right;

        SetUpInputOutput();
        
        RaycastHit hit;
        // Casts up to 50 units against the ceiling mask and reads the components from the root of
        // whatever it hits. Without a hit the manager stays null, and _myPowerConsumer keeps its
        // serialized value.
        if (Physics.Raycast(transform.position, Vector3.up, out hit, 50f, _ceilingCastMask))
        {
            _myFactory = hit.transform.root.GetComponent<AudioFactory>();
            _myPowerConsumer = hit.transform.root.GetComponent<PowerConsumer>();
            _myConvManager = hit.transform.root.GetComponent<ConveyorManagerRunner>();
            _myConvManager._robotArmDict.Add(transform.GetInstanceID(), this);
        }

        if (_myMesh != null)
        {
            _myMesh.RegisterMesh();
        }
    }

    private void OnDestroy()
    {
        if (_myConvManager != null)
        {
            // Queues the arm in a separate removal dictionary rather than removing it from
            // _robotArmDict here.
            _myConvManager._robotArmDictRemove.Add(transform.GetInstanceID(), this);
        }

        if (_myMesh != null)
        {
            _myMesh.DestroyMe();
        }

        if (_aoPlane != null)
        {
            _aoPlane.DestroyMe();
        }

        if (_loopAudio != null)
        {
            Destroy(_loopAudio.gameObject);
        }
    }

    /// <summary>
    /// Takes the first ConveyorTrigger found within 0.4 units of each side. A side with none keeps
    /// its previous conveyor.
    /// </summary>
    public void SetUpInputOutput()
    {
        Collider[] overlapSphere = Physics.OverlapSphere(transform.position + _inputVector, 0.4f, _conveyorMask);

        for (int i = 0; i < overlapSphere.Length; i++)
        {
            ConveyorTrigger cTrigger = overlapSphere[i].transform.GetComponent<ConveyorTrigger>();
            if (cTrigger != null)
            {
                _inputConveyor = cTrigger;
                break;
            }
        }

        overlapSphere = Physics.OverlapSphere(transform.position + _outputVector, 0.4f, _conveyorMask);

        for (int i = 0; i < overlapSphere.Length; i++)
        {
            ConveyorTrigger cTrigger = overlapSphere[i].transform.GetComponent<ConveyorTrigger>();
            if (cTrigger != null)
            {
                _outputConveyor = cTrigger;
                break;
            }
        }
    }

    private void SetInput(GameObject go)
    {
    }
    
    private void SetOutput(GameObject go)
    {
    }

    /// <summary>
    /// Returns true only if the conveyor is empty and not already receiving. Its back and forward
    /// conveyors, where present, must also be empty and not receiving. A back loading station, if
    /// any, must hold no box. Missing neighbours do not block.
    /// </summary>
    private bool CanConveyorReceiveItem(ConveyorTrigger aConv)
    {
        if (!aConv._receivingArmItem)
        {
            if (aConv._myItems.Count == 0)
            {
                if (aConv._backConveyor != null)
                {
                    if (aConv._backConveyor._myItems.Count != 0)      //items in backconv
                    {
                        return false;
                    }

                    if (aConv._backConveyor._receivingArmItem)        //currently receiving item
                    {
                        return false;
                    }
                }

                if (aConv._backLoadingStation != null)
                {
                    if (aConv._backLoadingStation._myBox != null)     //box is there
                    {
                        return false;
                    }
                }

                if (aConv._forwardConveyor != null)
                {
                    if (aConv._forwardConveyor._myItems.Count != 0)
                    {
                        return false;
                    }
                    if (aConv._forwardConveyor._receivingArmItem)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Proceeds only when the input holds exactly one item and the output is empty and not
    /// receiving. The animated path reparents the item to the grabber but leaves it in the input
    /// list, where AnimationComplete moves it. The other path moves it at once.
    /// </summary>
    public void MakeTransfer()
    {
        if (_isOn)
        {
            if (_outputConveyor != null)
            {
                if (_inputConveyor != null)
                {
                    if (!_outputConveyor._receivingArmItem)
                    {
                        if (_outputConveyor._myItems.Count == 0)
                        {
                            if (_inputConveyor._myItems.Count == 1)
                            {
                                if (_myPowerConsumer != null)
                                {
                                    if (_shouldAnimate)
                                    {
                                        // The ContainsKey check keeps a second call from starting
                                        // the clip again while the arm is already registered as
                                        // animating.
                                        if (!_myConvManager._robotArmAnimatingDict.ContainsKey(transform.GetInstanceID()))
                                        {
                                            _myConvManager._robotArmAnimatingDict.Add(transform.GetInstanceID(), this);

                                            _inputConveyor._myItems[0].SetParent(_grabberPart);
                                            _myAnim.Play();
                                        }
                                    }
                                    else
                                    {
                                        _outputConveyor._myItems.Add(_inputConveyor._myItems[0]);
                                        _inputConveyor._myItems.RemoveAt(0);
                                        // Index 0 is the item just added, because the output list
                                        // was empty.
                                        _outputConveyor._myItems[0].transform.position = _outputConveyor.transform.position + new Vector3(0f, _aboveConveyorHeight, 0f);
                                        _outputConveyor._myItems[0].SetParent(_outputConveyor._myFaceDirectionTransform);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Requires the input list to hold an item, since index 0 is read without a count check.
    /// </summary>
    public void AnimationComplete()
    {
        if (_outputConveyor != null)
        {
            if (_inputConveyor != null)
            {
                _outputConveyor._myItems.Add(_inputConveyor._myItems[0]);
                _inputConveyor._myItems.RemoveAt(0);
                _outputConveyor._myItems[0].transform.position = _outputConveyor.transform.position + new Vector3(0f, _aboveConveyorHeight, 0f);
                _outputConveyor._myItems[0].SetParent(_outputConveyor._myFaceDirectionTransform);
            }
        }
    }

    /// <summary>
    /// The skip counter advances only when an item is present and its type is accepted, so rejected
    /// items do not count toward the interval.
    /// </summary>
    private bool CanGrabFromConveyor(ConveyorTrigger conveyor)
    {
        if (conveyor._myItems.Count > 0)
        {
            if (_acceptedTransferTypes.Count == 0)
            {
                _currentSkipNumber += 1;
                
                if (_currentSkipNumber > _skipNumber)
                {
                    _currentSkipNumber = 0;
                    return true;
                }
                else
                {
                    return false;
                }
                
            }
            else
            {
                if (_acceptedTransferTypes.ContainsKey(conveyor._myItems[0].GetComponent<Box>()._itemType))
                {
                    _currentSkipNumber += 1;
                    
                    if (_currentSkipNumber > _skipNumber)
                    {
                        _currentSkipNumber = 0;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                    
                }
                else
                {
                    return false;
                }
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Requires an empty grabber. The grab-noise flag is set on both paths. On the animated path
    /// the item stays in the input list until UpRightFromGrab takes it.
    /// </summary>
    public void StartGrab()
    {
        if (_isOn)
        {
            if (_outputConveyor != null)
            {
                if (_inputConveyor != null)
                {
                    if (_grabberPart.transform.childCount == 0)
                    {
                        if (_myPowerConsumer != null)
                        {
                            if (CanGrabFromConveyor(_inputConveyor))
                            {
                                _myFactory._makeRobotArmGrabNoise = true;
                                
                                //animation available?
                                if (_myFactory._active)
                                {
                                    //start animation
                                    _myFactory._makeRobotArmGrabNoise = true;
                                    
                                    if (!_myConvManager._robotArmAnimatingDict.ContainsKey(transform.GetInstanceID()))
                                    {
                                        _myConvManager._robotArmAnimatingDict.Add(transform.GetInstanceID(), this);
                                    }
                                    
                                    _myAnim.clip = _grabClip;
                                    _myAnim.Play();

                                    // The grab sound plays only while this arm's audio tile object
                                    // is active.
                                    if (_loopAudio.GetComponent<AudioRegister>()._myAudioTile.gameObject.activeSelf)
                                    {
                                        _loopAudio.clip = _grabNoise;
                                        _loopAudio.Play();
                                    }
                                }
                                else
                                {
                                    // The grabber had no children, so after reparenting the item
                                    // is child 0 and gets the held offset.
                                    _inputConveyor._myItems[0].transform.SetParent(_grabberPart);
                                    _inputConveyor._myItems.RemoveAt(0);
                                    _grabberPart.GetChild(0).transform.localPosition = _grabVector;
                                }
                
                            }
                            
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// Takes the item only if the input holds exactly one. The return clip plays either way.
    /// </summary>
    public void UpRightFromGrab()
    {
        if (_inputConveyor != null)
        {
            if (_inputConveyor._myItems.Count == 1)
            {
                _inputConveyor._myItems[0].transform.SetParent(_grabberPart);
                _grabberPart.GetChild(0).transform.localPosition = _grabVector;
                _inputConveyor._myItems.RemoveAt(0);
            }
        }

        _myAnim.clip = _returnUpClipGrab;
        _myAnim.Play();
    }

    /// <summary>
    /// Requires exactly one held item. Setting _receivingArmItem before the item arrives reserves
    /// the output, so CanConveyorReceiveItem rejects it for other arms meanwhile.
    /// </summary>
    public void Place()
    {
        if (_isOn)
        {
            if (_outputConveyor != null)
            {
                if (_grabberPart.transform.childCount == 1)
                {
                    if (_myPowerConsumer != null)
                    {
                        if (CanConveyorReceiveItem(_outputConveyor))
                        {
                            _outputConveyor._receivingArmItem = true;
                
                            //place
                    
                            _myFactory._makeRobotArmPlaceNoise = true;

                            //animation available?
                            if (_myFactory._active)
                            {
                                if (!_myConvManager._robotArmAnimatingDict.ContainsKey(transform.GetInstanceID()))
                                {
                                    _myConvManager._robotArmAnimatingDict.Add(transform.GetInstanceID(), this);
                                }
                        
                                _myAnim.clip = _placeClip;
                                _myAnim.Play();
                                if (_loopAudio.GetComponent<AudioRegister>()._myAudioTile.gameObject.activeSelf)
                                {
                                    _loopAudio.clip = _placeNoise;
                                    _loopAudio.Play();
                                }
                            }
                            else
                            {
                        
                                // CanConveyorReceiveItem required an empty list, so index 0 is the
                                // item just added; reparenting it empties the grabber.
                                _outputConveyor._myItems.Add(_grabberPart.transform.GetChild(0));
                                _outputConveyor._myItems[0].transform.position = _outputConveyor.transform.position + new Vector3(0f, _aboveConveyorHeight, 0f);
                                _outputConveyor._myItems[0].SetParent(_outputConveyor._myFaceDirectionTransform);
                            }
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Requires the grabber to hold a child when an output conveyor is set, since child 0 is read
    /// without a count check.
    /// </summary>
    public void UpRightFromPlace()
    {
        if (_grabberPart != null)
        {
            if (_outputConveyor != null)
            {
                _outputConveyor._myItems.Add(_grabberPart.transform.GetChild(0));
                _outputConveyor._myItems[0].transform.position = _outputConveyor.transform.position + new Vector3(0f, _aboveConveyorHeight, 0f);
                _outputConveyor._myItems[0].SetParent(_outputConveyor._myFaceDirectionTransform);
            }

            _myAnim.clip = _returnUpClipPlace;
            _myAnim.Play();
        }
    }
}
