// Need to include this namespace for any Unity specific functions or variables
using UnityEngine;
using System.Collections.Generic;

public class TurnOnOtherTerrains : MonoBehaviour 
{
	public List<GameObject> _terrainList = new List<GameObject>();
	/// <summary>
	/// Runs once at Start; every listed terrain is activated, and a null entry would throw.
	/// </summary>
	void Start () {
		foreach (GameObject terrain in _terrainList) {
			terrain.gameObject.SetActive(true);
		}
	}
}
