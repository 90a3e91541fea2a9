/*
 * Flies a container rocket up, keeps it away for a round trip, then brings it back and pays its
 * cargo value to the player. Launch starts LaunchCo, which waits briefly and then accelerates
 * upward for 20 seconds of fixed steps. CountDownToReturn waits out the trip, and ReturnCo
 * descends with the same per-step change in reverse, so the rocket ends near its launch height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class Rocket : MonoBehaviour
{
	public S_Inventory.Container _myContainer;
	public GameObject _rocketModel;
	private float _launchAccel = 0.1f;
	private float _launchAcceltMultiFixed;
	private float _roundTripLength = 2f;
	private float _maxVelocity = 1f;
	public GameObject _launchParticle;
	public float _currentTripLength;
	public int _cargoValue;
	public bool _launched = false;

	void Start()
	{
		// Per-step velocity gain; with a fixedDeltaTime of 0.02 it is 0.1 × 0.02 = 0.002 units per
		// step.
		_launchAcceltMultiFixed = _launchAccel * Time.fixedDeltaTime;
	}

	public void Launch()
	{
		if (Camera.main.transform.root.GetComponent<PlayerPerspective>()._selectedContainer != null && Camera.main.transform.root.GetComponent<PlayerPerspective>()._selectedContainer.transform.GetInstanceID() == this.transform.GetInstanceID()) {
			Camera.main.transform.root.GetComponent<FirstPersonController>()._containerPanel.gameObject.SetActive(false);
			Camera.main.transform.root.GetComponent<FirstPersonController>()._inventoryPanel.gameObject.SetActive(false);
		}

		_currentTripLength += Time.fixedDeltaTime;
		StartCoroutine(LaunchCo());
	}

	IEnumerator LaunchCo()
	{
		float velocity = 0f;
		float launchTime = 0f;
		_launched = true;

		// Each frame adds fixedDeltaTime, so this delay counts frames rather than seconds: at 0.02
		// it lasts 100 frames.
		while (launchTime < 2f) {
			launchTime += Time.fixedDeltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		float time = 0f;
	    // With a 0.002 gain, 1000 steps end at velocity 2 after a climb of 0.002 × (1 + … + 1000)
	    // ≈ 1001 units.
	    while (time < 20f) {
			velocity += _launchAcceltMultiFixed;

			time += Time.fixedDeltaTime;
			transform.position += Vector3.up * velocity;
			yield return new WaitForFixedUpdate();
		}
		
		_maxVelocity = velocity;
		StartCoroutine(CountDownToReturn());
	}
	
	IEnumerator CountDownToReturn()
	{
		transform.GetComponent<S_Inventory.Container>().RocketAccumulateValueAndDestroy();
		
		// Launch already added one step, so this wait covers the rest of the 2-second trip.
		while (_currentTripLength < _roundTripLength) {
			_currentTripLength += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
		
		_currentTripLength = 0f;
		StartCoroutine(ReturnCo());
	}
	
	IEnumerator ReturnCo()
	{
		float velocity = _maxVelocity;
		float launchTime = 0f;
		float time = 0f;
		
		while (velocity > 0f) {
			transform.position -= Vector3.up * velocity;
			velocity -= _launchAcceltMultiFixed;
			yield return new WaitForFixedUpdate();
		}

		// Adds this cargo's value to the player's money.
		Camera.main.transform.root.GetComponent<PlayerPerspective>()._playerMoney += _cargoValue;
		_cargoValue = 0;
		_launched = false;
		_myContainer.AddBringTos();
	}
}
