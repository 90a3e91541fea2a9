/*
 * Calls UpdateBehavior on every registered BasicContainerStandalone once per rendered frame.
 * Entries queued in _trainRemoveDict are dropped first, so _trainDict is never modified during the
 * enumeration.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContainerUpdateManager : MonoBehaviour
{
    public Dictionary<int, BasicContainerStandalone> _trainDict = new Dictionary<int, BasicContainerStandalone>();
    public Dictionary<int, BasicContainerStandalone> _trainRemoveDict = new Dictionary<int, BasicContainerStandalone>();

    private void Update()
    {
        foreach (int key in _trainRemoveDict.Keys)
            _trainDict.Remove(key);
        _trainRemoveDict.Clear();

        foreach (BasicContainerStandalone container in _trainDict.Values)
        {
            container.UpdateBehavior();
        }
    }
}
