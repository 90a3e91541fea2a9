/*
 * Cancel button for demolition: plays the unselect sound and hides the confirmation panel.
 */
using UnityEngine;

public class UIFactoryDemolishNO : UIButtonGeneral
{
	public GameObject _destroyOptionsGO;

	public override void OnMouseClickBehavior()
	{
		this.UnselectNoise();
		this._destroyOptionsGO.gameObject.SetActive(false);
	}
}
