/*
 * Sends any collider entering this trigger back to its FXVCharacter start position.
 */
using UnityEngine;

public class FXVResetTrigger : MonoBehaviour
{

	void OnTriggerEnter (Collider other)
	{
		other.transform.GetComponent<FXVCharacter>().ResetPosition();
	}
}
