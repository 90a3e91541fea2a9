/*
 * Hides this UI object once the player owns the upgrade tied to _mySelectedObjectName.
 * PlayerHasMyUpgrade maps each listed name to one Upgrades flag. OnEnable and Update each
 * deactivate the GameObject when it returns true. A deactivated object gets no Update calls, so it
 * stays hidden until something re-enables it, and OnEnable then checks again.
 */
using UnityEngine;

public class UILockSetStatus : MonoBehaviour {

	public string _mySelectedObjectName = string.Empty;
	public Upgrades _playerUpgrades;
	
	private bool PlayerHasMyUpgrade()
	{
		// Defaults to true, so a name with no matching case counts as unlocked and the object
		// hides itself.
		bool rtnVal = true;
		// Matching is exact and case-sensitive, and several names share one flag; for example, all
		// four Underground names read _unlockedUnderground. Every matched case reads
		// _playerUpgrades, so that field must be assigned first.
		switch(_mySelectedObjectName)
		{
		case "GreenHouse":
			rtnVal = _playerUpgrades._unlockedGreenhouse;
			break;
		case "RedFarm":
			rtnVal = _playerUpgrades._unlockedFarm;
			break;
		case "GreenFarm":
			rtnVal = _playerUpgrades._unlockedFarm;
			break;
		case "ClawTrackSingle":
			rtnVal = _playerUpgrades._unlockedClawTrain;
			break;
		case "ClawTrackPutDown":
			rtnVal = _playerUpgrades._unlockedClawTrain;
			break;
		case "ClawTrackPickUp":
			rtnVal = _playerUpgrades._unlockedClawTrain;
			break;
		case "Combiner":
			rtnVal = _playerUpgrades._unlockedCombiner;
			break;
		case "TrainTrackSingle":
			rtnVal = _playerUpgrades._unlockedTrain;
			break;
		case "TrainSilo":
			rtnVal = _playerUpgrades._unlockedTrain;
			break;
		case "TrainTunnelEntrance":
			rtnVal = _playerUpgrades._unlockedTrain;
			break;
		case "TrainTunnelExit":
			rtnVal = _playerUpgrades._unlockedTrain;
			break;
		case "TrainTrackSMoveL":
			rtnVal = _playerUpgrades._unlockedTrain;
			break;
		case "OilRig":
			rtnVal = _playerUpgrades._unlockedOilDerrick;
			break;
		case "StraightPipe":
			rtnVal = _playerUpgrades._unlockedWaterworks;
			break;
		case "PipeSmoveL":
			rtnVal = _playerUpgrades._unlockedWaterworks;
			break;
		case "WaterReservoir":
			rtnVal = _playerUpgrades._unlockedWaterworks;
			break;
		case "Rocket":
			rtnVal = _playerUpgrades._unlockedRocket;
			break;
		case "Underground":
			rtnVal = _playerUpgrades._unlockedUnderground;
			break;
		case "UndergroundYellow":
			rtnVal = _playerUpgrades._unlockedUnderground;
			break;
		case "UndergroundBlue":
			rtnVal = _playerUpgrades._unlockedUnderground;
			break;
		case "UndergroundGreen":
			rtnVal = _playerUpgrades._unlockedUnderground;
			break;
		case "RefinerFactory":
			rtnVal = _playerUpgrades._unlockedRefinerFactory;
			break;
		case "Refiner":
			rtnVal = _playerUpgrades._unlockedRefinerFactory;
			break;
		case "Factory":
			rtnVal = _playerUpgrades._unlockedRefinerFactory;
			break;
		case "Door":
			rtnVal = _playerUpgrades._unlockedRefinerFactory;
			break;
		case "Conveyor":
			rtnVal = _playerUpgrades._unlockedConveyor;
			break;
		case "TransferClaw":
			rtnVal = _playerUpgrades._unlockedConveyor;
			break;
		case "ConveyorTurnRight":
			rtnVal = _playerUpgrades._unlockedConveyor;
			break;
		case "ConveyorTurnLeft":
			rtnVal = _playerUpgrades._unlockedConveyor;
			break;
		case "ClawTrackPitStop":
			rtnVal = _playerUpgrades._unlockedClawPitStop;
			break;
		case "ClawTrackBounce":
			rtnVal = _playerUpgrades._unlockedCrateGate;
			break;
			
		}
		return rtnVal;
	}
	
	// Update is called once per frame
	void Update () {
		
		// Polled each frame so the object hides as soon as the flag flips; after SetActive(false),
		// Update stops running.
		if(PlayerHasMyUpgrade())
		{
			gameObject.SetActive(false);
		}
	}
	
	private void OnEnable()
	{
		// Also checked on enable, so an object reactivated after its upgrade is bought hides at
		// once rather than waiting for Update.
		if(PlayerHasMyUpgrade())
		{
			gameObject.SetActive(false);
		}
	}
}
