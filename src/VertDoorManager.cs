/*
 * Opens the assigned vertical door when anything enters this object's trigger, provided a door is
 * set.
 */
using UnityEngine;

public class VertDoorManager : MonoBehaviour {
    public DoorVert door1;
	void OnTriggerEnter () {
	    if (door1 != null)
	    {
	        door1.OpenDoor();
	    }
	}
	
}
