using UnityEngine;

//hover copy that comes up for destroy UI, which shows the cash it would generate

public class PlayerSelectionDestroyHover : MonoBehaviour
{

	/// <summary>
	/// The price is accepted but not used.
	/// </summary>
	public void SetSalePrice(int price)
    {
    }
}
