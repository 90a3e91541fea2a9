/*
 * Turns all direct child objects on or off together; only direct children are toggled.
 */
using UnityEngine;

public class ConveyorManager : MonoBehaviour 
{
	public void ConveyorsOn()
	{
		foreach(Transform child in transform)
		{
			child.gameObject.SetActive(true);
		}
	}

	public void ConveyorsOff()
	{
		foreach(Transform child in transform)
		{
			child.gameObject.SetActive(false);
		}
	}
}
