/*
 * Moves a bullet each frame along the direction set by Shoot, and destroys it once lifetime
 * seconds pass or its step hits something, notifying any FXVShield struck.
 */
using UnityEngine;

public class FXVBullet : MonoBehaviour
{
	private Ray ray;
	private float currentTime;
	public float speed = 10.0f;
	public float lifetime = 2.0f;
	public float bulletHitSize = 1.0f;
	private Vector3 moveDir = Vector3.zero;
	void Start ()
	{

	}

	void Update ()
	{
		Vector3 nextPos = transform.position + moveDir * speed * Time.deltaTime;

		// The origin is the position before this frame's move, so the cast covers the step just
		// taken.
		ray.origin = transform.position;
		RaycastHit hit;
		Vector3 d = nextPos - transform.position;
		
		currentTime+= Time.deltaTime;
		transform.position = nextPos;
		
		bool destroy = false;
		if(currentTime>lifetime)
		{
			destroy = true;
		}
		if(Physics.Raycast(ray, out hit, d.magnitude))
		{
			destroy = true;
			
			var sh = hit.collider.gameObject.GetComponent<FXVShield>();
			
			if(sh)
			{
				sh.OnHit(hit.point, bulletHitSize);
			}
			
		}
		
		if(destroy)
		{
			DestroyObject(this.gameObject);
		}
	}
	
	public void Shoot(Vector3 dir)
	{
		moveDir = dir;
		currentTime = 0;
		ray = new Ray(transform.position, moveDir);
	}
}
