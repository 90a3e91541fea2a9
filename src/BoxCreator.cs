/*
 * Keeps a fixed pool of inactive Box objects and hands them out one at a time onto a loading
 * station after a timed production cycle. A BoxCreatorManager on the main camera registers each
 * instance in Awake and then drives it. FixedUpdateBehavior tops the pool up to _maxBoxes, starts
 * a cycle (a box filled from one of three containers, or an empty one) and finishes it by
 * activating the first stocked box. UpdateBehavior animates the two cylinders while a cycle is
 * running. Power comes from a building through the power consumer, or from a standalone wire when
 * there is no building.
 */
using System.Collections.Generic;
using UnityEngine;

//crate maker, creates crates
public class BoxCreator : MonoBehaviour
{
    public GameObject _frontCylinder;
    public GameObject _backCylinder;
    public AudioSource _loopAudio;
    public AudioSource _createBoxAudio;
    public AudioSource _shutdownAudio;
    public FactoryPowerConsumer _myFactoryPowerConsumer;
    public PowerWire _myWire;
    public GameObject _powerWireNubModel;
    public GameObject _powerWireTransform;

    public bool _requiresInput;



    public ConveyorTrigger _loadingStation;
    public ConveyorUnloadingStation _loadStation0, _loadStation1;


    /// <summary>
    /// Sources of fill items; GetAppropriateContainerTakeFrom picks among whichever of these
    /// currently hold items.
    /// </summary>
    public BasicContainerStandalone _myContainer0, _myContainer1, _myContainer2;
    /// <summary>
    /// Round-robin cursor shared by GetAppropriateContainerTakeFrom (which advances it) and
    /// GetNextFillItem (which only reads it).
    /// </summary>
    private int _cycleCount;


    /// <summary>
    /// The box most recently handed out onto _loadStation0; it is taken from the front of
    /// _currentlyStockedBoxes.
    /// </summary>
    public Box _currentlyAvailableBox;
    /// <summary>
    /// Inactive boxes waiting to be handed out; CreateBox inserts new boxes at index 0 and hand-out
    /// also takes from index 0.
    /// </summary>
    public List<Box> _currentlyStockedBoxes = new List<Box>();
    /// <summary>
    /// Every box this creator has made; its count, not the stock count, is compared with _maxBoxes
    /// when deciding to create more.
    /// </summary>
    public List<Box> _totalBoxes = new List<Box>();
    public int _boxesInCirculation;
    public int _maxBoxes = 10;
    /// <summary>
    /// Cycle length, compared against _timeToMakeBoxCurrent, which grows by fixedDeltaTime times
    /// the number of registered creators on each visit.
    /// </summary>
    private float _timeToMakeBox = 3.2f;
    private float _timeToMakeBoxCurrent;
    /// <summary>
    /// Item type taken from the chosen container; it is shown on the box's resource plane only when
    /// _usingInput is set.
    /// </summary>
    private string _outputType = "";

    private BoxCreatorManager _myManager;
    /// <summary>
    /// True between the start of a cycle and the hand-out; it switches FixedUpdateBehavior between
    /// the timing branch and the start-cycle branch, and gates the pumping animation.
    /// </summary>
    private bool _workingOnOutput;
    private bool _usingInput;
    /// <summary>
    /// Set on every powered FixedUpdateBehavior so the shutdown sound plays only once, on the first
    /// off or unpowered step after running.
    /// </summary>
    private bool _hasBeenRunning;

    //models change states
    public GameObject _offModel;
    public TrainMesh _myMesh;
    public TrainMesh _aoPlane;
    public TrainMesh _dirtPlane;
    public GameObject _boxPrefab;
    public bool _onValue = true;
    /// <summary>
    /// Cylinder speed starts at 0.01 and changes by _acceleration on every PumpCylinders call.
    /// </summary>
    private float _pumpSpeed = 0.01f, _acceleration = 0.14f;
    private bool _accelerating = true;
    private bool _pumpUp = true;
    /// <summary>
    /// Taken from the starting heights of the back and front cylinders; the two move in opposite
    /// directions between these limits.
    /// </summary>
    private float _maxCylinderHeight, _minCylinderHeight;
    public float _midPointPumpHeight;
    public MeshRenderer _frontCylinderRenderer;
    public FactoryFindAwake _myFactoryFindAwake;

    /// <summary>
    /// Turning off plays the shutdown sound once if the machine had been running and shows
    /// _offModel; turning on hides it.
    /// </summary>
    public bool _isOn
    {
        get
        {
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
                if (_hasBeenRunning)
                {
                    Camera.main.transform.GetComponent<ShutDownAudioMain>().ShutDownAudio();
                    _hasBeenRunning = false;
                }
                if (_offModel != null)
                {
                    _offModel.gameObject.SetActive(true);
                }
            }
            _onValue = value;
        }
    }



    //cache ourselves in a manager for updates, this saves time by only using one update manager for all of the machines
    private void Awake()
    {
        // The back cylinder's start height is the top limit and the front's is the bottom limit:
        // for example, back at 2 and front at 0 give a midpoint of (2 - 0) / 2 + 0 = 1.
        _maxCylinderHeight = _backCylinder.transform.localPosition.y;
        _minCylinderHeight = _frontCylinder.transform.localPosition.y;
        _midPointPumpHeight = (_maxCylinderHeight - _minCylinderHeight) / 2f + _minCylinderHeight;
        // Registering with the manager is what makes UpdateBehavior and FixedUpdateBehavior run at
        // all.
        _myManager = Camera.main.transform.GetComponent<BoxCreatorManager>();
        _myManager._boxCreatorList.Add(this);
        if (_myMesh != null)
        {
            _myMesh.RegisterMesh();
        }
        _myFactoryPowerConsumer.TryRegisterFactory();
        // The wire nub and wire models are shown only when no building was found, since HasPower
        // then reads the wire.
        if (_myFactoryPowerConsumer._myBuilding == null)
        {
            _powerWireNubModel.gameObject.SetActive(true);
            _powerWireTransform.gameObject.SetActive(true);
        }
        else
        {
            _powerWireNubModel.gameObject.SetActive(false);
            _powerWireTransform.gameObject.SetActive(false);
        }

        if (Camera.main != null)
        {
            // The instance ID added here is removed again in OnDestroy.
            Camera.main.transform.GetComponent<BoxParticleManager>()._crateMakers.Add(transform.GetInstanceID());
        }
    }

    //create all of the boxes
    private void Start()
    {
        // Fills the pool in one go, for example 10 boxes when _maxBoxes is 10 and none exist yet;
        // FixedUpdateBehavior still adds one box per call if the pool is short.
        if (_myManager.enabled)
        {
            CreateBox(_maxBoxes - _totalBoxes.Count);
        }
    }

    private void ReportBoxToGM()
    {
    }

    private void RegisterBoxMesh()
    {
    }




    /// <summary>
    /// Power is read from the building when one was found by the consumer, otherwise from the
    /// wire's connection.
    /// </summary>
    public bool HasPower()
    {
        if (_myFactoryPowerConsumer._myBuilding == null)
        {
            return _myWire.DetermineConnectionActive();
        }
        else if (_myFactoryPowerConsumer._myBuilding != null)
        {
            return _myFactoryPowerConsumer._myBuilding.DeterminePowerConnected();
        }
        return false;
    }

    /// <summary>
    /// Runs every frame from the manager's LateUpdate; the cylinders move only while on, powered
    /// and mid-cycle.
    /// </summary>
    public void UpdateBehavior()
    {
        if (_isOn && HasPower())
        {
            if (_workingOnOutput)
            {
                PumpCylinders();
            }
        }
    }

    /// <summary>
    /// Runs from the manager's round-robin FixedUpdate, so each creator is visited once every N
    /// physics steps for N registered creators.
    /// </summary>
    public void FixedUpdateBehavior()
    {
        // Adds at most one box per call, even when powered off.
        if (_totalBoxes.Count < _maxBoxes)
        {
            CreateBox(1);
        }


        //do not open doors, when there is no power, when its off, when there is at least one box already outside
        if (_isOn && HasPower())
        {
            _hasBeenRunning = true;
            if (_loopAudio != null && !_loopAudio.gameObject.activeSelf)
            {
                _loopAudio.gameObject.SetActive(true);
            }
            //am I on the output cycle
            if (_workingOnOutput)
            {
                //finished process
                if (_timeToMakeBoxCurrent > _timeToMakeBox && _currentlyStockedBoxes.Count > 0)
                {
                    // A cycle ends only when the timer has passed _timeToMakeBox and a stocked box
                    // exists; otherwise the timer keeps advancing in the else branch.
                    _timeToMakeBoxCurrent = 0f;
                    _workingOnOutput = false;
                    _currentlyAvailableBox = _currentlyStockedBoxes[0];
                    _currentlyStockedBoxes.RemoveAt(0);
                    // A stocked box may have been destroyed; CreateBox inserts the replacement at
                    // index 0, so index 0 is the new box.
                    if (_currentlyAvailableBox == null)
                    {
                        CreateBox(1);
                        _currentlyAvailableBox = _currentlyStockedBoxes[0];
                        _currentlyStockedBoxes.RemoveAt(0);
                    }
                    // The box's variable mesh renderers go to the building found by
                    // FactoryFindAwake when present, otherwise to the building of _myMesh.
                    if (_myFactoryFindAwake != null)
                    {
                        _myFactoryFindAwake.FindBuilding();
                        _currentlyAvailableBox.AddVariableMeshRenderersToBuilding(_myFactoryFindAwake._myBuilding);
                    }
                    else
                    {
                        _currentlyAvailableBox.AddVariableMeshRenderersToBuilding(_myMesh._myBuilding);
                    }
                    _currentlyAvailableBox.gameObject.SetActive(true);
                    //used for input
                    if (_usingInput)
                    {
                        _currentlyAvailableBox.ChangeResourcePlane(true, _outputType, false);
                    }
                    else
                    {
                        _currentlyAvailableBox.ChangeResourcePlane(false, "", false);
                    }
                    if (_myFactoryFindAwake != null)
                    {
                        _myFactoryFindAwake.FindBuilding();
                        _currentlyAvailableBox.AddVariableMeshRenderersToBuilding(_myFactoryFindAwake._myBuilding);
                    }
                    else
                    {
                        _currentlyAvailableBox.AddVariableMeshRenderersToBuilding(_myMesh._myBuilding);
                    }

                    // The box goes onto station 0 with its rotation reset; a new cycle cannot
                    // start until both stations are empty again.
                    _loadStation0.PlaceBoxOn(_currentlyAvailableBox);
                    _currentlyAvailableBox._completeRotate = true;
                    _currentlyAvailableBox.transform.rotation = Quaternion.identity;
                    // The creation sound plays only when its object is active in the hierarchy.
                    if (_createBoxAudio.gameObject.activeInHierarchy)
                    {
                        _createBoxAudio.Play();
                    }
                }
                else
                {
                    // Scaling by the creator count makes up for the manager visiting this creator
                    // only every N steps. With 4 creators and a 0.02 step, each visit adds 0.08
                    // and visits come 0.08 s apart, so 3.2 takes about 40 visits, or 3.2 s.
                    _timeToMakeBoxCurrent += Time.fixedDeltaTime * _myManager._boxCreatorList.Count;
                }
            }
            else
            {
                // A cycle starts only when a box is in stock and both load stations are empty.
                if (_currentlyStockedBoxes.Count > 0 && _loadStation0._myBox == null && _loadStation1._myBox == null)
                {
                    // One item is removed from the chosen container when the cycle starts, not
                    // when the box is handed out.
                    BasicContainerStandalone takeFrom = GetAppropriateContainerTakeFrom();
                    if (takeFrom != null)
                    {
                        _outputType = takeFrom._singleItemType;
                        takeFrom._ItemAmount--;
                        _timeToMakeBoxCurrent = 0f;
                        _workingOnOutput = true;
                        _usingInput = true;
                    }
                    else if (DetermineShouldCreateEmpty())
                    {
                        _timeToMakeBoxCurrent = 0f;
                        _workingOnOutput = true;
                        _usingInput = false;
                    }
                }
            }
        }
        //off
        else
        {
            // Off or unpowered: the loop sound is stopped and the shutdown sound is played once.
            if (_loopAudio != null && _loopAudio.gameObject.activeSelf)
            {
                _loopAudio.gameObject.SetActive(false);
            }
            if (_hasBeenRunning)
            {
                Camera.main.transform.GetComponent<ShutDownAudioMain>().ShutDownAudio();
                _hasBeenRunning = false;
            }
        }
    }

    /// <summary>
    /// The list is rebuilt on every call, so _cycleCount indexes only containers that currently
    /// hold items. Returns null when all three are empty and returns the only candidate when there
    /// is one. Trace with two non-empty containers and _cycleCount 0: the first call makes it 1 and
    /// returns [0]; the next makes it 2 and returns [1]; the next finds 2 &gt;= 2, resets it to 0
    /// and returns [0].
    /// </summary>
    private BasicContainerStandalone GetAppropriateContainerTakeFrom()
    {
        List<BasicContainerStandalone> allContainersThatWeCanTakeFrom = new List<BasicContainerStandalone>();
        if (_myContainer0._itemAmount > 0)
        {
            allContainersThatWeCanTakeFrom.Add(_myContainer0);
        }
        if (_myContainer1._itemAmount > 0)
        {
            allContainersThatWeCanTakeFrom.Add(_myContainer1);
        }
        if (_myContainer2._itemAmount > 0)
        {
            allContainersThatWeCanTakeFrom.Add(_myContainer2);
        }
        if (allContainersThatWeCanTakeFrom.Count > 0)
        {
            if (allContainersThatWeCanTakeFrom.Count == 1)
            {
                return allContainersThatWeCanTakeFrom[0];
            }
            else
            {
                if (_cycleCount >= allContainersThatWeCanTakeFrom.Count)
                {
                    _cycleCount = 0;
                    return allContainersThatWeCanTakeFrom[0];
                }
                else
                {
                    _cycleCount++;
                    return allContainersThatWeCanTakeFrom[_cycleCount - 1];
                }
            }
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Builds the same candidate list but leaves _cycleCount unchanged, returning the type at
    /// _cycleCount - 1, the one last picked while the candidates are unchanged. Falls back to the
    /// first candidate when _cycleCount is 0 or past the end, and returns "" when no container
    /// holds items.
    /// </summary>
    public string GetNextFillItem()
    {
        List<BasicContainerStandalone> allContainersThatWeCanTakeFrom = new List<BasicContainerStandalone>();
        if (_myContainer0._itemAmount > 0)
        {
            allContainersThatWeCanTakeFrom.Add(_myContainer0);
        }
        if (_myContainer1._itemAmount > 0)
        {
            allContainersThatWeCanTakeFrom.Add(_myContainer1);
        }
        if (_myContainer2._itemAmount > 0)
        {
            allContainersThatWeCanTakeFrom.Add(_myContainer2);
        }
        if (allContainersThatWeCanTakeFrom.Count > 0)
        {
            if (allContainersThatWeCanTakeFrom.Count == 1)
            {
                return allContainersThatWeCanTakeFrom[0]._singleItemType;
            }
            else
            {
                if (_cycleCount >= allContainersThatWeCanTakeFrom.Count || _cycleCount <= 0)
                {
                    return allContainersThatWeCanTakeFrom[0]._singleItemType;
                }
                else
                {
                    return allContainersThatWeCanTakeFrom[_cycleCount - 1]._singleItemType;
                }
            }
        }
        else
        {
            return "";
        }
    }

    /// <summary>
    /// Only the first input tube of each container is checked; the result is true when none has an
    /// input container, conveyor or track, including when no tubes exist.
    /// </summary>
    private bool DetermineShouldCreateEmpty()
    {
        //if any one is full of a valid resource, do not create an empty!
        if (_myContainer0._inputTransferTubeList.Count > 0)
        {
            if (_myContainer0._inputTransferTubeList[0]._inputContainer != null || _myContainer0._inputTransferTubeList[0]._inputConveyor != null || _myContainer0._inputTransferTubeList[0]._inputTrack != null)
            {
                return false;
            }
        }
        if (_myContainer1._inputTransferTubeList.Count > 0)
        {
            if (_myContainer1._inputTransferTubeList[0]._inputContainer != null || _myContainer1._inputTransferTubeList[0]._inputConveyor != null || _myContainer1._inputTransferTubeList[0]._inputTrack != null)
            {
                return false;
            }
        }
        if (_myContainer2._inputTransferTubeList.Count > 0)
        {
            if (_myContainer2._inputTransferTubeList[0]._inputContainer != null || _myContainer2._inputTransferTubeList[0]._inputConveyor != null || _myContainer2._inputTransferTubeList[0]._inputTrack != null)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Together with GetTimeToMakeBoxTotal this gives cycle progress; the current value can
    /// slightly exceed the total before the hand-out resets it.
    /// </summary>
    public float GetTimeToMakeBoxCurrent()
    {
        return _timeToMakeBoxCurrent;
    }

    public float GetTimeToMakeBoxTotal()
    {
        return _timeToMakeBox;
    }

    /// <summary>
    /// Runs only while the front cylinder's renderer is enabled and visible. Speed grows by
    /// _acceleration each call until the front passes the midpoint and then shrinks, so starting at
    /// 0.01 it reaches 0.43 after three calls. The back cylinder moves by the same step in the
    /// opposite direction.
    /// </summary>
    public void PumpCylinders()
    {
        if (_frontCylinderRenderer.enabled && _frontCylinderRenderer.isVisible)
        {
            if (_pumpUp)
            {
                if (_frontCylinder.transform.localPosition.y < _midPointPumpHeight)
                {
                    _pumpSpeed += _acceleration;
                }
                else
                {
                    _pumpSpeed -= _acceleration;
                }
                float desiredY = _frontCylinder.transform.localPosition.y + Time.fixedDeltaTime * _pumpSpeed;
                if (desiredY < _maxCylinderHeight)
                {
                    _frontCylinder.transform.localPosition = new Vector3(_frontCylinder.transform.localPosition.x, desiredY, _frontCylinder.transform.localPosition.z);
                    _backCylinder.transform.localPosition = new Vector3(_backCylinder.transform.localPosition.x, _backCylinder.transform.localPosition.y - Time.fixedDeltaTime * _pumpSpeed, _backCylinder.transform.localPosition.z);
                }
                else
                {
                    // At the top limit both cylinders snap to their limits (front at max, back at
                    // min), the speed is reset and the direction flips.
                    _pumpSpeed = 0.01f;
                    _pumpUp = false;
                    _frontCylinder.transform.localPosition = new Vector3(_frontCylinder.transform.localPosition.x, _maxCylinderHeight, _frontCylinder.transform.localPosition.z);
                    _backCylinder.transform.localPosition = new Vector3(_backCylinder.transform.localPosition.x, _minCylinderHeight, _backCylinder.transform.localPosition.z);
                }

            }
            else
            {
                if (_frontCylinder.transform.localPosition.y > _midPointPumpHeight)
                {
                    _pumpSpeed += _acceleration;
                }
                else
                {
                    _pumpSpeed -= _acceleration;
                }
                float desiredY = _frontCylinder.transform.localPosition.y - Time.fixedDeltaTime * _pumpSpeed;
                if (desiredY > _minCylinderHeight)
                {
                    _frontCylinder.transform.localPosition = new Vector3(_frontCylinder.transform.localPosition.x, desiredY, _frontCylinder.transform.localPosition.z);
                    _backCylinder.transform.localPosition = new Vector3(_backCylinder.transform.localPosition.x, _backCylinder.transform.localPosition.y + Time.fixedDeltaTime * _pumpSpeed, _backCylinder.transform.localPosition.z);
                }
                else
                {
                    // At the bottom limit the cylinders snap back to their starting heights and
                    // the upward stroke begins again.
                    _pumpSpeed = 0.01f;
                    _pumpUp = true;
                    _frontCylinder.transform.localPosition = new Vector3(_frontCylinder.transform.localPosition.x, _minCylinderHeight, _frontCylinder.transform.localPosition.z);
                    _backCylinder.transform.localPosition = new Vector3(_backCylinder.transform.localPosition.x, _maxCylinderHeight, _backCylinder.transform.localPosition.z);
                }
            }
        }
    }
    //create a box in the starting factory area, inactive until it is handed out
    private void CreateBox(int count)
    {
        // Does nothing when count is zero or negative. Each box starts inactive, parented to this
        // creator and linked back to it, and goes to the front of both lists.
        while (count > 0)
        {
            GameObject newBox = Instantiate(_boxPrefab);
            newBox.GetComponent<Box>()._myCreator = this;
            newBox.gameObject.SetActive(false);
            newBox.transform.SetParent(this.transform);
            _currentlyStockedBoxes.Insert(0, newBox.GetComponent<Box>());
            _totalBoxes.Insert(0, newBox.GetComponent<Box>());
            if (_myFactoryFindAwake != null)
            {
                _myFactoryFindAwake.FindBuilding();
                newBox.GetComponent<Box>().AddVariableMeshRenderersToBuilding(_myFactoryFindAwake._myBuilding);
            }
            else
            {
                newBox.GetComponent<Box>().AddVariableMeshRenderersToBuilding(_myMesh._myBuilding);

            }
            count--;
        }
    }

    //destroy
    private void OnDestroy()
    {
        // Tears down the meshes and audio objects and unregisters from the particle manager; the
        // manager drops this entry itself once it reads as null.
        if (_myMesh != null)
        {
            _myMesh.DestroyMe();
        }
        if (_aoPlane != null)
        {
            _aoPlane.DestroyMe();
        }
        if (_dirtPlane != null)
        {
            _dirtPlane.DestroyMe();
        }
        if (_loopAudio != null)
        {
            Destroy(_loopAudio.transform.gameObject);
        }
        if (_createBoxAudio != null)
        {
            Destroy(_createBoxAudio.transform.gameObject);
        }
        if (_shutdownAudio != null)
        {
            Destroy(_shutdownAudio.transform.gameObject);
        }
        if (Camera.main != null)
        {
            Camera.main.transform.GetComponent<BoxParticleManager>().RemoveCrateMaker(transform.GetInstanceID());
        }
    }
}
