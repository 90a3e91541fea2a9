/*
 * Adds its own power draw to the PowerConsumer found 40 units above it, and takes that draw away
 * again when destroyed. Registration runs at most once, from Start or from an earlier
 * TryRegisterFactory call.
 */
using UnityEngine;
using UnityEngine.UI;

public class FactoryPowerConsumer : MonoBehaviour {
    public GameObject _myPowerIndicator;
    public LayerMask _factoryCeilingCastMask;
    public PowerConsumer _myBuilding;

    public int _discountedConsumeAmount = 1;
    public int _consumeAmount = 2;

    private bool _attemptedRegister;

    void Start ( ) {
        TryRegisterFactory( );
    }

    public void TryRegisterFactory ( ) {
        if ( !_attemptedRegister ) {
            _attemptedRegister = true;
            RaycastHit hit;
            if ( Physics.Raycast( transform.position, Vector3.up, out hit, 40, _factoryCeilingCastMask ) ) {
                PowerConsumer building = hit.transform.GetComponent<PowerConsumer>( );
                if ( building != null ) {
                    _myBuilding = building;
                    _myBuilding._discountedConsumeAmount += _discountedConsumeAmount;
                    _myBuilding._consumeAmount += _consumeAmount;
                    _myBuilding.AddConsume( this );
                }
            }
        }
    }

    /// <summary>
    /// Subtracts the current field values. A building at 5 discounted and 10 full goes to 6 and 12
    /// on registering, then back to 5 and 10 here, provided the amounts did not change in between.
    /// </summary>
    void OnDestroy ( ) {
        if ( _myBuilding != null ) {
            _myBuilding._discountedConsumeAmount -= _discountedConsumeAmount;
            _myBuilding._consumeAmount -= _consumeAmount;
            _myBuilding.RemoveConsume( this );
            _myBuilding.AddConsume( null );
        }
    }
}
