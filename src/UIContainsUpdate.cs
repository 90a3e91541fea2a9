/*
 * Each frame, writes how full the loader's cached object is as "amount / capacity" text. The
 * _containsType string set in the inspector chooses which component to read. Containers, train
 * silos, mining rigs, oil derricks and farms read a BasicContainerStandalone, and research bays
 * read a ResearchDome. Mine carts and claw trains count the trains on a TrackIDHolder against a
 * per-track limit from the main camera's Upgrades, and launch pads and rockets read a
 * RocketContainer. Only the Container and Train Silo cases also set the resource icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIContainsUpdate : MonoBehaviour
{
	public UIAcceptedResourcesLoader _loader;

	public Text _containsText;

	public string _containsType = string.Empty;

	public UIResourceDisplay _imageDisplayer;

	private void Update()
	{
		// Nothing is shown until the loader has cached a target object. The check runs every
		// frame, so the text stops changing once the cache is cleared.
		if (!(this._loader._cachedGO != null))
		{
			return;
		}
		BasicContainerStandalone component = null;
		TrackIDHolder component2 = null;
		string containsType = this._containsType;
		// A type string that matches no case leaves the text and the icon as they were.
		switch (containsType)
		{
		case "Container":
			component = this._loader._cachedGO.transform.GetComponent<BasicContainerStandalone>();
			this._containsText.text = component._itemAmount.ToString() + " / " + component._maxItemAmount.ToString();
			// An empty container, or one with no single item type recorded, clears the icon rather
			// than keeping a resource picture.
			if (component._itemAmount == 0 || component._singleItemType == string.Empty)
			{
				this._imageDisplayer.SetActiveResource(string.Empty);
			}
			else
			{
				this._imageDisplayer.SetActiveResource(component._singleItemType);
			}
			break;
		case "Train Silo":
			component = this._loader._cachedGO.transform.GetComponent<BasicContainerStandalone>();
			this._containsText.text = component._itemAmount.ToString() + " / " + component._maxItemAmount.ToString();
			if (component._itemAmount == 0 || component._singleItemType == string.Empty)
			{
				this._imageDisplayer.SetActiveResource(string.Empty);
			}
			else
			{
				this._imageDisplayer.SetActiveResource(component._singleItemType);
			}
			break;
		case "MiningRig":
			component = this._loader._cachedGO.transform.GetComponent<BasicContainerStandalone>();
			this._containsText.text = component._itemAmount.ToString() + " / " + component._maxItemAmount.ToString();
			break;
		case "OilDerrick":
			component = this._loader._cachedGO.transform.GetComponent<BasicContainerStandalone>();
			this._containsText.text = component._itemAmount.ToString() + " / " + component._maxItemAmount.ToString();
			break;
		case "ResearchBay":
		{
			ResearchDome component3 = this._loader._cachedGO.transform.GetComponent<ResearchDome>();
			this._containsText.text = component3._currentItemsStored.ToString() + " / " + component3._maxItemStorage.ToString();
			break;
		}
		case "MineCart":
			component2 = this._loader._cachedGO.transform.GetComponent<TrackIDHolder>();
			// The limit is read from the main camera's Upgrades each frame, so it follows upgrades
			// bought at run time. For example, 2 trains on a track with a limit of 4 reads "2 /
			// 4".
			this._containsText.text = component2._containedTrains.Count.ToString() + " / " + Camera.main.transform.GetComponent<Upgrades>()._maxNumberMineCartsPerTrack.ToString();
			break;
		case "ClawTrain":
			component2 = this._loader._cachedGO.transform.GetComponent<TrackIDHolder>();
			this._containsText.text = component2._containedTrains.Count.ToString() + " / " + Camera.main.transform.GetComponent<Upgrades>()._maxNumberClawTrainsPerTrack.ToString();
			break;
		case "LaunchPad":
			this._containsText.text = this._loader._cachedGO.GetComponent<RocketContainer>()._totalItemsContained.ToString() + " / " + this._loader._cachedGO.GetComponent<RocketContainer>()._maxItems.ToString();
			break;
		case "Rocket":
			// Reads the totals of the rocket that the pad's RocketContainer references, not the
			// pad's own totals.
			this._containsText.text = this._loader._cachedGO.GetComponent<RocketContainer>()._myRocket._totalItemsContained.ToString() + " / " + this._loader._cachedGO.GetComponent<RocketContainer>()._myRocket._maxItems.ToString();
			break;
		case "Farm":
			component = this._loader._cachedGO.transform.GetComponent<BasicContainerStandalone>();
			// Reads _ItemAmount (capital I), not the _itemAmount read by the other container
			// cases.
			this._containsText.text = component._ItemAmount.ToString() + " / " + component._maxItemAmount.ToString();
			break;
		}
	}
}
