/*
 * Receives loaded carts and conveyor containers at the tube's input side and sends their load
 * through the tube's pool to whatever CheckForOutput last found. Each vehicle is held on entry: a
 * train by force-stopping the train GetFrontTrain returns, a conveyor container by disabling its
 * track. Container and rocket outputs are served or refused at once, and the vehicle is released.
 * Conveyor and train outputs need an empty vehicle already held by the output trigger. Otherwise
 * this vehicle stays held, and the output trigger completes the transfer when its side fills.
 */
using UnityEngine;

public class TransferTubeInputTrigger : MonoBehaviour {

	public TransferTube _myTube;
	/// <summary>
	/// These flags and current-vehicle references are read and cleared by TransferTubeOutputTrigger
	/// when it finishes a waiting transfer.
	/// </summary>
	public bool _cartInside;
	public bool _conveyorInside;
	public Train _myCurrentCart;
	public ConveyorContainer _myCurrentConveyorContainer;
	private void OnTriggerEnter (Collider col) {

		//////////GET CART/////////////
		Train thisCart = col.transform.root.GetComponent<Train>();
		if(thisCart != null) {
			// Empty carts are ignored.
			if(thisCart._storedAmount > 0) {
				_myCurrentCart = thisCart;
				_cartInside = true;
				thisCart.GetFrontTrain()._triggerForceStop = true;

				///CONTAINER
				if(_myTube._hasOutputContainer) {
					// Unloads only into a single-item container of the same type; otherwise the
					// cart leaves still loaded. GiveToContainer dispenses the whole pooled count
					// of that type, not only this cart's load.
					if(_myTube._outputContainer._singleItemContainer && _myTube._outputContainer._singleItemType == thisCart._storedOreType) {
						_myTube.TakeFromCart(thisCart);
						_myTube.GiveToContainer(_myTube._outputContainer, thisCart._storedOreType);
						thisCart.GetFrontTrain()._triggerForceStop = false;
						_cartInside = false;
					} else {
						thisCart.GetFrontTrain()._triggerForceStop = false;
						_cartInside = false;
					}

				///ROCKET
				} else if(_myTube._outputRocket) {
					// A rocket must also be unlaunched to accept the load.
					if(_myTube._outputContainer._singleItemContainer && _myTube._outputContainer._singleItemType == thisCart._storedOreType && !_myTube._outputContainer.transform.root.GetComponent<Rocket>()._launched) {
						_myTube.TakeFromCart(thisCart);
						_myTube.GiveToContainer(_myTube._outputContainer, thisCart._storedOreType);
						thisCart.GetFrontTrain()._triggerForceStop = false;
						_cartInside = false;
					} else {
						thisCart.GetFrontTrain()._triggerForceStop = false;
						_cartInside = false;
					}
				///CONVEYOR
				} else if (_myTube._outputConveyor) {
					// With no empty conveyor container waiting at the output, nothing is released,
					// so the cart stays stopped with _cartInside true.
					if(_myTube._outputTrigger._conveyorInside) {
						_myTube.TakeFromCart(thisCart);
						_myTube.GiveToConveyorContainer(_myTube._outputTrigger._myCurrentConveyorContainer, thisCart._storedOreType);
						thisCart.GetFrontTrain()._triggerForceStop = false;
						_myTube._outputTrigger._myCurrentConveyorContainer._myConveyorTrigger.EnableMyTrack();
						_cartInside = false;
						_myTube._outputTrigger._conveyorInside = false;
					}
					
				///CART
				} else if (_myTube._outputTrain) {
					if(_myTube._outputTrigger._cartInside) {
						_myTube.TakeFromCart(thisCart);
						_myTube.GiveToCart(_myTube._outputTrigger._myCurrentCart, thisCart._storedOreType);
						// Both carts are released even if GiveToCart declined for want of a full
						// load, in which case the ore stays in the pool.
						thisCart.GetFrontTrain()._triggerForceStop = false;
						_myTube._outputTrigger._myCurrentCart.GetFrontTrain()._triggerForceStop = false;
						_cartInside = false;
						_myTube._outputTrigger._cartInside = false;
					}
					
				} else { //NOTHING
					thisCart.GetFrontTrain()._triggerForceStop = false;
					_cartInside = false;
				}
			}
			// Returning for any Train root keeps a root that also carries a ConveyorContainer out
			// of the conveyor handling.
			return;
		}
		////////////GET CONVEYOR CONVEYORCONTAINER//////////
		ConveyorContainer thisConveyorContainer = col.transform.root.GetComponent<ConveyorContainer>();
		if(thisConveyorContainer != null) {
			if(thisConveyorContainer._storedAmount > 0) {
				_myCurrentConveyorContainer = thisConveyorContainer;
				_conveyorInside = true;
				// Disabling the track holds the container in place, as the force stop does for a
				// train.
				thisConveyorContainer._myConveyorTrigger.DisableMyTrack();


				//CONTAINER
				if(_myTube._hasOutputContainer) {
					if(_myTube._outputContainer._singleItemContainer && _myTube._outputContainer._singleItemType == thisConveyorContainer._storedItemType) {
						//Move from conveyor to container
						_myTube.TakeFromConveyorContainer(thisConveyorContainer);
						_myTube.GiveToContainer(_myTube._outputContainer, thisConveyorContainer._storedItemType);
						thisConveyorContainer._myConveyorTrigger.EnableMyTrack();
						_conveyorInside = false;
					} else {
						thisConveyorContainer._myConveyorTrigger.EnableMyTrack();
						_conveyorInside = false;
					}

				//ROCKET
				} else if(_myTube._outputRocket) {
					if(_myTube._outputContainer._singleItemContainer && _myTube._outputContainer._singleItemType == thisConveyorContainer._storedItemType && !_myTube._outputContainer.transform.root.GetComponent<Rocket>()._launched) {
						//Move from conveyor to container
						_myTube.TakeFromConveyorContainer(thisConveyorContainer);
						_myTube.GiveToContainer(_myTube._outputContainer, thisConveyorContainer._storedItemType);
						
						thisConveyorContainer._myConveyorTrigger.EnableMyTrack();
						_conveyorInside = false;
					} else {
						thisConveyorContainer._myConveyorTrigger.EnableMyTrack();
						_conveyorInside = false;
					}

				//CONVEYOR
				}else if(_myTube._outputConveyor) {
					// As with carts, if no empty vehicle is waiting at the output, this container
					// stays held with _conveyorInside true.
					if(_myTube._outputTrigger._conveyorInside) {
						//Move from conveyor to conveyor
						_myTube.TakeFromConveyorContainer(thisConveyorContainer);
						_myTube.GiveToConveyorContainer(_myTube._outputTrigger._myCurrentConveyorContainer, thisConveyorContainer._storedItemType);
						thisConveyorContainer._myConveyorTrigger.EnableMyTrack();
						_myTube._outputTrigger._myCurrentConveyorContainer._myConveyorTrigger.EnableMyTrack();
						_conveyorInside = false;
						_myTube._outputTrigger._conveyorInside = false;
					}
					
				//CART
				} else if (_myTube._outputTrain) {
					if(_myTube._outputTrigger._cartInside) {
						//Move from conveyor conveyor to cart
						_myTube.TakeFromConveyorContainer(thisConveyorContainer);
						_myTube.GiveToCart(_myTube._outputTrigger._myCurrentCart, thisConveyorContainer._storedItemType);
						thisConveyorContainer._myConveyorTrigger.EnableMyTrack();
						_myTube._outputTrigger._myCurrentCart.GetFrontTrain()._triggerForceStop = false;
						_conveyorInside = false;
						_myTube._outputTrigger._cartInside = false;
					}
					
				} else {	//NOTHING
						thisConveyorContainer._myConveyorTrigger.EnableMyTrack();
						_conveyorInside = false;	
				}

			}
		}
	}
}
