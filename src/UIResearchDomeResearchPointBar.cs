/*
 * Each frame, fills the inherited bar with the loaded ResearchDome's research count against its
 * held box maximum, as integers.
 */
using UnityEngine;

public class UIResearchDomeResearchPointBar : UIBarGrowGeneral {
	void Update () {
		if(_myLoader._myLoadedGO!=null){
			ApplyGrowInt(_myLoader._myLoadedGO.GetComponent<ResearchDome>().GetResearchCount(), _myLoader._myLoadedGO.GetComponent<ResearchDome>()._heldResearchBoxMax, 1);
		}
	}
}
