/*
 * Buys the research tier selected by a UIResearchButton. On a successful AttemptIncrease it plays
 * a sound and asks the UIAutoSelectUpgrade two parents up to select anew for that research type.
 * Each frame it tints white when purchase is possible, grey otherwise; hover highlights only then.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIResearchBuyButton : UIButtonGeneral {
	public Image _greyOutButton;
	public UIResearchButton _selectedButton;
	public Text _description;
	public Text _selectedButtonCostField;
	
	
	public override void OnMouseClickBehavior(){
		if(_selectedButton!=null && _selectedButton.AttemptIncrease()==true){
			SelectNoise();
			this.transform.parent.parent.GetComponent<UIAutoSelectUpgrade>().ForceSelectNew(_selectedButton._researchType);
		}
	}
	void Update () {
		if(_selectedButton!=null){
			if(_selectedButton.IncreasePossible()){
				_greyOutButton.color = new Color(1f, 1f, 1f, 1f);
			}
			else{
				_greyOutButton.color = new Color(0.57f, 0.57f, 0.57f, 1f);
			}
		}
	}
	public override void OnMouseEnterBehavior(){
		if(_selectedButton!=null && _selectedButton.IncreasePossible()){
			_highlight.enabled = true;
			if(_onMouseEnterGameobject!=null){
				_onMouseEnterGameobject.gameObject.SetActive(true);
			}
		}
	}
}
