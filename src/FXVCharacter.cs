/*
 * Drives the Animator with fixed parameters each frame, damping "back" toward moveSpeed, and
 * records the start position that ResetPosition restores.
 */
using UnityEngine;

public class FXVCharacter : MonoBehaviour
{
	private Animator animator;
	private Vector3 startPosition;
	public float moveSpeed = 1.0f;
	void Start ()
	{
		animator = GetComponent<Animator> ();
		startPosition = transform.position;
	}

	void Update()
	{
		animator.SetFloat("back", moveSpeed, 0.1f, Time.deltaTime);
		animator.SetFloat("Turn", 0, 0.1f, Time.deltaTime);
		animator.SetBool("Crouch", false);
		animator.SetBool("OnGround", true);
		animator.SetFloat("Jump", 0);
	}
	
	public void ResetPosition()
	{
		transform.position =startPosition;
	}
}
