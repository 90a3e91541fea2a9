/*
 * Tracks how saturated the market is for each item type and lowers that item's sale price as more
 * of it is sold. Sales credit money, revenue and monthly totals to the PlayerMoney and
 * PowerConsumerManager components on the same GameObject. SetUpAwake runs once from Awake: it
 * fills the base-price and saturation tables, assigns goal thresholds, and sets up the goal bars
 * in the in-level panel and the start, success, medallion and fail panels. Update counts down the
 * level timer and checks the goals while they are unmet. It then shows the success or fail panel
 * and reports missions and medallions through a component on the main camera.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MarketSaturation : MonoBehaviour
{
    /// <summary>
    /// Cached from this GameObject in SetUpAwake; every paying sale method dereferences it, so
    /// selling before setup has run throws a NullReferenceException.
    /// </summary>
    PlayerMoney _playerFunds;
    PowerConsumerManager _powerConsumeManager;
    /// <summary>
    /// Set at the start of SetUpAwake so later calls skip setup; running setup twice would re-add
    /// existing dictionary keys, and Dictionary.Add throws on a duplicate key.
    /// </summary>
    public bool _setupAwake = false;
    /// <summary>
    /// Target saturation counts for the crate goals; SetUpAwake gives each goal material one of
    /// these by its position after the revenue goal, and Update compares the material's count
    /// against it.
    /// </summary>
    public int _cratesWorth1Value = 0, _cratesWorth2Value = 0, _cratesWorth3Value = 0;
    /// <summary>
    /// When above zero, this target takes goal slot 1 and is compared in Update against the record
    /// weight sold; at zero the crate goals start in slot 1.
    /// </summary>
    public int _revenueGoal = 0;
    bool _completedRevenueGoal = false;
    /// <summary>
    /// Replaced in SetUpAwake by the GoalBarStretch found under the chosen child of
    /// _goalSelectorTransform; Update feeds progress into these bars.
    /// </summary>
    public GoalBarStretch _goal1UI, _goal2UI, _goal3UI;

    /// <summary>
    /// Each panel holds one child per goal-count layout; setup activates child goalUICount - 1, and
    /// Update switches whole panels on or off.
    /// </summary>
    public Transform _missionStartGoalTrasformSelector;
    public GoalBarStretch _goal1UIMissionStart, _goal2UIMissionStart, _goal3UIMissionStart;
    public Transform _missionSuccessGoalTrasformSelector;
    public GoalBarStretch _goal1UIMissionSuccess, _goal2UIMissionSuccess, _goal3UIMissionSuccess;
    public Transform _missionSuccessMedalionGoalTrasformSelector;
    public GoalBarStretch _goal1UIMissionSuccessMedalion, _goal2UIMissionSuccessMedalion, _goal3UIMissionSuccessMedalion;
    public Transform _missionFailGoalTrasformSelector;
    public GoalBarStretch _goal1UIMissionFail, _goal2UIMissionFail, _goal3UIMissionFail;
    /// <summary>
    /// Keeps the fail panel from being activated again on every frame after the timer has run out.
    /// </summary>
    bool _displayedFailure = false;

    public Sprite _moneyGoalNeutral, _moneyGoalSuccess, _moneyGoalFail, _crateGoalNeutral, _crateGoalSuccess, _crateGoalFail;
    
    /// <summary>
    /// Its child at index goalUICount - 1 is the active layout, whose goal bars sit at child
    /// indices 1, 3 and 5.
    /// </summary>
    public Transform _goalSelectorTransform;
    /// <summary>
    /// Once true, Update stops running the timer and goal checks and only watches for the medallion
    /// threshold.
    /// </summary>
    public bool _completedGoals = false;
    /// <summary>
    /// Becomes true once the record weight sold reaches _badgeRevenueGoal; it decides between the
    /// medallion and the plain success panel.
    /// </summary>
    public bool _gotExtractorBadge = false;

    //Material Maximum Saturations and Their Price Related Variables
    public List<string> _ListOfItemType = new List<string>();

    /// <summary>
    /// Maps an item name to a one-entry dictionary whose key is the item's max-saturation setting
    /// and whose value is its running saturation count; the loops over Keys elsewhere therefore run
    /// exactly once.
    /// </summary>
    public Dictionary<string, Dictionary<int, int>> _dictOfItemTypeSaturations = new Dictionary<string, Dictionary<int, int>>();
    /// <summary>
    /// Current sale price, rewritten on every saturation update; _orignalPriceDict keeps the base
    /// price that each new price is derived from.
    /// </summary>
    public Dictionary<string, int> _priceDict = new Dictionary<string, int>();
    Dictionary<string, int> _orignalPriceDict = new Dictionary<string, int>();
    static Dictionary<string, int> fe;

    /// <summary>
    /// Divisor for the saturation fraction: a count of 350 or more gives the full price reduction,
    /// whatever the per-item max-saturation key is.
    /// </summary>
    float _trueSaturationMax = 350;
    /// <summary>
    /// Share of the base price removed at full saturation; at .4 a saturated item sells for 60% of
    /// its base price before rounding.
    /// </summary>
    public float _saturationReductionRatio = .4f;
    /// <summary>
    /// Used only as the key of the item's inner saturation dictionary, and as the starting count
    /// for presaturated items.
    /// </summary>
    int _ironOreMaxSat = 5000;
    int _ironMaxSat = 5000;
    int _coalOreMaxSat = 5000;
    int _coalMaxSat = 5000;
    int _goldOreMaxSat = 5000;
    int _goldMaxSat = 5000;
    int _crudeOilMaxSat = 5000;
    int _oilMaxSat = 5000;
    int _wheatGrassMaxSat = 5000;
    int _wheatGrainMaxSat = 5000;
    int _redGrassMaxSat = 5000;
    int _redGrainMaxSat = 5000;
    int _steelMaxSat = 5000;
    int _superconductorsMaxSat = 5000;
    int _goldfuelMaxSat = 5000;
    int _oilalloyMaxSat = 5000;
    int _veggiemealMaxSat = 5000;
    int _carbonfiberringsMaxSat = 5000;
    int _scrapcarbonMaxSat = 5000;
    int _scrapmetalMaxSat = 5000;
    int _steelPlateMaxSat = 5000;
    int _capacitorsMaxSat = 5000;
    int _ethanolMaxSat = 5000;
    int _greenGrassMaxSat = 5000;
    int _greenGrainMaxSat = 5000;
    int _goldFuelMaxSat = 5000;
    int _ashMaxSat = 5000;
    int _grainMealMaxSat = 5000;

    /// <summary>
    /// Base prices, copied into both price dictionaries by SetUpAwake.
    /// </summary>
    int _ironOrePrice = 1300;
    int _ironPrice = 1820;
    int _coalOrePrice = 1190;
    int _coalPrice = 1650;
    int _goldOrePrice = 1410;
    int _goldPrice = 2120;
    int _crudeOilPrice = 1620;
    int _oilPrice = 2480;
    int _wheatGrassPrice = 160;
    int _wheatGrainPrice = 900;
    int _redGrassPrice = 160;
    int _redGrainPrice = 900;
    int _steelPrice = 2760;
    int _superconductorsPrice = 4100;
    int _goldfuelPrice = 3000;
    int _oilalloyPrice = 3000;
    int _veggiemealPrice = 1550;
    int _carbonfiberringsPrice = 300;
    int _scrapcarbonPrice = 100;
    int _scrapmetalPrice = 100;
    int _steelPlatePrice = 2760;
    int _capacitorsPrice = 3100;
    int _ethanolPrice = 2900;
    int _greenGrassPrice = 160;
    int _greenGrainPrice = 900;
    int _goldFuelPrice = 3000;
    int _ashPrice = 10;
    int _grainMealPrice = 1550;

    public List<string> _goalsForUI = new List<string>();
    /// <summary>
    /// Material names for the crate goals; their order decides which threshold and which goal bar
    /// each one uses.
    /// </summary>
    public List<string> _cratesWorthResourceGoals = new List<string>();

    /// <summary>
    /// Threshold count each goal material must reach, filled in SetUpAwake.
    /// </summary>
    Dictionary<string, int> _completedCratesWorthResourceGoalsValues = new Dictionary<string, int>();

    Dictionary<string, bool> _completedCratesWorthResourceGoals = new Dictionary<string, bool>();

    public float _maxLevelTimeLimit = 10000;

    /// <summary>
    /// Seconds left in the level, reduced by Time.deltaTime in Update; dropping below zero before
    /// the goals are met shows the fail panel.
    /// </summary>
    public float _levelTimeLimit = 10000;
    /// <summary>
    /// Texts for the two- and three-goal layouts, read at indices 0 to 2, so the list needs as many
    /// entries as the layout has goals.
    /// </summary>
    public List<string> _goalDescriptions = new List<string>();
    public List<Resource> _mapResources = new List<Resource>();
    /// <summary>
    /// Record weight sold needed for the medallion, checked in Update both before and after the
    /// mission succeeds.
    /// </summary>
    public int _badgeRevenueGoal = 1000000;
    public Dictionary<string, int> _researchedItems = new Dictionary<string, int>();

    /// <summary>
    /// Both dictionaries must hold the same keys, since the update methods read the base price and
    /// write the current price under one name; a repeated name throws on Add.
    /// </summary>
    void AddItemToPriceDicts(string itemType, int price)
    {
        _priceDict.Add(itemType, price);
        _orignalPriceDict.Add(itemType, price);
    }

    /// <summary>
    /// A presaturated item starts with its count at maxSat (5000), far above 350, so its first
    /// update gives the full reduction: Crude Oil 1620 - int(1620 × 0.4 × 1) = 972, rounded down to
    /// 970.
    /// </summary>
    void AddItemTypeToListAndDict(string itemType, int maxSat, bool presaturated = false)
    {
        Dictionary<int, int> t = new Dictionary<int, int>();
        if (!presaturated) t.Add(maxSat, 0);
        else t.Add(maxSat, maxSat);

        _dictOfItemTypeSaturations.Add(itemType, t);
        _ListOfItemType.Add(itemType);
    }

    /// <summary>
    /// Only depth 0 yields anything, which stops the mutual recursion between ores after one level:
    /// selling one ore also saturates the other two, and every other material returns an empty
    /// list.
    /// </summary>
    List<string> GetSubSaturatedMaterials(string parentMaterial, int depth = 0)
    {
        List<string> retList = new List<string>();
        if (depth == 0)
        {
            switch (parentMaterial)
            {
                case "Iron Ore":
                    retList.Add("Coal Ore");
                    retList.Add("Gold Ore");
                    break;
                case "Coal Ore":
                    retList.Add("Iron Ore");
                    retList.Add("Gold Ore");
                    break;
                case "Gold Ore":
                    retList.Add("Coal Ore");
                    retList.Add("Iron Ore");
                    break;
                default:
                    break;
            }
        }
        return retList;
    }

    /// <summary>
    /// The result multiplies the sold amount before it is added to the saturation count.
    /// </summary>
    int GetSatMultInt(string material)
    {
        if (material == "Steel Plates" || material == "Capacitors" || material == "Gold Fuel" ||
                material == "Grain Meal" || material == "Ethanol")
        {
            return 1;
        }
        else return 1;
    }

    /// <summary>
    /// Converts crates into the weight added to the monthly weight total: 5 crates of Steel Plates
    /// add 65, 5 of Iron add 50, and unlisted materials count 1 per crate.
    /// </summary>
    public int GetWeightMultInt(string material)
    {
        if (material == "Steel Plates" || material == "Capacitors" || material == "Gold Fuel")
        {
            return 13;
        }
        else if (material == "Ethanol") return 8;
        else if (material == "Grain Meal") return 4;
        else if (material == "Iron" || material == "Gold" || material == "Oil" || material == "Coal") return 10;
        else if (material == "Red Grain" || material == "Green Grain") return 3;
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Caches sibling components, registers base prices and then saturation entries, assigns
    /// crate-goal thresholds, and sets up the goal bars. The _setupAwake guard makes later calls do
    /// nothing.
    /// </summary>
    public void SetUpAwake ()
    {
        if (!_setupAwake)
        {
            _setupAwake = true;

            _playerFunds = gameObject.GetComponent<PlayerMoney>();
            _powerConsumeManager = gameObject.GetComponent<PowerConsumerManager>();
            // Runs the canvas loader's setup here so its translation dictionary, read on the next
            // line, is filled before the goal texts below use it.
            Camera.main.transform.GetComponent<CanvasReferenceWorldSprite>()._canvasReference.GetComponent<CanvasLoader>().AwakeCode();
            Dictionary<string, string> translateDict = Camera.main.transform.GetComponent<CanvasReferenceWorldSprite>()._canvasReference.GetComponent<CanvasLoader>()._translationDict;
            //Add Item Price to Dicts
            AddItemToPriceDicts("Ethanol", _ethanolPrice);
            AddItemToPriceDicts("Capacitors", _capacitorsPrice);
            AddItemToPriceDicts("Steel Plates", _steelPlatePrice);
            AddItemToPriceDicts("Iron Ore", _ironOrePrice);
            AddItemToPriceDicts("Iron", _ironPrice);
            AddItemToPriceDicts("Coal Ore", _coalOrePrice);
            AddItemToPriceDicts("Coal", _coalPrice);
            AddItemToPriceDicts("Gold Ore", _goldOrePrice);
            AddItemToPriceDicts("Gold", _goldPrice);
            AddItemToPriceDicts("Crude Oil", _crudeOilPrice);
            AddItemToPriceDicts("Oil", _oilPrice);
            AddItemToPriceDicts("Red Grass", _redGrassPrice);
            AddItemToPriceDicts("Red Grain", _redGrainPrice);
            AddItemToPriceDicts("Green Grass", _greenGrassPrice);
            AddItemToPriceDicts("Green Grain", _greenGrainPrice);
            AddItemToPriceDicts("Steel", _steelPrice);
            AddItemToPriceDicts("Super Conductors", _superconductorsPrice);
            AddItemToPriceDicts("Gold Fuel", _goldfuelPrice);
            AddItemToPriceDicts("Oil Alloy", _oilalloyPrice);
            AddItemToPriceDicts("Grain Meal", _veggiemealPrice);
            AddItemToPriceDicts("Carbon Fiber Rings", _carbonfiberringsPrice);
            AddItemToPriceDicts("Scrap Carbon", _scrapcarbonPrice);
            AddItemToPriceDicts("Scrap Metal", _scrapmetalPrice);
            AddItemToPriceDicts("Ash", _ashPrice);
            //Add Item List & Saturation
            AddItemTypeToListAndDict("Iron Ore", _ironOreMaxSat);
            AddItemTypeToListAndDict("Iron", _ironMaxSat);
            AddItemTypeToListAndDict("Coal Ore", _coalOreMaxSat);
            AddItemTypeToListAndDict("Coal", _coalMaxSat);
            AddItemTypeToListAndDict("Gold Ore", _goldOreMaxSat);
            AddItemTypeToListAndDict("Gold", _goldMaxSat);
            AddItemTypeToListAndDict("Crude Oil", _crudeOilMaxSat, true);
            AddItemTypeToListAndDict("Oil", _oilMaxSat);
            AddItemTypeToListAndDict("Red Grass", _redGrassMaxSat, true);
            AddItemTypeToListAndDict("Red Grain", _redGrainMaxSat);
            AddItemTypeToListAndDict("Green Grass", _greenGrassMaxSat, true);
            AddItemTypeToListAndDict("Green Grain", _greenGrainMaxSat);
            AddItemTypeToListAndDict("Steel", _steelMaxSat);
            AddItemTypeToListAndDict("Super Conductors", _superconductorsMaxSat);
            AddItemTypeToListAndDict("Gold Fuel", _goldfuelMaxSat);
            AddItemTypeToListAndDict("Oil Alloy", _oilalloyMaxSat);
            AddItemTypeToListAndDict("Grain Meal", _veggiemealMaxSat);
            AddItemTypeToListAndDict("Carbon Fiber Rings", _carbonfiberringsMaxSat);
            AddItemTypeToListAndDict("Scrap Carbon", _scrapcarbonMaxSat);
            AddItemTypeToListAndDict("Scrap Metal", _scrapmetalMaxSat);
            AddItemTypeToListAndDict("Steel Plates", _steelPlateMaxSat);
            AddItemTypeToListAndDict("Capacitors", _capacitorsMaxSat);
            AddItemTypeToListAndDict("Ethanol", _ethanolMaxSat);
            AddItemTypeToListAndDict("Ash", _ashMaxSat, true);

            // Every goal material starts incomplete; a name listed twice throws on Add here.
            foreach (string _materialName in _cratesWorthResourceGoals)
            {
                _completedCratesWorthResourceGoals.Add(_materialName, false);
            }
            // The counter starts at 1 when there is a revenue goal, shifting thresholds: with one,
            // the first material gets _cratesWorth2Value and the second gets _cratesWorth3Value;
            // without one, they get values 1 and 2. The third and later materials always get value
            // 3.
            int counter = 0;
            if (_revenueGoal > 0)
            {
                counter++;
            }
            foreach (string _materialName in _cratesWorthResourceGoals)
            {
                if (counter == 0)
                {
                    _completedCratesWorthResourceGoalsValues.Add(_materialName, _cratesWorth1Value);
                }
                else if (counter == 1)
                {
                    _completedCratesWorthResourceGoalsValues.Add(_materialName, _cratesWorth2Value);
                }
                else
                {
                    _completedCratesWorthResourceGoalsValues.Add(_materialName, _cratesWorth3Value);
                }
                counter++;
            }
            //Set Goal UIs
            int goalUICount = 0;
            if (_revenueGoal > 0)
            {
                goalUICount++;
            }
            goalUICount = 1;
            // Child index is one less than the goal count, so a one-goal layout uses child 0.
            Transform _goalSelector = _goalSelectorTransform.GetChild(goalUICount - 1);
            _goalSelector.gameObject.SetActive(true);
            // Single-goal layout: the bar at child 1 takes the revenue target or the first crate
            // threshold as its denominator. Its text is built from translated strings around the
            // target, e.g. 25000 formatted "N0" as "25,000 kg" under a comma-grouping culture.
            if (goalUICount == 1)
            {
                _goal1UI = _goalSelector.GetChild(1).GetComponent<GoalBarStretch>();
                if (_revenueGoal > 0)
                {
                    _goal1UI._goalTypeImage.sprite = _moneyGoalNeutral;
                    _goal1UI._myDenominator = (float)_revenueGoal;
                }
                else
                {
                    _goal1UI._myDenominator = _cratesWorth1Value;
                }
                _goal1UI._goalDescription.text = translateDict["Goal:"] + "\n";
                _goal1UI._goalDescription.text += _revenueGoal.ToString("N0") + " kg\n";
                _goal1UI._goalDescription.text += translateDict["3-month weight output record of:"];
            }
            else if (goalUICount == 2)
            {
                _goal1UI = _goalSelector.GetChild(1).GetComponent<GoalBarStretch>();
                if (_revenueGoal > 0)
                {
                    _goal1UI._goalTypeImage.sprite = _moneyGoalNeutral;
                    _goal1UI._myDenominator = (float)_revenueGoal;
                }
                else
                {
                    _goal1UI._myDenominator = _cratesWorth1Value;
                }
                _goal1UI._goalDescription.text = _goalDescriptions[0];
                _goal2UI = _goalSelector.GetChild(3).GetComponent<GoalBarStretch>();
                _goal2UI._myDenominator = (float)_cratesWorth2Value;
                _goal2UI._goalDescription.text = _goalDescriptions[1];
            }
            else
            {
                _goal1UI = _goalSelector.GetChild(1).GetComponent<GoalBarStretch>();
                if (_revenueGoal > 0)
                {
                    _goal1UI._goalTypeImage.sprite = _moneyGoalNeutral;
                    _goal1UI._myDenominator = (float)_revenueGoal;
                }
                else
                {
                    _goal1UI._myDenominator = _cratesWorth1Value;
                }
                _goal1UI._goalDescription.text = _goalDescriptions[0];
                _goal2UI = _goalSelector.GetChild(3).GetComponent<GoalBarStretch>();
                _goal2UI._myDenominator = (float)_cratesWorth2Value;
                _goal2UI._goalDescription.text = _goalDescriptions[1];
                _goal3UI = _goalSelector.GetChild(5).GetComponent<GoalBarStretch>();
                _goal3UI._myDenominator = (float)_cratesWorth3Value;
                _goal3UI._goalDescription.text = _goalDescriptions[2];
            }
            // Applies the same layout to the start, success, medallion and fail panels, passing
            // each panel's outcome sprite for a money goal.
            SetGoalUIS(goalUICount, _missionStartGoalTrasformSelector, _goal1UIMissionStart, _goal2UIMissionStart, _goal3UIMissionStart, _moneyGoalNeutral);
            SetGoalUIS(goalUICount, _missionSuccessGoalTrasformSelector, _goal1UIMissionSuccess, _goal2UIMissionSuccess, _goal3UIMissionSuccess, _moneyGoalSuccess);
            SetGoalUIS(goalUICount, _missionSuccessMedalionGoalTrasformSelector, _goal1UIMissionSuccessMedalion, _goal2UIMissionSuccessMedalion, _goal2UIMissionSuccessMedalion, _moneyGoalSuccess);
            SetGoalUIS(goalUICount, _missionFailGoalTrasformSelector, _goal1UIMissionFail, _goal2UIMissionFail, _goal3UIMissionFail, _moneyGoalFail);
        }
    }

    void Awake()
    {
        // Harmless if SetUpAwake already ran, because of its guard.
        SetUpAwake();
    }

    /// <summary>
    /// Activates the layout child for the goal count and writes the sprite, denominator and
    /// description onto the goal bars found under it, mirroring the in-level setup for one outcome
    /// panel.
    /// </summary>
    public void SetGoalUIS(int goalUICount, Transform goalSelectorTransform, GoalBarStretch goal1, GoalBarStretch goal2, GoalBarStretch goal3, Sprite moneyGoal)
    {
        Transform _goalSelector = goalSelectorTransform.GetChild(goalUICount - 1);
        _goalSelector.gameObject.SetActive(true);
        Dictionary<string, string> translateDict = Camera.main.transform.GetComponent<CanvasReferenceWorldSprite>()._canvasReference.GetComponent<CanvasLoader>()._translationDict;
        if (goalUICount == 1)
        {
            goal1 = _goalSelector.GetChild(1).GetComponent<GoalBarStretch>();
            if (_revenueGoal > 0)
            {
                goal1._goalTypeImage.sprite = moneyGoal;
            }
            else
            {
                goal1._myDenominator = _cratesWorth1Value;
            }
            goal1._goalDescription.text = translateDict["Goal:"] + "\n";
            goal1._goalDescription.text += _revenueGoal.ToString("N0") + " kg\n";
            goal1._goalDescription.text += translateDict["3-month weight output record of:"];
        }
        else if (goalUICount == 2)
        {
            goal1 = _goalSelector.GetChild(1).GetComponent<GoalBarStretch>();
            if (_revenueGoal > 0)
            {
                goal1._goalTypeImage.sprite = moneyGoal;
            }
            else
            {
                goal1._myDenominator = _cratesWorth1Value;
            }
            goal1._goalDescription.text = _goalDescriptions[0];
            goal2 = _goalSelector.GetChild(3).GetComponent<GoalBarStretch>();
            goal2._goalDescription.text = _goalDescriptions[1];
        }
        else
        {
            goal1 = _goalSelector.GetChild(1).GetComponent<GoalBarStretch>();
            if (_revenueGoal > 0)
            {
                goal1._goalTypeImage.sprite = moneyGoal;
            }
            else
            {
                goal1._myDenominator = _cratesWorth1Value;
            }
            goal1._goalDescription.text = _goalDescriptions[0];
            goal2 = _goalSelector.GetChild(3).GetComponent<GoalBarStretch>();
            goal2._goalDescription.text = _goalDescriptions[1];
            goal3 = _goalSelector.GetChild(5).GetComponent<GoalBarStretch>();
            goal3._goalDescription.text = _goalDescriptions[2];
        }
    }

    /// <summary>
    /// Handles a paid sale. Sibling ores are saturated first without payment, then this item's
    /// count rises and its price is recomputed. The whole batch is paid at the new, lower price,
    /// and the money, all-time revenue, weekly and monthly totals are updated. Unknown item names
    /// do nothing.
    /// </summary>
    public void UpdateSatAndPrice(string itemType, int amount, int depth = 0)
    {
        if (_dictOfItemTypeSaturations.ContainsKey(itemType))
        {
            List<string> _subMats = GetSubSaturatedMaterials(itemType, depth);
            foreach (string _subMatName in _subMats)
            {
                UpdateSatAndPriceNoSale(_subMatName, amount, depth + 1);
            }

            // The loop below walks a copy of the counts, so writing the new count into the live
            // inner dictionary does not disturb the enumeration.
            Dictionary<string, Dictionary<int, int>> _itemTypeSaturationsSaved = new Dictionary<string, Dictionary<int, int>>();
            foreach (string _itemName in _dictOfItemTypeSaturations.Keys)
            {
                Dictionary<int, int> _subItemToSave = new Dictionary<int, int>();
                foreach (int _saturation in _dictOfItemTypeSaturations[_itemName].Keys)
                {
                    _subItemToSave.Add(_saturation, _dictOfItemTypeSaturations[_itemName][_saturation]);
                }
                _itemTypeSaturationsSaved.Add(_itemName, _subItemToSave);
            }
            foreach (int sat in _itemTypeSaturationsSaved[itemType].Keys)
            {
                // The count includes the batch before pricing: Iron Ore at count 0 selling 70 goes
                // to 70, 70/350 = 0.2, reduction int(1300 × 0.4 × 0.2) = 104, price 1196, rounded
                // to 1190, and 83,300 is paid.
                _dictOfItemTypeSaturations[itemType][sat] += amount * GetSatMultInt(itemType);
                float satCalc = Mathf.Clamp((float)_dictOfItemTypeSaturations[itemType][sat] / _trueSaturationMax, 0, 1);

                int price = _orignalPriceDict[itemType] - (int)((_orignalPriceDict[itemType]) * _saturationReductionRatio * satCalc);
                // Rounds the price down to a multiple of ten; the price never drops below 60% of
                // base, so the remainder is never negative.
                price -= price % 10;
                _priceDict[itemType] = price;
                int temp = (_priceDict[itemType]) * amount;
                _playerFunds._doingObjectDeletion = false;
                _playerFunds._money += temp;
                _playerFunds._allTimeRevenue += temp;
                // Weekly no-bonus income is always valued at the fully saturated price, whatever
                // the current saturation.
                IncreaseWeeklyNoBonusIncome(itemType, amount);
                _powerConsumeManager._currentMonthRevenue += temp;
                // Adds weighted crates, e.g. 70 Iron Ore add 70 and 70 Iron add 700.
                _powerConsumeManager._currentMonthCratesSold += amount * GetWeightMultInt(itemType);
            }
        }
    }

    /// <summary>
    /// Uses the maximum reduction without rounding to tens: Iron Ore adds amount × (1300 - 520) =
    /// 780 per crate.
    /// </summary>
    public void IncreaseWeeklyNoBonusIncome(string itemType, int amount)
    {
        _powerConsumeManager._weeklyNoBonusIncome += amount * (_orignalPriceDict[itemType] - (int)((_orignalPriceDict[itemType]) * _saturationReductionRatio));
    }

    /// <summary>
    /// Same saturation and price update as a sale, but pays nothing; it returns the new unit price,
    /// or 0 when the item is not registered.
    /// </summary>
    public int UpdateSatAndPriceNoSale(string itemType, int amount, int depth = 0)
    {
        if (_dictOfItemTypeSaturations.ContainsKey(itemType))
        {
            List<string> _subMats = GetSubSaturatedMaterials(itemType, depth);
            foreach (string _subMatName in _subMats)
            {
                UpdateSatAndPriceNoSale(_subMatName, amount, depth + 1);
            }

            Dictionary<string, Dictionary<int, int>> _itemTypeSaturationsSaved = new Dictionary<string, Dictionary<int, int>>();
            foreach (string _itemName in _dictOfItemTypeSaturations.Keys)
            {
                Dictionary<int, int> _subItemToSave = new Dictionary<int, int>();
                foreach (int _saturation in _dictOfItemTypeSaturations[_itemName].Keys)
                {
                    _subItemToSave.Add(_saturation, _dictOfItemTypeSaturations[_itemName][_saturation]);
                }
                _itemTypeSaturationsSaved.Add(_itemName, _subItemToSave);
            }
            foreach (int sat in _itemTypeSaturationsSaved[itemType].Keys)
            {
                _dictOfItemTypeSaturations[itemType][sat] += amount * GetSatMultInt(itemType);
                float satCalc = Mathf.Clamp((float)_dictOfItemTypeSaturations[itemType][sat] / _trueSaturationMax, 0, 1);

                int price = _orignalPriceDict[itemType] - (int)((_orignalPriceDict[itemType]) * _saturationReductionRatio * satCalc);
                price -= price % 10;
                _priceDict[itemType] = price;
                return price;
            }
        }
        return 0;
    }

    /// <summary>
    /// Reads without changing anything. The reduction is returned as a fraction between 0 and
    /// _saturationReductionRatio, and the price is not rounded to tens, so it can differ from
    /// _priceDict (Iron Ore at count 70 gives 1196, not 1190). An unregistered name throws
    /// KeyNotFoundException.
    /// </summary>
    public void GetCurrentSaturationAndPrice(string itemType, out float saturationReduction, out int price)
    {
        saturationReduction = 0f;
        price = 0;
        foreach (int sat in _dictOfItemTypeSaturations[itemType].Keys)
        {
            saturationReduction = Mathf.Clamp((float)_dictOfItemTypeSaturations[itemType][sat] / _trueSaturationMax, 0, 1) * _saturationReductionRatio;
            price = _orignalPriceDict[itemType] - (int)((_orignalPriceDict[itemType]) * saturationReduction);
        }
    }

    /// <summary>
    /// Research variant: the same saturation and price update, but the batch value goes to
    /// _researchMoney only, leaving money, revenue and the monthly totals untouched.
    /// </summary>
    public void UpdateSatAndPriceResearch(string itemType, int amount, int depth = 0)
    {
        if (_dictOfItemTypeSaturations.ContainsKey(itemType))
        {
            List<string> _subMats = GetSubSaturatedMaterials(itemType, depth);
            foreach (string _subMatName in _subMats)
            {
                UpdateSatAndPriceResearchNoSale(_subMatName, amount, depth + 1);
            }

            Dictionary<string, Dictionary<int, int>> _itemTypeSaturationsSaved = new Dictionary<string, Dictionary<int, int>>();
            foreach (string _itemName in _dictOfItemTypeSaturations.Keys)
            {
                Dictionary<int, int> _subItemToSave = new Dictionary<int, int>();
                foreach (int _saturation in _dictOfItemTypeSaturations[_itemName].Keys)
                {
                    _subItemToSave.Add(_saturation, _dictOfItemTypeSaturations[_itemName][_saturation]);
                }
                _itemTypeSaturationsSaved.Add(_itemName, _subItemToSave);
            }
            foreach (int sat in _itemTypeSaturationsSaved[itemType].Keys)
            {
                _dictOfItemTypeSaturations[itemType][sat] += amount * GetSatMultInt(itemType);
                float satCalc = Mathf.Clamp((float)_dictOfItemTypeSaturations[itemType][sat] / _trueSaturationMax, 0, 1);

                int price = _orignalPriceDict[itemType] - (int)((_orignalPriceDict[itemType]) * _saturationReductionRatio * satCalc);
                price -= price % 10;
                _priceDict[itemType] = price;
                int temp = (_priceDict[itemType]) * amount;
                _playerFunds._researchMoney += temp;
            }
        }
    }

    /// <summary>
    /// Unlike UpdateSatAndPriceNoSale, this returns the batch value (price × amount) rather than
    /// the unit price, and 0 for unregistered items.
    /// </summary>
    public int UpdateSatAndPriceResearchNoSale(string itemType, int amount, int depth = 0)
    {
        if (_dictOfItemTypeSaturations.ContainsKey(itemType))
        {
            List<string> _subMats = GetSubSaturatedMaterials(itemType, depth);
            foreach (string _subMatName in _subMats)
            {
                UpdateSatAndPriceResearchNoSale(_subMatName, amount, depth + 1);
            }

            Dictionary<string, Dictionary<int, int>> _itemTypeSaturationsSaved = new Dictionary<string, Dictionary<int, int>>();
            foreach (string _itemName in _dictOfItemTypeSaturations.Keys)
            {
                Dictionary<int, int> _subItemToSave = new Dictionary<int, int>();
                foreach (int _saturation in _dictOfItemTypeSaturations[_itemName].Keys)
                {
                    _subItemToSave.Add(_saturation, _dictOfItemTypeSaturations[_itemName][_saturation]);
                }
                _itemTypeSaturationsSaved.Add(_itemName, _subItemToSave);
            }
            foreach (int sat in _itemTypeSaturationsSaved[itemType].Keys)
            {
                _dictOfItemTypeSaturations[itemType][sat] += amount * GetSatMultInt(itemType);
                float satCalc = Mathf.Clamp((float)_dictOfItemTypeSaturations[itemType][sat] / _trueSaturationMax, 0, 1);

                int price = _orignalPriceDict[itemType] - (int)((_orignalPriceDict[itemType]) * _saturationReductionRatio * satCalc);
                price -= price % 10;
                _priceDict[itemType] = price;
                return price * amount;
            }
        }
        return 0;
    }

    void Update()
    {
        // Covers a timer that is already below zero without having counted down here; the flag
        // limits this to one activation.
        if (_levelTimeLimit < 0f && !_displayedFailure && !_completedGoals)
        {
            _missionFailGoalTrasformSelector.gameObject.SetActive(true);
            _missionStartGoalTrasformSelector.gameObject.SetActive(false);
            _displayedFailure = true;
        }
        if (!_completedGoals && _levelTimeLimit > 0f)
        {
            // The timer only runs while the goals are unmet; crossing zero on this frame shows the
            // fail panel and skips the goal check.
            _levelTimeLimit -= Time.deltaTime;
            if (_levelTimeLimit < 0f)
            {
                _missionFailGoalTrasformSelector.gameObject.SetActive(true);
                _missionStartGoalTrasformSelector.gameObject.SetActive(false);
                _displayedFailure = true;
            }
            else
            {
                // Starts true and is AND-ed with each goal below, so it stays true only if every
                // goal passes; with no revenue goal and no crate goals, the level succeeds on the
                // first frame.
                _completedGoals = true;

                int counter = 0;
                if (_revenueGoal > 0)
                {
                    // Compares the record weight sold, read from the PowerConsumerManager on the
                    // main camera, against the revenue target, and pushes the same value into goal
                    // bar 1.
                    _completedRevenueGoal = Camera.main.transform.GetComponent<PowerConsumerManager>()._recordWeightSold >= _revenueGoal;
                    _completedGoals = _completedRevenueGoal;

                    _goal1UI.UpdateGoalProgress(Camera.main.transform.GetComponent<PowerConsumerManager>()._recordWeightSold, _moneyGoalSuccess, true, false);
                    counter++;
                }
                // A crate goal's progress is the material's saturation count; the counter carries
                // on from the revenue goal, so crate goals fill the next free bar slots.
                foreach (string _materialName in _cratesWorthResourceGoals)
                {
                    if (_completedCratesWorthResourceGoalsValues.ContainsKey(_materialName))
                    {
                        foreach (int _marketVal in _dictOfItemTypeSaturations[_materialName].Keys)
                        {
                            // Passes when the count is at least the threshold, e.g. 120 ≥ 100.
                            _completedGoals = _completedGoals && !(_dictOfItemTypeSaturations[_materialName][_marketVal] < _completedCratesWorthResourceGoalsValues[_materialName]);

                            if (counter == 0)
                            {
                                _goal1UI.UpdateGoalProgress(_dictOfItemTypeSaturations[_materialName][_marketVal], _crateGoalSuccess, false, false);
                            }
                            else if (counter == 1)
                            {
                                _goal2UI.UpdateGoalProgress(_dictOfItemTypeSaturations[_materialName][_marketVal], _crateGoalSuccess, false, false);

                            }
                            else
                            {
                                _goal3UI.UpdateGoalProgress(_dictOfItemTypeSaturations[_materialName][_marketVal], _crateGoalSuccess, false, false);

                            }
                            counter++;
                        }
                    }
                }
                // The badge can be earned in the same frame as the mission, which selects the
                // medallion panel below.
                if (!_gotExtractorBadge)
                {
                    _gotExtractorBadge = Camera.main.transform.GetComponent<PowerConsumerManager>()._recordWeightSold >= _badgeRevenueGoal;
                }
                // Success is reported through CameraSteamManagerReference only when that component
                // and its manager exist and the PowerConsumerManager is not in forced easy mode.
                if (_completedGoals)
                {
                    if (_gotExtractorBadge) _missionSuccessMedalionGoalTrasformSelector.gameObject.SetActive(true);
                    else _missionSuccessGoalTrasformSelector.gameObject.SetActive(true);
                    if (Camera.main.transform.GetComponent<CameraSteamManagerReference>() != null)
                    {
                        if (!Camera.main.transform.GetComponent<PowerConsumerManager>()._forcedEasyMode)
                        {
                            if (Camera.main.transform.GetComponent<CameraSteamManagerReference>()._manager != null)
                            {
                                Camera.main.transform.GetComponent<CameraSteamManagerReference>()._manager.IncreaseMissionsAccomplished();
                                if (_gotExtractorBadge) Camera.main.transform.GetComponent<CameraSteamManagerReference>()._manager.IncreasedMedallionsAccomplished();
                            }
                        }
                    }
                }
            }
        }
        else if (_completedGoals && !_gotExtractorBadge)
        {
            // After success, the badge is checked each frame until reached; the flag then closes
            // this branch, so the medallion panel and its report happen once.
            if (!_gotExtractorBadge)
            {
                _gotExtractorBadge = Camera.main.transform.GetComponent<PowerConsumerManager>()._recordWeightSold >= _badgeRevenueGoal;
                if (_gotExtractorBadge)
                {
                    _missionSuccessMedalionGoalTrasformSelector.gameObject.SetActive(true);
                    if (Camera.main.transform.GetComponent<CameraSteamManagerReference>() != null)
                    {
                        if (!Camera.main.transform.GetComponent<PowerConsumerManager>()._forcedEasyMode)
                        {
                            if (Camera.main.transform.GetComponent<CameraSteamManagerReference>()._manager != null)
                            {
                                Camera.main.transform.GetComponent<CameraSteamManagerReference>()._manager.IncreasedMedallionsAccomplished();
                            }
                        }
                    }
                }
            }
        }
    }
}
