/*
 * Each frame, shows the loaded ResearchDome's held research points with group separators; the text
 * keeps its last value while nothing is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIResearchDomePointDisplay : MonoBehaviour {
	public UIAcceptedResourcesLoader _myLoader;
	public Text _textDisplay;
	void Update () {
		if(_myLoader._myLoadedGO!=null){
			_textDisplay.text = _myLoader._myLoadedGO.transform.GetComponent<ResearchDome>()._heldResearchPoints.ToString("N0");
		}
	}
}
