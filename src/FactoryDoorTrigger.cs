/*
 * Its Start and Update hooks are empty, so it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class FactoryDoorTrigger : MonoBehaviour {
    void Start ( ) {

    }
    void Update ( ) {

    }
}
