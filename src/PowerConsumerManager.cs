/*
 * Runs the weekly billing cycle on the main camera. Buildings register per-object running costs
 * here, and PowerConsumer and PowerConsumerWireless change _currentRunningCost together with
 * _transformToCostDict. FixedUpdate counts down a week of _timeToCharge seconds. At zero it
 * charges running cost plus a profit-based tax through one of two charge methods, each of which
 * computes tax first, and then restarts the countdown. Every fourth week the charge also rolls the
 * month: it pushes figures into capped rolling lists of crates, revenue and costs, which
 * SetCurrent3MonthCratesSold, RevenueSum and CostsSum read back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerConsumerManager : MonoBehaviour
{
    [HideInInspector]
    public int _currentRunningCost;

    [HideInInspector]
    public int _weeklyNoBonusIncome;

    private int _weeklyPowerCosts;
    private float _reboundingToHighMultiple = 2f;
    private float _percentweeklyIncrease = 0.05f;
    private int _recordHighProfit;
    private float _percentWeeklyDecrease = 0.05f;

    private int _target0Rate;
    private int _targetRecordHighRate;

    private int _currentTaxValue;
    private int _recordHighTaxValue;

    private bool _previouslyPositiveProfit;

    private bool _reboundingToHigh;
    private int _lowestEverProfit;

    // keep track of profits and profit changes
    public int _totalProfit;
    private int _pastWeeksProfitsMaxLength = 10;
    private List<int> _pastWeeksProfits = new List<int>();
    private int _pastWeeksNegativeProfitsMaxLength = 8;
    private List<int> _pastWeeksNegativeProfits = new List<int>();

    private PlayerMoney _playerFunds;

    /// <summary>
    /// Cost per building, keyed by transform instance ID; callers adjust _currentRunningCost with
    /// every change so that the total matches the sum of the values.
    /// </summary>
    public Dictionary<int, int> _transformToCostDict = new Dictionary<int, int>();
    public int _monthsCounted;

    public int _weeklyRunningCostAccumulation;
    public int _previousMonthRunningCost;
    public int _previousMonthRevenue;
    public int _previousMonthCratesSold;

    public int _currentMonthRevenue;
    public int _currentMonthCratesSold;

    /// <summary>
    /// Seconds left in the current week, decremented each physics step and reset to _timeToCharge
    /// after a charge.
    /// </summary>
    public float _currentCountdown = 50f;
    private float _timeToCharge = 50f;

    public int _weeksCounted;
    public List<int> _previous2MonthsWeightOutput = new List<int>();
    public int _current3MonthCratesSold;

    public int _recordWeightSold;

    public List<int> _previous6MonthRevenue = new List<int>();
    public List<int> _previous6MonthsPowerAndTaxes = new List<int>();

    public bool _forcedEasyMode;

    /// <summary>
    /// Starts at 0, so an empty list or all-negative profits return 0.
    /// </summary>
    private int HighestValue()
    {
        int highest = 0;
        foreach (var value in _pastWeeksProfits)
        {
            if (value > highest)
            {
                highest = value;
            }
        }

        return highest;
    }

    private int LowestValue()
    {
        // An empty list returns Int32.MaxValue.
        int lowest = Int32.MaxValue;
        foreach (var value in _pastWeeksProfits)
        {
            if (value < lowest)
            {
                lowest = value;
            }
        }

        return lowest;
    }

    private int AveragePastWeeksProfits()
    {
        if (_pastWeeksProfits.Count > 0)
        {
            int sum = 0;
            foreach (var value in _pastWeeksProfits)
            {
                sum += value;
            }

            // Integer division truncates toward zero: profits 5 and -8 average to -3/2 = -1.
            return sum / _pastWeeksProfits.Count;
        }

        return 0;
    }

    /// <summary>
    /// Keeps at most 10 weeks, dropping the oldest at index 0 once full.
    /// </summary>
    private void AddProfitToProfits(int value)
    {
        if (_pastWeeksProfits.Count < _pastWeeksProfitsMaxLength)
        {
            _pastWeeksProfits.Add(value);
        }
        else
        {
            _pastWeeksProfits.RemoveAt(0);
            _pastWeeksProfits.Add(value);
        }
    }

    private int AveragePastWeeksNegativeProfits()
    {
        if (_pastWeeksNegativeProfits.Count > 0)
        {
            int sum = 0;
            foreach (var value in _pastWeeksNegativeProfits)
            {
                sum += value;
            }

            return sum / _pastWeeksNegativeProfits.Count;
        }

        return 0;
    }

    private void AddProfitToNegativeProfits(int value)
    {
        if (_pastWeeksNegativeProfits.Count < _pastWeeksNegativeProfitsMaxLength)
        {
            _pastWeeksNegativeProfits.Add(value);
        }
        else
        {
            _pastWeeksNegativeProfits.RemoveAt(0);
            _pastWeeksNegativeProfits.Add(value);
        }
    }

    public int GetCurrentTaxValue()
    {
        return _currentTaxValue;
    }

    public void SetCurrentTaxValue(int value)
    {
        _currentTaxValue = value;
    }

    private void CalculateTaxationValues()
    {
        // Adds this week's income minus running cost and the tax from the previous charge to the
        // cumulative profit, before the new tax is set.
        _totalProfit += _weeklyNoBonusIncome - _currentRunningCost - _currentTaxValue;
        if (_forcedEasyMode)
        {
            _currentTaxValue = 0;
        }
        else
        {
            float variableRate = 0;
            if (_totalProfit >= 2000000)
            {
                variableRate = Mathf.Lerp(0f, .02f, ((float)_totalProfit - 2000000) / 12000000f);
                variableRate = 0;
            }

            // Tax is 2% of cumulative profit, rounded up: 150,000 gives 3,000. A negative total
            // comes out negative and is then raised to 0 below.
            _currentTaxValue = Mathf.CeilToInt((float)_totalProfit * (.02f + variableRate));
        }

        if (_currentTaxValue < 0)
        {
            _currentTaxValue = 0;
        }
    }

    public float GetWeekLength()
    {
        return _timeToCharge;
    }

    void Awake()
    {
        _playerFunds = Camera.main.GetComponent<PlayerMoney>();
    }

    private void ChargePlayer()
    {
        _playerFunds._money -= _currentRunningCost;
        _previousMonthRunningCost = _currentRunningCost;

        _previousMonthCratesSold = _currentMonthCratesSold;
        _previousMonthRevenue = _currentMonthRevenue;

        _currentMonthCratesSold = 0;
        _currentMonthRevenue = 0;
    }

    void ChargePlayerNoMonthChange()
    {
        _playerFunds._doingMonthlyCharge = true;
        CalculateTaxationValues();
        _weeklyNoBonusIncome = 0;

        // The charge drops the last digit of cost plus tax, so 347 charges 340, and the same
        // amount accumulates toward the month's total.
        _playerFunds._money -= _currentRunningCost + _currentTaxValue - (_currentRunningCost + _currentTaxValue) % 10;
        _weeklyRunningCostAccumulation += _currentRunningCost + _currentTaxValue - (_currentRunningCost + _currentTaxValue) % 10;
    }

    void ChargePlayerMonthChange()
    {
        _playerFunds._doingMonthlyCharge = true;
        CalculateTaxationValues();
        _weeklyNoBonusIncome = 0;

        _playerFunds._money -=  _currentRunningCost + _currentTaxValue - (_currentRunningCost + _currentTaxValue) % 10;
        // The month's cost is the three earlier weekly charges plus this one, each rounded down to
        // tens in the same way.
        _previousMonthRunningCost = _weeklyRunningCostAccumulation + (_currentRunningCost + _currentTaxValue - (_currentRunningCost + _currentTaxValue) % 10);

        AddTo6MonthPowerAndTaxes(_previousMonthRunningCost);

        _previousMonthCratesSold = _currentMonthCratesSold;
        // Keeps only the last two months of crate counts, which feed the rolling three-month
        // total.
        if (_previous2MonthsWeightOutput.Count == 2)
        {
            _previous2MonthsWeightOutput.RemoveAt(0);
            _previous2MonthsWeightOutput.Add(_previousMonthCratesSold);
        }
        else if (_previous2MonthsWeightOutput.Count < 2)
        {
            _previous2MonthsWeightOutput.Add(_previousMonthCratesSold);
        }

        _previousMonthRevenue = _currentMonthRevenue;
        AddTo6MonthRevenue(_previousMonthRevenue);

        _currentMonthCratesSold = 0;
        _currentMonthRevenue = 0;

        _weeklyRunningCostAccumulation = 0;
        _weeksCounted = 0;
        _monthsCounted++;
    }

    void FixedUpdate()
    {
        if (_currentCountdown > 0f)
        {
            _currentCountdown -= Time.fixedDeltaTime;
        }
        else
        {
            // Weeks one to three charge only; the fourth rolls the month, which resets
            // _weeksCounted to 0.
            _weeksCounted += 1;
            if (_weeksCounted >= 4)
            {
                ChargePlayerMonthChange();
            }
            else
            {
                ChargePlayerNoMonthChange();
            }
            _currentCountdown = _timeToCharge;
        }
        // Runs every physics step, so the three-month total and the record include crates sold so
        // far this month.
        SetCurrent3MonthCratesSold();
    }

    private void SetCurrent3MonthCratesSold()
    {
        _current3MonthCratesSold = 0;
        // Current month plus the two stored months: 40 now with 120 and 90 stored gives 250, which
        // replaces _recordWeightSold if higher.
        _current3MonthCratesSold = _currentMonthCratesSold;

        foreach (var value in _previous2MonthsWeightOutput)
        {
            _current3MonthCratesSold += value;
        }

        if (_current3MonthCratesSold > _recordWeightSold)
        {
            _recordWeightSold = _current3MonthCratesSold;
        }
    }

    /// <summary>
    /// Rolling six-month list; the oldest entry at index 0 drops off once six are held.
    /// </summary>
    public void AddTo6MonthRevenue(int value)
    {
        if (_previous6MonthRevenue.Count == 6)
        {
            _previous6MonthRevenue.RemoveAt(0);
        }
        _previous6MonthRevenue.Add(value);
    }

    public void AddTo6MonthPowerAndTaxes(int value)
    {
        if (_previous6MonthsPowerAndTaxes.Count == 6)
        {
            _previous6MonthsPowerAndTaxes.RemoveAt(0);
        }
        _previous6MonthsPowerAndTaxes.Add(value);
    }

    public int RevenueSum(int requestedSumCount)
    {
        int revenueTotal = 0;

        // Walks back from the newest entry for requestedSumCount entries, stopping at index 0:
        // with 6 entries a request of 3 sums indices 5, 4 and 3. A larger request sums everything,
        // and zero or less sums nothing.
        for (int offset = _previous6MonthRevenue.Count - 1; offset > _previous6MonthRevenue.Count - 1 - requestedSumCount && offset > -1; offset--)
        {
            revenueTotal += _previous6MonthRevenue[offset];
        }

        return revenueTotal;
    }

    public int CostsSum(int requestedSumCount)
    {
        int costsTotal = 0;
        // The stop bound is taken from the revenue list's count; both lists receive one entry
        // together on each month change in ChargePlayerMonthChange.
        for (int offset = _previous6MonthsPowerAndTaxes.Count - 1; offset > _previous6MonthRevenue.Count - 1 - requestedSumCount && offset > -1; offset--)
        {
            costsTotal += _previous6MonthsPowerAndTaxes[offset];
        }

        return costsTotal;
    }
}
