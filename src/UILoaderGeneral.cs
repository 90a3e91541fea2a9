/*
 * Base loader whose two virtual hooks do nothing until a subclass overrides them.
 */
using UnityEngine;

public class UILoaderGeneral : MonoBehaviour {
	
	public GameObject _myLoadedGO;
	
	public string _myLoadType = string.Empty;
	
	public virtual void LoadUIFromGO(GameObject loadObject) {
		
	}
	public virtual void SetAcceptedResourcesOfGO() {
		
	}
}
