/*
 * Power consumer whose _requestAmount PowerStorage subtracts each step before it sets _hasPower.
 */
using UnityEngine;

public class PowerUser : MonoBehaviour {

	public PowerStorage _myPowerStorage;
	public bool _hasPower = false;
	public float _requestAmount = 1f;

}
