/*
 * Registers with the main camera's IterateMovers list on Awake. FixedUpdateBehavior is not a Unity
 * message, so it runs only when called, and it retargets the agent to a random point once more
 * than 3 seconds have accumulated.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class TestNavAgent : MonoBehaviour
{
    public NavMeshAgent _myAgent;
    Vector3 _destination;
    /// <summary>
    /// Starting above 3 makes the first call pick a destination at once.
    /// </summary>
    private float _pursueTime = 70f;

    void Awake()
    {
        Camera.main.transform.GetComponent<IterateMovers>()._navAgents.Add(this);
    }

    public void FixedUpdateBehavior()
    {
        if (_pursueTime > 3f)
        {
            _destination = new Vector3(UnityEngine.Random.Range(50f, 400f), 0.5f, UnityEngine.Random.Range(50f, 400f));
            _myAgent.SetDestination(_destination);
            _pursueTime = 0f;
        }
        _pursueTime = _pursueTime + Time.fixedDeltaTime;
    }
}
