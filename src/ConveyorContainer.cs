/*
 * Holds one container's item type, current and maximum amounts, and linked trigger.
 */
using UnityEngine;

public class ConveyorContainer : MonoBehaviour 
{
	public string _storedItemType;
	public int _storedAmount;
	public int _maxStoreAmount;
	public ConveyorTrigger _myConveyorTrigger;
}
