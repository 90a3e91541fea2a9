using UnityEngine;

public class DeveloperSetTimeScale : MonoBehaviour {

	/// <summary>
	/// Acts like a one-shot button: set it to apply _timeScale once, then it clears itself.
	/// </summary>
	public bool _applyChange = false;
	public float _timeScale = 1;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (_applyChange) {
			Time.timeScale = _timeScale;
			_applyChange = false;
		}
	}
}
