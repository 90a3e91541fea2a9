// Need to include this namespace for any Unity specific functions or variables
using UnityEngine;

public class TerrainLoadUp : MonoBehaviour 
{
	public Transform _playerTransform;
	public GameObject _terrainLoad;
	
	void OnTriggerEnter(Collider col){	
		// Instance IDs are compared so only the player's own transform, not any other collider,
		// turns the terrain on.
		if (_playerTransform.GetInstanceID() == col.transform.GetInstanceID()) {
			_terrainLoad.gameObject.SetActive(true);
		}
	}
}
