/*
 * Decides whether a placement ghost can be built where the cursor is, and as a side effect snaps,
 * moves or turns the ghost onto whatever it has to attach to. CanPlaceGhostGeneral starts with an
 * empty message and priority -1, then runs, in a fixed order, every check whose flag is set on the
 * ghost. Most checks replace the message only when their priority is strictly higher, but several
 * overwrite it outright, so a later check can replace an earlier result. It also hands back the
 * GameObject to switch on for snapped add-ons and the object under the selection, and returns true
 * whenever any message was set. DisableLastUsedGhost hides the ghost held in _lastUsedGhost, along
 * with its helper ghosts, and clears that reference.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class DragSelecter : MonoBehaviour
{
    //tests whether the given ghost is able to be placed there and a short message detailing why it can't, returns true if message isn't empty
    //in priority number
    //0 - just a warning
    //1 - not for buildings, slightly stronger warning for merely positioning things, also for claw track train station errors
    //2 - for buildings errors
    //3 - deal breaker / you don't have enough money
    //MAKE SURE DISABLING A GHOST IS NEVER MORE RESTRICTIVE THAN SETTING IT ACTIVE
    //this also passes an arguments containing other GameObjects that might need to be turned on by this
    //also gives out affectedGO as the GameObject the selection is hovering over so that it can update the panels when not clicking
    public bool CanPlaceGhostGeneral(GhostTrackInfo givenGhost, out string errorMessage, out int messagePriority, out GameObject turnOnGO, out GameObject affectedGO)
    {
        // All out values start empty. messagePriority starts at -1 so that a check reporting
        // priority 0 or higher wins the first comparison. pooledVec2Stringer and pooledInt are
        // reused as out buffers by every sub-check, so each check's result has to be read right
        // after the call that fills it.
        turnOnGO = null;
        bool redTint = true;
        messagePriority = -1;
        errorMessage = string.Empty;
        string pooledVec2Stringer = string.Empty;
        int pooledInt = 0;
        affectedGO = null;

        // Drone bays are full when the robot count reaches bays times supply per bay. For example,
        // 3 bays at 5 each give a cap of 15, so with 15 robots already present the check fails at
        // priority 3.
        if (givenGhost._isRobotGhost)
        {
            // The supply manager is looked up on the main camera's transform on every call.
            RobotSupplyCapManager findSupplyManager = Camera.main.transform.GetComponent<RobotSupplyCapManager>();
            if (findSupplyManager._robotDict.Count >= findSupplyManager._supplyCapIncreaserCount * findSupplyManager._supplyPerSupplyCapIncreaser)
            {
                messagePriority = 3;
                errorMessage = "Not enough powered drone bays.";
            }
        }
        // This comes after the drone bay check with the same priority 3 and assigns
        // unconditionally, so when both fail the money message is the one reported.
        if (givenGhost._price > _playerMoney._money)
        {
            messagePriority = 3;
            errorMessage = _notEnoughMoneyMessage;
        }

        // Door ghosts snap onto a wall segment. The first try is the wall directly under the
        // cursor; if there is none, the nearest wall around the ground point under the cursor is
        // used.
        if (givenGhost._isDoorGhost)
        {
            bool onTop = false;
            RaycastHit wallHit;
            Ray wallCheckRay = _myCam.ScreenPointToRay(Input.mousePosition);
            bool onPavement = false;
            // The ray reaches 10000 units against _wallMask, and only a hit that carries a WallTag
            // counts as being on the pavement.
            if (Physics.Raycast(wallCheckRay, out wallHit, 10000, _wallMask))
            {
                WallTag findWallTag = wallHit.transform.GetComponent<WallTag>();
                if (findWallTag != null)
                {
                    onPavement = true;
                    givenGhost.transform.position = findWallTag.transform.position;
                    // A top segment raises the ghost by _pavementSize and flattens its first child
                    // to 0.8 on z. Every other segment restores full scale, so a flattened scale
                    // from an earlier frame does not carry over.
                    if (findWallTag._isTop)
                    {
                        givenGhost.transform.position = givenGhost.transform.position + new Vector3(0, _pavementSize, 0);
                        givenGhost.transform.GetChild(0).localScale = new Vector3(1, 1, 0.8f);
                        onTop = true;
                    }
                    else
                    {
                        givenGhost.transform.GetChild(0).localScale = Vector3.one;
                    }
                    // The ghost takes the wall's rotation, and the wall becomes affectedGO so
                    // panels can follow the hovered wall.
                    givenGhost.transform.rotation = findWallTag.transform.rotation;
                    affectedGO = findWallTag.transform.gameObject;
                    // A segment that already holds a door blocks placement. This assignment
                    // replaces any earlier message and priority, including a priority-3 one.
                    if (findWallTag._isDoor)
                    {
                        errorMessage = "Can't build here.";
                        messagePriority = 2;
                    }
                }
            }
            // This fallback runs only when the cursor ray found no tagged wall. It casts the same
            // screen ray against the ground instead.
            if (!onPavement)
            {
                wallCheckRay = _myCam.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(wallCheckRay, out wallHit, 10000, _groundMask))
                {
                    WallTag closestWall = null;
                    // Distances are compared squared, so 99 works as a cut-off of about 9.95 units
                    // between the ground point and a wall's pivot. A wall whose collider is within
                    // the radius-2 sphere but whose pivot is 10 units away (100 squared) is never
                    // chosen.
                    float currentClosestWallDist = 99;
                    // Only WallTag colliders inside radius 2 of the ground hit are candidates, and
                    // the one with the smallest squared distance wins.
                    foreach (Collider col in Physics.OverlapSphere(wallHit.point, 2, _wallMask))
                    {
                        WallTag nextWall = col.transform.GetComponent<WallTag>();
                        if (nextWall != null)
                        {
                            float currentDist = (wallHit.point - nextWall.transform.position).sqrMagnitude;
                            if (currentDist < currentClosestWallDist)
                            {
                                currentClosestWallDist = currentDist;
                                closestWall = nextWall;
                            }
                        }
                    }
                    WallTag findWallTag = closestWall;
                    if (findWallTag != null)
                    {
                        onPavement = true;
                        // The snap here mirrors the direct-hit branch above: position, top-segment
                        // lift and flattening, rotation, affectedGO and the existing-door check.
                        givenGhost.transform.position = findWallTag.transform.position;
                        if (findWallTag._isTop)
                        {
                            givenGhost.transform.position = givenGhost.transform.position + new Vector3(0, _pavementSize, 0);
                            givenGhost.transform.GetChild(0).localScale = new Vector3(1, 1, 0.8f);
                            onTop = true;
                        }
                        else
                        {
                            givenGhost.transform.GetChild(0).localScale = Vector3.one;
                        }
                        givenGhost.transform.rotation = findWallTag.transform.rotation;
                        affectedGO = findWallTag.transform.gameObject;
                        if (findWallTag._isDoor)
                        {
                            errorMessage = "Can't build here.";
                            messagePriority = 2;
                        }
                    }
                }
                // When no wall is found, the ghost is tipped -90 degrees about its own right axis
                // and priority 2 is reported, unless a priority of 2 or more is already recorded.
                if (!onPavement)
                {
                    givenGhost.transform.RotateAround(givenGhost.transform.position, givenGhost.transform.right, -90);
                    if (messagePriority < 2)
                    {
                        errorMessage = "Can't build here.";
                        messagePriority = 2;
                    }
                    redTint = false;
                }
                else
                {
                    // Even after a successful snap, the water pipe check can reject the spot. This
                    // assignment replaces the earlier message whatever its priority.
                    if (!givenGhost.DoorGhostWaterPipeCheck())
                    {
                        errorMessage = "Can't build here.";
                        messagePriority = 2;
                        redTint = false;
                    }
                }
            }
            else
            {
                // The direct wall hit goes through the same water pipe check as the fallback snap.
                if (!givenGhost.DoorGhostWaterPipeCheck())
                {
                    errorMessage = "Can't build here.";
                    messagePriority = 2;
                    redTint = false;
                }
            }

            // Any message at all, including the money or drone bay one from before the door logic,
            // resets the child scale unless the ghost sits on a top segment.
            if (!(errorMessage == string.Empty) && !onTop)
            {
                givenGhost.transform.GetChild(0).localScale = Vector3.one;
            }
        }

        // Inside and outside requirements each report priority 2, but only when nothing of
        // priority 2 or more is recorded yet, so an earlier equal message is kept. For example, an
        // earlier door error at 2 stays ahead of "Must be built inside.".
        if (givenGhost._requiresInside)
        {
            // The ghost runs its own factory test, and the inside and outside branches read the
            // result in opposite ways.
            bool insideFactoryTest = givenGhost.CheckInsideFactory();
            if (!insideFactoryTest)
            {
                pooledInt = 2;
                if (pooledInt > messagePriority)
                {
                    messagePriority = 2;
                    errorMessage = "Must be built inside.";
                }
                redTint = false;
            }
        }
        if (givenGhost._requiresOutside)
        {
            bool insideFactoryTest = givenGhost.CheckInsideFactory();
            if (insideFactoryTest)
            {
                pooledInt = 2;
                if (pooledInt > messagePriority)
                {
                    messagePriority = 2;
                    errorMessage = "Must be built outside.";
                }
                redTint = false;
            }
        }
        // Transfer tubes run four sub-checks in order: input ports, output ports, connection to
        // another tube (cast against _selectionRaycast), and load/unload. Each one reports a
        // message and priority through the pooled buffers, and a message replaces the current one
        // only when its priority is strictly higher. Among equal priorities the earliest message
        // therefore stays.
        if (givenGhost._isTransferTube)
        {
            bool portsValidTestInput = !givenGhost.TransferTubeInputPortsValid(out pooledVec2Stringer, out pooledInt);
            if (pooledInt > messagePriority)
            {
                messagePriority = pooledInt;
                errorMessage = pooledVec2Stringer;
            }
            portsValidTestInput = !givenGhost.TransferTubeOutputPortsValid(out pooledVec2Stringer, out pooledInt);
            if (pooledInt > messagePriority)
            {
                messagePriority = pooledInt;
                errorMessage = pooledVec2Stringer;
            }
            givenGhost.TransferTubeAttemptingConnectionTransferTube(_selectionRaycast, out pooledVec2Stringer, out pooledInt);
            if (pooledInt > messagePriority)
            {
                messagePriority = pooledInt;
                errorMessage = pooledVec2Stringer;
            }
            portsValidTestInput = !givenGhost.SpecialLoadUnloadCheckTransferTubes(out pooledVec2Stringer, out pooledInt);
            if (pooledInt > messagePriority)
            {
                messagePriority = pooledInt;
                errorMessage = pooledVec2Stringer;
            }
        }

        if (givenGhost._isTrainSilo)
        {
            // The silo area test uses the ghost's general collision mask and is merged by strictly
            // higher priority, like the tube checks.
            givenGhost.VerifyBuildAreaOkayTrainSilo(givenGhost._myCollisionTestMaskGeneral, out pooledVec2Stringer, out pooledInt);
            if (pooledInt > messagePriority)
            {
                messagePriority = pooledInt;
                errorMessage = pooledVec2Stringer;
            }
        }
        if (givenGhost._isTransferClaw)
        {
            // The claw's conveyor area result is also folded into redTint, so a failed area test
            // stays failed even if a later check passes.
            bool conveyorTest = givenGhost.TestTransferClawConveyorAreasValid(out pooledVec2Stringer, out pooledInt);
            if (pooledInt > messagePriority)
            {
                messagePriority = pooledInt;
                errorMessage = pooledVec2Stringer;
            }
            redTint = redTint && conveyorTest;
        }
        // Bounce stations must sit on a claw track found by a box cast around the ghost's
        // position, and the cast also returns the point on the track used for every later lookup.
        // The rotation is reset to -90 on x first, so each call starts from the same base rotation
        // before any snap changes it.
        if (givenGhost._isClawBounceStation)
        {
            Vector3 clawPosition = Vector3.zero;
            ClawTrack findClawTrack = FindClawTrackBoxCast(givenGhost.transform.position, out clawPosition);
            givenGhost.transform.rotation = Quaternion.Euler(new Vector3(-90, 0, 0));

            if (findClawTrack != null)
            {
                // Only tracks that have a middle bounce station accept one. Failures on a found
                // track report priority 1.
                if (findClawTrack._middleBounceStation != null)
                {
                    affectedGO = findClawTrack.gameObject;
                    bool noSnapping = true;
                    int pooledPointsToUpdate = 0;
                    // The nearest bounce station slot is looked up here. If that slot is already
                    // active, the spot counts as taken and fails the overlap test below.
                    GameObject getChildPointObject = findClawTrack.GetBounceStationClosestToPoint(clawPosition, out pooledPointsToUpdate);
                    if (getChildPointObject != null && getChildPointObject.gameObject.activeSelf)
                    {
                        noSnapping = false;
                    }

                    // The point must also be clear of existing pickup and putdown stations,
                    // checked on the same track at the same point.
                    bool noOverlap = findClawTrack.GetOnPickupStationAtPoint(clawPosition) == false && findClawTrack.GetOnPutdownStationAtPoint(clawPosition) == false && noSnapping;
                    if (noOverlap)
                    {
                        // The ghost copies the inactive slot's position and the rotation of the
                        // slot's first child. The slot itself goes out as turnOnGO for the caller
                        // to switch on.
                        if (getChildPointObject != null)
                        {
                            givenGhost.transform.position = getChildPointObject.transform.position;
                            givenGhost.transform.rotation = getChildPointObject.transform.GetChild(0).rotation;
                            turnOnGO = getChildPointObject;
                        }
                        else
                        {
                            // There is no bounce station slot near the point, so the check fails
                            // at priority 1.
                            pooledInt = 1;
                            if (pooledInt > messagePriority)
                            {
                                messagePriority = pooledInt;
                                errorMessage = "Can't build here.";
                            }
                            redTint = false;
                        }
                    }
                    else
                    {
                        pooledInt = 1;
                        if (pooledInt > messagePriority)
                        {
                            messagePriority = pooledInt;
                            errorMessage = "Can't build here.";
                        }
                        redTint = false;
                    }
                }
                else
                {
                    pooledInt = 1;
                    if (pooledInt > messagePriority)
                    {
                        messagePriority = pooledInt;
                        errorMessage = "Can't build here.";
                    }
                    redTint = false;
                }
            }
            else
            {
                // Missing the claw track entirely reports priority 2, above the priority 1 used
                // for failures on a track that was found.
                pooledInt = 2;
                if (pooledInt > messagePriority)
                {
                    messagePriority = pooledInt;
                    errorMessage = "Must be built on Claw Track.";
                }
            }
        }
        // Pickup stations reuse the bounce station's track lookup and overlap tests. The
        // differences are that the track must allow station add-ons and the ghost snaps to the
        // nearest pickup slot instead.
        if (givenGhost._isClawTrainPickupStation)
        {
            Vector3 clawPosition = Vector3.zero;
            ClawTrack findClawTrack = FindClawTrackBoxCast(givenGhost.transform.position, out clawPosition);
            givenGhost.transform.rotation = Quaternion.Euler(new Vector3(-90, 0, 0));

            if (findClawTrack != null)
            {
                if (findClawTrack._allowsStationAddon)
                {
                    affectedGO = findClawTrack.gameObject;

                    bool noSnapping = true;
                    int pooledPointsToUpdate = 0;
                    GameObject getChildPointObject = findClawTrack.GetBounceStationClosestToPoint(clawPosition, out pooledPointsToUpdate);
                    if (getChildPointObject != null && getChildPointObject.gameObject.activeSelf)
                    {
                        noSnapping = false;
                    }

                    bool noOverlap = findClawTrack.GetOnPickupStationAtPoint(clawPosition) == false && findClawTrack.GetOnPutdownStationAtPoint(clawPosition) == false && noSnapping;
                    if (noOverlap)
                    {
                        GameObject getPointObject = findClawTrack.GetPickupStationClosestToPoint(clawPosition, out pooledPointsToUpdate);
                        if (getPointObject != null)//so we don't build on tracks with no spaces free
                        {
                            // The slot is probed at a fixed height of -0.5 with radius 0.4. Any
                            // collider whose root holds a ConveyorTrigger blocks the snap with
                            // priority 1.
                            Vector3 adjustedCheckPos = new Vector3(getPointObject.transform.position.x, -0.5f, getPointObject.transform.position.z);

                            bool foundCol = false;
                            foreach (Collider col in Physics.OverlapSphere(adjustedCheckPos, 0.4f))
                            {
                                if (col.transform.root.GetComponent<ConveyorTrigger>() != null)
                                {
                                    pooledInt = 1;
                                    if (pooledInt > messagePriority)
                                    {
                                        messagePriority = pooledInt;
                                        errorMessage = "Doesn't interact with conveyors";
                                    }
                                    foundCol = true;
                                    redTint = false;
                                }
                            }
                            // The ghost snaps to the slot and names it as turnOnGO only when no
                            // conveyor was found. Otherwise the ghost stays where it was, apart
                            // from the rotation reset above.
                            if (!foundCol)
                            {
                                givenGhost.transform.position = getPointObject.transform.position;
                                givenGhost.transform.rotation = getPointObject.transform.rotation;
                                turnOnGO = getPointObject;
                            }
                        }
                        else
                        {
                            pooledInt = 1;
                            if (pooledInt > messagePriority)
                            {
                                messagePriority = pooledInt;
                                errorMessage = "Can't build here.";
                            }
                            redTint = false;
                        }
                    }
                    else
                    {
                        pooledInt = 1;
                        if (pooledInt > messagePriority)
                        {
                            messagePriority = pooledInt;
                            errorMessage = "Can't build here.";
                        }
                        redTint = false;
                    }
                }
                else
                {
                    pooledInt = 1;
                    if (pooledInt > messagePriority)
                    {
                        messagePriority = pooledInt;
                        errorMessage = "Can't build here.";
                    }
                    redTint = false;
                }
            }
            else
            {
                pooledInt = 2;
                if (pooledInt > messagePriority)
                {
                    messagePriority = pooledInt;
                    errorMessage = "Must be built on Claw Track.";
                }
            }
        }
        // Putdown stations mirror the pickup branch step for step, but use the nearest putdown
        // slot and the same conveyor probe.
        if (givenGhost._isClawTrainPutdownStation)
        {
            Vector3 clawPosition = Vector3.zero;
            ClawTrack findClawTrack = FindClawTrackBoxCast(givenGhost.transform.position, out clawPosition);
            givenGhost.transform.rotation = Quaternion.Euler(new Vector3(-90, 0, 0));

            if (findClawTrack != null)
            {
                if (findClawTrack._allowsStationAddon)
                {
                    affectedGO = findClawTrack.gameObject;

                    bool noSnapping = true;
                    int pooledPointsToUpdate = 0;
                    GameObject getChildPointObject = findClawTrack.GetBounceStationClosestToPoint(clawPosition, out pooledPointsToUpdate);
                    if (getChildPointObject != null && getChildPointObject.gameObject.activeSelf)
                    {
                        noSnapping = false;
                    }

                    bool noOverlap = findClawTrack.GetOnPickupStationAtPoint(clawPosition) == false && findClawTrack.GetOnPutdownStationAtPoint(clawPosition) == false && noSnapping;
                    if (noOverlap)
                    {
                        GameObject getPointObject = findClawTrack.GetPutdownStationClosestToPoint(clawPosition, out pooledPointsToUpdate);
                        if (getPointObject != null)
                        {
                            Vector3 adjustedCheckPos = new Vector3(getPointObject.transform.position.x, -0.5f, getPointObject.transform.position.z);

                            bool foundCol = false;
                            foreach (Collider col in Physics.OverlapSphere(adjustedCheckPos, 0.4f))
                            {
                                if (col.transform.root.GetComponent<ConveyorTrigger>() != null)
                                {
                                    pooledInt = 1;
                                    if (pooledInt > messagePriority)
                                    {
                                        messagePriority = pooledInt;
                                        errorMessage = "Doesn't interact with conveyors";
                                    }
                                    foundCol = true;
                                    redTint = false;
                                }
                            }
                            if (!foundCol)
                            {
                                givenGhost.transform.position = getPointObject.transform.position;
                                givenGhost.transform.rotation = getPointObject.transform.rotation;
                                turnOnGO = getPointObject;
                            }
                        }
                        else
                        {
                            pooledInt = 1;
                            if (pooledInt > messagePriority)
                            {
                                messagePriority = pooledInt;
                                errorMessage = "Can't build here.";
                            }
                            redTint = false;
                        }
                    }
                    else
                    {
                        pooledInt = 1;
                        if (pooledInt > messagePriority)
                        {
                            messagePriority = pooledInt;
                            errorMessage = "Can't build here.";
                        }
                        redTint = false;
                    }
                }
                else
                {
                    pooledInt = 1;
                    if (pooledInt > messagePriority)
                    {
                        messagePriority = pooledInt;
                        errorMessage = "Can't build here.";
                    }
                    redTint = false;
                }
            }
            else
            {
                pooledInt = 2;
                if (pooledInt > messagePriority)
                {
                    messagePriority = pooledInt;
                    errorMessage = "Must be built on Claw Track.";
                }
            }
        }

        //GREENHOUSE GHOST THAT CLICKS THE FARM & THEN ACTIVATES THE GREENHOUSE
        if (givenGhost._isGreenHouse)
        {
            // The greenhouse ghost can only snap to a farm's attached greenhouse that is currently
            // inactive. The farm is found on the root of the object hit by the selection ray.
            RaycastHit ghostHit;
            Ray wallCheckRay = _myCam.ScreenPointToRay(Input.mousePosition);
            bool snapSuccess = false;
            if (Physics.Raycast(wallCheckRay, out ghostHit, 10000, _selectionRaycast))
            {
                Farm findFarm = ghostHit.transform.root.GetComponent<Farm>();
                if (findFarm != null)
                {
                    if (findFarm._attachedGreenhouse != null)
                    {
                        if (!findFarm._attachedGreenhouse.gameObject.activeSelf)
                        {
                            givenGhost.transform.position = findFarm._attachedGreenhouse.transform.position;
                            // The ghost's rotation is copied onto the hidden greenhouse before
                            // being read back. This way the greenhouse that gets turned on keeps
                            // whatever rotation the ghost had, while the ghost moves to the
                            // greenhouse's position.
                            findFarm._attachedGreenhouse.transform.rotation = givenGhost.transform.rotation;
                            givenGhost.transform.rotation = findFarm._attachedGreenhouse.transform.rotation;
                            snapSuccess = true;
                            turnOnGO = findFarm._attachedGreenhouse.gameObject;
                        }
                    }
                }
            }
            if (!snapSuccess)
            {
                // In the fallback, a ground hit counts only when its root object is named
                // "Ground". The first farm within radius 2 that has an inactive greenhouse is
                // used, and the break stops the search there.
                if (Physics.Raycast(wallCheckRay, out ghostHit, 10000, _groundMask) && ghostHit.transform.root.name == "Ground")
                {
                    foreach (Collider col in Physics.OverlapSphere(ghostHit.point, 2, _selectionRaycast))
                    {
                        Farm findFarm = col.transform.root.GetComponent<Farm>();
                        if (findFarm != null)
                        {
                            if (findFarm._attachedGreenhouse != null)
                            {
                                if (!findFarm._attachedGreenhouse.gameObject.activeSelf)
                                {
                                    givenGhost.transform.position = findFarm._attachedGreenhouse.transform.position;
                                    findFarm._attachedGreenhouse.transform.rotation = givenGhost.transform.rotation;
                                    givenGhost.transform.rotation = findFarm._attachedGreenhouse.transform.rotation;
                                    snapSuccess = true;
                                    turnOnGO = findFarm._attachedGreenhouse.gameObject;
                                    break;
                                }
                            }
                        }
                    }
                }

                // If neither snap worked, priority 2 is reported unless a priority of 2 or more is
                // already recorded.
                if (!snapSuccess)
                {
                    if (messagePriority < 2)
                    {
                        errorMessage = "Can't build here.";
                        messagePriority = 2;
                    }
                    redTint = false;
                }
            }
        }
        // The truck track claw has to be placed on an object whose PlayerSelectionAndHover type is
        // "PitStop". The TruckTrack on that object's second child leads through
        // _positionSetterForClawTrack to the track that positions the claw, and that track must
        // not have a claw track yet.
        if (givenGhost._isTruckTrackClaw)
        {
            RaycastHit ghostHit;
            Ray wallCheckRay = _myCam.ScreenPointToRay(Input.mousePosition);

            bool snapSuccess = false;

            if (Physics.Raycast(wallCheckRay, out ghostHit, 10000, _selectionRaycast))
            {
                PlayerSelectionAndHover findBuildingRKClaw = ghostHit.transform.root.GetComponent<PlayerSelectionAndHover>();
                if (findBuildingRKClaw != null && findBuildingRKClaw._myObjectType == "PitStop")
                {
                    TruckTrack findTruckTrack = findBuildingRKClaw.transform.GetChild(1).GetComponent<TruckTrack>();
                    if (findTruckTrack != null)
                    {
                        findTruckTrack = findTruckTrack._positionSetterForClawTrack;

                        if (findTruckTrack != null)
                        {
                            if (findTruckTrack._currentClawTrackTrack == null)
                            {
                                //1. parent wire to it
                                //2. adjust rotation
                                //3. tilt down
                                //4. reparent
                                //5. adjust position

                                givenGhost.transform.SetParent(findTruckTrack.transform);

                                // While the ghost is parented, its local rotation is set relative
                                // to the track. Values 0 and 2 give 0 degrees and set
                                // _defaultOrientationClawTruckPitStop. Values 1 and 3 give 180
                                // degrees about z and clear the flag. Any other value leaves the
                                // previous local rotation and flag unchanged.
                                switch (_generalGhostRotationValue)
                                {
                                    case 0:
                                        givenGhost._defaultOrientationClawTruckPitStop = true;
                                        givenGhost.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                                        break;
                                    case 1:
                                        givenGhost._defaultOrientationClawTruckPitStop = false;
                                        givenGhost.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180f));
                                        break;
                                    case 2:
                                        givenGhost._defaultOrientationClawTruckPitStop = true;
                                        givenGhost.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                                        break;
                                    case 3:
                                        givenGhost._defaultOrientationClawTruckPitStop = false;
                                        givenGhost.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180f));
                                        break;
                                }

                                // The tilt is applied about the ghost's own right axis after the
                                // local rotation, so the order of these two steps decides the
                                // final orientation.
                                givenGhost.transform.RotateAround(givenGhost.transform.position, givenGhost.transform.right, 90);

                                // SetParent with no second argument keeps the world rotation just
                                // built. Only after that is the ghost moved onto the track's
                                // position.
                                givenGhost.transform.SetParent(null);

                                givenGhost.transform.position = findTruckTrack.transform.position;

                                snapSuccess = true;
                            }
                        }
                    }
                }
            }

            // A failed snap reports priority 2 unless a priority of 2 or more is already recorded.
            if (!snapSuccess)
            {
                if (messagePriority < 2)
                {
                    errorMessage = "Can't build here.";
                    messagePriority = 2;
                }
                redTint = false;
            }
        }
        // Tunnel checks run only when no message has been set yet, so every earlier error takes
        // precedence. BuildPositionValidTunnel writes straight into errorMessage, and later steps
        // in this block continue only while it stays empty.
        if (givenGhost._isTrainTunnelEntrance && errorMessage == string.Empty)
        {
            // This looks for a track in front of the ghost on _shouldRenderMinecartTrackMask. The
            // result is only read after the position and zone checks pass.
            GameObject checkAttempt = givenGhost.GetComponent<GhostTrackInfo>().TestFrontCollisionGetGO(_shouldRenderMinecartTrackMask, true, null, null);

            //tunnels
            if (!givenGhost.BuildPositionValidTunnel(out errorMessage))
            {
                messagePriority = 2;
            }
            // ZoneCheck is given the number of live entrances, which is the registered count minus
            // those waiting in the remove dictionary. For example, 5 registered with 2 pending
            // removal gives 3.
            if (errorMessage == string.Empty && !givenGhost.ZoneCheck<BigTrainTunnelEntrance>(Camera.main.transform.GetComponent<TrainTunnelEntranceManager>()._trainDict.Count - Camera.main.transform.GetComponent<TrainTunnelEntranceManager>()._removeTrainDict.Count))
            {
                messagePriority = 2;
                errorMessage = "Must have another entrance in proximity.";
            }

            if (checkAttempt != null && errorMessage == string.Empty)
            {
                Track checkConnect = checkAttempt.transform.GetComponent<Track>();
                // For train tunnels, the track in front must be of type 2. Entrances refuse to
                // join when ConnectedEntranceOrExitStart returns 1.
                if (checkConnect != null && checkConnect._trackTypeInt == 2 && checkConnect.ShouldConnect(checkConnect, givenGhost._frontArrowStandin) && checkConnect.ConnectedEntranceOrExitStart() == 1)
                {
                    messagePriority = 2;
                    errorMessage = "Can't connect two tunnel entrances.";
                }
            }
        }
        // Exits skip the proximity zone check, and they refuse a join when
        // ConnectedEntranceOrExitStart returns 2.
        if (givenGhost._isTrainTunnelExit && errorMessage == string.Empty)
        {
            GameObject checkAttempt = givenGhost.GetComponent<GhostTrackInfo>().TestFrontCollisionGetGO(_shouldRenderMinecartTrackMask, true, null, null);

            //tunnels
            if (!givenGhost.BuildPositionValidTunnel(out errorMessage))
            {
                messagePriority = 2;
            }

            if (checkAttempt != null && errorMessage == string.Empty)
            {
                Track checkConnect = checkAttempt.transform.GetComponent<Track>();
                if (checkConnect != null && checkConnect._trackTypeInt == 2 && checkConnect.ShouldConnect(checkConnect, givenGhost._frontArrowStandin) && checkConnect.ConnectedEntranceOrExitStart() == 2)
                {
                    messagePriority = 2;
                    errorMessage = "Can't connect two tunnel exits.";
                }
            }
        }
        // Truck tunnel entrances repeat the train entrance checks, but use the truck manager's
        // counts and require track type 1.
        if (givenGhost._isTruckTunnelEntrance && errorMessage == string.Empty && errorMessage == string.Empty)
        {
            GameObject checkAttempt = givenGhost.GetComponent<GhostTrackInfo>().TestFrontCollisionGetGO(_shouldRenderMinecartTrackMask, true, null, null);

            //tunnels
            if (!givenGhost.BuildPositionValidTunnel(out errorMessage))
            {
                messagePriority = 2;
            }
            if (errorMessage == string.Empty && !givenGhost.ZoneCheck<TruckTunnelEntrance>(Camera.main.transform.GetComponent<TruckTunnelEntranceManager>()._trainDict.Count - Camera.main.transform.GetComponent<TruckTunnelEntranceManager>()._removeTrainDict.Count))
            {
                messagePriority = 2;
                errorMessage = "Must have another entrance in proximity.";
            }

            if (checkAttempt != null && errorMessage == string.Empty)
            {
                Track checkConnect = checkAttempt.transform.GetComponent<Track>();
                if (checkConnect != null && checkConnect._trackTypeInt == 1 && checkConnect.ShouldConnect(checkConnect, givenGhost._frontArrowStandin) && checkConnect.ConnectedEntranceOrExitStart() == 1)
                {
                    messagePriority = 2;
                    errorMessage = "Can't connect two tunnel entrances.";
                }
            }
        }
        // Truck tunnel exits repeat the train exit checks on track type 1.
        if (givenGhost._isTruckTunnelExit && errorMessage == string.Empty)
        {
            GameObject checkAttempt = givenGhost.GetComponent<GhostTrackInfo>().TestFrontCollisionGetGO(_shouldRenderMinecartTrackMask, true, null, null);

            if (!givenGhost.BuildPositionValidTunnel(out errorMessage))
            {
                messagePriority = 2;
            }

            if (checkAttempt != null && errorMessage == string.Empty)
            {
                Track checkConnect = checkAttempt.transform.GetComponent<Track>();
                if (checkConnect != null && checkConnect._trackTypeInt == 1 && checkConnect.ShouldConnect(checkConnect, givenGhost._frontArrowStandin) && checkConnect.ConnectedEntranceOrExitStart() == 2)
                {
                    messagePriority = 2;
                    errorMessage = "Can't connect two tunnel exits.";
                }
            }
        }

        // A mining rig snaps to any Resource whose item type is not "Crude Oil".
        if (givenGhost._isMiningRigGhost)
        {
            RaycastHit ghostHit;
            Ray wallCheckRay = _myCam.ScreenPointToRay(Input.mousePosition);
            bool snapSuccess = false;

            if (Physics.Raycast(wallCheckRay, out ghostHit, 10000, _selectionRaycast))
            {
                // The component is read from the hit object itself, not from its root, so the
                // Resource must be on the collider's own object.
                Resource findResource = ghostHit.transform.GetComponent<Resource>();
                if (findResource != null && findResource._singleItemType != "Crude Oil")
                {
                    snapSuccess = true;
                    givenGhost.transform.position = findResource.transform.position;
                }
            }
            if (!snapSuccess)
            {
                if (Physics.Raycast(wallCheckRay, out ghostHit, 10000, _groundMask) && ghostHit.transform.root.name == "Ground")
                {
                    // There is no break in this loop. With several resources within radius 2, the
                    // ghost ends up on the last match the overlap returns.
                    foreach (Collider col in Physics.OverlapSphere(ghostHit.point, 2, _selectionRaycast))
                    {
                        Resource findResource = col.transform.GetComponent<Resource>();
                        if (findResource != null && findResource._singleItemType != "Crude Oil")
                        {
                            snapSuccess = true;
                            givenGhost.transform.position = findResource.transform.position;
                        }
                    }
                }

                // Failing both snaps reports priority 2 unless a priority of 2 or more is already
                // recorded.
                if (!snapSuccess)
                {
                    if (messagePriority < 2)
                    {
                        errorMessage = "Can't build here.";
                        messagePriority = 2;
                    }
                    redTint = false;
                }
            }
        }

        // The oil rig mirrors the mining rig but accepts only "Crude Oil" resources, including the
        // direct-hit and last-match-wins fallback behaviour.
        if (givenGhost._isOilRigGhost)
        {
            RaycastHit ghostHit;
            Ray wallCheckRay = _myCam.ScreenPointToRay(Input.mousePosition);
            bool snapSuccess = false;

            if (Physics.Raycast(wallCheckRay, out ghostHit, 10000, _selectionRaycast))
            {
                Resource findResource = ghostHit.transform.GetComponent<Resource>();
                if (findResource != null && findResource._singleItemType == "Crude Oil")
                {
                    snapSuccess = true;
                    givenGhost.transform.position = findResource.transform.position;
                }
            }
            if (!snapSuccess)
            {
                if (Physics.Raycast(wallCheckRay, out ghostHit, 10000, _groundMask) && ghostHit.transform.root.name == "Ground")
                {
                    foreach (Collider col in Physics.OverlapSphere(ghostHit.point, 2, _selectionRaycast))
                    {
                        Resource findResource = col.transform.GetComponent<Resource>();
                        if (findResource != null && findResource._singleItemType == "Crude Oil")
                        {
                            snapSuccess = true;
                            givenGhost.transform.position = findResource.transform.position;
                        }
                    }
                }

                if (!snapSuccess)
                {
                    if (messagePriority < 2)
                    {
                        errorMessage = "Can't build here.";
                        messagePriority = 2;
                    }
                    redTint = false;
                }
            }
        }

        // The box maker's result only changes its power wiring: inside a factory the wire nub is
        // hidden and the flag cleared, and outside both are turned on. It sets no message.
        if (givenGhost._isBoxMakerGhost)
        {
            if (givenGhost.CheckInsideFactory())
            {
                givenGhost._myPowerWiresActive = false;
                givenGhost._myPowerWireNub.gameObject.SetActive(false);
            }
            else
            {
                givenGhost._myPowerWiresActive = true;
                givenGhost._myPowerWireNub.gameObject.SetActive(true);
            }
        }
        if (givenGhost._requiresCollisionTest)
        {
            // The collision result is combined with redTint. When the reported priority beats the
            // current one, priority 2 is stored whatever value was reported. For example, a
            // reported 3 is stored as 2, and a reported 0 against -1 is also stored as 2.
            redTint = givenGhost.TestCollisionSingle(givenGhost._myCollisionTestMaskGeneral, out pooledVec2Stringer, out pooledInt) && redTint;
            if (pooledInt > messagePriority)
            {
                messagePriority = 2;
                errorMessage = pooledVec2Stringer;
            }
        }
        if (givenGhost._isPowerPole)
        {
            // More than 20 connections fails, so 20 is still accepted and 21 is refused. This
            // assignment replaces any earlier message.
            if (givenGhost.GetPowerPoleNumber() > 20)
            {
                errorMessage = "Too many power pole connections.";
                messagePriority = 2;
            }
        }
        if (givenGhost._setWaterPipeEdgeForMe)
        {
            // This step only updates the ghost's water pipe edge and reports nothing.
            givenGhost.SetWaterPipeEdgeBuilding();
        }

        if (givenGhost._isRocketGhost)
        {
            // Rocket pads need another one in proximity, counted as registered containers minus
            // those pending removal. This assignment replaces any earlier message.
            if (!givenGhost.ZoneCheck<RocketContainer>(Camera.main.transform.GetComponent<RocketManager>()._rocketContainerDict.Count - Camera.main.transform.GetComponent<RocketManager>()._rocketContainerRemoveDict.Count))
            {
                errorMessage = "Must have another Rocket Launchpad in proximity.";
                messagePriority = 2;
            }
        }
        if (givenGhost._isResearchDomeGhost)
        {
            // Research domes follow the same live-count proximity rule as rocket pads, and also
            // overwrite any earlier message.
            if (!givenGhost.ZoneCheck<ResearchDome>(Camera.main.transform.GetComponent<ResearchDomeManager>()._domeDict.Count - Camera.main.transform.GetComponent<ResearchDomeManager>()._removeDomeDict.Count))
            {
                errorMessage = "Must have another Research Dome in proximity.";
                messagePriority = 2;
            }
        }

        // The return value depends only on whether a message was set. A priority set without a
        // message would not make it true.
        return errorMessage != string.Empty;
    }

    /// <summary>
    /// Hides the ghost from the last use and forgets it. When no ghost is held, only the drag
    /// points are reset.
    /// </summary>
    public void DisableLastUsedGhost()
    {
        // Both drag endpoints go back to zero before the ghost is checked, so they are cleared
        // even when _lastUsedGhost is null.
        _mcDragA = Vector3.zero;
        _mcDragB = Vector3.zero;
        if (_lastUsedGhost != null)
        {
            if (_lastUsedGhost._exchangeGhost != null)
            {
                // The exchange ghost is hidden first, but only when one is set on the ghost.
                _lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
            }
            _lastUsedGhost.gameObject.SetActive(false);
            // The drag ghosts are disabled after the main ghost is deactivated.
            _lastUsedGhost.DisableMyDragGhosts();
        }
        _lastUsedGhost = null;
    }
}
