/*
 * Holds the player's cash and research funds behind properties whose setters add side effects. A
 * cash change starts a flying-money animation on one of two UICashFlyParent objects, and a
 * research increase adds to a running total. Callers set _doingMonthlyCharge or
 * _doingObjectDeletion just before assigning _money to choose where the animation appears.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerMoney : MonoBehaviour
{
    public bool _doingMonthlyCharge;
    public bool _doingObjectDeletion;
    public UICashFlyParent _cashFlyParent; //just happens to be where we do the cash fly
    public UICashFlyParent _cashFlyAtMouseParent;
    public int _Money;
    private int _ResearchMoney;
    public int _allTimeRevenue;
    public int _totalResearchMoneyAccumulated;



    public int _money
    {
        get
        {
            return _Money;
        }
        set
        {
            //if negative, turn on cash fly
            if (value - _Money < 0)
            {
                if (_doingMonthlyCharge)
                {
                    _doingMonthlyCharge = false;
                    _cashFlyParent.TurnOnCashFly(value - _Money);
                }
                else
                {
                    _cashFlyAtMouseParent.TurnOnCashFlyAtMouse(value - _Money);
                }
                    
            }
            else if (value - _Money > 0)
            {
                // Gains from deletions fly from the mouse; this setter reads _doingObjectDeletion
                // but does not clear it.
                if (_doingObjectDeletion)
                {
                    _cashFlyAtMouseParent.TurnOnCashFlyAtMouse(value - _Money);
                }
                else
                {
                    _cashFlyParent.TurnOnCashFly(value - _Money);
                }
            }

            _Money = value;
        }
    }

    public int _researchMoney
    {
        get
        {
            return _ResearchMoney;
        }
        set
        {
            //if positive increase, raise totalMoneyAccumulated
            if (value > _ResearchMoney)
            {
                _totalResearchMoneyAccumulated += value - _ResearchMoney;
            }

            _ResearchMoney = value;
        }

    }
}
