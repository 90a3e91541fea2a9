/*
 * Holds a stored item count, a capacity, an item type and a reset-on-empty flag.
 */
using UnityEngine;

public class MainStorageContainer : MonoBehaviour
{
	public int _itemAmount;

	public bool _resetItemTypeOnEmpty = true;

	public string _singleItemType = "ore";

	public int _maxItemAmount = 3;
}
