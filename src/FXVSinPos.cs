/*
 * Bobs the object vertically around its start position, amplitude times the sine of an angle
 * advancing speed radians per second.
 */
using UnityEngine;

public class FXVSinPos : MonoBehaviour
{
	private Vector3 startPos;
	private float angle = 0;
	public float amplitude = 2.0f;
	public float speed = 1.0f;
	void Start ()
	{
		startPos = transform.position;
	}
	
	void Update ()
	{
		angle += Time.deltaTime * speed;
		if(angle > Mathf.PI*2)
		{
			angle -= Mathf.PI*2;
		}
		transform.position = startPos + Vector3.up*Mathf.Sin (angle) * amplitude;
	}
}
