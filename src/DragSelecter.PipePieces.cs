/*
 * Turns a drag into pipe and track placements for a build preview. PipeEvaluatePiecePlacement
 * walks an L-shaped path: a first leg along one axis and, when the drag across it is large enough,
 * a corner piece and a second leg along the other axis. It probes each half-unit step with
 * Physics.OverlapBox and records straights, the corner and blocking colliders through AddPipeCoord
 * into three collections keyed by positions scaled by 1000. GetAmountToBuildDrag turns a drag
 * length into counts of big and small pieces. PlacePieces lays a list of ghost objects along a
 * line and tests them for collisions while the shared _redGhosts field is still false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class DragSelecter : MonoBehaviour
{
    /// <summary>
    /// The first leg runs along x when horizontalFirst is set, otherwise along z. A corner and a
    /// second leg are added when the other axis of the drag exceeds _pipeTurnGenerosity. In the
    /// results, type 0 is a new straight, 1 is the corner, and 2 is a probe point where a
    /// non-WaterPipe collider was found, stored with that collider's rotation. Besides its outputs,
    /// the method may hide firstGhost and always moves and rotates turnGhost when a corner is
    /// placed.
    /// </summary>
    private void PipeEvaluatePiecePlacement(GameObject firstGhost, GameObject turnGhost, Vector3 startingPosition, Vector3 draggedVector, LayerMask pipeColnMask, LayerMask halfPipeColMask, bool horizontalFirst,
out bool shouldRender, out Dictionary<IntCoordinates3, int> positionToPipeType, out Dictionary<IntCoordinates3, Quaternion> positionToPipeRotation, out List<IntCoordinates3> pipePositions,
out bool turnRed)
    {
        // shouldRender is set here and never changed below, so callers always receive true.
        shouldRender = true;
        // These collections are filled only through AddPipeCoord, so they hold the same keys, with
        // pipePositions in first-seen order.
        positionToPipeType = new Dictionary<IntCoordinates3, int>();
        positionToPipeRotation = new Dictionary<IntCoordinates3, Quaternion>();
        pipePositions = new List<IntCoordinates3>();
        turnRed = false;


        // Only x and z of the drag are read; its y is ignored.
        float x = draggedVector.x;
        float z = draggedVector.z;

        if (horizontalFirst)
        {
            bool isTurned = false;
            float xPositiveOrNegativeness = 1;

            // A zero x counts as positive.
            if (x < 0.0f)
            {
                xPositiveOrNegativeness = -1;
            }

            x = Mathf.Abs(x);


            bool _hasTurn = false;

            // When a turn is coming, 2 units of the first leg are held back for the corner; an x
            // drag of 5 leaves 3 for straights.
            if (Mathf.Abs(z) > _pipeTurnGenerosity)
            {
                _hasTurn = true;
                x -= 2;
                // If the reserved 2 exceeds the drag and firstGhost's half size lies strictly
                // between 0.4 and 1, firstGhost is hidden. Its active state later decides where
                // the corner goes.
                if (x < 0 && firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize < 1 && firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize > 0.4f)
                {
                    firstGhost.gameObject.SetActive(false);
                }
            }

            Vector3 offset = Vector3.zero;
            // The offset shifts the first leg and the corner sideways along z and in height. Which
            // side's modifier pair is used depends on whether the current rotation equals the
            // ghost's first rotation value, and on the x sign.
            if (_trackRotationValue == firstGhost.GetComponent<GhostTrackInfo>()._rotationValues[0])
            {
                //x routes etc
                if (xPositiveOrNegativeness > 0)
                {
                    offset.z += firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideAdjustModifier;
                    offset.y += firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideHeightModifier;
                }
                else
                {
                    offset.z += firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideAdjustModifier;
                    offset.y += firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideHeightModifier;

                }
            }
            else
            {
                //z routes etc
                if (xPositiveOrNegativeness > 0)
                {
                    offset.z += firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideAdjustModifier;
                    offset.y += firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideHeightModifier;

                }
                else
                {
                    offset.z += firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideAdjustModifier;
                    offset.y += firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideHeightModifier;
                }
            }

            // Probes hit colliders on either pipe layer.
            LayerMask mask = pipeColnMask | halfPipeColMask;

            // These are half extents, thin along x (the direction of travel), so each probe
            // samples one slice of the path.
            Vector3 bSize = new Vector3(0.05f, 0.4f, 0.4f);


            // The walk starts 0.25 plus (half size − 0.5) past the start along the drag. With a
            // half size of 1 that is 0.75, so the first probe lands at 1.25.
            Vector3 newStart = offset + new Vector3(startingPosition.x + 0.25f * xPositiveOrNegativeness + (firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - 0.5f) * xPositiveOrNegativeness, startingPosition.y,
            startingPosition.z);
            bool rendXCheck = false;
            bool isHalfTurned = false;
            // Stays at the start point if no pass takes two probes, which the corner placement
            // below relies on.
            Vector3 turnPieceStart = offset + startingPosition;
            bool renderHalfTurn = false;

            // Each pass uses up to one unit: two probes half a unit apart, and one straight at
            // their midpoint if both were taken and neither hit a non-pipe collider. With a half
            // size of 0.5 and x of 3, probes fall at 0.75/1.25, 1.75/2.25 and 2.75/3.25, giving
            // straights at 1, 2 and 3. A remainder under one unit probes once and places nothing.
            while (x > 0.49f)
            {
                rendXCheck = false;
                renderHalfTurn = false;
                newStart = new Vector3(newStart.x + 0.5f * xPositiveOrNegativeness, newStart.y, newStart.z);
                foreach (Collider col in Physics.OverlapBox(newStart, bSize, Quaternion.identity, mask))
                {
                    // WaterPipe colliders are never recorded. One not flagged _buildingPipe makes
                    // the preview red; pipes still being built are skipped.
                    if (col.transform.GetComponent<WaterPipe>()!=null)
                    {
                        if (!col.transform.GetComponent<WaterPipe>()._buildingPipe)
                        {
                            turnRed = true;
                        }

                        continue;
                    }

                    // Any other collider marks the pass as blocked and records this probe point as
                    // type 2.
                    rendXCheck = true;
                    AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, col.transform.rotation, 2, newStart.x, newStart.y, newStart.z);
                }
                x -= 0.5f;
                newStart = new Vector3(newStart.x + 0.5f * xPositiveOrNegativeness, newStart.y, newStart.z);
                if (x > 0.49f)
                {
                    renderHalfTurn = true;

                    foreach (Collider col in Physics.OverlapBox(newStart, bSize, Quaternion.identity, mask))
                    {
                        if ((col.transform.GetComponent<WaterPipe>()!=null))
                        {
                            if (!col.transform.GetComponent<WaterPipe>()._buildingPipe)
                            {
                                turnRed = true;
                            }

                            continue;
                        }

                        rendXCheck = true;
                        AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, col.transform.rotation, 2, newStart.x, newStart.y, newStart.z);
                    }
                    x -= 0.5f;
                }

                if (renderHalfTurn)
                {
                    // Updated on every pass that took both probes, even a blocked one, so it ends
                    // as the centre of the last full pass.
                    turnPieceStart = new Vector3(newStart.x - 0.25f * xPositiveOrNegativeness, newStart.y, newStart.z);
                }
                // rendXCheck is reset only at the top of a pass, so a hit at either probe
                // suppresses the straight.
                if (!rendXCheck)
                {

                    if (renderHalfTurn)
                    {
                        AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, _leftRightRotationStraightTrack, 0, turnPieceStart.x, newStart.y, newStart.z);
                    }
                }
            }

            if (_hasTurn)
            {
                // With straights ending at 3 and a drag of 5, the corner goes 2 beyond, at 5. If
                // nothing was recorded on this leg, it goes half size + 1.5 past the start (2 for
                // a half size of 0.5). If firstGhost was hidden, it goes 2 minus twice the half
                // size.
                if (firstGhost.gameObject.activeSelf)
                {
                    if (positionToPipeType.Count > 0)
                    {
                        turnPieceStart.x += xPositiveOrNegativeness * 2;

                    }
                    else
                    {
                        turnPieceStart.x += xPositiveOrNegativeness * (firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize + 1.5f);

                    }
                }
                else
                {
                    turnPieceStart.x += xPositiveOrNegativeness * 2;
                    turnPieceStart.x -= xPositiveOrNegativeness * firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2;
                }

                // Mathf.Sign returns 1 for zero.
                float zPositiveOrNegativeness = Mathf.Sign(z);
                float origSignXPosOrNeg = xPositiveOrNegativeness;
                z = Mathf.Abs(z);


                // Each of the four sign pairs picks one stored corner rotation, used both for the
                // recorded corner and for turnGhost.
                if (xPositiveOrNegativeness > 0)
                {


                    if (zPositiveOrNegativeness > 0)
                    {
                        AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, _turnLeftDownORTurnUpRight, 1, turnPieceStart.x, turnPieceStart.y, turnPieceStart.z);
                        turnGhost.transform.rotation = _turnLeftDownORTurnUpRight;
                    }
                    else
                    {
                        AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, _turnLeftUpORTurnDownRightRot, 1, turnPieceStart.x, turnPieceStart.y, turnPieceStart.z);
                        turnGhost.transform.rotation = _turnLeftUpORTurnDownRightRot;
                    }

                }
                else
                {

                    if (zPositiveOrNegativeness > 0)
                    {
                        AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, _turnRightDownORTurnUpLeft, 1, turnPieceStart.x, turnPieceStart.y, turnPieceStart.z);
                        turnGhost.transform.rotation = _turnRightDownORTurnUpLeft;
                    }
                    else
                    {
                        AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, _turnRightUpORTurnDownLeftRot, 1, turnPieceStart.x, turnPieceStart.y, turnPieceStart.z);
                        turnGhost.transform.rotation = _turnRightUpORTurnDownLeftRot;
                    }

                }

                // turnGhost sits on the same centre that was recorded as type 1.
                turnGhost.transform.position = turnPieceStart;

                // The corner reaches 1.5 along the second leg, and the leg's first straight sits 2
                // past the corner's centre, so the leg's straights fill 1 less than the drag; then
                // the last one lies at the drag's end. From this point the axis sign and probe box
                // are reused for z travel.
                z -= 1f;
                xPositiveOrNegativeness = zPositiveOrNegativeness;
                bSize = new Vector3(0.4f, 0.4f, 0.05f);

                // Starting 1.25 past the corner, a pass probes at 1.75 and 2.25 and places its
                // straight at 2. A z drag of 4, left as 3 here, yields straights at 2, 3 and 4
                // past the corner.
                newStart = new Vector3(turnPieceStart.x, turnPieceStart.y, turnPieceStart.z + 1.25f * xPositiveOrNegativeness);

                // This leg uses the same 0.49 threshold as the first leg, so an exact half unit
                // left over still counts here.
                while (z > 0.49f)
                {
                    renderHalfTurn = false;
                    rendXCheck = false;
                    newStart = new Vector3(newStart.x, newStart.y, newStart.z + 0.5f * xPositiveOrNegativeness);
                    // Same probing as the first leg, with the box now thin along z.
                    foreach (Collider col in Physics.OverlapBox(newStart, bSize, Quaternion.identity, mask))
                    {
                        if ((col.transform.GetComponent<WaterPipe>()!=null))
                        {
                            if (!col.transform.GetComponent<WaterPipe>()._buildingPipe)
                            {
                                turnRed = true;
                            }

                            continue;
                        }

                        rendXCheck = true;
                        AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, col.transform.rotation, 2, newStart.x, newStart.y, newStart.z);
                    }

                    z -= 0.5f;
                    newStart = new Vector3(newStart.x, newStart.y, newStart.z + 0.5f * xPositiveOrNegativeness);
                    if (z > 0.49f)
                    {
                        renderHalfTurn = true;

                        foreach (Collider col in Physics.OverlapBox(newStart, bSize, Quaternion.identity, mask))
                        {
                            if ((col.transform.GetComponent<WaterPipe>()!=null))
                            {
                                if (!col.transform.GetComponent<WaterPipe>()._buildingPipe)
                                {
                                    turnRed = true;
                                }

                                continue;
                            }

                            rendXCheck = true;
                            AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, col.transform.rotation, 2, newStart.x, newStart.y,newStart.z);
                        }

                        z -= 0.5f;
                    }

                    if (!rendXCheck)
                    {
                        if (renderHalfTurn)
                        {
                            // Straight centred between this pass's two probes, rotated for travel
                            // along z.
                            AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, _upDownRotationStraightTrack, 0, newStart.x, newStart.y, newStart.z - 0.25f * xPositiveOrNegativeness);
                        }
                    }
                }

            }
        }
        else
        {
            // Mirror of the branch above with the axes swapped: the first leg runs along z, and a
            // zero z counts as positive.
            bool isTurned = false;
            float vertPositiveOrNegativeness = 1;

            if (z < 0.0f)
            {
                vertPositiveOrNegativeness = -1;
            }

            z = Mathf.Abs(z);


            bool _hasTurn = false;

            // Reserves 2 of the z leg for the corner and may hide firstGhost, under the same rules
            // as the x-first branch.
            if (Mathf.Abs(x) > _pipeTurnGenerosity)
            {
                _hasTurn = true;
                z -= 2;
                if (z < 0 && firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize < 1 && firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize > 0.4f)
                {
                    firstGhost.gameObject.SetActive(false);
                }
            }

            Vector3 offset = Vector3.zero;
            // Here the offset moves along x and in height and is keyed to the ghost's second
            // rotation value. The pairing of adjust and height modifiers per side differs from the
            // x-first branch.
            if (_trackRotationValue == firstGhost.GetComponent<GhostTrackInfo>()._rotationValues[1])
            {
                if (vertPositiveOrNegativeness > 0)
                {
                    offset.x += firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideAdjustModifier;
                    offset.y += firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideHeightModifier;
                }
                else
                {
                    offset.x += firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideAdjustModifier;
                    offset.y += firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideHeightModifier;
                }
            }
            else
            {
                if (vertPositiveOrNegativeness > 0)
                {
                    offset.x += firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideAdjustModifier;
                    offset.y += firstGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideHeightModifier;
                }
                else
                {
                    offset.x += firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideAdjustModifier;
                    offset.y += firstGhost.GetComponent<GhostTrackInfo>()._topOrRightSideHeightModifier;
                }
            }

            LayerMask mask = pipeColnMask | halfPipeColMask;
            // Half extents thin along z, the direction of travel.
            Vector3 bSizeH = new Vector3(0.4f, 0.4f, 0.05f);

            // Same start rule as the x-first branch: 0.25 plus (half size − 0.5) along the drag,
            // here along z.
            Vector3 newStart = offset + new Vector3(startingPosition.x, startingPosition.y,
              startingPosition.z + 0.25f * vertPositiveOrNegativeness + (firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize - 0.5f) * vertPositiveOrNegativeness);
            bool rendZCheck = false;
            bool halfTurned = false;
            Vector3 turnPieceStart = offset + startingPosition;
            bool renderHalfTurnGhost = false;

            // Same one-unit passes as the x leg, with each unblocked straight rotated for travel
            // along z.
            while (z > 0.49f)
            {
                rendZCheck = false;
                renderHalfTurnGhost = false;
                newStart = new Vector3(newStart.x, newStart.y, newStart.z + 0.5f * vertPositiveOrNegativeness);
                foreach (Collider col in Physics.OverlapBox(newStart, bSizeH, Quaternion.identity, mask))
                {
                    if ((col.transform.GetComponent<WaterPipe>() != null))
                    {
                        if (!col.transform.GetComponent<WaterPipe>()._buildingPipe)
                        {
                            turnRed = true;
                        }

                        continue;
                    }

                    rendZCheck = true;
                    AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, col.transform.rotation, 2, newStart.x, newStart.y, newStart.z);
                }

                z -= 0.5f;
                newStart = new Vector3(newStart.x, newStart.y, newStart.z + 0.5f * vertPositiveOrNegativeness);
                if (z > 0.49f)
                {
                    renderHalfTurnGhost = true;

                    foreach (Collider col in Physics.OverlapBox(newStart, bSizeH, Quaternion.identity, mask))
                    {
                        if ((col.transform.GetComponent<WaterPipe>() != null))
                        {
                            if (!col.transform.GetComponent<WaterPipe>()._buildingPipe)
                            {
                                turnRed = true;
                            }

                            continue;
                        }

                        rendZCheck = true;
                        AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, col.transform.rotation, 2, newStart.x, newStart.y, newStart.z);
                    }

                    z -= 0.5f;
                }

                if (renderHalfTurnGhost)
                {
                    turnPieceStart = new Vector3(newStart.x, newStart.y, newStart.z - 0.25f * vertPositiveOrNegativeness);
                }

                if (!rendZCheck)
                {
                    if (renderHalfTurnGhost)
                    {
                        AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, _upDownRotationStraightTrack, 0, newStart.x, newStart.y, turnPieceStart.z);
                    }
                }
            }

            // Corner distance follows the x-first rules, measured along z.
            if (_hasTurn)
            {
                if (firstGhost.gameObject.activeSelf)
                {
                    if (positionToPipeType.Count > 0)
                    {
                        turnPieceStart.z += vertPositiveOrNegativeness * 2;

                    }
                    else
                    {
                        turnPieceStart.z += vertPositiveOrNegativeness * (firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize + 1.5f);

                    }
                }
                else
                {
                    turnPieceStart.z += vertPositiveOrNegativeness * 2;
                    turnPieceStart.z -= vertPositiveOrNegativeness * firstGhost.transform.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2;
                }

                // Sign of the x drag, with zero counting as positive.
                float xPositiveOrNegativeness = Mathf.Sign(x);
                float zPositiveOrNegativeness = vertPositiveOrNegativeness;
                x = Mathf.Abs(x);

                // In each sign pair, the rotation recorded for the corner and the rotation given
                // to turnGhost are read from different stored fields.
                if (xPositiveOrNegativeness > 0)
                {


                    if (zPositiveOrNegativeness > 0)
                    {
                        AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, _turnRightUpORTurnDownLeftRot, 1, turnPieceStart.x, turnPieceStart.y, turnPieceStart.z);
                        turnGhost.transform.rotation = _turnLeftDownORTurnUpRight;
                    }
                    else
                    {
                        AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, _turnRightDownORTurnUpLeft, 1, turnPieceStart.x, turnPieceStart.y, turnPieceStart.z);
                        turnGhost.transform.rotation = _turnLeftUpORTurnDownRightRot;
                    }

                }
                else
                {

                    if (zPositiveOrNegativeness > 0)
                    {
                        AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, _turnLeftUpORTurnDownRightRot, 1, turnPieceStart.x, turnPieceStart.y, turnPieceStart.z);
                        turnGhost.transform.rotation = _turnRightDownORTurnUpLeft;
                    }
                    else
                    {
                        AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, _turnLeftDownORTurnUpRight, 1, turnPieceStart.x, turnPieceStart.y, turnPieceStart.z);
                        turnGhost.transform.rotation = _turnRightUpORTurnDownLeftRot;
                    }

                }

                turnGhost.transform.position = turnPieceStart;

                // As in the x-first case, the second leg's straights fill 1 less than the drag.
                x -= 1f;
                // From here vertPositiveOrNegativeness carries the x sign, and the probe box turns
                // thin along x.
                vertPositiveOrNegativeness = xPositiveOrNegativeness;
                bSizeH = new Vector3(0.05f, 0.4f, 0.4f);

                // As in the other branch, the first probes fall 1.75 and 2.25 past the corner and
                // the first straight at 2.
                newStart = new Vector3(turnPieceStart.x + 1.25f * vertPositiveOrNegativeness, turnPieceStart.y, turnPieceStart.z);

                while (x > 0.49f)
                {
                    renderHalfTurnGhost = false;
                    rendZCheck = false;
                    newStart = new Vector3(newStart.x + 0.5f * vertPositiveOrNegativeness, newStart.y, newStart.z);
                    foreach (Collider col in Physics.OverlapBox(newStart, bSizeH, Quaternion.identity, mask))
                    {
                        if ((col.transform.GetComponent<WaterPipe>() != null))
                        {
                            if (!col.transform.GetComponent<WaterPipe>()._buildingPipe)
                            {
                                turnRed = true;
                            }

                            continue;
                        }

                        rendZCheck = true;
                        AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, col.transform.rotation, 2, newStart.x, newStart.y, newStart.z);
                    }

                    x -= 0.5f;
                    newStart = new Vector3(newStart.x + 0.5f * vertPositiveOrNegativeness, newStart.y, newStart.z);
                    if (x > 0.49f)
                    {
                        renderHalfTurnGhost = true;

                        foreach (Collider col in Physics.OverlapBox(newStart, bSizeH, Quaternion.identity, mask))
                        {
                            if ((col.transform.GetComponent<WaterPipe>() != null))
                            {
                                if (!col.transform.GetComponent<WaterPipe>()._buildingPipe)
                                {
                                    turnRed = true;
                                }

                                continue;
                            }

                            rendZCheck = true;
                            AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, col.transform.rotation, 2, newStart.x, newStart.y, newStart.z);
                        }

                        x -= 0.5f;
                    }

                    if (!rendZCheck)
                    {
                        if (renderHalfTurnGhost)
                        {
                            // Straight centred between this pass's probes, rotated for travel
                            // along x.
                            AddPipeCoord(positionToPipeType, positionToPipeRotation, pipePositions, _leftRightRotationStraightTrack, 0,newStart.x- 0.25f * vertPositiveOrNegativeness, newStart.y, newStart.z);
                        }
                    }
                }
            }
        }
    }




    /// <summary>
    /// The key is each coordinate times 1000, truncated toward zero by the int cast. Points within
    /// a thousandth can share a key (1.2344 and 1.2349 both give 1234), and 0.0004 and -0.0004 both
    /// give 0.
    /// </summary>
    private void AddPipeCoord(Dictionary<IntCoordinates3, int> positionToPipeType, Dictionary<IntCoordinates3, Quaternion> positionToPipeRotation, List<IntCoordinates3> pipePositions,Quaternion rot, int pipeType, float x, float y, float z)
    {
        IntCoordinates3 iCoords = new IntCoordinates3((int)(x * 1000), (int)(y * 1000), (int)(z * 1000));


        // The first record at a key wins. A later one, such as a second collider at the same
        // probe, is dropped along with its rotation.
        if (!(positionToPipeType.ContainsKey(iCoords)))
        {
            pipePositions.Add(iCoords);
            positionToPipeRotation.Add(iCoords, rot);
     
            positionToPipeType.Add(iCoords, pipeType);
            
        }
    }
   

    /// <summary>
    /// Splits a drag length into big pieces plus at most two small ones. When shouldRender is
    /// false, both counts stay 0.
    /// </summary>
    private void GetAmountToBuildDrag(float value,float turnSize,float straightSize,bool hasSingle,int maxBigBuild,int valueClampMult,
       bool shouldRender,
        out int amountBuildBig, out int amountBuildSmall)
    {
        amountBuildSmall = 0;
        amountBuildBig = 0;

        if (shouldRender)
        {
            
            
            if (straightSize > 1)
            {
                // value becomes the length in big-piece units, scaled by valueClampMult and held
                // within 0 to 999. ov is its fraction and finalAmount that fraction in whole small
                // units. For value 7, straightSize 3 and mult 1: value 2.333, ov 0.333,
                // finalAmount 1.
                value = Mathf.Clamp(valueClampMult * (value / straightSize), 0f, 999f);
                float ov = value % 1;


                float finalAmount = Mathf.Round(ov * straightSize);
                // The int cast truncates. Once value reaches maxBigBuild, the count stays at the
                // cap and the small-piece loop cannot run.
                amountBuildBig = (int)Mathf.Clamp(value, 0, maxBigBuild);
                if (amountBuildBig < maxBigBuild)
                {
                    if (hasSingle)
                    {
                        // A fraction above five sixths becomes one more big piece instead of small
                        // ones; 2.9 gives 3 big and none small.
                        if (ov > 0.8333333f)
                        {
                            finalAmount = 0;
                            amountBuildBig = Mathf.CeilToInt(value);
                        }
                        else
                        {
                            // In the 2.333 example this gives 2 big, and the loop below adds 1
                            // small.
                            amountBuildBig = Mathf.FloorToInt(value);

                        }
                    }
                    else
                    {
                        // Without single pieces the fraction is rounded into the big count, so
                        // 2.333 gives 2 and 2.6 gives 3.
                        finalAmount = 0;
                        amountBuildBig = Mathf.RoundToInt(value);
                    }
                }

                // One small piece per leftover unit, at most two, never taking the total past
                // maxBigBuild.
                while (amountBuildBig + amountBuildSmall < maxBigBuild && amountBuildSmall < 2 && finalAmount > 0 && hasSingle)
                {
                    finalAmount -= 1;
                    amountBuildSmall++;
                }
            }
            else
            {
                // For straightSize of 1 or less, value is a count as given, without
                // valueClampMult. Mathf.RoundToInt sends halves to the even number, so 2.5 gives
                // 2.
                value = Mathf.Clamp(value, 0, maxBigBuild);
                amountBuildBig = Mathf.RoundToInt(value);
            }
        }
    }
    /// <summary>
    /// Ghost i goes to initialPos + initialOffset + (i + 0.5) * positionAdjust, with i capped at
    /// 100 in that formula, and is activated. goList must hold at least buildAmount entries.
    /// furthestOut is true only when nothing was placed; furthestPos then comes back unchanged.
    /// </summary>
    private void PlacePieces(Vector3 buildHeightAdjust, Vector3 furthestPos,Vector3  positionAdjust,Vector3 initialOffset,Vector3 initialPos,List<GameObject> goList,int buildAmount,LayerMask canBuildTrackMask,bool createsXRoads,List<GameObject> destroyPieces,
        out Vector3 newFurthestPos,out bool furthestOut)
    {
        bool furthestC = true;
        if (!createsXRoads)
        {
            while (buildAmount > 0)
            {
                // With buildAmount 3 and positionAdjust (1,0,0), ghosts 2, 1 and 0 land at 2.5,
                // 1.5 and 0.5 past initialPos plus initialOffset.
                Vector3 trackLocation = initialPos + (Mathf.Clamp(buildAmount-1,0,100) * positionAdjust) + (positionAdjust*0.5f) + initialOffset;
                buildAmount -= 1;

                goList[buildAmount].transform.position = trackLocation;
                goList[buildAmount].gameObject.SetActive(true);
                // _redGhosts is a class field. Once a test returns true, no further ghost is
                // tested, in this call or later ones, while it stays true.
                if (!_redGhosts)
                {
                    string error;
                    _redGhosts = goList[buildAmount].GetComponent<GhostTrackInfo>().TestCollision(canBuildTrackMask, createsXRoads, out error);
                    // Only a non-empty error key is passed to the cursor setter.
                    if (error != string.Empty)
                    {
                        _cursorSetter._attemptBuildingErrorKey = error;
                    }
                }
                // The first pass handles the highest index, furthest along positionAdjust, so that
                // is the position reported.
                if (furthestC)
                {

                    furthestPos = trackLocation;
                    furthestC = false;
                }
            }
        }
        else
        {
            while (buildAmount > 0)
            {
                Vector3 trackLocation = initialPos + (Mathf.Clamp(buildAmount - 1, 0, 100) * positionAdjust) + (positionAdjust * 0.5f) + initialOffset;
                buildAmount -= 1;
                goList[buildAmount].transform.position = trackLocation;
                goList[buildAmount].gameObject.SetActive(true);
                if (!_redGhosts)
                {
                    GameObject _testGo = null;
                    // Cross-road mode also returns an overlapped object, which is queued in
                    // destroyPieces. Different ghosts can add the same object more than once.
                    _redGhosts = goList[buildAmount].GetComponent<GhostTrackInfo>().TestCollisionXRoadGetGo(canBuildTrackMask, createsXRoads, out _testGo);
                    if (_testGo != null)
                    {
                        
                        destroyPieces.Add(_testGo);
                        GhostTrackInfo _testInfo = goList[buildAmount].transform.GetComponent<GhostTrackInfo>();
                        // The ghost's _isTruckTrackGhost picks the first half of the flag name.
                        // The hit Track's _trackTypeInt picks the second: 1 sets the ByTruck flag,
                        // any other value the ByTrain flag. The hit object must carry a Track.
                        // These flags are only set here, never cleared.
                        if (_testInfo._isTruckTrackGhost)
                        {
                            if (_testGo.transform.GetComponent<Track>()._trackTypeInt == 1) {
                                _testInfo._isTruckCrossedByTruckGhost = true;
                            }
                            else
                                {
                                _testInfo._isTruckCrossedByTrainGhost = true;
                            }
                        }
                        else
                        {
                            if (_testGo.transform.GetComponent<Track>()._trackTypeInt == 1)
                            {
                                _testInfo._isTrainCrossedByTruckGhost = true;
                            }
                            else
                            {
                                _testInfo._isTrainCrossedByTrainGhost = true;
                            }
                        }


                    }
                }
                if (furthestC)
                {

                    furthestPos = trackLocation;
                    furthestC = false;
                }

            }

        }
        // Still true only when buildAmount was 0 or less.
        furthestOut = furthestC;
        newFurthestPos = furthestPos;
    }


}
