/*
 * Switches on an item name; the only case, "Function Test", does nothing.
 */
using UnityEngine;

public class ItemFunctionsOnPlayer : MonoBehaviour {
    public void ActivateFunction(string itemBeingActivated)
    {
        switch (itemBeingActivated)
        {
            case "Function Test":
                break;
        }

    }
}
