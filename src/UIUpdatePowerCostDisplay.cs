using UnityEngine;
using UnityEngine.UI;

public class UIUpdatePowerCostDisplay : MonoBehaviour
{
    public Text _myElement;

    // Update is called once per frame
    void Update()
    {
        // The running cost is multiplied by four to give the amount per month shown, in whole
        // dollars.
        _myElement.text = "$" + (Camera.main.transform.GetComponent<PowerConsumerManager>()._currentRunningCost*4).ToString("N0");
    }
}
