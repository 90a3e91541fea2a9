/*
 * Keeps the ConveyorUnloadingStation component found on the object passed to LoadUIFromGO.
 */
using UnityEngine;

public class UILoadStationLoader : UILoaderGeneral {
	
	public ConveyorUnloadingStation _myLoadedStation;
	
	public override void LoadUIFromGO(GameObject loadObject) {
		_myLoadedStation = loadObject.transform.GetComponent<ConveyorUnloadingStation>();
	}
}
