// Need to include this namespace for any Unity specific functions or variables
using UnityEngine;
using UnityEngine.UI;

public class TestItemFunction : ItemFunction
{
	public override void ActivateFunction() {
		Debug.Log("used");
		// Assumes the main camera's parent holds a Rigidbody; an upward impulse of 100 launches
		// it.
		Camera.main.transform.parent.GetComponent<Rigidbody>().AddForce(100f*Vector3.up,ForceMode.Impulse);
	}
}
