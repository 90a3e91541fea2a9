/*
 * Drives an existing screen-space object, referenced by _myScreenImagePrefab, over this object
 * while this object rises 0.01 units every frame. Unlike the icon script, it creates no copy.
 * Start hands the referenced object to a FactoryBuilding found by an upward raycast, and enabling
 * or disabling this component switches that object on or off. Destroying this component removes
 * the object from the building and destroys it. Update applies the same distance bands and
 * visibility rules as the icon script.
 */
using UnityEngine;

public class SpriteLookAtCameraBuyText : MonoBehaviour {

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

	float _moveUpSpeed = 0.01f;
	// Use this for initialization
	void Start () {
	
		RaycastHit hit;
		if(_findsFactoryOnAwake == true && Physics.Raycast(this.transform.position, Vector3.up, out hit, 40f, _factoryCeilingCastMask)){
			_myBuilding = hit.transform.root.GetComponent<FactoryBuilding> ();
			_myBuilding.AddImage (_myScreenImagePrefab.transform, false);
		}
	}
	
	void OnEnable (){
		if (_myScreenImagePrefab != null) {
			_myScreenImagePrefab.gameObject.SetActive (true);
		}
	}
	
	void OnDisable (){
		if (_myScreenImagePrefab != null) {
			_myScreenImagePrefab.gameObject.SetActive (false);
		}
	}
	
	void OnDestroy (){
		if (_myScreenImagePrefab != null) {
			if (_myBuilding != null) {
				_myBuilding.RemoveImage (_myScreenImagePrefab.transform);
			}
			Destroy (_myScreenImagePrefab.gameObject);
		}
	}

	void Update () {

		// This is a fixed step per frame, so the rise speed follows the frame rate: at 60 fps it
		// is 0.6 units per second.
		this.transform.position = this.transform.position + Vector3.up * _moveUpSpeed;

		float distance = Vector3.Distance (Camera.main.transform.position, this.transform.position);
		
		bool performCameraRaycastVisibilityTest = false;
		
		if(distance < 3){
			if(_myScreenImagePrefab.gameObject.activeSelf == true) {
				_myScreenImagePrefab.gameObject.SetActive (false);
			}
			
		} else if(distance < 20){
			if(_myScreenImagePrefab.gameObject.activeSelf == false && _testVisibilityRenderer.isVisible == true) {
				_myScreenImagePrefab.gameObject.SetActive (true);
			}
			performCameraRaycastVisibilityTest = true;
			_size = 0.7f;
		} else {
			if(_myScreenImagePrefab.gameObject.activeSelf == false && _testVisibilityRenderer.isVisible == true) {
				_myScreenImagePrefab.gameObject.SetActive (true);
			}
			
			performCameraRaycastVisibilityTest = true;
			_size = 14f / distance;
		}
		
		if(_myScreenImagePrefab.gameObject.activeSelf == true && _testVisibilityRenderer.isVisible == false) {
			_myScreenImagePrefab.gameObject.SetActive (false);
		}
		
		if(_myScreenImagePrefab.gameObject.activeSelf == true){
			// WorldToScreenPoint returns pixel coordinates with z as the distance from the camera,
			// and these are written straight into the object's position.
			_myScreenImagePrefab.transform.position = Camera.main.WorldToScreenPoint (this.transform.position);
			_myScreenImagePrefab.transform.localScale =  new Vector3(_size, _size, _size);	
		}
	}
}
