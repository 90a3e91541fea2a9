/*
 * Steps every registered container and rocket each fixed step and decides whether containers may
 * run: they do so only while all of them form one connected group of neighbour links. Removals are
 * queued in separate dictionaries and applied before each pass, so the main dictionaries are not
 * changed while being enumerated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RocketManager : MonoBehaviour
{
    public Dictionary<int, RocketContainer> _rocketContainerDict = new Dictionary<int, RocketContainer>();
    public Dictionary<int, RocketContainer> _rocketContainerRemoveDict = new Dictionary<int, RocketContainer>();
    public Dictionary<int, RocketBaseRocket> _rocketDict = new Dictionary<int, RocketBaseRocket>();
    public Dictionary<int, RocketBaseRocket> _rocketRemoveDict = new Dictionary<int, RocketBaseRocket>();
    public bool _operationPermitted;
    void FixedUpdate()
    {
        foreach (int key in _rocketContainerRemoveDict.Keys)
        {
            _rocketContainerDict.Remove(key);
        }
        _rocketContainerRemoveDict.Clear();
        // When the group is split, containers are not stepped and each consume station's claw is
        // paused.
        if (_operationPermitted == true)
        {
            foreach (RocketContainer rt in _rocketContainerDict.Values)
            {
                rt.FixedUpdateBehavior();
            }
        }
        else
        {
            foreach (RocketContainer rt in _rocketContainerDict.Values)
            {
                rt._myConsumeStation._clawPaused = true;
            }
        }
        //--------- Rockets ---------------
        foreach (int key in _rocketRemoveDict.Keys)
        {
            _rocketDict.Remove(key);
        }
        _rocketRemoveDict.Clear();
        foreach (RocketBaseRocket rt in _rocketDict.Values)
        {
            rt.FixedUpdateBehavior();
        }
    }

    /// <summary>
    /// Zero or one container is always valid. Otherwise the count reachable from the first live
    /// container must cover every container not queued for removal. Example: chain A-B-C with B
    /// being destroyed; A reaches only itself, and 1 &lt; 3 - 1, so operation stops.
    /// </summary>
    public void EvaluateTunnelsValidity()
    {
        if (_rocketContainerDict.Count == 1 || _rocketContainerDict.Count == 0)
        {
            _operationPermitted = true;
        }
        else
        {
            Dictionary<int, int> visitedTunnels = new Dictionary<int, int>();
            int visitedTunnelsCount = 0;
            foreach (RocketContainer rc in _rocketContainerDict.Values)
            {
                if (rc != null && rc._amBeingDestroyed == false)
                {
                    visitedTunnelsCount = rc.CountConnectedEntrances(visitedTunnels);
                    break;
                }
            }
            if (visitedTunnelsCount >= _rocketContainerDict.Count - _rocketContainerRemoveDict.Count)
            {
                _operationPermitted = true;
            }
            else
            {
                _operationPermitted = false;
            }
        }
    }
}
