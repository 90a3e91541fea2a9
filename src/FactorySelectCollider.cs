/*
 * Only stores a FactoryBuilding reference; it defines no methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class FactorySelectCollider : MonoBehaviour {
    public FactoryBuilding _myBuilding;

}
