/*
 * Map resource node that adds itself to the market's resource list on Awake, carrying its item
 * type and amount taken.
 */
using UnityEngine;
using UnityEngine.UI;

public class Resource : MonoBehaviour
{
    public int _amountTaken = 0;
    private void Awake()
    {
        Camera.main.transform.GetComponent<MarketSaturation>()._mapResources.Add(this);
    }
    public string _singleItemType = string.Empty;
    public int _amountTakeMax = 100;
}
