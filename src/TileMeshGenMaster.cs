/*
 * Builds a 13 × 13 grid of tile parents and links the resulting tiles and fences to their
 * neighbours. Whenever UpdateGrid is called, it rebuilds land regions and fence carvers.
 * UpdateGrid flood-fills the switched-on tiles into connected regions, turns each fence on where
 * an on tile borders an off tile, and records those fences. SetUpNewCarvers then merges each run
 * of chained recorded fences into one scaled carver, building one per physics step, and swaps the
 * new set in for the old one. The fence links made by SetupFenceAdjacency are what let those runs
 * be walked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileMeshGenMaster : MonoBehaviour
{
	public List<List<TileToggle>> _tileGridList = new List<List<TileToggle>>();
	private int _xCount = 13;
	private int _zCount = 13;
	private int _tileParentDimension = 24;
	private int _tileSize = 2;
	public GameObject _tileParent;
	/// <summary>
	/// One dictionary per connected region of on tiles, keyed by tile transform instance ID; the
	/// values are always 0.
	/// </summary>
	public List<Dictionary<int, int>> _landDict = new List<Dictionary<int, int>>();
	/// <summary>
	/// UpdateGrid works on a copy, so the flood fill never shrinks this set itself.
	/// </summary>
	public Dictionary<int, int> _allTiles = new Dictionary<int, int>();
	private List<GameObject> _currentCarveList = new List<GameObject>();
	public GameObject _carvePrefab;
	private List<TileToggleFence> _currentFences = new List<TileToggleFence>();
	private Dictionary<int, TileToggleFence> _newFenceDict = new Dictionary<int, TileToggleFence>();
	/// <summary>
	/// Carvers made by a SetUpNewCarvers run that has not finished yet; UpdateGrid destroys them if
	/// it restarts the run.
	/// </summary>
	private List<GameObject> _pendingCarvers = new List<GameObject>();
	
	public void UpdateGrid()
	{
		_landDict.Clear();
		_newFenceDict.Clear();
		
		int xCount = _tileGridList.Count;
		// Assumes a non-empty, rectangular grid, since the column length is read from the first
		// row only.
		int zCount = _tileGridList[0].Count;
		
		Dictionary<int, int> allTilesClone = new Dictionary<int, int>(_allTiles);
		
		for (int aX = 0; aX < xCount; aX++) {
			for (int aZ = 0; aZ < zCount; aZ++) {
				if (_tileGridList[aX][aZ]._tileOn) {
					Dictionary<int, int> addDict = new Dictionary<int, int>();

					SpreadRedo(addDict, allTilesClone, aX, aZ, _tileGridList[aX][aZ]);
					// A tile already absorbed by an earlier region is gone from the copy, so its
					// fill adds nothing and no empty region is stored.
					if (addDict.Count > 0) {
						_landDict.Add (addDict);
					}
				}
			}
		}
		
		// Stopping the earlier run first leaves its half-built carvers in _pendingCarvers, and
		// they are destroyed here before a fresh run starts.
		StopAllCoroutines();
		foreach (GameObject aCarver in _pendingCarvers) {
			Destroy(aCarver);
		}
		_pendingCarvers.Clear();
		StartCoroutine(SetUpNewCarvers());
	}
	
	IEnumerator SetUpNewCarvers()
	{
		yield return new WaitForEndOfFrame();
		
		// This is the same list as _pendingCarvers, not a copy, so UpdateGrid can reach the
		// carvers made so far. The Clear at the end empties _pendingCarvers too.
		List<GameObject> newCarvers = _pendingCarvers;
		
		while (_newFenceDict.Count > 0) {
			TileToggleFence startFence = null;
			TileToggleFence startFenceSave = null;
			
			foreach (TileToggleFence aFence in _newFenceDict.Values) {
				startFence = aFence;
				startFenceSave = aFence;
				break;
			}
			
			Vector3 rightmostPosition = new Vector3();
			// Walks along the chain and removes each on fence whose tile is on, so no fence seeds
			// a second carver. The end point is one right-vector past the last fence.
			while(startFence != null && startFence._on && startFence._myTile._tileOn) {
				_newFenceDict.Remove(startFence.transform.GetInstanceID());
				rightmostPosition = startFence.transform.position + startFence.transform.right;
				if (startFence._rightFence != null) {
					startFence = startFence._rightFence;
				}
				else {
					break;
				}
			}
			
			startFence = startFenceSave;
			Vector3 leftmostPosition = startFence.transform.position - startFence.transform.right;
			startFence = startFence._leftFence;
			
			while(startFence != null && startFence._on && startFence._myTile._tileOn) {
				_newFenceDict.Remove(startFence.transform.GetInstanceID());
				leftmostPosition = startFence.transform.position - startFence.transform.right;
				if (startFence._leftFence != null) {
					startFence = startFence._leftFence;
				}
				else {
					break;
				}
			}
			
			Vector3 centerPosition = (leftmostPosition + rightmostPosition)/2f;

			GameObject newCarver = (GameObject)Instantiate (_carvePrefab);
			newCarver.transform.position = centerPosition;
			
			// Example: fences at x 0, 2 and 4 with right (1,0,0) give ends -1 and 5, centre 2,
			// half extent (3,2,0) and scale (6,4,0).
			Vector3 halfExtent = rightmostPosition - centerPosition + new Vector3(0f, 2f, 0f);
			newCarver.transform.localScale = 2f * halfExtent;
			newCarvers.Add(newCarver);
			
			yield return new WaitForFixedUpdate();
		}
		
		// Old carvers are destroyed only once the whole new set exists.
		while (_currentCarveList.Count > 0) {
			Destroy (_currentCarveList[0]);
			_currentCarveList.RemoveAt(0);
		}
		
		foreach (GameObject aCarver in newCarvers) {
			_currentCarveList.Add(aCarver);
		}
		newCarvers.Clear();
	}
	
	private void SetupFenceAdjacency()
	{
		for (int aX = 0; aX < _tileGridList.Count; aX++) {
			for (int aZ = 0; aZ < _tileGridList[aX].Count; aZ++) {
				TileToggle fenceTile = _tileGridList[aX][aZ];
				
				if (aX + 1 < _tileGridList.Count) {
					// Neighbours along x chain the up and down fences left to right and set the
					// tiles' left and right links.
					_tileGridList[aX + 1][aZ]._upFence._leftFence = fenceTile._upFence;
					fenceTile._upFence._rightFence = _tileGridList[aX + 1][aZ]._upFence;
					_tileGridList[aX + 1][aZ]._downFence._leftFence = fenceTile._downFence;
					fenceTile._downFence._rightFence = _tileGridList[aX + 1][aZ]._downFence;
					
					_tileGridList[aX + 1][aZ]._leftTile = fenceTile;
					fenceTile._rightTile = _tileGridList[aX + 1][aZ];
				}
				
				if (aZ + 1 < _tileGridList[aX].Count) {
					// Along z the side fences are chained too: on right fences the right link
					// points toward lower z, and on left fences toward higher z.
					_tileGridList[aX][aZ + 1]._rightFence._rightFence = fenceTile._rightFence;
					fenceTile._rightFence._leftFence = _tileGridList[aX][aZ + 1]._rightFence;
					_tileGridList[aX][aZ + 1]._leftFence._leftFence = fenceTile._leftFence;
					fenceTile._leftFence._rightFence = _tileGridList[aX][aZ + 1]._leftFence;
					
					_tileGridList[aX][aZ + 1]._downTile = fenceTile;
					fenceTile._upTile = _tileGridList[aX][aZ + 1];
				}
			}
		}
	}
	
	/// <summary>
	/// Recursive four-way flood fill that collects connected on tiles into addDict without touching
	/// any fence.
	/// </summary>
	private void Spread(Dictionary<int, int> addDict, Dictionary<int, int> allTiles, int x, int z)
	{
		if (allTiles.ContainsKey(_tileGridList[x][z].transform.GetInstanceID()) && _tileGridList[x][z]._tileOn) {
			allTiles.Remove(_tileGridList[x][z].transform.GetInstanceID());
			addDict.Add(_tileGridList[x][z].transform.GetInstanceID(), 0);
			
			if (x > 0) {
				Spread (addDict, allTiles, x - 1, z);
			}

			if (x < _tileGridList.Count - 1) {
				Spread (addDict, allTiles, x + 1, z);
			}
			
			if (z > 0) {
				Spread (addDict, allTiles, x, z - 1);
			}
			
			if (z < _tileGridList[0].Count - 1) {
				Spread (addDict, allTiles, x, z + 1);
			}
		}
	}
	
	private void SetTileToggleFence(TileToggle caller, bool set, int callDirection)
	{
		// Maps the direction code to one fence of the caller: 2 is up, 1 is left, 0 is down and 3
		// is right.
		switch (callDirection) { // previous caller's direction relative to current on
			case 2: // set down
				caller._upFence._on = set;
				break;
			case 1: // set right
				caller._leftFence._on = set;
				break;
			case 0: // set up
				caller._downFence._on = set;
				break;
			case 3://previous to left
				caller._rightFence._on = set;
				break;
		}
	}
	
	private void SpreadRedo(Dictionary<int, int> addDict, Dictionary<int, int> allTiles, int x, int z, TileToggle caller, int callDirection = -1)
	{
		Stack<KeyValuePair<int, int>> pending = new Stack<KeyValuePair<int, int>>();
		pending.Push(new KeyValuePair<int, int>(x, z));
		while (pending.Count > 0) {
		// Both reads take the top pair, and Pop removes it.
		x = pending.Peek().Key;
		z = pending.Pop().Value;
		// A tile is handled once: removing it from allTiles stops the search from looping
		// between neighbours.
		if (allTiles.ContainsKey(_tileGridList[x][z].transform.GetInstanceID()) && _tileGridList[x][z]._tileOn) {
			allTiles.Remove(_tileGridList[x][z].transform.GetInstanceID());
			addDict.Add(_tileGridList[x][z].transform.GetInstanceID(), 0);
			
			// On each side, an off neighbour turns the fence and its collider on and records the
			// fence for a carver, while an on neighbour turns both off. The neighbour is pushed
			// either way, and an off tile is dropped when it is popped.
			if (x > 0) {
				if (!_tileGridList[x - 1][z]._tileOn) {
					_tileGridList[x][z]._leftFence._on = true;
					_tileGridList[x][z]._leftFence._myCollider.enabled = true;
					_newFenceDict.Add(_tileGridList[x][z]._leftFence.transform.GetInstanceID(), _tileGridList[x][z]._leftFence);
				}
				else {
					_tileGridList[x][z]._leftFence._on = false;
					_tileGridList[x][z]._leftFence._myCollider.enabled = false;
				}
				pending.Push(new KeyValuePair<int, int>(x - 1, z));
			}
			else {
				// At the grid border the fence is only marked on; it is not recorded, so no carver
				// is built for it.
				_tileGridList[x][z]._leftFence._on = true;
			}

			if (x < _tileGridList.Count - 1) {
				if (!_tileGridList[x + 1][z]._tileOn) {
					_tileGridList[x][z]._rightFence._on = true;
					_tileGridList[x][z]._rightFence._myCollider.enabled = true;
					_newFenceDict.Add(_tileGridList[x][z]._rightFence.transform.GetInstanceID(), _tileGridList[x][z]._rightFence);
				}
				else {
					_tileGridList[x][z]._rightFence._on = false;
					_tileGridList[x][z]._rightFence._myCollider.enabled = false;
				}
				pending.Push(new KeyValuePair<int, int>(x + 1, z));
			}
			else {
				_tileGridList[x][z]._rightFence._on = true;
			}
			
			if (z > 0) {
				if (!_tileGridList[x][z - 1]._tileOn) {
					_tileGridList[x][z]._downFence._on = true;
					_tileGridList[x][z]._downFence._myCollider.enabled = true;
					_newFenceDict.Add(_tileGridList[x][z]._downFence.transform.GetInstanceID(), _tileGridList[x][z]._downFence);
				}
				else {
					_tileGridList[x][z]._downFence._on = false;
					_tileGridList[x][z]._downFence._myCollider.enabled = false;
				}
				pending.Push(new KeyValuePair<int, int>(x, z - 1));
			}
			else {
				_tileGridList[x][z]._downFence._on = true;
			}
			
			if (z < _tileGridList[0].Count - 1) {
				if (!_tileGridList[x][z + 1]._tileOn) {
					_tileGridList[x][z]._upFence._on = true;
					_tileGridList[x][z]._upFence._myCollider.enabled = true;
					_newFenceDict.Add(_tileGridList[x][z]._upFence.transform.GetInstanceID(), _tileGridList[x][z]._upFence);
				}
				else {
					_tileGridList[x][z]._upFence._on = false;
					_tileGridList[x][z]._upFence._myCollider.enabled = false;
				}
				pending.Push(new KeyValuePair<int, int>(x, z + 1));
			}
			else {
				_tileGridList[x][z]._upFence._on = true;
			}
		}
		}
	}

	void Start()
	{
		Vector3 tileGridStartPosition = new Vector3(1115, 0, 710.3f);
		
		for (int xStep = 0; xStep < _xCount; xStep++) {
			// Tile parent offsets step by 24 units, so xStep 3 gives 72. All parents are
			// instantiated at the same start position and differ only in the offsets passed to
			// TileMeshGen.
			int xPosOffset = _tileParentDimension * xStep;
			
			for (int zStep = 0; zStep < _zCount; zStep++) {
				GameObject newTileParent = (GameObject)GameObject.Instantiate(_tileParent, tileGridStartPosition, Quaternion.identity);
				
				TileMeshGen tileGen = newTileParent.GetComponent<TileMeshGen>();
				tileGen._xOffset = xPosOffset;
				tileGen._zOffset = _tileParentDimension * zStep;
				
				tileGen._countIncrement = _tileSize;
				tileGen._xGenerateAmount = _tileParentDimension;
				tileGen._zGenerateAmount = _tileParentDimension;
				
				tileGen._myMaster = this;
				tileGen.CreateTiles();
			}
		}
		
		// Linking runs after every CreateTiles call, since it reads the whole of _tileGridList.
		SetupFenceAdjacency();
	}
}
