/*
 * Each frame, fills the inherited bar with the loaded ResearchDome's current conversion time out
 * of its total.
 */
using UnityEngine;

public class UIResearchDomeProccessingBar : UIBarGrowGeneral {
	void Update () {
		if(_myLoader._myLoadedGO!=null){
			ApplyGrowFloat(_myLoader._myLoadedGO.GetComponent<ResearchDome>()._currentConversionTime, _myLoader._myLoadedGO.GetComponent<ResearchDome>()._conversionTimeTotal, 1f);
		}
	}
}
