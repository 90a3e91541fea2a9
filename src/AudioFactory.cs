/*
 * Gives a factory building its own audio tile, a prefab placed 30 units below the building, with
 * sound ranges that scale to the building's size. Audio emitters register through
 * AddToFactoryAudioInterior or its no-parent variant. Either call creates the tile if needed,
 * counts conveyors and robot arms, and switches on the conveyor loop. The noise methods play a
 * sound only when their matching flag was set beforehand, and then clear the flag. The tile can be
 * switched on or off, and it is destroyed together with this component.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioFactory : MonoBehaviour {

	public bool _active;
	public List<AudioSource> _audioSources = new List<AudioSource>();
	public int _conveyorCount;
	public int _combinerCount;
	public int _robotArmCount;
	public int _clawCount;
	public bool _makeConveyorNoise;
	public bool _makeRobotArmGrabNoise;
	public bool _makeRobotArmPlaceNoise;
	private Transform _myAudioTile;
	public GameObject _audioTilePrefab;
	public AudioFactoryTile _myAudioFactoryTile;
	public bool _setupAudioTile;

	/// <summary>
	/// _setupAudioTile guards this method, so Start and every registration call can call it and
	/// only the first call creates the tile; registrations can arrive from other objects' Awake
	/// before Start runs.
	/// </summary>
	public void SetUpAudioTile () {
		if(!_setupAudioTile){
			_myAudioTile = ((GameObject)Instantiate(_audioTilePrefab)).transform;
			_myAudioTile.transform.position = transform.position - (Vector3.up * 30.0f);
			_myAudioFactoryTile = _myAudioTile.GetComponent<AudioFactoryTile>();
			_myAudioFactoryTile._factoryExterior.position = _myAudioFactoryTile.transform.position;
			_setupAudioTile = true;
			// The range is half the distance between the building's two drag corners plus 30. For
			// example, corners 40 apart give 20 + 30 = 50.
			float maxAudioDist = (Vector3.Magnitude(transform.GetComponent<FactoryBuilding>()._dragA - transform.GetComponent<FactoryBuilding>()._dragB) / 2.0f)+30.0f;
			_myAudioFactoryTile._interiorNoiseLoop.maxDistance = maxAudioDist;
			_myAudioFactoryTile._factoryExterior.GetComponent<AudioSource>().maxDistance = maxAudioDist;
			_myAudioFactoryTile._conveyorNoise.maxDistance = maxAudioDist;
			_myAudioFactoryTile._transferClawPickupNoise.maxDistance = maxAudioDist;
			_myAudioFactoryTile._transferClawPutdownNoise.maxDistance = maxAudioDist;
		}
	}

	void Start () {
		SetUpAudioTile ();
	}

	/// <summary>
	/// Returns the tile so the caller can keep a reference to it. Item types other than conveyor
	/// and robotArm are parented but not counted.
	/// </summary>
	public Transform AddToFactoryAudioInterior(string itemType, Transform addTransform) {
		SetUpAudioTile ();
		switch (itemType) {
		case "conveyor":
			_conveyorCount+=1;
			_myAudioFactoryTile._conveyorNoiseLoop.gameObject.SetActive (true);
			break;
		case "robotArm":
			_robotArmCount+=1;
			break;
		}
		addTransform.SetParent (_myAudioTile);
		return _myAudioTile;
	}

	/// <summary>
	/// Counts items the same way as AddToFactoryAudioInterior but leaves the caller's parent
	/// unchanged.
	/// </summary>
	public Transform AddToFactoryAudioInteriorNoParentSet(string itemType, Transform addTransform) {
		SetUpAudioTile ();
		switch (itemType) {
		case "conveyor":
			_conveyorCount+=1;
			_myAudioFactoryTile._conveyorNoiseLoop.gameObject.SetActive (true);
			break;
		case "robotArm":
			_robotArmCount+=1;
			break;
		}

		return _myAudioTile;
	}

	/// <summary>
	/// The flag is cleared even when the source is muted, so a muted request is dropped, not
	/// delayed.
	/// </summary>
	public void ConveyorNoise () {
		if(_makeConveyorNoise){
			_makeConveyorNoise = false;
			if(!_myAudioFactoryTile._conveyorNoise.mute){
				_myAudioFactoryTile._conveyorNoise.Play();
			}
		}
	}

	/// <summary>
	/// The grab and place noises use the same set-flag-then-clear pattern but skip the mute check.
	/// </summary>
	public void RobotArmNoiseGrab () {
		if(_makeRobotArmGrabNoise){
			_makeRobotArmGrabNoise = false;
			_myAudioFactoryTile._transferClawPickupNoise.Play();
		}
	}

	public void RobotArmNoisePlace () {
		if(_makeRobotArmPlaceNoise){
			_makeRobotArmPlaceNoise = false;
			_myAudioFactoryTile._transferClawPutdownNoise.Play();
		}
	}

	/// <summary>
	/// These methods expect the tile to exist already, which means Start or a registration call has
	/// run.
	/// </summary>
	public void TurnOnSound(){
		_myAudioTile.gameObject.SetActive (true);
	}

	public void TurnOffSound(){
		_myAudioTile.gameObject.SetActive (false);
	}

	public void SetSoundOn(bool value){
		_myAudioTile.gameObject.SetActive (value);
	}

	/// <summary>
	/// The tile was instantiated without a parent, so it has to be destroyed explicitly here.
	/// </summary>
	void OnDestroy () {
		if(_myAudioTile!=null){
			Destroy(_myAudioTile.gameObject);
		}
	}
}
