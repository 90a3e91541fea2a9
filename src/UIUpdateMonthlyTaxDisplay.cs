/*
 * Each frame, shows the monthly tax as 8% of the total profit read from the camera's
 * PowerConsumerManager, rounded to a whole amount. It shows zero in forced easy mode or when
 * profit is negative.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUpdateMonthlyTaxDisplay : MonoBehaviour
{
    public Text _myElement;
    void Update()
    {
        float taxAmount = 0;
        if(Camera.main.transform.GetComponent<PowerConsumerManager>()._forcedEasyMode)
        {
            taxAmount = 0;
        }
        else
        {
            // For example, a total profit of 12,345 gives 987.6, which rounds to 988 and displays
            // as "$988".
            taxAmount = Mathf.Round(Camera.main.transform.GetComponent<PowerConsumerManager>()._totalProfit * .08f);
        }
        if (taxAmount < 0)
            taxAmount = 0;
        _myElement.text = "$" + taxAmount.ToString("N0");
    }
}
