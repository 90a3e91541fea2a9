/*
 * Stores a resource tag string paired with an integer ordering value.
 */
using UnityEngine;

public class UIMarketSaturationResourceTag : MonoBehaviour {
	
	public int _alphabeticOrderValue;
	public string _resourceTag = string.Empty;
}
