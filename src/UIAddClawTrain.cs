/*
 * Click handler that buys or sells one claw train on the track behind the loader's cached object
 * and plays a sound for the outcome. Nothing happens while no object is cached.
 */
using UnityEngine;

public class UIAddClawTrain : UIButtonGeneral {
public UIAcceptedResourcesLoader _loader;
    public bool _increase = true;
	public override void OnMouseClickBehavior()
	{
		if (_loader._cachedGO != null)
		{
			if (_increase)
			{
				// Buying needs money at least equal to the claw train prefab's purchase amount and
				// a train count below the per-track limit. A count equal to the limit plays the
				// refusal sound.
				if (Camera.main.transform.GetComponent<PlayerMoney>()._money >= _loader._cachedGO.transform.GetComponent<TrackIDHolder>()._clawTrainPrefab.transform.GetComponent<PlayerSelectionAndHover>()._purchaseAmount && Camera.main.transform.GetComponent<Upgrades>()._maxNumberClawTrainsPerTrack > _loader._cachedGO.transform.GetComponent<TrackIDHolder>()._containedTrains.Count)
				{
					_loader._cachedGO.transform.GetComponent<TrackIDHolder>().ClawTrainIncreaseCount(0.5f, true, false);
					PurchaseNoise();
				}
				else
				{
					CantDoNoise();
				}
			}
			else
			{
				// Selling only happens while the track holds at least one train.
				if (_loader._cachedGO.transform.GetComponent<TrackIDHolder>()._containedTrains.Count > 0)
				{
					_loader._cachedGO.transform.GetComponent<TrackIDHolder>().ClawTrainReduceCount();
					SellNoise();
				}
				else
				{
					CantDoNoise();
				}
			}
		}	
	}
}
