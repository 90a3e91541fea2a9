/*
 * Once the dropped item touches anything tagged Ground, by collision or trigger, it loses its
 * Rigidbody and then this component. Physics then no longer moves it.
 */
using UnityEngine;

public class ItemDropHitDetect : MonoBehaviour {
	void OnCollisionEnter (Collision col)
    {
        if (col.transform.tag == "Ground")
        {
            Destroy(transform.GetComponent<Rigidbody>());
            Destroy(this);
        }
    }

    void OnColliderEnter(Collider col)
    {
        if (col.transform.tag == "Ground")
        {
            Destroy(transform.GetComponent<Rigidbody>());
            Destroy(this);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "Ground")
        {
            Destroy(transform.GetComponent<Rigidbody>());
            Destroy(this);
        }
    }
}
