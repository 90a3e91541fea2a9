/*
 * Shows each resource's current market price and saturation, and reorders the resource rows by
 * price every frame. Awake records the slot positions of the children. UpdatePlacementsAndArrows
 * then reads price and saturation from the camera's MarketSaturation, fills each row's text,
 * colour and arrow, and builds a descending price list with rows grouped per price. Finally, rows
 * are moved into the recorded slots in that order.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class UILoadSaturation : MonoBehaviour {
//Variables set externally:
	public Sprite _lowSaturationArrow;
	public Sprite _mediumSaturationArrow;
	public Sprite _highSaturationArrow;

	public Color _zeroSaturationTextColor;
	public Color _lowSaturationTextColor;
	public Color _mediumSaturationTextColor;
	public Color _highSaturationTextColor;

	public float _lowSaturationThreshold;
	public float _mediumSaturationThreshold;
	public float _highSaturationThreshold;
	
//Variables set internally:
	Dictionary<int, Vector3> _orderToPosition = new Dictionary<int, Vector3>();
	/// <summary>
	/// Maps each price to the rows at that price, kept in descending _alphabeticOrderValue order.
	/// </summary>
	Dictionary<int, List<Transform>> _priceToTransform = new Dictionary<int, List<Transform>>();
	/// <summary>
	/// Holds the distinct prices in descending order.
	/// </summary>
	List<int> _priceOrder = new List<int>();
	
//Code:
	void Awake(){
		int index = 0;
		foreach (Transform child in this.transform) {
			if(index > 0)
				_orderToPosition.Add (index, child.transform.localPosition);
			++index;
		}

		this.UpdatePlacementsAndArrows ();
	}

	/// <summary>
	/// Keeps priceOrderList descending with each price listed once. A new price goes before the
	/// first smaller entry that follows a larger one, and an equal price is never added again.
	/// Example: [50, 30] with 40 becomes [50, 40, 30], while adding 30 leaves it unchanged.
	/// </summary>
	void InsertValueInListAndDict(List<int> priceOrderList, Dictionary<int, List<Transform>> priceToTransform, int price, Transform t){
		if(priceOrderList.Count == 0){
			priceOrderList.Add (price);
		}
		else{
			bool inserted = false;
			for(int i = 0; i < priceOrderList.Count; i++){
				if(price > priceOrderList[i]){
					if(i == 0){
						inserted = true;
						priceOrderList.Insert (i, price);
						break;
					}
					else{
						if(price < priceOrderList[i - 1]){
							inserted = true;
							priceOrderList.Insert (i, price);
							break;
						}
					}
				}
			}
			if(!inserted){
				// A price below every entry is appended at the end.
				if(priceOrderList[priceOrderList.Count - 1] > price){
					priceOrderList.Add (price);
				}
			}
		}
		
		if(priceToTransform.ContainsKey(price)){
			bool inserted = false;
			// A row sharing a price goes before the first row with a smaller
			// _alphabeticOrderValue. Rows with equal values go after.
			for(int i = 0; i < priceToTransform[price].Count; i++){
				if(t.GetComponent<UIMarketSaturationResourceTag>()._alphabeticOrderValue > priceToTransform[price][i].GetComponent<UIMarketSaturationResourceTag>()._alphabeticOrderValue){
					inserted = true;
					priceToTransform[price].Insert(i, t);
					break;
				}
			}
			if(!inserted){
				priceToTransform[price].Add (t);
			}
		}
		else{
			List<Transform> newOrderedTransformList = new List<Transform>();
			newOrderedTransformList.Add (t);
			priceToTransform.Add (price, newOrderedTransformList);
		}
	}

	void UpdatePlacementsAndArrows(){
		// Both orderings are rebuilt from scratch on each call, so rows move as prices change.
		this._priceToTransform.Clear ();
		this._priceOrder.Clear ();
		MarketSaturation marketSaturation = Camera.main.transform.GetComponent<MarketSaturation> ();
		foreach (Transform child in this.transform) {
			UIMarketSaturationResourceTag marketSaturationResourceTag = child.transform.GetComponent<UIMarketSaturationResourceTag>();
			if(marketSaturationResourceTag != null){
				float percentSaturation;
				int currentPrice;
				marketSaturation.GetCurrentSaturationAndPrice(marketSaturationResourceTag._resourceTag, out percentSaturation, out currentPrice);
				// Converts saturation into a percentage using the reduction ratio. For example,
				// saturation 0.2 with ratio 0.5 gives (0.8 / 0.5) * 100 - 100 = 60, shown as 60%.
				percentSaturation = (1.0f - percentSaturation) / (1.0f - marketSaturation._saturationReductionRatio);
				percentSaturation = percentSaturation * 100.0f - 100.0f;

				this.InsertValueInListAndDict (this._priceOrder, this._priceToTransform, currentPrice, child);
				// The custom format 0,0 adds group separators, so 1234 shows as $1,234.
				child.transform.GetChild (0).GetComponent<Text>().text = "$" + currentPrice.ToString("0,0");
				child.transform.GetChild(0).GetChild(0).localPosition = new Vector3(child.transform.GetChild (0).GetChild(0).localPosition.x, -6.0f, 0);

				// Values of 1% or less, and every Ash row, take the dash branch with the arrow
				// hidden.
				if(percentSaturation > 1.0f && marketSaturationResourceTag._resourceTag != "Ash"){
					if(child.transform.GetChild (0).GetChild(1).GetComponent<Image>().enabled == false){
						child.transform.GetChild (0).GetChild(1).GetComponent<Image>().enabled = true;
					}
					// Values below the low threshold get the low colour and arrow, and values
					// strictly between low and medium get the medium ones. All other values get
					// the high ones.
					if(percentSaturation < this._lowSaturationThreshold){
						child.transform.GetChild (0).GetChild(0).GetComponent<Text>().color = this._lowSaturationTextColor;
						child.transform.GetChild (0).GetChild(0).GetComponent<Text>().text = percentSaturation.ToString("N0") + "%";
						child.transform.GetChild (0).GetChild(1).GetComponent<Image>().sprite = this._lowSaturationArrow;
					}
					else if(percentSaturation > this._lowSaturationThreshold && percentSaturation < this._mediumSaturationThreshold){
						child.transform.GetChild (0).GetChild(0).GetComponent<Text>().color = this._mediumSaturationTextColor;
						child.transform.GetChild (0).GetChild(0).GetComponent<Text>().text = percentSaturation.ToString("N0") + "%";
						child.transform.GetChild (0).GetChild(1).GetComponent<Image>().sprite = this._mediumSaturationArrow;
					}
					else{
						child.transform.GetChild (0).GetChild(0).GetComponent<Text>().color = this._highSaturationTextColor;
						child.transform.GetChild (0).GetChild(0).GetComponent<Text>().text = percentSaturation.ToString("N0") + "%";
						child.transform.GetChild (0).GetChild(1).GetComponent<Image>().sprite = this._highSaturationArrow;
					}
				}
				else{
					child.transform.GetChild(0).GetChild(0).localPosition = new Vector3(child.transform.GetChild (0).GetChild(0).localPosition.x, 0.0f, 0);
					child.transform.GetChild(0).GetComponent<Text>().color = Color.white;
					child.transform.GetChild (0).GetChild(0).GetComponent<Text>().color = this._zeroSaturationTextColor;
					child.transform.GetChild (0).GetChild(0).GetComponent<Text>().text = "-";
					child.transform.GetChild (0).GetChild(0).GetComponent<Text>().fontSize = 70;
					child.transform.GetChild (0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
					child.transform.GetChild (0).GetChild(0).GetComponent<RectTransform>().localPosition = new Vector3(-121.3f, 11.0f, 0.0f);
					child.transform.GetChild (0).GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(1.3f, 0.9f, 1.0f);
					if(child.transform.GetChild (0).GetChild(1).GetComponent<Image>().enabled == true){
						child.transform.GetChild (0).GetChild(1).GetComponent<Image>().enabled = false;
					}
				}
			}
		}

		// Slots start at 1 to match _orderToPosition, so the highest price takes slot 1.
		int priceOrderIndex = 1;
		foreach(int price in _priceOrder){
			foreach(Transform t in _priceToTransform[price]){
				t.transform.localPosition = this._orderToPosition[priceOrderIndex];
				++priceOrderIndex;
			}
		}
	}
	
	public void Update(){
		// Runs every frame, so placements and arrows follow price changes without any event.
		this.UpdatePlacementsAndArrows ();
	}	
}
