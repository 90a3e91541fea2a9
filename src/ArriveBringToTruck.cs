/*
 * Counts one delivery on the root Truck, then snaps the delivered transform onto this object and
 * parents it here.
 */
using UnityEngine;

public class ArriveBringToTruck : ArriveBringToObject {

	public override void ArriveBringTo(Transform t){
		transform.root.GetComponent<Truck>()._cargoSatisfied+=1;
		t.position = transform.position;
		t.rotation = transform.rotation;
		t.SetParent(transform);
	}
}
