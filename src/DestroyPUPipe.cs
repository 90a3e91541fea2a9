using UnityEngine;

/// <summary>
/// Tears down the PowerUserPipe on this object as soon as it starts.
/// </summary>
public class DestroyPUPipe : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		transform.GetComponent<PowerUserPipe> ().DestroyThisPipe ();
	}

}
