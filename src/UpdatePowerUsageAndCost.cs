/*
 * Fills in price labels once, when the object starts. Power usage is shown as a monthly dollar
 * cost, taken from whichever power consumer reference is set. The purchase cost is read from the
 * PlayerSelectionAndHover reference.
 */
using UnityEngine;
using UnityEngine.UI;


public class UpdatePowerUsageAndCost : MonoBehaviour
{
    public Text _powerUsageText;
    public Text _purchaseCostText;
    public PowerConsumer _myPC;
    public PowerConsumerWireless _myPCWireless;
    public FactoryPowerConsumer _myFacPC;
    public PlayerSelectionAndHover _myPSH;


    void Start()
    {
        if (_powerUsageText != null && _myPC != null)
        {
            // A consume amount of 25 gives "$100". The same ×4 scaling appears in the other
            // power-cost display.
            _powerUsageText.text = "$" + (_myPC._consumeAmount * 4).ToString("N0");
            // The suffix is added only when the root CanvasLoader's translation dictionary has a
            // "Per Month" entry. Otherwise the label stays as the bare amount.
            if (transform.root.GetComponent<CanvasLoader>()._translationDict.ContainsKey("Per Month"))
                _powerUsageText.text += " " + transform.root.GetComponent<CanvasLoader>()._translationDict["Per Month"];
        }
        if (_powerUsageText != null && _myPCWireless != null)
        {
            _powerUsageText.text = "$" + (_myPCWireless._consumeAmount * 4).ToString("N0");
            if (transform.root.GetComponent<CanvasLoader>()._translationDict.ContainsKey("Per Month"))
                _powerUsageText.text += " " + transform.root.GetComponent<CanvasLoader>()._translationDict["Per Month"];
        }
        // If more than one consumer is assigned, each later block overwrites the text of the
        // earlier ones. In that case the factory consumer wins.
        if (_powerUsageText != null && _myFacPC != null)
        {
            _powerUsageText.text = "$" + (_myFacPC._consumeAmount * 4).ToString("N0");
            if (transform.root.GetComponent<CanvasLoader>()._translationDict.ContainsKey("Per Month"))
                _powerUsageText.text += " " + transform.root.GetComponent<CanvasLoader>()._translationDict["Per Month"];
        }
        if (_purchaseCostText != null && _myPSH != null)
        {
            // Unlike the power label, this one gets no "$" prefix.
            _purchaseCostText.text = _myPSH._purchaseAmount.ToString("N0");
        }
    }
}
