/*
 * Turns a drag between two ground points into a rectangular factory footprint preview, and fills
 * the object pools that previews draw from. PlaceStretchGhostWalls orders and clamps the two
 * corners and runs overlap queries for the four walls and the floor. It then calls
 * EvaluateCanCreateBuildingFromFloor for the cost, overlap and size checks, records the
 * rectangle's bounds and per-tile positions in shared fields, and colors the _houseStretch preview
 * green or red. Those position lists and cached bounds are rebuilt on every accepted call, so they
 * always describe the latest drag. SpawnWallPrefabSet grows the factory piece pools one set per
 * call, and PopulateGhosts creates single ghosts and then starts a coroutine that fills fixed-size
 * ghost pools across frames.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class DragSelecter : MonoBehaviour
{
	/// <summary>
	/// Sets _canCreateBuilding and the cursor's cost and error key for a footprint of xCount by
	/// zCount tiles. The checks run money, then overlap, then size, and each failing check
	/// overwrites the error key, so the last failure's message wins: a 2 by 5 footprint the player
	/// can't afford shows the too-small message. With the default counts of 0 the cost is 0 and the
	/// size check fails.
	/// </summary>
	private void EvaluateCanCreateBuildingFromFloor(Collider[] floorCol, Collider[] floorColPlus1, int xCount = 0, int zCount = 0)
	{
		_canCreateBuilding = true;
		// Cost scales with tile area, e.g. 4 by 5 tiles at a unit cost of 10 gives 200.
		_cursorSetter._attemptBuildingCost  = xCount * zCount * _costOfBuildingFloorUnit;
		if(_cursorSetter._attemptBuildingCost > _playerMoney._money)
		{
			_cursorSetter._attemptBuildingErrorKey = _notEnoughMoneyMessage;
			_canCreateBuilding = false;
		}
		// Counts the hits in the wider query that don't block building: ground-level track (type
		// 0) and claw track.
		int amountOfGroundReject = 0;
		foreach(Collider col in floorColPlus1)
		{
			// A root with a Track of any other type counts as blocking, and its ClawTrack is then
			// not checked.
			if(col.transform.root.GetComponent<Track>() != null) //skip ground track
			{
				if(col.transform.root.GetComponent<Track>()._trackTypeInt == 0){
					amountOfGroundReject++;
					continue;
				}
			}
			else if(col.transform.root.GetComponent<ClawTrack>() != null) //skip claw track
			{
				amountOfGroundReject++;
			}
		}
		// The wider query minus the ignored hits must be empty, and the narrower query is not
		// filtered at all, so any single hit in it blocks.
		if(floorColPlus1.GetLength(0)-amountOfGroundReject > 0 || floorCol.Length > 0 ) //if overlaps anything not ground
		{
			_cursorSetter._attemptBuildingErrorKey = _cantBuildHereMessage;
			_canCreateBuilding = false;
		}

		// Needs at least 3 tiles per side, and both the floor pool and the ceiling middle pool
		// must already hold _maxWallLength squared pieces; until those pools are filled, the
		// preview stays red with the too-small message.
		if(_factoryFloorsA.Count < _maxWallLength*_maxWallLength || zCount < 3 || xCount < 3 || _factoryCeilingMiddlePieces.Count < _maxWallLength*_maxWallLength)
		{
			_canCreateBuilding = false;
			_cursorSetter._attemptBuildingErrorKey = _buildingTooSmallMessage;
		}
	}

	/// <summary>
	/// Compares at one decimal after rounding to nearest: 2.96 and 3.0 both give 30 and match,
	/// whereas TestFloatEquivalence truncates them to 29 and 30.
	/// </summary>
	bool PrettyMuchEqual(float a, float b)
	{
		return Mathf.RoundToInt(a*10) == Mathf.RoundToInt(b*10);
	}

	/// <summary>
	/// Recomputes the whole preview for a drag from posA to posB; buildingHeight only sets the
	/// preview's height.
	/// </summary>
	public void PlaceStretchGhostWalls(Vector3 posA, Vector3 posB,int buildingHeight)
	{
		// A y of exactly 1000 on either point skips the whole update, leaving the previous
		// preview, lists and caches as they were.
		if(posA.y != 1000 && posB.y != 1000)
		{
			// On each axis src ends up as the larger coordinate and tar as the smaller, whichever
			// point the drag started from.
			bool posAO = posA.z > posB.z;
			bool posAS = posA.x > posB.x;
			float srcZ, tarZ;

			if(posAO)
			{
				srcZ = posA.z;
				tarZ = posB.z;
				// Spans beyond _maxWallLength-1 tiles are clamped with posA held fixed: with
				// _maxWallLength 10 and _pavementSize 3 the limit is 27, so posA.z 50 and posB.z 0
				// give tarZ 23.
				if(Mathf.Abs(srcZ - tarZ) > (_maxWallLength-1)*_pavementSize) //if z is too much just shrink it back to the max
				{
					tarZ = posA.z - (_maxWallLength-1)*_pavementSize;
				}
			}
			else
			{
				srcZ = posB.z;
				tarZ = posA.z;
				if(Mathf.Abs(srcZ - tarZ) > (_maxWallLength-1)*_pavementSize)
				{
					// Here posA has the smaller z, so the far edge srcZ moves instead: posA.z 0
					// and posB.z 50 give srcZ 27.
					srcZ = posA.z + (_maxWallLength-1)*_pavementSize;
				}
			}
			float srcX,tarX;
			
			if(posAS)
			{
				srcX = posA.x;
				tarX = posB.x;
				// Same clamping on x, again anchored on posA.
				if(Mathf.Abs(srcX - tarX) > (_maxWallLength-1)*_pavementSize)
				{
					tarX = posA.x - (_maxWallLength-1)*_pavementSize;
				}
			}
			else
			{
				srcX = posB.x;
				tarX = posA.x;
				if(Mathf.Abs(srcX - tarX) > (_maxWallLength-1)*_pavementSize)
				{
					srcX = posA.x + (_maxWallLength-1)*_pavementSize;
				}
			}
			// Midpoints of the rectangle. xScale and zScale are half its width and depth, and
			// serve as half extents because Physics.OverlapBox takes half sizes.
			float eastX = (srcX + tarX)/2;
			float northZ = (srcZ + tarZ)/2;
			float xScale = eastX - tarX;
			float zScale = northZ - tarZ;

			// Each wall query box sits one tile outside its edge of the rectangle, with a half
			// thickness of 2 across the wall and 0.1 vertically.
			Vector3 northWallPosition = new Vector3(eastX,_levelHeight + _pavementSize/2,srcZ+ _pavementSize);
			Vector3 northWallScale = new Vector3(xScale + _pavementSize,0.1f,2);

			Vector3 southWallPosition = new Vector3(eastX,_levelHeight + _pavementSize/2,tarZ - _pavementSize);
			Vector3 southWallScale = new Vector3(xScale + _pavementSize,0.1f,2);

			Vector3 eastWallPosition = new Vector3(srcX + _pavementSize,_levelHeight + _pavementSize/2,northZ);
			Vector3 eastWallScale = new Vector3(2,0.1f,zScale + _pavementSize);

			Vector3 westWallPosition = new Vector3(tarX - _pavementSize,_levelHeight + _pavementSize/2,northZ);
			Vector3 westWallScale = new Vector3(2,0.1f,zScale - _pavementSize*2);

			// Hits for each wall are kept in fields rather than locals; the ground layer is masked
			// out.
			_northWallColliders = Physics.OverlapBox(northWallPosition,northWallScale, Quaternion.identity, _everythingExceptGroundMask);
			_southWallColliders = Physics.OverlapBox(southWallPosition,southWallScale, Quaternion.identity, _everythingExceptGroundMask);
			_eastWallColliders = Physics.OverlapBox(eastWallPosition,eastWallScale, Quaternion.identity, _everythingExceptGroundMask);
			_westWallColliders = Physics.OverlapBox(westWallPosition,westWallScale, Quaternion.identity, _everythingExceptGroundMask);

			//ceiling

			Vector3 ceilingPos = new Vector3(eastX,_levelHeight,northZ);
			Vector3 ceilingExtents = new Vector3(xScale,0.1f,zScale);
			// The factory ceiling bounds add half a tile on each side so they cover the outer
			// tiles fully, and sit 30 units above the level height.
			_factoryCeilingHalfExtents = ceilingExtents + new Vector3(_pavementSize/2,0,_pavementSize/2);
			_factoryCeilingPosition = ceilingPos + new Vector3(0,30,0);


			TurnOffGhostWallsInUse();

			// Two footprint queries with a half height of 10. The wider one reaches 0.6 tile past
			// the outer tile centers, just beyond the tile edges, and also hits walls. The
			// narrower one reaches 0.45 tile, just inside the edges, and only the factory-check
			// layer.
			Collider[] floorColPlus1 = Physics.OverlapBox(ceilingPos,new Vector3(ceilingExtents.x+_pavementSize*.6f,10,ceilingExtents.z+_pavementSize*.6f), Quaternion.identity, _wallMask | _checkCanCreateFactoryMask);
			Collider[] floorCol = Physics.OverlapBox(ceilingPos,new Vector3(ceilingExtents.x+_pavementSize*.45f,10,ceilingExtents.z+_pavementSize*.45f), Quaternion.identity, _checkCanCreateFactoryMask);

			// Tile counts truncate the span, divide it by 3, then add 1 for the first row: a span
			// of 27 gives 10 tiles, and a span of 8.9 gives 8/3 = 2, plus 1 = 3.
			EvaluateCanCreateBuildingFromFloor(floorCol,floorColPlus1, ((int)(srcX-tarX)/3)+1, ((int)(srcZ-tarZ)/3)+1);

			// Caches this drag's query results and clamped bounds in fields.
			_floorColPlus1Cache = floorColPlus1;
			_floorColCache = floorCol;

			_eastXCache = srcX;
			_westXCache = tarX;
			_northZCache = srcZ;
			_southZCache = tarZ;

			// The grid walk starts one tile outside the south-west corner, so it includes a ring
			// of pavement around the building.
			float iz = tarZ - _pavementSize;
			float ix = tarX - _pavementSize;

			// Every list is emptied first so positions from earlier drags don't pile up; the fence
			// lists are only cleared here.
			_pavementPosition.Clear();
			_eastWallPositions.Clear();
			_westWallPositions.Clear();
			_southWallPositions.Clear();
			_northWallPositions.Clear();
			_westFencePositions.Clear();
			_eastFencePositions.Clear();
			_southFencePositions.Clear();
			_northFencePositions.Clear();
			_floorPositions.Clear();

			// The dirt plane reaches one tile past the building on each side, matching the
			// pavement ring; the ceiling bounds are the building's own.
			_dirtPlaneNorthZ = srcZ + _pavementSize;
			_dirtPlaneSouthZ = tarZ - _pavementSize;
			_dirtPlaneEastX = srcX + _pavementSize;
			_dirtPlaneWestX = tarX - _pavementSize;

			_ceilingEastX = srcX;
			_ceilingWestX = tarX;
			_ceilingNorthZ =  srcZ;
			_ceilingSouthZ = tarZ;

			// The bound of srcZ plus two tiles with a strict < makes the last row srcZ plus one
			// tile even if the sum drifts: tarZ 0, srcZ 6 and tile 3 give rows -3, 0, 3, 6, 9.
			for(;iz< srcZ + _pavementSize*2; iz+= _pavementSize)
			{
				// ix has to be reset here for each row, because the inner for header has no
				// initializer.
				ix = tarX - _pavementSize;
				for(;ix < srcX + _pavementSize*2; ix+=_pavementSize)
				{
					// Lifted 0.011 above posA's height.
					Vector3 pos = new Vector3(ix,posA.y + 0.011f,iz);
					// A point outside the rectangle on either axis is pavement. Points inside are
					// floor, and those on an edge also go to that side's wall list, so each corner
					// lands in two wall lists.
					if((ix < tarX || ix > srcX) || (iz < tarZ || iz > srcZ))
					{
						_pavementPosition.Add(pos);
					}
					else{
						// Edges are matched by truncating to tenths, since ix and iz are built by
						// repeated float additions and may not equal srcX exactly.
						if(TestFloatEquivalence(ix,srcX,10))
						{
							_eastWallPositions.Add(pos);
						}
						if(TestFloatEquivalence(ix,tarX,10))
						{
							_westWallPositions.Add(pos);
						}
						if(TestFloatEquivalence(iz,tarZ,10))
						{
							_southWallPositions.Add(pos);
						}
						if(TestFloatEquivalence(iz,srcZ,10))
						{
							_northWallPositions.Add(pos);
						}
						_floorPositions.Add(pos);
					}


				}
			}

			// The _houseStretch preview is fitted to the clamped rectangle's corners.
			Vector3 corner1 = new Vector3(srcX,posA.y,srcZ);
			Vector3 corner2 = new Vector3(tarX,posA.y,tarZ);
			Vector3 cntr = Center(corner1,corner2);
			_houseStretch.transform.position = cntr;
			Vector3 halfExent = HalfExtents(corner1,corner2);
			// Width is the full span plus one tile, because the corners are tile centers, plus
			// 0.02; e.g. a span of 27 with tile 3 gives 30.02. Height is twice buildingHeight.
			_houseStretch.transform.localScale = new Vector3(halfExent.x*2 + _pavementSize + 0.02f,buildingHeight*2,halfExent.z*2 + _pavementSize + 0.02f);
			Material m = _houseStretch.transform.GetChild(0).GetComponent<MeshRenderer>().material;
			// The texture repeats once per 3 units of scale, so its tiles keep their size as the
			// preview stretches.
			m.mainTextureScale = new Vector2(_houseStretch.transform.localScale.x/3, _houseStretch.transform.localScale.z/3);
			// Green or red follows the result of the floor check made above.
			if(_canCreateBuilding)
			{
				_houseStretch.transform.GetComponent<GhostTrackInfo>().TurnColor(_greenGhostColor);
			}
			else
			{
				_houseStretch.transform.GetComponent<GhostTrackInfo>().TurnColor(_redGhostColor);
			}
		}
	}

	/// <summary>
	/// Truncates both values after scaling, so with multiplier 10 they match when they share a
	/// tenth toward zero: 3.04 and 3.09 match, 2.99 and 3.0 don't.
	/// </summary>
	bool TestFloatEquivalence(float a, float b, int multiplier)
	{
		return (int)(a*multiplier) == (int)(b*multiplier);
	}

	/// <summary>
	/// Adds one set of pieces. Each side's call gets sixteen prefabs (inside, outside, corner,
	/// pillar and top variants) plus an angle: north 0, east 90, south 180, west 270.
	/// </summary>
	void SpawnWallPrefabSet()
	{


		FillFactoryPrefabWallList(	_northInsideWallPrefab,_northInsideWallLeftCornerPrefab,_northInsideWallRightCornerPrefab,_northTopInsideWallPrefab,_northTopInsideWallLeftCornerPrefab,_northTopInsideWallRightCornerPrefab,_northWallOutsidePrefab,_northWallLeftCornerOutsidePrefab,_northWallRightCornerOutsidePrefab,_northWallLeftPillarOutsidePrefab,_northWallRightPillarOutsidePrefab,_northWallTopOutsidePrefab,_northWallTopLeftCornerOutsidePrefab,_northWallTopRightCornerOutsidePrefab,_northWallTopLeftPillarOutsidePrefab,_northWallTopRightPillarOutsidePrefab,0);
		FillFactoryPrefabWallList(	  _eastInsideWallPrefab,  _eastInsideWallLeftCornerPrefab,  _eastInsideWallRightCornerPrefab,  _eastTopInsideWallPrefab,  _eastTopInsideWallLeftCornerPrefab,  _eastTopInsideWallRightCornerPrefab,  _eastWallOutsidePrefab,  _eastWallLeftCornerOutsidePrefab,  _eastWallRightCornerOutsidePrefab,  _eastWallLeftPillarOutsidePrefab,  _eastWallRightPillarOutsidePrefab,  _eastWallTopOutsidePrefab,  _eastWallTopLeftCornerOutsidePrefab,  _eastWallTopRightCornerOutsidePrefab,  _eastWallTopLeftPillarOutsidePrefab,  _eastWallTopRightPillarOutsidePrefab,90);
		FillFactoryPrefabWallList(_southInsideWallPrefab,_southInsideWallLeftCornerPrefab,_southInsideWallRightCornerPrefab,_southTopInsideWallPrefab,_southTopInsideWallLeftCornerPrefab,_southTopInsideWallRightCornerPrefab,_southWallOutsidePrefab,_southWallLeftCornerOutsidePrefab,_southWallRightCornerOutsidePrefab,_southWallLeftPillarOutsidePrefab,_southWallRightPillarOutsidePrefab,_southWallTopOutsidePrefab,_southWallTopLeftCornerOutsidePrefab,_southWallTopRightCornerOutsidePrefab,_southWallTopLeftPillarOutsidePrefab,_southWallTopRightPillarOutsidePrefab,180);
		FillFactoryPrefabWallList(	_westInsideWallPrefab,	_westInsideWallLeftCornerPrefab,	_westInsideWallRightCornerPrefab,	_westTopInsideWallPrefab,	_westTopInsideWallLeftCornerPrefab,	_westTopInsideWallRightCornerPrefab,	_westWallOutsidePrefab,	_westWallLeftCornerOutsidePrefab,	_westWallRightCornerOutsidePrefab,	_westWallLeftPillarOutsidePrefab,	_westWallRightPillarOutsidePrefab,	_westWallTopOutsidePrefab,	_westWallTopLeftCornerOutsidePrefab,	_westWallTopRightCornerOutsidePrefab,	_westWallTopLeftPillarOutsidePrefab,	_westWallTopRightPillarOutsidePrefab,270);

		// The ceiling, floor and dirt pools grow after the walls within the same call.
		FillFactoryCeilingPrefabList();
		FillFactoryFloorPrefabList();
		FillFactoryDirtPrefabList();
	}

	/// <summary>
	/// Fills every factory piece pool up to its cap at once, so a saved factory can be rebuilt
	/// without waiting for Update to add pieces frame by frame. Each SpawnWallPrefabSet call adds
	/// at most one piece to each pool, and the largest cap is the ceiling middle pool's
	/// 4 * _maxWallLength squared.
	/// </summary>
	public void InstantiateAllNecessaryWallsForLoadFactory()
	{
		// With _maxWallLength 10 this makes 400 calls in one frame.
		for(int i = 0; i < 4*_maxWallLength*_maxWallLength; i++)
		{
			SpawnWallPrefabSet();
		}
	}

	/// <summary>
	/// Creates the ghosts that exist once, registers exchange keys, and leaves the pooled ghosts to
	/// a coroutine. The turn prefab is instantiated twice, giving _trackTurnGhost and
	/// _trackDragTurnGhost separate objects.
	/// </summary>
	void PopulateGhosts()
	{
		_trackTurnGhost = Instantiate(_trackTurnPrefabGhost);
		_trackDragTurnGhost = Instantiate(_trackTurnPrefabGhost);
		_trackStraightGhost = Instantiate(_trackStraightPrefabGhost);

		// The keys go on the referenced objects' GhostTrackInfo directly, not on new instances.
		// Each L ghost gets keys 1 and 3, each R ghost keys 0 and 2, all with value 0.
		_trackSMoveLPrefabGhost.GetComponent<GhostTrackInfo>()._exchangeKeys.Add(1,0); //left single arr
		_trackSMoveLPrefabGhost.GetComponent<GhostTrackInfo>()._exchangeKeys.Add(3,0); // right double arr

		_trackSMoveRPrefabGhost.GetComponent<GhostTrackInfo>()._exchangeKeys.Add(0,0); // left double arr 
		_trackSMoveRPrefabGhost.GetComponent<GhostTrackInfo>()._exchangeKeys.Add(2,0); // right single arr

		_truckSMoveLGhost.GetComponent<GhostTrackInfo>()._exchangeKeys.Add(1,0); //left single arr
		_truckSMoveLGhost.GetComponent<GhostTrackInfo>()._exchangeKeys.Add(3,0); // right double arr

		_truckSMoveRGhost.GetComponent<GhostTrackInfo>()._exchangeKeys.Add(0,0); // left double arr 
		_truckSMoveRGhost.GetComponent<GhostTrackInfo>()._exchangeKeys.Add(2,0); // right single arr

		_trainTrackSLGhost.GetComponent<GhostTrackInfo>()._exchangeKeys.Add(1,0); //left single arr
		_trainTrackSLGhost.GetComponent<GhostTrackInfo>()._exchangeKeys.Add(3,0); // right double arr

		_trainTrackSRGhost.GetComponent<GhostTrackInfo>()._exchangeKeys.Add(0,0); // left double arr 
		_trainTrackSRGhost.GetComponent<GhostTrackInfo>()._exchangeKeys.Add(2,0); // right single arr

		_pipeSMoveLDragGhost.GetComponent<GhostTrackInfo>()._exchangeKeys.Add(1,0); //left single arr
		_pipeSMoveLDragGhost.GetComponent<GhostTrackInfo>()._exchangeKeys.Add(3,0); // right double arr


		_singleTrackStraightGhost = Instantiate(_singleTrackStraightPrefabGhost);

		// The pools fill over later frames, so they may still be short right after this returns.
		StartCoroutine(PopulateGhostsStagger());
	}

	/// <summary>
	/// Each while loop tops a pool up to a fixed size, so entries already present count toward it,
	/// and each yield spreads the work across frames. Every ghost is spawned 100 units above this
	/// object with either the up-down or the left-right rotation.
	/// </summary>
	IEnumerator PopulateGhostsStagger()
	{
		// Both 10-entry single-track pools are filled in the first frame, before any yield.
		while(_singleTrackStraightUpDownGhost.Count < 10)
		{
			GameObject g = Instantiate(_singleTrackStraightPrefabGhost, this.transform.position + Vector3.up*100, _upDownRotationStraightTrack);
			_singleTrackStraightUpDownGhost.Add(Instantiate(g));
			g.gameObject.SetActive(false);
		}

		while(_singleTrackStraightLeftRightGhost.Count < 10)
		{
			GameObject g = Instantiate(_singleTrackStraightPrefabGhost, this.transform.position + Vector3.up*100, _leftRightRotationStraightTrack);
			_singleTrackStraightLeftRightGhost.Add(Instantiate(g));
			g.gameObject.SetActive(false);
		}
		yield return null;

		while(_trackStraightUpDownGhost.Count < 100)
		{
			GameObject g = Instantiate(_trackStraightPrefabGhost, this.transform.position + Vector3.up*100, _upDownRotationStraightTrack);
			_trackStraightUpDownGhost.Add(Instantiate(g));
			g.gameObject.SetActive(false);
		}
		yield return null;

		while(_trackStraightLeftRightGhost.Count < 100)
		{
			GameObject g = Instantiate(_trackStraightPrefabGhost, this.transform.position + Vector3.up*100, _leftRightRotationStraightTrack);
			_trackStraightLeftRightGhost.Add(Instantiate(g));
			g.gameObject.SetActive(false);
		}
		yield return null;
		// _pipeStraightSingleDragGhost is created here and then serves as the template for the
		// 100-entry single pipe pool, so it must exist before that loop.
		_pipeStraightSingleDragGhost = Instantiate(_pipeStraightSingleGhostPrefab);
		_pipeTurnDragGhost = Instantiate(_pipeTurnGhostPrefab);
		_pipeTurnGhost = Instantiate(_pipeTurnGhostPrefab);


		while(_pipeStraightSingleGhostList.Count < 100)
		{

			GameObject g = Instantiate(_pipeStraightSingleDragGhost, this.transform.position + Vector3.up*100, _leftRightRotationStraightTrack);
			_pipeStraightSingleGhostList.Add(Instantiate(g));
			g.gameObject.SetActive(false);
		}
		yield return null;

		while(_pipeStraightGhostList.Count < 100)
		{
			GameObject g = Instantiate(_pipeStraightGhostPrefab, this.transform.position + Vector3.up*100, _leftRightRotationStraightTrack);
			_pipeStraightGhostList.Add(Instantiate(g));
			g.gameObject.SetActive(false);
		}
		yield return null;

		// The half-pipe drag ghost starts inactive; its pool of 240 is the largest here.
		_halfPipeDragGhost = Instantiate(_halfPipeStraightGhostPrefab, this.transform.position + Vector3.up*100, _leftRightRotationStraightTrack);
		_halfPipeDragGhost.gameObject.SetActive(false);

		while(_halfPipeGhostList.Count < 240)
		{
			GameObject g = Instantiate(_halfPipeStraightGhostPrefab, this.transform.position + Vector3.up*100, _leftRightRotationStraightTrack);
			_halfPipeGhostList.Add(Instantiate(g));
			g.gameObject.SetActive(false);
		}
		yield return null;

		//station-loaders
		if(_truckLoadingStationGhost != null)
		{
			_truckLoadingStationGhost = Instantiate(_truckLoadingStationGhostPrefab);
			_truckLoadingStationGhost.gameObject.SetActive(false);
		}

		// Station, conveyor, claw, truck and train ghosts go straight into their lists: 55 each
		// for the station pools and 100 for the rest.
		while(_loadStationGhostListUpDown.Count < 55)
		{
			_loadStationGhostListUpDown.Add(Instantiate(_loadStationGhost, this.transform.position + Vector3.up*100, _upDownRotationStraightTrack));
		}
		yield return null;
		while(_loadStationGhostListLeftRight.Count < 55)
		{
			_loadStationGhostListLeftRight.Add(Instantiate(_loadStationGhost, this.transform.position + Vector3.up*100, _leftRightRotationStraightTrack));
		}
		yield return null;
		//unloader-stations
		while(_unloadStationGhostListUpDown.Count < 55)
		{
			_unloadStationGhostListUpDown.Add(Instantiate(_unloadStationGhost, this.transform.position + Vector3.up*100, _upDownRotationStraightTrack));
		}
		yield return null;
		while(_unloadStationGhostListLeftRight.Count < 55)
		{
			_unloadStationGhostListLeftRight.Add(Instantiate(_unloadStationGhost, this.transform.position + Vector3.up*100, _leftRightRotationStraightTrack));
		}
		yield return null;
		//conveyors
		while(_conveyorGhostListUpDown.Count < 100)
		{
			_conveyorGhostListUpDown.Add(Instantiate(_conveyorGhost, this.transform.position + Vector3.up*100, _upDownRotationStraightTrack));
		}
		yield return null;
		while(_conveyorGhostListLeftRight.Count < 100)
		{
			_conveyorGhostListLeftRight.Add(Instantiate(_conveyorGhost, this.transform.position + Vector3.up*100, _leftRightRotationStraightTrack));
		}
		yield return null;
		//claws
		while(_clawGhostListLeftRightSingle.Count < 100)
		{
			// Single claw pools come from _clawTrainSingleGhost; the next two pools use
			// _clawTrainTripleGhost.
			_clawGhostListLeftRightSingle.Add(Instantiate(_clawTrainSingleGhost, this.transform.position + Vector3.up*100, _leftRightRotationStraightTrack));
		}
		yield return null;
		while(_clawGhostListUpDownSingle.Count < 100)
		{
			_clawGhostListUpDownSingle.Add(Instantiate(_clawTrainSingleGhost, this.transform.position + Vector3.up*100, _upDownRotationStraightTrack));
		}
		yield return null;
		while(_clawGhostListLeftRight.Count < 100)
		{
			_clawGhostListLeftRight.Add(Instantiate(_clawTrainTripleGhost, this.transform.position + Vector3.up*100, _leftRightRotationStraightTrack));
		}
		yield return null;
		while(_clawGhostListUpDown.Count < 100)
		{
			_clawGhostListUpDown.Add(Instantiate(_clawTrainTripleGhost, this.transform.position + Vector3.up*100, _upDownRotationStraightTrack));
		}
		yield return null;
		while(_truckGhostListUpDown.Count < 100)
		{
			_truckGhostListUpDown.Add(Instantiate(_truckTrackStraightGhost, this.transform.position + Vector3.up*100, _upDownRotationStraightTrack));
		}
		yield return null;
		while(_truckGhostListLeftRight.Count < 100)
		{
			_truckGhostListLeftRight.Add(Instantiate(_truckTrackStraightGhost, this.transform.position + Vector3.up*100, _leftRightRotationStraightTrack));
		}
		yield return null;
		while(_trainGhostListUpDown.Count < 100)
		{
			_trainGhostListUpDown.Add(Instantiate(_trainTrackStraightGhost, this.transform.position + Vector3.up*100, _upDownRotationStraightTrack));
		}
		yield return null;
		// The last pool has no yield after it, so the coroutine ends in the same frame that fills
		// it.
		while(_trainGhostListLeftRight.Count < 100)
		{
			_trainGhostListLeftRight.Add(Instantiate(_trainTrackStraightGhost, this.transform.position + Vector3.up*100, _leftRightRotationStraightTrack));
		}
	}
}
