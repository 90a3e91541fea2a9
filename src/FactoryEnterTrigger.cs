/*
 * Finds the FactoryBuilding overhead once in Awake. Then, whenever a collider carrying a Robot
 * enters the trigger, it hands the transform of each renderer in that robot's _myRenderers to the
 * building's AddMesh with false.
 */
using UnityEngine;
using UnityEngine.UI;

public class FactoryEnterTrigger : MonoBehaviour {
    public LayerMask _ceilingCastMask;
    public FactoryBuilding _myFactory;

    void Awake ( ) {
        RaycastHit hit;
        // If the cast misses, or the hit object has no FactoryBuilding, _myFactory keeps its
        // inspector value.
        if ( Physics.Raycast( transform.position, Vector3.up, out hit, 40, _ceilingCastMask ) ) {
            FactoryBuilding building = hit.transform.GetComponent<FactoryBuilding>( );
            if ( building != null ) {
                _myFactory = building;
            }
        }
    }

    void OnTriggerEnter ( Collider col ) {
        Robot robot = col.transform.GetComponent<Robot>( );
        if ( robot != null ) {
            foreach ( MeshRenderer meshRend in robot._myRenderers ) {
                _myFactory.AddMesh( meshRend.transform, false );
            }
        }
    }
}
