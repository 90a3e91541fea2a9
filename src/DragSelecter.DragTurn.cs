/*
 * Builds the live preview for a drag that starts at a starting ghost (firstGhost): runs of
 * straight ghosts are laid out from the first drag point along the X or Z axis toward the second.
 * Four mirrored branches, picked by _trackRotationValue, decide which drag signs count, which end
 * of the starting ghost must be free, how far the run reaches and which way pieces step. Each
 * branch leaves its piece counts in _xAmountBuild/_zAmountBuild and
 * _oneBuildCountX/_oneBuildCountZ. After placement the method finds the run's far ghost, checks
 * both ends for connections, applies the factory inside/outside rules, totals the cost into the
 * cursor setter and tints every ghost red or green. _redGhosts gathers failures across all these
 * passes; this method can set it to true but never turns it back to false.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class DragSelecter : MonoBehaviour
{
    /// <summary>
    /// Rebuilds the whole drag preview each time it is called and returns nothing; results go out
    /// through fields and the cursor setter. The UpDown lists hold the ghosts used for a Z-axis run
    /// and the LeftRight lists those for an X-axis run. The single lists hold one-unit pieces
    /// placed after the full straights. turnSize sets the first offset and straightSize the
    /// spacing. dragTurnPrice seeds the cost and singleTrackPrice is added for each active ghost.
    /// canBuildTrackMask goes to the collision and placement calls and shouldRenderTrackMask to the
    /// end-connection tests.
    /// </summary>
    private void DragTurn(List<GameObject> trackStraightUpDownGhost, List<GameObject> trackStraightLeftRightGhost, GameObject firstGhost, GameObject trackTurnGhost, GameObject trackStraightPrefab, GameObject trackTurnPrefab, bool checksForTrackCeiling, bool checkForFactoryCeiling, int trackType, float turnSize, float straightSize, bool hasSingle, float gridSize, List<GameObject> singleTrackStraightUpDownGhost, List<GameObject> singleTrackStraightLeftRightGhost, LayerMask canBuildTrackMask, LayerMask shouldRenderTrackMask, int heightBugAdjust, bool createsXRoads, int dragTurnPrice, int singleTrackPrice, bool checksForFactory, bool triplesPriceForNonSingles = true)
    {
        // Every PlacePieces call below receives this same list, so it is emptied first and entries
        // from a previous call cannot carry into this one.
        this._destroyTracks.Clear();
        // Vector3.zero serves as "not set" for both drag points, so a drag point lying exactly at
        // the world origin also suppresses the preview. Unless dragging is on and both points are
        // set, nothing below runs: no ghost is reset, priced or recolored.
        if (this._shouldDrag && this._mcDragA != Vector3.zero && this._mcDragB != Vector3.zero)
        {
            // The inside-factory check on the starting ghost runs only while nothing has failed.
            // Once it marks the preview red, the guarded collision test at the top of each
            // rotation branch and the connection checks are skipped, so its message stands unless
            // the transfer-tube check replaces it.
            if (firstGhost.GetComponent<GhostTrackInfo>()._requiresInside && !this._redGhosts)
            {
                this._redGhosts = !firstGhost.GetComponent<GhostTrackInfo>().CheckInsideFactory();
                if (this._redGhosts)
                {
                    // The text is stored as the cursor's error key, the same field every later
                    // failure path writes to.
                    this._cursorSetter._attemptBuildingErrorKey = "Must be built inside.";
                }
            }
            // The starting ghost is shown before any test, so it stays visible even when the
            // preview ends up red.
            firstGhost.gameObject.SetActive(true);
            // The cost starts at the turn price. The loops near the end add a per-piece price for
            // each ghost left active, and the final total is compared against the player's money.
            this._cursorSetter._attemptBuildingCost = dragTurnPrice;
            // Stays true unless an end test below finds a blocking object. When no axis wins, no
            // test runs, so the fallback block further down is skipped.
            bool connectionFree = true;
            // Zeroed because only the chosen axis's branch writes its own single-piece count. The
            // other axis must read 0 for the far-end search below.
            this._oneBuildCountZ = 0;
            this._oneBuildCountX = 0;
            // Only the x and z components are used. Each rotation branch keeps only the components
            // whose sign that branch accepts and treats the rest as zero.
            this._draggedVector = this._mcDragB - this._mcDragA;
            // For pipe ghosts every half-pipe ghost in the shared list is hidden, so none is left
            // showing while this preview is rebuilt.
            if (firstGhost.GetComponent<GhostTrackInfo>()._isPipe)
            {
                foreach (GameObject halfPipeGhost in this._halfPipeGhostList)
                {
                    halfPipeGhost.gameObject.SetActive(false);
                }
            }
            // Every ghost in all four pools is reset and deactivated before any placement. Its
            // four crossing flags are cleared and its renderer re-enabled. Only ghosts switched on
            // again during this call therefore count in the far-end search, the factory checks and
            // the pricing below.
            foreach (GameObject ghost in trackStraightLeftRightGhost)
            {
                GhostTrackInfo ghostInfo = ghost.transform.GetComponent<GhostTrackInfo>();
                ghostInfo._isTrainCrossedByTrainGhost = false;
                ghostInfo._isTrainCrossedByTruckGhost = false;
                ghostInfo._isTruckCrossedByTrainGhost = false;
                ghostInfo._isTruckCrossedByTruckGhost = false;
                // The renderer is either a MeshRenderer on the ghost itself or, failing that, the
                // component stored in _myMesh. A ghost with neither keeps whatever rendering state
                // it had.
                if (ghost.transform.GetComponent<MeshRenderer>() != null)
                {
                    ghost.transform.GetComponent<MeshRenderer>().enabled = true;
                }
                else if (ghostInfo._myMesh != null)
                {
                    ghostInfo._myMesh.enabled = true;
                }
                // Deactivated last, after its flags and renderer are reset, so the ghost comes
                // back in that reset state if placement reactivates it.
                ghost.gameObject.SetActive(false);
            }
            // The same reset for the full straights of a Z-axis run.
            foreach (GameObject ghost in trackStraightUpDownGhost)
            {
                GhostTrackInfo ghostInfo = ghost.transform.GetComponent<GhostTrackInfo>();
                ghostInfo._isTrainCrossedByTrainGhost = false;
                ghostInfo._isTrainCrossedByTruckGhost = false;
                ghostInfo._isTruckCrossedByTrainGhost = false;
                ghostInfo._isTruckCrossedByTruckGhost = false;
                if (ghost.transform.GetComponent<MeshRenderer>() != null)
                {
                    ghost.transform.GetComponent<MeshRenderer>().enabled = true;
                }
                else if (ghostInfo._myMesh != null)
                {
                    ghostInfo._myMesh.enabled = true;
                }
                ghost.gameObject.SetActive(false);
            }
            // The same reset for the one-unit pieces of a Z-axis run. They are placed from the
            // position where the full-straight run ends.
            foreach (GameObject ghost in singleTrackStraightUpDownGhost)
            {
                GhostTrackInfo ghostInfo = ghost.transform.GetComponent<GhostTrackInfo>();
                ghostInfo._isTrainCrossedByTrainGhost = false;
                ghostInfo._isTrainCrossedByTruckGhost = false;
                ghostInfo._isTruckCrossedByTrainGhost = false;
                ghostInfo._isTruckCrossedByTruckGhost = false;
                if (ghost.transform.GetComponent<MeshRenderer>() != null)
                {
                    ghost.transform.GetComponent<MeshRenderer>().enabled = true;
                }
                else if (ghostInfo._myMesh != null)
                {
                    ghostInfo._myMesh.enabled = true;
                }
                ghost.gameObject.SetActive(false);
            }
            // The same reset for the one-unit pieces of an X-axis run.
            foreach (GameObject ghost in singleTrackStraightLeftRightGhost)
            {
                GhostTrackInfo ghostInfo = ghost.transform.GetComponent<GhostTrackInfo>();
                ghostInfo._isTrainCrossedByTrainGhost = false;
                ghostInfo._isTrainCrossedByTruckGhost = false;
                ghostInfo._isTruckCrossedByTrainGhost = false;
                ghostInfo._isTruckCrossedByTruckGhost = false;
                if (ghost.transform.GetComponent<MeshRenderer>() != null)
                {
                    ghost.transform.GetComponent<MeshRenderer>().enabled = true;
                }
                else if (ghostInfo._myMesh != null)
                {
                    ghostInfo._myMesh.enabled = true;
                }
                ghost.gameObject.SetActive(false);
            }
            // Base height for every placed ghost: the starting ghost's world y minus
            // heightBugAdjust. The chosen branch then adds a side modifier. Example: y 2.5,
            // heightBugAdjust 1 and a modifier of 0.25 give 1.75 as the y of the height offset.
            float ghostHeight = firstGhost.transform.position.y - (float)heightBugAdjust;
            // At most one of these ends up true. Both stay false on a tie, when the drag goes only
            // in rejected directions, when the chosen end is blocked with no usable fallback, or
            // when _trackRotationValue is outside 0 to 3.
            bool dragAlongZ = false;
            bool dragAlongX = false;
            // Each value from 0 to 3 has its own mirrored branch. Any other value skips them all:
            // no run is laid out, the build-count fields keep their earlier values, and the
            // far-end search settles on the starting ghost.
            int rotationValue = this._trackRotationValue;
            // Rotation 0 accepts only negative z and negative x drag components, and it steps
            // pieces toward -z or -x.
            if (rotationValue == 0)
            {
                if (!this._redGhosts)
                {
                    string errorKey = string.Empty;
                    // The starting ghost's own collision test runs only while nothing has failed.
                    // Its error key replaces the cursor's key only when non-empty, so a clean
                    // result does not wipe an earlier message.
                    this._redGhosts = firstGhost.GetComponent<GhostTrackInfo>().TestCollision(canBuildTrackMask, false, out errorKey);
                    if (errorKey != string.Empty)
                    {
                        this._cursorSetter._attemptBuildingErrorKey = errorKey;
                    }
                }
                // Magnitudes of the accepted components; a component with the rejected sign counts
                // as zero. Example: dragged (-3.2, 0, -1.5) gives dragX 3.2 and dragZ 1.5, so X
                // wins. Dragged (2, 0, -1) gives dragX 0 and dragZ 1, so Z wins.
                float dragZ = 0f;
                float dragX = 0f;
                if (this._draggedVector.z < 0f)
                {
                    dragZ = Mathf.Abs(this._draggedVector.z);
                }
                if (this._draggedVector.x < 0f)
                {
                    dragX = Mathf.Abs(this._draggedVector.x);
                }
                // The larger accepted magnitude picks the axis. Equal values, including both zero,
                // pick neither, and that leaves both build counts at 0 further down.
                if (dragZ > dragX)
                {
                    dragAlongZ = true;
                }
                else if (dragZ < dragX)
                {
                    dragAlongX = true;
                }
                // Checks whether one end of the starting ghost already touches an object on
                // shouldRenderTrackMask; connectionFree is the negated result. Front or back is
                // chosen from the axis and from whether the ghost is a right conveyor turn, a left
                // conveyor turn or neither. A right turn dragged along X tests its back, a left
                // turn its front.
                if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                {
                    if (dragAlongX)
                    {
                        connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                    }
                    else if (dragAlongZ)
                    {
                        connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                    }
                }
                else if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost)
                {
                    if (dragAlongX)
                    {
                        connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                    }
                    else if (dragAlongZ)
                    {
                        connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                    }
                }
                else if (dragAlongX)
                {
                    connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                }
                else if (dragAlongZ)
                {
                    connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                }
                // A blocked end makes the code try the other axis, but only when that axis's
                // accepted drag exceeds 0.5 and its end test passes. Example: dragged (-2, 0, -5)
                // picks Z. If that end is blocked, dragX 2 > 0.5, so the front is tested and X is
                // used if free; otherwise neither axis is built and connectionFree stays false.
                if (!connectionFree)
                {
                    if (dragAlongZ)
                    {
                        dragAlongZ = false;
                        // Below the 0.5 threshold the fallback is not tried at all. The preview
                        // then builds no run, rather than switching to an axis the user barely
                        // dragged along.
                        if (dragX > 0.5f)
                        {
                            connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                            if (connectionFree)
                            {
                                dragAlongX = true;
                            }
                        }
                    }
                    else
                    {
                        dragAlongX = false;
                        if (dragZ > 0.5f)
                        {
                            connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                            if (connectionFree)
                            {
                                dragAlongZ = true;
                            }
                        }
                    }
                }
                // Z-axis run: the X count is cleared and the Z counts come from
                // GetAmountToBuildDrag. PlacePieces then lays the full straights, and a second
                // PlacePieces call continues with one-unit pieces from where the first stopped.
                if (dragAlongZ)
                {
                    // Rotations 0 and 2 add the top/right modifier for a Z run and the bottom/left
                    // modifier for an X run; rotations 1 and 3 swap them.
                    ghostHeight = ghostHeight + firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideHeightModifier;
                    this._xAmountBuild = 0;
                    // The turn size is taken off the dragged length before sizing, because the
                    // first piece is offset by turnSize rather than a straight length. Example: z
                    // -7.5 and turnSize 1.5 give -6. For a left or right conveyor turn the
                    // absolute value, 6, is passed instead. In every branch the sixth argument has
                    // the same sign as the placement step used below, here -1 for -z.
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost || firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                    {
                        this.GetAmountToBuildDrag(Mathf.Abs(this._draggedVector.z + turnSize), turnSize, straightSize, hasSingle, 20, -1, connectionFree, out this._zAmountBuild, out this._oneBuildCountZ);
                    }
                    else
                    {
                        // Other ghosts pass the signed value, so the sign of the length agrees
                        // with the -1 direction argument.
                        this.GetAmountToBuildDrag(this._draggedVector.z + turnSize, turnSize, straightSize, hasSingle, 20, -1, connectionFree, out this._zAmountBuild, out this._oneBuildCountZ);
                    }
                    // heightOffset carries only y. The first PlacePieces call gets both the raw
                    // _mcDragA and _mcDragA + heightOffset.
                    Vector3 heightOffset = new Vector3(0f, ghostHeight, 0f);
                    bool usedTurnStep = true;
                    Vector3 placePosition = this._mcDragA;
                    // Full straights are spaced straightSize apart along -z, and the first is
                    // offset by turnSize. _zAmountBuild is passed as their count and
                    // trackStraightUpDownGhost as their pool.
                    Vector3 pieceStep = new Vector3(0f, 0f, -straightSize);
                    Vector3 firstStep = new Vector3(0f, 0f, -turnSize);
                    // placePosition and usedTurnStep come back as outputs, and the second call
                    // below depends on both.
                    this.PlacePieces(heightOffset, placePosition, pieceStep, firstStep, this._mcDragA + heightOffset, trackStraightUpDownGhost, this._zAmountBuild, canBuildTrackMask, createsXRoads, this._destroyTracks, out placePosition, out usedTurnStep);
                    // When no full straight was counted, the height offset is added to the
                    // returned position. Otherwise the returned position is used as it is to start
                    // the single-piece run.
                    if (this._zAmountBuild == 0)
                    {
                        placePosition = placePosition + heightOffset;
                    }
                    // One-unit pieces step by 1 along -z. Their first offset is turnSize when the
                    // first call reports it used the turn step, otherwise half a straight length.
                    // Example: with straightSize 3 the first offset is -1.5.
                    pieceStep = new Vector3(0f, 0f, -1f);
                    if (usedTurnStep)
                    {
                        firstStep = new Vector3(0f, 0f, -turnSize);
                    }
                    else
                    {
                        firstStep = new Vector3(0f, 0f, -(straightSize / 2f));
                    }
                    usedTurnStep = true;
                    // The single-piece run receives the same position as both of its start
                    // arguments, with _oneBuildCountZ as its count and the same destroy list as
                    // the first call.
                    this.PlacePieces(heightOffset, placePosition, pieceStep, firstStep, placePosition, singleTrackStraightUpDownGhost, this._oneBuildCountZ, canBuildTrackMask, createsXRoads, this._destroyTracks, out placePosition, out usedTurnStep);
                    // For conveyor turns, the active Z ghosts copy the rotation of one of the
                    // turn's orientation transforms, replacing their current rotation. Here a
                    // right turn gives its front orientation and a left turn its back; the pairing
                    // flips between axes and rotations. Inactive ghosts are skipped, so only the
                    // pieces in use are turned.
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                    {
                        Quaternion rotation = firstGhost.GetComponent<GhostTrackInfo>()._conveyorTurnFrontOrientation.rotation;
                        foreach (GameObject ghost in trackStraightUpDownGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                        foreach (GameObject ghost in singleTrackStraightUpDownGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                    }
                    else if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost)
                    {
                        // A left turn hands its back orientation to the Z ghosts in this rotation,
                        // the opposite end from a right turn.
                        Quaternion rotation = firstGhost.GetComponent<GhostTrackInfo>()._conveyorTurnBackOrientation.rotation;
                        foreach (GameObject ghost in trackStraightUpDownGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                        foreach (GameObject ghost in singleTrackStraightUpDownGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                    }
                }
                else if (dragAlongX)
                {
                    // X-axis run, the mirror of the Z run above. The Z count is cleared, straights
                    // from the LeftRight pool step along -x, and one-unit pieces continue from
                    // where they stop.
                    ghostHeight = ghostHeight + firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideHeightModifier;
                    this._zAmountBuild = 0;
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost || firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                    {
                        // Example: x -7.5 with turnSize 1.5 gives -6, or 6 for a left or right
                        // conveyor turn. The -1 again matches the -x step.
                        this.GetAmountToBuildDrag(Mathf.Abs(this._draggedVector.x + turnSize), turnSize, straightSize, hasSingle, 20, -1, connectionFree, out this._xAmountBuild, out this._oneBuildCountX);
                    }
                    else
                    {
                        this.GetAmountToBuildDrag(this._draggedVector.x + turnSize, turnSize, straightSize, hasSingle, 20, -1, connectionFree, out this._xAmountBuild, out this._oneBuildCountX);
                    }
                    Vector3 heightOffset = new Vector3(0f, ghostHeight, 0f);
                    bool usedTurnStep = true;
                    Vector3 placePosition = this._mcDragA;
                    Vector3 pieceStep = new Vector3(-straightSize, 0f, 0f);
                    Vector3 firstStep = new Vector3(-turnSize, 0f, 0f);
                    // The same two-call placement as the Z run, using the LeftRight pools and the
                    // X counts. The outputs feed the single-piece run below.
                    this.PlacePieces(heightOffset, placePosition, pieceStep, firstStep, this._mcDragA + heightOffset, trackStraightLeftRightGhost, this._xAmountBuild, canBuildTrackMask, createsXRoads, this._destroyTracks, out placePosition, out usedTurnStep);
                    if (this._xAmountBuild == 0)
                    {
                        // As in the Z run, a zero full-straight count lifts the returned position
                        // by the height offset before it seeds the single pieces.
                        placePosition = placePosition + heightOffset;
                    }
                    pieceStep = new Vector3(-1f, 0f, 0f);
                    if (usedTurnStep)
                    {
                        // The one-unit first offset again depends on whether the first call used
                        // the turn step. Example: straightSize 3 without it gives -1.5 along x.
                        firstStep = new Vector3(-turnSize, 0f, 0f);
                    }
                    else
                    {
                        firstStep = new Vector3(-(straightSize / 2f), 0f, 0f);
                    }
                    usedTurnStep = true;
                    this.PlacePieces(heightOffset, placePosition, pieceStep, firstStep, placePosition, singleTrackStraightLeftRightGhost, this._oneBuildCountX, canBuildTrackMask, createsXRoads, this._destroyTracks, out placePosition, out usedTurnStep);
                    // The X ghosts take the back orientation for a right turn and the front for a
                    // left turn, the reverse of the Z case in this rotation.
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                    {
                        Quaternion rotation = firstGhost.GetComponent<GhostTrackInfo>()._conveyorTurnBackOrientation.rotation;
                        foreach (GameObject ghost in trackStraightLeftRightGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                        foreach (GameObject ghost in singleTrackStraightLeftRightGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                    }
                    else if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost)
                    {
                        Quaternion rotation = firstGhost.GetComponent<GhostTrackInfo>()._conveyorTurnFrontOrientation.rotation;
                        foreach (GameObject ghost in trackStraightLeftRightGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                        foreach (GameObject ghost in singleTrackStraightLeftRightGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                    }
                }
                else
                {
                    // No axis was chosen, so both build counts are zeroed and no straight is
                    // placed. Only the starting ghost is then tested and priced at dragTurnPrice.
                    this._xAmountBuild = 0;
                    this._zAmountBuild = 0;
                }
            }
            else if (rotationValue == 1)
            {
                if (!this._redGhosts)
                {
                    string errorKey = string.Empty;
                    // The same guarded collision test as in rotation 0, with the same rule that
                    // only a non-empty key replaces the cursor's message.
                    this._redGhosts = firstGhost.GetComponent<GhostTrackInfo>().TestCollision(canBuildTrackMask, createsXRoads, out errorKey);
                    if (errorKey != string.Empty)
                    {
                        this._cursorSetter._attemptBuildingErrorKey = errorKey;
                    }
                }
                float dragZ = 0f;
                float dragX = 0f;
                // Rotation 1 accepts positive z and negative x components. Example: dragged (-1,
                // 0, 4) gives dragZ 4 and dragX 1, so Z wins and pieces step toward +z.
                if (this._draggedVector.z > 0f)
                {
                    dragZ = this._draggedVector.z;
                }
                if (this._draggedVector.x < 0f)
                {
                    dragX = Mathf.Abs(this._draggedVector.x);
                }
                if (dragZ > dragX)
                {
                    dragAlongZ = true;
                }
                else if (dragZ < dragX)
                {
                    dragAlongX = true;
                }
                // The same end tests as rotation 0, with front and back swapped in every case: a
                // right turn tests its front for X and its back for Z, and a plain ghost tests its
                // front for Z.
                if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                {
                    if (dragAlongX)
                    {
                        connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                    }
                    else if (dragAlongZ)
                    {
                        connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                    }
                }
                else if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost)
                {
                    if (dragAlongX)
                    {
                        connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                    }
                    else if (dragAlongZ)
                    {
                        connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                    }
                }
                else if (dragAlongZ)
                {
                    connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                }
                else if (dragAlongX)
                {
                    connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                }
                // The fallback works as in rotation 0, with the end tests swapped to this
                // rotation: a blocked Z end retries X with the back test, a blocked X end retries
                // Z with the front test.
                if (!connectionFree)
                {
                    if (dragAlongZ)
                    {
                        dragAlongZ = false;
                        if (dragX > 0.5f)
                        {
                            connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                            if (connectionFree)
                            {
                                dragAlongX = true;
                            }
                        }
                    }
                    else
                    {
                        dragAlongX = false;
                        if (dragZ > 0.5f)
                        {
                            connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                            if (connectionFree)
                            {
                                dragAlongZ = true;
                            }
                        }
                    }
                }
                if (dragAlongZ)
                {
                    ghostHeight = ghostHeight + firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideHeightModifier;
                    this._xAmountBuild = 0;
                    // The Z run here steps toward +z, so the turn size is subtracted: z 7.5 with
                    // turnSize 1.5 passes 6, and +1 matches the positive step. This branch has no
                    // absolute-value case.
                    this.GetAmountToBuildDrag(this._draggedVector.z - turnSize, turnSize, straightSize, hasSingle, 20, 1, connectionFree, out this._zAmountBuild, out this._oneBuildCountZ);
                    Vector3 heightOffset = new Vector3(0f, ghostHeight, 0f);
                    bool usedTurnStep = true;
                    Vector3 placePosition = this._mcDragA;
                    // Full straights step +straightSize along z, and the first is offset by
                    // +turnSize from the start.
                    Vector3 pieceStep = new Vector3(0f, 0f, straightSize);
                    Vector3 firstStep = new Vector3(0f, 0f, turnSize);
                    this.PlacePieces(heightOffset, placePosition, pieceStep, firstStep, this._mcDragA + heightOffset, trackStraightUpDownGhost, this._zAmountBuild, canBuildTrackMask, createsXRoads, this._destroyTracks, out placePosition, out usedTurnStep);
                    if (this._zAmountBuild == 0)
                    {
                        placePosition = placePosition + heightOffset;
                    }
                    pieceStep = new Vector3(0f, 0f, 1f);
                    if (usedTurnStep)
                    {
                        firstStep = new Vector3(0f, 0f, turnSize);
                    }
                    else
                    {
                        // Without the turn step, the one-unit run starts half a straight length
                        // along +z.
                        firstStep = new Vector3(0f, 0f, straightSize / 2f);
                    }
                    usedTurnStep = true;
                    this.PlacePieces(heightOffset, placePosition, pieceStep, firstStep, placePosition, singleTrackStraightUpDownGhost, this._oneBuildCountZ, canBuildTrackMask, createsXRoads, this._destroyTracks, out placePosition, out usedTurnStep);
                    // In rotation 1 a right turn gives its back orientation to the Z ghosts and a
                    // left turn its front, the reverse of rotation 0.
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                    {
                        Quaternion rotation = firstGhost.GetComponent<GhostTrackInfo>()._conveyorTurnBackOrientation.rotation;
                        foreach (GameObject ghost in trackStraightUpDownGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                        foreach (GameObject ghost in singleTrackStraightUpDownGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                    }
                    else if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost)
                    {
                        Quaternion rotation = firstGhost.GetComponent<GhostTrackInfo>()._conveyorTurnFrontOrientation.rotation;
                        foreach (GameObject ghost in trackStraightUpDownGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                        foreach (GameObject ghost in singleTrackStraightUpDownGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                    }
                }
                else if (dragAlongX)
                {
                    ghostHeight = ghostHeight + firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideHeightModifier;
                    this._zAmountBuild = 0;
                    // Along -x in this rotation the turn size is added back. For load or conveyor
                    // ghosts the absolute value is passed. Example: x -7.5 with turnSize 1.5 gives
                    // -6, or 6 for those ghosts.
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isLoadGhost || firstGhost.GetComponent<GhostTrackInfo>()._isConveyorGhost)
                    {
                        this.GetAmountToBuildDrag(Mathf.Abs(this._draggedVector.x + turnSize), turnSize, straightSize, hasSingle, 20, -1, connectionFree, out this._xAmountBuild, out this._oneBuildCountX);
                    }
                    else
                    {
                        this.GetAmountToBuildDrag(this._draggedVector.x + turnSize, turnSize, straightSize, hasSingle, 20, -1, connectionFree, out this._xAmountBuild, out this._oneBuildCountX);
                    }
                    Vector3 heightOffset = new Vector3(0f, ghostHeight, 0f);
                    bool usedTurnStep = true;
                    Vector3 placePosition = this._mcDragA;
                    // Straights step -straightSize along x from a -turnSize first offset, matching
                    // the -1 direction argument above.
                    Vector3 pieceStep = new Vector3(-straightSize, 0f, 0f);
                    Vector3 firstStep = new Vector3(-turnSize, 0f, 0f);
                    this.PlacePieces(heightOffset, placePosition, pieceStep, firstStep, this._mcDragA + heightOffset, trackStraightLeftRightGhost, this._xAmountBuild, canBuildTrackMask, createsXRoads, this._destroyTracks, out placePosition, out usedTurnStep);
                    if (this._xAmountBuild == 0)
                    {
                        placePosition = placePosition + heightOffset;
                    }
                    pieceStep = new Vector3(-1f, 0f, 0f);
                    if (usedTurnStep)
                    {
                        firstStep = new Vector3(-turnSize, 0f, 0f);
                    }
                    else
                    {
                        firstStep = new Vector3(-(straightSize / 2f), 0f, 0f);
                    }
                    usedTurnStep = true;
                    this.PlacePieces(heightOffset, placePosition, pieceStep, firstStep, placePosition, singleTrackStraightLeftRightGhost, this._oneBuildCountX, canBuildTrackMask, createsXRoads, this._destroyTracks, out placePosition, out usedTurnStep);
                    // A right turn hands its front orientation to the X ghosts here, the pairing
                    // opposite to the Z run of this rotation.
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                    {
                        Quaternion rotation = firstGhost.GetComponent<GhostTrackInfo>()._conveyorTurnFrontOrientation.rotation;
                        foreach (GameObject ghost in trackStraightLeftRightGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                        foreach (GameObject ghost in singleTrackStraightLeftRightGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                    }
                    else if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost)
                    {
                        Quaternion rotation = firstGhost.GetComponent<GhostTrackInfo>()._conveyorTurnBackOrientation.rotation;
                        foreach (GameObject ghost in trackStraightLeftRightGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                        foreach (GameObject ghost in singleTrackStraightLeftRightGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                    }
                }
                else
                {
                    this._xAmountBuild = 0;
                    this._zAmountBuild = 0;
                }
            }
            else if (rotationValue == 2)
            {
                // Rotation 2 accepts positive z and positive x components and steps pieces toward
                // +z or +x.
                if (!this._redGhosts)
                {
                    string errorKey = string.Empty;
                    this._redGhosts = firstGhost.GetComponent<GhostTrackInfo>().TestCollision(canBuildTrackMask, createsXRoads, out errorKey);
                    if (errorKey != string.Empty)
                    {
                        this._cursorSetter._attemptBuildingErrorKey = errorKey;
                    }
                }
                float dragZ = 0f;
                float dragX = 0f;
                // Example: dragged (3, 0, 2) gives dragX 3 and dragZ 2, so X wins. Dragged (-3, 0,
                // 2) gives dragX 0, so Z wins.
                if (this._draggedVector.z > 0f)
                {
                    dragZ = this._draggedVector.z;
                }
                if (this._draggedVector.x > 0f)
                {
                    dragX = Mathf.Abs(this._draggedVector.x);
                }
                if (dragZ > dragX)
                {
                    dragAlongZ = true;
                }
                else if (dragZ < dragX)
                {
                    dragAlongX = true;
                }
                if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                {
                    if (dragAlongX)
                    {
                        connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                    }
                    else if (dragAlongZ)
                    {
                        connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                    }
                }
                else if (!firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost)
                {
                    if (dragAlongX)
                    {
                        connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                    }
                    else if (dragAlongZ)
                    {
                        connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                    }
                }
                else if (dragAlongX)
                {
                    connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                }
                else if (dragAlongZ)
                {
                    connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                }
                // The fallback has the same shape as rotation 0: a blocked Z end retries X with
                // the front test when dragX exceeds 0.5, and a blocked X end retries Z with the
                // back test.
                if (!connectionFree)
                {
                    if (dragAlongZ)
                    {
                        dragAlongZ = false;
                        if (dragX > 0.5f)
                        {
                            connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                            if (connectionFree)
                            {
                                dragAlongX = true;
                            }
                        }
                    }
                    else
                    {
                        dragAlongX = false;
                        if (dragZ > 0.5f)
                        {
                            connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                            if (connectionFree)
                            {
                                dragAlongZ = true;
                            }
                        }
                    }
                }
                if (dragAlongZ)
                {
                    ghostHeight = ghostHeight + firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideHeightModifier;
                    this._xAmountBuild = 0;
                    // The Z run toward +z subtracts the turn size. Load or conveyor ghosts get the
                    // absolute value. Example: z 1 with turnSize 1.5 gives -0.5, passed as 0.5 for
                    // those ghosts and as -0.5 for others.
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isLoadGhost || firstGhost.GetComponent<GhostTrackInfo>()._isConveyorGhost)
                    {
                        this.GetAmountToBuildDrag(Mathf.Abs(this._draggedVector.z - turnSize), turnSize, straightSize, hasSingle, 20, 1, connectionFree, out this._zAmountBuild, out this._oneBuildCountZ);
                    }
                    else
                    {
                        this.GetAmountToBuildDrag(this._draggedVector.z - turnSize, turnSize, straightSize, hasSingle, 20, 1, connectionFree, out this._zAmountBuild, out this._oneBuildCountZ);
                    }
                    Vector3 heightOffset = new Vector3(0f, ghostHeight, 0f);
                    bool usedTurnStep = true;
                    Vector3 placePosition = this._mcDragA;
                    // Both step vectors point along +z here, matching the +1 direction argument.
                    Vector3 pieceStep = new Vector3(0f, 0f, straightSize);
                    Vector3 firstStep = new Vector3(0f, 0f, turnSize);
                    this.PlacePieces(heightOffset, placePosition, pieceStep, firstStep, this._mcDragA + heightOffset, trackStraightUpDownGhost, this._zAmountBuild, canBuildTrackMask, createsXRoads, this._destroyTracks, out placePosition, out usedTurnStep);
                    if (this._zAmountBuild == 0)
                    {
                        placePosition = placePosition + heightOffset;
                    }
                    pieceStep = new Vector3(0f, 0f, 1f);
                    if (usedTurnStep)
                    {
                        firstStep = new Vector3(0f, 0f, turnSize);
                    }
                    else
                    {
                        firstStep = new Vector3(0f, 0f, straightSize / 2f);
                    }
                    usedTurnStep = true;
                    this.PlacePieces(heightOffset, placePosition, pieceStep, firstStep, placePosition, singleTrackStraightUpDownGhost, this._oneBuildCountZ, canBuildTrackMask, createsXRoads, this._destroyTracks, out placePosition, out usedTurnStep);
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                    {
                        // A right turn gives its front orientation to the Z ghosts in rotation 2,
                        // as in rotation 0.
                        Quaternion rotation = firstGhost.GetComponent<GhostTrackInfo>()._conveyorTurnFrontOrientation.rotation;
                        foreach (GameObject ghost in trackStraightUpDownGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                        foreach (GameObject ghost in singleTrackStraightUpDownGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                    }
                    else if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost)
                    {
                        Quaternion rotation = firstGhost.GetComponent<GhostTrackInfo>()._conveyorTurnBackOrientation.rotation;
                        foreach (GameObject ghost in trackStraightUpDownGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                        foreach (GameObject ghost in singleTrackStraightUpDownGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                    }
                }
                else if (dragAlongX)
                {
                    ghostHeight = ghostHeight + firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideHeightModifier;
                    this._zAmountBuild = 0;
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isLoadGhost || firstGhost.GetComponent<GhostTrackInfo>()._isConveyorGhost)
                    {
                        // Along +x the turn size is subtracted. Example: x 7.5 with turnSize 1.5
                        // gives 6, with +1 matching the +x step below.
                        this.GetAmountToBuildDrag(Mathf.Abs(this._draggedVector.x - turnSize), turnSize, straightSize, hasSingle, 20, 1, connectionFree, out this._xAmountBuild, out this._oneBuildCountX);
                    }
                    else
                    {
                        this.GetAmountToBuildDrag(this._draggedVector.x - turnSize, turnSize, straightSize, hasSingle, 20, 1, connectionFree, out this._xAmountBuild, out this._oneBuildCountX);
                    }
                    Vector3 heightOffset = new Vector3(0f, ghostHeight, 0f);
                    bool usedTurnStep = true;
                    Vector3 placePosition = this._mcDragA;
                    // Straights step +straightSize along x from a +turnSize first offset.
                    Vector3 pieceStep = new Vector3(straightSize, 0f, 0f);
                    Vector3 firstStep = new Vector3(turnSize, 0f, 0f);
                    this.PlacePieces(heightOffset, placePosition, pieceStep, firstStep, this._mcDragA + heightOffset, trackStraightLeftRightGhost, this._xAmountBuild, canBuildTrackMask, createsXRoads, this._destroyTracks, out placePosition, out usedTurnStep);
                    if (this._xAmountBuild == 0)
                    {
                        placePosition = placePosition + heightOffset;
                    }
                    pieceStep = new Vector3(1f, 0f, 0f);
                    if (usedTurnStep)
                    {
                        firstStep = new Vector3(turnSize, 0f, 0f);
                    }
                    else
                    {
                        // Without the turn step, the one-unit run starts half a straight length
                        // along +x.
                        firstStep = new Vector3(straightSize / 2f, 0f, 0f);
                    }
                    usedTurnStep = true;
                    this.PlacePieces(heightOffset, placePosition, pieceStep, firstStep, placePosition, singleTrackStraightLeftRightGhost, this._oneBuildCountX, canBuildTrackMask, createsXRoads, this._destroyTracks, out placePosition, out usedTurnStep);
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                    {
                        // For X runs in this rotation a right turn hands over its back orientation
                        // and a left turn its front.
                        Quaternion rotation = firstGhost.GetComponent<GhostTrackInfo>()._conveyorTurnBackOrientation.rotation;
                        foreach (GameObject ghost in trackStraightLeftRightGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                        foreach (GameObject ghost in singleTrackStraightLeftRightGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                    }
                    else if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost)
                    {
                        Quaternion rotation = firstGhost.GetComponent<GhostTrackInfo>()._conveyorTurnFrontOrientation.rotation;
                        foreach (GameObject ghost in trackStraightLeftRightGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                        foreach (GameObject ghost in singleTrackStraightLeftRightGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                    }
                }
                else
                {
                    this._xAmountBuild = 0;
                    this._zAmountBuild = 0;
                }
            }
            else if (rotationValue == 3)
            {
                // Rotation 3 accepts negative z and positive x components, stepping toward -z or
                // +x.
                if (!this._redGhosts)
                {
                    string errorKey = string.Empty;
                    this._redGhosts = firstGhost.GetComponent<GhostTrackInfo>().TestCollision(canBuildTrackMask, createsXRoads, out errorKey);
                    if (errorKey != string.Empty)
                    {
                        this._cursorSetter._attemptBuildingErrorKey = errorKey;
                    }
                }
                float dragZ = 0f;
                float dragX = 0f;
                // Example: dragged (1, 0, -4) gives dragZ 4 and dragX 1, so Z wins and pieces step
                // toward -z. Dragged (-5, 0, -1) gives dragX 0, so Z still wins.
                if (this._draggedVector.z < 0f)
                {
                    dragZ = Mathf.Abs(this._draggedVector.z);
                }
                if (this._draggedVector.x > 0f)
                {
                    dragX = Mathf.Abs(this._draggedVector.x);
                }
                if (dragZ > dragX)
                {
                    dragAlongZ = true;
                }
                else if (dragZ < dragX)
                {
                    dragAlongX = true;
                }
                if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                {
                    if (dragAlongX)
                    {
                        connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                    }
                    else if (dragAlongZ)
                    {
                        connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                    }
                }
                else if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost)
                {
                    if (dragAlongX)
                    {
                        connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                    }
                    else if (dragAlongZ)
                    {
                        connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                    }
                }
                else if (dragAlongZ)
                {
                    connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                }
                else if (dragAlongX)
                {
                    connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                }
                // The fallback matches rotation 1: a blocked Z end retries X with the back test, a
                // blocked X end retries Z with the front test, each only past the 0.5 threshold.
                if (!connectionFree)
                {
                    if (dragAlongZ)
                    {
                        dragAlongZ = false;
                        if (dragX > 0.5f)
                        {
                            connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestBackCollision(shouldRenderTrackMask, createsXRoads);
                            if (connectionFree)
                            {
                                dragAlongX = true;
                            }
                        }
                    }
                    else
                    {
                        dragAlongX = false;
                        if (dragZ > 0.5f)
                        {
                            connectionFree = !firstGhost.GetComponent<GhostTrackInfo>().TestFrontCollision(shouldRenderTrackMask, createsXRoads);
                            if (connectionFree)
                            {
                                dragAlongZ = true;
                            }
                        }
                    }
                }
                if (dragAlongZ)
                {
                    ghostHeight = ghostHeight + firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideHeightModifier;
                    this._xAmountBuild = 0;
                    // Along -z the turn size is added back. Example: z -7.5 with turnSize 1.5
                    // gives -6, or 6 for load or conveyor ghosts, with -1 matching the -z step.
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isLoadGhost || firstGhost.GetComponent<GhostTrackInfo>()._isConveyorGhost)
                    {
                        this.GetAmountToBuildDrag(Mathf.Abs(this._draggedVector.z + turnSize), turnSize, straightSize, hasSingle, 20, -1, connectionFree, out this._zAmountBuild, out this._oneBuildCountZ);
                    }
                    else
                    {
                        this.GetAmountToBuildDrag(this._draggedVector.z + turnSize, turnSize, straightSize, hasSingle, 20, -1, connectionFree, out this._zAmountBuild, out this._oneBuildCountZ);
                    }
                    Vector3 heightOffset = new Vector3(0f, ghostHeight, 0f);
                    bool usedTurnStep = true;
                    Vector3 placePosition = this._mcDragA;
                    // Straights step -straightSize along z from a -turnSize first offset.
                    Vector3 pieceStep = new Vector3(0f, 0f, -straightSize);
                    Vector3 firstStep = new Vector3(0f, 0f, -turnSize);
                    this.PlacePieces(heightOffset, placePosition, pieceStep, firstStep, this._mcDragA + heightOffset, trackStraightUpDownGhost, this._zAmountBuild, canBuildTrackMask, createsXRoads, this._destroyTracks, out placePosition, out usedTurnStep);
                    if (this._zAmountBuild == 0)
                    {
                        placePosition = placePosition + heightOffset;
                    }
                    pieceStep = new Vector3(0f, 0f, -1f);
                    if (usedTurnStep)
                    {
                        firstStep = new Vector3(0f, 0f, -turnSize);
                    }
                    else
                    {
                        firstStep = new Vector3(0f, 0f, -(straightSize / 2f));
                    }
                    usedTurnStep = true;
                    this.PlacePieces(heightOffset, placePosition, pieceStep, firstStep, placePosition, singleTrackStraightUpDownGhost, this._oneBuildCountZ, canBuildTrackMask, createsXRoads, this._destroyTracks, out placePosition, out usedTurnStep);
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                    {
                        // A right turn hands its back orientation to the Z ghosts in rotation 3
                        // and a left turn its front.
                        Quaternion rotation = firstGhost.GetComponent<GhostTrackInfo>()._conveyorTurnBackOrientation.rotation;
                        foreach (GameObject ghost in trackStraightUpDownGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                        foreach (GameObject ghost in singleTrackStraightUpDownGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                    }
                    else if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost)
                    {
                        Quaternion rotation = firstGhost.GetComponent<GhostTrackInfo>()._conveyorTurnFrontOrientation.rotation;
                        foreach (GameObject ghost in trackStraightUpDownGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                        foreach (GameObject ghost in singleTrackStraightUpDownGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                    }
                }
                else if (dragAlongX)
                {
                    ghostHeight = ghostHeight + firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideHeightModifier;
                    this._zAmountBuild = 0;
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isLoadGhost || firstGhost.GetComponent<GhostTrackInfo>()._isConveyorGhost)
                    {
                        this.GetAmountToBuildDrag(this._draggedVector.x - turnSize, turnSize, straightSize, hasSingle, 20, 1, connectionFree, out this._xAmountBuild, out this._oneBuildCountX);
                    }
                    else
                    {
                        this.GetAmountToBuildDrag(Mathf.Abs(this._draggedVector.x - turnSize), turnSize, straightSize, hasSingle, 20, 1, connectionFree, out this._xAmountBuild, out this._oneBuildCountX);
                    }
                    Vector3 heightOffset = new Vector3(0f, ghostHeight, 0f);
                    bool usedTurnStep = true;
                    Vector3 placePosition = this._mcDragA;
                    // Straights step +straightSize along x here, with +1 passed as the direction
                    // when sizing.
                    Vector3 pieceStep = new Vector3(straightSize, 0f, 0f);
                    Vector3 firstStep = new Vector3(turnSize, 0f, 0f);
                    this.PlacePieces(heightOffset, placePosition, pieceStep, firstStep, this._mcDragA + heightOffset, trackStraightLeftRightGhost, this._xAmountBuild, canBuildTrackMask, createsXRoads, this._destroyTracks, out placePosition, out usedTurnStep);
                    if (this._xAmountBuild == 0)
                    {
                        placePosition = placePosition + heightOffset;
                    }
                    pieceStep = new Vector3(1f, 0f, 0f);
                    if (usedTurnStep)
                    {
                        firstStep = new Vector3(turnSize, 0f, 0f);
                    }
                    else
                    {
                        firstStep = new Vector3(straightSize / 2f, 0f, 0f);
                    }
                    usedTurnStep = true;
                    this.PlacePieces(heightOffset, placePosition, pieceStep, firstStep, placePosition, singleTrackStraightLeftRightGhost, this._oneBuildCountX, canBuildTrackMask, createsXRoads, this._destroyTracks, out placePosition, out usedTurnStep);
                    if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost)
                    {
                        // For X runs in rotation 3 a right turn gives its front orientation and a
                        // left turn its back.
                        Quaternion rotation = firstGhost.GetComponent<GhostTrackInfo>()._conveyorTurnFrontOrientation.rotation;
                        foreach (GameObject ghost in trackStraightLeftRightGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                        foreach (GameObject ghost in singleTrackStraightLeftRightGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                    }
                    else if (firstGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost)
                    {
                        Quaternion rotation = firstGhost.GetComponent<GhostTrackInfo>()._conveyorTurnBackOrientation.rotation;
                        foreach (GameObject ghost in trackStraightLeftRightGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                        foreach (GameObject ghost in singleTrackStraightLeftRightGhost)
                        {
                            if (!ghost.gameObject.activeSelf)
                            {
                                continue;
                            }
                            ghost.transform.rotation = rotation;
                        }
                    }
                }
                else
                {
                    this._xAmountBuild = 0;
                    this._zAmountBuild = 0;
                }
            }
            // Both start as the starting ghost. lastGhost moves to the run's far end only if an
            // active placed ghost is found.
            GameObject lastGhost = firstGhost;
            GameObject startGhost = firstGhost;
            // The connection checks run only while nothing has failed. A failure found here sets
            // the occupied-tracks message.
            if (!this._redGhosts)
            {
                // The far end is the last active ghost in list order. It is looked for first among
                // the one-unit pieces and then among the full straights. If any one-unit piece is
                // active, it is taken as the end even when full straights were placed too.
                if (dragAlongZ)
                {
                    bool found = false;
                    if (!found && this._oneBuildCountZ > 0)
                    {
                        // i counts down from Count, so i - 1 indexes from the last element to the
                        // first. An empty list skips the loop entirely.
                        for (int i = singleTrackStraightUpDownGhost.Count; i > 0; i--)
                        {
                            if (singleTrackStraightUpDownGhost[i - 1].gameObject.activeSelf)
                            {
                                lastGhost = singleTrackStraightUpDownGhost[i - 1];
                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found && this._zAmountBuild > 0)
                    {
                        for (int j = trackStraightUpDownGhost.Count; j > 0; j--)
                        {
                            if (trackStraightUpDownGhost[j - 1].gameObject.activeSelf)
                            {
                                lastGhost = trackStraightUpDownGhost[j - 1];
                                found = true;
                                break;
                            }
                        }
                    }
                    // If neither pool has an active ghost, the starting ghost stands as the end,
                    // which sends the check to the no-run case below.
                    if (!found)
                    {
                        lastGhost = startGhost;
                    }
                }
                else if (dragAlongX)
                {
                    // The same search over the X pools, again preferring the one-unit pieces over
                    // the full straights.
                    bool found = false;
                    if (!found && this._oneBuildCountX > 0)
                    {
                        for (int k = singleTrackStraightLeftRightGhost.Count; k > 0; k--)
                        {
                            if (singleTrackStraightLeftRightGhost[k - 1].gameObject.activeSelf)
                            {
                                lastGhost = singleTrackStraightLeftRightGhost[k - 1];
                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found && this._xAmountBuild > 0)
                    {
                        for (int l = trackStraightLeftRightGhost.Count; l > 0; l--)
                        {
                            if (trackStraightLeftRightGhost[l - 1].gameObject.activeSelf)
                            {
                                lastGhost = trackStraightLeftRightGhost[l - 1];
                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found)
                    {
                        lastGhost = startGhost;
                    }
                }
                GameObject startConnection = null;
                GameObject endConnection = null;
                // The transforms' instance IDs show whether a distinct end ghost exists. When one
                // does, the start and the end are each probed front first and then back for a
                // neighbouring object on shouldRenderTrackMask.
                if (lastGhost.transform.GetInstanceID() != startGhost.transform.GetInstanceID())
                {
                    Transform startArrow = null;
                    Transform endArrow = null;
                    startConnection = startGhost.GetComponent<GhostTrackInfo>().TestFrontCollisionGetGO(shouldRenderTrackMask, createsXRoads, startGhost.GetComponent<GhostTrackInfo>()._frontArrowStandin, null);
                    if (startConnection == null)
                    {
                        startConnection = startGhost.GetComponent<GhostTrackInfo>().TestBackCollisionGetGO(shouldRenderTrackMask, createsXRoads, startGhost.GetComponent<GhostTrackInfo>()._backArrowStandin, null);
                        if (startConnection != null)
                        {
                            startArrow = startGhost.GetComponent<GhostTrackInfo>()._backArrowStandin;
                        }
                    }
                    else
                    {
                        startArrow = startGhost.GetComponent<GhostTrackInfo>()._frontArrowStandin;
                    }
                    endConnection = lastGhost.GetComponent<GhostTrackInfo>().TestFrontCollisionGetGO(shouldRenderTrackMask, createsXRoads, lastGhost.GetComponent<GhostTrackInfo>()._frontArrowStandin, null);
                    if (endConnection == null)
                    {
                        endConnection = lastGhost.GetComponent<GhostTrackInfo>().TestBackCollisionGetGO(shouldRenderTrackMask, createsXRoads, lastGhost.GetComponent<GhostTrackInfo>()._backArrowStandin, null);
                        if (endConnection != null)
                        {
                            endArrow = lastGhost.GetComponent<GhostTrackInfo>()._backArrowStandin;
                        }
                    }
                    else
                    {
                        endArrow = lastGhost.GetComponent<GhostTrackInfo>()._frontArrowStandin;
                    }
                    if (!this._redGhosts)
                    {
                        // DetectCanConnectTracks gets both connections, with nulls where nothing
                        // was found, plus trackType and the matching arrows. A false result turns
                        // the preview red.
                        this._redGhosts = !this.DetectCanConnectTracks(startConnection, endConnection, trackType, startArrow, endArrow);
                    }
                }
                else
                {
                    // Without a run, the starting ghost alone is probed: its front result becomes
                    // the start connection and its back result the end connection. Both of its
                    // arrows are passed whether or not anything was found.
                    startConnection = lastGhost.GetComponent<GhostTrackInfo>().TestFrontCollisionGetGO(shouldRenderTrackMask, createsXRoads, lastGhost.GetComponent<GhostTrackInfo>()._frontArrowStandin, null);
                    endConnection = lastGhost.GetComponent<GhostTrackInfo>().TestBackCollisionGetGO(shouldRenderTrackMask, createsXRoads, lastGhost.GetComponent<GhostTrackInfo>()._backArrowStandin, null);
                    if (!this._redGhosts)
                    {
                        this._redGhosts = !this.DetectCanConnectTracks(startConnection, endConnection, trackType, firstGhost.GetComponent<GhostTrackInfo>()._frontArrowStandin, firstGhost.GetComponent<GhostTrackInfo>()._backArrowStandin);
                    }
                }
                // Only a failure from DetectCanConnectTracks can reach this point, because the
                // enclosing block runs only while the preview was still valid.
                if (this._redGhosts)
                {
                    this._cursorSetter._attemptBuildingErrorKey = this._occupiedTracksMessage;
                }
            }
            // Gathered so the final recolor can treat all four pools together. Inactive ghosts are
            // included, because the list holds the pools whole.
            List<List<GameObject>> ghostLists = new List<List<GameObject>>();
            ghostLists.Add(trackStraightLeftRightGhost);
            ghostLists.Add(trackStraightUpDownGhost);
            ghostLists.Add(singleTrackStraightUpDownGhost);
            ghostLists.Add(singleTrackStraightLeftRightGhost);
            // Pricing and factory rules apply only to ghosts left active after placement, on top
            // of the turn price set at the start. Example: dragTurnPrice 10, singleTrackPrice 2,
            // three active full straights and two active one-unit pieces give 10 + 3 × 6 + 2 × 2 =
            // 32 with tripling, or 10 + 3 × 2 + 2 × 2 = 20 without.
            foreach (GameObject ghost in trackStraightLeftRightGhost)
            {
                if (!ghost.gameObject.activeSelf)
                {
                    continue;
                }
                // With checksForFactory set, a ghost inside a factory that requires outside, or
                // outside one while it requires inside, turns the preview red. These rules run
                // even when the preview is already red, and they set no error key of their own.
                if (checksForFactory)
                {
                    if (ghost.transform.GetComponent<GhostTrackInfo>().CheckInsideFactory())
                    {
                        if (ghost.GetComponent<GhostTrackInfo>()._requiresOutside)
                        {
                            this._redGhosts = true;
                        }
                    }
                    else if (ghost.GetComponent<GhostTrackInfo>()._requiresInside)
                    {
                        this._redGhosts = true;
                    }
                }
                // Full straights cost three times the single price while triplesPriceForNonSingles
                // is true, its default.
                if (triplesPriceForNonSingles)
                {
                    this._cursorSetter._attemptBuildingCost = this._cursorSetter._attemptBuildingCost + singleTrackPrice * 3;
                }
                else
                {
                    this._cursorSetter._attemptBuildingCost = this._cursorSetter._attemptBuildingCost + singleTrackPrice;
                }
            }
            // The same factory checks and pricing for the full straights of a Z run.
            foreach (GameObject ghost in trackStraightUpDownGhost)
            {
                if (!ghost.gameObject.activeSelf)
                {
                    continue;
                }
                if (checksForFactory)
                {
                    if (ghost.transform.GetComponent<GhostTrackInfo>().CheckInsideFactory())
                    {
                        if (ghost.GetComponent<GhostTrackInfo>()._requiresOutside)
                        {
                            this._redGhosts = true;
                        }
                    }
                    else if (ghost.GetComponent<GhostTrackInfo>()._requiresInside)
                    {
                        this._redGhosts = true;
                    }
                }
                if (triplesPriceForNonSingles)
                {
                    this._cursorSetter._attemptBuildingCost = this._cursorSetter._attemptBuildingCost + singleTrackPrice * 3;
                }
                else
                {
                    this._cursorSetter._attemptBuildingCost = this._cursorSetter._attemptBuildingCost + singleTrackPrice;
                }
            }
            // One-unit pieces always add singleTrackPrice each, whatever triplesPriceForNonSingles
            // says.
            foreach (GameObject ghost in singleTrackStraightUpDownGhost)
            {
                if (!ghost.gameObject.activeSelf)
                {
                    continue;
                }
                if (checksForFactory)
                {
                    if (ghost.transform.GetComponent<GhostTrackInfo>().CheckInsideFactory())
                    {
                        if (ghost.GetComponent<GhostTrackInfo>()._requiresOutside)
                        {
                            this._redGhosts = true;
                        }
                    }
                    else if (ghost.GetComponent<GhostTrackInfo>()._requiresInside)
                    {
                        this._redGhosts = true;
                    }
                }
                this._cursorSetter._attemptBuildingCost = this._cursorSetter._attemptBuildingCost + singleTrackPrice;
            }
            // The same factory checks and flat pricing for the one-unit pieces of an X run.
            foreach (GameObject ghost in singleTrackStraightLeftRightGhost)
            {
                if (!ghost.gameObject.activeSelf)
                {
                    continue;
                }
                if (checksForFactory)
                {
                    if (ghost.transform.GetComponent<GhostTrackInfo>().CheckInsideFactory())
                    {
                        if (ghost.GetComponent<GhostTrackInfo>()._requiresOutside)
                        {
                            this._redGhosts = true;
                        }
                    }
                    else if (ghost.GetComponent<GhostTrackInfo>()._requiresInside)
                    {
                        this._redGhosts = true;
                    }
                }
                this._cursorSetter._attemptBuildingCost = this._cursorSetter._attemptBuildingCost + singleTrackPrice;
            }
            // The starting ghost gets the same inside/outside check but adds no cost, since its
            // price is the dragTurnPrice the total started from.
            if (checksForFactory)
            {
                if (firstGhost.transform.GetComponent<GhostTrackInfo>().CheckInsideFactory())
                {
                    if (firstGhost.GetComponent<GhostTrackInfo>()._requiresOutside)
                    {
                        this._redGhosts = true;
                    }
                }
                else if (firstGhost.GetComponent<GhostTrackInfo>()._requiresInside)
                {
                    this._redGhosts = true;
                }
            }
            // The transfer-tube check runs only for a non-null, active starting ghost. A hit sets
            // both the red state and its own message, replacing any earlier key.
            if ((firstGhost == null || !firstGhost.gameObject.activeSelf ? false : firstGhost.GetComponent<GhostTrackInfo>().CurvedGhostTrackUnderTransferTube(this._factoryPlayerSelectRaycast)))
            {
                this._redGhosts = true;
                this._cursorSetter._attemptBuildingErrorKey = "Cannot build under transfer tube.";
            }
            // The comparison uses the full running total, so a drag that passes every other test
            // but costs too much still turns red. No message is set here, which leaves the generic
            // text below to fill an empty key.
            if (this._cursorSetter._attemptBuildingCost > this._playerMoney._money)
            {
                this._redGhosts = true;
            }
            // The colour goes to the starting ghost and to every ghost in all four pools through
            // ChangeGhostColorList.
            if (this._redGhosts)
            {
                firstGhost.GetComponent<GhostTrackInfo>().TurnColor(this._redGhostColor);
                this.ChangeGhostColorList(ghostLists, this._redGhostColor);
                // Only an empty key gets the generic text, so a more specific message from an
                // earlier step is kept and the cursor always has some message while the preview is
                // red.
                if (this._cursorSetter._attemptBuildingErrorKey == string.Empty)
                {
                    this._cursorSetter._attemptBuildingErrorKey = "Cannot build here.";
                    return;
                }
            }
            else
            {
                // Green is applied only when every check in this call passed and the total is
                // within the player's money.
                firstGhost.GetComponent<GhostTrackInfo>().TurnColor(this._greenGhostColor);
                this.ChangeGhostColorList(ghostLists, this._greenGhostColor);
            }
        }
    }
}
