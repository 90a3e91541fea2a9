using UnityEngine;

/// <summary>
/// Click handler that buys one mine cart for the track behind the loader's cached object, or plays
/// the refusal sound.
/// </summary>
public class UIAddMineCart : UIButtonGeneral {
    public UIAcceptedResourcesLoader _loader;
	public override void OnMouseClickBehavior()
	{
		if (_loader._cachedGO != null)
		{
			// The price check reads _clawTrainPrefab's purchase amount, while the cap check
			// compares _maxNumberMineCartsPerTrack against _containedTrains.Count.
			if (Camera.main.transform.GetComponent<PlayerMoney>()._money >= _loader._cachedGO.transform.GetComponent<TrackIDHolder>()._clawTrainPrefab.transform.GetComponent<PlayerSelectionAndHover>()._purchaseAmount && Camera.main.transform.GetComponent<Upgrades>()._maxNumberMineCartsPerTrack > _loader._cachedGO.transform.GetComponent<TrackIDHolder>()._containedTrains.Count)
			{
				_loader._cachedGO.transform.GetComponent<TrackIDHolder>().TrainIncreaseCount(0.5f, true, false);
				PurchaseNoise();
			}
			else
			{
				CantDoNoise();
			}
		}
	}
}
