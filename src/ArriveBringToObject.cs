/*
 * Base hook whose ArriveBringTo does nothing until a subclass overrides it.
 */
using UnityEngine;

public class ArriveBringToObject : MonoBehaviour {

	public virtual void ArriveBringTo(Transform t){
		
	}
}
