/*
 * Keeps a screen-space icon over this object's position. Awake creates the icon from a prefab,
 * parents it under the transform that the main camera's CanvasReferenceWorldSprite holds, and
 * hands it to a FactoryBuilding if one is found by an upward raycast. Each frame, Update shows,
 * hides, moves and scales the icon from the camera distance and the test renderer's visibility.
 * Enabling and disabling this component is mirrored onto the icon, and destroying it unregisters
 * and destroys the icon.
 */
using UnityEngine;

public class SpriteLookAtCamera : MonoBehaviour {

	public MeshRenderer _testVisibilityRenderer;
	public FactoryBuilding _myBuilding;

	float _size;
	public float _maxSize = 1f;
	public float _minSize = 0.01f;
	public float _distanceDivider = 12f;

	public LayerMask _factoryCeilingCastMask;
	public GameObject _myScreenImagePrefab;
	GameObject _myScreenImageInstance;

	public bool _findsFactoryOnAwake = true;

	float _raycastVisibilityTestTimerSet = 0.5f;
	float _raycastVisibilityTestTimerSetCurrent = 0.5f;

	// Use this for initialization
	void Awake () {
		_myScreenImageInstance = (GameObject)Instantiate (_myScreenImagePrefab);
		_myScreenImageInstance.transform.SetParent (Camera.main.transform.GetComponent<CanvasReferenceWorldSprite>()._iconsOnCanvasTransformParent);

		RaycastHit hit;
		// Casts up to 40 units straight up against the ceiling mask, and the FactoryBuilding must
		// sit on the root of whatever is hit. With no hit, the icon is never handed to a building
		// and _myBuilding keeps its inspector value.
		if(_findsFactoryOnAwake == true && Physics.Raycast(this.transform.position, Vector3.up, out hit, 40f, _factoryCeilingCastMask)){
			_myBuilding = hit.transform.root.GetComponent<FactoryBuilding> ();
			_myBuilding.AddImage (_myScreenImageInstance.transform, false);
		}
	}

	void OnEnable (){
		if (_myScreenImageInstance != null) {
			_myScreenImageInstance.gameObject.SetActive (true);
		}
	}

	void OnDisable (){
		if (_myScreenImageInstance != null) {
			_myScreenImageInstance.gameObject.SetActive (false);
		}
	}

	void OnDestroy (){
		if (_myScreenImageInstance != null) {
			if (_myBuilding != null) {
				_myBuilding.RemoveImage (_myScreenImageInstance.transform);
			}
			Destroy (_myScreenImageInstance.gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {

		float distance = Vector3.Distance (Camera.main.transform.position, this.transform.position);

		bool performCameraRaycastVisibilityTest = false;

		// Under 3 units the icon is hidden, and from 3 to 20 it has a fixed scale of 0.7. Beyond
		// 20 the scale is 14 / distance, which also gives 0.7 at 20 and 0.35 at 40, so the size
		// shrinks without a jump.
		if(distance < 3){
			if(_myScreenImageInstance.gameObject.activeSelf == true) {
				_myScreenImageInstance.gameObject.SetActive (false);
			}
			
		} else if(distance < 20){
			if(_myScreenImageInstance.gameObject.activeSelf == false && _testVisibilityRenderer.isVisible == true) {
				_myScreenImageInstance.gameObject.SetActive (true);
			}
			performCameraRaycastVisibilityTest = true;
			_size = 0.7f;
		} else {
			if(_myScreenImageInstance.gameObject.activeSelf == false && _testVisibilityRenderer.isVisible == true) {
				_myScreenImageInstance.gameObject.SetActive (true);
			}
			
			performCameraRaycastVisibilityTest = true;
			_size = 14f / distance;
		}

		// This check runs after the distance bands and overrides them: the icon is hidden whenever
		// the renderer is not visible to any camera.
		if(_myScreenImageInstance.gameObject.activeSelf == true && _testVisibilityRenderer.isVisible == false) {
			_myScreenImageInstance.gameObject.SetActive (false);
		}

		if(_myScreenImageInstance.gameObject.activeSelf == true){
			_myScreenImageInstance.transform.position = Camera.main.WorldToScreenPoint (this.transform.position);
			_myScreenImageInstance.transform.localScale =  new Vector3(_size, _size, _size);	
		}
	}
}
