/*
 * Drives a factory's conveyors and robot arms through a repeating cycle of fixed-step ticks, and
 * runs only while the main camera's TrainManager is enabled. Four mover transforms (north, south,
 * east and west) each glide one unit. Then the conveyors run their logic, then the transfer tubes
 * fire, then the robot arms grab, rise, place and rise again at set tick counts. Other objects
 * register in the public dictionaries and queue their removal in the matching Remove dictionaries.
 * The runner purges those queues just before it iterates each set. Each runner also registers
 * itself with the collection on the main camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConveyorManagerRunner : MonoBehaviour
{
    public AudioFactory _activeFactory;
    public GameObject _emptyGO;
    public Transform _northTransform;
    public Transform _southTransform;
    public Transform _eastTransform;
    public Transform _westTransform;
    /// <summary>
    /// Ticks since the last conveyor step. Values 1 to 19 are the movement phase; anything from 20
    /// up falls through to the conveyor and arm phases.
    /// </summary>
    int _frameCount;
    float _movesSpeed;
    public bool _shouldMakeNoise;
    float _scrollValueConveyors;

    /// <summary>
    /// Ids queued here are purged from the live dictionary on the tube transfer tick, just before
    /// the tubes are iterated; each Remove dictionary below follows the same pattern.
    /// </summary>
    public Dictionary<int, TransferTubeSimple> _transferTubeSimpleDictRemove = new Dictionary<int, TransferTubeSimple>();
    public Dictionary<int, TransferTubeSimple> _transferTubeSimpleDict = new Dictionary<int, TransferTubeSimple>();

    public Dictionary<int, RobotTransferTube> _robotTransferTubeDictRemove = new Dictionary<int, RobotTransferTube>();
    public Dictionary<int, RobotTransferTube> _robotTransferTubeDict = new Dictionary<int, RobotTransferTube>();

    public Dictionary<int, ConveyorParent> _conveyorDict = new Dictionary<int, ConveyorParent>();
    public Dictionary<int, ConveyorParent> _conveyorDictRemove = new Dictionary<int, ConveyorParent>();

    public Dictionary<int, RobotArm> _robotArmDict = new Dictionary<int, RobotArm>();
    /// <summary>
    /// Arms iterated on the upright-from-grab and upright-from-place ticks and cleared after each.
    /// The runner itself only removes entries from it and never adds any.
    /// </summary>
    public Dictionary<int, RobotArm> _robotArmAnimatingDict = new Dictionary<int, RobotArm>();
    public Dictionary<int, RobotArm> _robotArmAnimatingDictStartGrab = new Dictionary<int, RobotArm>();
    public Dictionary<int, RobotArm> _robotArmDictRemove = new Dictionary<int, RobotArm>();

    Vector3 _northNextFramePos;
    Vector3 _southNextFramePos;
    Vector3 _eastNextFramePos;
    Vector3 _westNextFramePos;

    /// <summary>
    /// Ticks per movement phase. Awake derives the per-tick step from it: 1 / 20 = 0.05 units.
    /// </summary>
    int _frameToMoveForward = 20;
    bool _conveyorFrame = true;

    int _framesToArmTransfer = 60;
    /// <summary>
    /// Starts at -2 so the first increment lands on -1, the tube transfer tick. The arm schedule
    /// then counts 0 (grab), 15, 30 (place) and 45, and resets to -2.
    /// </summary>
    int _armTransferFrameCount = -2;

    Vector3 _forwardMoveVector;
    Vector3 _rightMoveVector;

    int _startUprightFromGrabFrame = 15;

    int _startPlaceFrame = 30;

    int _startUprightFromPlaceFrame = 45;

    bool _incrementalMove = true;


    public void DestroyMovementTransforms()
    {
        if (_northTransform != null)
        {
            Destroy(_northTransform.gameObject);

        }

        if (_southTransform != null)
        {
            Destroy(_southTransform.gameObject);

        }
        if (_eastTransform != null)
        {
            Destroy(_eastTransform.gameObject);
        }
        if (_westTransform != null)
        {
            Destroy(_westTransform.gameObject);
        }

    }

    /// <summary>
    /// Detaches the transform, clones it, and puts the clone under the old parent at the same
    /// sibling index. The caller's field still refers to the detached original, which stays at the
    /// scene root.
    /// </summary>
    void ReplaceTransform(Transform toReplace)
    {

        int oldIndex = toReplace.GetSiblingIndex();
        Transform oldParent = toReplace.parent;
        toReplace.SetParent(null);
        GameObject go = Instantiate(toReplace.gameObject);
        go.transform.SetParent(oldParent);
        go.transform.SetSiblingIndex(oldIndex);

    }

    void ReplaceMovementTransforms()
    {
        ReplaceTransform(_northTransform);
        ReplaceTransform(_southTransform);
        ReplaceTransform(_eastTransform);
        ReplaceTransform(_westTransform);
    }

    void Awake()
    {
        // Movers are zeroed before cloning, so both the clones and the originals start at the
        // origin.
        _northTransform.position = Vector3.zero;
        _southTransform.position = Vector3.zero;
        _eastTransform.position = Vector3.zero;
        _westTransform.position = Vector3.zero;
        ReplaceMovementTransforms();


        // The originals now have no parent, so these local scales are also their world scales.
        _northTransform.localScale = new Vector3(1, 1, 1);
        _southTransform.localScale = new Vector3(1, 1, 1);
        _eastTransform.localScale = new Vector3(1, 1, 1);
        _westTransform.localScale = new Vector3(1, 1, 1);

        _movesSpeed = (1f / (float)_frameToMoveForward);

        _forwardMoveVector = Vector3.forward * _movesSpeed;
        _rightMoveVector = Vector3.right * _movesSpeed;

        SetNextFramePosition();

        _frameToMoveForward = _frameToMoveForward;

        // Starting at 20, with _conveyorFrame false, means the very first tick skips movement and
        // goes straight to the tube transfer.
        _frameCount = _frameToMoveForward;

        _conveyorFrame = false;

        // Dictionary.Add throws if this instance ID is already present. The call also fails if the
        // main camera has no ConveyorManagerRunnerCollection.
        Camera.main.transform.GetComponent<ConveyorManagerRunnerCollection>()._runnerCollection.Add(transform.GetInstanceID(), this);

    }

    void Start()
    {
        _northTransform.localScale = new Vector3(1, 1, 1);
        _southTransform.localScale = new Vector3(1, 1, 1);
        _eastTransform.localScale = new Vector3(1, 1, 1);
        _westTransform.localScale = new Vector3(1, 1, 1);
    }


    /// <summary>
    /// Targets lie exactly one unit from each mover along its own axis, so each movement phase ends
    /// on a whole-unit step whatever rounding the per-tick adds pick up.
    /// </summary>
    void SetNextFramePosition()
    {
        _northNextFramePos = _northTransform.position + Vector3.forward;
        _southNextFramePos = _southTransform.position - Vector3.forward;
        _eastNextFramePos = _eastTransform.position + Vector3.right;
        _westNextFramePos = _westTransform.position - Vector3.right;
    }

    /// <summary>
    /// Creates an empty at the origin and moves every child of the old mover onto it. GetChild(0)
    /// is taken each time because each reparent shrinks childCount. SetParent keeps world positions
    /// by default, so the children stay put while their mover restarts at zero. The old mover is
    /// left in the scene.
    /// </summary>
    Transform ReplaceMasterMover(Transform masterMover)
    {
        GameObject newGO = Instantiate(_emptyGO);
        newGO.transform.position = Vector3.zero;
        while (masterMover.transform.childCount > 0)
        {
            masterMover.GetChild(0).SetParent(newGO.transform);
        }
        return newGO.transform;
    }

    void CrashBehavior()
    {
        _northTransform = ReplaceMasterMover(_northTransform);
        _southTransform = ReplaceMasterMover(_southTransform);
        _eastTransform = ReplaceMasterMover(_eastTransform);
        _westTransform = ReplaceMasterMover(_westTransform);
    }

    void FixedUpdate()
    {

        // Without an enabled TrainManager on the main camera, every counter freezes and nothing
        // moves.
        if (Camera.main != null && Camera.main.transform.GetComponent<TrainManager>() != null && Camera.main.transform.GetComponent<TrainManager>().enabled)
        {
            NewFixedUpdate();

        }

    }

    /// <summary>
    /// One full cycle is 67 ticks: movement while _frameCount runs 1 to 19, then 47 arm-phase ticks
    /// while _armTransferFrameCount runs -1 to 45, then one conveyor tick that resets _frameCount
    /// to 0.
    /// </summary>
    void NewFixedUpdate()
    {
        _frameCount++;
        if (_frameCount < _frameToMoveForward)
        {
            //makenoise
            if (_frameCount == 1 && _activeFactory != null)
            {
                _activeFactory.ConveyorNoise();
            }
            // Ticks 1 to 18 add 0.05 each, 0.9 units in total. Tick 19 snaps to the stored target,
            // covering the last 0.1 and cancelling any rounding.
            if (_frameCount < _frameToMoveForward - 1)
            {
                _northTransform.position += _forwardMoveVector;
                _southTransform.position -= _forwardMoveVector;
                _eastTransform.position += _rightMoveVector;
                _westTransform.position -= _rightMoveVector;

                // Past z 97000 the remaining offset to each target is saved and the movers are
                // swapped for fresh ones at the origin. The targets are then rebuilt from those
                // offsets, so the phase still finishes its full unit.
                if (_northTransform.position.z > 97000)
                {
                    Vector3 northLeft = _northNextFramePos - _northTransform.position;
                    Vector3 southLeft = _southNextFramePos - _southTransform.position;
                    Vector3 eastLeft = _eastNextFramePos - _eastTransform.position;
                    Vector3 westLeft = _westNextFramePos - _westTransform.position;
                    CrashBehavior();
                    _northNextFramePos = _northTransform.position + northLeft;
                    _southNextFramePos = _southTransform.position + southLeft;
                    _eastNextFramePos = _eastTransform.position + eastLeft;
                    _westNextFramePos = _westTransform.position + westLeft;
                }
            }
            else
            {
                _northTransform.position = _northNextFramePos;
                _southTransform.position = _southNextFramePos;
                _eastTransform.position = _eastNextFramePos;
                _westTransform.position = _westNextFramePos;

                SetNextFramePosition();
            }
            //texture move
            _scrollValueConveyors -= Time.fixedDeltaTime * 3.5f;
            // The scroll value falls by 3.5 per second of fixed time, for example 0.07 per tick at
            // a 0.02 s step. It is zeroed again on the conveyor tick.
            Vector2 scrollDir = new Vector2(0, _scrollValueConveyors);
            // Remove simply returns false for an id that is not present, so the queue can hold
            // conveyors already gone.
            foreach (int id in _conveyorDictRemove.Keys)
            {
                _conveyorDict.Remove(id);
            }
            _conveyorDictRemove.Clear();
            foreach (ConveyorParent parent in _conveyorDict.Values)
            {
                parent.ScrollTextures(scrollDir);
            }
        }
        else if (_conveyorFrame)
        {
            // Purging queued ids first keeps destroyed conveyors out of the loop and avoids
            // changing _conveyorDict while it is being enumerated.
            foreach (int id in _conveyorDictRemove.Keys)
            {
                if (_conveyorDict.ContainsKey(id))
                {
                    _conveyorDict.Remove(id);
                }
            }
            _conveyorDictRemove.Clear();

            foreach (ConveyorParent parent in _conveyorDict.Values)
            {
                parent.ExecuteConveyorBehavior();
            }
            _conveyorFrame = false;
            _frameCount = 0;
            _scrollValueConveyors = 0f;
            // Running conveyors snap back to a zero texture offset before the next movement phase
            // starts scrolling them again.
            Vector2 scrollDir = new Vector2(0, 0);
            foreach (ConveyorParent parent in _conveyorDict.Values)
            {
                parent.ScrollTextures(scrollDir);
            }
        }
        else
        {
            //wait before transfering to give time for conveyor animations to move boxes
            _armTransferFrameCount++;
            // Tick -1: the tubes transfer one tick after movement ends and before any arm acts.
            if (_armTransferFrameCount == -1)
            {
                
                foreach (int id in _transferTubeSimpleDictRemove.Keys)
                {
                    if (_transferTubeSimpleDict.ContainsKey(id))
                    {
                        _transferTubeSimpleDict.Remove(id);
                    }
                }
                _transferTubeSimpleDictRemove.Clear();
                foreach (TransferTubeSimple tube in _transferTubeSimpleDict.Values)
                {
                    tube.TransferRequestConveyorManager("");
                }
            }
            else if (_armTransferFrameCount == 0)
            {
                // Clears the grab noise flag when a factory is set.
                if (_activeFactory != null)
                {
                    _activeFactory._makeRobotArmGrabNoise = false;
                }
                foreach (int id in _robotArmDictRemove.Keys)
                {
                    if (_robotArmAnimatingDict.ContainsKey(id))
                    {
                        _robotArmAnimatingDict.Remove(id);
                    }
                    if (_robotArmDict.ContainsKey(id))
                    {
                        _robotArmDict.Remove(id);
                    }
                }
                _robotArmDictRemove.Clear();
                // Every remaining arm starts its grab, and the grab sound is requested once after
                // all of them.
                foreach (RobotArm arm in _robotArmDict.Values)
                {
                    arm.StartGrab();
                }
                if (_activeFactory != null)
                {
                    _activeFactory.RobotArmNoiseGrab();
                }
            }
            else if (_armTransferFrameCount == _startUprightFromGrabFrame)
            {
                foreach (int id in _robotArmDictRemove.Keys)
                {
                    if (_robotArmAnimatingDict.ContainsKey(id))
                    {
                        _robotArmAnimatingDict.Remove(id);
                    }
                    if (_robotArmDict.ContainsKey(id))
                    {
                        _robotArmDict.Remove(id);
                    }
                }
                _robotArmDictRemove.Clear();
                // Only arms in the animating dictionary rise here, and that set is emptied
                // afterwards.
                foreach (RobotArm arm in _robotArmAnimatingDict.Values)
                {
                    arm.UpRightFromGrab();
                }
                _robotArmAnimatingDict.Clear();
            }
            else if (_armTransferFrameCount == _startPlaceFrame)
            {
                if (_activeFactory != null)
                {
                    _activeFactory._makeRobotArmPlaceNoise = false;
                }
                foreach (int id in _robotArmDictRemove.Keys)
                {
                    if (_robotArmAnimatingDict.ContainsKey(id))
                    {
                        _robotArmAnimatingDict.Remove(id);
                    }
                    if (_robotArmDict.ContainsKey(id))
                    {
                        _robotArmDict.Remove(id);
                    }
                }
                _robotArmDictRemove.Clear();
                // Every registered arm places on tick 30, after the place noise flag is cleared,
                // and the place sound is requested once afterwards.
                foreach (RobotArm arm in _robotArmDict.Values)
                {
                    arm.Place();
                }
                if (_activeFactory != null)
                {
                    _activeFactory.RobotArmNoisePlace();
                }
            }
            else if (_armTransferFrameCount >= _startUprightFromPlaceFrame)
            {

                foreach (int id in _robotArmDictRemove.Keys)
                {
                    if (_robotArmAnimatingDict.ContainsKey(id))
                    {
                        _robotArmAnimatingDict.Remove(id);
                    }
                    if (_robotArmDict.ContainsKey(id))
                    {
                        _robotArmDict.Remove(id);
                    }
                }
                _robotArmDictRemove.Clear();


                foreach (RobotArm arm in _robotArmAnimatingDict.Values)
                {
                    arm.UpRightFromPlace();
                }


                _robotArmAnimatingDict.Clear();
                // Handing control back to the conveyor tick and resetting the count to -2 closes
                // the cycle.
                _conveyorFrame = true;
                _armTransferFrameCount = -2;
            }

        }


    }

    void OnDestroy()
    {
        // Each lookup is null-checked, and the entry is removed only if this runner's ID is still
        // registered.
        if (Camera.main != null && Camera.main.transform.GetComponent<ConveyorManagerRunnerCollection>() != null && Camera.main.transform.GetComponent<ConveyorManagerRunnerCollection>()._runnerCollection.ContainsKey(transform.GetInstanceID()))
        {
            Camera.main.transform.GetComponent<ConveyorManagerRunnerCollection>()._runnerCollection.Remove(transform.GetInstanceID());
        }

        // Conveyors are copied to a list and each non-null one is destroyed. Each conveyor's own
        // OnDestroy then queues its id in _conveyorDictRemove.
        List<ConveyorParent> removeConveyors = new List<ConveyorParent>();
        foreach (ConveyorParent conv in _conveyorDict.Values)
        {
            removeConveyors.Add(conv);
        }
        while (removeConveyors.Count > 0)
        {
            if (removeConveyors[0] != null)
            {
                Destroy(removeConveyors[0].transform.gameObject);
            }
            removeConveyors.RemoveAt(0);
        }
    }
}
