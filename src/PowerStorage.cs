/*
 * Each physics step adds every registered generator's _powerMultiplier, subtracts every user's
 * _requestAmount, and powers all users only when the net total is above zero. The first child's Y
 * scale shows 1 plus that net, for example two generators at 1.5 and one user at 1 give a net of 2
 * and a scale of 3, and the charge is then reset so nothing carries into the next step.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerStorage : MonoBehaviour {
	public Dictionary <int, GameObject> _powerGeneratorDict = new Dictionary<int, GameObject>();
	public Dictionary <int, GameObject> _powerUserDict = new Dictionary<int, GameObject>();
	public PowerGeneratorPipe _inputPGPipe;

	public float _currentBatteryCharge = 0f;

	public float _efficiencyMultiplier = 1f;

	void FixedUpdate(){
		foreach (GameObject genObj in _powerGeneratorDict.Values) {
			_currentBatteryCharge += genObj.GetComponent<PowerGenerator> ()._powerMultiplier;
		}

		foreach (GameObject userObj in _powerUserDict.Values) {
			_currentBatteryCharge -= userObj.GetComponent<PowerUser> ()._requestAmount;
		}
		// A net of exactly zero counts as unpowered.
		if (_currentBatteryCharge > 0f) {
			foreach (GameObject userObj in _powerUserDict.Values) {
				userObj.GetComponent <PowerUser>()._hasPower = true;
			}
		} else {
			foreach (GameObject userObj in _powerUserDict.Values) {
				userObj.GetComponent <PowerUser>()._hasPower = false;
			}
		}

		transform.GetChild (0).transform.localScale = new Vector3 (1, 1 + _currentBatteryCharge, 1);
		_currentBatteryCharge = 0f;
	}
}
