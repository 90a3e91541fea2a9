/*
 * Pins world Y at -0.47 while keeping X and Z. LateUpdate repeats this after every Update in the
 * frame.
 */
using UnityEngine;

public class ClawTrackProjectorHeightKeeper : MonoBehaviour
{
	void Update()
	{
		transform.position = new Vector3(transform.position.x, -0.47f, transform.position.z);
	}

	void LateUpdate()
	{
		transform.position = new Vector3(transform.position.x, -0.47f, transform.position.z);
	}
}
