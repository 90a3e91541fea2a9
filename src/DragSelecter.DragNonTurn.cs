/*
 * Lays out and checks the ghost preview for a dragged run of track, conveyor or similar pieces
 * between the stored drag points _mcDragA and _mcDragB. First every pooled ghost is reset and
 * hidden. A primary axis is then chosen from _trackRotationValue: z for rotation values 0 and 2, x
 * for any other. The code counts the long and single straights that fit along that axis,
 * optionally adds a turn and a second leg along the other axis, and positions everything through
 * PlacePieces. It then tests the open ends for connectable neighbours, factory inside/outside
 * rules, transfer tubes and claws, collisions and money. Results go only into shared fields:
 * _redGhosts, the cost and error key on _cursorSetter, the build counts and direction flags, and
 * _destroyTracks.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class DragSelecter : MonoBehaviour
{
    /// <summary>
    /// Rebuilds the whole drag preview in one call and returns nothing; callers read the fields it
    /// writes. The parameters describe the piece family being dragged: four ghost pools (long and
    /// single straights for each axis), the first and turn ghosts, piece sizes, prices and
    /// collision masks. pass limits the reversed retry to one. turnGenerosityMultiplier sets how
    /// far sideways the drag must reach before a turn is added, as straightSize /
    /// turnGenerosityMultiplier. triplesPriceForNonSingles controls whether long pieces cost three
    /// single prices.
    /// </summary>
    private void DragNonTurn(List<GameObject> trackStraightUpDownGhost, List<GameObject> trackStraightLeftRightGhost, GameObject firstGhost, GameObject trackTurnGhost, GameObject trackStraightPrefab, GameObject trackTurnPrefab, bool checksForTrackCeiling, bool checkForFactoryCeiling, int trackType, float turnSize, float straightSize, bool hasSingle, float gridSize, List<GameObject> singleTrackStraightUpDownGhost, List<GameObject> singleTrackStraightLeftRightGhost, bool allowTurn, LayerMask canBuildTrackMask, LayerMask shouldRenderTrackMask, float maxDragMagnitude, int heightBugAdjust, bool createsXRoads, int dragTurnPrice, int singleTrackPrice, bool checksForFactory, int pass = 0, bool triplesPriceForNonSingles = true, float turnGenerosityMultiplier = 2f)
    {
        // _destroyTracks is emptied first so tracks gathered by an earlier call, such as a
        // crossroad partner or a pit-stop list, are not carried into this layout.
        // CanTruckLoadStationRenderHere below can replace the list outright through its out
        // parameter.
        _destroyTracks.Clear();

        // Nothing is laid out until a drag is active and both endpoints are set. A drag point at
        // exactly Vector3.zero counts as not set, and then the ghosts keep whatever state the last
        // call left. _redGhosts is read before this method ever assigns it, so a true value left
        // by the caller skips every check guarded by !_redGhosts below.
        if (_shouldDrag && _mcDragA != Vector3.zero && _mcDragB != Vector3.zero)
        {
            // A truck pit stop must pass its own placement test. The out argument rebinds
            // _destroyTracks to the list that test returns. Later, hits on those tracks are
            // ignored when the end connections are judged.
            if (firstGhost.GetComponent<GhostTrackInfo>()._isTruckPitStop && !_redGhosts)
            {
                _redGhosts = !firstGhost.GetComponent<GhostTrackInfo>().CanTruckLoadStationRenderHere(out _destroyTracks, firstGhost.GetComponent<GhostTrackInfo>()._myCollisionTestMaskGeneral, canBuildTrackMask);
            }

            // Pieces flagged _requiresInside turn red when CheckInsideFactory fails. The cursor
            // then gets a specific error key instead of the generic one set at the end.
            if (firstGhost.GetComponent<GhostTrackInfo>()._requiresInside && !_redGhosts)
            {
                _redGhosts = !firstGhost.GetComponent<GhostTrackInfo>().CheckInsideFactory();

                if (_redGhosts)
                {
                    _cursorSetter._attemptBuildingErrorKey = "Must be built inside.";
                }
            }

            // All four straight pools and the turn ghost start green. The final block repaints the
            // first ghost, the turn and the pools red or green once every check has run, so this
            // only sets the starting colour.
            foreach (GameObject go in trackStraightUpDownGhost)
            {
                go.GetComponent<GhostTrackInfo>().TurnColor(_greenGhostColor);
            }

            foreach (GameObject go in trackStraightLeftRightGhost)
            {
                go.GetComponent<GhostTrackInfo>().TurnColor(_greenGhostColor);
            }
            foreach (GameObject go in singleTrackStraightUpDownGhost)
            {
                go.GetComponent<GhostTrackInfo>().TurnColor(_greenGhostColor);
            }
            foreach (GameObject go in singleTrackStraightLeftRightGhost)
            {
                go.GetComponent<GhostTrackInfo>().TurnColor(_greenGhostColor);
            }

            if (trackTurnGhost != null)
            {
                trackTurnGhost.GetComponent<GhostTrackInfo>().TurnColor(_greenGhostColor);
            }

            // firstGhostSet and lastGhostSet record which axis branch ran: z-first sets the first,
            // x-first the second. The conveyor rotation loops near the end use them to decide
            // which leg copies the first ghost's rotation.
            bool firstGhostSet = false;
            bool lastGhostSet = false;

            // Pipe ghosts hide every entry of _halfPipeGhostList on each call. Nothing in this
            // method shows them again.
            if (firstGhost.GetComponent<GhostTrackInfo>()._isPipe)
            {
                foreach (GameObject pipe in _halfPipeGhostList)
                {
                    pipe.gameObject.SetActive(false);
                }
            }

            // _redesignNonTurnAdjustment stays 0 unless RedesignForTurn runs. A positive value
            // shortens the turn's distance from the start when no straight comes before the turn.
            float _redesignNonTurnAdjustment = 0;
            _draggedVector = _mcDragB - _mcDragA;
            // Each horizontal axis is clamped to ±maxDragMagnitude and y is left alone. With
            // maxDragMagnitude 30, a raw drag of (45, 2, -12) becomes (30, 2, -12), which caps how
            // far the counts below can reach.
            _draggedVector = new Vector3(Mathf.Clamp(_draggedVector.x, -maxDragMagnitude, maxDragMagnitude), _draggedVector.y, Mathf.Clamp(_draggedVector.z, -maxDragMagnitude, maxDragMagnitude));

            // Only the single-piece counts are zeroed here. _zAmountBuild and _xAmountBuild are
            // reset inside the axis branches, and the turn paths overwrite the other axis's counts
            // through GetAmountToBuildDrag and RedesignForTurn.
            _oneBuildCountZ = 0;
            _oneBuildCountX = 0;

            int _straightPiecesX = 0;
            int _straightPiecesZ = 0;
            int _tPiecesZ = 0;

            // The turn ghost is hidden up front and shown again only when a turn is actually
            // placed, so a drag along one axis shows no turn piece.
            if (trackTurnGhost != null)
            {
                trackTurnGhost.gameObject.SetActive(false);
            }

            // The first ghost's four crossing flags are cleared only when it is a straight ghost.
            // The crossroad test below may set one of them again for this layout.
            var firstGhostInfo = firstGhost.transform.GetComponent<GhostTrackInfo>();
            if (firstGhostInfo._straightGhost)
            {
                firstGhostInfo._isTrainCrossedByTrainGhost = false;
                firstGhostInfo._isTrainCrossedByTruckGhost = false;
                firstGhostInfo._isTruckCrossedByTrainGhost = false;
                firstGhostInfo._isTruckCrossedByTruckGhost = false;
            }

            // Each pooled straight is reset before layout: crossing flags cleared, renderer
            // re-enabled, and load ghosts aligned to the first ghost's rotation. The renderer is
            // the MeshRenderer on the object, or _myMesh when there is none. Later code treats an
            // active pool entry as a piece laid out by this call, for cost, colour, end finding
            // and claw checks. That is why the deactivation must stay ahead of every PlacePieces
            // call.
            foreach (GameObject straight in trackStraightLeftRightGhost)
            {
                var ghostInfo = straight.transform.GetComponent<GhostTrackInfo>();
                ghostInfo._isTrainCrossedByTrainGhost = false;
                ghostInfo._isTrainCrossedByTruckGhost = false;
                ghostInfo._isTruckCrossedByTrainGhost = false;
                ghostInfo._isTruckCrossedByTruckGhost = false;
                if (straight.transform.GetComponent<MeshRenderer>() != null)
                {
                    straight.transform.GetComponent<MeshRenderer>().enabled = true;
                }
                else if (ghostInfo._myMesh != null)
                {
                    ghostInfo._myMesh.enabled = true;
                }

                if (firstGhostInfo._isLoadGhost)
                {
                    straight.transform.rotation = firstGhost.transform.rotation;
                }
                // Deactivating last, after the rotation copy, leaves each entry hidden but already
                // oriented like a load first ghost if PlacePieces shows it again.
                straight.gameObject.SetActive(false);
            }

            // The up-down long pool and both single pools get the identical reset, so all four
            // pools start each call hidden with flags cleared.
            foreach (GameObject straight in trackStraightUpDownGhost)
            {
                var ghostInfo = straight.transform.GetComponent<GhostTrackInfo>();
                ghostInfo._isTrainCrossedByTrainGhost = false;
                ghostInfo._isTrainCrossedByTruckGhost = false;
                ghostInfo._isTruckCrossedByTrainGhost = false;
                ghostInfo._isTruckCrossedByTruckGhost = false;
                if (straight.transform.GetComponent<MeshRenderer>() != null)
                {
                    straight.transform.GetComponent<MeshRenderer>().enabled = true;
                }
                else if (ghostInfo._myMesh != null)
                {
                    ghostInfo._myMesh.enabled = true;
                }

                if (firstGhostInfo._isLoadGhost)
                {
                    straight.transform.rotation = firstGhost.transform.rotation;
                }
                straight.gameObject.SetActive(false);
            }

            foreach (GameObject straight in singleTrackStraightUpDownGhost)
            {
                var ghostInfo = straight.transform.GetComponent<GhostTrackInfo>();
                ghostInfo._isTrainCrossedByTrainGhost = false;
                ghostInfo._isTrainCrossedByTruckGhost = false;
                ghostInfo._isTruckCrossedByTrainGhost = false;
                ghostInfo._isTruckCrossedByTruckGhost = false;
                if (straight.transform.GetComponent<MeshRenderer>() != null)
                {
                    straight.transform.GetComponent<MeshRenderer>().enabled = true;
                }
                else if (ghostInfo._myMesh != null)
                {
                    ghostInfo._myMesh.enabled = true;
                }

                if (firstGhostInfo._isLoadGhost)
                {
                    straight.transform.rotation = firstGhost.transform.rotation;
                }
                straight.gameObject.SetActive(false);
            }

            foreach (GameObject straight in singleTrackStraightLeftRightGhost)
            {
                var ghostInfo = straight.transform.GetComponent<GhostTrackInfo>();
                ghostInfo._isTrainCrossedByTrainGhost = false;
                ghostInfo._isTrainCrossedByTruckGhost = false;
                ghostInfo._isTruckCrossedByTrainGhost = false;
                ghostInfo._isTruckCrossedByTruckGhost = false;
                if (straight.transform.GetComponent<MeshRenderer>() != null)
                {
                    straight.transform.GetComponent<MeshRenderer>().enabled = true;
                }
                else if (ghostInfo._myMesh != null)
                {
                    ghostInfo._myMesh.enabled = true;
                }

                if (firstGhostInfo._isLoadGhost)
                {
                    straight.transform.rotation = firstGhost.transform.rotation;
                }
                straight.gameObject.SetActive(false);
            }

            // pieceHeight starts at the first ghost's y and later gains a side-specific height
            // modifier once the drag direction is known. adjustifyBoi receives the matching side
            // offset, which ends up perpendicular to the build axis: on x for the z-first branch
            // and on z for the x-first branch.
            float pieceHeight = firstGhost.transform.position.y;
            float adjustifyBoi = 0;

            // Without crossroads, a plain collision test decides red, and a non-empty message from
            // it becomes the cursor's error key. The test is skipped when something earlier
            // already turned the ghosts red.
            if (!createsXRoads)
            {
                if (!_redGhosts)
                {
                    string message = string.Empty;
                    _redGhosts = firstGhost.GetComponent<GhostTrackInfo>().TestCollision(canBuildTrackMask, false, out message);
                    if (message != string.Empty)
                    {
                        _cursorSetter._attemptBuildingErrorKey = message;
                    }
                }
            }
            else
            {
                // Crossroad-capable pieces use a variant that also returns the existing track the
                // first ghost would cross, through the out argument.
                GameObject oppositeCrossroad = null;

                // When the ghosts are already red this test is skipped. oppositeCrossroad then
                // stays null, and no crossing flag or _destroyTracks entry is recorded.
                if (!_redGhosts)
                {
                    _redGhosts = firstGhost.GetComponent<GhostTrackInfo>().TestCollisionXRoadGetGo(canBuildTrackMask, true, out oppositeCrossroad);
                }

                if (oppositeCrossroad != null)
                {
                    // The crossing flag depends on both sides: the ghost's own _isTruckTrackGhost
                    // and the crossed track's _trackTypeInt. A value of 1 selects the
                    // ...ByTruckGhost flag and any other value the ...ByTrainGhost flag. For
                    // example, a truck ghost crossing a track whose _trackTypeInt is 1 gets
                    // _isTruckCrossedByTruckGhost.
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isTruckTrackGhost)
                    {
                        if (oppositeCrossroad.transform.GetComponent<Track>()._trackTypeInt == 1)
                        {
                            firstGhost.GetComponent<GhostTrackInfo>()._isTruckCrossedByTruckGhost = true;
                        }
                        else
                        {
                            firstGhost.GetComponent<GhostTrackInfo>()._isTruckCrossedByTrainGhost = true;
                        }
                    }
                    else
                    {
                        if (oppositeCrossroad.transform.GetComponent<Track>()._trackTypeInt == 1)
                        {
                            firstGhost.GetComponent<GhostTrackInfo>()._isTrainCrossedByTruckGhost = true;
                        }
                        else
                        {
                            firstGhost.GetComponent<GhostTrackInfo>()._isTrainCrossedByTrainGhost = true;
                        }
                    }

                    // The crossed track is queued in _destroyTracks. For pit stops, the
                    // end-connection check later ignores hits on any queued track.
                    _destroyTracks.Add(oppositeCrossroad);
                }
            }

            // True means the end the drag leaves from is free of pieces on shouldRenderTrackMask.
            // It stays true when the drag has no component along the primary axis, because no
            // probe runs in that case.
            bool shouldRenderNonTurnViable = true; //reverses RenderGhost for non-turn

            // Rotation values 0 and 2 put the drag along z first, with an optional turn onto x.
            // Any other rotation takes the mirrored x-first branch further down.
            if (_trackRotationValue == firstGhost.GetComponent<GhostTrackInfo>()._rotationValues[0]
                || _trackRotationValue == firstGhost.GetComponent<GhostTrackInfo>()._rotationValues[2])
            {
                firstGhostSet = true;

                // Which end is probed depends on both drag sign and rotation. Rotation 0 dragged
                // toward +z probes the front and rotation 2 the back; for -z the two are swapped.
                // The probe passes createsXRoads so crossroad pieces can treat crossings their own
                // way.
                if (_draggedVector.z > 0) //top
                {
                    if (_trackRotationValue == firstGhost.GetComponent<GhostTrackInfo>()._rotationValues[0])
                    {
                        shouldRenderNonTurnViable = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                    }
                    else
                    {
                        shouldRenderNonTurnViable = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                    }
                }
                else if (_draggedVector.z < 0) //bottom
                {
                    if (_trackRotationValue == firstGhost.GetComponent<GhostTrackInfo>()._rotationValues[0])
                    {
                        shouldRenderNonTurnViable = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                    }
                    else
                    {
                        shouldRenderNonTurnViable = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                    }
                }

                // If that end is blocked and the ghost cares, the drag is retried once in the
                // opposite direction. _mcDragB.z moves to 0.01 past _mcDragA.z on the other side:
                // with A.z 10 and B.z 18, the retry sees B.z 9.99 and a dragged z of -0.01. The
                // field change persists after the call. The retry cannot retry again, because it
                // runs with pass + 1. It also takes allowTurn from the ghost's _allowTurn, not
                // from this call's argument.
                if (!shouldRenderNonTurnViable && pass == 0 && firstGhost.GetComponent<GhostTrackInfo>()._caresAboutShouldRenderDragNonTurn)
                {
                    if (_draggedVector.z > 0)
                    {
                        _mcDragB.z = _mcDragA.z - 0.01f;
                    }
                    else
                    {
                        _mcDragB.z = _mcDragA.z + 0.01f;
                    }
                    DragNonTurn(trackStraightUpDownGhost, trackStraightLeftRightGhost, firstGhost, trackTurnGhost, trackStraightPrefab, trackTurnPrefab,
                        checksForTrackCeiling, checkForFactoryCeiling, trackType, turnSize, straightSize, hasSingle, gridSize, singleTrackStraightUpDownGhost, singleTrackStraightLeftRightGhost, firstGhost.GetComponent<GhostTrackInfo>()._allowTurn, canBuildTrackMask, shouldRenderTrackMask, maxDragMagnitude, heightBugAdjust, createsXRoads, dragTurnPrice, singleTrackPrice, checksForFactory, pass + 1, triplesPriceForNonSingles, turnGenerosityMultiplier);
                    // Return at once so only the retry's layout and checks are applied. Its x
                    // component is unchanged, so the retry can still add a turn.
                    return;
                }

                // _zAmountBuild is zeroed so a drag with no z component builds no long z pieces.
                // _zBuildUp is assigned only when z is non-zero, so a zero z keeps the value from
                // an earlier call.
                _zAmountBuild = 0;
                if (_draggedVector.z > 0) //top
                {
                    // Rotation 0 dragged toward +z uses the top/right height and side modifiers,
                    // and rotation 2 uses the bottom/left ones. The -z branch swaps the pairing.
                    if (_trackRotationValue == firstGhost.GetComponent<GhostTrackInfo>()._rotationValues[0])
                    {
                        pieceHeight = pieceHeight + firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideHeightModifier;
                        adjustifyBoi = firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideAdjustModifier;
                    }
                    else
                    {
                        pieceHeight = pieceHeight + firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideHeightModifier;
                        adjustifyBoi = firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideAdjustModifier;
                    }
                    // Half the first ghost's length is subtracted before counting: z 10 with
                    // _lengthWiseHalfSize 1.5 is counted over 8.5. The long-piece count lands in
                    // _zAmountBuild and the single-piece count in _oneBuildCountZ. The constant 20
                    // is passed as is, and the sixth argument is 1 here but -1 in the negative
                    // branches.
                    GetAmountToBuildDrag(_draggedVector.z - firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize, turnSize, straightSize, hasSingle, 20, 1, shouldRenderNonTurnViable, out _zAmountBuild, out _oneBuildCountZ);
                    _zBuildUp = true;
                }
                else if (_draggedVector.z < 0) //bottom
                {
                    if (_trackRotationValue == firstGhost.GetComponent<GhostTrackInfo>()._rotationValues[0])
                    {
                        pieceHeight = pieceHeight + firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideHeightModifier;
                        adjustifyBoi = firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideAdjustModifier;
                    }
                    else
                    {
                        pieceHeight = pieceHeight + firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideHeightModifier;
                        adjustifyBoi = firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideAdjustModifier;
                    }
                    // For negative drags, conveyor and load ghosts pass the distance as a positive
                    // magnitude, while other ghosts pass it signed. With z -7 and half size 1.5,
                    // conveyors pass 5.5 and other ghosts pass -5.5.
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorGhost ||
                        firstGhost.GetComponent<GhostTrackInfo>()._isLoadGhost)
                    {
                        GetAmountToBuildDrag(-(_draggedVector.z + firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize), turnSize, straightSize, hasSingle, 20, -1, shouldRenderNonTurnViable, out _zAmountBuild, out _oneBuildCountZ);
                    } else
                    {
                        GetAmountToBuildDrag(_draggedVector.z + firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize, turnSize, straightSize, hasSingle, 20, -1, shouldRenderNonTurnViable, out _zAmountBuild, out _oneBuildCountZ);
                    }

                    _zBuildUp = false;
                }
                else
                {
                    // A drag with zero z builds no long z pieces. The single count keeps its zero
                    // from the reset above.
                    _zAmountBuild = 0;
                }

                // heightPiece carries the side adjustment on x and the height on y. It is added to
                // the start point before the z pieces are placed.
                Vector3 heightPiece = new Vector3(adjustifyBoi, pieceHeight, 0);

                // Zeroed again so a drag that adds no turn leaves no single x pieces counted.
                _oneBuildCountX = 0;

                // A turn onto +x is added only when the sideways drag passes straightSize /
                // turnGenerosityMultiplier. With straightSize 3 and the default multiplier 2 the
                // threshold is 1.5, so x 2 turns and x 1 does not. A blocked leaving end still
                // forbids the turn when the ghost cares about it.
                if (_draggedVector.x > (straightSize / turnGenerosityMultiplier) && allowTurn)
                {
                    if (shouldRenderNonTurnViable || !firstGhost.GetComponent<GhostTrackInfo>()._caresAboutShouldRenderDragNonTurn)
                    {
                        _buildTurnRight = true;
                        _buildTurnLeft = false;
                        // The turn piece uses up turnSize of the x distance: x 10 with turnSize 2
                        // counts x pieces over 8, filling _xAmountBuild and _oneBuildCountX.
                        GetAmountToBuildDrag(_draggedVector.x - turnSize, turnSize,
                                             straightSize, hasSingle, 20, 1, shouldRenderNonTurnViable, out _xAmountBuild, out _oneBuildCountX);

                        float newZDragNonTurn = _draggedVector.z - turnSize;

                        if (allowTurn)
                        {
                            // RedesignForTurn recomputes the z leg for a drag that ends in a turn.
                            // It overwrites _zAmountBuild and _oneBuildCountZ from above and sets
                            // _redesignNonTurnAdjustment. Its render flag is forced true whenever
                            // _forceTrueRedesignTurnShouldRender is set on the ghost.
                            RedesignForTurn(firstGhost, straightSize, turnSize,
                                        hasSingle, _draggedVector.z, 1f, shouldRenderNonTurnViable || !firstGhost.GetComponent<GhostTrackInfo>()._caresAboutShouldRenderDragNonTurn
                                        || firstGhost.GetComponent<GhostTrackInfo>()._forceTrueRedesignTurnShouldRender, out _redesignNonTurnAdjustment, out _zAmountBuild, out _oneBuildCountZ);
                        }
                    }
                    else
                    {
                        // Blocked and caring means no turn: only the z leg from the counts above
                        // is shown.
                        _buildTurnRight = false;
                        _buildTurnLeft = false;
                    }
                }
                else if (_draggedVector.x < -(straightSize / turnGenerosityMultiplier) && allowTurn) //left
                {
                    if (shouldRenderNonTurnViable || !firstGhost.GetComponent<GhostTrackInfo>()._caresAboutShouldRenderDragNonTurn)
                    {
                        _buildTurnRight = false;
                        _buildTurnLeft = true;

                        // As on z, conveyor and load ghosts pass the negative x distance as a
                        // positive magnitude. turnSize is added back because x is negative: x -10
                        // with turnSize 2 passes 8 for conveyors and -8 for other ghosts.
                        if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorGhost ||
                            firstGhost.GetComponent<GhostTrackInfo>()._isLoadGhost)
                        {
                            GetAmountToBuildDrag(-(_draggedVector.x + turnSize), turnSize,

                                                straightSize, hasSingle, 20, -1, shouldRenderNonTurnViable, out _xAmountBuild, out _oneBuildCountX);
                        } else
                        {
                            GetAmountToBuildDrag((_draggedVector.x + turnSize), turnSize,

                                                straightSize, hasSingle, 20, -1, shouldRenderNonTurnViable, out _xAmountBuild, out _oneBuildCountX);
                        }
                        if (allowTurn)
                        {
                            // The left turn redesigns the z leg exactly like the right turn, using
                            // the unmodified _draggedVector.z.
                            RedesignForTurn(firstGhost, straightSize, turnSize,
                                hasSingle, _draggedVector.z, 1f, shouldRenderNonTurnViable || !firstGhost.GetComponent<GhostTrackInfo>()._caresAboutShouldRenderDragNonTurn
                                || firstGhost.GetComponent<GhostTrackInfo>()._forceTrueRedesignTurnShouldRender, out _redesignNonTurnAdjustment, out _zAmountBuild, out _oneBuildCountZ);
                        }
                    }
                    else
                    {
                        _buildTurnRight = false;
                        _buildTurnLeft = false;
                    }
                }
                else
                {
                    // A sideways drag within the threshold, or turns not allowed, leaves both turn
                    // flags off and builds only the straight z leg.
                    _buildTurnRight = false;
                    _buildTurnLeft = false;
                }

                // pos tracks where the next run of pieces begins. Each PlacePieces call returns an
                // updated position through its out parameter, and that position starts the
                // following run.
                int count = 0;
                Vector3 pos = _mcDragA;

                Vector3 straightTurnHalfPositionOrigin;
                Vector3 thirdTurnHalfPositionOrigin;
                bool uhOh = true;

                // Long z pieces go first. The step is ±straightSize along z, and the first piece
                // is offset from the drag start by ±_lengthWiseHalfSize. When the first ghost has
                // been hidden, the offset's sign flips.
                if (_zAmountBuild > 0)
                {
                    if (_zBuildUp)
                    {
                        straightTurnHalfPositionOrigin = new Vector3(0, 0, straightSize);
                        if (firstGhost.gameObject.activeSelf)
                        {
                            thirdTurnHalfPositionOrigin = new Vector3(0, 0, firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize);
                        } else
                        {
                            thirdTurnHalfPositionOrigin = new Vector3(0, 0, -firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize);
                        }
                    }
                    else
                    {
                        straightTurnHalfPositionOrigin = new Vector3(0, 0, -straightSize);
                        
                        if (firstGhost.gameObject.activeSelf)
                        {
                            thirdTurnHalfPositionOrigin = new Vector3(0, 0, -firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize);
                        }
                        else
                        {
                            thirdTurnHalfPositionOrigin = new Vector3(0, 0, firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize);
                        }
                    }


                    // The last position argument adds heightPiece and lowers by heightBugAdjust. A
                    // at (10, 0, 4), heightPiece (0.5, 2, 0) and heightBugAdjust 1 give (10.5, 1,
                    // 4). The run uses the up-down long pool with _zAmountBuild pieces and may add
                    // to _destroyTracks.
                    PlacePieces(heightPiece, _mcDragA, straightTurnHalfPositionOrigin,
                        thirdTurnHalfPositionOrigin, _mcDragA + heightPiece - Vector3.up * heightBugAdjust,
                        trackStraightUpDownGhost, _zAmountBuild, canBuildTrackMask, createsXRoads,
                        _destroyTracks, out pos, out uhOh);//Positions

                    if (_zBuildUp)
                    {
                        straightTurnHalfPositionOrigin = new Vector3(0, 0, 1);

                        if (_straightPiecesZ > 0)
                        {
                            thirdTurnHalfPositionOrigin = new Vector3(0, 0, 2);
                        } else
                        {
                            thirdTurnHalfPositionOrigin = Vector3.zero;
                        }
                    } else
                    {
                        straightTurnHalfPositionOrigin = new Vector3(0, 0, -1);

                        if (_straightPiecesZ > 0)
                        {
                            thirdTurnHalfPositionOrigin = new Vector3(0, 0, -2);
                        } else
                        {
                            thirdTurnHalfPositionOrigin = Vector3.zero;
                        }
                    }
                } else
                {
                    // With no long pieces, pos gets the same height, side and heightBugAdjust
                    // shift directly. Single pieces then start from the same point a long run
                    // would have used.
                    pos += heightPiece - Vector3.up * heightBugAdjust;
                }

                // Single z pieces follow with a step of ±1. Their first offset is ±straightSize/2
                // when long pieces came before, which is the end of the last long piece. Otherwise
                // it is ±_lengthWiseHalfSize from the first ghost, with the same sign flip for a
                // hidden first ghost.
                if (_zBuildUp)
                {
                    straightTurnHalfPositionOrigin = new Vector3(0, 0, 1);
                    if (_zAmountBuild > 0)
                    {
                        thirdTurnHalfPositionOrigin = new Vector3(0, 0, straightSize / 2);
                    } else
                    {
                        if (firstGhost.gameObject.activeSelf)
                        {
                            thirdTurnHalfPositionOrigin = new Vector3(0, 0, firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize);
                        }
                        else
                        {
                            thirdTurnHalfPositionOrigin = new Vector3(0, 0, -firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize);
                        }
                    }
                } else
                {
                    straightTurnHalfPositionOrigin = new Vector3(0, 0, -1);
                    if (_zAmountBuild > 0)
                    {
                        thirdTurnHalfPositionOrigin = new Vector3(0, 0, -straightSize / 2);
                    } else
                    {
                        if (firstGhost.gameObject.activeSelf)
                        {
                            thirdTurnHalfPositionOrigin = new Vector3(0, 0, -firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize);
                        }
                        else
                        {
                            thirdTurnHalfPositionOrigin = new Vector3(0, 0, firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize);
                        }
                    }
                }

                // The single run starts where the long run ended, or at the shifted drag start.
                // Its returned pos is the anchor the turn piece is measured from.
                PlacePieces(heightPiece, pos, straightTurnHalfPositionOrigin,
                    thirdTurnHalfPositionOrigin, pos, singleTrackStraightUpDownGhost, _oneBuildCountZ, canBuildTrackMask, createsXRoads,
                    _destroyTracks, out pos, out uhOh);//Positions


                // Right turn: the turn ghost is shown, rotated according to whether the z leg ran
                // up or down, and placed beyond the last z piece.
                if (_buildTurnRight && trackTurnGhost != null)
                {
                    Vector3 goHereCallReason = Vector3.zero;

                    trackTurnGhost.gameObject.SetActive(true);

                    if (_zBuildUp)
                    {
                        // The same rotation field is used for a down turn on an x-first drag to
                        // the left, so both layouts share one orientation.
                        trackTurnGhost.transform.rotation = _turnLeftDownORTurnUpRight;

                        // The turn position depends on what came before it. With nothing placed it
                        // sits at turnSize plus the first ghost's half length, minus
                        // _redesignNonTurnAdjustment. With only long pieces it sits at turnSize +
                        // straightSize/2, and after any single pieces at turnSize + 0.5. For
                        // example, pos.z 10, turnSize 2, half length 1.5 and adjustment 0.5 give z
                        // 13.
                        if (_redesignNonTurnAdjustment > 0f)
                        {
                            if (_oneBuildCountZ == 0 && _zAmountBuild == 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(0, 0, turnSize + firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - _redesignNonTurnAdjustment);
                            }
                            else if (_oneBuildCountZ == 0 && _zAmountBuild > 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(0, 0, turnSize + straightSize / 2);
                            }
                            else if (_oneBuildCountZ > 0)
                            {
                                float singlePiecesAdjust = 0;
                                int count2 = _oneBuildCountZ;
                                singlePiecesAdjust += 0.5f;
                                count2 -= 1;

                                while (count2 > 0)
                                {
                                    singlePiecesAdjust += 1f;
                                    count2 -= 1;
                                }
                                // After single pieces the turn sits half a unit past the last
                                // single plus turnSize. With pos.z 10 and turnSize 2 that is z
                                // 12.5.
                                trackTurnGhost.transform.position = pos + new Vector3(0, 0, turnSize + 0.5f);
                            }
                        }
                        else
                        {
                            // Without a redesign adjustment the same three cases apply with no
                            // subtraction. With nothing placed, pos.z 10, turnSize 2 and half
                            // length 1.5 give z 13.5.
                            if (_oneBuildCountZ == 0 && _zAmountBuild == 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(0, 0, turnSize + firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize);
                            }
                            else if (_oneBuildCountZ == 0 && _zAmountBuild > 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(0, 0, turnSize + straightSize / 2);
                            }
                            else if (_oneBuildCountZ > 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(0, 0, turnSize + 0.5f);
                            }
                        }

                        // goHereCallReason is where the x leg starts after the turn, offset along
                        // x by piece kind. The offset is -1 for claw-track prefabs, 0 for conveyor
                        // turns, _lengthWiseHalfSize - 1.5 for train track and straightSize
                        // otherwise. A plain turn at x 20 with straightSize 3 starts the leg at x
                        // 23.
                        if (trackTurnGhost.GetComponent<GhostTrackInfo>()._prefabReference.GetComponent<ClawTrack>() != null)
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(-1, 0, 0);
                        }
                        else if (trackTurnGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost
                                || trackTurnGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(0, 0, 0);
                        }
                        else if (trackTurnGhost.GetComponent<GhostTrackInfo>()._isTrainTrackGhost)
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - 1.5f, 0, 0);
                        }
                        else
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(straightSize, 0, 0);
                        }

                        // Tiny mine turns pull the leg start back by a further 2 along x.
                        if (trackTurnGhost != null
                            && trackTurnGhost.GetComponent<GhostTrackInfo>()._isTinyMineTrackTurn)
                        {
                            goHereCallReason += new Vector3(-2, 0, 0);
                        }
                    }
                    else
                    {
                        // Downward z leg: the same layout with the distances subtracted along z,
                        // using the rotation shared with an up turn on an x-first drag to the
                        // left.
                        trackTurnGhost.transform.rotation = _turnLeftUpORTurnDownRightRot;

                        if (_redesignNonTurnAdjustment > 0f)
                        {
                            if (_oneBuildCountZ == 0 && _zAmountBuild == 0)
                            {
                                // With pos.z 10, turnSize 2, half length 1.5 and adjustment 0.5,
                                // the turn lands at z 7.
                                trackTurnGhost.transform.position = pos - new Vector3(0, 0, turnSize + firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - _redesignNonTurnAdjustment);
                            }
                            else if (_oneBuildCountZ == 0 && _zAmountBuild > 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(0, 0, turnSize + straightSize / 2);
                            }
                            else if (_oneBuildCountZ > 0)
                            {
                                float singlePiecesAdjust = 0;
                                int count2 = _oneBuildCountZ;
                                singlePiecesAdjust += 0.5f;
                                count2--;

                                while (count2 > 0)
                                {
                                    singlePiecesAdjust++;
                                    count2--;
                                }
                                trackTurnGhost.transform.position = pos - new Vector3(0, 0, turnSize + 0.5f);
                            }
                        }
                        else
                        {
                            if (_oneBuildCountZ == 0 && _zAmountBuild == 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(0, 0, turnSize + firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize);
                            }
                            else if (_oneBuildCountZ == 0 && _zAmountBuild > 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(0, 0, turnSize + straightSize / 2);
                            }
                            else if (_oneBuildCountZ > 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(0, 0, turnSize + 0.5f);
                            }
                        }

                        // The x-leg start offsets match the upward case because the turn still
                        // leads toward +x.
                        if (trackTurnGhost.GetComponent<GhostTrackInfo>()._prefabReference.GetComponent<ClawTrack>() != null)
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(-1, 0, 0);
                        }
                        else if(trackTurnGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost 
                            || trackTurnGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(0, 0, 0);
                        }
                        else if (trackTurnGhost.GetComponent<GhostTrackInfo>()._isTrainTrackGhost)
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - 1.5f, 0, 0);
                        }
                        else
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(straightSize, 0, 0);
                        }

                        if (trackTurnGhost != null
                            && trackTurnGhost.GetComponent<GhostTrackInfo>()._isTinyMineTrackTurn)
                        {
                            goHereCallReason += new Vector3(-2, 0, 0);
                        }
                    }

                    foreach (GameObject straight in trackStraightLeftRightGhost)
                    {
                        straight.gameObject.SetActive(false);
                    }

                    // x leg after a right turn: long pieces step straightSize along +x, with the
                    // first one half a step in, starting from goHereCallReason. That point is
                    // passed as both the second and the fifth argument.
                    straightTurnHalfPositionOrigin = new Vector3(straightSize, 0, 0);
                    // count keeps _xAmountBuild so the single run below can start past the last
                    // long piece.
                    count = _xAmountBuild;
                    PlacePieces(heightPiece, goHereCallReason, straightTurnHalfPositionOrigin,
                    straightTurnHalfPositionOrigin / 2, goHereCallReason,
                    trackStraightLeftRightGhost, _xAmountBuild, canBuildTrackMask, createsXRoads,
                        _destroyTracks, out pos, out uhOh);//Positions

                    // Singles start right after the last long piece at goHereCallReason +
                    // count·straightSize + 0.5 along x. With a start at x 23, count 2 and
                    // straightSize 3 that is 29.5.
                    Vector3 oneZPosition = goHereCallReason + count * straightTurnHalfPositionOrigin + new Vector3(0.5f, 0, 0);

                    // Single x pieces step one unit at a time, each offset by a full step from the
                    // given start.
                    straightTurnHalfPositionOrigin = new Vector3(1, 0, 0);
                    PlacePieces(heightPiece, goHereCallReason, straightTurnHalfPositionOrigin,
                            straightTurnHalfPositionOrigin, oneZPosition,
                            singleTrackStraightLeftRightGhost, _oneBuildCountX, canBuildTrackMask, createsXRoads,
                        _destroyTracks, out pos, out uhOh);//Positions


                }
                else if (_buildTurnLeft && trackTurnGhost != null)
                {
                    // Left turn mirrors the right turn. Its turn placement along z uses the same
                    // three cases, with its own rotations.
                    Vector3 goHereCallReason = Vector3.zero;

                    trackTurnGhost.gameObject.SetActive(true);
                    if (_zBuildUp)
                    {
                        // Shared with a down turn on an x-first drag to the right.
                        trackTurnGhost.transform.rotation = _turnRightDownORTurnUpLeft;

                        if (_redesignNonTurnAdjustment > 0f)
                        {
                            if (_oneBuildCountZ == 0 && _zAmountBuild == 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(0, 0, turnSize + firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - _redesignNonTurnAdjustment);
                            }
                            else if (_oneBuildCountZ == 0 && _zAmountBuild > 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(0, 0, turnSize + straightSize / 2);
                            }
                            else if (_oneBuildCountZ > 0)
                            {
                                float singlePiecesAdjust = 0;
                                int count2 = _oneBuildCountZ;
                                singlePiecesAdjust += 0.5f;
                                count2--;

                                while (count2 > 0)
                                {
                                    singlePiecesAdjust++;
                                    count2--;
                                }
                                trackTurnGhost.transform.position = pos + new Vector3(0, 0, turnSize + 0.5f);
                            }
                        }
                        else
                        {
                            if (_oneBuildCountZ == 0 && _zAmountBuild == 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(0, 0, turnSize + firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize);
                            }
                            else if (_oneBuildCountZ == 0 && _zAmountBuild > 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(0, 0, turnSize + straightSize / 2);
                            }
                            else if (_oneBuildCountZ > 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(0, 0, turnSize + 0.5f);
                            }
                        }

                        // x-leg offsets are subtracted for a left turn. A claw-track prefab
                        // therefore ends at +1, and train or plain turns at minus their offsets: a
                        // plain turn at x 20 with straightSize 3 starts the leg at x 17.
                        if (trackTurnGhost.GetComponent<GhostTrackInfo>()._prefabReference.GetComponent<ClawTrack>() != null)
                        {
                            goHereCallReason = trackTurnGhost.transform.position - new Vector3(-1, 0, 0);
                        }
                        else if (trackTurnGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost
                                || trackTurnGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(0, 0, 0);
                        }
                        else if (trackTurnGhost.GetComponent<GhostTrackInfo>()._isTrainTrackGhost)
                        {
                            goHereCallReason = trackTurnGhost.transform.position - new Vector3(trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - 1.5f, 0, 0);
                        }
                        else
                        {
                            goHereCallReason = trackTurnGhost.transform.position - new Vector3(straightSize, 0, 0);
                        }
                    }
                    else
                    {
                        // Shared with an up turn on an x-first drag to the right.
                        trackTurnGhost.transform.rotation = _turnRightUpORTurnDownLeftRot;

                        if (_redesignNonTurnAdjustment > 0f)
                        {
                            if (_oneBuildCountZ == 0 && _zAmountBuild == 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(0, 0, turnSize + firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - _redesignNonTurnAdjustment);
                            }
                            else if (_oneBuildCountZ == 0 && _zAmountBuild > 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(0, 0, turnSize + straightSize / 2);
                            }
                            else if (_oneBuildCountZ > 0)
                            {
                                float singlePiecesAdjust = 0;
                                int count2 = _oneBuildCountZ;
                                singlePiecesAdjust += 0.5f;
                                count2--;

                                while (count2 > 0)
                                {
                                    singlePiecesAdjust++;
                                    count2--;
                                }
                                trackTurnGhost.transform.position = pos - new Vector3(0, 0, turnSize + 0.5f);
                            }
                        }
                        else
                        {
                            if (_oneBuildCountZ == 0 && _zAmountBuild == 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(0, 0, turnSize + firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize);
                            }
                            else if (_oneBuildCountZ == 0 && _zAmountBuild > 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(0, 0, turnSize + straightSize / 2);
                            }
                            else if (_oneBuildCountZ > 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(0, 0, turnSize + 0.5f);
                            }
                        }

                        if (trackTurnGhost.GetComponent<GhostTrackInfo>()._prefabReference.GetComponent<ClawTrack>() != null)
                        {
                            goHereCallReason = trackTurnGhost.transform.position - new Vector3(-1, 0, 0);
                        }
                        else if (trackTurnGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost
                                || trackTurnGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                        {
                            goHereCallReason = trackTurnGhost.transform.position - new Vector3(0, 0, 0);
                        }
                        else if (trackTurnGhost.GetComponent<GhostTrackInfo>()._isTrainTrackGhost)
                        {
                            goHereCallReason = trackTurnGhost.transform.position - new Vector3(trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - 1.5f, 0, 0);
                        }
                        else
                        {
                            goHereCallReason = trackTurnGhost.transform.position - new Vector3(straightSize, 0, 0);
                        }
                    }

                    // Tiny mine left turns move the leg start by +2, the mirror of the -2 used for
                    // right turns.
                    if (trackTurnGhost != null
                        && trackTurnGhost.GetComponent<GhostTrackInfo>()._isTinyMineTrackTurn)
                    {
                        goHereCallReason += new Vector3(2, 0, 0);
                    }

                    foreach (GameObject straight in trackStraightLeftRightGhost)
                    {
                        straight.gameObject.SetActive(false);
                    }

                    // Long x pieces now step -straightSize, with the first piece half a step in
                    // toward -x.
                    straightTurnHalfPositionOrigin = new Vector3(-straightSize, 0, 0);
                    count = _xAmountBuild;
                    PlacePieces(heightPiece, goHereCallReason, straightTurnHalfPositionOrigin,
                    straightTurnHalfPositionOrigin / 2, goHereCallReason,
                    trackStraightLeftRightGhost, _xAmountBuild, canBuildTrackMask, createsXRoads,
                        _destroyTracks, out pos, out uhOh);//Positions

                    // Singles begin past the last long piece toward -x: a start at x 17 with count
                    // 2 and straightSize 3 gives 17 - 6 - 0.5 = 10.5.
                    Vector3 oneZPosition = goHereCallReason + count * straightTurnHalfPositionOrigin - new Vector3(0.5f, 0, 0);
                    straightTurnHalfPositionOrigin = new Vector3(-1, 0, 0);
                    PlacePieces(heightPiece, goHereCallReason, straightTurnHalfPositionOrigin,
                    straightTurnHalfPositionOrigin, oneZPosition,
                        singleTrackStraightLeftRightGhost, _oneBuildCountX, canBuildTrackMask, createsXRoads,
                        _destroyTracks, out pos, out uhOh);//Positions

                }
            }
            else
            {
                // x-first branch: the drag runs along x with an optional turn onto z. lastGhostSet
                // records this for the conveyor rotation loops.
                lastGhostSet = true;

                // A second collision test, now passing createsXRoads, runs when nothing so far
                // turned the ghosts red. Any message it returns becomes the cursor's error key.
                if (!_redGhosts)
                {
                    string message = string.Empty;
                    _redGhosts = firstGhost.GetComponent<GhostTrackInfo>().TestCollision(canBuildTrackMask, createsXRoads, out message);

                    if (message != string.Empty)
                    {
                        _cursorSetter._attemptBuildingErrorKey = message;
                    }
                }

                // Ghosts flagged _sTrackMineOrTrain probe the opposite end from other ghosts.
                // Dragging +x with rotation value 1 probes their back, where other ghosts probe
                // the front.
                if (firstGhost.transform.GetComponent<GhostTrackInfo>()._sTrackMineOrTrain)
                {
                    if (_draggedVector.x > 0) //right
                    {
                        if (_trackRotationValue == firstGhost.transform.GetComponent<GhostTrackInfo>()._rotationValues[1])
                        {
                            shouldRenderNonTurnViable = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                        }
                        else
                        {
                            shouldRenderNonTurnViable = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                        }
                    }
                    else if (_draggedVector.x < 0) //left
                    {
                        if (_trackRotationValue == firstGhost.transform.GetComponent<GhostTrackInfo>()._rotationValues[1])
                        {
                            shouldRenderNonTurnViable = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                        }
                        else
                        {
                            shouldRenderNonTurnViable = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                        }
                    }
                }
                else if (_draggedVector.x > 0) //right
                {
                    if (_trackRotationValue == firstGhost.transform.GetComponent<GhostTrackInfo>()._rotationValues[1])
                    {
                        shouldRenderNonTurnViable = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                    }
                    else
                    {
                        shouldRenderNonTurnViable = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                    }
                }
                else if (_draggedVector.x < 0) //left
                {
                    if (_trackRotationValue == firstGhost.transform.GetComponent<GhostTrackInfo>()._rotationValues[1])
                    {
                        shouldRenderNonTurnViable = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                    }
                    else
                    {
                        shouldRenderNonTurnViable = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                    }
                }

                // The same single reversed retry as on z, now moving _mcDragB.x to 0.01 on the
                // other side of _mcDragA.x. With A.x 5 and B.x 12, the retry sees B.x 4.99.
                if (!shouldRenderNonTurnViable && pass == 0 && firstGhost.GetComponent<GhostTrackInfo>()._caresAboutShouldRenderDragNonTurn)
                {
                    if (_draggedVector.x > 0)
                    {
                        _mcDragB.x = _mcDragA.x - 0.01f;
                    }
                    else
                    {
                        _mcDragB.x = _mcDragA.x + 0.01f;
                    }
                    DragNonTurn(trackStraightUpDownGhost, trackStraightLeftRightGhost, firstGhost, trackTurnGhost, trackStraightPrefab, trackTurnPrefab,
                            checksForTrackCeiling, checkForFactoryCeiling, trackType, turnSize, straightSize, hasSingle, gridSize, singleTrackStraightUpDownGhost, singleTrackStraightLeftRightGhost, firstGhost.GetComponent<GhostTrackInfo>()._allowTurn, canBuildTrackMask, shouldRenderTrackMask, maxDragMagnitude, heightBugAdjust, createsXRoads, dragTurnPrice, singleTrackPrice, checksForFactory, pass + 1, triplesPriceForNonSingles, turnGenerosityMultiplier);
                    return;
                }


                // The x counts mirror the z branch. With rotation value 1, +x uses the top/right
                // modifiers and -x the bottom/left; other rotations swap them.
                _xAmountBuild = 0;
                if (_draggedVector.x > 0) //right
                {
                    if (_trackRotationValue == firstGhost.GetComponent<GhostTrackInfo>()._rotationValues[1])
                    {
                        pieceHeight = pieceHeight + firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideHeightModifier;
                        adjustifyBoi = firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideAdjustModifier;
                    }
                    else
                    {
                        pieceHeight = pieceHeight + firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideHeightModifier;
                        adjustifyBoi = firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideAdjustModifier;
                    }
                    // Half the first ghost's length is subtracted for the same reason as on z: x
                    // 10 with half length 1.5 is counted over 8.5.
                    GetAmountToBuildDrag(_draggedVector.x - firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize, turnSize, straightSize, hasSingle, 20, 1, shouldRenderNonTurnViable, out _xAmountBuild, out _oneBuildCountX);
                    _xBuildRight = true;
                }
                else if (_draggedVector.x < 0) //left
                {
                    if (_trackRotationValue != firstGhost.GetComponent<GhostTrackInfo>()._rotationValues[1])
                    {
                        pieceHeight = pieceHeight + firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideHeightModifier;
                        adjustifyBoi = firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideAdjustModifier;
                    }
                    else
                    {
                        pieceHeight = pieceHeight + firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideHeightModifier;
                        adjustifyBoi = firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideAdjustModifier;
                    }
                    float xDragNonTurn = _draggedVector.x + firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize;
                    // Conveyor and load ghosts again pass a negative distance as a positive
                    // magnitude: x -7 with half length 1.5 passes 5.5, while other ghosts pass
                    // -5.5.
                    if (firstGhost.transform.GetComponent<GhostTrackInfo>()._isConveyorGhost ||
                        firstGhost.GetComponent<GhostTrackInfo>()._isLoadGhost) //left
                    {
                        GetAmountToBuildDrag(-(_draggedVector.x + firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize), turnSize, straightSize, hasSingle, 20, -1, shouldRenderNonTurnViable, out _xAmountBuild, out _oneBuildCountX);
                    } else
                    {
                        GetAmountToBuildDrag(_draggedVector.x + firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize, turnSize, straightSize, hasSingle, 20, -1, shouldRenderNonTurnViable, out _xAmountBuild, out _oneBuildCountX);
                    }

                    // _xBuildRight is set only for a non-zero x, so a zero x keeps the direction
                    // from an earlier call.
                    _xBuildRight = false;
                }
                else
                {
                    _xAmountBuild = 0;
                }

                // pos2 holds the height on y and the side adjustment on z, perpendicular to the x
                // leg.
                Vector3 pos2 = new Vector3(0, pieceHeight, adjustifyBoi);

                // A turn onto z needs a z drag past straightSize / turnGenerosityMultiplier, the
                // same 1.5 threshold for straightSize 3 and multiplier 2. RedesignForTurn then
                // recomputes the x counts and _redesignNonTurnAdjustment.
                if (_draggedVector.z > (straightSize / turnGenerosityMultiplier) && allowTurn)
                {
                    if (shouldRenderNonTurnViable || !firstGhost.GetComponent<GhostTrackInfo>()._caresAboutShouldRenderDragNonTurn)
                    {
                        _buildTurnUp = true;
                        _buildTurnDown = false;
                        // The turn uses up turnSize of the z distance before the z counts are
                        // taken.
                        GetAmountToBuildDrag(_draggedVector.z - turnSize,
                                             turnSize, straightSize, hasSingle, 20, 1, shouldRenderNonTurnViable, out _zAmountBuild, out _oneBuildCountZ);
                        RedesignForTurn(firstGhost, straightSize, turnSize,
                            hasSingle, _draggedVector.x, 1f, shouldRenderNonTurnViable || !firstGhost.GetComponent<GhostTrackInfo>()._caresAboutShouldRenderDragNonTurn
                            || firstGhost.GetComponent<GhostTrackInfo>()._forceTrueRedesignTurnShouldRender, out _redesignNonTurnAdjustment, out _xAmountBuild, out _oneBuildCountX);
                    }
                    else
                    {
                        // Blocked and caring gives no turn, so only the x leg is built.
                        _buildTurnUp = false;
                        _buildTurnDown = false;
                    }
                }
                else if (_draggedVector.z < -(straightSize / turnGenerosityMultiplier) && allowTurn && (shouldRenderNonTurnViable || !firstGhost.GetComponent<GhostTrackInfo>()._caresAboutShouldRenderDragNonTurn)) //down
                {
                    _buildTurnUp = false;
                    _buildTurnDown = true;

                    // As elsewhere, conveyor and load ghosts pass the negative z distance as a
                    // positive magnitude after adding turnSize back.
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorGhost ||
                        firstGhost.GetComponent<GhostTrackInfo>()._isLoadGhost) //down
                    {
                        GetAmountToBuildDrag(-(_draggedVector.z + turnSize), turnSize,
                                             straightSize, hasSingle, 20, -1, shouldRenderNonTurnViable, out _zAmountBuild, out _oneBuildCountZ);
                    } else
                    {
                        GetAmountToBuildDrag((_draggedVector.z + turnSize), turnSize,
                                             straightSize, hasSingle, 20, -1, shouldRenderNonTurnViable, out _zAmountBuild, out _oneBuildCountZ);
                    }

                    RedesignForTurn(firstGhost, straightSize, turnSize,
                        hasSingle, _draggedVector.x, 1f, shouldRenderNonTurnViable || !firstGhost.GetComponent<GhostTrackInfo>()._caresAboutShouldRenderDragNonTurn
                        || firstGhost.GetComponent<GhostTrackInfo>()._forceTrueRedesignTurnShouldRender, out _redesignNonTurnAdjustment, out _xAmountBuild, out _oneBuildCountX);
                }
                else
                {
                    _buildTurnUp = false;
                    _buildTurnDown = false;
                }

                Vector3 straightTurnHalfPositionOrigin;
                Vector3 thirdTurnHalfPositionOrigin;
                // placedPosition holds the point the z-leg runs are anchored to when a turn
                // follows.
                Vector3 placedPosition;

                Vector3 pos = _mcDragA;
                int count = 0;
                bool uhOh = true;

                // Long x pieces go first, stepping ±straightSize along x from _mcDragA. The first
                // piece gets the same half-length offset and sign flip for a hidden first ghost as
                // on z.
                if (_xAmountBuild > 0)
                {
                    if (_xBuildRight)
                    {
                        straightTurnHalfPositionOrigin = new Vector3(straightSize, 0, 0);

                        if (firstGhost.gameObject.activeSelf)
                        {
                            thirdTurnHalfPositionOrigin = new Vector3(firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize, 0, 0);
                        } else
                        {
                            thirdTurnHalfPositionOrigin = new Vector3(-firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize, 0, 0);
                        }

                    }
                    else
                    {
                        straightTurnHalfPositionOrigin = new Vector3(-straightSize, 0, 0);

                        if (firstGhost.gameObject.activeSelf)
                        {
                            thirdTurnHalfPositionOrigin = new Vector3(-firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize, 0, 0);
                        }
                        else
                        {
                            thirdTurnHalfPositionOrigin = new Vector3(firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize, 0, 0);
                        }

                    }

                    count = _xAmountBuild;
                    // The last position argument applies pos2 and lowers by heightBugAdjust, as
                    // heightPiece does on z.
                    PlacePieces(pos2, _mcDragA, straightTurnHalfPositionOrigin,
                        thirdTurnHalfPositionOrigin, _mcDragA + pos2 - Vector3.up * heightBugAdjust,
                        trackStraightLeftRightGhost, _xAmountBuild, canBuildTrackMask, createsXRoads,
                        _destroyTracks, out pos, out uhOh);

                    placedPosition = pos;
                } else
                {
                    // With no long x pieces, pos is shifted by pos2 and heightBugAdjust directly
                    // so single pieces start from that point.
                    pos += pos2 - Vector3.up * heightBugAdjust;

                }

                // placedPosition records the point after the long run, or the shifted start. The
                // z-leg PlacePieces calls below pass it as their second argument.
                placedPosition = pos;

                // Single x pieces follow with a step of ±1. Their first offset is ±straightSize/2
                // after long pieces, or ±_lengthWiseHalfSize with the sign flip for a hidden first
                // ghost.
                if (_xBuildRight)
                {
                    straightTurnHalfPositionOrigin = new Vector3(1, 0, 0);
                    if (_xAmountBuild > 0)
                    {
                        thirdTurnHalfPositionOrigin = new Vector3(straightSize / 2, 0, 0);
                    }
                    else
                    {
                        if (firstGhost.gameObject.activeSelf)
                        {
                            thirdTurnHalfPositionOrigin = new Vector3(firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize, 0, 0);
                        }
                        else
                        {
                            thirdTurnHalfPositionOrigin = new Vector3(-firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize, 0, 0);
                        }
                    }
                }
                else
                {
                    straightTurnHalfPositionOrigin = new Vector3(-1, 0, 0);
                    if (_xAmountBuild > 0)
                    {
                        thirdTurnHalfPositionOrigin = new Vector3(-straightSize / 2, 0, 0);
                    }
                    else
                    {
                        if (firstGhost.gameObject.activeSelf)
                        {
                            thirdTurnHalfPositionOrigin = new Vector3(-firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize, 0, 0);
                        }
                        else
                        {
                            thirdTurnHalfPositionOrigin = new Vector3(firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize, 0, 0);
                        }
                    }
                }
                uhOh = true;
                _tPiecesZ = _oneBuildCountX;
                // The returned pos, after the last single, is the anchor the turn is measured
                // from.
                PlacePieces(pos2, pos, straightTurnHalfPositionOrigin,
                        thirdTurnHalfPositionOrigin, pos,
                        singleTrackStraightLeftRightGhost, _oneBuildCountX, canBuildTrackMask, createsXRoads,
                        _destroyTracks, out pos, out uhOh);//Positions

                // Up turn: the turn ghost is shown and placed beyond the last x piece. Its
                // rotation depends on whether the x leg ran right or left.
                if (_buildTurnUp && trackTurnGhost != null)
                {
                    Vector3 goHereCallReason = Vector3.zero;

                    trackTurnGhost.gameObject.SetActive(true);

                    if (_xBuildRight)
                    {
                        trackTurnGhost.transform.rotation = _turnRightUpORTurnDownLeftRot;
                        // These are the same three placement cases as the z-first branch, measured
                        // along x: nothing placed gives turnSize + half length - adjustment, long
                        // pieces only give turnSize + straightSize/2, and singles give turnSize +
                        // 0.5.
                        if (_redesignNonTurnAdjustment > 0f)
                        {
                            if (_oneBuildCountX == 0 && _xAmountBuild == 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(turnSize + firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - _redesignNonTurnAdjustment, 0, 0);
                            }
                            else if (_oneBuildCountX == 0 && _xAmountBuild > 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(turnSize + straightSize / 2, 0, 0);
                            }
                            else if (_oneBuildCountX > 0)
                            {
                                float singlePiecesAdjust = 0;
                                int count2 = _oneBuildCountX;
                                singlePiecesAdjust += 0.5f;
                                count2--;

                                while (count2 > 0)
                                {
                                    singlePiecesAdjust++;
                                    count2--;
                                }
                                trackTurnGhost.transform.position = pos + new Vector3(turnSize + 0.5f, 0, 0);
                            }
                        }
                        else
                        {
                            if (_oneBuildCountX == 0 && _xAmountBuild == 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(turnSize + firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize, 0, 0);
                            }
                            else if (_oneBuildCountX == 0 && _xAmountBuild > 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(turnSize + straightSize / 2, 0, 0);
                            }
                            else if (_oneBuildCountX > 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(turnSize + 0.5f, 0, 0);
                            }
                        }

                        // The z leg starts from the turn, offset along +z. The offset is -1 for
                        // claw-track prefabs, 0 for conveyor turns, _lengthWiseHalfSize - 1.5 for
                        // train track and straightSize otherwise.
                        if (trackTurnGhost.GetComponent<GhostTrackInfo>()._prefabReference.GetComponent<ClawTrack>() != null)
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(0, 0, -1);

                        }
                        else if (trackTurnGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost
                               || trackTurnGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(0, 0, 0);

                        }
                        else if (trackTurnGhost.GetComponent<GhostTrackInfo>()._isTrainTrackGhost)
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(0, 0, trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - 1.5f);
                        }
                        else
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(0, 0, straightSize);
                        }
                    }
                    else
                    {
                        // The left-running x leg reaches the turn from the other side and uses the
                        // rotation shared with a right turn on a downward z leg.
                        trackTurnGhost.transform.rotation = _turnLeftUpORTurnDownRightRot;

                        if (_redesignNonTurnAdjustment > 0f)
                        {
                            if (_oneBuildCountX == 0 && _xAmountBuild == 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(turnSize + firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - _redesignNonTurnAdjustment, 0, 0);
                            }
                            else if (_oneBuildCountX == 0 && _xAmountBuild > 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(turnSize + straightSize / 2, 0, 0);
                            }
                            else if (_oneBuildCountX > 0)
                            {
                                float singlePiecesAdjust = 0;
                                int count2 = _oneBuildCountX;
                                singlePiecesAdjust += 0.5f;
                                count2--;

                                while (count2 > 0)
                                {
                                    singlePiecesAdjust++;
                                    count2--;
                                }
                                trackTurnGhost.transform.position = pos - new Vector3(turnSize + 0.5f, 0, 0);
                            }
                        }
                        else
                        {
                            if (_oneBuildCountX == 0 && _xAmountBuild == 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(turnSize + firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize, 0, 0);
                            }
                            else if (_oneBuildCountX == 0 && _xAmountBuild > 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(turnSize + straightSize / 2, 0, 0);
                            }
                            else if (_oneBuildCountX > 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(turnSize + 0.5f, 0, 0);
                            }
                        }

                        if (trackTurnGhost.GetComponent<GhostTrackInfo>()._prefabReference.GetComponent<ClawTrack>() != null)
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(0, 0, -1);
                        }
                        else if (trackTurnGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost
                               || trackTurnGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(0, 0, 0);
                        }
                        else if (trackTurnGhost.GetComponent<GhostTrackInfo>()._isTrainTrackGhost)
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(0, 0, trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - 1.5f);
                        }
                        else
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(0, 0, straightSize);
                        }
                    }

                    // Tiny mine up turns pull the z-leg start back by 2 along z.
                    if (trackTurnGhost != null
                        && trackTurnGhost.GetComponent<GhostTrackInfo>()._isTinyMineTrackTurn)
                    {
                        goHereCallReason += new Vector3(0, 0, -2);
                    }

                    // Long z pieces step straightSize along +z, with the first half a step in.
                    // Here the second argument is placedPosition and the fifth is
                    // goHereCallReason.
                    straightTurnHalfPositionOrigin = new Vector3(0, 0, straightSize);
                    count = _zAmountBuild;
                    PlacePieces(pos2, placedPosition, straightTurnHalfPositionOrigin,
                               straightTurnHalfPositionOrigin / 2, goHereCallReason,
                               trackStraightUpDownGhost, _zAmountBuild, canBuildTrackMask, createsXRoads,
                        _destroyTracks, out pos, out uhOh);//Positions

                    // z singles start past the last long piece: a start at z 8 with count 2 and
                    // straightSize 3 gives 8 + 6 + 0.5 = 14.5.
                    Vector3 oneZPosition = goHereCallReason + count * straightTurnHalfPositionOrigin + new Vector3(0, 0, 0.5f);

                    straightTurnHalfPositionOrigin = new Vector3(0, 0, 1);
                    PlacePieces(pos2, placedPosition, straightTurnHalfPositionOrigin,
                            straightTurnHalfPositionOrigin, oneZPosition,
                            singleTrackStraightUpDownGhost, _oneBuildCountZ, canBuildTrackMask, createsXRoads,
                        _destroyTracks, out pos, out uhOh);//Positions

                }
                else if (_buildTurnDown && trackTurnGhost != null)
                {
                    // Down turn mirrors the up turn toward -z.
                    Vector3 goHereCallReason = Vector3.zero;

                    trackTurnGhost.gameObject.SetActive(true);

                    if (_xBuildRight)
                    {
                        trackTurnGhost.transform.rotation = _turnRightDownORTurnUpLeft;

                        if (_redesignNonTurnAdjustment > 0f)
                        {
                            if (_oneBuildCountX == 0 && _xAmountBuild == 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(turnSize + firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - _redesignNonTurnAdjustment, 0, 0);
                            }
                            else if (_oneBuildCountX == 0 && _xAmountBuild > 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(turnSize + straightSize / 2, 0, 0);
                            }
                            else if (_oneBuildCountX > 0)
                            {
                                float singlePiecesAdjust = 0;
                                int count2 = _oneBuildCountX;
                                singlePiecesAdjust += 0.5f;
                                count2--;

                                while (count2 > 0)
                                {
                                    singlePiecesAdjust++;
                                    count2--;
                                }
                                trackTurnGhost.transform.position = pos + new Vector3(turnSize + 0.5f, 0, 0);
                            }
                        }
                        else
                        {
                            if (_oneBuildCountX == 0 && _xAmountBuild == 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(turnSize + firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize, 0, 0);
                            }
                            else if (_oneBuildCountX == 0 && _xAmountBuild > 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(turnSize + straightSize / 2, 0, 0);
                            }
                            else if (_oneBuildCountX > 0)
                            {
                                trackTurnGhost.transform.position = pos + new Vector3(turnSize + 0.5f, 0, 0);
                            }
                        }

                        // Down-turn offsets run toward -z: +1 for claw-track prefabs, minus
                        // (_lengthWiseHalfSize - 1.5) for train track and -straightSize for plain
                        // turns.
                        if (trackTurnGhost.GetComponent<GhostTrackInfo>()._prefabReference.GetComponent<ClawTrack>() != null)
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(0, 0, 1);
                        }
                        else if (trackTurnGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost
                               || trackTurnGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(0, 0, 0);
                        }
                        else if (trackTurnGhost.GetComponent<GhostTrackInfo>()._isTrainTrackGhost)
                        {
                            goHereCallReason = trackTurnGhost.transform.position - new Vector3(0, 0, trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - 1.5f);
                        }
                        else
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(0, 0, -straightSize);
                        }
                    }
                    else
                    {
                        trackTurnGhost.transform.rotation = _turnLeftDownORTurnUpRight;

                        if (_redesignNonTurnAdjustment > 0f)
                        {
                            if (_oneBuildCountX == 0 && _xAmountBuild == 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(turnSize + firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - _redesignNonTurnAdjustment, 0, 0);
                            }
                            else if (_oneBuildCountX == 0 && _xAmountBuild > 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(turnSize + straightSize / 2, 0, 0);
                            }
                            else if (_oneBuildCountX > 0)
                            {
                                float singlePiecesAdjust = 0;
                                int count2 = _oneBuildCountX;
                                singlePiecesAdjust += 0.5f;
                                count2--;

                                while (count2 > 0)
                                {
                                    singlePiecesAdjust++;
                                    count2--;
                                }
                                trackTurnGhost.transform.position = pos - new Vector3(turnSize + 0.5f, 0, 0);
                            }
                        }
                        else
                        {
                            if (_oneBuildCountX == 0 && _xAmountBuild == 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(turnSize + firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize, 0, 0);
                            }
                            else if (_oneBuildCountX == 0 && _xAmountBuild > 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(turnSize + straightSize / 2, 0, 0);
                            }
                            else if (_oneBuildCountX > 0)
                            {
                                trackTurnGhost.transform.position = pos - new Vector3(turnSize + 0.5f, 0, 0);
                            }

                            
                        }

                        if (trackTurnGhost.GetComponent<GhostTrackInfo>()._prefabReference.GetComponent<ClawTrack>() != null)
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(0, 0, 1);
                        }
                        else if (trackTurnGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost
                               || trackTurnGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(0, 0, 0);
                        }
                        else if (trackTurnGhost.GetComponent<GhostTrackInfo>()._isTrainTrackGhost)
                        {
                            goHereCallReason = trackTurnGhost.transform.position - new Vector3(0, 0, trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - 1.5f);
                        }
                        else
                        {
                            goHereCallReason = trackTurnGhost.transform.position + new Vector3(0, 0, -straightSize);
                        }
                    }

                    if (trackTurnGhost != null
                        && trackTurnGhost.GetComponent<GhostTrackInfo>()._isTinyMineTrackTurn)
                    {
                        // Tiny mine down turns move the z-leg start by +2, the mirror of the up
                        // turn.
                        goHereCallReason += new Vector3(0, 0, 2);
                    }

                    // Long z pieces now step -straightSize, with the first half a step in toward
                    // -z.
                    straightTurnHalfPositionOrigin = new Vector3(0, 0, -straightSize);
                    count = _zAmountBuild;
                    PlacePieces(pos2, placedPosition, straightTurnHalfPositionOrigin,
                               straightTurnHalfPositionOrigin / 2, goHereCallReason,
                               trackStraightUpDownGhost, _zAmountBuild, canBuildTrackMask, createsXRoads,
                        _destroyTracks, out pos, out uhOh);//Positions

                    // Singles begin past the last long piece toward -z: a start at z 8 with count
                    // 2 and straightSize 3 gives 8 - 6 - 0.5 = 1.5.
                    Vector3 oneZPosition = goHereCallReason + count * straightTurnHalfPositionOrigin - new Vector3(0, 0, 0.5f);

                    straightTurnHalfPositionOrigin = new Vector3(0, 0, -1);
                    PlacePieces(pos2, placedPosition, straightTurnHalfPositionOrigin,
                    straightTurnHalfPositionOrigin, oneZPosition,
                    singleTrackStraightUpDownGhost, _oneBuildCountZ, canBuildTrackMask, createsXRoads,
                        _destroyTracks, out pos, out uhOh);//Positions
                }
            }

            // aGhost and otherGhost become the two open ends of the laid-out chain. Both start as
            // the first ghost, so a lone first ghost is both ends.
            GameObject aGhost = firstGhost;
            GameObject otherGhost = firstGhost;

            if (!_redGhosts)
            {
                // For z-first drags, otherGhost is the start piece: the first ghost, or, when it
                // was hidden, index 0 of the single z pool. If that pool is unused it falls back
                // to index 0 of the long z pool, then to the turn.
                if (_trackRotationValue == firstGhost.GetComponent<GhostTrackInfo>()._rotationValues[0]
                    || _trackRotationValue == firstGhost.GetComponent<GhostTrackInfo>()._rotationValues[2])
                {
                    if (!firstGhost.gameObject.activeSelf)
                    {
                        bool foundNext = false;
                        if (_oneBuildCountZ > 0)
                        {
                            otherGhost = singleTrackStraightUpDownGhost[0];
                            foundNext = true;
                        }

                        if (_zAmountBuild > 0 && !foundNext)
                        {
                            otherGhost = trackStraightUpDownGhost[0];
                            foundNext = true;
                        }
                        if (!foundNext && trackTurnGhost.activeSelf)
                        {
                            otherGhost = trackTurnGhost;
                        }
                    }

                    // aGhost is the far end, searched from the far leg back toward the start: x
                    // singles, x long pieces, the turn, z singles, then z long pieces. Singles
                    // come before long pieces in each leg because they are placed after them. Each
                    // pool is scanned from its last index, so the highest-index active entry wins.
                    // If nothing is active, the start doubles as the end.
                    bool foundNext2 = false;

                    if (_oneBuildCountX > 0)
                    {
                        int count2 = singleTrackStraightLeftRightGhost.Count;
                        while (count2 > 0)
                        {
                            count2 -= 1;
                            if (singleTrackStraightLeftRightGhost[count2].gameObject.activeSelf)
                            {
                                aGhost = singleTrackStraightLeftRightGhost[count2];
                                foundNext2 = true;
                                break;
                            }
                        }
                    }

                    if (_xAmountBuild > 0 && !foundNext2)
                    {
                        int count2 = trackStraightLeftRightGhost.Count;

                        while (count2 > 0)
                        {
                            count2 -= 1;
                            if (trackStraightLeftRightGhost[count2].gameObject.activeSelf)
                            {
                                aGhost = trackStraightLeftRightGhost[count2];
                                foundNext2 = true;
                                break;
                            }
                        }
                    }

                    if (trackTurnGhost != null && !foundNext2 && trackTurnGhost.activeSelf)
                    {
                        aGhost = trackTurnGhost;
                        foundNext2 = true;
                    }

                    if (!foundNext2 && _oneBuildCountZ > 0)
                    {
                        int count2 = singleTrackStraightUpDownGhost.Count;
                        while (count2 > 0)
                        {
                            count2 -= 1;
                            if (singleTrackStraightUpDownGhost[count2].gameObject.activeSelf)
                            {
                                aGhost = singleTrackStraightUpDownGhost[count2];
                                foundNext2 = true;
                                break;
                            }
                        }
                    }

                    if (!foundNext2 && _zAmountBuild > 0)
                    {
                        int count2 = trackStraightUpDownGhost.Count;

                        while (count2 > 0)
                        {
                            count2 -= 1;
                            if (trackStraightUpDownGhost[count2].gameObject.activeSelf)
                            {
                                aGhost = trackStraightUpDownGhost[count2];
                                foundNext2 = true;
                                break;
                            }
                        }
                    }

                    if (!foundNext2)
                    {
                        aGhost = otherGhost;
                    }
                }
                else
                {
                    // For x-first drags the roles of the pools swap: the start comes from the x
                    // pools and the far end is searched through the z leg first.
                    if (!firstGhost.gameObject.activeSelf)
                    {
                        bool foundNext = false;
                        if (_oneBuildCountX > 0)
                        {
                            otherGhost = singleTrackStraightLeftRightGhost[0];
                            foundNext = true;
                        }

                        if (_xAmountBuild > 0 && !foundNext)
                        {
                            otherGhost = trackStraightLeftRightGhost[0];
                            foundNext = true;
                        }
                        if (!foundNext && trackTurnGhost.activeSelf)
                        {
                            otherGhost = trackTurnGhost;
                        }
                    }

                    bool foundNext2 = false;

                    if (_oneBuildCountZ > 0)
                    {
                        int count2 = singleTrackStraightUpDownGhost.Count;
                        while (count2 > 0)
                        {
                            count2 -= 1;
                            if (singleTrackStraightUpDownGhost[count2].gameObject.activeSelf)
                            {
                                aGhost = singleTrackStraightUpDownGhost[count2];
                                foundNext2 = true;
                                break;
                            }
                        }
                    }

                    if (_zAmountBuild > 0 && !foundNext2)
                    {
                        int count2 = trackStraightUpDownGhost.Count;

                        while (count2 > 0)
                        {
                            count2 -= 1;
                            if (trackStraightUpDownGhost[count2].gameObject.activeSelf)
                            {
                                aGhost = trackStraightUpDownGhost[count2];
                                foundNext2 = true;
                                break;
                            }
                        }
                    }

                    if (trackTurnGhost != null && !foundNext2 && trackTurnGhost.activeSelf)
                    {
                        aGhost = trackTurnGhost;
                        foundNext2 = true;
                    }

                    if (!foundNext2 && _oneBuildCountX > 0)
                    {
                        int count2 = singleTrackStraightLeftRightGhost.Count;
                        while (count2 > 0)
                        {
                            count2 -= 1;
                            if (singleTrackStraightLeftRightGhost[count2].gameObject.activeSelf)
                            {
                                aGhost = singleTrackStraightLeftRightGhost[count2];
                                foundNext2 = true;
                                break;
                            }
                        }
                    }

                    if (!foundNext2 && _xAmountBuild > 0)
                    {
                        int count2 = trackStraightLeftRightGhost.Count;

                        while (count2 > 0)
                        {
                            count2 -= 1;
                            if (trackStraightLeftRightGhost[count2].gameObject.activeSelf)
                            {
                                aGhost = trackStraightLeftRightGhost[count2];
                                foundNext2 = true;
                                break;
                            }
                        }
                    }

                    if (!foundNext2)
                    {
                        aGhost = otherGhost;
                    }
                }

                GameObject hitforward, hitback;
                Transform backTransform = null;
                Transform frontTransform = null;

                // When both ends are the same piece, its own front and back are probed.
                // DetectCanConnectTracks then judges both hits with that piece's front and back
                // arrows.
                if (aGhost.transform.GetInstanceID() == otherGhost.transform.GetInstanceID())
                {
                    hitforward = aGhost.GetComponent<GhostTrackInfo>().TestFrontCollisionGetGO(shouldRenderTrackMask, createsXRoads);
                    hitback = aGhost.GetComponent<GhostTrackInfo>().TestBackCollisionGetGO(shouldRenderTrackMask, createsXRoads);

                    if (!_redGhosts)
                    {

                        // For pit stops, hits on tracks in _destroyTracks are discarded, so those
                        // tracks do not count as neighbours when connections are judged.
                        if (firstGhost.transform.GetComponent<GhostTrackInfo>()._isTruckPitStop)
                        {
                            if (hitforward != null)
                            {
                                foreach (GameObject destroyTrack in _destroyTracks)
                                {
                                    if (destroyTrack.transform.GetInstanceID() == hitforward.transform.GetInstanceID())
                                    {
                                        hitforward = null;
                                        break;
                                    }
                                }
                            }

                            if (hitback != null)
                            {
                                foreach (GameObject destroyTrack in _destroyTracks)
                                {
                                    if (destroyTrack.transform.GetInstanceID() == hitback.transform.GetInstanceID())
                                    {
                                        hitback = null;
                                        break;
                                    }
                                }
                            }
                        }

                        _redGhosts = !DetectCanConnectTracks(hitforward, hitback, trackType, aGhost.transform.GetComponent<GhostTrackInfo>()._frontArrowStandin, aGhost.transform.GetComponent<GhostTrackInfo>()._backArrowStandin);
                    }
                }
                else
                {
                    // For a chain, each end is probed at its front and, if nothing is hit there,
                    // at its back. frontTransform and backTransform record which arrow actually
                    // hit, and stay null when nothing did.
                    frontTransform = null;
                    backTransform = null;

                    // hitforward belongs to the start piece otherGhost.
                    hitforward = otherGhost.GetComponent<GhostTrackInfo>().TestFrontCollisionGetGO(shouldRenderTrackMask, createsXRoads, otherGhost.GetComponent<GhostTrackInfo>()._frontArrowStandin);

                    if (hitforward == null)
                    {
                        hitforward = otherGhost.GetComponent<GhostTrackInfo>().TestBackCollisionGetGO(shouldRenderTrackMask, createsXRoads, otherGhost.GetComponent<GhostTrackInfo>()._backArrowStandin);

                        if (hitforward != null)
                        {
                            frontTransform = otherGhost.GetComponent<GhostTrackInfo>()._backArrowStandin;
                        }
                    } else
                    {
                        frontTransform = otherGhost.GetComponent<GhostTrackInfo>()._frontArrowStandin;
                    }

                    // hitback belongs to the far-end piece aGhost and may come from that piece's
                    // front arrow.
                    hitback = aGhost.GetComponent<GhostTrackInfo>().TestFrontCollisionGetGO(shouldRenderTrackMask, createsXRoads, aGhost.GetComponent<GhostTrackInfo>()._frontArrowStandin);

                    if (hitback == null)
                    {
                        hitback = aGhost.GetComponent<GhostTrackInfo>().TestBackCollisionGetGO(shouldRenderTrackMask, createsXRoads, aGhost.GetComponent<GhostTrackInfo>()._backArrowStandin);

                        if (hitback != null)
                        {
                            backTransform = aGhost.GetComponent<GhostTrackInfo>()._backArrowStandin;
                        }
                    }
                    else
                    {
                        backTransform = aGhost.GetComponent<GhostTrackInfo>()._frontArrowStandin;

                    }

                    if (!_redGhosts)
                    {
                        if (firstGhost.GetComponent<GhostTrackInfo>()._isTruckPitStop)
                        {
                            if (hitforward != null)
                            {
                                foreach (GameObject destroyTrack in _destroyTracks)
                                {
                                    if (destroyTrack.transform.GetInstanceID() == hitforward.transform.GetInstanceID())
                                    {
                                        hitforward = null;
                                        break;
                                    }
                                }
                            }

                            if (hitback != null)
                            {
                                foreach (GameObject destroyTrack in _destroyTracks)
                                {
                                    if (destroyTrack.transform.GetInstanceID() == hitback.transform.GetInstanceID())
                                    {
                                        hitback = null;
                                        break;
                                    }
                                }
                            }
                        }

                        // The same pit-stop filtering applies before DetectCanConnectTracks
                        // decides, with the arrows that actually registered the hits.
                        _redGhosts = !DetectCanConnectTracks(hitforward, hitback, trackType, frontTransform, backTransform);
                    }
                }

                // A failed connection check sets the occupied-tracks message. This block runs only
                // when nothing earlier had turned the ghosts red.
                if (_redGhosts)
                {
                    _cursorSetter._attemptBuildingErrorKey = _occupiedTracksMessage;
                }
            }

            // infoKeeper groups the four pools so the final recolour handles them in one call.
            List<List<GameObject>> infoKeeper = new List<List<GameObject>>();
            infoKeeper.Add(trackStraightLeftRightGhost);
            infoKeeper.Add(trackStraightUpDownGhost);
            infoKeeper.Add(singleTrackStraightUpDownGhost);
            infoKeeper.Add(singleTrackStraightLeftRightGhost);

            bool _isConveyorItems = false;
            bool _isConveyorLeftPlaced = false;
            bool _isConveyorRightPlaced = false;

            // Conveyor turns use two dedicated variants, _conveyorTurnRightGhost and
            // _conveyorTurnLeftGhost. Both are hidden first. One is then chosen from the drag
            // signs and whether the first ghost faces along the axis within 1 degree, and it
            // copies the turn's rotation and position. The local trackTurnGhost is rebound to the
            // variant, so every later step (collision, transfer tube, colour, cost) acts on the
            // variant.
            if (trackTurnGhost != null)
            {
                _isConveyorItems = trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._isConveyorGhost;

                if (_isConveyorItems)
                {
                    if (trackTurnGhost.gameObject.activeSelf)
                    {
                        trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost.gameObject.SetActive(false);
                        trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost.gameObject.SetActive(false);

                        // z-first drag toward +z: a first ghost facing +z takes the right variant
                        // for +x and the left variant otherwise, with no extra rotation, and sets
                        // _isConveyorLeftPlaced. Any other facing rotates the turn by +90 or -90
                        // degrees about y and uses the other variant.
                        if (_buildTurnRight || _buildTurnLeft)
                        {
                            if (_draggedVector.z > 0)
                            {
                                if (_draggedVector.x > 0)
                                {
                                    if (Vector3.Angle(firstGhost.transform.forward, Vector3.forward) < 1f)
                                    {
                                        trackTurnGhost.transform.rotation = firstGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost.transform.rotation = trackTurnGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost.transform.position = trackTurnGhost.transform.position;
                                        trackTurnGhost = trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost;
                                        _isConveyorLeftPlaced = true;
                                    }
                                    else
                                    {
                                        trackTurnGhost.transform.rotation = firstGhost.transform.rotation;
                                        trackTurnGhost.transform.RotateAround(trackTurnGhost.transform.position, Vector3.up, 90);
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost.transform.rotation = trackTurnGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost.transform.position = trackTurnGhost.transform.position;
                                        trackTurnGhost = trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost;
                                    }
                                }
                                else
                                {
                                    if (Vector3.Angle(firstGhost.transform.forward, Vector3.forward) < 1f)
                                    {
                                        trackTurnGhost.transform.rotation = firstGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost.transform.rotation = trackTurnGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost.transform.position = trackTurnGhost.transform.position;
                                        trackTurnGhost = trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost;
                                        _isConveyorLeftPlaced = true;
                                    }
                                    else
                                    {
                                        trackTurnGhost.transform.rotation = firstGhost.transform.rotation;
                                        trackTurnGhost.transform.RotateAround(trackTurnGhost.transform.position, Vector3.up, -90);
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost.transform.rotation = trackTurnGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost.transform.position = trackTurnGhost.transform.position;
                                        trackTurnGhost = trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost;
                                    }
                                }
                            }
                            else
                            {
                                // For z ≤ 0 the rule mirrors: a first ghost facing -z takes the
                                // right variant for x ≤ 0 and the left variant for x > 0.
                                if (!(_draggedVector.x > 0))
                                {
                                    if (Vector3.Angle(firstGhost.transform.forward, -Vector3.forward) < 1f)
                                    {
                                        trackTurnGhost.transform.rotation = firstGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost.transform.rotation = trackTurnGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost.transform.position = trackTurnGhost.transform.position;
                                        trackTurnGhost = trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost;
                                        _isConveyorLeftPlaced = true;
                                    }
                                    else
                                    {
                                        trackTurnGhost.transform.rotation = firstGhost.transform.rotation;
                                        trackTurnGhost.gameObject.transform.RotateAround(trackTurnGhost.transform.position, Vector3.up, 90);
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost.transform.rotation = trackTurnGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost.transform.position = trackTurnGhost.transform.position;
                                        trackTurnGhost = trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost;
                                    }
                                }
                                else
                                {
                                    if (Vector3.Angle(firstGhost.transform.forward, -Vector3.forward) < 1f)
                                    {
                                        trackTurnGhost.transform.rotation = firstGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost.transform.rotation = trackTurnGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost.transform.position = trackTurnGhost.transform.position;
                                        trackTurnGhost = trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost;
                                        _isConveyorLeftPlaced = true;
                                    }
                                    else
                                    {
                                        trackTurnGhost.transform.rotation = firstGhost.transform.rotation;
                                        trackTurnGhost.gameObject.transform.RotateAround(trackTurnGhost.transform.position, Vector3.up, -90);
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost.transform.rotation = trackTurnGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost.transform.position = trackTurnGhost.transform.position;
                                        trackTurnGhost = trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost;
                                    }
                                }
                            }
                        }
                        else if (_buildTurnUp || _buildTurnDown)
                        {
                            if (_draggedVector.x > 0)
                            {
                                if (!(_draggedVector.z > 0))
                                {
                                    if (Vector3.Angle(firstGhost.transform.forward, Vector3.right) < 1f)
                                    {
                                        trackTurnGhost.transform.rotation = firstGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost.transform.rotation = trackTurnGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost.transform.position = trackTurnGhost.transform.position;
                                        trackTurnGhost = trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost;
                                        _isConveyorRightPlaced = true;
                                    }
                                    else
                                    {
                                        trackTurnGhost.transform.rotation = firstGhost.transform.rotation;
                                        trackTurnGhost.transform.RotateAround(trackTurnGhost.transform.position, Vector3.up, 90);
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost.transform.rotation = trackTurnGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost.transform.position = trackTurnGhost.transform.position;
                                        trackTurnGhost = trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost;
                                    }
                                }
                                else
                                {
                                    if (Vector3.Angle(firstGhost.transform.forward, Vector3.right) < 1f)
                                    {
                                        trackTurnGhost.transform.rotation = firstGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost.transform.rotation = trackTurnGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost.transform.position = trackTurnGhost.transform.position;
                                        trackTurnGhost = trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost;
                                        _isConveyorRightPlaced = true;
                                    }
                                    else
                                    {
                                        trackTurnGhost.transform.rotation = firstGhost.transform.rotation;
                                        trackTurnGhost.transform.RotateAround(trackTurnGhost.transform.position, Vector3.up, -90);
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost.transform.rotation = trackTurnGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost.transform.position = trackTurnGhost.transform.position;
                                        trackTurnGhost = trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost;
                                    }
                                }
                            }
                            else
                            {
                                if (_draggedVector.z > 0)
                                {
                                    if (Vector3.Angle(firstGhost.transform.forward, -Vector3.right) < 1f)
                                    {
                                        trackTurnGhost.transform.rotation = firstGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost.transform.rotation = trackTurnGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost.transform.position = trackTurnGhost.transform.position;
                                        trackTurnGhost = trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost;
                                        _isConveyorRightPlaced = true;
                                    }
                                    else
                                    {
                                        trackTurnGhost.transform.rotation = firstGhost.transform.rotation;
                                        trackTurnGhost.gameObject.transform.RotateAround(trackTurnGhost.transform.position, Vector3.up, 90);
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost.transform.rotation = trackTurnGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost.transform.position = trackTurnGhost.transform.position;
                                        trackTurnGhost = trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost;
                                    }
                                }
                                else
                                {
                                    if (Vector3.Angle(firstGhost.transform.forward, -Vector3.right) < 1f)
                                    {
                                        trackTurnGhost.transform.rotation = firstGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost.transform.rotation = trackTurnGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost.transform.position = trackTurnGhost.transform.position;
                                        trackTurnGhost = trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost;
                                        _isConveyorRightPlaced = true;
                                    }
                                    else
                                    {
                                        trackTurnGhost.transform.rotation = firstGhost.transform.rotation;
                                        trackTurnGhost.gameObject.transform.RotateAround(trackTurnGhost.transform.position, Vector3.up, -90);
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost.transform.rotation = trackTurnGhost.transform.rotation;
                                        trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost.transform.position = trackTurnGhost.transform.position;
                                        trackTurnGhost = trackTurnGhost.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost;
                                    }
                                }
                            }
                        }

                        // The chosen variant is shown and remembered in _currentConveyorTurnGhost.
                        trackTurnGhost.gameObject.SetActive(true);
                        _currentConveyorTurnGhost = trackTurnGhost;

                        // Factory rule: being inside a factory while requiring outside, or outside
                        // while requiring inside, turns the ghosts red. The same rule is applied
                        // to each active straight below.
                        if (checksForFactory)
                        {
                            if (!_redGhosts)
                            {
                                if (trackTurnGhost.transform.GetComponent<GhostTrackInfo>().CheckInsideFactory())
                                {
                                    if (trackTurnGhost.GetComponent<GhostTrackInfo>()._requiresOutside)
                                    {
                                        _redGhosts = true;
                                    }
                                }
                                else if (trackTurnGhost.GetComponent<GhostTrackInfo>()._requiresInside)
                                {
                                    _redGhosts = true;
                                }
                            }
                        }

                        // The turn's _price is added to the running cost. This method only adds to
                        // and subtracts from _attemptBuildingCost and never resets it.
                        _cursorSetter._attemptBuildingCost += trackTurnGhost.GetComponent<GhostTrackInfo>()._price;
                    } else
                    {
                        // An inactive conveyor turn keeps both variants hidden.
                        trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._conveyorTurnRightGhost.gameObject.SetActive(false);
                        trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._conveyorTurnLeftGhost.gameObject.SetActive(false);
                    }
                }
                else if (trackTurnGhost != null && trackTurnGhost.gameObject.activeSelf)
                {
                    if (checksForFactory)
                    {
                        if (!_redGhosts)
                        {
                            if (trackTurnGhost.transform.GetComponent<GhostTrackInfo>().CheckInsideFactory())
                            {
                                if (trackTurnGhost.GetComponent<GhostTrackInfo>()._requiresOutside)
                                {
                                    _redGhosts = true;
                                }
                            }
                            else if (trackTurnGhost.GetComponent<GhostTrackInfo>()._requiresInside)
                            {
                                _redGhosts = true;
                            }
                        }
                    }
                    _cursorSetter._attemptBuildingCost += trackTurnGhost.GetComponent<GhostTrackInfo>()._price;
                }
            }
 
            // The turn, or its conveyor variant, gets its own collision test with crossroads off.
            // A message from it becomes the cursor's error key.
            if (trackTurnGhost != null &&
                trackTurnGhost.gameObject.activeSelf && !_redGhosts)
            {
                string message = string.Empty;
                _redGhosts = trackTurnGhost.GetComponent<GhostTrackInfo>().TestCollision(canBuildTrackMask, false, out message);

                if (message != string.Empty)
                {
                    _cursorSetter._attemptBuildingErrorKey = message;
                }
            }

            // A conveyor turn within 0.5 units of the first ghost replaces it: the first ghost is
            // hidden, and further down its price is taken off the cost. A distance of 0.3 hides
            // it; 0.6 does not.
            if (firstGhost.transform.GetComponent<GhostTrackInfo>()._isConveyorGhost && trackTurnGhost.gameObject.activeSelf)
            {
                if (Vector3.Distance(firstGhost.transform.position, trackTurnGhost.transform.position) < 0.5f)
                {
                    firstGhost.gameObject.SetActive(false);
                }
            }

            // Each active long left-right piece adds three times singleTrackPrice, or just
            // singleTrackPrice when triplesPriceForNonSingles is false. Two long pieces and one
            // single at price 10 add 2·30 + 10 = 70.
            foreach (GameObject go in trackStraightLeftRightGhost)
            {
                if (go.gameObject.activeSelf)
                {
                    // Conveyor straights are rotated to match their leg. On the primary leg
                    // (left-right when lastGhostSet) they copy the first ghost. After the turn
                    // they take its front orientation when _isConveyorLeftPlaced and its back
                    // orientation otherwise.
                    if (_isConveyorItems)
                    {
                        if (lastGhostSet)
                        {
                            go.transform.rotation = firstGhost.transform.rotation;
                        }
                        else
                        {
                            if (_isConveyorLeftPlaced)
                            {
                                go.transform.rotation = trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._conveyorTurnFrontOrientation.transform.rotation;
                            }
                            else
                            {
                                go.transform.rotation = trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._conveyorTurnBackOrientation.transform.rotation;
                            }
                        }
                    }

                    if (checksForFactory)
                    {
                        if (!_redGhosts)
                        {
                            if (go.transform.GetComponent<GhostTrackInfo>().CheckInsideFactory())
                            {
                                if (go.GetComponent<GhostTrackInfo>()._requiresOutside)
                                {
                                    _redGhosts = true;
                                }
                            }
                            else if (go.GetComponent<GhostTrackInfo>()._requiresInside)
                            {
                                _redGhosts = true;
                            }
                        }
                    }

                    if (triplesPriceForNonSingles)
                    {
                        _cursorSetter._attemptBuildingCost += singleTrackPrice * 3;
                    }
                    else
                    {
                        _cursorSetter._attemptBuildingCost += singleTrackPrice;
                    }
                }
            }

            // Up-down long pieces are the primary leg when firstGhostSet, and
            // _isConveyorRightPlaced picks the turn's front orientation for them.
            foreach (GameObject go in trackStraightUpDownGhost)
            {
                if (go.gameObject.activeSelf)
                {
                    if (_isConveyorItems)
                    {
                        if (firstGhostSet)
                        {
                            go.transform.rotation = firstGhost.transform.rotation;
                        }
                        else
                        {
                            if (_isConveyorRightPlaced)
                            {
                                go.transform.rotation = trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._conveyorTurnFrontOrientation.transform.rotation;
                            }
                            else
                            {
                                go.transform.rotation = trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._conveyorTurnBackOrientation.transform.rotation;
                            }
                        }
                    }
                    if (checksForFactory)
                    {
                        if (!_redGhosts)
                        {
                            if (go.transform.GetComponent<GhostTrackInfo>().CheckInsideFactory())
                            {
                                if (go.GetComponent<GhostTrackInfo>()._requiresOutside)
                                {
                                    _redGhosts = true;
                                }
                            }
                            else if (go.GetComponent<GhostTrackInfo>()._requiresInside)
                            {
                                _redGhosts = true;
                            }
                        }
                    }

                    if (triplesPriceForNonSingles)
                    {
                        _cursorSetter._attemptBuildingCost += singleTrackPrice * 3;
                    }
                    else
                    {
                        _cursorSetter._attemptBuildingCost += singleTrackPrice;
                    }
                }
            }

            // Single pieces always add singleTrackPrice once, with the same conveyor rotation and
            // factory rule as their leg's long pieces.
            foreach (GameObject go in singleTrackStraightUpDownGhost)
            {
                if (go.gameObject.activeSelf)
                {
                    if (_isConveyorItems)
                    {
                        if (firstGhostSet)
                        {
                            go.transform.rotation = firstGhost.transform.rotation;
                        }
                        else
                        {
                            if (_isConveyorRightPlaced)
                            {
                                go.transform.rotation = trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._conveyorTurnFrontOrientation.transform.rotation;
                            }
                            else
                            {
                                go.transform.rotation = trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._conveyorTurnBackOrientation.transform.rotation;
                            }
                        }
                    }
                    if (checksForFactory)
                    {
                        if (!_redGhosts)
                        {
                            if (go.transform.GetComponent<GhostTrackInfo>().CheckInsideFactory())
                            {
                                if (go.GetComponent<GhostTrackInfo>()._requiresOutside)
                                {
                                    _redGhosts = true;
                                }
                            }
                            else if (go.GetComponent<GhostTrackInfo>()._requiresInside)
                            {
                                _redGhosts = true;
                            }
                        }
                    }
                    _cursorSetter._attemptBuildingCost += singleTrackPrice;
                }
            }

            foreach (GameObject go in singleTrackStraightLeftRightGhost)
            {
                if (go.gameObject.activeSelf)
                {
                    if (_isConveyorItems)
                    {
                        if (lastGhostSet)
                        {
                            go.transform.rotation = firstGhost.transform.rotation;
                        }
                        else
                        {
                            if (_isConveyorLeftPlaced)
                            {
                                go.transform.rotation = trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._conveyorTurnFrontOrientation.transform.rotation;
                            }
                            else
                            {
                                go.transform.rotation = trackTurnGhost.transform.GetComponent<GhostTrackInfo>()._conveyorTurnBackOrientation.transform.rotation;
                            }
                        }
                    }

                    if (checksForFactory)
                    {
                        if (!_redGhosts)
                        {
                            if (go.transform.GetComponent<GhostTrackInfo>().CheckInsideFactory())
                            {
                                if (go.GetComponent<GhostTrackInfo>()._requiresOutside)
                                {
                                    _redGhosts = true;
                                }
                            }
                            else if (go.GetComponent<GhostTrackInfo>()._requiresInside)
                            {
                                _redGhosts = true;
                            }
                        }
                    }

                    _cursorSetter._attemptBuildingCost += singleTrackPrice;
                }
            }

            // A first ghost that has been hidden, such as by the conveyor merge above, has its
            // _price taken off the running cost.
            if (!firstGhost.gameObject.activeSelf)
            {
                _cursorSetter._attemptBuildingCost -= firstGhost.transform.GetComponent<GhostTrackInfo>()._price;
            } else
            {
                // A visible first ghost that is not a straight fails if
                // CurvedGhostTrackUnderTransferTube reports it under a transfer tube.
                if (!firstGhost.GetComponent<GhostTrackInfo>()._isStraightTrackGhost)
                {
                    if (firstGhost.GetComponent<GhostTrackInfo>().CurvedGhostTrackUnderTransferTube(_factoryPlayerSelectRaycast))
                    {
                        _redGhosts = true;
                        _cursorSetter._attemptBuildingErrorKey = "Cannot build under transfer tube.";
                    }
                }
            }

            // This transfer-tube check runs on the first ghost whatever its active state.
            if (!firstGhost.GetComponent<GhostTrackInfo>()._isStraightTrackGhost)
            {
                if (firstGhost.GetComponent<GhostTrackInfo>().CurvedGhostTrackUnderTransferTube(_factoryPlayerSelectRaycast))
                {
                    _redGhosts = true;
                    _cursorSetter._attemptBuildingErrorKey = "Cannot build under transfer tube.";
                }
            }

            // A showing turn piece, or conveyor variant, gets the same transfer-tube check.
            if (trackTurnGhost != null
                && trackTurnGhost.gameObject.activeSelf)
            {
                if (trackTurnGhost.GetComponent<GhostTrackInfo>().CurvedGhostTrackUnderTransferTube(_factoryPlayerSelectRaycast))
                {
                    _redGhosts = true;
                    _cursorSetter._attemptBuildingErrorKey = "Cannot build under transfer tube.";
                }
            }

            // Only while still valid, the first ghost (when active) and every active pooled piece
            // are tested with LoadStationCheckForTransferClaw, and any hit turns the ghosts red.
            // The loops keep going after a hit, so the error key is simply set again.
            if (!_redGhosts)
            {
                if (firstGhost.GetComponent<GhostTrackInfo>().LoadStationCheckForTransferClaw()
                    && firstGhost.gameObject.activeSelf)
                {
                    _redGhosts = true;
                    _cursorSetter._attemptBuildingErrorKey = "Cannot build here.";
                }

                foreach (GameObject go in trackStraightUpDownGhost)
                {
                    if (go.gameObject.activeSelf)
                    {
                        if (go.GetComponent<GhostTrackInfo>().LoadStationCheckForTransferClaw())
                        {
                            _redGhosts = true;
                            _cursorSetter._attemptBuildingErrorKey = "Cannot build here.";
                        }
                    }
                }

                foreach (GameObject go in trackStraightLeftRightGhost)
                {
                    if (go.gameObject.activeSelf)
                    {
                        if (go.GetComponent<GhostTrackInfo>().LoadStationCheckForTransferClaw())
                        {
                            _redGhosts = true;
                            _cursorSetter._attemptBuildingErrorKey = "Cannot build here.";
                        }
                    }
                }

                foreach (GameObject go in singleTrackStraightUpDownGhost)
                {
                    if (go.gameObject.activeSelf)
                    {
                        if (go.GetComponent<GhostTrackInfo>().LoadStationCheckForTransferClaw())
                        {
                            _redGhosts = true;
                            _cursorSetter._attemptBuildingErrorKey = "Cannot build here.";
                        }
                    }
                }

                foreach (GameObject go in singleTrackStraightLeftRightGhost)
                {
                    if (go.gameObject.activeSelf)
                    {
                        if (go.GetComponent<GhostTrackInfo>().LoadStationCheckForTransferClaw())
                        {
                            _redGhosts = true;
                            _cursorSetter._attemptBuildingErrorKey = "Cannot build here.";
                        }
                    }
                }
            }

            // Affordability is checked last against the full cost. A cost of 70 against 60 in
            // _playerMoney._money turns red with the not-enough-money message, which replaces any
            // earlier key.
            if (_cursorSetter._attemptBuildingCost > _playerMoney._money)
            {
                _redGhosts = true;
                _cursorSetter._attemptBuildingErrorKey = _notEnoughMoneyMessage;
            }

            // Final paint: the first ghost, the turn or its conveyor variant, and all four pools
            // take one colour. A red result with no error key set gets the generic message.
            if (_redGhosts)
            {
                firstGhost.transform.GetComponent<GhostTrackInfo>().TurnColor(_redGhostColor);
                if (trackTurnGhost != null)
                {
                    trackTurnGhost.GetComponent<GhostTrackInfo>().TurnColor(_redGhostColor);
                }
                ChangeGhostColorList(infoKeeper, _redGhostColor);

                if (_cursorSetter._attemptBuildingErrorKey == string.Empty)
                {
                    _cursorSetter._attemptBuildingErrorKey = "Cannot build here.";
                }
            }
            else
            {
                firstGhost.transform.GetComponent<GhostTrackInfo>().TurnColor(_greenGhostColor);
                if (trackTurnGhost != null)
                {
                    trackTurnGhost.GetComponent<GhostTrackInfo>().TurnColor(_greenGhostColor);
                }
                ChangeGhostColorList(infoKeeper, _greenGhostColor);
            }
        }
    }
}
