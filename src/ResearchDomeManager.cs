/*
 * Keeps the registry of research domes, drives their per-step behaviour, and lets them operate
 * only when every dome is linked into one connected group. Removals are queued in _removeDomeDict
 * and applied at the next fixed step before the domes are updated.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResearchDomeManager : MonoBehaviour
{
    public bool _operationPermitted;
    public Dictionary<int, ResearchDome> _removeDomeDict = new Dictionary<int, ResearchDome>();
    public Dictionary<int, ResearchDome> _domeDict = new Dictionary<int, ResearchDome>();

    private void FixedUpdate()
    {
        foreach (int i in _removeDomeDict.Keys)
        {
            if (_domeDict.ContainsKey(i))
            {
                _domeDict.Remove(i);
            }
        }
        _removeDomeDict.Clear();
        if(_operationPermitted)
        {
            foreach (ResearchDome r in _domeDict.Values)
            {
                r.FixedUpdateBehavior();
            }
        }
    }

    /// <summary>
    /// With zero or one dome, operation is allowed and the red signs are left as they are.
    /// Otherwise it counts the domes reachable from the first live one, and that count must cover
    /// all registered domes minus those queued for removal; 4 registered, 1 queued and 3 reachable
    /// passes.
    /// </summary>
    public void EvaluateTunnelsValidity()
    {
        if (_domeDict.Count == 1 || _domeDict.Count == 0)
        {
            _operationPermitted = true;
        }
        else
        {
            Dictionary<int, int> visitedCounter = new Dictionary<int, int>();
            int traversedCount = 0;
            foreach (ResearchDome e in _domeDict.Values)
            {
                if(e != null && !e._amBeingDestroyed)
                {
                    traversedCount = e.CountConnectedEntrances(visitedCounter);
                    break;
                }
            }
            if (traversedCount >= _domeDict.Count - _removeDomeDict.Count)
            {
                _operationPermitted = true;
            }
            else
            {
                _operationPermitted = false;
            }
            foreach(ResearchDome e in _domeDict.Values)
            {
                if(e != null)
                {
                    e._redSignObject.gameObject.SetActive(!_operationPermitted);
                }
            }
        }
    }
}
