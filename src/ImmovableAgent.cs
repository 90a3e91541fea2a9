using UnityEngine;
using UnityEngine.AI;

public class ImmovableAgent : MonoBehaviour
{
    ////Basic behaviors of Ai parented objects sliding or orbiting creating large destination setting loads.
    void Awake()
    {
        // Setting the destination to the agent's own position at start gives the agent a target
        // where it already stands, which holds it in place.
        transform.GetComponent<NavMeshAgent>().SetDestination(transform.position);
    }
}
