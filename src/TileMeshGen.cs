/*
 * Builds a grid of tile objects, moves fence meshes into sub-generators that stay near a vertex
 * cap, and merges the enabled tiles and fences into one combined mesh per generator. Start, on a
 * generator with _createSubMeshGens set, spawns the sub-generators and reparents fences into them.
 * CreateTiles clones the first child into a grid registered on the master. RegenChildrenTiles
 * combines the active pieces, then one fixed step later makes each sub-generator do the same.
 * UpdateGrid and Spread flood-fill connected on-tiles into separate land groups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TileMeshGen : MonoBehaviour {

	public int _xGenerateAmount = 80;
	public int _zGenerateAmount = 80;
	public int _countIncrement = 2;

	public int _vertCount;

	public GameObject _tileMeshGenPrefab;

	public List<TileMeshGen> _subMeshGens = new List<TileMeshGen>();
	public bool _createSubMeshGens = true;

	public int _xOffset;
	public int _zOffset;

	public TileMeshGenMaster _myMaster;

	private List<List<TileToggle>> _tileGridList = new List<List<TileToggle>>();
	public List<Dictionary<int, int>> _landDict = new List<Dictionary<int, int>>();
	private Dictionary<int, int> _allTiles = new Dictionary<int, int>();

	private MeshFilter[] meshFilters;
	private CombineInstance[] combine;
	private Mesh _combinedMesh;

	/// <summary>
	/// Clones the prefab, clears _createSubMeshGens on the clone so its own Start skips splitting,
	/// and records the clone for later regeneration.
	/// </summary>
	private TileMeshGen CreateNewMeshGen() {
		GameObject newMeshGen = Instantiate(_tileMeshGenPrefab) as GameObject;
		TileMeshGen tileMeshGen = newMeshGen.GetComponent<TileMeshGen>();
		tileMeshGen._createSubMeshGens = false;
		_subMeshGens.Add(tileMeshGen);
		return tileMeshGen;
	}

	void Start () {

		Debug.Log("***************************************");
		Debug.Log("***************************************");

		var meshGens = FindObjectsOfType<TileMeshGen>();
		foreach (TileMeshGen tileMeshGen in meshGens) {
			Debug.Log(tileMeshGen.transform.name);
		}

		Debug.Log("***************************************");
		Debug.Log("***************************************");

		if (_createSubMeshGens) {

			// Sub-generators are cloned from the master's _tileParent.
			_tileMeshGenPrefab = _myMaster._tileParent;

			meshFilters = GetComponentsInChildren<MeshFilter>();

			// splitting meshes to stay under the vertex limit
			TileMeshGen currentMesh = CreateNewMeshGen();
			for (int i = 0; i < meshFilters.Length; i++) {
				if (meshFilters[i].GetComponent<TileToggleFence>() != null) {
					// The cap is checked before adding, so a group can pass 60000 by one mesh; for
					// example, at 59990 a 100-vertex fence still goes in, giving 60090, and the
					// next fence opens a new group.
					if (currentMesh._vertCount > 60000) {
						currentMesh = CreateNewMeshGen();
					}
					currentMesh._vertCount += meshFilters[i].mesh.vertexCount;
					meshFilters[i].transform.SetParent(currentMesh.transform);
				}
			}
		}

		// The list is gathered again after reparenting, so it excludes the fences that were moved
		// into sub-generators.
		meshFilters = GetComponentsInChildren<MeshFilter>();
	}

	public void CreateTiles () {

		// The first child serves as the tile template and must exist.
		GameObject tilePrefab = transform.GetChild(0).gameObject;

		// making tiles as children to tile gen game object

		for (int i = _xOffset; i < _xGenerateAmount + _xOffset; i += _countIncrement) {

			// Rows are indexed by i/_countIncrement; with offset 0 and increment 2, x values 0, 2
			// and 4 map to rows 0, 1 and 2, and a row is created only the first time its index is
			// reached.
			if (_myMaster._tileGridList.Count <= i/_countIncrement) {
				List<TileToggle> tileToggleRow = new List<TileToggle>();
				_myMaster._tileGridList.Add(tileToggleRow);
			}

			for (int j = _zOffset; j < _zGenerateAmount + _zOffset; j += _countIncrement) {

				GameObject newTile = Instantiate(tilePrefab, new Vector3(0f, 0f, 0f), tilePrefab.transform.rotation) as GameObject;
				newTile.transform.SetParent(transform);
				newTile.transform.localPosition = new Vector3(i, 0f, j);

				_myMaster._tileGridList[i/_countIncrement].Add(newTile.GetComponent<TileToggle>());
				// Keyed by instance id; Dictionary.Add throws on a duplicate key.
				_myMaster._allTiles.Add(newTile.transform.GetInstanceID(), 0);
			}
		}
	}

	public void RegenChildrenTiles () {

		#region combine tiles into mesh

		// Transform is zeroed during combining so each localToWorldMatrix is in the generator's
		// own space, then restored afterwards.
		Quaternion originalRotation = transform.rotation;
		Vector3 originalPosition = transform.position;

		transform.rotation = Quaternion.identity;
		transform.position = Vector3.zero;

		// Indices match meshFilters; slots for skipped pieces keep a default entry with no mesh.
		combine = new CombineInstance[meshFilters.Length];

		Material tileMaterial = transform.GetChild(0).GetComponent<MeshRenderer>().material;
		tileMaterial.color = Color.white;

		for (int i = 0; i < meshFilters.Length; i++) {
			// The generator's own MeshFilter appears in the list and must not be merged into
			// itself.
			if (meshFilters[i].transform != transform) {

				TileToggle tileToggle = meshFilters[i].transform.GetComponent<TileToggle>();

				if (tileToggle != null) {
					if (tileToggle._tileOn) {
						combine[i].mesh = meshFilters[i].sharedMesh;
						combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
						// Hiding the source renderer leaves only the combined mesh drawing this
						// piece.
						meshFilters[i].transform.GetComponent<Renderer>().enabled = false;
					}
				}

				else {
					// Any child without a TileToggle is expected to carry a TileToggleFence.
					TileToggleFence fenceToggle = meshFilters[i].transform.GetComponent<TileToggleFence>();
					if (fenceToggle._on) {
						combine[i].mesh = meshFilters[i].sharedMesh;
						combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
						meshFilters[i].transform.GetComponent<Renderer>().enabled = false;
					}
				}
			}
		}

		// The previous combined mesh is destroyed before it is replaced, so repeated regenerations
		// do not accumulate meshes.
		if (_combinedMesh != null) {
			Destroy(_combinedMesh);
		}
		_combinedMesh = new Mesh();
		_combinedMesh.CombineMeshes(combine);
		transform.GetComponent<MeshFilter>().mesh = _combinedMesh;
		transform.GetComponent<MeshRenderer>().material = tileMaterial;

		transform.rotation = originalRotation;
		transform.position = originalPosition;

		#endregion

		StopAllCoroutines();
		// Restarting cancels any pending sub-generator pass, so rapid calls lead to one pass.
		StartCoroutine(BuildSubMeshGens());
	}

	IEnumerator BuildSubMeshGens () {
		yield return new WaitForFixedUpdate();
		foreach (TileMeshGen tileMeshGen in _subMeshGens) {
			tileMeshGen.RegenChildrenTiles();
		}
	}

	#region separate land pieces

	/// <summary>
	/// Splits the local grid into connected groups of on-tiles, each stored in _landDict as a
	/// dictionary of instance ids; at least one row is required.
	/// </summary>
	void UpdateGrid () {
		// clearing list out

		_landDict.Clear();

		int xLength = _tileGridList.Count;
		int zLength = _tileGridList[0].Count;

		// A copy is consumed so claimed tiles are removed without altering _allTiles, and a tile
		// already grouped is skipped when its cell is reached later.
		Dictionary<int, int> allTilesCopy = new Dictionary<int, int>(_allTiles);

		for (int i = 0; i < xLength; i++) {
			for (int j = 0; j < zLength; j++) {

				Dictionary<int, int> newDict = new Dictionary<int, int>();

				Spread(newDict, allTilesCopy, i, j);

				// Cells that are off or already claimed yield empty groups, which are dropped.
				if (newDict.Count > 0) {
					_landDict.Add(newDict);
				}
			}
		}
	}

	/// <summary>
	/// Four-neighbour recursive fill: a tile joins only while it is unclaimed and on, and it is
	/// removed before recursing so it is never revisited. For example, with (0,0) and (0,1) on and
	/// (1,0) off, starting at (0,0) claims both, and (0,1) then yields nothing.
	/// </summary>
	void Spread (Dictionary<int, int> addDict, Dictionary<int, int> allTiles, int x, int z) {
		if (allTiles.ContainsKey(_tileGridList[x][z].transform.GetInstanceID()) && _tileGridList[x][z]._tileOn) {

			allTiles.Remove(_tileGridList[x][z].transform.GetInstanceID());
			addDict.Add(_tileGridList[x][z].transform.GetInstanceID(), 0);

			if (x > 0) {
				Spread(addDict, allTiles, x - 1, z);
			}

			if (x < _tileGridList.Count - 1) {
				Spread(addDict, allTiles, x + 1, z);
			}

			if (z > 0) {
				Spread(addDict, allTiles, x, z - 1);
			}

			// Every row is assumed to be as long as row 0.
			if (z < _tileGridList[0].Count - 1) {
				Spread(addDict, allTiles, x, z + 1);
			}
		}
	}

	#endregion
}
