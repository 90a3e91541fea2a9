/*
 * Mirrors two status flag objects onto three shown billboards each frame. When both flags are
 * active, only the combined billboard shows; when one is active, only its own shows; when neither
 * is, all three are hidden. The _noPowerBillboard and _noDoorBillboard objects are only read here,
 * and their activeSelf states select the case.
 */
using UnityEngine;

public class CenterKeeper : MonoBehaviour {

    public GameObject _noPowerBillboard;
    public GameObject _noDoorBillboard;

	public GameObject _noPowerBillboardREAL;
	public GameObject _noDoorBillboardREAL;
	public GameObject _noPowerNoDoorBillboardREAL;

    float _size;

    int _optionSet = 5;

    public float _maxSize = 3.5F;
    public float _minSize = 0.5F;
    public float _distanceDivider = 12F;


	void Update() {

		// Each SetActive call is guarded by the current state, so an object is toggled only when
		// it differs from the wanted state.
		if (_noPowerBillboard.activeSelf && _noDoorBillboard.activeSelf) {
			// Both should be ON
			if (_noPowerBillboardREAL.gameObject.activeSelf) {
				_noPowerBillboardREAL.gameObject.SetActive (false);
			}
			if (_noDoorBillboardREAL.gameObject.activeSelf) {
				_noDoorBillboardREAL.gameObject.SetActive (false);
			}
			if (!_noPowerNoDoorBillboardREAL.gameObject.activeSelf) {
				_noPowerNoDoorBillboardREAL.gameObject.SetActive (true);
			}

		} else if (_noPowerBillboard.activeSelf && !_noDoorBillboard.activeSelf) {
			if (!_noPowerBillboardREAL.gameObject.activeSelf) {
				_noPowerBillboardREAL.gameObject.SetActive (true);
			}
			if (_noDoorBillboardREAL.gameObject.activeSelf) {
				_noDoorBillboardREAL.gameObject.SetActive (false);
			}
			if (_noPowerNoDoorBillboardREAL.gameObject.activeSelf) {
				_noPowerNoDoorBillboardREAL.gameObject.SetActive (false);
			}
		} else if (!_noPowerBillboard.activeSelf && _noDoorBillboard.activeSelf) {
			if (_noPowerBillboardREAL.gameObject.activeSelf) {
				_noPowerBillboardREAL.gameObject.SetActive (false);
			}
			if (!_noDoorBillboardREAL.gameObject.activeSelf) {
				_noDoorBillboardREAL.gameObject.SetActive (true);
			}
			if (_noPowerNoDoorBillboardREAL.gameObject.activeSelf) {
				_noPowerNoDoorBillboardREAL.gameObject.SetActive (false);
			}
		} else {
			// With neither flag active, all three billboards are hidden.
			if (_noPowerBillboardREAL.gameObject.activeSelf) {
				_noPowerBillboardREAL.gameObject.SetActive (false);
			}
			if (_noDoorBillboardREAL.gameObject.activeSelf) {
				_noDoorBillboardREAL.gameObject.SetActive (false);
			}
			if (_noPowerNoDoorBillboardREAL.gameObject.activeSelf) {
				_noPowerNoDoorBillboardREAL.gameObject.SetActive (false);
			}
		}

	}

    private void UpdateTransformSize(Transform passedTrans) {
    }
}
