/*
 * Divides the map into a grid of audio tiles spaced _dimensionSize apart, and lets sound emitters
 * attach to the tile for their cell. Each frame, while the master volume slider is above zero, the
 * tiles in the 3x3 block around the camera's cell are switched on. Tiles that have left that block
 * are switched off, so only nearby emitters stay live. Tiles are stored in nested x/z
 * dictionaries, keyed by rounded grid index.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

	public GameObject _audioRegisterTest;
	public GameObject _audioTilePrefab;

	public int _dimensionSize = 20;
	public int _mapSizeX = 20;
	public int _mapSizeZ = 20;
	public int _mapStartX = -10;
	public int _mapStartZ = -10;

	private int _minX;
	private int _minZ;

	/// <summary>
	/// The outer key is the x grid index and the inner key is the z index. An index is a world
	/// coordinate divided by _dimensionSize, then rounded.
	/// </summary>
	private Dictionary<int,Dictionary<int,GameObject>> _XZCoord = new Dictionary<int,Dictionary<int,GameObject>>();
	private Dictionary<int,GameObject> _audioTileCacheDict = new Dictionary<int,GameObject>();
	private List<GameObject> _audioTileCacheList = new List<GameObject>();
	/// <summary>
	/// These sentinel cell indices make the first UpdateActiveAudioTiles call see a change of cell
	/// and build the active set.
	/// </summary>
	private int _cachedX = -99999;
	private int _cachedZ = -99999;


	void Awake () {
		_minX = _mapStartX;
		_minZ = _mapStartZ;
		for(int x = 0; x<_mapSizeX;x++){
			Dictionary<int,GameObject> zDict = new Dictionary<int,GameObject>();
			for(int z = 0; z<_mapSizeZ;z++){
				GameObject newAudioPrefab = (GameObject)Instantiate(_audioTilePrefab);
				newAudioPrefab.transform.position = new Vector3(_minX + (x*_dimensionSize),0.0f,_minZ + (z*_dimensionSize));
				// With the defaults (start -10, size 20), Mathf.RoundToInt(-0.5) gives 0 because
				// halves round to even. So the keys run 0..19, while tile positions run from -10
				// to 370.
				zDict.Add(Mathf.RoundToInt((float)_minZ/_dimensionSize) + z , newAudioPrefab);
				// Tiles start inactive and wait for the camera to come near.
				newAudioPrefab.gameObject.SetActive(false);
			}
			_XZCoord.Add(Mathf.RoundToInt((float)_minX/_dimensionSize) + x , zDict);
		}

	}

	#region AudioManager
	/// <summary>
	/// Cell lookup example: x = 35 gives Round(1.75) = 2. An emitter whose cell has no tile keeps
	/// its current parent.
	/// </summary>
	public void AddAudioTransform(Transform audioTransform){
		int xGate = (int)Mathf.Round(audioTransform.position.x/_dimensionSize);
		int zGate = (int)Mathf.Round(audioTransform.position.z/_dimensionSize);
		if(_XZCoord.ContainsKey(xGate)){
			if(_XZCoord[xGate].ContainsKey(zGate)){
				audioTransform.SetParent(_XZCoord[xGate][zGate].transform);
			}
		}
	}

	/// <summary>
	/// Finds the tile without reparenting the emitter, and returns null when the cell lies outside
	/// the grid.
	/// </summary>
	public Transform ReturnAudioTransform(Transform audioTransform){
		int xGate = (int)Mathf.Round(audioTransform.position.x/_dimensionSize);
		int zGate = (int)Mathf.Round(audioTransform.position.z/_dimensionSize);
		if(_XZCoord.ContainsKey(xGate)){
			if(_XZCoord[xGate].ContainsKey(zGate)){
				return _XZCoord[xGate][zGate].transform;
			}
		}
		return null;
	}

	/// <summary>
	/// Does both jobs: reparents the emitter and returns the tile, or returns null and leaves the
	/// emitter as it is.
	/// </summary>
	public Transform AddAudioTransformReturnTransform(Transform audioTransform){
		int xGate = (int)Mathf.Round(audioTransform.position.x/_dimensionSize);
		int zGate = (int)Mathf.Round(audioTransform.position.z/_dimensionSize);
		if(_XZCoord.ContainsKey(xGate)){
			if(_XZCoord[xGate].ContainsKey(zGate)){
				audioTransform.SetParent(_XZCoord[xGate][zGate].transform);
				return _XZCoord[xGate][zGate].transform;
			}
		}
		return null;
	}

	/// <summary>
	/// Work happens only when the camera moves into a new cell. Then up to nine tiles, from cell-1
	/// to cell+1 in x and z, are switched on. At the map edges fewer tiles exist.
	/// </summary>
	public void UpdateActiveAudioTiles(Vector3 cameraPos){
		int xFound = Mathf.RoundToInt(cameraPos.x/_dimensionSize);
		int zFound = Mathf.RoundToInt(cameraPos.z/_dimensionSize);

		if((xFound!=_cachedX)||(zFound!=_cachedZ)){
			_cachedX = xFound;
			_cachedZ = zFound;
			Dictionary<int,GameObject> activeAudioTileDict= new Dictionary<int,GameObject>();
			for (int x = _cachedX-1; x<(_cachedX+2);x++){
				if(_XZCoord.ContainsKey(x)){
					for (int z = _cachedZ-1; z<(_cachedZ+2);z++){
						if(_XZCoord[x].ContainsKey(z)){
							// Keyed by instance ID so the previous active set can be checked for
							// membership.
							activeAudioTileDict.Add(_XZCoord[x][z].transform.GetInstanceID(),_XZCoord[x][z]);
							_XZCoord[x][z].gameObject.SetActive(true);
						}
					}
				}
			}

			// Tiles that were active before but are not in the new block are switched off.
			foreach (GameObject objInCache in _audioTileCacheDict.Values){
				if(!activeAudioTileDict.ContainsKey(objInCache.transform.GetInstanceID())){
					objInCache.gameObject.SetActive(false);
				}
			}
			
			// The new block becomes the previous set for the next change of cell.
			_audioTileCacheDict = new Dictionary<int,GameObject>(activeAudioTileDict);
		}
	}
	#endregion AudioManager

	/// <summary>
	/// Reads the options reference from the main camera each frame. While the master slider is at
	/// zero, no tiles are switched, so the last active set stays as it is.
	/// </summary>
	void Update () {
		AudioOptionsReference audioReference = Camera.main.transform.GetComponent<AudioOptionsReference>();
		if(audioReference._audioSliderReference._masterAudioSlider.value>0){
			UpdateActiveAudioTiles(Camera.main.transform.position);
		}
	}
}
