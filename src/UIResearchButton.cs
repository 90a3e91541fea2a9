/*
 * One purchasable tier in a research row. Clicking an available, unbought tier selects it: its
 * description and cost go to the shared buy button, and the selection highlight moves here. The
 * description is translated through the root CanvasLoader's dictionary when it has a matching key.
 * AttemptIncrease, called by the buy button, checks IncreasePossible, then raises the matching
 * Upgrades level, recomputes its derived value, deducts the cost and refreshes the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIResearchButton : UIButtonGeneral {
	//images
	public int _researchLevelToAvailable;
	public Image _availableImage;
	public Image _boughtImage;
	
	//research
	public int _researchMoneyRequired;
	public string _researchType = string.Empty;
	public UIResearchRowSetup _myRowSetup;
	public UIResearchBuyButton _buyButton;
	public Text _descriptionText;
	/// <summary>
	/// When false, the next click skips its sound once and sets this back to true.
	/// </summary>
	public bool _allowMakeNoise=true;
	
	public override void OnMouseClickBehavior(){
		if(_availableImage.enabled && _boughtImage.enabled==false){
			if(_allowMakeNoise){
				SelectNoise();
			}
			else{
				_allowMakeNoise = true;	
			}
			if(this.transform.root.GetComponent<CanvasLoader>()._translationDict.ContainsKey(_descriptionText.text)){
				_buyButton._description.text = this.transform.root.GetComponent<CanvasLoader>()._translationDict[_descriptionText.text];	
			}
			else{
				_buyButton._description.text = _descriptionText.text;	
			}
			
			_buyButton._selectedButtonCostField.text = _researchMoneyRequired.ToString("N0");
			// Turn off the previous tier's highlight so only the newly selected tier stays
			// highlighted.
			if(_buyButton._selectedButton!=null){
				_buyButton._selectedButton._selectionHighlight.enabled=false;
			}
			_buyButton._selectedButton = this;
			_selectionHighlight.enabled = true;
		}
		else if(_allowMakeNoise){
			CantDoNoise();
		}
		else{
			_allowMakeNoise = true;	
		}
	}
	public override void OnMouseEnterBehavior(){
		// Bought tiers get no hover highlight.
		if(!_boughtImage.enabled){
			_highlight.enabled = true;
			if(_onMouseEnterGameobject!=null){
				_onMouseEnterGameobject.gameObject.SetActive(true);
			}
		}
	}
	public bool IncreasePossible(){
		// Money equal to the cost counts as enough; the tier must also be available and not yet
		// bought.
		if(Camera.main.transform.GetComponent<PlayerMoney>()._researchMoney>=_researchMoneyRequired && _availableImage.enabled && _boughtImage.enabled==false){
			return true;
		}
		else{
			return false;
		}
	}
	public bool AttemptIncrease(){
		if(IncreasePossible()){
			// The level is raised before the row is rebuilt, so SetupButtons reads the new level.
			IncreaseResearchLevel(_researchType);
			_myRowSetup.SetupButtons();
			return true;
		}
		else{
			return false;
		}
	}
	void IncreaseResearchLevel(string researchType){
		// These strings match the field names that UIResearchRowSetup.GetResearchLevel reads.
		switch(researchType){
			case "_mineCartSpeedUpgradeLevel":
				Camera.main.transform.GetComponent<Upgrades>()._mineCartSpeedUpgradeLevel++;
				// Speed multipliers rise by a tenth of their base per level: minecart level 2
				// gives 3 + 3*2/10 = 3.6.
				Camera.main.transform.GetComponent<Upgrades>()._minecartSpeedMult = 3f+(3f*(float)(Camera.main.transform.GetComponent<Upgrades>()._mineCartSpeedUpgradeLevel)/10f);
				break;
			case "_clawTrainSpeedUpgradeLevel":
				Camera.main.transform.GetComponent<Upgrades>()._clawTrainSpeedUpgradeLevel++;
				Camera.main.transform.GetComponent<Upgrades>()._clawtrainSpeedMult = 1f+(1f*(float)(Camera.main.transform.GetComponent<Upgrades>()._clawTrainSpeedUpgradeLevel)/10f);
				break;
			case "_robotSpeedUpgradeLevel":
				Camera.main.transform.GetComponent<Upgrades>()._robotSpeedUpgradeLevel++;
				Camera.main.transform.GetComponent<Upgrades>()._robotSpeedMult = 2.7f+(2.7f*(float)(Camera.main.transform.GetComponent<Upgrades>()._robotSpeedUpgradeLevel)/10f);
				break;
			case "_mineCartCountUpgradeLevel":
				Camera.main.transform.GetComponent<Upgrades>()._mineCartCountUpgradeLevel++;
				// Count upgrades raise the per-track limit by two each level.
				Camera.main.transform.GetComponent<Upgrades>()._maxNumberMineCartsPerTrack+=2;
				break;
			case "_clawTrainCountUpgradeLevel":
				Camera.main.transform.GetComponent<Upgrades>()._clawTrainCountUpgradeLevel++;
				Camera.main.transform.GetComponent<Upgrades>()._maxNumberClawTrainsPerTrack+=2;
				break;
			case "_trainArrivalUpgradeLevel":
				Camera.main.transform.GetComponent<Upgrades>()._trainArrivalUpgradeLevel++;
				// Arrival rates fall linearly from their maxima, by 5 per train level and 1.5 per
				// truck level; e.g. a truck maximum of 30 at level 4 gives 24.
				Camera.main.transform.GetComponent<Upgrades>()._trainArrivalRate = Camera.main.transform.GetComponent<Upgrades>()._MAXtrainArrivalRate-(5*Camera.main.transform.GetComponent<Upgrades>()._trainArrivalUpgradeLevel);
				break;
			case "_truckArrivalUpgradeLevel":
				Camera.main.transform.GetComponent<Upgrades>()._truckArrivalUpgradeLevel++;
				Camera.main.transform.GetComponent<Upgrades>()._truckArrivalRate = Camera.main.transform.GetComponent<Upgrades>()._MAXtruckArrivalRate-(1.5f*Camera.main.transform.GetComponent<Upgrades>()._truckArrivalUpgradeLevel);
				break;
		}
		
		// Charged once per purchase; IncreasePossible has already confirmed the balance covers it.
		Camera.main.transform.GetComponent<PlayerMoney>()._researchMoney -=_researchMoneyRequired;
	}
}
