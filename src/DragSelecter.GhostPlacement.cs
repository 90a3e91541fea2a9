/*
 * Moves a building ghost with the mouse on each call, turns it on key presses, snaps it to the
 * ground grid, colours it by CanPlaceGhostGeneral's result and builds it on a click. Building goes
 * through PlayerSpawnGhost. It either instantiates the ghost's prefab or activates an existing
 * swap object, then charges money, records the built object's instance ID and wires up claw
 * stations, truck claws or doors. Door placement swaps each wall found near a computed probe point
 * for its door counterpart. CreateDoorForLoadNoCombine repeats that swap without recombining the
 * main building mesh and returns the combiners it touched. The calls share the rotation step and
 * key latch, the power pole tether flag and point, and the recently built cache.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public partial class DragSelecter: MonoBehaviour
{
    /// <summary>
    /// Reads the mouse ray and the RotateObject axis on each call, so it must run every frame a
    /// ghost is shown. When the ray misses the ground mask, only the rotation is updated.
    /// </summary>
    public void GhostPlacementGeneral(GhostTrackInfo givenGhost)
    {
        RaycastHit hitInfo;
        Ray ray = _myCam.ScreenPointToRay(Input.mousePosition);

        // Power poles turn in eight 45° steps and other ghosts in four 90° steps. Both use the
        // same _generalGhostRotationValue and _pressedRotate.
        if (givenGhost._isPowerPole)
        {
            if(Input.GetAxisRaw("RotateObject") > 0.0001f)
            {
                // The latch makes a held key count once. The step advances on the first frame the
                // axis is positive, and again only after a frame with the axis at zero or below
                // has reset _pressedRotate.
                if (!_pressedRotate)
                {
                    _pressedRotate = true;
                    _generalGhostRotationValue += 1;
                    // Wraps after the eighth step, e.g. 7 + 1 = 8 goes back to 0, the 0° case.
                    if (_generalGhostRotationValue > 7)
                        _generalGhostRotationValue = 0;
                }
            }
            else
            {
                _pressedRotate = false;
            }

            // The step index maps to a Y rotation of step × 45°, e.g. step 3 gives 135°.
            switch (_generalGhostRotationValue)
            {
                case 0:
                    givenGhost.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    break;
                case 1:
                    givenGhost.transform.rotation = Quaternion.Euler(new Vector3(0, 45, 0));
                    break;
                case 2:
                    givenGhost.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
                    break;
                case 3:
                    givenGhost.transform.rotation = Quaternion.Euler(new Vector3(0, 135, 0));
                    break;
                case 4:
                    givenGhost.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                    break;
                case 5:
                    givenGhost.transform.rotation = Quaternion.Euler(new Vector3(0, 225, 0));
                    break;
                case 6:
                    givenGhost.transform.rotation = Quaternion.Euler(new Vector3(0, 270, 0));
                    break;
                case 7:
                    givenGhost.transform.rotation = Quaternion.Euler(new Vector3(0, 315, 0));
                    break;
            }
        }
        else
        {
            if (Input.GetAxisRaw("RotateObject") > 0.0001f)
            {
                if (!_pressedRotate)
                {
                    _pressedRotate = true;
                    _generalGhostRotationValue += 1;
                    // Only four steps here. A value of 4 to 7 left over from pole mode matches no
                    // case below, so the ghost keeps its rotation until the next press; e.g. 5 + 1
                    // = 6 then wraps to 0.
                    if (_generalGhostRotationValue > 3)
                        _generalGhostRotationValue = 0;
                }
            }
            else
            {
                _pressedRotate = false;
            }

            switch (_generalGhostRotationValue)
            {
                case 0:
                    givenGhost.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    break;
                case 1:
                    givenGhost.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
                    break;
                case 2:
                    givenGhost.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                    break;
                case 3:
                    givenGhost.transform.rotation = Quaternion.Euler(new Vector3(0, 270, 0));
                    break;
            }
        }

        //Raycast handling. Main reason for putting before if statement is it's a way of finding the ground without referencing
        //a terrain.
        if (Physics.Raycast(ray, out hitInfo, 10000, _groundMask))
        {
            // Cleared first so a stale message is not kept; CanPlaceGhostGeneral's error
            // overwrites it below.
            _cursorSetter._attemptBuildingErrorKey = string.Empty;
            // Vector3.Angle gives the unsigned angle between the ghost's right axis and world
            // right. Near 0° or 180° the footprint lines up with world X and Z, so the X and Z
            // grid sizes are passed as they are. Otherwise they are swapped, e.g. a 3 by 1 ghost
            // turned 90° snaps as 1 by 3.
            float tempDotProd = Vector3.Angle(givenGhost.transform.right, Vector3.right);
            if (tempDotProd < 3 || tempDotProd > 357 || (tempDotProd > 177 && tempDotProd < 183)) //3 degrees leniency
            {
                givenGhost.transform.position = ConvertToNbyNGrid(hitInfo.point, givenGhost._gridSizeX, givenGhost._gridSizeZ);
            }
            else
            {
                givenGhost.transform.position = ConvertToNbyNGrid(hitInfo.point, givenGhost._gridSizeZ, givenGhost._gridSizeX);
            }
            //This is a fix for large containers so they are centred on a single cursor.
            if (givenGhost._isLargeContainer)
            {
                // Shifts the snapped position half a unit back on both X and Z.
                givenGhost.transform.position -= new Vector3(0.5f, 0, 0.5f);
            }
            // Height is pinned to -0.5 whatever the hit point's Y, so uneven ground does not raise
            // the ghost.
            givenGhost.transform.position = new Vector3(givenGhost.transform.position.x, -0.5f, givenGhost.transform.position.z);
            
            if(givenGhost._isPowerPole && _currentlyTetheringPowerPole)
            {
                // While a pole is tethered, this replaces the snapped position with a point worked
                // out from the last pole's tether point, the cursor hit and 9. The container shift
                // and the pinned height above no longer apply to it.
                givenGhost.transform.position = GridPointClosestToPoint(_powerPoleTetherPoint, hitInfo.point, 9);
            }

            string tempErrorString = string.Empty;
            int tempInt = 0;
            GameObject tempGhostSwapObject = null;
            GameObject tempAffectedBuilding = null;

            // The out values carry the error message, a swap object to activate instead of
            // instantiating, and the building the placement affects.
            bool tempCanPlace = CanPlaceGhostGeneral(givenGhost, out tempErrorString, out tempInt, out tempGhostSwapObject, out tempAffectedBuilding);
            _cursorSetter._attemptBuildingErrorKey = tempErrorString;
            // The cursor shows the ghost's price whether or not placement goes ahead.
            _cursorSetter._attemptBuildingCost = givenGhost._price;

            if (givenGhost._hasPowerPole)
            {
                // Wire previews are refreshed after the final position is set, so they follow the
                // ghost.
                givenGhost.UpdateWireRenderers();
            }

            // A true result from CanPlaceGhostGeneral leads to the red ghost, where a click only
            // plays the can't-do clip. A false result leads to the green branches below, which can
            // build.
            if (tempCanPlace)
            {
                //Don't play the cant place sound is there isn't even a canBuild attempt.
                if (Input.GetButtonDown("Mouse 1") && !Camera.main.transform.GetComponent<RtsCameraMouse>()._orbitting
                    && EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject())
                {
                    Camera.main.transform.GetComponent<CameraOrientedSoundEffects>().PlayCantDoClip();
                }
                givenGhost.TurnColor(_redGhostColor);
            }
            else
            {
                // Ghosts flagged _requiresTurnOnGo can only be built by activating an existing
                // object. With no swap object found they stay red, with a fixed message replacing
                // CanPlaceGhostGeneral's.
                if (givenGhost._requiresTurnOnGo)
                {
                    if (tempGhostSwapObject == null)
                    {
                        givenGhost.TurnColor(_redGhostColor);
                        _cursorSetter._attemptBuildingErrorKey = "Can't build here.";
                    }
                    else
                    {
                        givenGhost.TurnColor(_greenGhostColor);
                        // A click builds only on the frame the button goes down, while the camera
                        // is not orbiting, no UI object holds selection and the pointer is not
                        // over UI.
                        if (Input.GetButtonDown("Mouse 1") && !Camera.main.transform.GetComponent<RtsCameraMouse>()._orbitting
                            && EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject())
                        {
                            // The swap object is activated in place rather than a prefab being
                            // instantiated.
                            PlayerSpawnGhost(givenGhost, tempGhostSwapObject, tempAffectedBuilding);
                        }
                    }
                }
                else
                {
                    givenGhost.TurnColor(_greenGhostColor);
                    if (Input.GetButtonDown("Mouse 1") && !Camera.main.transform.GetComponent<RtsCameraMouse>()._orbitting
                        && EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject())
                    {
                        // Here the swap object may be null, in which case PlayerSpawnGhost
                        // instantiates the ghost's prefab.
                        PlayerSpawnGhost(givenGhost, tempGhostSwapObject, tempAffectedBuilding);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Repeats the door swap of PlayerSpawnGhost's door branch for a wall being loaded, but does
    /// not combine the main building mesh. The caller gets every BuildingMeshCombiner touched so it
    /// can combine them, and the same combiner may appear more than once.
    /// </summary>
    public List<BuildingMeshCombiner> CreateDoorForLoadNoCombine(GameObject affectedObject)
    {
        List<BuildingMeshCombiner> tempMeshCombiners = new List<BuildingMeshCombiner>();
        WallTag tempWallTag = affectedObject.transform.GetComponent<WallTag>();
        if (tempWallTag != null)
        {
            Vector3 tempOffset = Vector3.zero;
            // The probe point sits 1.5 units along the wall's local up axis, in the negative
            // direction for outside walls.
            if (tempWallTag._isOutside)
            {
                tempOffset -= (tempWallTag.transform.up * 1.5f);
            }
            else
            {
                tempOffset += (tempWallTag.transform.up * 1.5f);
            }

            // Top walls probe 4.5 units above the wall, others 1.5 units. For example, a lower
            // inside wall at (10, 0, 4) whose up axis points along +X probes (11.5, 1.5, 4).
            if (tempWallTag._isTop)
            {
                tempOffset += (Vector3.up * 4.5f);
            }
            else
            {
                tempOffset += (Vector3.up * 1.5f);
            }

            Vector3 tempVec = tempWallTag.transform.position + tempOffset;
            // A 0.3 radius sphere picks up every collider near the probe, and each one with a
            // non-door WallTag is swapped for its door.
            Collider[] tempColliders = Physics.OverlapSphere(tempVec, 0.3f);
            foreach (Collider tempCollider in tempColliders)
            {
                WallTag tempOtherTag = tempCollider.transform.GetComponent<WallTag>();
                if (tempOtherTag != null)
                {
                    if (!tempOtherTag._isDoor)
                    {
                        if (!tempOtherTag.GetComponent<WallTag>()._isTop) //Only build doors on the lower buildings to make it cooler
                            tempOtherTag.transform.root.GetComponent<BuildingMeshCombiner>()._myBuilding._hasDoor = true;
                        FactoryBuilding.IntCoordinates3 intCoordinate3;
                        intCoordinate3 = new FactoryBuilding.IntCoordinates3();
                        // Door locations are keyed by the probe point in hundredths, rounded to
                        // integers, e.g. 11.5 becomes 1150, so float noise below that size does
                        // not create separate keys.
                        intCoordinate3.x = Mathf.RoundToInt(tempVec.x * 100);
                        intCoordinate3.y = Mathf.RoundToInt(tempVec.y * 100);
                        intCoordinate3.z = Mathf.RoundToInt(tempVec.z * 100);
                        // The check keeps Add from throwing when the same location is recorded
                        // twice.
                        if (!tempOtherTag.transform.root.GetComponent<BuildingMeshCombiner>()._myBuilding._doorLocations.ContainsKey(intCoordinate3))
                        {
                            tempOtherTag.transform.root.GetComponent<BuildingMeshCombiner>()._myBuilding._doorLocations.Add(intCoordinate3, 0);
                        }
                        Transform tempWallTagDoorObject = tempOtherTag._doorCounterPart.transform;
                        tempWallTagDoorObject.SetParent(null);

                        // The root must be read before the wall is unparented, because afterwards
                        // the wall would be its own root.
                        Transform tempTransformParent = tempOtherTag.transform.root;
                        tempOtherTag.transform.SetParent(null);

                        // The door takes the wall's place under the building root. The wall is
                        // hidden and left detached, so it no longer sits under that root.
                        tempWallTagDoorObject.SetParent(tempTransformParent);
                        tempWallTagDoorObject.gameObject.SetActive(true);

                        tempOtherTag.transform.gameObject.SetActive(false);

                        if (tempOtherTag._doorCounterPart.GetComponent<WallTag>()._shadowGroundInstance != null)
                        {
                            // The door's ground shadow is detached, shown and added to the door's
                            // building through AddMesh with true.
                            tempOtherTag._doorCounterPart.GetComponent<WallTag>()._shadowGroundInstance.transform.SetParent(null);
                            tempOtherTag._doorCounterPart.GetComponent<WallTag>()._shadowGroundInstance.gameObject.SetActive(true);

                            tempOtherTag._doorCounterPart.transform.root.GetComponent<BuildingMeshCombiner>()._myBuilding.AddMesh(
                                tempOtherTag._doorCounterPart.GetComponent<WallTag>()._shadowGroundInstance.transform, true);
                        }

                        tempMeshCombiners.Add(tempTransformParent.GetComponent<BuildingMeshCombiner>());

                        // Only lower inside walls swap their edge piece. The default edge is
                        // detached and hidden, the door edge goes under the same root, and that
                        // root's mesh is combined here at once.
                        if (!tempOtherTag._isOutside && !tempOtherTag._isTop)
                        {
                            Transform tempTransformEdgeParent = tempOtherTag._defaultEdge.transform.root;

                            tempOtherTag._defaultEdge.transform.SetParent(null);
                            tempOtherTag._defaultEdge.gameObject.SetActive(false);

                            tempOtherTag._doorEdge.transform.SetParent(tempTransformEdgeParent);
                            tempOtherTag._doorEdge.gameObject.SetActive(true);
                            tempTransformEdgeParent.GetComponent<BuildingMeshCombiner>().CombineMesh();
                            tempMeshCombiners.Add(tempTransformEdgeParent.GetComponent<BuildingMeshCombiner>());

                        }
                    }
                }
            }
        }
        return tempMeshCombiners;
    }

    /// <summary>
    /// Plays the build clip and, for ghosts flagged to charge on creation, subtracts the price and
    /// clears _doingMonthlyCharge. The flagged follow-up steps assume their inputs exist: claw
    /// stations need turnOnGO and affectedObject, truck claws need the instantiated object, and
    /// doors need affectedObject.
    /// </summary>
    public void PlayerSpawnGhost(GhostTrackInfo givenGhost, GameObject turnOnGO, GameObject affectedObject)
    {
        Camera.main.transform.GetComponent<CameraOrientedSoundEffects>().PlayBuildClip(givenGhost._buildClipSoundSize);
        if (givenGhost._chargesPlayerOnGhostCreation)
        {
            _playerMoney._doingMonthlyCharge = false;
            _playerMoney._money -= givenGhost._price;
        }
        GameObject tempGO = null;
        if (turnOnGO == null)
        {
            // A ghost with no prefab and no swap object builds nothing, yet the clip has played
            // and any price has been charged.
            if (givenGhost._prefabReference != null)
            {
                // Placing a power pole starts tethering, with the tether point at the new pole's X
                // and Z and Y set to 0. GhostPlacementGeneral then places the next pole relative
                // to it.
                if(_currentlySelectedObject == "PowerPole")
                {
                    _currentlyTetheringPowerPole = true;
                    _powerPoleTetherPoint = new Vector3(givenGhost.transform.position.x, 0, givenGhost.transform.position.z);
                }
                tempGO = Instantiate(givenGhost._prefabReference, givenGhost.transform.position, givenGhost.transform.rotation);
                tempGO.gameObject.SetActive(true);
            }
        }
        else
        {
            // An existing swap object is shown as it is, keeping its own position and rotation
            // rather than the ghost's.
            turnOnGO.gameObject.SetActive(true);
        }

        if(turnOnGO != null)
        {
            // The cache holds the built object's transform instance ID as a string. Only one of
            // turnOnGO and tempGO can be set, so at most one of these assignments runs.
            _recentlyBuiltObjectCache = turnOnGO.transform.GetInstanceID().ToString();
        }
        if (tempGO != null)
        {
            _recentlyBuiltObjectCache = tempGO.transform.GetInstanceID().ToString();
        }


        if (givenGhost._isClawTrainPickupStation)
        {
            //Hook up the pickup station to the claw track.
            affectedObject.GetComponent<ClawTrack>().SetOnPickupStationAtPoint(turnOnGO.transform.position, true);
        }

        if (givenGhost._isClawTrainPutdownStation)
        {
            //Hook up the put down station to the claw track.
            affectedObject.GetComponent<ClawTrack>().SetOnPutdownStationAtPoint(turnOnGO.transform.position, true);
        }

        //This will either exist on the claw pick up part, or the claw put down part.
        if (givenGhost._isTruckTrackClaw)
        {
            // The truck claw's collection root takes the ghost's default orientation.
            tempGO.transform.root.GetComponent<ClawTrackCollection>()._defaultOrientation = givenGhost._defaultOrientationClawTruckPitStop;
        }

        if (givenGhost._isDoorGhost)
        {
            // Uses the same probe and swap as CreateDoorForLoadNoCombine, except that the building
            // mesh is recombined at once and outside walls also drop water pipe links.
            WallTag tempWallTag = affectedObject.transform.GetComponent<WallTag>();
            if (tempWallTag != null && !tempWallTag._isDoor)
            {
                Vector3 tempOffset = Vector3.zero;
                if (tempWallTag._isOutside)
                {
                    tempOffset -= (tempWallTag.transform.up * 1.5f);
                }
                else
                {
                    tempOffset += (tempWallTag.transform.up * 1.5f);
                }

                if (tempWallTag._isTop)
                {
                    tempOffset += (Vector3.up * 4.5f);
                }
                else
                {
                    tempOffset += (Vector3.up * 1.5f);
                }
                Vector3 tempVec = tempWallTag.transform.position + tempOffset;
                Collider[] tempColliders = Physics.OverlapSphere(tempWallTag.transform.position + tempOffset, 0.3f);
                foreach (Collider tempCollider in tempColliders)
                {
                    WallTag tempOtherTag = tempCollider.transform.GetComponent<WallTag>();
                    if (tempOtherTag != null)
                    {
                        if (!tempOtherTag._isDoor)
                        {
                            if (!tempOtherTag.GetComponent<WallTag>()._isTop) //Only build doors on the lower buildings to make it cooler
                                tempOtherTag.transform.root.GetComponent<BuildingMeshCombiner>()._myBuilding._hasDoor = true;
                            FactoryBuilding.IntCoordinates3 intCoordinate3;
                            intCoordinate3 = new FactoryBuilding.IntCoordinates3();
                            intCoordinate3.x = Mathf.RoundToInt(tempVec.x * 100);
                            intCoordinate3.y = Mathf.RoundToInt(tempVec.y * 100);
                            intCoordinate3.z = Mathf.RoundToInt(tempVec.z * 100);
                            if (!tempOtherTag.transform.root.GetComponent<BuildingMeshCombiner>()._myBuilding._doorLocations.ContainsKey(intCoordinate3))
                            {
                                tempOtherTag.transform.root.GetComponent<BuildingMeshCombiner>()._myBuilding._doorLocations.Add(intCoordinate3, 0);
                            }
                            Transform tempWallTagDoorObject = tempOtherTag._doorCounterPart.transform;
                            tempWallTagDoorObject.SetParent(null);

                            Transform tempTransformParent = tempOtherTag.transform.root; //Get building mesh combiner transform.
                            tempOtherTag.transform.SetParent(null); //Sets it to normal wall.

                            tempWallTagDoorObject.SetParent(tempTransformParent); //Sets it to active as door object
                            tempWallTagDoorObject.gameObject.SetActive(true);

                            tempOtherTag.transform.gameObject.SetActive(false); //Hides the now unparented normal wall

                            if (tempOtherTag._doorCounterPart.GetComponent<WallTag>()._shadowGroundInstance != null)
                            {
                                tempOtherTag._doorCounterPart.GetComponent<WallTag>()._shadowGroundInstance.transform.SetParent(null);
                                tempOtherTag._doorCounterPart.GetComponent<WallTag>()._shadowGroundInstance.gameObject.SetActive(true);

                                tempOtherTag._doorCounterPart.transform.root.GetComponent<BuildingMeshCombiner>()._myBuilding.AddMesh(
                                    tempOtherTag._doorCounterPart.GetComponent<WallTag>()._shadowGroundInstance.transform, true);
                            }
                            // The material read before combining is assigned back afterwards, so
                            // whatever CombineMesh leaves on the renderer is replaced by the
                            // building's earlier material.
                            Material tempMat = tempTransformParent.GetComponent<MeshRenderer>().material;
                            tempTransformParent.GetComponent<BuildingMeshCombiner>().CombineMesh();
                            tempTransformParent.GetComponent<MeshRenderer>().material = tempMat;

                            if (!tempOtherTag._isOutside && !tempOtherTag._isTop)
                            {
                                Transform tempTransformEdgeParent = tempOtherTag._defaultEdge.transform.root;

                                tempOtherTag._defaultEdge.transform.SetParent(null);
                                tempOtherTag._defaultEdge.gameObject.SetActive(false);

                                tempOtherTag._doorEdge.transform.SetParent(tempTransformEdgeParent);
                                tempOtherTag._doorEdge.gameObject.SetActive(true);
                                tempTransformEdgeParent.GetComponent<BuildingMeshCombiner>().CombineMesh();
                            }
                        }
                        // Runs for every WallTag in the sphere, including ones that are already
                        // doors.
                        if (tempOtherTag._isOutside)
                        {
                            List<WaterPipe> tempWaterPipeConnections = tempOtherTag.WaterPipesUsingMe();
                            
                            FactoryBuilding tempAffectedBuilding = null;

                            RaycastHit tempHit;
                            // Casts straight up from the wall with no distance limit or mask. The
                            // first hit must carry a PowerConsumer with at least one pipe.
                            Ray ray = new Ray(tempOtherTag.transform.position, Vector3.up);
                            if (Physics.Raycast(ray, out tempHit))
                            {
                                //This dirty hack removes the link from the power grid to the consumers added by the waterpipes.
                                foreach (WaterPipe tempConn in tempWaterPipeConnections)
                                {
                                    // Each pipe using this wall drops its link to that consumer's
                                    // first pipe.
                                    tempConn.RemovePipeFromSurrounding(tempHit.transform.GetComponent<PowerConsumer>()._myPipes[0]);
                                }
                            }
                        }
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// Searches a box centred on castPos, 0.96 units across on X and Z and 10 units tall, filtered
    /// by _selectionRaycast. Returns the first collider whose root holds a ClawTrack and sets
    /// hitPoint to castPos; otherwise returns null with hitPoint at zero.
    /// </summary>
    private ClawTrack FindClawTrackBoxCast(Vector3 castPos, out Vector3 hitPoint)
    {
        RaycastHit hitInfo;
        Ray ray = _myCam.ScreenPointToRay(Input.mousePosition);
        hitPoint = Vector3.zero;
        Collider[] tempColliders = Physics.OverlapBox(castPos, new Vector3(0.48f, 5, 0.48f), Quaternion.identity, _selectionRaycast);
        foreach (Collider tempCollider in tempColliders)
        {
            ClawTrack tempClawTrack = tempCollider.transform.root.GetComponent<ClawTrack>();
            if (tempClawTrack != null)
            {
                hitPoint = castPos;
                return tempClawTrack;
            }
        }
        return null;
    }

    /// <summary>
    /// Turns tethering of the next power pole to the last one placed on or off.
    /// </summary>
    public void SetPowerPoleTether(bool tether)
    {
        _currentlyTetheringPowerPole = tether;
    }

    /// <summary>
    /// Forgets the object just built, so hovering it shows the ghost again.
    /// </summary>
    public void ResetRecentlyBuiltObject()
    {
        // "none" is the empty value here; PlayerSpawnGhost replaces it with an instance ID string.
        _recentlyBuiltObjectCache = "none";
    }

    /// <summary>
    /// The instance ID of the object just built, as a string, or "none".
    /// </summary>
    public string GetRecentlyBuiltObjectCacheString()
    {
        return _recentlyBuiltObjectCache;
    }
}
