/*
 * Spins this object about the world vertical axis through its own position, at _speed degrees per
 * second.
 */
using UnityEngine;

public class PlanetRotater : MonoBehaviour {
    public float _speed = 1;
	void Update () {
        transform.RotateAround(transform.position, Vector3.up, _speed * Time.deltaTime);
	}

	
}
