/*
 * Counts the colliders currently inside this trigger, adding one on each enter and subtracting one
 * on each exit, and logs the count.
 */
using UnityEngine;

public class QualityAvoidanceTrigger : MonoBehaviour
{
    private int _insideTriggerCount;

    private void OnTriggerEnter(Collider other)
    {
        _insideTriggerCount++;

        Debug.Log("triggers inside: " + _insideTriggerCount);

    }

    private void OnTriggerExit(Collider other)
    {
        _insideTriggerCount--;

        Debug.Log("triggers inside: " + _insideTriggerCount);
    }
}
