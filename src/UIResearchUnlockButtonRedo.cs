/*
 * Drives one research-tree button. Each frame it decides whether the upgrade named by _lockType
 * can be bought, tints the button to match and shows its unlocked badge. On click it spends
 * research money and sets the matching unlock flag. All game state comes from components on the
 * main camera: Upgrades holds the unlock flags, PlayerMoney the research money, MarketSaturation
 * the researched item counts and PowerConsumerManager the record weight sold. A purchase needs all
 * four conditions together: not already unlocked, prerequisite and weight met, enough researched
 * materials, and enough money. Several lock types share one Upgrades flag, so buying any of them
 * marks the whole group unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIResearchUnlockButtonRedo : UIButtonGeneral
{	
	/// <summary>
	/// _lockType is matched as an exact, case-sensitive string in three switches. A value none of
	/// them lists has no prerequisite, never reads as unlocked and sets no flag when bought.
	/// </summary>
	public string _lockType;
	public Image _cachedSelector;
	public GameObject _unlockedDisplay;
	public Image _greyOutButton;
	/// <summary>
	/// When true, both the prerequisite/weight gate and the material gate pass at once, while the
	/// already-unlocked and money checks still apply.
	/// </summary>
	public bool _developerIgnoreRequiredResearchMaterials;
	
	/// <summary>
	/// Research money deducted on a successful click; it is also compared against
	/// PlayerMoney._researchMoney every frame to decide the tint.
	/// </summary>
	public int _upgradeCost = 3000;
	/// <summary>
	/// Parallel lists: the amount at index i belongs to the item type at index i, so the amounts
	/// list needs at least as many entries as the types list.
	/// </summary>
	public List<string> _requiredItemTypes = new List<string>();
	public List<int> _requiredItemAmounts = new List<int>();
	
	/// <summary>
	/// Minimum record weight sold; zero or less skips the weight check in HasPrerequisiteUpgrades.
	/// </summary>
	public int _requiredWeight;
	public UIResearchUnlockResearchedResourcesDisplay _resourceDisplay;
	
	
	/// <summary>
	/// Sets the Upgrades flag this lock type maps to. The mapping must stay in step with
	/// UnlockedMyUpgrade, which reads the same flag back. If the two differ, a bought upgrade would
	/// still read as locked and could be bought again.
	/// </summary>
	void UnlockMyUpgrade()
	{
		switch (_lockType)
		{
			case "GreenHouse":
				Camera.main.transform.GetComponent<Upgrades>()._unlockedGreenhouse = true;
			break;
		
			// RedFarm and GreenFarm share _unlockedFarm, so buying either one shows both as
			// unlocked.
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
				Camera.main.transform.GetComponent<Upgrades>()._unlockedOilDerrick = true;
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
	/// Returns whether the weight target is reached and this upgrade's predecessor is unlocked.
	/// Weight is checked first and fails early; after that, only the lock types listed below depend
	/// on another flag. For example, GreenHouse needs _unlockedFarm, which RedFarm sets, and
	/// RedFarm in turn needs _unlockedWaterworks, forming a chain.
	/// </summary>
	bool HasPrerequisiteUpgrades()
	{
		if (_developerIgnoreRequiredResearchMaterials)
		{
			return true;
		}
	
		if (_requiredWeight > 0)
		{
			if (Camera.main.transform.GetComponent<PowerConsumerManager>()._recordWeightSold < _requiredWeight)
			{
				return false;
			}
		}
	
		switch (_lockType)
		{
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
		
		// Lock types not listed have no prerequisite beyond weight.
		return true;
	}
		
	/// <summary>
	/// Reads back the flag that UnlockMyUpgrade sets for this lock type.
	/// </summary>
	bool UnlockedMyUpgrade()
	{
		switch (_lockType)
		{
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
		
		// An unknown lock type is never treated as unlocked.
		return false;
	}
	
	/// <summary>
	/// Re-evaluates every frame, so the tint and badge follow changes in money, research and
	/// unlocks made elsewhere without any event wiring.
	/// </summary>
	void Update ()
	{
		if (!UnlockedMyUpgrade() && HasPrerequisiteUpgrades() && HasRequiredResearchMaterials(_requiredItemTypes, _requiredItemAmounts) && Camera.main.transform.GetComponent<PlayerMoney>()._researchMoney >= _upgradeCost)
		{
			// Full opacity marks the upgrade as buyable right now; any failed condition leaves it
			// at 0.49 alpha.
			_greyOutButton.color = new Color(1f,1f,1f,1f);
		}
		else
		{
			_greyOutButton.color = new Color(1f,1f,1f,0.49f);
		}
		
		// Being unlocked greys the button out and stops a click from charging again.
		if (UnlockedMyUpgrade())
		{
			_unlockedDisplay.gameObject.SetActive(true);
		}
		else
		{
			_unlockedDisplay.gameObject.SetActive(false);
		}
		
		// The requirement panel is refreshed every frame, even after the upgrade is unlocked.
		_resourceDisplay.SetDisplay(_requiredItemTypes, _requiredItemAmounts, _requiredWeight);
	}
	
	/// <summary>
	/// Money is subtracted only after all checks pass, so a failed click costs nothing and
	/// plays no sound.
	/// </summary>
	public override void OnMouseClickBehavior()
	{
		// Same four conditions as Update, but the cheap money comparison comes before the
		// prerequisite and material lookups. Because && short-circuits, later checks run only when
		// earlier ones pass.
		if (!UnlockedMyUpgrade() && Camera.main.transform.GetComponent<PlayerMoney>()._researchMoney >= _upgradeCost && HasPrerequisiteUpgrades() && HasRequiredResearchMaterials(_requiredItemTypes, _requiredItemAmounts))
		{
			SelectNoise();
			Camera.main.transform.GetComponent<PlayerMoney>()._researchMoney -= _upgradeCost;
			// Unlocking after the deduction makes the next UnlockedMyUpgrade call report true for
			// a listed lock type, so a second click fails the first condition.
			UnlockMyUpgrade();
		}
	}
	
	public override void OnMouseEnterBehavior()
	{
		// The highlight and hover object appear only when the upgrade can be bought; nothing here
		// turns them off when it can't.
		if (!UnlockedMyUpgrade() && Camera.main.transform.GetComponent<PlayerMoney>()._researchMoney >= _upgradeCost && HasPrerequisiteUpgrades() && HasRequiredResearchMaterials(_requiredItemTypes, _requiredItemAmounts))
		{
			_highlight.enabled = true;
			
			if (_onMouseEnterGameobject != null)
			{
				_onMouseEnterGameobject.gameObject.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Checks each required type in order against MarketSaturation._researchedItems. A type missing
	/// from the dictionary fails outright, as does a count below its amount. Example: types Coal
	/// and Iron with amounts 5 and 10, and counts Coal 7 and Iron 3. Coal passes (7 ≥ 5), Iron
	/// fails (3 &lt; 10), so the result is false. An empty type list returns true.
	/// </summary>
	bool HasRequiredResearchMaterials(List<string> requiredItemTypes, List<int> requiredItemAmounts)
	{
		if (_developerIgnoreRequiredResearchMaterials)
		{
			return true;
		}
		int i = 0;
		foreach (string requiredResource in requiredItemTypes)
		{
			if (Camera.main.transform.GetComponent<MarketSaturation>()._researchedItems.ContainsKey(requiredResource))
			{
				if (Camera.main.transform.GetComponent<MarketSaturation>()._researchedItems[requiredResource] < requiredItemAmounts[i])
				{
					return false;
				}
			}
			else
			{
				return false;
			}
			
			// i tracks the position in requiredItemTypes so the matching amount is read from the
			// parallel list.
			i += 1;
		}
		
		return true;
	}
	
}
