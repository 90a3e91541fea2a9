/*
 * Confirm button: if a factory is loaded, plays the sell sound, calls its
 * FactoryBuilding.DestroyMe and hides the confirmation panel.
 */
using UnityEngine;

public class UIFactoryDemolishYes : UIButtonGeneral
{
	public UIAcceptedResourcesLoader _factoryLoader;

	public GameObject _destroyOptionsGO;

	public override void OnMouseClickBehavior()
	{
		if (this._factoryLoader._myLoadedGO != null)
		{
			base.SellNoise();
			this._factoryLoader._myLoadedGO.transform.GetComponent<FactoryBuilding>().DestroyMe();
			this._destroyOptionsGO.gameObject.SetActive(false);
		}
	}
}
