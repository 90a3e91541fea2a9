/*
 * Decides whether a building has power and whether water pipes earn it a discounted cost, then
 * records its running cost in the PowerConsumerManager found on the main camera. A consumer is
 * plain, master or sub. A sub takes its power and discount answers from its master, adds its own
 * amounts onto the master's, and makes the master register again. A master counts as powered when
 * any sub's wire passes the single-consumer check. AddConsume is the entry point for
 * re-evaluating. When powered it hides the no-power indicators and brings this object's cost entry
 * to the right amount. When unpowered it shows them and calls RemoveConsume, which drops the
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerConsumer : MonoBehaviour
{
    public GameObject _noPowerBillboard;
    public int _discountedConsumeAmount = 1;
    public int _consumeAmount = 2;
    public PowerWire _myWire;
    public List<WaterPipe> _myPipes = new List<WaterPipe>();

    public bool _isMasterConsumer;
    public bool _isSubConsumer;

    public List<PowerConsumer> _subConsumers = new List<PowerConsumer>();
    public PowerConsumer _myMasterConsumer;

    /// <summary>
    /// Factory consumers that asked for power, keyed by transform instance ID, so that their power
    /// indicators follow this building's state.
    /// </summary>
    private Dictionary<int, FactoryPowerConsumer> _factoryPowerConsumers = new Dictionary<int, FactoryPowerConsumer>();
    private bool _discounted;
    /// <summary>
    /// True while this sub's amounts are included in the master's amounts, so repeated AddConsume
    /// calls add them only once.
    /// </summary>
    private bool _addedToMaster;

    public RobotSupplyCapIncreaser _myRoboSupplyCap;

    /// <summary>
    /// With a wire that has a capacity requirement, power needs a known supplier whose used
    /// capacity is at most its max: 8 of 10 passes, 11 of 10 fails. Otherwise the wire's
    /// water-supply flag decides. No wire means no power.
    /// </summary>
    private bool DeterminePowerConnectedSub()
    {
        if (_myWire != null)
        {
            if (_myWire._capacityRequirement > 0)
            {
                if (_myWire._knownCapacitySupplier != null)
                {
                    return _myWire._knownCapacitySupplier._currentUsedNetworkCapacity <= _myWire._knownCapacitySupplier._currentMaxNetworkCapacity;
                }
                else
                {
                    return false;
                }
            }

            return _myWire._connectedWaterSupply;
        }

        return false;
    }

    /// <summary>
    /// Any sub passing the single-consumer check powers the whole group; failing that, the master's
    /// own wire flag decides, and the master's own capacity requirement is not consulted.
    /// </summary>
    private bool DeterminePowerConnectedMaster()
    {
        foreach (var subPower in _subConsumers)
        {
            if (subPower.DeterminePowerConnectedSub())
            {
                return true;
            }
        }

        if (_myWire != null)
        {
            return _myWire._connectedWaterSupply;
        }

        return false;
    }

    /// <summary>
    /// A sub answers through its master, so every sub of one master gets the same result, and
    /// _myMasterConsumer must be set.
    /// </summary>
    public bool DeterminePowerConnected()
    {
        if (_isSubConsumer)
        {
            return _myMasterConsumer.DeterminePowerConnectedMaster();
        }
        else if (_isMasterConsumer)
        {
            return DeterminePowerConnectedMaster();
        }
        else
        {
            return DeterminePowerConnectedSub();
        }
    }

    /// <summary>
    /// Any non-null pipe with an active water connection grants the discount; an empty list grants
    /// none.
    /// </summary>
    public bool DetermineDiscountedSub()
    {
        foreach (var pipe in _myPipes)
        {
            if (pipe != null && pipe.DetermineWaterConnectionActive())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// One sub with an active pipe, or one of the master's own pipes, discounts the whole group.
    /// </summary>
    public bool DetermineDiscountedMaster()
    {
        foreach (var subPower in _subConsumers)
        {
            if (subPower != null && subPower.DetermineDiscountedSub())
            {
                return true;
            }
        }

        return DetermineDiscountedSub();
    }

    private bool DetermineDiscounted()
    {
        if (_isMasterConsumer)
        {
            return DetermineDiscountedMaster();
        }
        else if (_isSubConsumer)
        {
            return _myMasterConsumer.DetermineDiscountedMaster();
        }
        else
        {
            return DetermineDiscountedSub();
        }
    }

    /// <summary>
    /// Without a main camera there is no manager to record costs in, so nothing is evaluated; a
    /// requesting factory consumer is stored once per transform instance ID.
    /// </summary>
    public void AddConsume(FactoryPowerConsumer requestingConsumer = null)
    {
        if (Camera.main == null)
        {
            return;
        }

        if (requestingConsumer != null
             && !_factoryPowerConsumers.ContainsKey(requestingConsumer.transform.GetInstanceID()))
        {
            _factoryPowerConsumers.Add(requestingConsumer.transform.GetInstanceID(), requestingConsumer);
        }
        bool powerConnected = DeterminePowerConnected();

        if (powerConnected)
        {
            if (_noPowerBillboard != null)
            {
                _noPowerBillboard.gameObject.SetActive(false);
            }

            foreach (var factoryPC in _factoryPowerConsumers.Values)
            {
                if (factoryPC._myPowerIndicator != null)
                {
                    factoryPC._myPowerIndicator.gameObject.SetActive(false);
                }
            }

            if (_myRoboSupplyCap != null)
            {
                _myRoboSupplyCap.AddToManager();
            }

            // Only non-sub consumers hold a manager entry; a sub's cost reaches the manager
            // through the master's enlarged amounts.
            if (!_isSubConsumer)
            {
                _discounted = DetermineDiscounted();

                var pManager = Camera.main.GetComponent<PowerConsumerManager>();
                if (_discounted)
                {
                    // The stored cost is moved to the target by the difference, so the running
                    // total stays in step: stored 2 with discounted 1 subtracts 1 and stores 1;
                    // stored 1 with target 3 adds 2.
                    if (pManager._transformToCostDict.ContainsKey(transform.GetInstanceID()))
                    {
                        if (pManager._transformToCostDict[transform.GetInstanceID()] != _discountedConsumeAmount)
                        {
                            if (pManager._transformToCostDict[transform.GetInstanceID()] > _discountedConsumeAmount)
                            {
                                pManager._currentRunningCost -= pManager._transformToCostDict[transform.GetInstanceID()] - _discountedConsumeAmount;
                                pManager._transformToCostDict[transform.GetInstanceID()] = _discountedConsumeAmount;
                            }
                            else
                            {
                                pManager._currentRunningCost += _discountedConsumeAmount - pManager._transformToCostDict[transform.GetInstanceID()];
                                pManager._transformToCostDict[transform.GetInstanceID()] = _discountedConsumeAmount;
                            }
                        }
                    }
                    else
                    {
                        pManager._transformToCostDict.Add(transform.GetInstanceID(), _discountedConsumeAmount);
                        pManager._currentRunningCost += _discountedConsumeAmount;
                    }
                }
                else
                {
                    if (pManager._transformToCostDict.ContainsKey(transform.GetInstanceID()))
                    {
                        // Same difference update with the full amount; when stored already equals
                        // _consumeAmount the else branch adds zero.
                        if (pManager._transformToCostDict[transform.GetInstanceID()] > _consumeAmount)
                        {
                            pManager._currentRunningCost -= pManager._transformToCostDict[transform.GetInstanceID()] - _consumeAmount;
                            pManager._transformToCostDict[transform.GetInstanceID()] = _consumeAmount;
                        }
                        else
                        {
                            pManager._currentRunningCost += _consumeAmount - pManager._transformToCostDict[transform.GetInstanceID()];
                            pManager._transformToCostDict[transform.GetInstanceID()] = _consumeAmount;
                        }
                    }
                    else
                    {
                        pManager._transformToCostDict.Add(transform.GetInstanceID(), _consumeAmount);
                        pManager._currentRunningCost += _consumeAmount;
                    }
                }
            }
            else
            {
                // The sub's amounts are added to the master once until RemoveConsume takes them
                // off. Re-running the master rewrites its single entry.
                if (!_addedToMaster)
                {
                    _myMasterConsumer._consumeAmount += _consumeAmount;
                    _myMasterConsumer._discountedConsumeAmount += _discountedConsumeAmount;
                    _addedToMaster = true;
                }
                _myMasterConsumer.AddConsume();
            }
        }
        else
        {
            if (_noPowerBillboard != null)
            {
                _noPowerBillboard.gameObject.SetActive(true);
            }

            foreach (var factoryPC in _factoryPowerConsumers.Values)
            {
                if (factoryPC._myPowerIndicator != null)
                {
                    factoryPC._myPowerIndicator.gameObject.SetActive(true);
                }
            }
            // Unpowered, so the cost entry is withdrawn and the running total no longer includes
            // this building.
            RemoveConsume();
        }
    }

    /// <summary>
    /// Always shows the billboard and withdraws the robot supply cap. For a sub, it takes its
    /// amounts back off the master, then re-runs the master's AddConsume, which shrinks the
    /// master's entry or drops it if the master is now unpowered.
    /// </summary>
    public void RemoveConsume(FactoryPowerConsumer requestingConsumer = null)
    {
        if (_noPowerBillboard != null)
        {
            _noPowerBillboard.gameObject.SetActive(true);
        }

        if (requestingConsumer != null
             && _factoryPowerConsumers.ContainsKey(requestingConsumer.transform.GetInstanceID()))
        {
            _factoryPowerConsumers.Remove(requestingConsumer.transform.GetInstanceID());
        }

        if (_myRoboSupplyCap != null)
        {
            _myRoboSupplyCap.RemoveFromManager();
        }

        if (!_isSubConsumer)
        {
            if (Camera.main != null)
            {
                var pManager = Camera.main.GetComponent<PowerConsumerManager>();
                // Subtracting exactly the stored value keeps _currentRunningCost matched with the
                // dictionary's contents.
                if (pManager._transformToCostDict.ContainsKey(transform.GetInstanceID()))
                {
                    pManager._currentRunningCost -= pManager._transformToCostDict[transform.GetInstanceID()];
                    pManager._transformToCostDict.Remove(transform.GetInstanceID());
                }
            }
        }
        else
        {
            if (_addedToMaster)
            {
                _myMasterConsumer._consumeAmount -= _consumeAmount;
                _myMasterConsumer._discountedConsumeAmount -= _discountedConsumeAmount;
                _addedToMaster = false;
            }
            _myMasterConsumer.AddConsume();
        }
    }

    /// <summary>
    /// Cost is evaluated as soon as the component wakes, using whatever wire, pipes and master are
    /// assigned at that moment.
    /// </summary>
    void Awake()
    {
        AddConsume();
    }

    void OnDestroy()
    {
        // An unpowered consumer already dropped its entry through AddConsume, so removal is only
        // needed while power is still detected.
        if (DeterminePowerConnected())
        {
            RemoveConsume();
        }
        _myWire = null;
    }
}
