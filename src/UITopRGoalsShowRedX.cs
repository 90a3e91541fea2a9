/*
 * On start, shows the red X when the main camera's MarketSaturation goals are not completed and
 * the level time limit is below zero.
 */
using UnityEngine;

public class UITopRGoalsShowRedX : MonoBehaviour {
	public GameObject _redX;
	void Start () {
		// Does nothing when there is no main camera. A time limit of exactly 0 does not show the
		// X.
		if(Camera.main != null){
			if(!Camera.main.transform.GetComponent<MarketSaturation>()._completedGoals){
				if(Camera.main.transform.GetComponent<MarketSaturation>()._levelTimeLimit < 0f){
					_redX.gameObject.SetActive(true);
				}
				
			}
		}
	}
}
