/*
 * Drives the per-frame input of a drag-based building tool. Update reads keys and the "Mouse 1"
 * button to cycle the building index, run a two-click drag that stretches a ghost from a snapped
 * start tile to the cursor, swap wall pieces for door pieces, and pick a factory whose interior
 * walls are hidden depending on the camera side. LateUpdate runs after it and reads the drag flag
 * that Update set this frame to decide what "Mouse 2" cancels. LateUpdate also toggles all-factory
 * interior viewing while Tab is held and keeps the last ghost hidden after a fresh build.
 * HighlightTiles, TurnOnTiles, Center and HalfExtents size a stretch ghost and flip tile state
 * inside a box spanned by two corners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public partial class DragSelecter : MonoBehaviour
{
    /// <summary>
    /// Holding Tab skips every step below for that frame, because the Tab branch always returns
    /// early.
    /// </summary>
    void Update()
    {
        // Cleared every frame and set again only by the drag branches below. LateUpdate reads it
        // in the same frame to choose between cancelling a drag and clearing the selection on
        // "Mouse 2".
        _currentlyDraggingObject = false;

        RaycastHit hit;
        Ray ray = _myCam.ScreenPointToRay(Input.mousePosition);

        // Cost and error key are cleared each frame, so the cursor shows them only while the build
        // block below writes them again.
        _cursorSetter._attemptBuildingCost = 0;
        _cursorSetter._attemptBuildingErrorKey = string.Empty;

        if(Input.GetKey(KeyCode.Tab))
        {
            // While Tab is held, the last ghost, its exchange ghost and its drag ghosts are hidden
            // once and the reference is dropped. Later Tab frames then go straight to the return.
            if(_lastUsedGhost != null)
            {
                if (_lastUsedGhost._exchangeGhost != null)
                {
                    _lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
                }
                _lastUsedGhost.gameObject.SetActive(false);
                _lastUsedGhost.DisableMyDragGhosts();
                _lastUsedGhost = null;
                
            }
            return;
        }

        // T flips the tiny-turn toggle and also ends any power pole tethering in progress.
        if (Input.GetKeyDown(KeyCode.T))
        {
            _toggledToTinyTurn = !_toggledToTinyTurn;
            if (_currentlyTetheringPowerPole)
            {
                _currentlyTetheringPowerPole = false;
            }
        }

        if(Input.GetKeyDown(KeyCode.I))
        {
            _buildingToCreate++;
            if(_buildingToCreate > 26)
            {
                _buildingToCreate = 0;
            }
        }

        if (Input.GetKeyDown(KeyCode.P))
        {
            _buildingToCreate--;
            if (_buildingToCreate < 0)
            {
                _buildingToCreate = 26;
            }
        }

        // _createBuilding is forced false before TotalSelectionBehavior, so the build block below
        // runs only if that call or a later one sets it again this frame.
        if (!_attempingBuild)
        {
            _createBuilding = false;
            TotalSelectionBehavior();
        }

        SelectionUpdateBehavior();

        BuildBehaviorFromString();
        SpawnWallPrefabSet();
        // The build block runs only while the camera is not orbiting; otherwise the stretch ghost
        // is hidden in the else branch.
        if (_createBuilding &&!Camera.main.transform.GetComponent<RtsCameraMouse>()._orbitting)
        {

            // Out targets for CanPlaceGhostGeneral; both GameObject outs go to the same local,
            // which is not read afterwards.
            string attemptBuild = string.Empty;
            int attemptCost = 0;
            GameObject emptyGO = null;
            bool tempBool = false;
            
            // _firstFrameMouseDown false means a drag has begun and awaits its closing click; true
            // means the first click is awaited. While dragging, the ghost is rechecked each frame,
            // turned green when the error key comes back empty and red otherwise, and its price is
            // shown at the cursor.
            if (_firstFrameMouseDown == false)
            {
                
                tempBool = CanPlaceGhostGeneral(_houseStretch.transform.GetComponent<GhostTrackInfo>(), out attemptBuild, out attemptCost, out emptyGO, out emptyGO);
                _cursorSetter._attemptBuildingErrorKey = attemptBuild;

                _cursorSetter._attemptBuildingCost = _houseStretch.transform.GetComponent<GhostTrackInfo>()._price;

                if (attemptBuild == string.Empty)
                {

                    _houseStretch.transform.GetComponent<GhostTrackInfo>().TurnColor(_greenGhostColor);
                }
                else
                {
                    
                    _houseStretch.transform.GetComponent<GhostTrackInfo>().TurnColor(_redGhostColor);
                }
            }

            // First click: a drag starts only if the ghost currently has no error key, and the
            // start corner is the snapped tile under the cursor.
            if(Input.GetButtonDown("Mouse 1") & _firstFrameMouseDown == true)
            {
                CanPlaceGhostGeneral(_houseStretch.transform.GetComponent<GhostTrackInfo>(), out attemptBuild, out attemptCost, out emptyGO, out emptyGO);
                if (attemptBuild == string.Empty & _firstFrameMouseDown == true)
                {
                    _currentlyDraggingObject = true;
                    _firstFrameMouseDown = false;

                    RaycastHit hitCheck;
                    Ray rayCheck = _myCam.ScreenPointToRay(Input.mousePosition);

                    if (Physics.Raycast(rayCheck, out hitCheck, 10000f, _tileMask))
                    {
                   
                        _startHitPosition = new Vector3(GridUnit(hitCheck.point.x, _pavementSize, true), hitCheck.point.y, GridUnit(hitCheck.point.z, _pavementSize, false));
                    }
                    else
                    {
                        // On a miss the drag start is undone and y is set to 1000. That is above
                        // the y < 10 limit checked when the drag ends, so such a corner can never
                        // produce a building.
                        _firstFrameMouseDown = true;
                        _startHitPosition = new Vector3(0f, 1000f, 0f);
                    }
                }
            }
            else if (_firstFrameMouseDown == false)
            {
                // Closing click: tempBool is CanPlaceGhostGeneral's return from the check at the
                // top of this block. When it is true, only the can't-do sound plays and the drag
                // stays open.
                if (Input.GetButtonDown("Mouse 1") && tempBool == true)
                {
                    Camera.main.transform.GetComponent<CameraOrientedSoundEffects>().PlayCantDoClip();
                }
                if (Input.GetButtonDown("Mouse 1") && tempBool == false)
                {
                    
                    _firstFrameMouseDown = true;
                    // The two counts are tiles per axis, taken from the cached bounds with integer
                    // division by 3. For example, east 12 and west 0 give 12/3+1 = 5, while a span
                    // of 10 gives 10/3+1 = 4.
                    EvaluateCanCreateBuildingFromFloor(_floorColCache, _floorColPlus1Cache, (int)(_eastXCache - _westXCache) / 3 + 1, (int)(_northZCache - _southZCache) / 3 + 1);

                    // Creation also needs no selected UI element, the pointer off the UI, and both
                    // corners below y 10, which rules out corners left by a missed raycast. The
                    // ghost is hidden whatever the outcome.
                    if (_canCreateBuilding && ((EventSystem.current.currentSelectedGameObject == null)) && !EventSystem.current.IsPointerOverGameObject() && _endHitPosition.y < 10 && _startHitPosition.y < 10)
                    { 
                        Camera.main.transform.GetComponent<CameraOrientedSoundEffects>().PlayBuildClip(3);
                        CreateBuildingFromColliders(true, false);
                    }
                    else if (_canCreateBuilding == false)
                    {
                        Camera.main.transform.GetComponent<CameraOrientedSoundEffects>().PlayCantDoClip();
                    }
                    _houseStretch.gameObject.SetActive(false);
                }
                else
                {
                    // Drag in progress with no closing click: the end corner follows the snapped
                    // cursor and the walls are re-stretched between both corners every frame. A
                    // miss puts the end at y 1000, which blocks creation at the closing click.
                    _currentlyDraggingObject = true;

                    RaycastHit hitCheck;
                    Ray rayCheck = _myCam.ScreenPointToRay(Input.mousePosition);

                    if (Physics.Raycast(rayCheck, out hitCheck, 10000f, _tileMask))
                    {
                        _endHitPosition = new Vector3(GridUnit(hitCheck.point.x, _pavementSize, true), hitCheck.point.y, GridUnit(hitCheck.point.z, _pavementSize, false));
                        _houseStretch.gameObject.SetActive(true);
                    }
                    else
                    {
                        _endHitPosition = new Vector3(0f, 1000f, 0f);
                    }
                    PlaceStretchGhostWalls(_startHitPosition, _endHitPosition, _desiredBuildingHeight);

                }
                
            }
           
            else
            {
                // No drag and no click: a one-tile preview, colored by the same check, sits on the
                // snapped tile under the cursor, scaled to one pavement tile on x and z. It is
                // hidden when the cursor is off every tile.
                attemptBuild = string.Empty;
                attemptCost = 0;
                emptyGO = null;
 
                tempBool = CanPlaceGhostGeneral(_houseStretch.transform.GetComponent<GhostTrackInfo>(), out attemptBuild, out attemptCost, out emptyGO, out emptyGO);
                _cursorSetter._attemptBuildingErrorKey = attemptBuild;
                if (attemptBuild == string.Empty)
                {
                    _houseStretch.transform.GetComponent<GhostTrackInfo>().TurnColor(_greenGhostColor);
                }
                else
                {
                    _houseStretch.transform.GetComponent<GhostTrackInfo>().TurnColor(_redGhostColor);
                }


                RaycastHit hitCheck;
                Ray rayCheck = _myCam.ScreenPointToRay(Input.mousePosition);

                if (Physics.Raycast(rayCheck, out hitCheck, 10000f, _tileMask))
                {
                    _houseStretch.gameObject.SetActive(true);
                    _houseStretch.transform.position = new Vector3(GridUnit(hitCheck.point.x, _pavementSize, true), hitCheck.point.y, GridUnit(hitCheck.point.z, _pavementSize, false));
                    _houseStretch.transform.localScale = new Vector3(_pavementSize, _houseStretch.transform.localScale.y, _pavementSize);

                }
                else
                {
                    _houseStretch.gameObject.SetActive(false);
                }
            }
            // Tiles the ghost texture once per 3 units, so a 9 by 6 footprint gives a texture
            // scale of 3 by 2.
            Material houseMat = _houseStretch.transform.GetChild(0).GetComponent<MeshRenderer>().material;
            houseMat.mainTextureScale = new Vector2(_houseStretch.transform.localScale.x / 3f, _houseStretch.transform.localScale.z / 3f);

        }
        else
        {
            _houseStretch.gameObject.SetActive(false);
        }
        // Door mode: a click on a wall computes a point beside it. The point is 1.5 units against
        // the wall's up axis for outside pieces and along it otherwise, then raised 4.5 for top
        // pieces or 1.5 otherwise. Every WallTag within 1.2 units of that point is processed.
        if (_setDoor && !Camera.main.transform.GetComponent<RtsCameraMouse>()._orbitting)
        {
            if (Input.GetButtonDown("Mouse 1"))
            {
                RaycastHit hitCheck;
                Ray rayCheck = _myCam.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(rayCheck, out hitCheck, 1000f, _wallMask))
                {
                    // Hits on colliders without a WallTag are ignored.
                    WallTag _wT = hitCheck.transform.GetComponent<WallTag>();
                    if(_wT != null)
                    {
                        Vector3 relevantVector = Vector3.zero;
                        if(_wT._isOutside)
                        {
                            relevantVector = relevantVector - _wT.transform.up * 1.5f;
                        }
                        else
                        {
                            relevantVector = relevantVector + _wT.transform.up *1.5f;
                        }


                        if (_wT._isTop)
                        {
                            relevantVector = relevantVector + Vector3.up * 4.5f;
                        }
                        else
                        {
                            relevantVector = relevantVector + Vector3.up * 1.5f;
                        }


                        Collider[] wallsColList = Physics.OverlapSphere(_wT.transform.position + relevantVector, 1.2f);
                        foreach (Collider itc in wallsColList)
                        {
                            WallTag itcWT = itc.transform.GetComponent<WallTag>();
                            if(itcWT != null)
                            {
                                // A non-door piece is swapped for its door counterpart: the
                                // counterpart takes the piece's root as parent and is shown, while
                                // the piece is detached and hidden. The root therefore no longer
                                // holds the piece when CombineMesh runs, and the root's current
                                // material is handed over as _forcedMaterial first.
                                if(itcWT._isDoor == false)
                                {
                                    Transform tempTransform = itcWT._doorCounterPart.transform;
                                    tempTransform.SetParent(null);
                                    Transform cachedParentOfItc = itcWT.transform.root;
                                    itcWT.transform.SetParent(null);
                                    tempTransform.SetParent(cachedParentOfItc);
                                    tempTransform.gameObject.SetActive(true);
                                    itcWT.transform.gameObject.SetActive(false);

                                    // The counterpart's ground shadow, when it has one, is
                                    // detached, shown and added to the building mesh of the root
                                    // the counterpart now sits under.
                                    if (itcWT._doorCounterPart.GetComponent<WallTag>()._shadowGroundInstance != null)
                                    {
                                        itcWT._doorCounterPart.GetComponent<WallTag>()._shadowGroundInstance.transform.SetParent(null);
                                        itcWT._doorCounterPart.GetComponent<WallTag>()._shadowGroundInstance.gameObject.SetActive(true);
                                        itcWT._doorCounterPart.transform.root.GetComponent<BuildingMeshCombiner>()._myBuilding.AddMesh(itcWT._doorCounterPart.GetComponent<WallTag>()._shadowGroundInstance.transform, true);
                                    }

                                    cachedParentOfItc.GetComponent<BuildingMeshCombiner>()._forcedMaterial = cachedParentOfItc.GetComponent<MeshRenderer>().material;
               
                                    cachedParentOfItc.GetComponent<BuildingMeshCombiner>().CombineMesh();

                                    // Only inside, non-top pieces also trade their default edge
                                    // for the door edge under the edge's root, followed by a
                                    // second combine on that root.
                                    if (itcWT._isOutside == false & itcWT._isTop == false)
                                    {
                                        Transform cachedRootOfItc = itcWT._defaultEdge.transform.root;
                                        itcWT._defaultEdge.transform.SetParent(null);
                                        itcWT._defaultEdge.gameObject.SetActive(false);

                                        itcWT._doorEdge.transform.SetParent(cachedRootOfItc);
                                        itcWT._doorEdge.gameObject.SetActive(true);

                                        cachedRootOfItc.GetComponent<BuildingMeshCombiner>()._forcedMaterial = cachedRootOfItc.GetComponent<MeshRenderer>().material;
                                        cachedRootOfItc.GetComponent<BuildingMeshCombiner>().CombineMesh();
                                    }

                                }
                                // Outside pieces, door pieces included, cut their water pipes. A
                                // ray cast straight up from the piece, with no mask or distance
                                // limit, finds the object above, and each pipe using the piece is
                                // removed from that object's first PowerConsumer pipe.
                                if(itcWT._isOutside == true)
                                {
                                    List<WaterPipe> spawnedPipes = itcWT.WaterPipesUsingMe();
                                    FactoryBuilding cachedFactoryBuilding = null;
                                    RaycastHit _hit;
                                    Ray _ray = new Ray(itcWT.transform.position, Vector3.up);
                                    if (Physics.Raycast(_ray, out _hit))
                                    {
                                        foreach (WaterPipe wP in spawnedPipes)
                                        {
                                            wP.RemovePipeFromSurrounding(_hit.transform.GetComponent<PowerConsumer>()._myPipes[0]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // Factory pick: the earlier pick gets MeshSwitch(false) and the new one MeshSwitch(true).
        // Clicking the same factory again therefore turns it off and straight back on.
        if (_selectingFactory && !Camera.main.transform.GetComponent<RtsCameraMouse>()._orbitting)
        {
            if (Input.GetButtonDown("Mouse 1"))
            {
                RaycastHit hitCheck;
                Ray rayCheck = _myCam.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(rayCheck, out hitCheck, 1000f, _factorySelectMask))
                {
                    FactorySelectCollider _fSC = hitCheck.transform.GetComponent<FactorySelectCollider>();
                    if(_fSC != null)
                    {
                        if (_cachedSelectedFactory != null)
                        {
                            _cachedSelectedFactory.MeshSwitch(false);
                        }

                        _fSC._myBuilding.MeshSwitch(true);
                        _factorySelected = true;

                        _selectedFactory = _fSC._myBuilding;

                        _cachedSelectedFactory = _selectedFactory;      
                    }
                }

            }

        }
        
        // With a factory picked, on each axis the interior wall on the camera's side is hidden and
        // the opposite one shown; within half a tile of the middle, both are shown. For example,
        // with _pavementSize 3 and _middleForwardBack 10, z 12 gives 10.5 > 10 and hides north,
        // while z 11 gives 9.5 and 12.5, so both stay visible.
        if(_factorySelected)
        {
            if(_selectedFactory != null)
            {
                if(transform.position.z - _pavementSize * 0.5f > _selectedFactory._middleForwardBack)
                {
                    FadeOutWall(_selectedFactory._northWallInterior);
                    FadeInWall(_selectedFactory._southWallInterior);
                }
                else if (transform.position.z + _pavementSize * 0.5f < _selectedFactory._middleForwardBack)
                {
                    FadeOutWall(_selectedFactory._southWallInterior);
                    FadeInWall(_selectedFactory._northWallInterior);
                }
                else
                {
                    FadeInWall(_selectedFactory._southWallInterior);
                    FadeInWall(_selectedFactory._northWallInterior);
                }

                if (transform.position.x - _pavementSize * 0.5f > _selectedFactory._middleLeftRight)
                {
                    FadeOutWall(_selectedFactory._eastWallInterior);
                    FadeInWall(_selectedFactory._westWallInterior);
                }
                else if (transform.position.x + _pavementSize * 0.5f < _selectedFactory._middleLeftRight)
                {
                    FadeOutWall(_selectedFactory._westWallInterior);
                    FadeInWall(_selectedFactory._eastWallInterior);
                }
                else
                {
                    FadeInWall(_selectedFactory._westWallInterior);
                    FadeInWall(_selectedFactory._eastWallInterior);
                }
            }
            else
            {
                // The pick is dropped once the factory reference reads null, such as after its
                // object is destroyed.
                _factorySelected = false;
            }
        }
    }

    /// <summary>
    /// Runs after every Update, so it sees the drag flag and selection state this frame left
    /// behind.
    /// </summary>
    private void LateUpdate()
    {
        if(Input.GetKey(KeyCode.Tab))
        {
            VisuallyDisableLastUsedGhost();
            // The interior manager is told once when Tab goes down and once on release, tracked by
            // _currentlyRenderingAllFactoryInteriors. The selected factory is named by its
            // transform's instance ID string, or "none".
            if (!_currentlyRenderingAllFactoryInteriors)
            {
                _currentlyRenderingAllFactoryInteriors = true;
                if (_currentlySelectedFactoryObject != null)
                {
                    Camera.main.transform.GetComponent<FactoryInteriorViewManager>().SetRenderingInterior(true, _currentlySelectedFactoryObject.transform.GetInstanceID().ToString());
                }
                else
                {
                    Camera.main.transform.GetComponent<FactoryInteriorViewManager>().SetRenderingInterior(true, "none");
                }
            }
            // While Tab is held, every registered factory gets the same side test as a picked
            // factory, but the margin is its full size (twice its half size) rather than half a
            // tile. With half size 5 and middle 20, north is hidden only when z exceeds 30.
            foreach (FactoryBuilding _fB in Camera.main.transform.GetComponent<FactoryInteriorViewManager>()._factoryCollection.Values)
            {
                if (transform.position.z > _fB._middleForwardBack + _fB._halfSizeZDimension * 2f)
                {
                    FadeOutWall(_fB._northWallInterior);
                    FadeInWall(_fB._southWallInterior);

                }
                else if (transform.position.z < _fB._middleForwardBack - _fB._halfSizeZDimension * 2f)
                {
                    FadeOutWall(_fB._southWallInterior);
                    FadeInWall(_fB._northWallInterior);
                }
                else
                {
                    FadeInWall(_fB._southWallInterior);
                    FadeInWall(_fB._northWallInterior);
                }
                if (transform.position.x > _fB._middleLeftRight + _fB._halfSizeXDimension * 2f)
                {
                    FadeOutWall(_fB._eastWallInterior);
                    FadeInWall(_fB._westWallInterior);
                }
                else if (transform.position.x < _fB._middleLeftRight - _fB._halfSizeXDimension * 2f)
                {
                    FadeOutWall(_fB._westWallInterior);
                    FadeInWall(_fB._eastWallInterior);
                }
                else
                {
                    FadeInWall(_fB._westWallInterior);
                    FadeInWall(_fB._eastWallInterior);
                }

            }
            // The cursor is locked and hidden on every Tab frame and is restored only in the
            // release step.
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        else
        {
            if (_currentlyRenderingAllFactoryInteriors)
            {
                _currentlyRenderingAllFactoryInteriors = false;
                if (_currentlySelectedFactoryObject != null)
                {
                    Camera.main.transform.GetComponent<FactoryInteriorViewManager>().SetRenderingInterior(false, _currentlySelectedFactoryObject.transform.GetInstanceID().ToString());
                }
                else
                {
                    Camera.main.transform.GetComponent<FactoryInteriorViewManager>().SetRenderingInterior(false, "none");
                }
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
            // Only the first matching "Mouse 2" branch runs. In delete mode, the delete button and
            // any open menu are reclicked. With nothing selected and no menu, the current
            // non-factory or factory selection is turned off. During a drag, only the first-click
            // state is restored, which cancels the drag. With a selection and no drag, the
            // selection and its ghost are cleared. Otherwise, the open menu is reclicked and
            // forgotten.
            if (Input.GetButtonDown("Mouse 2") && _cursorSetter._attemptingDelete == true)
            {
                    _deleteButton.ReclickFromDragSelect();
                if (_cachedOpenMenu != null)
                {
                    _cachedOpenMenu.ReclickFromDragSelect();
                    _cachedOpenMenu = null;
                }


            }
            else if (Input.GetButtonDown("Mouse 2") && _currentlySelectedObject == "" && _cachedOpenMenu == null)
            {
                _deleteButton.ReclickFromDragSelect();
                if (_cachedOpenMenu != null)
                {
                    _cachedOpenMenu.ReclickFromDragSelect();
                }
                if (_currentlySelectedNonFactoryObject != null)
                {
                    TurnOffCurrentNonfactorySelection();
                }
                else if (_currentlySelectedFactoryObject != null)
                {
                    _currentlySelectedFactoryObject.TurnOffSelection();
                }
            }
            else if (Input.GetButtonDown("Mouse 2") && _currentlySelectedObject != "" && _currentlyDraggingObject == true)
            {
                _firstFrameMouseDown = true;
            }
            else if (Input.GetButtonDown("Mouse 2") && _currentlySelectedObject != "" && _currentlyDraggingObject == false)
            {
                if (_cachedOpenMenu != null)
                {
                    _cachedOpenMenu.TurnOffSelectedObject();
                }
                DisableLastUsedGhost();
                _currentlyDraggingObject = false;
                _currentlySelectedObject = "";
            }
            else if (Input.GetButtonDown("Mouse 2") && _cachedOpenMenu != null)
            {
                _cachedOpenMenu.ReclickFromDragSelect();
                _cachedOpenMenu = null;
            }
        }

        // With no selection, the last ghost and its exchange ghost are hidden and the reference is
        // dropped.
        if (_currentlySelectedObject == string.Empty & _lastUsedGhost != null)
        {
            if (_lastUsedGhost._exchangeGhost != null)
            {
                _lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
            }
            _lastUsedGhost.gameObject.SetActive(false);
            _lastUsedGhost = null;

        }

        if (_currentlySelectedObject != string.Empty)
        {
            // _recentlyBuiltObjectCache holds "none" or the instance ID string of a just-built
            // object. While the cursor stays over that object, the ghost stays visually hidden.
            // Hovering anything else, nothing, or the UI resets the cache to "none".
            if (_recentlyBuiltObjectCache != "none")
            {
                if (EventSystem.current.currentSelectedGameObject != null || EventSystem.current.IsPointerOverGameObject())
                {
                    _recentlyBuiltObjectCache = "none";
                    return;
                }
                HoverBehavior();
                if (_currentlyHoverNonFactoryObject != null)
                {
                    if (_currentlyHoverNonFactoryObject.transform.GetInstanceID().ToString() == _recentlyBuiltObjectCache)
                    {
                        VisuallyDisableLastUsedGhost();
                    }
                    else
                    {
                        _recentlyBuiltObjectCache = "none";
                    }


                    // Cleared after the comparison, so the next comparison rests on a fresh
                    // HoverBehavior call.
                    _currentlyHoverNonFactoryObject = null;
                }
                else
                {
                    _recentlyBuiltObjectCache = "none";
                }
            }
        }
        else
        {
            _recentlyBuiltObjectCache = "none";
        }
    }

    /// <summary>
    /// The change is immediate: only the MeshRenderer's enabled flag is switched, and the wall must
    /// carry a MeshRenderer.
    /// </summary>
    public void FadeInWall(Transform wall)
    {
        wall.GetComponent<MeshRenderer>().enabled = true;
    }

    public void FadeOutWall(Transform wall)
    {
        wall.GetComponent<MeshRenderer>().enabled = false;
    }
    public void UnselectFactory()
    {
    }

    /// <summary>
    /// Sizes the pavement ghost to cover both corner tiles: each axis spans the corner distance
    /// plus one tile plus 0.02. With corners at x 0 and 9 and _pavementSize 3, the half extent 4.5
    /// gives 9 + 3 + 0.02 = 12.02 and a texture scale near 4.01. height sets the y scale directly;
    /// the ghost is green when toggleOn and red otherwise.
    /// </summary>
    public void HighlightTiles(Vector3 posA, Vector3 posB, bool toggleOn, float height = 2f)
    {
        Vector3 center = Center(posA, posB);
        _pavementStretch.transform.position = center;
        Vector3 halfExtent = HalfExtents(posA, posB);
        _pavementStretch.transform.localScale = new Vector3(halfExtent.x * 2f + _pavementSize + 0.02f, height, halfExtent.z * 2 + _pavementSize + 0.02f);
        Material myMat = _pavementStretch.transform.GetChild(0).GetComponent<MeshRenderer>().material;
        myMat.mainTextureScale = new Vector2(_pavementStretch.transform.localScale.x/ 3f, _pavementStretch.transform.localScale.z / 3f);
        if (toggleOn)
        {
            _pavementStretch.transform.GetComponent<GhostTrackInfo>().TurnColor( _greenGhostColor);

        }
        else
        {
            _pavementStretch.transform.GetComponent<GhostTrackInfo>().TurnColor(_redGhostColor);
        }


    }

    /// <summary>
    /// Sets _tileOn on every TileToggle whose collider overlaps the box. Each distinct root is
    /// recorded by instance ID, so several tiles under one root count once. Because of the break,
    /// UpdateGrid runs on the master of only the first recorded root, and then every root
    /// regenerates its child tiles. With no tiles hit, neither step runs.
    /// </summary>
    public void TurnOnTiles(Vector3 center, Vector3 halfExtent, bool toggleOn)
    {
        Dictionary<int, Transform> myTransforms = new Dictionary<int, Transform>();
        List<GameObject> _gridCutters = new List<GameObject>();
        foreach (Collider c in Physics.OverlapBox(center, halfExtent))
        {
            TileToggle _tT = c.transform.GetComponent<TileToggle>();
            if(_tT != null)
            {
                if(!myTransforms.ContainsKey(_tT.transform.root.GetInstanceID()))
                {
                    myTransforms.Add(_tT.transform.root.GetInstanceID(), _tT.transform.root);
                }
                if (toggleOn == true)
                {
           
                    if (_tT._tileOn == false)
                    {
                        _tT._tileOn = true;
                    }
                }
                else
                {
                    if (_tT._tileOn == true)
                    {
                        _tT._tileOn = false;
                    }
                }
            }

        }

        foreach(Transform t in myTransforms.Values)
        {
            t.GetComponent<TileMeshGen>()._myMaster.UpdateGrid();
            break;
        }
        foreach (Transform t in myTransforms.Values)
        {
            t.GetComponent<TileMeshGen>().RegenChildrenTiles();
        }
    }

    /// <summary>
    /// Removes at most one entry from the front of the list per fixed-update step until the list is
    /// empty, then ends. count caps each pass at one removal, and the method must run as a
    /// coroutine since it yields.
    /// </summary>
    IEnumerator ToggleGridCuts(List<GameObject> _gridCutters, bool toggle)
    {
        int count = 0;
        Vector3 offVector = new Vector3(0f, 10f, 0f);
        while(true)
        {
            count = 0;
            if (_gridCutters.Count > 0)
            {
                while(count < 1)
                {
                    if (_gridCutters.Count > 0)
                    {
                        _gridCutters.RemoveAt(0);
                    }
                    else
                    {
                        break;
                    }
                    count++;
                }

            }
            else
            {
                break;
            }
            yield return new WaitForFixedUpdate();

        }

    }

    /// <summary>
    /// Half the x and z distances between the points, with a fixed y of 10, so a box built from it
    /// is 20 units tall. For example, (0,_,0) and (9,_,6) give (4.5, 10, 3).
    /// </summary>
    public Vector3 HalfExtents(Vector3 a, Vector3 b)
    {

        return new Vector3(Mathf.Abs((a.x - b.x) / 2), 10f, Mathf.Abs((a.z - b.z) / 2));
    }

    /// <summary>
    /// Midpoint on all three axes, y included, so the ghost sits at the average height of the two
    /// corners.
    /// </summary>
    public Vector3 Center(Vector3 a, Vector3 b)
    {
        return new Vector3((a.x + b.x) / 2, (a.y + b.y) / 2, (a.z + b.z) / 2);
    }

    
}
