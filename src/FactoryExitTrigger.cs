/*
 * Casts 40 units straight up through _ceilingCastMask in Awake to find its FactoryBuilding. When a
 * collider with a Robot component enters, every renderer transform in its _myRenderers is passed
 * to that building's AddMesh with false.
 */
using UnityEngine;
using UnityEngine.UI;

public class FactoryExitTrigger : MonoBehaviour {
    public LayerMask _ceilingCastMask;
    public FactoryBuilding _myFactory;

    void Awake ( ) {
        RaycastHit hit;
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
