/*
 * Turns on best-fit sizing for every Text in the hierarchy under this transform, once for each
 * time _requestActivation is ticked.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Lets Update run in the editor, so the flag works without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class UISetAllTextBestFit : MonoBehaviour {
	public bool _requestActivation;
	void Update(){
		if(_requestActivation){
			_requestActivation = false;
			SetBestFit(transform);
		}
	}

	void SetBestFit(Transform someT){
		foreach(Transform child in someT){
			SetBestFit(child);
		}
		Text compT = someT.GetComponent<Text>();
		if(compT != null){
			int curMaxSize = compT.fontSize;
			compT.resizeTextForBestFit = true;
			compT.resizeTextMaxSize = curMaxSize;
			// For example, a fontSize of 14 gives a maximum size of 14 and a minimum of
			// floor(4.67) = 4.
			compT.resizeTextMinSize = (int)(Mathf.Floor(curMaxSize / 3f));
		}
	}
}
