/*
 * Shared holder for the selected refiner recipe's highlight Image, which each recipe button swaps
 * on selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRefinerRecipeSelectionCache : MonoBehaviour {	
	public Image _selectionHighlightCache;
}
