/*
 * Each frame, reads money figures from the PlayerMoney and PowerConsumerManager components on the
 * main camera and writes them into four UI Text fields with a "$" prefix. The "N" format gives
 * group separators and two decimal places.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUpdateFinances : MonoBehaviour
{
    public Text _allTimeRevenue;
    public Text _previousMonthRevenue;
    public Text _previousMonthPowerCost;
    public Text _previousMonthCratesSold;

    void Update()
    {
        _allTimeRevenue.text = "$" + Camera.main.transform.GetComponent<PlayerMoney>()._allTimeRevenue.ToString("N");
        _previousMonthRevenue.text = "$" + Camera.main.transform.GetComponent<PowerConsumerManager>()._previousMonthRevenue.ToString("N");
        _previousMonthPowerCost.text = "$" + Camera.main.transform.GetComponent<PowerConsumerManager>()._previousMonthRunningCost.ToString("N");
        _previousMonthCratesSold.text = "$" + Camera.main.transform.GetComponent<PowerConsumerManager>()._previousMonthCratesSold.ToString("N");
    }

}
