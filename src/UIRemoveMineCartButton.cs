/*
 * On click, calls TrainReduceCount on the cached object's TrackIDHolder and plays the sell sound
 * when it holds any trains, or plays the refusal sound when it holds none. With no cached object
 * nothing happens.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRemoveMineCartButton : UIButtonGeneral {
	public UIAcceptedResourcesLoader _loader;
	
	public override void OnMouseClickBehavior(){
		if(_loader._cachedGO!=null){
			if(_loader._cachedGO.transform.GetComponent<TrackIDHolder>()._containedTrains.Count>0){
				_loader._cachedGO.transform.GetComponent<TrackIDHolder>().TrainReduceCount();
				
				SellNoise();
			}
			else{
				CantDoNoise();
			}
		}
		
	}
}
