using UnityEngine;

/// <summary>
/// Tears down the PowerGeneratorPipe on this object as soon as it starts.
/// </summary>
public class DestroyPGPipe : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		transform.GetComponent<PowerGeneratorPipe> ().DestroyThisPipe ();
	}

}
