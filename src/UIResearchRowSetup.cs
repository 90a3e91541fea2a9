/*
 * Ties a row of UIResearchButton tiers to one research type and marks their state from the level
 * held by the Upgrades on the main camera. UIResearchButton calls SetupButtons after each purchase
 * so the row shows the new level.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIResearchRowSetup : MonoBehaviour {
	public List<UIResearchButton> _myButtons = new List<UIResearchButton>();
	public string _researchType=string.Empty;

	public void SetupButtons(){
		int researchLevel = GetResearchLevel(_researchType);
		foreach(UIResearchButton button in _myButtons){
			// The tier at exactly the current level is the next to buy, lower tiers are marked
			// bought, and higher ones are left as they are. E.g. at level 2, tier 2 becomes
			// available and tiers 0 and 1 bought. Images are only ever enabled here, never
			// disabled.
			if(researchLevel==button._researchLevelToAvailable){
				button._availableImage.enabled = true;
			}
			else if(researchLevel > button._researchLevelToAvailable){
				button._availableImage.enabled = true;
				button._boughtImage.enabled = true;
			}
		}
	}
	public int GetResearchLevel(string researchType){
		switch(researchType){
			case "_mineCartSpeedUpgradeLevel":
				return Camera.main.transform.GetComponent<Upgrades>()._mineCartSpeedUpgradeLevel;
			case "_clawTrainSpeedUpgradeLevel":
				return Camera.main.transform.GetComponent<Upgrades>()._clawTrainSpeedUpgradeLevel;
			case "_robotSpeedUpgradeLevel":
				return Camera.main.transform.GetComponent<Upgrades>()._robotSpeedUpgradeLevel;
			case "_mineCartCountUpgradeLevel":
				return Camera.main.transform.GetComponent<Upgrades>()._mineCartCountUpgradeLevel;
			case "_clawTrainCountUpgradeLevel":
				return Camera.main.transform.GetComponent<Upgrades>()._clawTrainCountUpgradeLevel;
			case "_trainArrivalUpgradeLevel":
				return Camera.main.transform.GetComponent<Upgrades>()._trainArrivalUpgradeLevel;
			case "_truckArrivalUpgradeLevel":
				return Camera.main.transform.GetComponent<Upgrades>()._truckArrivalUpgradeLevel;
		}
		// Unrecognized type strings read as level 0.
		return 0;
	}
}
