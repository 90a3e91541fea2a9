/*
 * Halts any train entering this trigger, unless that train is flagged as having another train in
 * front.
 */
using UnityEngine;

public class TrainStopLoadingStationTrigger : MonoBehaviour {

	private void OnTriggerEnter (Collider col) {


		Train thisCart = col.transform.root.GetComponent<Train>();
		if(thisCart != null) {
			if(thisCart._trainInFront == false) {
				thisCart._stopped = true;
				thisCart._triggerForceStop = true;
			}
		}
	}
}
