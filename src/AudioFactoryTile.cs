/*
 * Holds the audio sources for one factory's interior, plus an exterior sound object that is active
 * only while this tile is inactive. Awake detaches the exterior so it can stay active when the
 * tile is disabled. OnEnable and OnDisable then switch the exterior off and on, the opposite of
 * the tile.
 */
using UnityEngine;
using System.Collections.Generic;


public class AudioFactoryTile : MonoBehaviour {

	public AudioSource _conveyorNoise;
	public AudioSource _transferClawPickupNoise;
	public AudioSource _transferClawPutdownNoise;
	public AudioSource _conveyorNoiseLoop;
	public AudioSource _interiorNoiseLoop;
	public Transform _factoryExterior;

	private List<AudioSource> _myChildren = new List<AudioSource>();

	void Awake () {
		// After unparenting, the exterior's active state no longer depends on this tile, and it is
		// no longer destroyed together with the tile.
		_factoryExterior.transform.SetParent(null);
		_factoryExterior.gameObject.SetActive (true);
	}

	/// <summary>
	/// Returns true only when the transform has a BoxTag whose _myBox is set.
	/// </summary>
	private bool ResetBox (Transform passedTransform) {
		if(passedTransform!=null){
			if(passedTransform.transform.GetComponent<BoxTag>()!=null){
				if(passedTransform.transform.GetComponent<BoxTag>()._myBox!=null){
					return true;
				}
			}
		}
		return false;
	}

	void OnDestroy () {

		while(_myChildren.Count>0){
			if(_myChildren[0]==null){
				_myChildren.RemoveAt(0);
			}else{
				if(!ResetBox(_myChildren[0].transform)){
					Destroy(_myChildren[0].gameObject);
				}else{
					_myChildren[0].transform.gameObject.SetActive (false);
					_myChildren[0].transform.SetParent (null);
				}
				_myChildren.RemoveAt(0);
			}
		}
		// The exterior was detached in Awake, so without this call it would outlive the tile.
		Destroy(_factoryExterior.gameObject);
	}

	void OnEnable () {
		_factoryExterior.gameObject.SetActive(false);
	}

	void OnDisable () {
		_factoryExterior.gameObject.SetActive (true);
	}
}
