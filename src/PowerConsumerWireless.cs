/*
 * Charges a fixed running cost for as long as the object exists. It adds the cost to the
 * PowerConsumerManager on the main camera when the object wakes, keyed by transform instance ID so
 * the cost is added once, and removes it when the object is destroyed.
 */
using UnityEngine;

public class PowerConsumerWireless : MonoBehaviour
{
    public int _consumeAmount;

    private PowerConsumerManager _manager;

    void Awake()
    {
        _manager = Camera.main.transform.GetComponent<PowerConsumerManager>();

        if (!_manager._transformToCostDict.ContainsKey(transform.GetInstanceID()))
        {
            _manager._currentRunningCost += _consumeAmount;
            _manager._transformToCostDict.Add(transform.GetInstanceID(), _consumeAmount);
        }
    }

    void OnDestroy()
    {
        if (_manager != null && _manager._transformToCostDict.ContainsKey(transform.GetInstanceID()))
        {
            _manager._currentRunningCost -= _consumeAmount;
            _manager._transformToCostDict.Remove(transform.GetInstanceID());
        }
    }
}
