/*
 * Stores the player's unlocked buildings, vehicle speed and count upgrade levels, arrival rates
 * and per-resource amounts. Other components read these fields directly. Resource amounts are
 * looked up and added to by resource display name. At start it asks every research row in the list
 * to build its buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class Upgrades : MonoBehaviour
{
    public bool _unlockedCrateGate;
    public bool _unlockedClawPitStop;
    public bool _unlockedConveyor;
    public bool _unlockedRefinerFactory;
    public bool _unlockedUnderground;
    public bool _unlockedRocket;
    public bool _unlockedClawTrain;
    public bool _unlockedCombiner;
    public bool _unlockedTrain;
    public bool _unlockedOilDerrick;
    public bool _unlockedWaterworks;
    public bool _unlockedFarm;
    public bool _unlockedGreenhouse;

    public int _depositsDepleted;
    /// <summary>
    /// Defaults to 1, not 0.
    /// </summary>
    public int _totalDeposits = 1;

    public float _robotSpeedMult = 1;
    public float _minecartSpeedMult = 1;
    public float _clawtrainSpeedMult = 1;

    public int _mineCartSpeedUpgradeLevel = 0;
    public int _clawTrainSpeedUpgradeLevel = 0;
    public int _robotSpeedUpgradeLevel = 0;

    public int _mineCartCountUpgradeLevel = 0;
    public int _clawTrainCountUpgradeLevel = 0;
    public int _trainArrivalUpgradeLevel = 0;
    public int _truckArrivalUpgradeLevel = 0;

    public int _maxNumberMineCartsPerTrack = 4;
    public int _maxNumberClawTrainsPerTrack = 4;

    public float _MAXtruckArrivalRate = 60f;
    public float _truckArrivalRate = 60f;
    public float _MAXtrainArrivalRate = 60f;
    public float _trainArrivalRate = 60f;
    public int _maxNumberTrainBoxCars = 2;

    public int _oilHarvestAmount = 0;
    public int _ironHarvestAmount = 0;
    public int _coalHarvestAmount = 0;
    public int _goldHarvestAmount = 0;
    public int _oilProduceAmount = 2;
    public int _ironProduceAmount = 2;
    public int _coalProduceAmount = 2;
    public int _goldProduceAmount = 2;

    public List<UIResearchRowSetup> _researchRowList = new List<UIResearchRowSetup>();

    /// <summary>
    /// Matching is exact and case-sensitive. Any name other than the four listed, including null,
    /// returns 0.
    /// </summary>
    public int GetProduceAmount(string produceType)
    {
        switch (produceType)
        {
            case "Crude Oil":
                return _oilProduceAmount;
            case "Iron Ore":
                return _ironProduceAmount;
            case "Coal Ore":
                return _coalProduceAmount;
            case "Gold Ore":
                return _goldProduceAmount;
        }
        return 0;
    }

    /// <summary>
    /// Adds to the running harvest total for the named resource. An unknown name changes nothing. A
    /// negative amount lowers the total.
    /// </summary>
    public void IncreaseHarvestAmount(string produceType, int amount)
    {
        switch (produceType)
        {
            case "Crude Oil":
                _oilHarvestAmount += amount;
                break;
            case "Iron Ore":
                _ironHarvestAmount += amount;
                break;
            case "Coal Ore":
                _coalHarvestAmount += amount;
                break;
            case "Gold Ore":
                _goldHarvestAmount += amount;
                break;
        }
    }

    /// <summary>
    /// Runs once per component. Rows added to the list after Start do not get SetupButtons called
    /// from here.
    /// </summary>
    public void Start()
    {
        foreach (UIResearchRowSetup resRow in _researchRowList)
        {
            resRow.SetupButtons();
        }
    }
}
