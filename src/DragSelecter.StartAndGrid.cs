/*
 * Finds which kind of selectable object lies under a ray, then fills object pools for the factory
 * ghost preview and sets up the scene and grid helpers. SelectBehaviorIterateString casts a ray
 * and recasts from just past the hit when the hit is the currently selected factory, a rock or a
 * no-build zone, so those act as see-through. The Fill methods each add at most one instance per
 * list per call, so callers must call them repeatedly until every list reaches its cap. The caps
 * are derived from _maxWallLength. Start computes the wall spawn height, creates the per-height
 * ghost lists, calls SpawnWallPrefabSet until _factoryFloorsA holds _maxWallLength squared
 * entries, and then calls PopulateGhosts. GridUnit snaps a coordinate to the grid inside the map
 * bounds, and MapEdgeFunction gathers the positions of the active ghost pieces.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// THIS Script is used to spawn in the procedural walls.

// SelectBehaviorIterateString-
// This function will iterate out towards the 'selection' point ahead of where the raycast was.
// Selected Factories, rocks and no-build zones will be passed through; if nothing selectable is hit it returns an empty string.
// Returns the tag _myObjectType of the selectable object. These types are what cease the function and help enable the multi-selection system with rules.
public partial class DragSelecter : MonoBehaviour {

	//WALL SPAWNING STUFF STARTS HERE

	public string SelectBehaviorIterateString(Vector3 newStartPoint, Vector3 direction) {
		// Each call, recursive ones included, casts a fresh ray up to 10000 units against the
		// _selectionRaycast layer mask, starting from the given point.
		Ray ray = new Ray(newStartPoint, direction);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 10000f, _selectionRaycast)) {
			// A selection component on the exact collider that was hit takes priority and is
			// returned as is, without the factory pass-through check below.
			if (hit.transform.GetComponent<PlayerSelectionAndHover>() != null) {
				return hit.transform.GetComponent<PlayerSelectionAndHover>()._myObjectType;
			} else {
				// Falls back to the root object, so a hit on any child collider of a selectable
				// object resolves to that object's type.
				PlayerSelectionAndHover selectable = hit.transform.root.GetComponent<PlayerSelectionAndHover>();
				if (selectable != null) {
					if (selectable._myObjectType == "Factory") {
						if (_currentlySelectedFactoryObject != null) {
							// Compares transform instance IDs to tell whether the hit factory is
							// the one already selected. Only that factory is passed through; any
							// other factory stops the search.
							if (_currentlySelectedFactoryObject.transform.GetInstanceID() == selectable.transform.GetInstanceID()) {
								// The recast starts 0.01 units past the hit point along the ray.
								// Physics.Raycast ignores colliders that contain the ray's origin,
								// so the same surface is not hit again and the search moves on to
								// whatever lies behind it.
								return SelectBehaviorIterateString(hit.point + ray.direction * 0.01f, ray.direction);
							} else {
								return selectable._myObjectType;
							}
						} else {
							return selectable._myObjectType;
						}
					} else {
						return selectable._myObjectType;
					}
				} else {
					// Rocks and no-build zones are identified by tag components on the root and
					// are stepped through the same way. Any other untagged, unselectable hit ends
					// the search with an empty string.
					if (hit.transform.root.GetComponent<RockTag>() != null) {
						return SelectBehaviorIterateString(hit.point + ray.direction * 0.01f, ray.direction);
					} else if(hit.transform.root.GetComponent<NoBuildZoneTag>() != null) {
						return SelectBehaviorIterateString(hit.point + ray.direction * 0.01f, ray.direction);
					}
				}
				return string.Empty;
			}
		} else {
			// Returns an empty string when the ray hits nothing within range on the mask.
			return string.Empty;
		}
	}



	//FACTORY GHOSTING METHOD STARTS HERE
	// fills the factory WALL lists to mass produce the correct amount of walls of the correct types needed.
	// each list is capped corresponding to the maximum wall length.
	// "outside" for building- otherwise the walls present is for previewing "inside" the factory.
	private void FillFactoryPrefabWallList(List<GameObject> insideWalls, List<GameObject> insideWallsLeftCorner, List<GameObject> insideWallsRightCorner,
	                                       List<GameObject> topInsideWalls, List<GameObject> topInsideLeftCorner, List<GameObject> topInsideRightCorner, 
	                                       List<GameObject> outsideWalls, List<GameObject> outsideLeftCorner, List<GameObject> outsideRightCorner, List<GameObject> outsideLeftPillar, List<GameObject> outsideRightPillar,
	                                       List<GameObject> topOutside, List<GameObject> topOutsideLeftCorner, List<GameObject> topOutsideRightCorner, List<GameObject> topOutsideLeftPillar, List<GameObject> topOutsideRightPillar,
	                                       float rotationAboutYAxis) {
		// Each list gets at most one new instance per call, so a list reaches its cap only after
		// repeated calls. Every piece is rotated in place about world up by rotationAboutYAxis.
		GameObject tempThis;

		// Straight runs are capped at _maxWallLength * 4, enough for four sides of maximum length;
		// corner lists are capped at 4, one per corner. For example, with _maxWallLength = 10 the
		// cap is 40 straight pieces and 4 of each corner type.
		if (insideWalls.Count < _maxWallLength * 4) {
			tempThis = Instantiate(_factoryIntWallBotPrefab);
			// RotateAround about the object's own position turns it in place, so only its facing
			// changes and its location does not.
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, rotationAboutYAxis);
			insideWalls.Add(tempThis);
		}
		if (insideWallsLeftCorner.Count < 4) {
			tempThis = Instantiate(_factoryIntWallLeftCornerBotPrefab);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, rotationAboutYAxis);
			insideWallsLeftCorner.Add(tempThis);
		}
		if (insideWallsRightCorner.Count < 4) {
			tempThis = Instantiate(_factoryIntWallRightCornerBotPrefab);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, rotationAboutYAxis);
			insideWallsRightCorner.Add(tempThis);
		}
		//TOP
		if (topInsideWalls.Count < _maxWallLength * 4) {
			tempThis = Instantiate(_factoryIntWallTopPrefab);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, rotationAboutYAxis);
			topInsideWalls.Add(tempThis);
		}
		if (topInsideLeftCorner.Count < 4) {
			tempThis = Instantiate(_factoryIntWallLeftCornerTopPrefab);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, rotationAboutYAxis);
			topInsideLeftCorner.Add(tempThis);
		}
		if (topInsideRightCorner.Count < 4) {
			tempThis = Instantiate(_factoryIntWallRightCornerTopPrefab);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, rotationAboutYAxis);
			topInsideRightCorner.Add(tempThis);
		}
		
		//Next Wave
		//BOTTOM
		if (outsideWalls.Count < _maxWallLength * 4) {
			tempThis = Instantiate(_factoryExtWallBotPrefab);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, rotationAboutYAxis);
			outsideWalls.Add(tempThis);
		}
		if (outsideLeftCorner.Count < 4) {
			tempThis = Instantiate(_factoryExtWallBotLeftCornerPrefab);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, rotationAboutYAxis);
			outsideLeftCorner.Add(tempThis);
		}
		if (outsideRightCorner.Count < 4) {
			tempThis = Instantiate(_factoryExtWallBotRightCornerPrefab);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, rotationAboutYAxis);
			outsideRightCorner.Add(tempThis);
		}
		if (outsideLeftPillar.Count < _maxWallLength * 4) {
			tempThis = Instantiate(_factoryExtWallBotLeftPillarPrefab);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, rotationAboutYAxis);
			outsideLeftPillar.Add(tempThis);
		}
		if (outsideRightPillar.Count < _maxWallLength * 4) {
			tempThis = Instantiate(_factoryExtWallBotRightPillarPrefab);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, rotationAboutYAxis);
			outsideRightPillar.Add(tempThis);
		}
		//TOP
		if (topOutside.Count < _maxWallLength * 4) {
			tempThis = Instantiate(_factoryExtWallTopPrefab);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, rotationAboutYAxis);
			topOutside.Add(tempThis);
		}
		if (topOutsideLeftCorner.Count < 4) {
			tempThis = Instantiate(_factoryExtWallTopLeftCornerPrefab);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, rotationAboutYAxis);
			topOutsideLeftCorner.Add(tempThis);
		}
		if (topOutsideRightCorner.Count < 4) {
			tempThis = Instantiate(_factoryExtWallTopRightCornerPrefab);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, rotationAboutYAxis);
			topOutsideRightCorner.Add(tempThis);
		}
		if (topOutsideLeftPillar.Count < _maxWallLength * 4) {
			tempThis = Instantiate(_factoryExtWallTopLeftPillarPrefab);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, rotationAboutYAxis);
			topOutsideLeftPillar.Add(tempThis);
		}
		if (topOutsideRightPillar.Count < _maxWallLength * 4) {
			tempThis = Instantiate(_factoryExtWallTopRightPillarPrefab);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, rotationAboutYAxis);
			topOutsideRightPillar.Add(tempThis);
		}
	}
	/// <summary>
	/// The prefab variant is picked at random for each instance. The int overload of Random.Range
	/// excludes its upper bound, so any index from 0 to Count - 1 can be chosen. The prefab lists
	/// need at least one entry.
	/// </summary>
	private void FillFactoryCeilingPrefabList() {
		GameObject tempThis;
		
		if (_factoryCeilingTopRightCornerPieces.Count < 4) {
			tempThis = Instantiate(_factoryCeilingCornerPiecesPrefabs[UnityEngine.Random.Range(0,_factoryCeilingCornerPiecesPrefabs.Count)]);
			// One shared corner prefab is turned 0, 90, 180 or 270 degrees about Y to face each of
			// the four corners; the top-left corner uses it unrotated.
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, 90f);
			_factoryCeilingTopRightCornerPieces.Add(tempThis);
		}
		if (_factoryCeilingTopLeftCornerPieces.Count < 4) {
			tempThis = Instantiate(_factoryCeilingCornerPiecesPrefabs[UnityEngine.Random.Range(0,_factoryCeilingCornerPiecesPrefabs.Count)]);
			_factoryCeilingTopLeftCornerPieces.Add(tempThis);
		}
		if (_factoryCeilingBottomRightCornerPieces.Count < 4) {
			tempThis = Instantiate(_factoryCeilingCornerPiecesPrefabs[UnityEngine.Random.Range(0,_factoryCeilingCornerPiecesPrefabs.Count)]);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, 180f);
			_factoryCeilingBottomRightCornerPieces.Add(tempThis);
		}
		if (_factoryCeilingBottomLeftCornerPieces.Count < 4) {
			tempThis = Instantiate(_factoryCeilingCornerPiecesPrefabs[UnityEngine.Random.Range(0,_factoryCeilingCornerPiecesPrefabs.Count)]);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, 270f);
			_factoryCeilingBottomLeftCornerPieces.Add(tempThis);
		}
		
		// Side pieces use the same four orientations as the corners, each capped at 4 *
		// _maxWallLength.
		if (_factoryCeilingRightSidePieces.Count < 4 * _maxWallLength) {
			tempThis = Instantiate(_factoryCeilingSidePiecesPrefabs[UnityEngine.Random.Range(0,_factoryCeilingSidePiecesPrefabs.Count)]);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, 90f);
			_factoryCeilingRightSidePieces.Add(tempThis);
		}
		if (_factoryCeilingTopSidePieces.Count < 4 * _maxWallLength) {
			tempThis = Instantiate(_factoryCeilingSidePiecesPrefabs[UnityEngine.Random.Range(0,_factoryCeilingSidePiecesPrefabs.Count)]);
			_factoryCeilingTopSidePieces.Add(tempThis);
		}
		if (_factoryCeilingBottomSidePieces.Count < 4 * _maxWallLength) {
			tempThis = Instantiate(_factoryCeilingSidePiecesPrefabs[UnityEngine.Random.Range(0,_factoryCeilingSidePiecesPrefabs.Count)]);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, 180f);
			_factoryCeilingBottomSidePieces.Add(tempThis);
		}
		if (_factoryCeilingLeftSidePieces.Count < 4 * _maxWallLength) {
			tempThis = Instantiate(_factoryCeilingSidePiecesPrefabs[UnityEngine.Random.Range(0,_factoryCeilingSidePiecesPrefabs.Count)]);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, 270f);
			_factoryCeilingLeftSidePieces.Add(tempThis);
		}
		
		// Interior ceiling tiles are capped at 4 * _maxWallLength * _maxWallLength. For example,
		// _maxWallLength = 10 gives 400.
		if (_factoryCeilingMiddlePieces.Count < 4 * _maxWallLength * _maxWallLength) {
			tempThis = Instantiate(_factoryCeilingMiddlePiecesPrefabs[UnityEngine.Random.Range(0,_factoryCeilingMiddlePiecesPrefabs.Count)]);
			_factoryCeilingMiddlePieces.Add(tempThis);
		}
	}

	private void FillFactoryFloorPrefabList() {
		// Floor lists A and B are each capped at 2 * _maxWallLength squared and are not rotated.
		// Start's loop stops once list A reaches _maxWallLength squared, which is below this cap.
		if (_factoryFloorsA.Count < _maxWallLength * _maxWallLength * 2) {
			_factoryFloorsA.Add(Instantiate(_factoryFloorPrefabA));
		}
		if (_factoryFloorsB.Count < _maxWallLength * _maxWallLength * 2) {
			_factoryFloorsB.Add(Instantiate(_factoryFloorPrefabB));
		}
	}

	/// <summary>
	/// Follows the same corner, side, rotation and cap scheme as the ceiling pieces. Each piece's
	/// material is replaced when _pavementFadedMaterialThisMap is set; otherwise the prefab's own
	/// material stays.
	/// </summary>
	private void FillFactoryDirtPrefabList() {
		GameObject tempThis;
		
		if (_factoryDirtTopRightCornerPieces.Count < 4) {
			tempThis = Instantiate(_factoryDirtCornerPiecesPrefabs[UnityEngine.Random.Range(0,_factoryDirtCornerPiecesPrefabs.Count)]);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, 90f);
			if (_pavementFadedMaterialThisMap != null) {
				// Assigning Renderer.material gives this renderer its own material instance rather
				// than editing the shared one.
				tempThis.GetComponent<MeshRenderer>().material = _pavementFadedMaterialThisMap;
            }
			_factoryDirtTopRightCornerPieces.Add(tempThis);
		}
		if (_factoryDirtTopLeftCornerPieces.Count < 4) {
			tempThis = Instantiate(_factoryDirtCornerPiecesPrefabs[UnityEngine.Random.Range(0,_factoryDirtCornerPiecesPrefabs.Count)]);
			if (_pavementFadedMaterialThisMap != null) {
				tempThis.GetComponent<MeshRenderer>().material = _pavementFadedMaterialThisMap;
			}
			_factoryDirtTopLeftCornerPieces.Add(tempThis);
		}
		if (_factoryDirtBottomRightCornerPieces.Count < 4) {
			tempThis = Instantiate(_factoryDirtCornerPiecesPrefabs[UnityEngine.Random.Range(0,_factoryDirtCornerPiecesPrefabs.Count)]);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, 180f);
			if (_pavementFadedMaterialThisMap != null) {
				tempThis.GetComponent<MeshRenderer>().material = _pavementFadedMaterialThisMap;
			}
			_factoryDirtBottomRightCornerPieces.Add(tempThis);
		}
		if (_factoryDirtBottomLeftCornerPieces.Count < 4) {
			tempThis = Instantiate(_factoryDirtCornerPiecesPrefabs[UnityEngine.Random.Range(0,_factoryDirtCornerPiecesPrefabs.Count)]);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, 270f);
			if (_pavementFadedMaterialThisMap != null) {
				tempThis.GetComponent<MeshRenderer>().material = _pavementFadedMaterialThisMap;
			}
			_factoryDirtBottomLeftCornerPieces.Add(tempThis);
		}
		
		if (_factoryDirtRightSidePieces.Count < 4 * _maxWallLength) {
			tempThis = Instantiate(_factoryDirtSidePiecesPrefabs[UnityEngine.Random.Range(0,_factoryDirtSidePiecesPrefabs.Count)]);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, 90f);
			if (_pavementFadedMaterialThisMap != null) {
				tempThis.GetComponent<MeshRenderer>().material = _pavementFadedMaterialThisMap;
			}
			_factoryDirtRightSidePieces.Add(tempThis);
		}
		if (_factoryDirtTopSidePieces.Count < 4 * _maxWallLength) {
			tempThis = Instantiate(_factoryDirtSidePiecesPrefabs[UnityEngine.Random.Range(0,_factoryDirtSidePiecesPrefabs.Count)]);
			if (_pavementFadedMaterialThisMap != null) {
				tempThis.GetComponent<MeshRenderer>().material = _pavementFadedMaterialThisMap;
			}
			_factoryDirtTopSidePieces.Add(tempThis);
		}
		if (_factoryDirtBottomSidePieces.Count < 4 * _maxWallLength) {
			tempThis = Instantiate(_factoryDirtSidePiecesPrefabs[UnityEngine.Random.Range(0,_factoryDirtSidePiecesPrefabs.Count)]);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, 180f);
			if (_pavementFadedMaterialThisMap != null) {
				tempThis.GetComponent<MeshRenderer>().material = _pavementFadedMaterialThisMap;
			}
			_factoryDirtBottomSidePieces.Add(tempThis);
		}
		if (_factoryDirtLeftSidePieces.Count < 4 * _maxWallLength) {
			tempThis = Instantiate(_factoryDirtSidePiecesPrefabs[UnityEngine.Random.Range(0,_factoryDirtSidePiecesPrefabs.Count)]);
			tempThis.transform.RotateAround(tempThis.transform.position, Vector3.up, 270f);
			if (_pavementFadedMaterialThisMap != null) {
				tempThis.GetComponent<MeshRenderer>().material = _pavementFadedMaterialThisMap;
			}
			_factoryDirtLeftSidePieces.Add(tempThis);
		}
	}



	//FACTORY MODEL RENDERING BIT STARTS HERE
	
	void Start() {
		// Asks Unity to render at up to 2000 frames per second. Vsync settings can still limit the
		// actual rate.
		Application.targetFrameRate = 2000;

		// Places walls one bottom-wall height above the level, less half the reference tile's
		// height. For example, a level height of 0, a wall scale y of 2 and a tile scale y of 1
		// give 0 + 2 - 0.5 = 1.5.
		_wallSpawnHeight = _levelHeight + _bottomWallPrefab.transform.localScale.y - _referenceTile.transform.localScale.y/2;

		// Creates one inner list per wall height level for each compass direction, so the outer
		// lists hold _maxWallHeight entries before PopulateGhosts runs.
		for (int x = 0; x < _maxWallHeight; x++) {
			_northWallGhosts.Add(new List<GameObject>());
			_southWallGhosts.Add(new List<GameObject>());
			_eastWallGhosts.Add(new List<GameObject>());
			_westWallGhosts.Add(new List<GameObject>());
		}

		// The loop ends only once _factoryFloorsA reaches _maxWallLength * _maxWallLength, so it
		// depends on SpawnWallPrefabSet growing that list on each pass.
		while (_factoryFloorsA.Count < (_maxWallLength * _maxWallLength)) {
			SpawnWallPrefabSet();
        }
		PopulateGhosts();
	}



	private float GridUnit(float input, float gridSize, bool isXDimension) {
		// The flag is true when the rounded grid size is odd. Odd sizes centre on half-cell
		// offsets; even sizes centre on whole multiples.
		bool evenDimensionToggle = Mathf.RoundToInt(gridSize) % 2 == 1;
		if (isXDimension) {
			if (evenDimensionToggle) {
				// The odd-size branch clamps to the grid multiples at least half a cell inside the
				// map bounds before the half-cell shift, so the shifted centre stays on the grid and
				// within the min/max range.
				float tempOutput = Mathf.Clamp(Mathf.Round(input/gridSize)*gridSize, Mathf.CeilToInt((_minXDimensionGridUnit+gridSize/2)/gridSize)*gridSize, Mathf.Floor((_maxXDimensionGridUnit-gridSize/2)/gridSize)*gridSize);
				// Shifts half a cell toward the input's side of the snapped multiple. With
				// gridSize 3 and bounds 0 to 30, input 4 snaps to 3 and returns 4.5, input 2 snaps
				// to 3 and returns 1.5, and input 3 returns 3 unshifted.
				if (tempOutput < input) {
					return tempOutput + (gridSize/2);
				} else if (tempOutput > input) {
					return tempOutput - (gridSize/2);
				} else {
					return tempOutput;
				}
			} else {
				// For even sizes the value snaps to the nearest multiple and is clamped directly
				// to the raw bounds. Mathf.Round sends .5 to the even integer, so with gridSize 2
				// an input of 5 gives round(2.5) = 2, which yields 4.
				return Mathf.Clamp(Mathf.Round(input/gridSize)*gridSize, _minXDimensionGridUnit, _maxXDimensionGridUnit);
			}
		} else {
			// The Z axis repeats the X logic using the Z bounds.
			if (evenDimensionToggle) {
				float tempOutput = Mathf.Clamp(Mathf.Round(input/gridSize)*gridSize, Mathf.CeilToInt((_minZDimensionGridUnit+gridSize/2)/gridSize)*gridSize, Mathf.Floor((_maxZDimensionGridUnit-gridSize/2)/gridSize)*gridSize);
				if (tempOutput < input) {
					return tempOutput + (gridSize/2);
				} else if (tempOutput > input) {
					return tempOutput - (gridSize/2);
				} else {
					return tempOutput;
				}
			} else {
				return Mathf.Clamp(Mathf.Round(input/gridSize)*gridSize, _minZDimensionGridUnit, _maxZDimensionGridUnit);
			}
		}
	}

	public List<Vector3> MapEdgeFunction() {
		// Builds a new list on each call. It stays empty when no ghost has been used yet.
		List<Vector3> _ghostWallTracker = new List<Vector3>();
			if (_lastUsedGhost != null) {
				// The last-used ghost and its linked drag objects count only while the ghost
				// itself is active.
				if (_lastUsedGhost.gameObject.activeSelf) {
					_ghostWallTracker.Add(_lastUsedGhost.transform.position);
					// Only linked objects that are active and carry a GhostTrackInfo component add
					// their positions.
					foreach (GameObject w in _lastUsedGhost._myDisableDragGOs) {
						if (w.gameObject.activeSelf) {
							if (w.GetComponent<GhostTrackInfo>() != null) {
								_ghostWallTracker.Add(w.transform.position);
							}
						}
					}
				}
				// The exchange ghost's own position is added whether or not it or the last-used
				// ghost is active; its linked objects are filtered the same way. It must carry a
				// GhostTrackInfo component for the loop below.
				if (_lastUsedGhost._exchangeGhost != null) {
					_ghostWallTracker.Add(_lastUsedGhost._exchangeGhost.transform.position);
					foreach (GameObject w in _lastUsedGhost._exchangeGhost.GetComponent<GhostTrackInfo>()._myDisableDragGOs) {
						if (w.gameObject.activeSelf) {
							if (w.GetComponent<GhostTrackInfo>() != null) {
								_ghostWallTracker.Add(w.transform.position);
							}
						}
					}
				}
			}
		// The first position is the last-used ghost's, if it was active, followed by its linked
		// pieces, then the exchange ghost and its pieces.
		return _ghostWallTracker;
	}
}
