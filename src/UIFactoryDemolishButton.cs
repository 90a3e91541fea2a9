/*
 * Demolish button that shows or hides a confirmation panel. Start hides the panel, so it appears
 * only after a click.
 */
using UnityEngine;

public class UIFactoryDemolishButton : UIButtonGeneral
{
	public UIAcceptedResourcesLoader _factoryLoader;

	public GameObject _destroyOptionsGO;

	private void Start()
	{
		if (this._destroyOptionsGO != null)
		{
			this._destroyOptionsGO.gameObject.SetActive(false);
		}
	}

	public override void OnMouseClickBehavior()
	{
		base.SelectNoise();
		if (this._destroyOptionsGO.gameObject.activeSelf)
		{
			this._destroyOptionsGO.gameObject.SetActive(false);
		}
		else
		{
			this._destroyOptionsGO.gameObject.SetActive(true);
		}
	}
}
