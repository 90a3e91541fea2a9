using UnityEngine;

/// <summary>
/// A door that opens by sliding straight up _openHeight units at _openSpeed units a second.
/// </summary>
public class DoorVert : MonoBehaviour {
	public float _openHeight;
	public float _openSpeed;
	private bool _opening;
	private float _openedHeight;

	public void OpenDoor(){
		_opening = true;
	}

	void Update(){
		if (_opening && _openedHeight < _openHeight) {
			float step = Mathf.Min (_openSpeed * Time.deltaTime, _openHeight - _openedHeight);
			transform.localPosition += Vector3.up * step;
			_openedHeight += step;
		}
	}
}
