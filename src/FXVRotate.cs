/*
 * Accumulates Euler angles at rotationSpeed degrees per second from the starting rotation,
 * rebuilding the rotation from identity each frame.
 */
using UnityEngine;

public class FXVRotate : MonoBehaviour
{
	private Vector3 currentRotation;
	public Vector3 rotationSpeed = Vector3.up;
	void Start ()
	{
		currentRotation = transform.rotation.eulerAngles;
	}

	void Update ()
	{
		currentRotation += rotationSpeed * Time.deltaTime;
		transform.rotation = Quaternion.identity;
		transform.Rotate(currentRotation);
	}
}
