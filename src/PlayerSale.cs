/*
 * Reports sales to the MarketSaturation component on the main camera and does nothing when that
 * component is absent.
 */
using UnityEngine;
using UnityEngine.UI;
using S_Inventory;

public class PlayerSale : MonoBehaviour {
    public void Sale(Transform item)
    {
        // Only a Box that holds an item with a non-empty type counts, and it is reported as one
        // unit.
        Box itemAsBox = item.GetComponent<Box>();
        if (itemAsBox != null)
        {
            if (itemAsBox._hasItem)
            {
                if (itemAsBox._itemType != string.Empty)
                {
                    MarketSaturation _marketSaturation = Camera.main.GetComponent<MarketSaturation>();
                    if (_marketSaturation != null)
                    {
                        _marketSaturation.UpdateSatAndPrice(itemAsBox._itemType, 1, 0);
                    }
                }
            }
        }
    }

    public void RawSale(string itemType, int itemAmount)
    {
        MarketSaturation _marketSaturation = Camera.main.GetComponent<MarketSaturation>();
        if (_marketSaturation != null)
        {
            // The amount is passed through unchanged; both methods here pass 0 as the third
            // argument.
            _marketSaturation.UpdateSatAndPrice(itemType, itemAmount, 0);
        }
    }


}
