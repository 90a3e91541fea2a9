/*
 * Holds a map from a string token to a UI GameObject; nothing here fills the map.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIFindElementByToken : MonoBehaviour
{
	public Dictionary<string, GameObject> _stringTokenToElement = new Dictionary<string, GameObject>();
}
