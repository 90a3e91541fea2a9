using UnityEngine;

/// <summary>
/// Click deactivates the assigned object without touching highlights or sound.
/// </summary>
public class UIButtonCloseObject : UIButtonGeneral {
public GameObject _closeObject;
    public override void OnMouseClickBehavior()
	{
		_closeObject.gameObject.SetActive(false);
	}
}
