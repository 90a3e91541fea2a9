/*
 * Each frame, feeds the loaded Refiner's progress to the inherited bar: elapsed work (buildTime
 * minus workTime) out of buildTime, or a fixed 0 of 1 once workTime is zero or less.
 */
using UnityEngine;

public class UIRefinerBarGrow : UIBarGrowGeneral {
	
	void Update () {
		if(_myLoader._myLoadedGO!=null){
				if(_myLoader._myLoadedGO.GetComponent<Refiner>()._workTime<=0){
					ApplyGrowFloat(0, 1, 1);
				}
				else{
					// E.g. buildTime 10 and workTime 4 give 6 of 10.
					ApplyGrowFloat(_myLoader._myLoadedGO.GetComponent<Refiner>()._buildTime-_myLoader._myLoadedGO.GetComponent<Refiner>()._workTime, _myLoader._myLoadedGO.GetComponent<Refiner>()._buildTime, 1);
				}
		}
	}
}
