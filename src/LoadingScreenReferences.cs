/*
 * Reports whether any listed loading screen is active in itself, ignoring its parents' state. An
 * empty list gives false.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingScreenReferences : MonoBehaviour
{
	public List<GameObject> _loadingScreens = new List<GameObject> ();

	public bool IsLoadingScreenActive()
	{
		foreach (GameObject _screen in _loadingScreens)
		{
			if (_screen.gameObject.activeSelf)
			{
				return true;
			}
		}
		return false;
	}
}
