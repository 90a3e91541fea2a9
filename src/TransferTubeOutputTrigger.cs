/*
 * Fills empty carts and conveyor containers arriving at the tube's output side from whatever
 * CheckForInput last found. Each vehicle is held on entry in the same way as at the input trigger.
 * A single-item container or an unlaunched rocket is drawn on at once, and the vehicle is released
 * filled or empty. A conveyor or train input needs a loaded vehicle already held by the input
 * trigger; otherwise this one stays held until the input trigger receives a loaded vehicle and
 * finishes the transfer. When both are present, the held vehicle is emptied into the pool, this
 * one is filled and both are released.
 */
using UnityEngine;

public class TransferTubeOutputTrigger : MonoBehaviour {

	public TransferTube _myTube;
	public bool _cartInside;
	public bool _conveyorInside;
	public Train _myCurrentCart;
	public ConveyorContainer _myCurrentConveyorContainer;
	private void OnTriggerEnter (Collider col) {

		//////////GET CART/////////////
		Train thisCart = col.transform.root.GetComponent<Train>();
		if(thisCart != null) {
			// Only empty carts are served; loaded ones pass through.
			if(thisCart._storedAmount == 0) {
				_myCurrentCart = thisCart;
				_cartInside = true;
				thisCart.GetFrontTrain()._triggerForceStop = true;

				///CONTAINER
				if(_myTube._hasInputContainer) {
					if(_myTube._inputContainer._singleItemContainer) {
						// The container must hold a full cart load before anything moves, and then
						// exactly _maxStoreAmount of the single item type is requested. Example
						// with a load of 5: a container holding 3 releases the cart empty.
						if(_myTube._inputContainer.GetTotalItemCount() >= thisCart._maxStoreAmount) {
							_myTube.TakeFromContainer(_myTube._inputContainer, _myTube._inputContainer._singleItemType, thisCart._maxStoreAmount);
							_myTube.GiveToCart(thisCart, _myTube._inputContainer._singleItemType);
							_cartInside = false;
							thisCart.GetFrontTrain()._triggerForceStop = false;
						} else {
							thisCart.GetFrontTrain()._triggerForceStop = false;
							_cartInside = false;
						}
					} else {
						thisCart.GetFrontTrain()._triggerForceStop = false;
						_cartInside = false;
					}

				///ROCKET
				} else if (_myTube._inputRocket) {
					// A launched rocket is never drawn from.
					if(_myTube._inputContainer._singleItemContainer && !_myTube._inputContainer.transform.root.GetComponent<Rocket>()._launched) {
						if(_myTube._inputContainer.GetTotalItemCount() >= thisCart._maxStoreAmount) {
							_myTube.TakeFromContainer(_myTube._inputContainer, _myTube._inputContainer._singleItemType, thisCart._maxStoreAmount);
							_myTube.GiveToCart(thisCart, _myTube._inputContainer._singleItemType);
							_cartInside = false;
							thisCart.GetFrontTrain()._triggerForceStop = false;
						} else {
							thisCart.GetFrontTrain()._triggerForceStop = false;
							_cartInside = false;
						}
					} else {
						thisCart.GetFrontTrain()._triggerForceStop = false;
						_cartInside = false;
					}
				///CONVEYOR
				} else if (_myTube._inputConveyor) {
					// With no loaded conveyor container held by the input trigger, this cart stays
					// stopped with _cartInside true until the input trigger finishes the transfer.
					if(_myTube._inputTrigger._conveyorInside) {
						_myTube.TakeFromConveyorContainer(_myTube._inputTrigger._myCurrentConveyorContainer);
						// Emptying the input's conveyor container leaves its item type in place, so it
						// still names the item to hand out.
						_myTube.GiveToCart(thisCart, _myTube._inputTrigger._myCurrentConveyorContainer._storedItemType);
						thisCart.GetFrontTrain()._triggerForceStop = false;
						_myTube._inputTrigger._myCurrentConveyorContainer._myConveyorTrigger.EnableMyTrack();
						_cartInside = false;
						_myTube._inputTrigger._conveyorInside = false;

					}
				///CART
				} else if (_myTube._inputTrain) {
					if(_myTube._inputTrigger._cartInside) {
						_myTube.TakeFromCart(_myTube._inputTrigger._myCurrentCart);
						// The ore type is still readable here because TakeFromCart only zeroes the
						// amount.
						_myTube.GiveToCart(thisCart, _myTube._inputTrigger._myCurrentCart._storedOreType);
						thisCart.GetFrontTrain()._triggerForceStop = false;
						// Both carts go on even if GiveToCart declined for want of a full load;
						// the ore then waits in the pool.
						_myTube._inputTrigger._myCurrentCart.GetFrontTrain()._triggerForceStop = false;
						_cartInside = false;
						_myTube._inputTrigger._cartInside = false;
					}
				} else { //NOTHING
					thisCart.GetFrontTrain()._triggerForceStop = false;
					_cartInside = false;	
				}
			}
			return;
		}
		////////////END CART/////////////

		////////////GET CONVEYOR//////////
		ConveyorContainer thisConveyorContainer = col.transform.root.GetComponent<ConveyorContainer>();
		if(thisConveyorContainer != null) {
			// Only empty conveyor containers are served, and each is held by disabling its track.
			if(thisConveyorContainer._storedAmount == 0) {
				_myCurrentConveyorContainer = thisConveyorContainer;
				_conveyorInside = true;
				thisConveyorContainer._myConveyorTrigger.DisableMyTrack();
				
				//CONTAINER
				if(_myTube._hasInputContainer) {
					if(_myTube._inputContainer._singleItemContainer) {
						// Same threshold as for carts, measured against this conveyor container's
						// capacity.
						if(_myTube._inputContainer.GetTotalItemCount() >= thisConveyorContainer._maxStoreAmount) {
							_myTube.TakeFromContainer(_myTube._inputContainer, _myTube._inputContainer._singleItemType, thisConveyorContainer._maxStoreAmount);
							_myTube.GiveToConveyorContainer(thisConveyorContainer, _myTube._inputContainer._singleItemType);
							thisConveyorContainer._myConveyorTrigger.EnableMyTrack();
							_conveyorInside = false;
						} else {
							thisConveyorContainer._myConveyorTrigger.EnableMyTrack();
							_conveyorInside = false;
						}
					} else {
						thisConveyorContainer._myConveyorTrigger.EnableMyTrack();
						_conveyorInside = false;
					}
				//ROCKET
				} else if (_myTube._inputRocket) {
					if(_myTube._inputContainer._singleItemContainer && !_myTube._inputContainer.transform.root.GetComponent<Rocket>()._launched) {
						if(_myTube._inputContainer.GetTotalItemCount() >= thisConveyorContainer._maxStoreAmount) {
							_myTube.TakeFromContainer(_myTube._inputContainer, _myTube._inputContainer._singleItemType, thisConveyorContainer._maxStoreAmount);
							_myTube.GiveToConveyorContainer(thisConveyorContainer, _myTube._inputContainer._singleItemType);
							thisConveyorContainer._myConveyorTrigger.EnableMyTrack();
							_conveyorInside = false;
						} else {
							thisConveyorContainer._myConveyorTrigger.EnableMyTrack();
							_conveyorInside = false;
						}
					} else {
						thisConveyorContainer._myConveyorTrigger.EnableMyTrack();
						_conveyorInside = false;
					}
				//CONVEYOR
				} else if (_myTube._inputConveyor) {
					// Without a loaded conveyor container held at the input, this one stays held
					// with _conveyorInside true.
					if(_myTube._inputTrigger._conveyorInside) {
						_myTube.TakeFromConveyorContainer(_myTube._inputTrigger._myCurrentConveyorContainer);
						// Emptying the input's conveyor container leaves its item type in place, so it
						// still names the item to hand out.
						_myTube.GiveToConveyorContainer(thisConveyorContainer, _myTube._inputTrigger._myCurrentConveyorContainer._storedItemType);
						thisConveyorContainer._myConveyorTrigger.EnableMyTrack();
						_myTube._inputTrigger._myCurrentConveyorContainer._myConveyorTrigger.EnableMyTrack();
						_conveyorInside = false;
						_myTube._inputTrigger._conveyorInside = false;

					}
				///CART
				} else if (_myTube._inputTrain) {
					if(_myTube._inputTrigger._cartInside) {
						_myTube.TakeFromCart(_myTube._inputTrigger._myCurrentCart);
						_myTube.GiveToConveyorContainer(thisConveyorContainer, _myTube._inputTrigger._myCurrentCart._storedOreType);
						thisConveyorContainer._myConveyorTrigger.EnableMyTrack();
						// Releases the input cart now that its load is pooled, whether or not this
						// container could be filled.
						_myTube._inputTrigger._myCurrentCart.GetFrontTrain()._triggerForceStop = false;
						_conveyorInside = false;
						_myTube._inputTrigger._cartInside = false;
					}
					
				} else {	//NOTHING
						thisConveyorContainer._myConveyorTrigger.EnableMyTrack();
						_conveyorInside = false;	
				}

			}
		}
	}
}
