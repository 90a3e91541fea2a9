/*
 * Lets the player claim research from the loaded ResearchDome. Each frame the background alpha
 * marks readiness: full once the research count reaches the minimum claim amount, half below it.
 * Hover and click both compare that alpha with 0.6, so they follow whatever Update last set. While
 * nothing is loaded, Update leaves the colour unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIResearchDomeClaimButton : UIButtonGeneral {
	public Image _backImage;
	public UIAcceptedResourcesLoader _myLoader;
	void Update () {
		if(_myLoader._myLoadedGO!=null){
			ResearchDome rd = _myLoader._myLoadedGO.transform.GetComponent<ResearchDome>();
			if(rd.GetResearchCount() >= rd._heldResearchMinBoxClaimAmount){
				_backImage.color = new Color(0.73f, 1f, 1f, 1f);
			}
			else{
				_backImage.color = new Color(0.73f, 1f, 1f, 0.5f);
			}
		}
	}
	public override void OnMouseEnterBehavior(){
		if(_backImage.color.a>0.6f){//so it can't highlight half alpha
			_highlight.enabled = true;
		}
	}
	public override void OnMouseExitBehavior(){
		_highlight.enabled = false;
	}
	public override void OnMouseClickBehavior(){
		if(_backImage.color.a>0.6f){//so it can't be pressed/do action half alpha
			if(_myLoader._myLoadedGO!=null){
				_highlight.enabled = false;
				_myLoader._myLoadedGO.GetComponent<ResearchDome>().PlayerClaimResearch();
				SelectNoise();
			}
		}
		else{
			CantDoNoise();
		}
	}
}
