/*
 * Plays the select sound and switches the assigned menu object between shown and hidden on each
 * click.
 */
using UnityEngine;

public class UIDeleteSaveOpenMenuButton : UIButtonGeneral
{
	public GameObject _openMenu;

	public override void OnMouseClickBehavior()
	{
		base.SelectNoise();
		if (this._openMenu.gameObject.activeSelf)
		{
			this._openMenu.gameObject.SetActive(false);
		}
		else
		{
			this._openMenu.gameObject.SetActive(true);
		}
	}
}
