/*
 * Each frame, rebuilds a row of resource icons for the loaded ResearchDome. All children are
 * hidden first. Each researched item then takes the first hidden child, which shows that resource
 * and, in its last child's Text, its count. Items beyond the child count are not shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIResearchDomeResearchDisplay : MonoBehaviour {
	public UIAcceptedResourcesLoader _myLoader;
	void Update () {
		if(_myLoader._myLoadedGO!=null){
			foreach(Transform child in this.transform){
				child.gameObject.SetActive(false);
			}
			int actives = 0;
			foreach(string key in _myLoader._myLoadedGO.GetComponent<ResearchDome>()._researchedItems.Keys){
				foreach(Transform child in this.transform){
					if(child.gameObject.activeSelf==false){
						child.gameObject.SetActive(true);
						child.GetComponent<UIResourceDisplay>().SetActiveResource(key);
						child.transform.GetChild(child.transform.childCount-1).GetComponent<Text>().text = _myLoader._myLoadedGO.GetComponent<ResearchDome>()._researchedItems[key].ToString();
						actives++;
						break;
					}
				}
			}
			// Width is 50 per shown item plus 10: three items give 160.
			this.transform.GetComponent<RectTransform>().sizeDelta = new Vector3((actives*50)+10, 100);
		}
	}
}
