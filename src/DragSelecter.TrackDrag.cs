/*
 * Drives the placement preview and build step for a dragged line of track, conveyor or related
 * piece. Each call first registers every drag ghost with the first ghost's disable-drag
 * collections. It then turns the rotate input into a shared four-step rotation index and places
 * the first ghost on a gridded ground point or snaps it to the free end of an existing track. On
 * "Mouse 1" it either anchors the drag start in _mcDragA or builds real objects from the ghosts
 * and charges the player; "Mouse 2" cancels. Validity checks then set _redGhosts and the ghost
 * colour, and a valid non-pit-stop ghost hands the rest of the drag to DragTurn or DragNonTurn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class DragSelecter : MonoBehaviour
{
    /// <summary>
    /// firstGhost is the piece that follows the cursor, and the four lists hold the straight ghosts
    /// used to preview the drag. firstGhost is a parameter, so swapping it for its exchange ghost
    /// below only changes the local reference for the rest of this call. The build-level height,
    /// the rotation index, the drag ends, the hovered track end and the destroy list live in fields
    /// and carry over between calls.
    /// </summary>
    void DragMineCartTrackBehavior(List<GameObject> trackStraightUpDownGhost, List<GameObject> trackStraightLeftRightGhost, GameObject firstGhost, GameObject trackTurnGhost, GameObject trackStraightPrefab, GameObject trackTurnPrefab, bool checksForTrackCeiling, bool checkForFactoryCeiling, int trackType, float turnSize, float straightSize, bool hasSingle, float gridSize, List<GameObject> singleTrackStraightUpDownGhost, List<GameObject> singleTrackStraightLeftRightGhost, LayerMask canBuildTrackMask, LayerMask shouldRenderTrackMask, LayerMask raycastHitTrackMask, int heightBugAdjust, GameObject singleStraightPrefabReference, int dragTurnPrice, int dragStraightPrice, bool checksForFactory, bool triplesPriceForNonSingles = true, float turnGenerosityMultiplier =2.0f)
    {
        // Vector3.zero is the "unset" marker for both drag ends, so any non-zero end counts as an
        // active drag. _currentlyDraggingObject is only ever set to true in this method.
        if (_mcDragA != Vector3.zero || _mcDragB != Vector3.zero)
        {
            _currentlyDraggingObject = true;
        }

        //weird hack to take into consideration dictionary based collider detection - added twice cause cant tell which list will be used for turns
        if (trackTurnGhost != null && !firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.ContainsKey(trackTurnGhost.transform.GetInstanceID()))
        {
            // The dictionary is keyed by transform instance ID and acts as the duplicate check.
            // The list keeps the ghosts in order so they can be recoloured later through
            // _myDisableDragGOs.
            firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.Add(trackTurnGhost.transform.GetInstanceID(), trackTurnGhost);
            firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragGOs.Add(trackTurnGhost);
        }

        // Every ghost list is merged the same way. The ContainsKey guard matters because
        // Dictionary.Add throws on a duplicate key, and these same ghosts are offered again on
        // every call.
        foreach (GameObject go in trackStraightLeftRightGhost)
        {
            if (!firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.ContainsKey(go.transform.GetInstanceID()))
            {
                firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.Add(go.transform.GetInstanceID(), go);
                firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragGOs.Add(go);
            }
        }
        foreach (GameObject go in trackStraightUpDownGhost)
        {
            if (!firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.ContainsKey(go.transform.GetInstanceID()))
            {
                firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.Add(go.transform.GetInstanceID(), go);
                firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragGOs.Add(go);
            }
        }

        // The single-track ghost lists are registered too, so all four straight lists share one
        // disable-drag set.
        foreach (GameObject go in singleTrackStraightUpDownGhost)
        {
            if (!firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.ContainsKey(go.transform.GetInstanceID()))
            {
                firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.Add(go.transform.GetInstanceID(), go);
                firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragGOs.Add(go);
            }
        }
        foreach (GameObject go in singleTrackStraightLeftRightGhost)
        {
            if (!firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.ContainsKey(go.transform.GetInstanceID()))
            {
                firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.Add(go.transform.GetInstanceID(), go);
                firstGhost.GetComponent<GhostTrackInfo>()._myDisableDragGOs.Add(go);
            }
        }
        if (firstGhost != null)
        {
            // Shows the ghost and pins it to the player's chosen build height, keeping its x and
            // z.
            firstGhost.gameObject.SetActive(true);
            firstGhost.transform.position = new Vector3(firstGhost.transform.position.x, _playerSetBuildLevel, firstGhost.transform.position.z);
        }
        // Cleared on every call; it is set to true again only in the idle branch below, while a
        // drag start is anchored and no button went down.
        _shouldDrag = false;

        // Edge detection: _pressedRotate latches while the axis is held, so one press advances the
        // rotation index by exactly one step. Each step also clears the four _buildTurn direction
        // flags.
        if (Input.GetAxisRaw("RotateObject") > 0.0001f)
        {
            if (!_pressedRotate)
            {
                _pressedRotate = true;
                _buildTurnDown = false;
                _buildTurnRight = false;
                _buildTurnUp = false;
                _buildTurnLeft = false;
                // The index cycles 0, 1, 2, 3, 0. For example, a press at 3 gives 4, which wraps
                // back to 0.
                _trackRotationValue++;
                if (_trackRotationValue > 3)
                {
                    _trackRotationValue = 0;
                }
            }
        }
        else
        {
            _pressedRotate = false;
        }
        // Remembers whether this call swapped in the exchange ghost; the snap logic further down
        // uses it to pick between two rotation indices.
        bool didExchangeRotate = false;
        // Pieces with an exchange ghost use it for the rotation indices listed in _exchangeKeys.
        // The current ghost is hidden, its exchange ghost is moved to the same spot and shown, and
        // from here on firstGhost refers to the exchange ghost. For any other index the exchange
        // ghost is hidden instead.
        if (firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhost != null)
        {
            if (firstGhost.GetComponent<GhostTrackInfo>()._exchangeKeys.ContainsKey(_trackRotationValue))
            {
                didExchangeRotate = true;
                firstGhost.gameObject.SetActive(false);
                firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhost.transform.position = firstGhost.transform.position;
                firstGhost = firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhost;
                firstGhost.gameObject.SetActive(true);
            }
            else
            {
                firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhost.gameObject.SetActive(false);
            }
            // Exchange-capable pieces have only two orientations: indices 0 and 1 both map to the
            // up/down rotation, and 2 and 3 both map to the left/right rotation.
            if (_trackRotationValue == 0)
            {
                firstGhost.transform.rotation = _upDownRotationStraightTrack;
            }
            else if (_trackRotationValue == 2)
            {
                firstGhost.transform.rotation = _leftRightRotationStraightTrack;
            }
            else if (_trackRotationValue == 1)
            {
                firstGhost.transform.rotation = _upDownRotationStraightTrack;
            }
            else if (_trackRotationValue == 3)
            {
                firstGhost.transform.rotation = _leftRightRotationStraightTrack;
            }

        }
        else if (firstGhost.transform.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
        {
            // The right-turn conveyor mapping runs one step ahead of the others: 0 gives
            // left/right, 1 gives flipped up/down, 2 gives flipped left/right and 3 gives up/down.
            if (_trackRotationValue == 0)
            {
                firstGhost.transform.rotation = _leftRightRotationStraightTrack;
            }
            else if (_trackRotationValue == 2)
            {
                firstGhost.transform.rotation = _leftRightRotationStraightTrackFlip;
            }
            else if (_trackRotationValue == 1)
            {
                firstGhost.transform.rotation = _upDownRotationStraightTrackFlip;
            }
            else if (_trackRotationValue == 3)
            {
                firstGhost.transform.rotation = _upDownRotationStraightTrack;
            }
        }
        else if (firstGhost.transform.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost)
        {
            // The left-turn conveyor mapping is the same as the default mapping below.
            if (_trackRotationValue == 0)
            {
                firstGhost.transform.rotation = _upDownRotationStraightTrack;
            }
            else if (_trackRotationValue == 2)
            {
                firstGhost.transform.rotation = _upDownRotationStraightTrackFlip;
            }
            else if (_trackRotationValue == 1)
            {
                firstGhost.transform.rotation = _leftRightRotationStraightTrack;
            }
            else if (_trackRotationValue == 3)
            {
                firstGhost.transform.rotation = _leftRightRotationStraightTrackFlip;
            }
        }
        else
        {
            // Default mapping: 0 gives up/down, 1 gives left/right, 2 gives flipped up/down and 3
            // gives flipped left/right. The snap code further down reads a track end's rotation
            // back into the index using this same order.
            if (_trackRotationValue == 0)
            {
                firstGhost.transform.rotation = _upDownRotationStraightTrack;
            }
            else if (_trackRotationValue == 2)
            {
                firstGhost.transform.rotation = _upDownRotationStraightTrackFlip;
            }
            else if (_trackRotationValue == 1)
            {
                firstGhost.transform.rotation = _leftRightRotationStraightTrack;
            }
            else if (_trackRotationValue == 3)
            {
                firstGhost.transform.rotation = _leftRightRotationStraightTrackFlip;
            }
        }

        // This mouse ray is reused by the ground raycasts below until it is rebuilt in the idle
        // and hover branches.
        Ray ray = _myCam.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // A truck pit stop is placed here only before a drag start is anchored. It sits on the
        // gridded ground point at a fixed height of -0.5 and is pushed 1.5 units along its facing
        // axis. For example, with index 0 a grid point of (4, y, 8) becomes (4, -0.5, 6.5).
        if (firstGhost.GetComponent<GhostTrackInfo>()._isTruckPitStop &&_mcDragA == Vector3.zero && Physics.Raycast(ray, out hit, 10000, _groundMask))
        {
            firstGhost.transform.position = ConvertToNbyNGrid(hit.point, gridSize, gridSize);
            firstGhost.transform.position = new Vector3(firstGhost.transform.position.x, -0.5f, firstGhost.transform.position.z);

            if (_trackRotationValue == 0)
            {
                firstGhost.transform.rotation = _upDownRotationStraightTrack;
                firstGhost.transform.position -= Vector3.forward * 1.5f;
            }
            else if (_trackRotationValue == 2)
            {
                firstGhost.transform.rotation = _upDownRotationStraightTrackFlip;
                firstGhost.transform.position += Vector3.forward * 1.5f;
            }
            else if (_trackRotationValue == 1)
            {
                firstGhost.transform.rotation = _leftRightRotationStraightTrack;
                firstGhost.transform.position -= Vector3.right * 1.5f;
            }
            else if (_trackRotationValue == 3)
            {
                firstGhost.transform.rotation = _leftRightRotationStraightTrackFlip;
                firstGhost.transform.position += Vector3.right * 1.5f;
            }
        }
        else if (firstGhost.GetComponent<GhostTrackInfo>()._requiresGridAdjustment && _mcDragA == Vector3.zero && Physics.Raycast(ray, out hit, 10000, _groundMask))
        {
            // Same idea as the pit stop, but the piece sits at the build level and is shifted by
            // its own _requiresAdjustmentValue. Both kinds are skipped by the generic positioning
            // below, so their position is set only here.
            firstGhost.transform.position = ConvertToNbyNGrid(hit.point, gridSize, gridSize);
            firstGhost.transform.position = new Vector3(firstGhost.transform.position.x, _playerSetBuildLevel, firstGhost.transform.position.z);
            if (_trackRotationValue == 0)
            {
                firstGhost.transform.rotation = _upDownRotationStraightTrack;
                firstGhost.transform.position -= Vector3.forward * firstGhost.GetComponent<GhostTrackInfo>()._requiresAdjustmentValue;
            }
            else if (_trackRotationValue == 2)
            {
                firstGhost.transform.rotation = _upDownRotationStraightTrackFlip;
                firstGhost.transform.position += Vector3.forward * firstGhost.GetComponent<GhostTrackInfo>()._requiresAdjustmentValue;
            }
            else if (_trackRotationValue == 1)
            {
                firstGhost.transform.rotation = _leftRightRotationStraightTrack;
                firstGhost.transform.position -= Vector3.right * firstGhost.GetComponent<GhostTrackInfo>()._requiresAdjustmentValue;
            }
            else if (_trackRotationValue == 3)
            {
                firstGhost.transform.rotation = _leftRightRotationStraightTrackFlip;
                firstGhost.transform.position += Vector3.right * firstGhost.GetComponent<GhostTrackInfo>()._requiresAdjustmentValue;
            }
        }

        // A first press anchors the drag start. A press while anchored commits the drag and builds
        // the real objects.
        if (Input.GetButtonDown("Mouse 1"))
        {
            if (_mcDragA == Vector3.zero)
            {
                // While hovering a free track end, the anchor becomes the ghost's current
                // position. At this point in the call that position still holds the snap computed
                // on an earlier call.
                if (_hoverTrackCacheID != 0)
                {
                    _mcDragA = firstGhost.transform.position;
                }
                else if (Physics.Raycast(ray, out hit, 10000, _groundMask))
                {
                    // Without a hovered track end, the anchor is the ground hit point snapped to
                    // the grid.
                    Vector3 tempStorage = ConvertToNbyNGrid(hit.point, gridSize, gridSize);
                    _mcDragA = tempStorage;
                    // The anchor gets the same 1.5-unit shift per rotation index as the pit stop
                    // preview, so the build starts where the ghost was drawn.
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isTruckPitStop)
                    {
                        if (_trackRotationValue == 0)
                        {
                            firstGhost.transform.rotation = _upDownRotationStraightTrack;
                            _mcDragA -= Vector3.forward * 1.5f;
                        }
                        else if (_trackRotationValue == 2)
                        {
                            firstGhost.transform.rotation = _upDownRotationStraightTrackFlip;
                            _mcDragA += Vector3.forward * 1.5f;
                        }
                        else if (_trackRotationValue == 1)
                        {
                            firstGhost.transform.rotation = _leftRightRotationStraightTrack;
                            _mcDragA -= Vector3.right * 1.5f;
                        }
                        else if (_trackRotationValue == 3)
                        {
                            firstGhost.transform.rotation = _leftRightRotationStraightTrackFlip;
                            _mcDragA += Vector3.right * 1.5f;
                        }
                    }
                    else if (firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhost != null)
                    {
                        if (_trackRotationValue == 0)
                        {
                            firstGhost.transform.position -= Vector3.right * firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhostLeftRightMult;
                            _mcDragA -= Vector3.right * firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhostLeftRightMult;
                        }
                        else if (_trackRotationValue == 2)
                        {
                            firstGhost.transform.position += Vector3.forward * firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhostUpDownMult;
                            _mcDragA += Vector3.forward * firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhostUpDownMult;
                        }
                        else if (_trackRotationValue == 1)
                        {
                            firstGhost.transform.position -= Vector3.right * firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhostLeftRightMult;
                            _mcDragA -= Vector3.right * firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhostLeftRightMult;
                        }
                        else if (_trackRotationValue == 3)
                        {
                            firstGhost.transform.position += Vector3.forward *firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhostUpDownMult;
                            _mcDragA += Vector3.forward*firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhostUpDownMult;

                        }
                    }
                }
            }
            else
            {
                // Commit path. Each branch follows the same order: clear overlaps, settle the turn
                // value from the furthest piece, create the real objects from the ghost lists,
                // hide the ghosts, then clear crossroad status on the same lists.
                if (_mcDragA != Vector3.zero || _mcDragB != Vector3.zero)
                {
                    _shouldDrag = false;
                    // Conveyors take their turn piece from the _currentConveyorTurnGhost field
                    // rather than from the trackTurnGhost parameter.
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorGhost)
                    {
                        if (_currentConveyorTurnGhost != null && _currentConveyorTurnGhost.gameObject.activeSelf && !firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost && !firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost
                            && Vector3.Distance(firstGhost.transform.position, _currentConveyorTurnGhost.transform.position) < 0.8f)
                        {
                            firstGhost.gameObject.SetActive(false);
                        }
                        if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost || firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                        {
                            // The turn list always starts with firstGhost. trackTurnGhost is added
                            // only when it is a different transform, so the same object never
                            // appears twice in the search.
                            List<GameObject> tempTurnList = new List<GameObject>();
                            tempTurnList.Add(firstGhost);
                            if (trackTurnGhost != null && firstGhost == null)
                            {
                                tempTurnList.Add(trackTurnGhost);
                            }
                            else if (trackTurnGhost != null && firstGhost != null && trackTurnGhost.transform.GetInstanceID() != firstGhost.transform.GetInstanceID())
                            {
                                tempTurnList.Add(trackTurnGhost);
                            }
                            // The search order is the turn list first, then single left/right,
                            // left/right, single up/down and up/down. The piece that
                            // DeactivateOverlappingPieces reports as furthest sets the first
                            // ghost's new turn value before anything is created.
                            List<List<GameObject>> overlappingSearchList = new List<List<GameObject>>();
                            overlappingSearchList.Add(tempTurnList);
                            overlappingSearchList.Add(singleTrackStraightLeftRightGhost);
                            overlappingSearchList.Add(trackStraightLeftRightGhost);
                            overlappingSearchList.Add(singleTrackStraightUpDownGhost);
                            overlappingSearchList.Add(trackStraightUpDownGhost);
                            GameObject furthestPiece = DeactivateOverlappingPieces(overlappingSearchList, firstGhost);
                            SetNewTurnValueFromFurthestPiece(furthestPiece, firstGhost);
                            // When the first ghost is itself a conveyor turn, no separate turn
                            // ghost and no turn prefab are passed, so only the first ghost and the
                            // straight ghosts are built.
                            CreateRealTrackGOsFromGhosts(trackStraightUpDownGhost, trackStraightLeftRightGhost, firstGhost, null, trackStraightPrefab, singleStraightPrefabReference,null, checksForTrackCeiling, checkForFactoryCeiling, trackType, singleTrackStraightUpDownGhost, singleTrackStraightLeftRightGhost, _destroyTracks, null, null);
                            TurnOffGhosts(trackStraightUpDownGhost, trackStraightLeftRightGhost, firstGhost, null, singleTrackStraightUpDownGhost, singleTrackStraightLeftRightGhost, null);
                            TurnOffAllCrossRoadStatus(overlappingSearchList);
                        }
                        else
                        {
                            // For a straight conveyor, the active turn ghost's _prefabReference is
                            // passed as the turn prefab, and that turn ghost joins the search list
                            // only while it is active.
                            GameObject currentExcludeTurn = null;
                            if (_currentConveyorTurnGhost != null)
                            {
                                currentExcludeTurn = _currentConveyorTurnGhost.GetComponent<GhostTrackInfo>()._prefabReference;
                            }
                            List<GameObject> tempTurnList = new List<GameObject>();
                            tempTurnList.Add(firstGhost);
                            if (trackTurnGhost != null && firstGhost == null)
                            {
                                if (_currentConveyorTurnGhost != null && _currentConveyorTurnGhost.gameObject.activeSelf)
                                {
                                    tempTurnList.Add(_currentConveyorTurnGhost);
                                }
                            }
                            else if (trackTurnGhost != null && firstGhost != null && trackTurnGhost.transform.GetInstanceID() != firstGhost.transform.GetInstanceID()
                                && _currentConveyorTurnGhost != null && _currentConveyorTurnGhost.gameObject.activeSelf)
                            {
                                tempTurnList.Add(_currentConveyorTurnGhost);
                            }
                            List<List<GameObject>> overlappingSearchList = new List<List<GameObject>>();
                            overlappingSearchList.Add(tempTurnList);
                            overlappingSearchList.Add(singleTrackStraightLeftRightGhost);
                            overlappingSearchList.Add(trackStraightLeftRightGhost);
                            overlappingSearchList.Add(singleTrackStraightUpDownGhost);
                            overlappingSearchList.Add(trackStraightUpDownGhost);
                            GameObject furthestPiece = DeactivateOverlappingPieces(overlappingSearchList, firstGhost);
                            SetNewTurnValueFromFurthestPiece(furthestPiece, firstGhost);
                            CreateRealTrackGOsFromGhosts(trackStraightUpDownGhost, trackStraightLeftRightGhost, firstGhost, _currentConveyorTurnGhost, trackStraightPrefab, singleStraightPrefabReference, currentExcludeTurn, checksForTrackCeiling, checkForFactoryCeiling, trackType, singleTrackStraightUpDownGhost, singleTrackStraightLeftRightGhost, _destroyTracks, null, null);
                            TurnOffGhosts(trackStraightUpDownGhost, trackStraightLeftRightGhost, firstGhost, _currentConveyorTurnGhost, singleTrackStraightUpDownGhost, singleTrackStraightLeftRightGhost, null);
                            TurnOffAllCrossRoadStatus(overlappingSearchList);

                        }

                    }
                    else
                    {
                        // An exchanged ghost is moved back to the position cached at the end of an
                        // earlier call, undoing any offsets applied to it in this call before it
                        // is built.
                        if (firstGhost.GetComponent<GhostTrackInfo>()._isExchangedGhost)
                        {
                            firstGhost.transform.position = firstGhost.GetComponent<GhostTrackInfo>()._strangeExchangeVectorCachePos;
                        }
                        // A straight ghost that lies within turnSize of the active turn ghost is
                        // hidden before the build, the same as the 0.8-unit conveyor rule.
                        if (trackTurnGhost != null && trackTurnGhost.gameObject.activeSelf && !firstGhost.GetComponent<GhostTrackInfo>()._isTurn && Vector3.Distance(firstGhost.transform.position, trackTurnGhost.transform.position) < turnSize)
                        {
                            firstGhost.gameObject.SetActive(false);
                        }
                        // For a pit stop, _destroyTracks is refilled at the ghost's current
                        // position so the list handed to CreateRealTrackGOsFromGhosts matches
                        // where it will be built.
                        if (firstGhost.GetComponent<GhostTrackInfo>()._isTruckPitStop && firstGhost.gameObject.activeSelf)
                        {
                            firstGhost.GetComponent<GhostTrackInfo>().CanTruckLoadStationRenderHere(out _destroyTracks,firstGhost.GetComponent<GhostTrackInfo>()._myCollisionTestMaskGeneral, canBuildTrackMask);

                        }

                        List<GameObject> tempTurnList = new List<GameObject>();
                        tempTurnList.Add(firstGhost);
                        if (trackTurnGhost != null && firstGhost == null)
                        {
                            tempTurnList.Add(trackTurnGhost);
                        }
                        else if (trackTurnGhost != null && firstGhost != null && trackTurnGhost.transform.GetInstanceID() != firstGhost.transform.GetInstanceID())
                        {
                            tempTurnList.Add(trackTurnGhost);
                        }

                        List<List<GameObject>> overlappingSearchList = new List<List<GameObject>>();
                        overlappingSearchList.Add(tempTurnList);
                        overlappingSearchList.Add(singleTrackStraightLeftRightGhost);
                        overlappingSearchList.Add(trackStraightLeftRightGhost);
                        overlappingSearchList.Add(singleTrackStraightUpDownGhost);
                        overlappingSearchList.Add(trackStraightUpDownGhost);
                        GameObject furthestPiece = DeactivateOverlappingPieces(overlappingSearchList, firstGhost);
                        SetNewTurnValueFromFurthestPiece(furthestPiece, firstGhost);
                        CreateRealTrackGOsFromGhosts(trackStraightUpDownGhost, trackStraightLeftRightGhost, firstGhost, trackTurnGhost, trackStraightPrefab, singleStraightPrefabReference, trackTurnPrefab, checksForTrackCeiling, checkForFactoryCeiling, trackType, singleTrackStraightUpDownGhost, singleTrackStraightLeftRightGhost, _destroyTracks, null, null);
                        TurnOffGhosts(trackStraightUpDownGhost, trackStraightLeftRightGhost, firstGhost, trackTurnGhost, singleTrackStraightUpDownGhost, singleTrackStraightLeftRightGhost, null);
                        TurnOffAllCrossRoadStatus(overlappingSearchList);

                    }
                    // The charge depends only on _successfullyCreatedGhosts. _trackPurchaseAmount
                    // is taken from the PlayerMoney on the main camera, and that component's
                    // _doingMonthlyCharge flag is cleared.
                    if (_successfullyCreatedGhosts)
                    {
                        Camera.main.transform.GetComponent<PlayerMoney>()._doingMonthlyCharge = false;
                        Camera.main.transform.GetComponent<PlayerMoney>()._money -= _trackPurchaseAmount;
                    }
                    // Reshows the first ghost after it may have been hidden by the distance checks
                    // or by TurnOffGhosts, so the preview keeps following the cursor.
                    firstGhost.gameObject.SetActive(true);

                    // Resetting the turn flags, the destroy list and both drag ends returns the
                    // next call to the unanchored hover state.
                    _buildTurnDown = false;
                    _buildTurnRight = false;
                    _buildTurnUp = false;
                    _buildTurnLeft = false;
                    _destroyTracks.Clear();
                    _mcDragA = Vector3.zero;
                    _mcDragB = Vector3.zero;

                }

            }
        }
        else if (Input.GetButtonDown("Mouse 2"))
        {

            // Cancels an active drag without building or charging. The ghosts to hide use the same
            // conveyor-versus-track turn ghost choice as the commit path.
            if (_mcDragA != Vector3.zero || _mcDragB != Vector3.zero)
            {
                _shouldDrag = false;
                _mcDragA = Vector3.zero;
                _mcDragB = Vector3.zero;
                if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorGhost)
                {
                    TurnOffGhosts(trackStraightUpDownGhost, trackStraightLeftRightGhost, firstGhost, _currentConveyorTurnGhost, singleTrackStraightUpDownGhost, singleTrackStraightLeftRightGhost, null);
                }
                else
                {
                    TurnOffGhosts(trackStraightUpDownGhost, trackStraightLeftRightGhost, firstGhost, trackTurnGhost, singleTrackStraightUpDownGhost, singleTrackStraightLeftRightGhost, null);
                }
                firstGhost.gameObject.SetActive(true);
                _buildTurnDown = false;
                _buildTurnRight = false;
                _buildTurnUp = false;
                _buildTurnLeft = false;
                _destroyTracks.Clear();

            }

        }
        else
        {
            // No button went down. While anchored, the drag end follows the raw ground hit point,
            // not passed through ConvertToNbyNGrid here, and _shouldDrag allows the drag layout to
            // run.
            if (_mcDragA != Vector3.zero)
            {
                _currentlyDraggingObject = true;
                _shouldDrag = true;
                ray = _myCam.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit, 10000, _groundMask))
                {
                    _mcDragB = hit.point;

                }
            }
        }
        // _redGhosts is rebuilt from false on every call, and each check below can only turn it
        // on. A conveyor ghost outside a factory fails straight away with its own message.
        _redGhosts = false;
        if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorGhost && !firstGhost.GetComponent<GhostTrackInfo>().CheckInsideFactory())
        {
            _redGhosts = true;
            _cursorSetter._attemptBuildingErrorKey = "Must be built inside.";
        }
        // While anchored, a regular ghost stays on the drag start at build height. Pit stops and
        // grid-adjusted pieces keep whatever position they already have.
        if (_mcDragA != Vector3.zero && !firstGhost.GetComponent<GhostTrackInfo>()._isTruckPitStop && !firstGhost.GetComponent<GhostTrackInfo>()._requiresGridAdjustment)
        {
            Vector3 tempVector = _mcDragA;
            firstGhost.transform.position = tempVector;
            firstGhost.transform.position = new Vector3(firstGhost.transform.position.x, _playerSetBuildLevel, firstGhost.transform.position.z);
        }
        // Hover state: the ghost follows the gridded cursor, then tries to snap onto a free end of
        // existing track.
        if (_mcDragA == Vector3.zero)
        {
            ray = _myCam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 10000, _groundMask))
            {
                // The ghost is shown only when the ground ray hits; pit stops and grid-adjusted
                // pieces were already placed above.
                firstGhost.gameObject.SetActive(true);
                Vector3 tempVector = ConvertToNbyNGrid(hit.point, gridSize, gridSize);
                if (!firstGhost.GetComponent<GhostTrackInfo>()._isTruckPitStop && !firstGhost.GetComponent<GhostTrackInfo>()._requiresGridAdjustment)
                {
                    firstGhost.transform.position = tempVector;
                    firstGhost.transform.position = new Vector3(firstGhost.transform.position.x, _playerSetBuildLevel, firstGhost.transform.position.z);
                }
            }

            // Snapping needs a hit on the track mask whose TrackForwardBackwardTransformHolder is
            // on the same build level as the player.
            if (Physics.Raycast(ray, out hit, 10000, raycastHitTrackMask) && !firstGhost.GetComponent<GhostTrackInfo>()._isTruckPitStop && !firstGhost.GetComponent<GhostTrackInfo>()._requiresGridAdjustment)
            {
                TrackForwardBackwardTransformHolder foundTransformHolder = hit.transform.GetComponent<TrackForwardBackwardTransformHolder>();
                if (foundTransformHolder != null && foundTransformHolder._myBuildLevel == _playerSetBuildLevel)
                {
                    firstGhost.gameObject.SetActive(true);
                    Vector3 closestPoint = hit.point;
                    Transform closestTransform = null;
                    // Picks a free end. If both ends are free, the one nearer the hit point wins,
                    // and a tie goes to the backward end because the comparison is strict. If one
                    // end is taken, the other is used. If both are taken, closestTransform stays
                    // null and the hover cache is cleared.
                    if (!foundTransformHolder._backSpotTaken && !foundTransformHolder._forwardSpotTaken)
                    {
                        if ((closestPoint - foundTransformHolder._backwardTransform.position).sqrMagnitude > (closestPoint - foundTransformHolder._forwardTransform.position).sqrMagnitude)
                        {
                            closestTransform =foundTransformHolder._forwardTransform;
                        }
                        else
                        {
                            closestTransform = foundTransformHolder._backwardTransform;
                        }
                    }
                    else if (foundTransformHolder._backSpotTaken && !foundTransformHolder._forwardSpotTaken)
                    {
                        closestTransform = foundTransformHolder._forwardTransform;
                    }
                    else if (!foundTransformHolder._backSpotTaken && foundTransformHolder._forwardSpotTaken)
                    {
                        closestTransform = foundTransformHolder._backwardTransform;
                    }
                    if (closestTransform != null)
                    {
                        Vector3 snapVectorPoint;
                        snapVectorPoint = new Vector3();
                        if (firstGhost.GetComponent<GhostTrackInfo>()._isTurn)
                        {
                            // The ghost is pushed out from the end along its forward axis by its
                            // length minus the holder's _transformDistances. A turn uses its full
                            // length and a straight uses half. For example, with a half size of
                            // 1.5 and a distance of 0.5, a straight moves 1.0 and a turn moves
                            // 2.5, and the result is then gridded.
                            snapVectorPoint = ConvertToNbyNGrid(closestTransform.position + closestTransform.forward * ((firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2f) - foundTransformHolder._transformDistances), gridSize, gridSize);
                        }
                        else
                        {
                            snapVectorPoint = ConvertToNbyNGrid(closestTransform.position + closestTransform.forward * (firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - foundTransformHolder._transformDistances), gridSize, gridSize);

                        }
                        firstGhost.transform.position = snapVectorPoint;
                        firstGhost.transform.position = new Vector3(firstGhost.transform.position.x, _playerSetBuildLevel, firstGhost.transform.position.z);
                        // The rotation is taken from the track end only when the hovered end
                        // changes. While the cursor stays on the same end, the rotate key can
                        // still change it.
                        if (_hoverTrackCacheID != closestTransform.GetInstanceID())
                        {
                            _hoverTrackCacheID = closestTransform.GetInstanceID();
                            if (firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhost != null)
                            {
                                // An exchange ghost is compared against only the two base
                                // rotations. A swapped-in ghost gets index 0 or 2, and an
                                // unswapped one gets 1 or 3, matching the two-orientation mapping
                                // above.
                                float testUpDown = Quaternion.Angle(closestTransform.rotation, _upDownRotationStraightTrack);
                                float testLeftRight = Quaternion.Angle(closestTransform.rotation, _leftRightRotationStraightTrack);
                                if (testUpDown < testLeftRight)
                                {
                                    firstGhost.transform.rotation = _upDownRotationStraightTrack;
                                    if (didExchangeRotate)
                                    {
                                        _trackRotationValue = 0;
                                    }
                                    else
                                    {
                                        _trackRotationValue = 1;
                                    }
                                }
                                else
                                {
                                    firstGhost.transform.rotation = _leftRightRotationStraightTrack;
                                    if (didExchangeRotate)
                                    {
                                        _trackRotationValue = 2;
                                    }
                                    else
                                    {
                                        _trackRotationValue = 3;
                                    }
                                }
                            }
                            else
                            {
                                // Takes the nearest of the four rotations and stores its index in
                                // the default order. All comparisons are strict, so a tie falls
                                // through to flipped left/right (index 3). For example, an end
                                // facing exactly up/down gives testUpDown 0 and index 0.
                                float testUpDown = Quaternion.Angle(closestTransform.rotation, _upDownRotationStraightTrack);
                                float testLeftRight = Quaternion.Angle(closestTransform.rotation, _leftRightRotationStraightTrack);
                                float testUpDownFlip = Quaternion.Angle(closestTransform.rotation, _upDownRotationStraightTrackFlip);
                                float testLeftRightFlip = Quaternion.Angle(closestTransform.rotation, _leftRightRotationStraightTrackFlip);
                                if (testUpDown < testLeftRight && testUpDown < testUpDownFlip && testUpDown < testLeftRightFlip)
                                {
                                    firstGhost.transform.rotation = _upDownRotationStraightTrack;
                                    _trackRotationValue = 0;
                                }
                                else if (testLeftRight < testUpDown && testLeftRight < testUpDownFlip && testLeftRight < testLeftRightFlip)
                                {
                                    firstGhost.transform.rotation = _leftRightRotationStraightTrack;
                                    _trackRotationValue = 1;
                                }
                                else if (testUpDownFlip < testUpDown && testUpDownFlip < testLeftRight && testUpDownFlip < testLeftRightFlip)
                                {
                                    firstGhost.transform.rotation = _upDownRotationStraightTrackFlip;
                                    _trackRotationValue = 2;
                                }
                                else
                                {
                                    firstGhost.transform.rotation = _leftRightRotationStraightTrackFlip;
                                    _trackRotationValue = 3;
                                }

                            }
                        }
                    }
                    else
                    {
                        // Both ends of the hovered track are taken, so nothing is snapped and the
                        // next free end found counts as new.
                        _hoverTrackCacheID = 0;
                    }
                }
            }
            else
            {
                // No track was hit, or the piece is a pit stop or grid-adjusted, so the hover
                // cache is cleared.
                _hoverTrackCacheID = 0;
            }
            if (firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhost != null)
            {
                if (_trackRotationValue == 0)
                {
                    firstGhost.transform.position -= Vector3.right * firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhostLeftRightMult;
                }
                else if (_trackRotationValue == 2)
                {
                    firstGhost.transform.position += Vector3.forward *firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhostUpDownMult;
                }
                else if (_trackRotationValue == 1)
                {
                    firstGhost.transform.position -= Vector3.right * firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhostLeftRightMult;
                }
                else if (_trackRotationValue == 3)
                {
                    firstGhost.transform.position += Vector3.forward * firstGhost.GetComponent<GhostTrackInfo>()._exchangeGhostUpDownMult;
                }
            }
        }
        // The first ghost's price is added to the running building cost shown at the cursor. If
        // the total exceeds the player's money, the preview turns red, the drag ghosts are hidden
        // and only the first ghost stays visible.
        _cursorSetter._attemptBuildingCost += firstGhost.GetComponent<GhostTrackInfo>()._price;
        if (_cursorSetter._attemptBuildingCost > _playerMoney._money)
        {
            _redGhosts = true;
            _cursorSetter._attemptBuildingErrorKey = _notEnoughMoneyMessage;
            if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorGhost)
            {
                TurnOffGhosts(trackStraightUpDownGhost, trackStraightLeftRightGhost, firstGhost, _currentConveyorTurnGhost, singleTrackStraightUpDownGhost, singleTrackStraightLeftRightGhost, null);
            }
            else
            {
                TurnOffGhosts(trackStraightUpDownGhost, trackStraightLeftRightGhost, firstGhost, trackTurnGhost, singleTrackStraightUpDownGhost, singleTrackStraightLeftRightGhost, null);
            }
            firstGhost.gameObject.SetActive(true);
        }

        // Pieces with a horizontal offset get side adjustment modifiers and a shift. An exchanged
        // ghost with index 1 moves -1 on x and otherwise moves +1 on z. A non-exchanged ghost with
        // index 0 moves +2 on x and otherwise moves -2 on z.
        if (firstGhost.GetComponent<GhostTrackInfo>()._horizontalOffset > 0)
        {
            if (firstGhost.transform.GetComponent<GhostTrackInfo>()._isExchangedGhost)
            {

                if (_trackRotationValue == 1)
                {
                    firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideAdjustModifier = 0.5f;
                    firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideAdjustModifier = -2.5f;
                    firstGhost.transform.position -= Vector3.right;
                }
                else
                {
                    firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideAdjustModifier = 2.5f;
                    firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideAdjustModifier = -0.5f;
                    firstGhost.transform.position += Vector3.forward;
                }

            }
            else if (_trackRotationValue == 0)
            {
                firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideAdjustModifier = 0.5f;
                firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideAdjustModifier = 3.5f;
                firstGhost.transform.position += Vector3.right * 2;
            }
            else
            {
                firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideAdjustModifier = -3.5f;
                firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideAdjustModifier = -0.5f;
                firstGhost.transform.position -= Vector3.forward * 2;
            }
        }

        // Pit stops are validated by CanTruckLoadStationRenderHere, which also refills
        // _destroyTracks. Other pieces use TestCollision, and its error text replaces the cursor
        // message only when it is non-empty.
        if (firstGhost.GetComponent<GhostTrackInfo>()._isTruckPitStop && !_redGhosts)
        {
            _redGhosts = !firstGhost.GetComponent<GhostTrackInfo>().CanTruckLoadStationRenderHere(out _destroyTracks, firstGhost.GetComponent<GhostTrackInfo>()._myCollisionTestMaskGeneral, canBuildTrackMask);
        }
        else if (!_redGhosts)
        {
            string tempError;
            _redGhosts = firstGhost.GetComponent<GhostTrackInfo>().TestCollision(canBuildTrackMask , firstGhost.GetComponent<GhostTrackInfo>()._createsXRoads, out tempError);
            if (_redGhosts && tempError != string.Empty)
            {
                _cursorSetter._attemptBuildingErrorKey = tempError;
            }
        }
        // Only when checksForFactory is set: a piece inside a factory fails if it requires
        // outside, and a piece outside fails if it requires inside.
        if (checksForFactory && !_redGhosts)
        {
            if (firstGhost.transform.GetComponent<GhostTrackInfo>().CheckInsideFactory())
            {
                if (firstGhost.GetComponent<GhostTrackInfo>()._requiresOutside)
                {
                    _redGhosts = true;
                }
            }
            else if (firstGhost.GetComponent<GhostTrackInfo>()._requiresInside)
            {
                _redGhosts = true;
            }
        }

        // Only before anchoring: the pieces touching the ghost's front and back must be
        // connectable by DetectCanConnectTracks. Pit stops pass the just-filled _destroyTracks to
        // both neighbour tests.
        if (!_redGhosts && _mcDragA == Vector3.zero)
        {
            GameObject frontPiece;
            GameObject backPiece;
            if(firstGhost.GetComponent<GhostTrackInfo>()._isTruckPitStop)
            {
                firstGhost.GetComponent<GhostTrackInfo>().CanTruckLoadStationRenderHere(out _destroyTracks, firstGhost.GetComponent<GhostTrackInfo>()._myCollisionTestMaskGeneral, canBuildTrackMask);
                frontPiece = firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollisionGetGO(shouldRenderTrackMask, firstGhost.GetComponent<GhostTrackInfo>()._createsXRoads, null, _destroyTracks);
                backPiece = firstGhost.GetComponent<GhostTrackInfo>().TestBackCollisionGetGO(shouldRenderTrackMask, firstGhost.GetComponent<GhostTrackInfo>()._createsXRoads, null, _destroyTracks);
            }
            else
            {
                frontPiece = firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollisionGetGO(shouldRenderTrackMask, firstGhost.GetComponent<GhostTrackInfo>()._createsXRoads, null, null);
                backPiece = firstGhost.GetComponent<GhostTrackInfo>().TestBackCollisionGetGO(shouldRenderTrackMask, firstGhost.GetComponent<GhostTrackInfo>()._createsXRoads, null, null);
            }
            _redGhosts = !DetectCanConnectTracks(frontPiece, backPiece,trackType, firstGhost.GetComponent<GhostTrackInfo>()._frontArrowStandin, firstGhost.GetComponent<GhostTrackInfo>()._backArrowStandin);
            if (_redGhosts)
            {
                _cursorSetter._attemptBuildingErrorKey = _occupiedTracksMessage;
            }
        }
        // Non-straight ghosts fail when CurvedGhostTrackUnderTransferTube reports a transfer tube
        // above them, whatever earlier checks decided.
        if (!firstGhost.GetComponent<GhostTrackInfo>()._isStraightTrackGhost && firstGhost.GetComponent<GhostTrackInfo>().CurvedGhostTrackUnderTransferTube(_factoryPlayerSelectRaycast))
        {
            _redGhosts = true;
            _cursorSetter._attemptBuildingErrorKey = "Cannot build under transfer tube.";
        }
        // Load stations must also pass LoadStationCheckForTransferClaw.
        if (!_redGhosts && firstGhost.GetComponent<GhostTrackInfo>().LoadStationCheckForTransferClaw())
        {
            _redGhosts = true;
            _cursorSetter._attemptBuildingErrorKey = "Cannot build here.";
        }

        // Any failure without a specific message falls back to a generic one, and the ghost is
        // coloured red; otherwise it is coloured green.
        if (_redGhosts)
        {
            if (_cursorSetter._attemptBuildingErrorKey == string.Empty)
            {
                _cursorSetter._attemptBuildingErrorKey = "Can't build here.";
            }
            firstGhost.GetComponent<GhostTrackInfo>().TurnColor(_redGhostColor);
        }
        else
        {
            firstGhost.GetComponent<GhostTrackInfo>().TurnColor(_greenGhostColor);
        }
        if (firstGhost.transform.GetComponent<GhostTrackInfo>()._isExchangedGhost)
        {
            firstGhost.transform.GetComponent<GhostTrackInfo>()._strangeExchangeVectorCachePos = firstGhost.transform.position;
        }
        // Pit stops never extend into a drag. A valid turn ghost is laid out by DragTurn, and any
        // other valid ghost by DragNonTurn, which also gets _allowTurn, _maxDragMagnitude and
        // turnGenerosityMultiplier.
        if (!firstGhost.GetComponent<GhostTrackInfo>()._isTruckPitStop)
        {
            if (!_redGhosts)
            {
                if (firstGhost.GetComponent<GhostTrackInfo>()._isTurn)
                {
                    DragTurn(trackStraightUpDownGhost, trackStraightLeftRightGhost, firstGhost, trackTurnGhost, trackStraightPrefab, trackTurnPrefab, checksForTrackCeiling,checkForFactoryCeiling, trackType, turnSize, straightSize, hasSingle, gridSize, singleTrackStraightUpDownGhost, singleTrackStraightLeftRightGhost, canBuildTrackMask, shouldRenderTrackMask,heightBugAdjust, firstGhost.GetComponent<GhostTrackInfo>()._createsXRoads,  dragTurnPrice, dragStraightPrice,  checksForFactory, triplesPriceForNonSingles);
                }
                else
                {
                    DragNonTurn(trackStraightUpDownGhost, trackStraightLeftRightGhost, firstGhost, trackTurnGhost, trackStraightPrefab, trackTurnPrefab, checksForTrackCeiling,checkForFactoryCeiling, trackType, turnSize, straightSize, hasSingle, gridSize, singleTrackStraightUpDownGhost, singleTrackStraightLeftRightGhost, firstGhost.GetComponent<GhostTrackInfo>()._allowTurn, canBuildTrackMask, shouldRenderTrackMask,firstGhost.GetComponent<GhostTrackInfo>()._maxDragMagnitude,heightBugAdjust, firstGhost.GetComponent<GhostTrackInfo>()._createsXRoads, dragTurnPrice, dragStraightPrice, checksForFactory, 0, triplesPriceForNonSingles, turnGenerosityMultiplier);
                }
            }
            else if (_lastUsedGhost != null)
            {
                // On failure, every ghost registered with _lastUsedGhost's disable-drag list is
                // turned red, so the whole previous drag shows as invalid.
                foreach (GameObject go in _lastUsedGhost._myDisableDragGOs)
                {
                    go.GetComponent<GhostTrackInfo>().TurnColor(_redGhostColor);
                }

            }
        }

    }
}
