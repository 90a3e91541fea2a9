/*
 * Each frame, mirrors the combiner held by the UIAcceptedResourcesLoader into this panel. It shows
 * the amounts of both inputs and of the output as text, and sets the resource icon for each of the
 * three slots. Every amount is written to a fore Text, and the matching back Text copies that
 * string. Nothing changes while the loader has no loaded object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISetCombinerDisplay : MonoBehaviour {
	public UIResourceDisplay _combineElement1;
	public UIResourceDisplay _combineElement2;
	public UIResourceDisplay _combineResult;

	public UIAcceptedResourcesLoader _loader;

	public Text _combineElement1AmountFore;
	public Text _combineElement1AmountBack;
	public Text _combineElement2AmountFore;
	public Text _combineElement2AmountBack;

	public Text _combineResultFore;	
	public Text _combineResultBack;
	public void LoadDisplay(){
		if(_loader._myLoadedGO != null){
			_combineElement1AmountFore.text = _loader._myLoadedGO.transform.GetComponent<Combiner>().GetInput1ContentAmount().ToString();
			_combineElement1AmountBack.text = _combineElement1AmountFore.text;

			_combineElement2AmountFore.text = _loader._myLoadedGO.transform.GetComponent<Combiner>().GetInput2ContentAmount().ToString();
			_combineElement2AmountBack.text = _combineElement2AmountFore.text;

			_combineResultFore.text = _loader._myLoadedGO.transform.GetComponent<Combiner>()._output._ItemAmount.ToString() ;
			_combineResultBack.text = _combineResultFore.text;

			_combineElement1.SetActiveResource(_loader._myLoadedGO.transform.GetComponent<Combiner>().GetInput1Content());
			_combineElement2.SetActiveResource(_loader._myLoadedGO.transform.GetComponent<Combiner>().GetInput2Content());
			
			_combineResult.SetActiveResource(_loader._myLoadedGO.transform.GetComponent<Combiner>().GetOutputResult());
		}
	}
	void Update () {
		LoadDisplay();
	}
}
