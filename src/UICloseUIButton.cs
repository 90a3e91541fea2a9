/*
 * When clicked, this button plays the close sound and hides a menu object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICloseUIButton : UIButtonGeneral {

	public GameObject _closeMenu;
	public Image _additionalHighlightDisable;

	public override void OnMouseClickBehavior ()
	{
		CloseMenuNoise ();
		_closeMenu.gameObject.SetActive (false);
	}

	/// <summary>
	/// Both highlights are cleared on disable so that neither is still lit when the button is shown
	/// again.
	/// </summary>
	void OnDisable()
	{
		if (_additionalHighlightDisable != null)
			_additionalHighlightDisable.enabled = false;
		if (_highlight != null)
			_highlight.enabled = false;
	}
}
