using UnityEngine;

/// <summary>
/// Click plays the select sound, sets the target screen active or inactive per _onValue, and turns
/// off this button's hover highlight.
/// </summary>
public class UIBackButtonLevelSelect : UIButtonGeneral {
public GameObject _mainMenuScreenEnable;
    public bool _onValue = true;
	public override void OnMouseClickBehavior()
	{
		SelectNoise();
		_mainMenuScreenEnable.gameObject.SetActive(_onValue);
		_highlight.enabled = false;
	}
}
