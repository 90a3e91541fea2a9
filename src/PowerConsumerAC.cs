/*
 * Attaches this object's water pipes to the PowerConsumer building found by a raycast straight up
 * to the factory ceiling, so the pipes can earn that building its discount. Initialize casts up to
 * 40 units against the ceiling mask. If it hits a PowerConsumer, it adds each pipe to the
 * building's pipe list unless a pipe with the same transform instance ID is already there. It then
 * points the pipe back at the building and has the building re-evaluate its cost. OnDestroy takes
 * each pipe back out of the building's list and re-evaluates again, so the discount can lapse.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerConsumerAC : MonoBehaviour
{
    public LayerMask _factoryCeilingCastMask;
    public PowerConsumer _myBuilding;

    private bool _initialized;
    private List<WaterPipe> _myPipes = new List<WaterPipe>();

    public void Initialize()
    {
        if (_initialized)
        {
            return;
        }
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.up, out hit, 40f, _factoryCeilingCastMask))
        {
            PowerConsumer buildPow = hit.transform.GetComponent<PowerConsumer>();
            if (buildPow != null)
            {
                _myBuilding = buildPow;

                foreach (var pipe in _myPipes)
                {
                    bool noDupe = true;
                    foreach (var buildPipe in _myBuilding._myPipes)
                    {
                        if (pipe.transform.GetInstanceID() == buildPipe.transform.GetInstanceID())
                        {
                            noDupe = false;
                            break;
                        }
                    }

                    if (noDupe)
                    {
                        _myBuilding._myPipes.Add(pipe);
                    }

                    pipe._myPowerConsumer = _myBuilding;
                }

                _myBuilding.AddConsume();
            }
        }
    }

    void OnDestroy()
    {
        if (_myBuilding != null)
        {
            foreach (var pipe in _myPipes)
            {
                // The loop leaves i at the matching index, or at the list count when there is no
                // match, and then nothing is removed: with a match at index 2 of 4, index 2 is
                // removed.
                int i = 0;
                foreach (var buildPipe in _myBuilding._myPipes)
                {
                    if (buildPipe != null && pipe.transform.GetInstanceID() == buildPipe.transform.GetInstanceID())
                    {
                        break;
                    }
                    i++;
                }

                if (i < _myBuilding._myPipes.Count)
                {
                    _myBuilding._myPipes.RemoveAt(i);
                }
            }
            // Re-evaluating after the pipes are gone lets the building fall back to its full cost.
            _myBuilding.AddConsume();
        }
    }
}
