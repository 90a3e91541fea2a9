/*
 * Holds the runners keyed by transform instance ID; each runner adds itself in Awake and removes
 * itself in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConveyorManagerRunnerCollection : MonoBehaviour
{
    public Dictionary<int, ConveyorManagerRunner> _runnerCollection = new Dictionary<int, ConveyorManagerRunner>();

}
