using UnityEngine;

public class UISelectedFactoryUpdate : MonoBehaviour {

	public UIAcceptedResourcesLoader _myLoader;

	// Update is called once per frame
	void Update () {
		// Empty branch: this component currently has no effect.
		if(_myLoader._cachedGO != null){
		}
	}
}
