/*
 * On Awake, registers a sound emitter with either the factory whose ceiling is above it or the
 * global AudioManager grid, and stores the tile it belongs to. An upward raycast against
 * _ceilingCastMask looks for a building. If that building's root has an AudioFactory, the emitter
 * is counted there; otherwise the grid tile at the emitter's position is used. _setTileAsParent
 * decides whether the emitter is also reparented under that tile. On destroy, the factory's counts
 * are decremented.
 */
using UnityEngine;

public class AudioRegister : MonoBehaviour {

	public Transform _myAudioTile;
	public LayerMask _ceilingCastMask;
	public string _audioType;
	public bool _registerToFactory;
	private AudioFactory _myFactory;
	public bool _setTileAsParent;
	
	void Awake () {
		RaycastHit ceilingCast;
		if(_setTileAsParent){
			if(_registerToFactory){
				// Only a ceiling within 100 units straight above counts; a miss falls back to the
				// grid.
				if(Physics.Raycast(transform.position,Vector3.up,out ceilingCast,100.0f,_ceilingCastMask)){
					AudioFactory factoryFound = ceilingCast.transform.root.GetComponent<AudioFactory>();
					if(factoryFound!=null){
						_myFactory = factoryFound;
						_myAudioTile = factoryFound.AddToFactoryAudioInterior(_audioType,transform);
					}else{
						// The grid lookup returns null for positions outside the map, which leaves
						// _myAudioTile unset.
						_myAudioTile = Camera.main.GetComponent<AudioManager>().AddAudioTransformReturnTransform(transform);
					}
				}else{
					_myAudioTile = Camera.main.GetComponent<AudioManager>().AddAudioTransformReturnTransform(transform);
				}
			}else{
				_myAudioTile =  Camera.main.transform.GetComponent<AudioManager>().AddAudioTransformReturnTransform(transform);
			}
		}else{
			if(_registerToFactory){
				if(Physics.Raycast(transform.position,Vector3.up,out ceilingCast,100.0f,_ceilingCastMask)){
					AudioFactory factoryFound = ceilingCast.transform.root.GetComponent<AudioFactory>();
					if(factoryFound!=null){
						_myFactory = factoryFound;
						_myAudioTile = factoryFound.AddToFactoryAudioInteriorNoParentSet(_audioType,transform);
					}else{
						_myAudioTile = Camera.main.GetComponent<AudioManager>().ReturnAudioTransform(transform);
					}
				}else{
					_myAudioTile = Camera.main.GetComponent<AudioManager>().ReturnAudioTransform(transform);
				}
			}else{
				_myAudioTile =  Camera.main.transform.GetComponent<AudioManager>().ReturnAudioTransform(transform);
			}
		}
	}

	void OnDestroy () {
		// Only emitters registered to a factory hold _myFactory, so emitters on the grid change no
		// counts.
		if(_audioType == "conveyor"){
			if(_myFactory!=null){ 
				_myFactory._conveyorCount-=1;
				// The count is clamped at zero so extra decrements cannot make it negative. The
				// conveyor loop goes silent once no conveyors remain.
				if(_myFactory._conveyorCount <= 0){
					_myFactory._conveyorCount = 0;
					if(_myFactory._myAudioFactoryTile._conveyorNoiseLoop.gameObject.activeSelf){
						_myFactory._myAudioFactoryTile._conveyorNoiseLoop.gameObject.SetActive(false);
					}
				}
			}
		}else if(_audioType == "robotArm"){
			if(_myFactory!=null){ 
				_myFactory._robotArmCount-=1;
			}
		}
	}
}
