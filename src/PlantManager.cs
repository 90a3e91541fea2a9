/*
 * Holds plants by integer key and calls each one's FixedUpdateBehavior once per physics step.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlantManager : FixedUpdateManager
{
    public Dictionary<int, Plant> _plantDict = new Dictionary<int, Plant>();

    private void FixedUpdate()
    {

        foreach (Plant p in _plantDict.Values)
        {
            p.FixedUpdateBehavior();
        }
    }

}
