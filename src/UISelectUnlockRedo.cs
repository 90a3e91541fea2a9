/*
 * Acts as one entry in an upgrade list, identified by the _lockType string. Clicking it copies its
 * lock type, cost, required items and required weight into a shared UIResearchUnlockButtonRedo,
 * fills the title, description and cost boxes, and moves the single highlight selector onto
 * itself. Three switch methods map each lock type to a boolean flag on the main camera's Upgrades
 * component: one sets the flag, one checks a prerequisite flag, and one reads whether the flag is
 * already set. OnEnable and Update keep the unlocked image in step with those flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISelectUnlockRedo : UIButtonGeneral {

	//Localization handling
	public int _upgradeCost = 3000;
	
	/// <summary>
	/// Used as a key into the root CanvasLoader's translation dictionary. If the key is missing,
	/// the string itself is shown.
	/// </summary>
	public string _description = string.Empty;

	public string _title = string.Empty;

	/// <summary>
	/// Chooses the case in each of the three switches. Several lock types share one flag: setting
	/// _unlockedTrain for "TrainSilo" also makes "TrainTunnelExit" and every other train entry read
	/// as unlocked.
	/// </summary>
	public string _lockType;
	public Text _titleBox;
	public Text _descriptionBox;
	public Text _moneyTextBox;
	public Image _selector;
	public Image _unlockedImage;
	public Image _unlockedImage2;
	/// <summary>
	/// Shared by all entries. Whichever entry was clicked last writes its fields and owns its
	/// _cachedSelector.
	/// </summary>
	public UIResearchUnlockButtonRedo _unlockButton;
	public Image _greyOutButton;

	/// <summary>
	/// Parallel with _requiredItemAmounts: the amount at index i belongs to the type at index i.
	/// Both lists are copied in order onto the unlock button.
	/// </summary>
	public List<string> _requiredItemTypes = new List<string>();
	public List<int> _requiredItemAmounts = new List<int>();

	/// <summary>
	/// Makes this entry select itself on enable, but only while the shared button's lock type is
	/// still empty.
	/// </summary>
	public bool _defaultSelect;

	public int _requiredWeight;

	/// <summary>
	/// Sets the Upgrades flag for _lockType, using the same mapping as UnlockedMyUpgrade case for
	/// case, so a lock type set here reads back as unlocked there. A lock type with no case changes
	/// nothing.
	/// </summary>
	void UnlockMyUpgrade(){
		switch(_lockType){
			case "GreenHouse":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedGreenhouse = true;
				break;
			case "RedFarm":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedFarm = true;
				break;
			case "GreenFarm":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedFarm = true;
				break;
			case "ClawTrackSingle":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedClawTrain = true;
				break;
			case "ClawTrackPutDown":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedClawTrain = true;
				break;
			case "ClawTrackPickUp":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedClawTrain = true;
				break;
			case "Combiner":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedCombiner = true;
				break;
			case "TrainTrackSingle":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedTrain = true;
				break;
			case "TrainSilo":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedTrain = true;
				break;
			case "TrainTunnelEntrance":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedTrain = true;
				break;
			case "TrainTunnelExit":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedTrain = true;
				break;
			case "TrainTrackSMoveL":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedTrain = true;
				break;
			case "OilRig":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedOilDerrick= true;
				break;
			case "StraightPipe":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedWaterworks = true;
				break;
			case "WaterReservoir":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedWaterworks = true;
				break;
			case "Rocket":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedRocket = true;
				break;
			case "Underground":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedUnderground = true;
				break;
			case "UndergroundYellow":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedUnderground = true;
				break;
			case "UndergroundBlue":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedUnderground = true;
				break;
			case "UndergroundGreen":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedUnderground = true;
				break;
			case "RefinerFactory":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedRefinerFactory = true;
				break;
			case "Refiner":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedRefinerFactory = true;
				break;
			case "Factory":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedRefinerFactory = true;
				break;
			case "Door":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedRefinerFactory = true;
				break;
			case "Conveyor":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedConveyor = true;
				break;
			case "TransferClaw":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedConveyor = true;
				break;
			case "ConveyorTurnRight":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedConveyor = true;
				break;
			case "ConveyorTurnLeft":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedConveyor = true;
				break;
			case "ClawTrackPitStop":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedClawPitStop = true;
				break;
			case "ClawTrackBounce":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedCrateGate = true;
				break;
		}
	}

	/// <summary>
	/// Returns the flag this lock type depends on. For example, "Combiner" needs _unlockedConveyor
	/// and "ClawTrackPitStop" needs _unlockedCrateGate. A lock type with no case falls through and
	/// returns true, so it has no prerequisite.
	/// </summary>
	bool HasPrerequisiteUpgrades(){
		switch(_lockType){
			case "GreenHouse":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedFarm;
			case "RedFarm":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedWaterworks;
			case "GreenFarm":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedWaterworks;
			case "Conveyor":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedRefinerFactory;
			case "TransferClaw":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedRefinerFactory;
			case "ConveyorTurnRight":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedRefinerFactory;
			case "ConveyorTurnLeft":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedRefinerFactory;
			case "Underground":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedRefinerFactory;
			case "UndergroundYellow":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedRefinerFactory;
			case "UndergroundBlue":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedRefinerFactory;
			case "UndergroundGreen":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedRefinerFactory;
			case "Combiner":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedConveyor;
			case "ClawTrackPitStop":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedCrateGate;
			case "ClawTrackBounce":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedClawTrain;
		}
		return true;
	}

	/// <summary>
	/// Selects this entry: the shared unlock button is pointed at it, the detail texts are filled,
	/// and the highlight moves here from the previously selected entry.
	/// </summary>
	public override void OnMouseClickBehavior(){

		SelectNoise();

		_unlockButton._lockType = this._lockType;
		_unlockButton._upgradeCost = this._upgradeCost;

		// The translation lookup is done on each click, so it uses whatever dictionary the root
		// CanvasLoader holds at that moment.
		if(transform.root.GetComponent<CanvasLoader>()._translationDict.ContainsKey(_description)){
			_descriptionBox.text = transform.root.GetComponent<CanvasLoader>()._translationDict[_description];
		}
		else{
			_descriptionBox.text = _description;
		}

		if(transform.root.GetComponent<CanvasLoader>()._translationDict.ContainsKey(_title)){
			_titleBox.text = transform.root.GetComponent<CanvasLoader>()._translationDict[_title];
		}
		else{
			_titleBox.text = _title;
		}

		_moneyTextBox.text = _upgradeCost.ToString("N0");
		// Turns off the previously selected entry's selector so only one highlight is visible. The
		// reference is null before the first selection.
		if(_unlockButton._cachedSelector != null){
			_unlockButton._cachedSelector.enabled = false;
		}
		_unlockButton._cachedSelector = _selector;
		_selector.enabled = true;
		
		// Clearing first makes the copy replace, not append to, the previous entry's requirements.
		// Without it, clicking entries would keep lengthening the lists.
		_unlockButton._requiredItemTypes.Clear();
		_unlockButton._requiredItemAmounts.Clear();
		foreach(string str in _requiredItemTypes){
			_unlockButton._requiredItemTypes.Add(str);
		}
		foreach(int cur in _requiredItemAmounts){
			_unlockButton._requiredItemAmounts.Add(cur);
		}
		_unlockButton._requiredWeight = _requiredWeight;
		 
	}

	/// <summary>
	/// Reads the flag for _lockType. A lock type with no case returns false, so it never shows as
	/// unlocked.
	/// </summary>
	bool UnlockedMyUpgrade(){
		switch(_lockType){
			case "GreenHouse":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedGreenhouse;
			case "RedFarm":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedFarm;
			case "GreenFarm":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedFarm;
			case "ClawTrackSingle":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedClawTrain;
			case "ClawTrackPutDown":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedClawTrain;
			case "ClawTrackPickUp":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedClawTrain;
			case "Combiner":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedCombiner;
			case "TrainTrackSingle":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedTrain;
			case "TrainSilo":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedTrain;
			case "TrainTunnelEntrance":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedTrain;
			case "TrainTunnelExit":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedTrain;
			case "TrainTrackSMoveL":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedTrain;
			case "OilRig":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedOilDerrick;
			case "StraightPipe":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedWaterworks;
			case "WaterReservoir":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedWaterworks;
			case "Rocket":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedRocket;
			case "Underground":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedUnderground;
			case "UndergroundYellow":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedUnderground;
			case "UndergroundBlue":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedUnderground;
			case "UndergroundGreen":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedUnderground;
			case "RefinerFactory":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedRefinerFactory;
			case "Refiner":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedRefinerFactory;
			case "Factory":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedRefinerFactory;
			case "Door":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedRefinerFactory;
			case "Conveyor":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedConveyor;
			case "TransferClaw":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedConveyor;
			case "ConveyorTurnRight":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedConveyor;
			case "ConveyorTurnLeft":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedConveyor;
			case "ClawTrackPitStop":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedClawPitStop;
			case "ClawTrackBounce":
				return Camera.main.transform.GetComponent<Upgrades>()._unlockedCrateGate;
		}
		return false;
	}

	void OnEnable(){
		// When the flag is already set, the first image is shown and the second is hidden.
		if(UnlockedMyUpgrade()){
			_unlockedImage.enabled = true;
			_unlockedImage2.enabled = false;
		}
		// The comparison is with string.Empty, so a null lock type on the button does not trigger
		// the auto-select.
		if(_defaultSelect && _unlockButton._lockType == string.Empty){
			OnMouseClickBehavior();
		}
	}
	void Update () {
		// Polls every frame, so the unlocked image appears as soon as the flag is set elsewhere.
		// Once the image is enabled, the first test fails and the flag lookup is skipped. The
		// image is never hidden again here.
		if(!_unlockedImage.enabled && UnlockedMyUpgrade()){
			_unlockedImage.enabled = true;
			_unlockedImage2.enabled = false;
		}
	}
}
