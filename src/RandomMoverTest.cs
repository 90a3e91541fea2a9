/*
 * Moves the object at two units per second toward a random point in a 50 to 400 square at height
 * 0.5. It picks a new point after each 600 seconds of steps.
 */
using System;
using UnityEngine;

public class RandomMoverTest : MonoBehaviour
{
	private void FixedUpdateBehavior()
	{
		if (this._pursueTime > 600f)
		{
			this._destination = new Vector3(UnityEngine.Random.Range(50f, 400f), 0.5f, UnityEngine.Random.Range(50f, 400f));
			// The direction is fixed when the point is picked, so the object passes the point and
			// keeps going until the next pick.
			this._directionToDestination = (this._destination - base.transform.position).normalized;
			this._pursueTime = 0f;
		}
		base.transform.position += this._directionToDestination * Time.fixedDeltaTime * 2f;
		this._pursueTime += Time.fixedDeltaTime;
	}

	public Vector3 _destination = new Vector3(0f, 0f, 0f);

	private Vector3 _directionToDestination;

	/// <summary>
	/// Starting above 600 makes the first step pick a destination.
	/// </summary>
	private float _pursueTime = 700f;
}
