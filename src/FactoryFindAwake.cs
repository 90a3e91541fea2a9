/*
 * Casts up to 800 units upward against the FactoryFindLayer layer, once, and takes the
 * FactoryBuilding from the hit object's root transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class FactoryFindAwake : MonoBehaviour {
    public FactoryBuilding _myBuilding;

    private bool _attemptedFindBuilding;

    void Start ( ) {
        FindBuilding( );
    }

    public void FindBuilding ( ) {
        // The flag is set before casting, so a miss is never retried. A building already assigned
        // skips the cast.
        if ( !_attemptedFindBuilding && _myBuilding == null ) {
            _attemptedFindBuilding = true;
            RaycastHit hit;
            if ( Physics.Raycast( transform.position, Vector3.up, out hit, 800, ( 1 << LayerMask.NameToLayer( "FactoryFindLayer" ) ) ) ) {
                _myBuilding = hit.transform.root.GetComponent<FactoryBuilding>( );
            }
        }
    }
}
