/*
 * Calls FixedUpdateBehavior on each registered mining machine every physics step. Machines add and
 * remove themselves by transform instance ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiningMachineManager : MonoBehaviour {
    public Dictionary<int, MiningMachine> _minerDict = new Dictionary<int, MiningMachine>();
    void FixedUpdate()
    {
        foreach (MiningMachine _mine in _minerDict.Values)
        {
            _mine.FixedUpdateBehavior();
        }
    }
}
