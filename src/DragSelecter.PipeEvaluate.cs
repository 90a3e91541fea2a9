/*
 * Builds and validates the preview for a dragged pipe run. It hides the pooled ghost objects,
 * works out a clamped drag vector from the two drag points, and asks a placement routine for
 * ordered integer grid positions, each with a piece type and a rotation. Straight positions are
 * then grouped into three-cell pipes and leftover single pipes. Type 1 positions move the one turn
 * ghost, and other types use half-pipe ghosts. A final pass adds up each active ghost's price in
 * _cursorSetter._attemptBuildingCost, checks collisions, factory overlap and money, and sets
 * _redGhosts and _cursorSetter._attemptBuildingErrorKey. These methods only ever set _redGhosts to
 * true, so any earlier red result carries through every check here.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class DragSelecter : MonoBehaviour {

    /// <summary>
    /// The four lists and dragTurnGhost are pools of preview objects that are reused rather than
    /// created. pipeColnMask and halfPipeColMask are only passed on to the placement evaluators.
    /// The validation below uses the fields _factoryPlayerSelectRaycast and _pipeColMask instead.
    /// </summary>
    private void PipeEvaluateAndPlace(GameObject firstGhost, float maxDragMagnitude, List<GameObject> halfPipeList, List<GameObject> pipeList, List<GameObject> singlePipeList, GameObject dragTurnGhost, LayerMask pipeColnMask, LayerMask halfPipeColMask, int pass = 0)
    {
        int overlapCount = 0;
        // Vector3.zero counts as an unset drag point, so the layout is rebuilt only while dragging
        // with both ends known. When this guard fails, the ghosts keep their earlier active state,
        // and the validation pass after the block still runs over whichever ghosts are active.
        if (_shouldDrag && _mcDragA != Vector3.zero && _mcDragB != Vector3.zero)
        {
            //deactivate previously activated shit
            foreach(GameObject halfpipe in halfPipeList)
            {
                halfpipe.gameObject.SetActive(false);
            }

            foreach(GameObject pipe in pipeList)
            {
                pipe.gameObject.SetActive(false);
            }

            foreach(GameObject pipes in singlePipeList)
            {
                pipes.gameObject.SetActive(false);
            }

            dragTurnGhost.gameObject.SetActive(false);

            // The first ghost stays active as the anchor of the run even when the drag is zero
            // length. Its transform position is the starting point handed to the evaluators.
            firstGhost.gameObject.SetActive(true);

            // Example: with _mcDragA (0,0,0), _mcDragB (12,0,-3) and maxDragMagnitude 8, the clamp
            // on the next line gives (8,0,-3). Only x and z are limited, and y passes through
            // unchanged.
            _draggedVector = _mcDragB - _mcDragA;

            //cap dragged vector so player cant drag infinetly
            _draggedVector = new Vector3(Mathf.Clamp(_draggedVector.x, -maxDragMagnitude, maxDragMagnitude), _draggedVector.y, Mathf.Clamp(_draggedVector.z, -maxDragMagnitude, maxDragMagnitude));

            bool draggingWrongDirection = true;
            if (!firstGhost.transform.GetComponent<GhostTrackInfo>()._isTurn && firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize > 0.4f)
            {
                if (_trackRotationValue == firstGhost.transform.GetComponent<GhostTrackInfo>()._rotationValues[3])
                {
                    if (_draggedVector.z > 0f)
                    {
                    }
                    if(!draggingWrongDirection && pass == 0)
                    {
                        if (_draggedVector.z > 0f)
                        {
                            _mcDragB.z = _mcDragA.z - 0.01f;
                        } else
                        {
                            _mcDragB.z = _mcDragA.z + 0.01f;
                        }
                        PipeEvaluateAndPlace(firstGhost, maxDragMagnitude, halfPipeList, pipeList, singlePipeList, dragTurnGhost, pipeColnMask, halfPipeColMask, pass + 1);
                        return;
                    }
                } else if (_trackRotationValue == firstGhost.transform.GetComponent<GhostTrackInfo>()._rotationValues[1])
                {
                    if (_draggedVector.z > 0f)
                    {
                    }
                    if (!draggingWrongDirection && pass == 0)
                    {
                        if (_draggedVector.z > 0f)
                        {
                            _mcDragB.z = _mcDragA.z - 0.01f;
                        }
                        else
                        {
                            _mcDragB.z = _mcDragA.z + 0.01f;
                        }
                        PipeEvaluateAndPlace(firstGhost, maxDragMagnitude, halfPipeList, pipeList, singlePipeList, dragTurnGhost, pipeColnMask, halfPipeColMask, pass + 1);
                        return;
                    }
                }
                else if (_trackRotationValue == firstGhost.transform.GetComponent<GhostTrackInfo>()._rotationValues[0])
                {
                    if (_draggedVector.x > 0f)
                    {
                    }
                    if (!draggingWrongDirection && pass == 0)
                    {
                        if (_draggedVector.x > 0f)
                        {
                            _mcDragB.x = _mcDragA.x - 0.01f;
                        }
                        else
                        {
                            _mcDragB.x = _mcDragA.x + 0.01f;
                        }
                        PipeEvaluateAndPlace(firstGhost, maxDragMagnitude, halfPipeList, pipeList, singlePipeList, dragTurnGhost, pipeColnMask, halfPipeColMask, pass + 1);
                        return;
                    }
                }
                else if (_trackRotationValue == firstGhost.transform.GetComponent<GhostTrackInfo>()._rotationValues[2])
                {
                    if (_draggedVector.x > 0f)
                    {
                    }
                    if (!draggingWrongDirection && pass == 0)
                    {
                        if (_draggedVector.x > 0f)
                        {
                            _mcDragB.x = _mcDragA.x - 0.01f;
                        }
                        else
                        {
                            _mcDragB.x = _mcDragA.x + 0.01f;
                        }
                        PipeEvaluateAndPlace(firstGhost, maxDragMagnitude, halfPipeList, pipeList, singlePipeList, dragTurnGhost, pipeColnMask, halfPipeColMask, pass + 1);
                        return;
                    }
                }
            } else if(firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize < 0.4f)
            {
                if (_trackRotationValue == firstGhost.transform.GetComponent<GhostTrackInfo>()._rotationValues[3])
                {
                    if (_draggedVector.z > 0f)
                    {
                        draggingWrongDirection = true;
                    }
                    draggingWrongDirection = true;
                    if (!draggingWrongDirection && pass == 0)
                    {
                        if (_draggedVector.z > 0f)
                        {
                            _mcDragB.z = _mcDragA.z - 0.01f;
                        }
                        else
                        {
                            _mcDragB.z = _mcDragA.z + 0.01f;
                        }
                        PipeEvaluateAndPlace(firstGhost, maxDragMagnitude, halfPipeList, pipeList, singlePipeList, dragTurnGhost, pipeColnMask, halfPipeColMask, pass + 1);
                        return;
                    }
                }
                else if (_trackRotationValue == firstGhost.transform.GetComponent<GhostTrackInfo>()._rotationValues[1])
                {
                    if (_draggedVector.z > 0f)
                    {
                        draggingWrongDirection = false;
                    }
                    draggingWrongDirection = true;
                    if (!draggingWrongDirection && pass == 0)
                    {
                        if (_draggedVector.z > 0f)
                        {
                            _mcDragB.z = _mcDragA.z - 0.01f;
                        }
                        else
                        {
                            _mcDragB.z = _mcDragA.z + 0.01f;
                        }
                        PipeEvaluateAndPlace(firstGhost, maxDragMagnitude, halfPipeList, pipeList, singlePipeList, dragTurnGhost, pipeColnMask, halfPipeColMask, pass + 1);
                        return;
                    }
                }
                else if (_trackRotationValue == firstGhost.transform.GetComponent<GhostTrackInfo>()._rotationValues[0])
                {
                    if (_draggedVector.x > 0f)
                    {
                        draggingWrongDirection = true;
                    }
                    draggingWrongDirection = true;
                    if (!draggingWrongDirection && pass == 0)
                    {
                        if (_draggedVector.x > 0f)
                        {
                            _mcDragB.x = _mcDragA.x - 0.01f;
                        }
                        else
                        {
                            _mcDragB.x = _mcDragA.x + 0.01f;
                        }
                        PipeEvaluateAndPlace(firstGhost, maxDragMagnitude, halfPipeList, pipeList, singlePipeList, dragTurnGhost, pipeColnMask, halfPipeColMask, pass + 1);
                        return;
                    }
                }
                else if (_trackRotationValue == firstGhost.transform.GetComponent<GhostTrackInfo>()._rotationValues[2])
                {
                    if (_draggedVector.x > 0f)
                    {
                        draggingWrongDirection = false;
                    }
                    draggingWrongDirection = true;
                    if (!draggingWrongDirection && pass == 0)
                    {
                        if (_draggedVector.x > 0f)
                        {
                            _mcDragB.x = _mcDragA.x - 0.01f;
                        }
                        else
                        {
                            _mcDragB.x = _mcDragA.x + 0.01f;
                        }
                        PipeEvaluateAndPlace(firstGhost, maxDragMagnitude, halfPipeList, pipeList, singlePipeList, dragTurnGhost, pipeColnMask, halfPipeColMask, pass + 1);
                        return;
                    }
                }
            }
            

            // The evaluators fill these as out values. The dictionaries map each integer grid
            // coordinate to a piece type and a rotation, and pipePositions gives the order in
            // which the coordinates are laid out below.
            Dictionary<IntCoordinates3, int> positionToPipeType;
            Dictionary<IntCoordinates3, Quaternion> positionToPipeRotation;
            List<IntCoordinates3> pipePositions = new List<IntCoordinates3>();
            bool pipeInScene = true;
            bool turnRed = false;
            // Turn ghosts go to the turn evaluator. A straight first ghost goes to
            // PipeEvaluatePiecePlacement, with the horizontalFirst flag set true only when the
            // rotation matches entry 0 or 2 of the ghost's _rotationValues.
            if (firstGhost.GetComponent<GhostTrackInfo>()._isTurn)
            {
                PipeEvaluatePiecePlacementTurn(firstGhost, dragTurnGhost, firstGhost.transform.position, _draggedVector, pipeColnMask, halfPipeColMask, true, out pipeInScene, out positionToPipeType, out positionToPipeRotation, out pipePositions, out turnRed);
            } else if(_trackRotationValue == firstGhost.transform.GetComponent<GhostTrackInfo>()._rotationValues[0] || _trackRotationValue == firstGhost.transform.GetComponent<GhostTrackInfo>()._rotationValues[2])
            {
                PipeEvaluatePiecePlacement(firstGhost, dragTurnGhost, firstGhost.transform.position, _draggedVector, pipeColnMask, halfPipeColMask, true, out pipeInScene, out positionToPipeType, out positionToPipeRotation, out pipePositions, out turnRed);
            } else
            {
                PipeEvaluatePiecePlacement(firstGhost, dragTurnGhost, firstGhost.transform.position, _draggedVector, pipeColnMask, halfPipeColMask, false, out pipeInScene, out positionToPipeType, out positionToPipeRotation, out pipePositions, out turnRed);
            }

            // Red is latched. A turnRed result from the evaluator is copied in only while the
            // preview is not already red, and nothing here turns an earlier true back to false.
            if (!_redGhosts)
            {
                _redGhosts = turnRed;

                if (_redGhosts)
                {
                }
            }

            Vector3 posForSpawn;
            // Collects consecutive type 0 (straight) coordinates so they can be merged into longer
            // pipe pieces once the run ends. The three counters are the next free index into each
            // pool.
            List<IntCoordinates3> straightBlockPos = new List<IntCoordinates3>();
            int fullpipepos = 0;
            int singlepipepos = 0;
            int halfpipepos = 0;
            //reset building cost on ghost evaluation
            _cursorSetter._attemptBuildingCost = 0;
            // Becomes true once the first placed ghost has had the early collision check. After
            // that, only the last ghost of each flushed run (the one that empties
            // straightBlockPos) is checked here, and every active ghost is checked again in the
            // final pass.
            bool ableToInvokeFirstColorCheck = false;
            // Coordinates are visited in the evaluator's order. A straight run is emitted only
            // when a non-straight coordinate ends it, or after the loop for a run that reaches the
            // end.
            foreach (IntCoordinates3 pos in pipePositions)
            {
                if (positionToPipeType[pos] == 0)
                {
                    straightBlockPos.Add(pos);
                }
                else
                {
                    // Flushes the straight run that ends just before this non-straight coordinate,
                    // so the straight pieces are placed before the turn or half pipe that follows
                    // them.
                    if (straightBlockPos.Count > 0)
                    {
                        // Each group of three straight cells becomes one full pipe. For example, a
                        // run of 7 gives two full pipes and one single, a run of 5 gives one full
                        // pipe and two singles, and a run of 2 gives two singles.
                        while(straightBlockPos.Count > 2)
                        { 
                            // The full pipe sits on the middle cell of its three, index 1 before
                            // the removals. Grid coordinates are stored as integers, and dividing
                            // by 1000 turns them back into world units.
                            posForSpawn = new Vector3((float)straightBlockPos[1].x / 1000, (float)straightBlockPos[1].y / 1000, (float)straightBlockPos[1].z / 1000);
                            // The pool is indexed directly. pipeList must hold at least as many
                            // objects as full pipes in the longest drag, or this indexing throws.
                            pipeList[fullpipepos].transform.position = posForSpawn;
                            pipeList[fullpipepos].transform.rotation = positionToPipeRotation[straightBlockPos[1]];
                            pipeList[fullpipepos].gameObject.SetActive(true);
                            fullpipepos += 1;

                            straightBlockPos.RemoveAt(0);
                            straightBlockPos.RemoveAt(0);
                            straightBlockPos.RemoveAt(0);

                            // The check runs for the first ghost placed in the whole preview, and
                            // again when this removal empties the run. That happens here only when
                            // the run length is a multiple of three.
                            if (!ableToInvokeFirstColorCheck || straightBlockPos.Count == 0)
                            {
                                if (!_redGhosts)
                                {
                                    ableToInvokeFirstColorCheck = true;
                                    if (!_redGhosts)
                                    {
                                        // The out argument overwrites the error key on every call,
                                        // whatever the result. When the test reports a hit, the
                                        // key is replaced by the shared cant-build message.
                                        _redGhosts = pipeList[fullpipepos - 1].transform.GetComponent<GhostTrackInfo>().TestCollisionSingleWaterPipe(_factoryPlayerSelectRaycast, out _cursorSetter._attemptBuildingErrorKey, out overlapCount);
                                        if (_redGhosts)
                                        {
                                            _cursorSetter._attemptBuildingErrorKey = _cantBuildHereMessage;
                                        }

                                        if (!_redGhosts)
                                        {
                                            // Runs only if the collision test passed, so each
                                            // ghost reports at most one of the two errors.
                                            _redGhosts = pipeList[fullpipepos - 1].transform.GetComponent<GhostTrackInfo>().PipeAttemptingToConnectToNonWaterPipe();
                                            if (_redGhosts)
                                            {
                                                _cursorSetter._attemptBuildingErrorKey = "Structure doesn't accept water";
                                            }
                                        }

                                    }
                                    
                                }
                            }
                            
                        }

                        // Places the one or two cells left after grouping as single pipes, each on
                        // its own cell, in the order they were collected.
                        while (straightBlockPos.Count > 0)
                        {
                            posForSpawn = new Vector3((float)straightBlockPos[0].x / 1000, (float)straightBlockPos[0].y / 1000, (float)straightBlockPos[0].z / 1000);
                            singlePipeList[singlepipepos].transform.position = posForSpawn;
                            singlePipeList[singlepipepos].transform.rotation = positionToPipeRotation[straightBlockPos[0]];
                            singlePipeList[singlepipepos].gameObject.SetActive(true);
                            singlepipepos += 1;

                            straightBlockPos.RemoveAt(0);

                            if (!ableToInvokeFirstColorCheck || straightBlockPos.Count == 0)
                            {
                                if (!_redGhosts)
                                {
                                    ableToInvokeFirstColorCheck = true;
                                    if (!_redGhosts)
                                    {
                                        _redGhosts = singlePipeList[singlepipepos - 1].transform.GetComponent<GhostTrackInfo>().TestCollisionSingleWaterPipe(_factoryPlayerSelectRaycast, out _cursorSetter._attemptBuildingErrorKey, out overlapCount);
                                        if (_redGhosts)
                                        {
                                            _cursorSetter._attemptBuildingErrorKey = _cantBuildHereMessage;
                                        }

                                        if (!_redGhosts)
                                        {
                                            _redGhosts = singlePipeList[singlepipepos - 1].transform.GetComponent<GhostTrackInfo>().PipeAttemptingToConnectToNonWaterPipe();
                                            if (_redGhosts)
                                            {
                                                _cursorSetter._attemptBuildingErrorKey = "Structure doesn't accept water";
                                            }
                                        }
                                    }
                                    
                                }
                            }
                        }
                        straightBlockPos.Clear();
                    }
                    
                    // Reached for every non-straight coordinate after any pending straight run has
                    // been emitted. The world position is decoded from the grid coordinate in the
                    // same way.
                    posForSpawn = new Vector3((float)pos.x / 1000, (float)pos.y / 1000, (float)pos.z / 1000); 
                    // Type 1 uses the single dragTurnGhost. If several coordinates have type 1,
                    // each one moves the same object, so it ends up at the last one. Its early
                    // check does not depend on ableToInvokeFirstColorCheck.
                    if (positionToPipeType[pos] == 1)
                    {
                        dragTurnGhost.transform.position = posForSpawn;
                        dragTurnGhost.transform.rotation = positionToPipeRotation[pos];
                        dragTurnGhost.gameObject.SetActive(true);
                        if (!_redGhosts)
                        {
                            ableToInvokeFirstColorCheck = true;
                            if (!_redGhosts)
                            {
                                _redGhosts = dragTurnGhost.transform.GetComponent<GhostTrackInfo>().TestCollisionSingleWaterPipe(_factoryPlayerSelectRaycast, out _cursorSetter._attemptBuildingErrorKey, out overlapCount);
                                if (_redGhosts)
                                {
                                    _cursorSetter._attemptBuildingErrorKey = _cantBuildHereMessage;
                                }

                                if (!_redGhosts)
                                {
                                    _redGhosts = dragTurnGhost.transform.GetComponent<GhostTrackInfo>().PipeAttemptingToConnectToNonWaterPipe();
                                    if (_redGhosts)
                                    {
                                        _cursorSetter._attemptBuildingErrorKey = "Structure doesn't accept water";
                                    }
                                }

                            }

                        }
                    } else
                    {
                        // Any other type code, such as the type 2 entries from the turn evaluator,
                        // takes the next half-pipe ghost. Half pipes get no collision test here,
                        // and the final pass checks them only against the factory.
                        halfPipeList[halfpipepos].transform.position = posForSpawn;
                        halfPipeList[halfpipepos].transform.rotation = positionToPipeRotation[pos];
                        halfPipeList[halfpipepos].gameObject.SetActive(true);
                        halfpipepos += 1;
                    }

                    
                }
            }

            // A straight run that reaches the end of pipePositions has no non-straight coordinate
            // after it to trigger the flush. It is emitted here with the same three-cell grouping
            // and single-pipe remainder.
            if (straightBlockPos.Count > 0)
            {
                while (straightBlockPos.Count > 2)
                {
                    posForSpawn = new Vector3((float)straightBlockPos[1].x / 1000, (float)straightBlockPos[1].y / 1000, (float)straightBlockPos[1].z / 1000);
                    pipeList[fullpipepos].transform.position = posForSpawn;
                    pipeList[fullpipepos].transform.rotation = positionToPipeRotation[straightBlockPos[1]];
                    pipeList[fullpipepos].gameObject.SetActive(true);
                    fullpipepos += 1;

                    straightBlockPos.RemoveAt(0);
                    straightBlockPos.RemoveAt(0);
                    straightBlockPos.RemoveAt(0);
                    if (!ableToInvokeFirstColorCheck || straightBlockPos.Count == 0)
                    {
                        if (!_redGhosts)
                        {
                            ableToInvokeFirstColorCheck = true;
                            if (!_redGhosts)
                            {
                                _redGhosts = pipeList[fullpipepos - 1].transform.GetComponent<GhostTrackInfo>().TestCollisionSingleWaterPipe(_factoryPlayerSelectRaycast, out _cursorSetter._attemptBuildingErrorKey, out overlapCount);
                                if (_redGhosts)
                                {
                                    _cursorSetter._attemptBuildingErrorKey = _cantBuildHereMessage;
                                }

                                if (!_redGhosts)
                                {
                                    _redGhosts = pipeList[fullpipepos - 1].transform.GetComponent<GhostTrackInfo>().PipeAttemptingToConnectToNonWaterPipe();
                                    if (_redGhosts)
                                    {
                                        _cursorSetter._attemptBuildingErrorKey = "Structure doesn't accept water";
                                    }
                                }
                            }
                            
                        }
                    }
                }

                while (straightBlockPos.Count > 0)
                {
                    posForSpawn = new Vector3((float)straightBlockPos[0].x / 1000, (float)straightBlockPos[0].y / 1000, (float)straightBlockPos[0].z / 1000);
                    singlePipeList[singlepipepos].transform.position = posForSpawn;
                    singlePipeList[singlepipepos].transform.rotation = positionToPipeRotation[straightBlockPos[0]];
                    singlePipeList[singlepipepos].gameObject.SetActive(true);
                    singlepipepos += 1;

                    straightBlockPos.RemoveAt(0);

                    if (!ableToInvokeFirstColorCheck || straightBlockPos.Count == 0)
                    {
                        if (!_redGhosts)
                        {
                            ableToInvokeFirstColorCheck = true;
                            if (!_redGhosts)
                            {
                                _redGhosts = singlePipeList[singlepipepos - 1].transform.GetComponent<GhostTrackInfo>().TestCollisionSingleWaterPipe(_factoryPlayerSelectRaycast, out _cursorSetter._attemptBuildingErrorKey, out overlapCount);
                                if (_redGhosts)
                                {
                                    _cursorSetter._attemptBuildingErrorKey = _cantBuildHereMessage;
                                }

                                if (!_redGhosts)
                                {
                                    _redGhosts = singlePipeList[singlepipepos - 1].transform.GetComponent<GhostTrackInfo>().PipeAttemptingToConnectToNonWaterPipe();
                                    if (_redGhosts)
                                    {
                                        _cursorSetter._attemptBuildingErrorKey = "Structure doesn't accept water";
                                    }
                                }
                            }
                            
                        }
                    }
                }
                straightBlockPos.Clear();
            }
        }

        // Validation and costing run whether or not the layout was rebuilt above. They use the
        // active state of each pooled ghost to decide what counts.
        if (dragTurnGhost.gameObject.activeSelf)
        {
            _cursorSetter._attemptBuildingCost += dragTurnGhost.transform.GetComponent<GhostTrackInfo>()._price;
            string collisionErrorKey = string.Empty;
            // The || short-circuits. If CheckInsideFactory is true, TestCollision never runs and
            // collisionErrorKey stays empty, so the generic message is used. The collision masks
            // here also include _pipeColMask, unlike the checks for the other ghosts.
            if (dragTurnGhost.GetComponent<GhostTrackInfo>().CheckInsideFactory() || dragTurnGhost.GetComponent<GhostTrackInfo>().TestCollisionSingleWaterPipe(_factoryPlayerSelectRaycast | _pipeColMask, out _cursorSetter._attemptBuildingErrorKey, out overlapCount) || dragTurnGhost.GetComponent<GhostTrackInfo>().TestCollision(_factoryPlayerSelectRaycast | _pipeColMask, false, out collisionErrorKey))
            {
                _redGhosts = true;
                // A specific key from TestCollision takes priority over the generic text. Any key
                // written by the water-pipe test is replaced in both cases.
                if (collisionErrorKey != string.Empty)
                {
                    _cursorSetter._attemptBuildingErrorKey = collisionErrorKey;
                }
                else
                {
                    _cursorSetter._attemptBuildingErrorKey = "Can't build here";
                }
            }
        }

        // Half pipes add their price and turn red only when inside a factory.
        foreach (GameObject halfpipe in halfPipeList)
        {
            if (halfpipe.gameObject.activeSelf)
            {
                _cursorSetter._attemptBuildingCost += halfpipe.GetComponent<GhostTrackInfo>()._price;
                if (halfpipe.GetComponent<GhostTrackInfo>().CheckInsideFactory())
                {
                    _redGhosts = true;
                    _cursorSetter._attemptBuildingErrorKey = "Can't build here";
                }
            }
        }

        foreach(GameObject pipe in pipeList)
        {
            if (pipe.gameObject.activeSelf)
            {
                _cursorSetter._attemptBuildingCost += pipe.GetComponent<GhostTrackInfo>()._price;
                // TestCollisionSingleWaterPipe assigns the error key through its out argument even
                // when it returns false. A failing ghost then overwrites that key with "Can't
                // build here".
                if (pipe.GetComponent<GhostTrackInfo>().CheckInsideFactory() || pipe.GetComponent<GhostTrackInfo>().TestCollisionSingleWaterPipe(_factoryPlayerSelectRaycast, out _cursorSetter._attemptBuildingErrorKey, out overlapCount))
                {
                    _redGhosts = true;
                    _cursorSetter._attemptBuildingErrorKey = "Can't build here";
                }
            }
        }

        foreach (GameObject pipes in singlePipeList)
        {
            if (pipes.gameObject.activeSelf)
            {
                _cursorSetter._attemptBuildingCost += pipes.GetComponent<GhostTrackInfo>()._price;
                if (pipes.GetComponent<GhostTrackInfo>().CheckInsideFactory() || pipes.GetComponent<GhostTrackInfo>().TestCollisionSingleWaterPipe(_factoryPlayerSelectRaycast, out _cursorSetter._attemptBuildingErrorKey, out overlapCount))
                {
                    _redGhosts = true;
                    _cursorSetter._attemptBuildingErrorKey = "Can't build here";
                }
            }
        }

        // The first ghost is always validated when active. Its price is added only while a drag is
        // in progress, matching the guard at the top of the method.
        if (firstGhost.gameObject.activeSelf)
        {
            if (_shouldDrag && _mcDragA != Vector3.zero && _mcDragB != Vector3.zero)
            {
                _cursorSetter._attemptBuildingCost += firstGhost.transform.GetComponent<GhostTrackInfo>()._price;
            }

            if (firstGhost.GetComponent<GhostTrackInfo>().CheckInsideFactory() || firstGhost.GetComponent<GhostTrackInfo>().TestCollisionSingleWaterPipe(_factoryPlayerSelectRaycast, out _cursorSetter._attemptBuildingErrorKey, out overlapCount))
            {
                _redGhosts = true;
                _cursorSetter._attemptBuildingErrorKey = "Can't build here";
            }
        }

        // The cost of every active ghost is added up by now; a run the player can't pay for is red.
        if (_cursorSetter._attemptBuildingCost > _playerMoney._money)
        {
            // This check comes last, so the not-enough-money message replaces any collision
            // message set earlier in the pass.
            _cursorSetter._attemptBuildingErrorKey = _notEnoughMoneyMessage;
            _redGhosts = true;
        }
    }

    /// <summary>
    /// Lays out the straight stretch leaving a turn ghost. For the current _trackRotationValue (0
    /// to 3), it keeps only the drag components pointing in two allowed directions and picks the
    /// longer of them as the axis. It tests the first ghost's front or back side on that axis and
    /// falls back to the other axis when blocked. It then walks that axis in 0.5 steps, recording
    /// existing pieces as type 2 and empty pairs of steps as type 0 straight cells.
    /// </summary>
    private void PipeEvaluatePiecePlacementTurn(GameObject firstGhost, GameObject turnGhost, Vector3 startingPosition,
        Vector3 draggedVector, LayerMask pipeColnMask, LayerMask halfPipeColMask, bool horizontalFirst,
        out bool shouldRender, out Dictionary<IntCoordinates3, int> positionToPipeType,
        out Dictionary<IntCoordinates3, Quaternion> positionToPipeRotation, out List<IntCoordinates3> pipePositions,
        out bool turnRed)
    {
        // These defaults are returned unchanged for any other rotation value, or when zDist equals
        // xDist (including both zero). In those cases nothing is drawn and shouldRender stays
        // true.
        shouldRender = true;
        positionToPipeType = new Dictionary<IntCoordinates3, int>();
        positionToPipeRotation = new Dictionary<IntCoordinates3, Quaternion>();
        pipePositions = new List<IntCoordinates3>();
        turnRed = false;
        // distX and distZ start from the parameter, but the axis choice reads the _draggedVector
        // field. The chosen axis's distance is then replaced from zDist or xDist before the walk.
        float distX = draggedVector.x;
        float distZ = draggedVector.z;
        bool drawZ = false;
        bool drawX = false;
        float multiplier = 0;
        float zDist = 0;
        float xDist = 0;

        // Rotation 0 accepts positive z and positive x, and both axes walk in the positive
        // direction (multiplier 1). A z run tests the first ghost's front and an x run tests its
        // back.
        if (_trackRotationValue == 0)
        {

            if (_draggedVector.z > 0f)
            {
                zDist = _draggedVector.z;
            }

            if (_draggedVector.x > 0f)
            {
                xDist = _draggedVector.x;
            }
            // Example: _draggedVector (0.3,0,2.0) gives zDist 2.0 and xDist 0.3, so z is drawn. A
            // negative component counts as zero, so (-3,0,1) draws z.
            if (zDist > xDist)
            {
                drawZ = true;
            }
            else if (zDist < xDist)
            {
                drawX = true;
            }

            if (drawZ)
            {
                if (_draggedVector.z > 0f)
                {
                    shouldRender = !firstGhost.transform.GetComponent<GhostTrackInfo>().TestFrontCollision(pipeColnMask, false);
                }
            } else if (drawX)
            {
                if (_draggedVector.x > 0f)
                {
                    shouldRender = !firstGhost.transform.GetComponent<GhostTrackInfo>().TestBackCollision(pipeColnMask, false);
                }
            }

            // When the chosen side is blocked, the other axis is tried only if its length exceeds
            // 0.5. Example: if z is blocked and xDist is 0.3, both flags end false, shouldRender
            // stays false, and nothing is laid out.
            if (!shouldRender)
            {
                if (drawZ)
                {
                    drawZ = false;
                    if (xDist > 0.5)
                    {
                        shouldRender = !firstGhost.transform.GetComponent<GhostTrackInfo>().TestBackCollision(pipeColnMask, false);
                        if (shouldRender)
                        {
                            drawX = true;
                        }
                    }

                }
                else
                {
                    drawX = false;
                    if (zDist > 0.5)
                    {
                        shouldRender = !firstGhost.transform.GetComponent<GhostTrackInfo>().TestFrontCollision(pipeColnMask, false);
                        if (shouldRender)
                        {
                            drawZ = true;
                        }
                    }

                }
            }

            if (drawZ)
            {
                // Only rotation 0 shortens the z run by 1.5. Example: zDist 2.0 leaves distZ 0.5,
                // which is enough for one probe but not for a full straight pair.
                distZ = zDist - 1.5f;
                multiplier = 1f;
            }
            else if (drawX)
            {
                distX = xDist - 1.5f;
                multiplier = 1f;
            }
        }
        else if (_trackRotationValue == 1)
        {

            // Rotation 1 accepts negative z, walked with multiplier -1 and tested on the back
            // side, and positive x, walked with multiplier +1 and tested on the front side.
            if (_draggedVector.z < 0f)
            {
                zDist = Mathf.Abs(_draggedVector.z);
            }

            if (_draggedVector.x > 0f)
            {
                xDist = _draggedVector.x;
            }

            if (zDist > xDist)
            {
                drawZ = true;
            }
            else if (zDist < xDist)
            {
                drawX = true;
            }

            if (drawZ)
            {
                if (_draggedVector.z < 0f)
                {
                    shouldRender = !firstGhost.transform.GetComponent<GhostTrackInfo>().TestBackCollision(pipeColnMask, false);
                }
            } else if (drawX)
            {
                if (_draggedVector.x > 0f)
                {
                    shouldRender = !firstGhost.transform.GetComponent<GhostTrackInfo>().TestFrontCollision(pipeColnMask, false);
                }
            }

            if (!shouldRender)
            {
                if (drawZ)
                {
                    drawZ = false;
                    if (xDist > 0.5)
                    {
                        shouldRender = !firstGhost.transform.GetComponent<GhostTrackInfo>().TestFrontCollision(pipeColnMask, false);
                        if (shouldRender)
                        {
                            drawX = true;
                        }
                    }

                }
                else
                {
                    drawX = false;
                    if (zDist > 0.5)
                    {
                        shouldRender = !firstGhost.transform.GetComponent<GhostTrackInfo>().TestBackCollision(pipeColnMask, false);
                        if (shouldRender)
                        {
                            drawZ = true;
                        }
                    }

                }
            }

            if (drawZ)
            {
                distZ = zDist;
                multiplier = -1f;
            }
            else if (drawX)
            {
                distX = xDist;
                multiplier = 1f;
            }
        }
        else if (_trackRotationValue == 2)
        {

            // Rotation 2 accepts negative z and negative x, and both walk with multiplier -1. A z
            // run tests the front and an x run tests the back.
            if (_draggedVector.z < 0f)
            {
                zDist = Mathf.Abs(_draggedVector.z);
            }

            if (_draggedVector.x < 0f)
            {
                xDist = Mathf.Abs(_draggedVector.x);
            }

            if (zDist > xDist)
            {
                drawZ = true;
            }
            else if (zDist < xDist)
            {
                drawX = true;
            }

            if (drawZ)
            {
                if (_draggedVector.z < 0f)
                {
                    shouldRender = !firstGhost.transform.GetComponent<GhostTrackInfo>().TestFrontCollision(pipeColnMask, false);
                }
            } else if (drawX)
            {
                if (_draggedVector.x < 0f)
                {
                    shouldRender = !firstGhost.transform.GetComponent<GhostTrackInfo>().TestBackCollision(pipeColnMask, false);
                }
            }

            if (!shouldRender)
            {
                if (drawZ)
                {
                    drawZ = false;
                    if (xDist > 0.5)
                    {
                        shouldRender = !firstGhost.transform.GetComponent<GhostTrackInfo>().TestBackCollision(pipeColnMask, false);
                        if (shouldRender)
                        {
                            drawX = true;
                        }
                    }

                }
                else
                {
                    drawX = false;
                    if (zDist > 0.5)
                    {
                        shouldRender = !firstGhost.transform.GetComponent<GhostTrackInfo>().TestFrontCollision(pipeColnMask, false);
                        if (shouldRender)
                        {
                            drawZ = true;
                        }
                    }
                }
            }

            if (drawZ)
            {
                distZ = zDist;
                multiplier = -1f;
            }
            else if (drawX)
            {
                distX = xDist;
                multiplier = -1f;
            }
        }
        else if (_trackRotationValue == 3)
        {

            // Rotation 3 accepts positive z, walked with +1 and tested on the back side, and
            // negative x, walked with -1 and tested on the front side.
            if (_draggedVector.z > 0f)
            {
                zDist = _draggedVector.z;
            }

            if (_draggedVector.x < 0f)
            {
                xDist = Mathf.Abs(_draggedVector.x);
            }

            if (zDist > xDist)
            {
                drawZ = true;
            }
            else if (zDist < xDist)
            {
                drawX = true;
            }

            if (drawZ)
            {
                if (_draggedVector.z > 0f)
                {
                    shouldRender = !firstGhost.transform.GetComponent<GhostTrackInfo>().TestBackCollision(pipeColnMask, false);
                }
            } else if (drawX)
            {
                if (_draggedVector.x < 0f)
                {
                    shouldRender = !firstGhost.transform.GetComponent<GhostTrackInfo>().TestFrontCollision(pipeColnMask, false);
                }
            }

            if (!shouldRender)
            {
                if (drawZ)
                {
                    drawZ = false;
                    if (xDist > 0.5)
                    {
                        shouldRender = !firstGhost.transform.GetComponent<GhostTrackInfo>().TestFrontCollision(pipeColnMask, false);
                        if (shouldRender)
                        {
                            drawX = true;
                        }
                    }

                }
                else
                {
                    drawX = false;
                    if (zDist > 0.5)
                    {
                        shouldRender = !firstGhost.transform.GetComponent<GhostTrackInfo>().TestBackCollision(pipeColnMask, false);
                        if (shouldRender)
                        {
                            drawZ = true;
                        }
                    }

                }
            }

            if (drawZ)
            {
                distZ = zDist;
                multiplier = 1f;
            }
            else if (drawX)
            {
                distX = xDist;
                multiplier = -1f;
            }
        }

        // Probes find both full pipe pieces and half-pipe pieces. Hits on a WaterPipe component
        // are treated differently below.
        LayerMask pipeAndCorePipeMask = pipeColnMask | halfPipeColMask;

        if (drawZ)
        {
            // OverlapBox takes half extents. The box is 0.8 wide and tall but only 0.1 deep along
            // the walking axis, so each probe samples a thin slice at one step.
            Vector3 boxDims = new Vector3(0.4f, 0.4f, 0.05f);
            // Example: start z 10, _lengthWiseHalfSize 0.95 and multiplier 1 give a check point of
            // 10.25. The first probe is then at 10.75 and the second at 11.25.
            Vector3 pipePosToCheck = new Vector3(startingPosition.x, startingPosition.y, startingPosition.z + 0.25f * multiplier + multiplier * (firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - 0.95f));
            bool somethingInside = false;
            Vector3 posOfNeed = startingPosition;
            bool hasToAddDoublePipeCalc = false;
            // Each pass covers up to two 0.5 steps. With distZ 2.0 there are two full pairs,
            // ending at 0. With distZ 1.5 the second pass makes one probe, and that unpaired step
            // never adds a straight cell.
            while (distZ > 0.49f)
            {
                somethingInside = false;
                hasToAddDoublePipeCalc = false;

                pipePosToCheck = new Vector3(pipePosToCheck.x, pipePosToCheck.y, pipePosToCheck.z + 0.5f * multiplier);
                foreach (Collider col in Physics.OverlapBox(pipePosToCheck, boxDims, Quaternion.identity, pipeAndCorePipeMask))
                {

                    // Hitting a WaterPipe marks the preview red. Any other collider is recorded as
                    // type 2 at the probe point, taking that collider's rotation.
                    if (col.transform.GetComponent<WaterPipe>() != null)
                    {
                        turnRed = true;
                    }
                    else
                    {
                        somethingInside = true;
                        AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, col.transform.rotation, 2, pipePosToCheck.x, pipePosToCheck.y, pipePosToCheck.z);
                    }
                }

                distZ -= 0.5f;
                pipePosToCheck = new Vector3(pipePosToCheck.x, pipePosToCheck.y, pipePosToCheck.z + 0.5f * multiplier);
                // The second probe of a pair runs only if at least 0.5 of the distance remains.
                // Only a completed pair can produce a straight cell.
                if (distZ > 0.49f)
                {
                    hasToAddDoublePipeCalc = true;
                    foreach (Collider col in Physics.OverlapBox(pipePosToCheck, boxDims, Quaternion.identity, pipeAndCorePipeMask))
                    {
                        if (col.transform.GetComponent<WaterPipe>() != null)
                        {
                            turnRed = true;
                        }
                        else
                        {
                            somethingInside = true;
                            AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, col.transform.rotation, 2, pipePosToCheck.x, pipePosToCheck.y, pipePosToCheck.z);
                        }
                    }
                    distZ -= 0.5f;
                }

                if (hasToAddDoublePipeCalc)
                {
                    // The straight cell sits halfway between the pair's two probes. In the example
                    // above that is 11.25 - 0.25 = 11.0.
                    posOfNeed = new Vector3(pipePosToCheck.x, pipePosToCheck.y, pipePosToCheck.z - 0.25f * multiplier);
                }

                // A straight type 0 cell is added only when both probes of a full pair were empty.
                // A pair that touches an existing piece contributes only its type 2 entries.
                if (!somethingInside)
                {
                    if (hasToAddDoublePipeCalc)
                    {
                        AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, _upDownRotationStraightTrack, 0, pipePosToCheck.x, pipePosToCheck.y, posOfNeed.z);
                    }
                }
            }
        } else if (drawX)
        {
            // Mirrors the z walk along x, with the thin side of the probe box turned to face the x
            // axis.
            Vector3 boxDims = new Vector3(0.05f, 0.4f, 0.4f); 
            Vector3 pipePosToCheck = new Vector3(startingPosition.x + 0.25f * multiplier + multiplier * (firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - 0.95f), startingPosition.y, startingPosition.z);
            bool somethingInside = false;
            Vector3 posOfNeed = startingPosition;
            bool hasToAddDoublePipeCalc = false;
            while (distX > 0.49f)
            {
                somethingInside = false;
                hasToAddDoublePipeCalc = false;
                pipePosToCheck = new Vector3(pipePosToCheck.x + 0.5f * multiplier, pipePosToCheck.y, pipePosToCheck.z);
                foreach (Collider col in Physics.OverlapBox(pipePosToCheck, boxDims, Quaternion.identity, pipeAndCorePipeMask))
                {

                    if (col.transform.GetComponent<WaterPipe>() != null)
                    {
                        turnRed = true;
                    }
                    else
                    {
                        somethingInside = true;
                        AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, col.transform.rotation, 2, pipePosToCheck.x, pipePosToCheck.y, pipePosToCheck.z);
                    }
                }

                distX -= 0.5f;

                pipePosToCheck = new Vector3(pipePosToCheck.x + 0.5f * multiplier, pipePosToCheck.y, pipePosToCheck.z);
                if (distX > 0.49f)
                {
                    hasToAddDoublePipeCalc = true;
                    foreach (Collider col in Physics.OverlapBox(pipePosToCheck, boxDims, Quaternion.identity, pipeAndCorePipeMask))
                    {

                        if (col.transform.GetComponent<WaterPipe>() != null)
                        {
                            turnRed = true;
                        }
                        else
                        {
                            somethingInside = true;
                            AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, col.transform.rotation, 2, pipePosToCheck.x, pipePosToCheck.y, pipePosToCheck.z);
                        }
                    }
                    distX -= 0.5f;
                }
                if (hasToAddDoublePipeCalc)
                {
                    posOfNeed = new Vector3(pipePosToCheck.x - 0.25f * multiplier, pipePosToCheck.y, pipePosToCheck.z);
                }

                if (!somethingInside)
                {
                    if (hasToAddDoublePipeCalc)
                    {
                        // Here the midpoint comes from posOfNeed.x, and the straight cell uses the
                        // left-right straight rotation instead of the up-down one used for z runs.
                        AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, _leftRightRotationStraightTrack, 0, posOfNeed.x, pipePosToCheck.y, pipePosToCheck.z);
                    }
                }
            }
        }
    }
}
