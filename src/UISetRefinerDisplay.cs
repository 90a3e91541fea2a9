/*
 * Each frame, shows the loaded refiner's current box and its refine result in two resource
 * displays. Nothing changes while no object is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISetRefinerDisplay : MonoBehaviour {
	public UIResourceDisplay _workingOnDisplay;
	public UIResourceDisplay _resultDisplay;

	public UIAcceptedResourcesLoader _loader;

	void Update () {
		if(_loader._myLoadedGO != null){
			_workingOnDisplay.SetActiveResource(_loader._myLoadedGO.transform.GetComponent<Refiner>().GetBoxWorkingOn());
			_resultDisplay.SetActiveResource(_loader._myLoadedGO.transform.GetComponent<Refiner>().GetRefineResult());
		}
	}
}
