/*
 * Runs the build-mode pipe tool: it moves a ghost preview with the cursor, snaps it onto free
 * half-pipe spots of an existing water pipe, and turns two right-clicks into a drag that is built
 * as real pipe objects. Each call recolors the ghosts, applies the rotate key, places the first
 * ghost, reads mouse input, validates money, collision and placement rules, then either lays out
 * the drag through PipeEvaluateAndPlace or paints the ghosts red. Shared fields carry state
 * between calls: _mcDragA and _mcDragB are the drag start and end, with Vector3.zero meaning
 * unset; _hoverTrackCacheID is 0 when no half-pipe spot is hovered; _trackRotationValue cycles 0
 * to 3. The first click sets the start, later calls move the end, a second click commits and
 * charges money, and "Mouse 2" cancels.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public partial class DragSelecter : MonoBehaviour {

	/// <summary>
	/// Clicks are read with GetButtonDown, which is true only on the frame a button goes down, so
	/// clicks register only if this method runs every frame. The firstGhost variable may be swapped
	/// for the exchange ghost or for _halfPipeDragGhost partway through, and every later step works
	/// on whichever ghost it then holds.
	/// </summary>
	void DragPipeBehavior(GameObject firstGhost, float maxDragMagnitude, List<GameObject> halfGhostPipeList, List<GameObject> pipeGhostList, List<GameObject> singleGhostPipeList, GameObject dragTurnGhost, LayerMask pipeColnMask, LayerMask halfPipeColMask){
		// Stays true unless the commit branch clears it; at the end it decides whether the
		// rotation saved before hover snapping is put back.
		_allowCachePreHoverRotationPipe = true;
		// Vector3.zero is the "no point" marker for both drag ends, so either end being non-zero
		// means a drag is under way.
		if (_mcDragA != Vector3.zero || _mcDragB != Vector3.zero) {
			_currentlyDraggingObject = true;
		}
		// Every ghost starts each call green; the validation steps further down repaint them red
		// when placement fails.
		foreach (GameObject ghostCreatedThisRun in halfGhostPipeList) {
			ghostCreatedThisRun.GetComponent<GhostTrackInfo>().TurnColor(_greenGhostColor);
		}
		foreach (GameObject ghostCreatedThisRun in pipeGhostList) {
			ghostCreatedThisRun.GetComponent<GhostTrackInfo>().TurnColor(_greenGhostColor);
		}
		foreach (GameObject ghostCreatedThisRun in singleGhostPipeList) {
			ghostCreatedThisRun.GetComponent<GhostTrackInfo>().TurnColor(_greenGhostColor);
		}
		if (dragTurnGhost != null) {
			dragTurnGhost.GetComponent<GhostTrackInfo>().TurnColor(_greenGhostColor);
		}
		
		
		
		
		// Ghosts are registered with the first ghost, keyed by transform instance ID, so repeated
		// calls add each GameObject to _myDisableDragGOs only once; that list is what gets painted
		// red at the failure branch near the end.
		if (!firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.ContainsKey(dragTurnGhost.transform.GetInstanceID())) {
			firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.Add(dragTurnGhost.transform.GetInstanceID(), dragTurnGhost);
			firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragGOs.Add(dragTurnGhost);
		}
		foreach (GameObject ghostCreatedThisRun in halfGhostPipeList) {
			if (!firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.ContainsKey(ghostCreatedThisRun.transform.GetInstanceID())) {
				firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.Add(ghostCreatedThisRun.transform.GetInstanceID(), ghostCreatedThisRun);
				firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragGOs.Add(ghostCreatedThisRun);
			}
		}
		foreach (GameObject ghostCreatedThisRun in pipeGhostList) {
			if (!firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.ContainsKey(ghostCreatedThisRun.transform.GetInstanceID())) {
				firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.Add(ghostCreatedThisRun.transform.GetInstanceID(), ghostCreatedThisRun);
				firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragGOs.Add(ghostCreatedThisRun);
			}
		}
		foreach (GameObject ghostCreatedThisRun in singleGhostPipeList) {
			if (!firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.ContainsKey(ghostCreatedThisRun.transform.GetInstanceID())) {
				firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.Add(ghostCreatedThisRun.transform.GetInstanceID(), ghostCreatedThisRun);
				firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragGOs.Add(ghostCreatedThisRun);
			}
		}



		// The half-pipe ghost is hidden every call and shown again only when a snap spot is found
		// or a hover is active, so its activeSelf later means "snapped this call".
		_halfPipeDragGhost.gameObject.SetActive(false);

		// With no hover, the regular ghost is lifted to the player's build level and shown.
		if (firstGhost != null && _hoverTrackCacheID == 0) {
			firstGhost.transform.position = new Vector3(firstGhost.transform.position.x, _playerSetBuildLevel, firstGhost.transform.position.z);
			firstGhost.gameObject.SetActive(true);
		}

		
		_shouldDrag = false;
		// _pressedRotate latches while the key is held, so holding it advances the rotation once;
		// the value cycles 0,1,2,3 and wraps, e.g. 3 plus one press becomes 4, which resets to 0.
		if (Input.GetAxisRaw("RotateObject") > 0.0001f) {
			if (!_pressedRotate) {
				_pressedRotate = true;
				
				_trackRotationValue++;
				if (_trackRotationValue > 3) {
					_trackRotationValue = 0;
				}

			}
		} else {
			_pressedRotate = false;
		}
		

		// Set when the exchange ghost takes over; the hover code uses it to choose between
		// rotation values 0/2 and 1/3.
		bool _hoverAdjustsCorner = false;

		// When the current rotation value is one of the exchange keys, the ghost is replaced by
		// its exchange ghost at the same position; otherwise the exchange ghost is kept hidden.
		if (firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhost != null) {	
			if (firstGhost.GetComponent<GhostTrackInfo>()._exchangeKeys.ContainsKey(_trackRotationValue)) {
				//cache hover
				_hoverAdjustsCorner = true;
				firstGhost.gameObject.SetActive(false);
				firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhost.transform.position = firstGhost.transform.position;
				firstGhost = firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhost;
			} else {
				firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhost.gameObject.SetActive(false);
			}
			//even though key already set if hover overatde it
			if (_trackRotationValue == 0) {
				firstGhost.transform.rotation = _upDownRotationStraightTrack;
				firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideAdjustModifier = 1;
			} else if (_trackRotationValue == 2) {
				firstGhost.transform.rotation = _leftRightRotationStraightTrack;
				firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideAdjustModifier = -1;
			} else if (_trackRotationValue == 1) {
				firstGhost.transform.rotation = _upDownRotationStraightTrack;
				firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideAdjustModifier = -1;
				firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideAdjustModifier = 0;
			} else if (_trackRotationValue == 3) {
				firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideAdjustModifier = 0;
				firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideAdjustModifier = 1;
				firstGhost.transform.rotation = _leftRightRotationStraightTrack;
			} 
		 
		} else {
			// Without an exchange ghost each value has its own rotation: 0 up-down, 1 left-right,
			// 2 up-down flipped, 3 left-right flipped.
			if (_trackRotationValue == 0) {
				firstGhost.transform.rotation = _upDownRotationStraightTrack;
			} else if (_trackRotationValue == 2) {
				firstGhost.transform.rotation = _upDownRotationStraightTrackFlip;
			} else if (_trackRotationValue == 1) {
				firstGhost.transform.rotation = _leftRightRotationStraightTrack;
			} else if (_trackRotationValue == 3) {
				firstGhost.transform.rotation = _leftRightRotationStraightTrackFlip;
			} 
		}

		// Saves the player's chosen rotation before hover snapping overwrites it, so it can be
		// restored at the end of the call.
		int _trackRotationValueCache = _trackRotationValue;


		
		//drag pipe 
		if (_mcDragA == Vector3.zero) {

			// Before a drag starts the ghost follows the cursor: the ground hit is snapped to a
			// 1x1 grid cell, then its height is forced to the build level.
			RaycastHit hitter = new RaycastHit();
			Ray rayy = _myCam.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast (rayy, out hitter, 10000, _groundMask)) {
				firstGhost.gameObject.SetActive(true);
				Vector3 dragAroundPivot = ConvertToNbyNGrid(hitter.point, 1f, 1f);
				firstGhost.transform.position = dragAroundPivot;
				firstGhost.transform.position = new Vector3(firstGhost.transform.position.x, _playerSetBuildLevel, firstGhost.transform.position.z);

			}

			// A second ray looks for an existing pipe. The hit's root must hold a
			// TrackForwardBackwardTransformHolder within 1 unit of the build level and a
			// WaterPipe; any failed check sets _hoverTrackCacheID to 0, which means no hover.
			if (Physics.Raycast (rayy, out hitter, 10000, _selectionRaycast)) { 
				TrackForwardBackwardTransformHolder trackHolder = hitter.transform.root.GetComponent<TrackForwardBackwardTransformHolder>();
				if (trackHolder != null) { 
					float buildHeightDiff = Mathf.Abs(trackHolder.transform.position.y - _playerSetBuildLevel);
					if (buildHeightDiff < 1) {
						WaterPipe waterPipe = hitter.transform.root.GetComponent<WaterPipe>();
						if (waterPipe != null) {
							Transform closestTransform = null; 
							List<Transform> _halfPipeTrackList = new List<Transform>();
							// The spots are refreshed before they are read. A spot is a candidate
							// only when it has a transform with WaterPipeHalfPipeDrag,
							// _canDragFrom is set, and its _halfPipeSpots value is false; squared
							// distance to the hit point gives the same order as true distance.
							waterPipe.JustSetHalfPipeSpots();
							Dictionary<Transform, float> _halfPipeSpotsMagnitudeLookUp = new Dictionary<Transform, float>();
							foreach (WaterPipe.IntCoordinates3 halfPipeCoordinates in waterPipe._halfPipeSpots.Keys) {
								if (waterPipe._halfPipeSpotTransforms.ContainsKey(halfPipeCoordinates)) {
									Transform halfPipeTransform = waterPipe._halfPipeSpotTransforms[halfPipeCoordinates];
									WaterPipeHalfPipeDrag halfPipeDragScript = halfPipeTransform.GetComponent<WaterPipeHalfPipeDrag>();
									if (halfPipeDragScript != null) {
										if (halfPipeDragScript._canDragFrom && !waterPipe._halfPipeSpots[halfPipeCoordinates]) {
											_halfPipeSpotsMagnitudeLookUp.Add(waterPipe._halfPipeSpotTransforms[halfPipeCoordinates], (waterPipe._halfPipeSpotTransforms[halfPipeCoordinates].transform.position - hitter.point).sqrMagnitude);
										}
									}
								}
							}

							// Sorted ascending, so the first entry is the nearest spot; with spots
							// at squared distances 2.25 and 0.5, the 0.5 spot wins. No candidates
							// leaves closestTransform null.
							List<KeyValuePair<Transform, float>> newTrackList = _halfPipeSpotsMagnitudeLookUp.OrderBy(x=> x.Value).ToList();
							if (newTrackList.Count > 0) {
								closestTransform = newTrackList[0].Key;
							} 

							// Snapping swaps in the half-pipe ghost and copies the spot's position
							// and rotation onto it.
							if (closestTransform != null) {
								firstGhost.gameObject.SetActive(false);
								firstGhost = _halfPipeDragGhost;
								firstGhost.gameObject.SetActive(true);
								firstGhost.transform.position = closestTransform.position;
								firstGhost.transform.rotation = closestTransform.rotation;

								//allow the user to rotate in mid air for better placing instead of
								//cycling thru when the new object is on top of them
								if (_hoverTrackCacheID != closestTransform.GetInstanceID()) {
									// The hover rotation is picked as the reference rotation with
									// the smallest angle to the spot's rotation.
									_hoverTrackCacheID = closestTransform.GetInstanceID();
									
									// With an exchange ghost only two axes are compared; for
									// example, a spot 10° from up-down and 80° from left-right
									// with no corner swap gives 1.
									if (firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhost != null) {
										float _zAngle = Quaternion.Angle(closestTransform.rotation, _upDownRotationStraightTrack);
										float _xAngle = Quaternion.Angle(closestTransform.rotation, _leftRightRotationStraightTrack);
										if(_zAngle < _xAngle){	//z direction is smallest				
											if (_hoverAdjustsCorner) {
												_hoverRotationValue = 0;
											} else {
												_hoverRotationValue = 1;
											}
										} else { //x direction is smallest
											if (_hoverAdjustsCorner) {
												_hoverRotationValue = 2;
											} else {
												_hoverRotationValue = 3;
											}
										}	
									} else {
										float _zAngle = Quaternion.Angle(closestTransform.rotation, _upDownRotationStraightTrack);
										float _xAngle = Quaternion.Angle(closestTransform.rotation, _leftRightRotationStraightTrack);
										float _upDownFlipAngle = Quaternion.Angle(closestTransform.rotation, _upDownRotationStraightTrackFlip);
										float _leftRightFlipAngle = Quaternion.Angle(closestTransform.rotation, _leftRightRotationStraightTrackFlip);
									
										// The comparisons are strict, so a tie between angles
										// falls through to 3; if all four angles are equal the
										// result is 3.
										if (_zAngle < _xAngle && _zAngle < _upDownFlipAngle && _zAngle < _leftRightFlipAngle) {
											_hoverRotationValue = 0;
										} else if (_xAngle < _zAngle && _xAngle < _upDownFlipAngle && _xAngle < _leftRightFlipAngle) {
											_hoverRotationValue = 1;
										} else if (_upDownFlipAngle < _zAngle && _upDownFlipAngle < _xAngle && _upDownFlipAngle < _leftRightFlipAngle) {
											_hoverRotationValue = 2;
										} else {
											_hoverRotationValue = 3;
										}
									}

								}

							} else {
								_hoverTrackCacheID = 0;
							}

						} else {
							_hoverTrackCacheID = 0;
						}
					} else {
						_hoverTrackCacheID = 0;
					}
					
				} else {
					_hoverTrackCacheID = 0;
				}//track holder checking
			} else {
				_hoverTrackCacheID = 0;
			}


		}







		// A snapped half-pipe ghost is moved to quarter points on each axis: a fraction below .4
		// becomes .25 and above .6 becomes .75, while .4 to .6 is kept. For example, x 3.3 gives
		// 3.25, 3.8 gives 3.75 and 3.5 stays 3.5.
		if (_halfPipeDragGhost.gameObject.activeSelf) {
			float _roundedX = _halfPipeDragGhost.transform.position.x;
			if (_halfPipeDragGhost.transform.position.x < Mathf.Floor(_halfPipeDragGhost.transform.position.x) + 0.4f) {
				_roundedX = Mathf.Floor(_halfPipeDragGhost.transform.position.x) + 0.25f;
			} else if (_halfPipeDragGhost.transform.position.x > Mathf.Floor(_halfPipeDragGhost.transform.position.x) + 0.6f) {
				_roundedX = Mathf.Floor(_halfPipeDragGhost.transform.position.x) + 0.75f;
			}
			float _roundedZ = _halfPipeDragGhost.transform.position.z;
			if (_halfPipeDragGhost.transform.position.z < Mathf.Floor(_halfPipeDragGhost.transform.position.z) + 0.4f) {
				_roundedZ = Mathf.Floor(_halfPipeDragGhost.transform.position.z) + 0.25f;
			} else if (_halfPipeDragGhost.transform.position.z > Mathf.Floor(_halfPipeDragGhost.transform.position.z) + 0.6f) {
				_roundedZ = Mathf.Floor(_halfPipeDragGhost.transform.position.z) + 0.75f;
			}
			_halfPipeDragGhost.transform.position = new Vector3(_roundedX, _playerSetBuildLevel, _roundedZ);
			_trackRotationValue = _hoverRotationValue;

		}

		// An inactive first ghost also takes the hover rotation.
		if (!firstGhost.gameObject.activeSelf) {
			_trackRotationValue = _hoverRotationValue;
		}

		//drag set
		if (Input.GetButtonDown("Mouse 1") && _mcDragA == Vector3.zero) {


			// First click: while hovering, the drag starts at the snapped ghost position;
			// otherwise it starts at the grid cell under the cursor. If the ground ray misses,
			// _mcDragA stays zero and the click has no effect.
			RaycastHit hit = new RaycastHit();
			Ray ray = _myCam.ScreenPointToRay(Input.mousePosition);

			if(_hoverTrackCacheID != 0) {
				_mcDragA = firstGhost.transform.position;
			} else if (Physics.Raycast (ray, out hit, 10000, _groundMask)) {
				_mcDragA = ConvertToNbyNGrid(hit.point, 1f, 1f);
			}
			
		} else {
			// A click while a drag point exists commits the drag.
			if (Input.GetButtonDown("Mouse 1")) { //second click
				if (_mcDragA != Vector3.zero || _mcDragB != Vector3.zero) {

					if (firstGhost.GetComponent<GhostTrackInfo>()._pipeRequiresStrangeExchangeVector) {
						// Moves the ghost back to the position stored at the end of the previous
						// call, so the build uses that position.
						firstGhost.transform.position = firstGhost.transform.GetComponent<GhostTrackInfo>()._strangeExchangeVectorCachePos;
					}

					
					_currentlyDraggingObject = true;
					// While hovering, the commit is built from the half-pipe ghost.
					if (_hoverTrackCacheID != 0) {
						firstGhost.gameObject.SetActive(false);
						firstGhost = _halfPipeDragGhost;
						firstGhost.gameObject.SetActive(true);
					}
					
					_shouldDrag = false;
					// A turn ghost within 1.2 units takes the first ghost's place, so the two are
					// not both built when the ghost allows this.
					if (dragTurnGhost != null && dragTurnGhost.gameObject.activeSelf && Vector3.Distance(firstGhost.transform.position, dragTurnGhost.transform.position) < 1.2f && firstGhost.GetComponent<GhostTrackInfo>()._allowsSetInactiveDragBehavior) {
						firstGhost.gameObject.SetActive(false);
					}
					
					// The turn ghost is added only when it is a different transform from the first
					// ghost, so one object is never listed twice.
					List<GameObject> firstGhostOrTurn = new List<GameObject>();
					firstGhostOrTurn.Add(firstGhost);
					if (dragTurnGhost != null && firstGhost == null) {
						firstGhostOrTurn.Add(dragTurnGhost);
					} else if (dragTurnGhost != null && firstGhost != null && dragTurnGhost.transform.GetInstanceID() != firstGhost.transform.GetInstanceID()) {
						firstGhostOrTurn.Add(dragTurnGhost);
					}

					List<List<GameObject>> _listListGhostsToDisable = new List<List<GameObject>>();
					_listListGhostsToDisable.Add(firstGhostOrTurn);
					_listListGhostsToDisable.Add(halfGhostPipeList);
					_listListGhostsToDisable.Add(pipeGhostList);
					_listListGhostsToDisable.Add(singleGhostPipeList);

					// Overlaps are removed first; the piece this returns then sets the turn value
					// before any real objects are created from the ghosts.
					GameObject _highestPiece = DeactivateOverlappingPieces(_listListGhostsToDisable, firstGhost);
					SetNewTurnValueFromFurthestPiece(_highestPiece, firstGhost);
					
					
					// Both drag points are cleared before building, so the next call starts with
					// no drag.
					_mcDragA = Vector3.zero;
					_mcDragB = Vector3.zero;	

					// Money is charged only when creation reports success.
					CreateRealTrackGOsFromGhosts(pipeGhostList, null, firstGhost, dragTurnGhost, _pipeStraightPrefab, _pipeStraightSinglePrefab, _pipeTurnPrefab, false, false, 3, singleGhostPipeList, null, null, _halfPipeStraightPrefab, _halfPipeGhostList);			
					if (_successfullyCreatedGhosts) {
						Camera.main.transform.GetComponent<PlayerMoney>()._doingMonthlyCharge = false;
						Camera.main.transform.GetComponent<PlayerMoney>()._money -= _trackPurchaseAmount;
					}

					// The ghosts are hidden, the first ghost is shown again for the next
					// placement, and the four turn-direction flags are reset.
					TurnOffGhosts(pipeGhostList, singleGhostPipeList, firstGhost, dragTurnGhost, null, null, halfGhostPipeList);
					firstGhost.gameObject.SetActive(true);
					_buildTurnDown = false;
					_buildTurnRight = false;
					_buildTurnUp= false;
					_buildTurnLeft = false;
				
					TurnOffAllCrossRoadStatus(_listListGhostsToDisable);

					// Skips the rotation restore at the end of this call, so the rotation set from
					// the hover is kept after a commit.
					_allowCachePreHoverRotationPipe = false;
				
				} 
			} else if (Input.GetButtonDown("Mouse 2")) { //cancel
				// Cancel clears the drag, the pending destroy list and the red state; nothing is
				// built and no money is spent.
				if (_mcDragA != Vector3.zero || _mcDragB != Vector3.zero) {
					_shouldDrag = false;
					_mcDragA = Vector3.zero;
					_mcDragB = Vector3.zero;
					
					TurnOffGhosts(pipeGhostList, singleGhostPipeList, firstGhost, dragTurnGhost, null, null, halfGhostPipeList);
					firstGhost.gameObject.SetActive(true);
					_buildTurnDown = false;
					_buildTurnRight = false;
					_buildTurnUp= false;
					_buildTurnLeft = false;
					_destroyTracks.Clear();
					_redGhosts = false;
					
				} 
				
				
			} else {
				
				// Between clicks the drag end follows the raw ground hit, which is not
				// grid-snapped here; if the ray misses, the end keeps its previous value.
				if (_mcDragA != Vector3.zero) {
					
					if(_hoverTrackCacheID != 0) {
						firstGhost.gameObject.SetActive(false);
						firstGhost = _halfPipeDragGhost;
						firstGhost.gameObject.SetActive(true);
					}
					
					_shouldDrag = true;
					
					
					
					RaycastHit hit = new RaycastHit();
					Ray ray = _myCam.ScreenPointToRay(Input.mousePosition);
					if (Physics.Raycast (ray, out hit, 10000, _groundMask)) {
						_mcDragB = hit.point;
						
						
					}	
				}
			}
		}
		
		

		
		
		//absolutely prevent diagonals on the pipe
		if (_halfPipeDragGhost.gameObject.activeSelf && Vector3.Angle(_halfPipeDragGhost.transform.forward, _mcDragB - _mcDragA) > 89.9f) {
			// A drag 89.9° or more away from the half-pipe ghost's forward axis collapses to zero
			// length. Vector3.Angle returns 0 for a zero vector, so a zero-length drag passes this
			// check.
			_mcDragB = _mcDragA;
		}
		
		// Without a hover, the ghost is pinned at the drag start while the end moves.
		if (_mcDragA != Vector3.zero && _hoverTrackCacheID == 0) {
			firstGhost.transform.position = _mcDragA;
			firstGhost.transform.position = new Vector3(firstGhost.transform.position.x, _playerSetBuildLevel, firstGhost.transform.position.z);
		}
		
		
		
		// Validation runs in order money, collision, water connection, inside/outside; each step
		// runs only while nothing has failed yet.
		_redGhosts = false;
		
		
		
		//money
		
		if (!_redGhosts) {
			// Adds this ghost's price to the running cost held by _cursorSetter; if money is below
			// that total, the ghosts are turned off and marked red.
			_cursorSetter._attemptBuildingCost += firstGhost.GetComponent<GhostTrackInfo>()._price;
			if (_playerMoney._money < _cursorSetter._attemptBuildingCost) {
				_redGhosts = true;
				_cursorSetter._attemptBuildingErrorKey = _notEnoughMoneyMessage;
				TurnOffGhosts(pipeGhostList, singleGhostPipeList, firstGhost, dragTurnGhost, null, null, halfGhostPipeList);
				firstGhost.gameObject.SetActive(true);
			}
		}

		//collision
		if(!_redGhosts) {
			string _errorKey = string.Empty;
			int _pipeNeedNotBuildIfDiFor = -1;
			// TestCollisionSingle returns true when blocked; an empty error key falls back to the
			// generic message.
			_redGhosts = firstGhost.GetComponent<GhostTrackInfo>().TestCollisionSingle(_factoryPlayerSelectRaycast, out _errorKey, out _pipeNeedNotBuildIfDiFor);

			if (_redGhosts) {
				if (_errorKey == string.Empty) {
					_cursorSetter._attemptBuildingErrorKey = _cantBuildHereMessage;
				} else {
					_cursorSetter._attemptBuildingErrorKey = _errorKey;
				}
			}
		}

		//don't let people build pipes on top (connect) regular structures (four pipes can't accept water)
		if (firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize > 0.4f && !_redGhosts) {
			// This check runs only for ghosts whose _lengthWiseHalfSize is above 0.4.
			_redGhosts = firstGhost.GetComponent<GhostTrackInfo>().PipeAttemptingToConnectToNonWaterPipe();
			if (_redGhosts) {
				_cursorSetter._attemptBuildingErrorKey = "Structure doesn't accept water";
			}

		}

		//can't build if it requires outside and it's inside
		if (!_redGhosts && firstGhost.transform.GetComponent<GhostTrackInfo>().CheckInsideFactory() && firstGhost.GetComponent<GhostTrackInfo>()._requiresOutside) {
			// Because _redGhosts is tested first, CheckInsideFactory is not called once an earlier
			// check has failed.
			_redGhosts = true;
			_cursorSetter._attemptBuildingErrorKey = "Can't build here.";
		}
				
		if (!_redGhosts) {
			// Only a fully valid ghost reaches PipeEvaluateAndPlace; on failure, the objects
			// registered on _lastUsedGhost are painted red instead.
			PipeEvaluateAndPlace(firstGhost, maxDragMagnitude, halfGhostPipeList, pipeGhostList, singleGhostPipeList, dragTurnGhost, pipeColnMask, halfPipeColMask, 0);	
		} else {
			if (_lastUsedGhost != null) {
				foreach (GameObject ghostCreatedThisRun in _lastUsedGhost._myDisableDragGOs) {
					ghostCreatedThisRun.GetComponent<GhostTrackInfo>().TurnColor(_redGhostColor);
				}
			}
		}
		//WATER PIPE EDGES
		foreach (GameObject ghostCreatedThisRun in halfGhostPipeList) {
			// Only active ghosts get their edges recalculated.
			if (ghostCreatedThisRun.gameObject.activeSelf) {
				ghostCreatedThisRun.GetComponent<GhostTrackInfo>().SetWaterPipeEdges();
			}
		}
		foreach (GameObject ghostCreatedThisRun in pipeGhostList) {
			if (ghostCreatedThisRun.gameObject.activeSelf) {
				ghostCreatedThisRun.GetComponent<GhostTrackInfo>().SetWaterPipeEdges();
			}
		}
		foreach (GameObject ghostCreatedThisRun in singleGhostPipeList) {
			if (ghostCreatedThisRun.gameObject.activeSelf) {
				ghostCreatedThisRun.GetComponent<GhostTrackInfo>().SetWaterPipeEdges();
			}
		}
		if (dragTurnGhost != null && dragTurnGhost.gameObject.activeSelf) {
			dragTurnGhost.GetComponent<GhostTrackInfo>().SetWaterPipeEdges();	
		}
		if (firstGhost != null && firstGhost.gameObject.activeSelf) {
			firstGhost.GetComponent<GhostTrackInfo>().SetWaterPipeEdges();	
		}
		//WATER PIPE EDGES





		List<List<GameObject>> _ghostListGhostsToDisable = new List<List<GameObject>>();
		// Collects all four ghost groups so one call can recolor them together.
		_ghostListGhostsToDisable.Add(halfGhostPipeList);
		_ghostListGhostsToDisable.Add(pipeGhostList);
		_ghostListGhostsToDisable.Add(singleGhostPipeList);
		List<GameObject> _firstGhostOrTurn = new List<GameObject>();
		if (firstGhost != null) {
			_firstGhostOrTurn.Add(firstGhost);
		}
		if (dragTurnGhost != null) {
			_firstGhostOrTurn.Add(dragTurnGhost);
		}
		_ghostListGhostsToDisable.Add(_firstGhostOrTurn);

		// Final coloring. A failed placement also hides every half-pipe ghost, and the generic
		// message is used if no earlier step set one.
		if (_redGhosts) {

			//already turned off- just set color - note: done before other stuff
			firstGhost.GetComponent<GhostTrackInfo>().TurnColor(_redGhostColor);
			dragTurnGhost.GetComponent<GhostTrackInfo>().TurnColor(_redGhostColor);

			ChangeGhostColorList(_ghostListGhostsToDisable, _redGhostColor);
			if (_cursorSetter._attemptBuildingErrorKey == string.Empty) {
				_cursorSetter._attemptBuildingErrorKey = "Can't build here";
			}
			foreach (GameObject pipeCachedDisableDrag in halfGhostPipeList) {
				pipeCachedDisableDrag.gameObject.SetActive(false);
			}
		} else {
			firstGhost.GetComponent<GhostTrackInfo>().TurnColor(_greenGhostColor);
			dragTurnGhost.GetComponent<GhostTrackInfo>().TurnColor(_greenGhostColor);
			ChangeGhostColorList(_ghostListGhostsToDisable, _greenGhostColor);
		}
		

		if (_allowCachePreHoverRotationPipe) {
			// Puts back the rotation saved before hover snapping, so hovering does not change the
			// player's chosen rotation.
			_trackRotationValue = _trackRotationValueCache;
		}

		//set track guide
		if (firstGhost.GetComponent<GhostTrackInfo>()._pipeRequiresStrangeExchangeVector) {
	        // Stores the position used by the commit branch, which moves the ghost back here
	        // before building.
	        firstGhost.transform.GetComponent<GhostTrackInfo>()._strangeExchangeVectorCachePos = firstGhost.transform.position;
		}
	}  


}
