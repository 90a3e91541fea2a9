/*
 * Runs FixedUpdateBehavior on each ConveyorUnloadingStation in _trainDict on every physics step.
 * Removals queued in _trainDictRemove are applied first, which keeps the dictionary unchanged
 * while its values are enumerated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConveyorLoadStationRunner : MonoBehaviour
{
    public Dictionary<int, ConveyorUnloadingStation> _trainDict = new Dictionary<int, ConveyorUnloadingStation>();
    public Dictionary<int, ConveyorUnloadingStation> _trainDictRemove = new Dictionary<int, ConveyorUnloadingStation>();

    
void FixedUpdate()
    {
        foreach (int key in _trainDictRemove.Keys)
            _trainDict.Remove(key);
        _trainDictRemove.Clear();

        foreach (ConveyorUnloadingStation myConvey in _trainDict.Values)
        {
            myConvey.FixedUpdateBehavior();
        }
    }
}
