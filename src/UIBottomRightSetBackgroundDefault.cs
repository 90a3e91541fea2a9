/*
 * On start, shows one object and hides another, skipping either reference left unset.
 */
using UnityEngine;

public class UIBottomRightSetBackgroundDefault : MonoBehaviour {
public GameObject _setOnDefault;
    public GameObject _setOffDefault;
	private void Start()
	{
		if (_setOnDefault != null)
		{
			_setOnDefault.gameObject.SetActive(true);
		}
		
		if (_setOffDefault != null)
		{
			_setOffDefault.gameObject.SetActive(false);
		}
	}
}
