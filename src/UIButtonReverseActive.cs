using UnityEngine;

/// <summary>
/// Click flips the assigned object between active and inactive, based on its own activeSelf.
/// </summary>
public class UIButtonReverseActive : UIButtonGeneral {
public GameObject _reverseActiveObject;
	public override void OnMouseClickBehavior()
	{
		_reverseActiveObject.gameObject.SetActive(!_reverseActiveObject.gameObject.activeSelf);
	}
}
