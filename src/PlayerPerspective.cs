/*
 * Turns the player's mouse and key input into farming, building, harvesting and tool actions on
 * the terrain. Each frame Update sends a left click to ActivateItemFunction with the skill bar's
 * selected item name and a right click to ActivateWorldItemFunction for whatever the cursor ray
 * hits. It also steps the shared _rotateCounter through quarter turns, then runs ContainerBehavior
 * and updates the fog color. The placement branches share one pipeline: raycast from the mouse,
 * snap the hit to _buildGridSize, resample terrain height and normal, lift by half the object's
 * height, test for overlaps with TestCanBuild, then instantiate and register the new object with
 * _saveLoader. GenerateGhost repeats that math to place a colored preview, and LateUpdate pulls
 * the player toward _followTrain.
 */
using System.Collections.Generic;
using UnityEngine;
using S_Inventory;

public class PlayerPerspective : MonoBehaviour
{
    // Prefabs
    public GameObject _defaultGhostCubeModel;

    /// <summary>
    /// The preview object that GenerateGhost moves. GhostFromName returns _defaultGhostCubeModel
    /// itself rather than an instance, so moving this moves that same object. It is set back to
    /// null when the skill bar has no selection.
    /// </summary>
    private GameObject _cachedGhostModel;

    /// <summary>
    /// Ray length for the previews in GenerateGhost only. The click handlers in
    /// ActivateItemFunction and ActivateWorldItemFunction cast rays with no length limit.
    /// </summary>
    private float _maxBuildDistance = 5f;
    public AzureSkyLiteController _skyController;
    /// <summary>
    /// SetFogFromTimeOfDay samples this at the sky's hour divided by 24, which maps hours 0 to 24
    /// onto the gradient's 0 to 1 span.
    /// </summary>
    public Gradient _fogColorByTime = new Gradient();

    public Train _ridingTrain;
    public SaveLoader _saveLoader;
    public LayerMask _groundLayer;
    public LayerMask _buildLayer;
    public GameObject _dirt;
    public GameObject _plant;
    public GameObject _fence;
    public GameObject _gate;
    public GameObject _container;
	public GameObject _field0;

    public TerrainData _terrainData;
    /// <summary>
    /// Grid step for placements. Points snap by subtracting the remainder (x - x % size), which
    /// rounds toward zero: 12.7 becomes 12 and -2.3 becomes -2.
    /// </summary>
    private float _buildGridSize = 1f;

    // Player inventory stuff
    public SkillBar _mySkillBar;
    public KeyCode _useButton;
    /// <summary>
    /// Each press of this key advances _rotateCounter by one step.
    /// </summary>
    public KeyCode _rotateButton;
    public int _playerMoney;
    /// <summary>
    /// Update keeps this in 0..3. Multiplied by 90 degrees, it gives the quarter turn applied to
    /// fields, fences, gates and containers.
    /// </summary>
    private int _rotateCounter = 0;
    /// <summary>
    /// ContainerBehavior reads this every frame. It opens the container while the player is within
    /// its MinDistance and sets this back to null once the player walks out of range.
    /// </summary>
    public Container _selectedContainer;
    public ContainerUI _containerUI;
    public InventoryManager _invManager;

    // Gameobject Managers from Scene
    public RobotManager _robotManager;
    public RobotManager _alienRobotManager;
    public PlantManager _plantManager;
    public TrainManager _trainManager;
    public GoalManager _houseGM;
    public GoalManager _rocketGM;
    public GoalManager _alienEatPlantManager;
    public GoalManager _alienMilitaryManager;
    public BeaconGoalManager _beaconGoalManager;
    public FindConvexHull _militaryRobotConvexHull;
    public GoalManager _dirtManager;

    public Transform _followTrain;

    public MiningMachineManager _mineManager;
    public ConveyorManagerRunner _conveyorManager;
    public ClawTrainManager _clawTrainManager;
    /// <summary>
    /// The ConveyorTool cases in GenerateGhost and ActivateItemFunction set this to true.
    /// </summary>
    public bool _conveyorToolActive = false;

    // Use this for initialisation
    void Awake()
    {
        // The sampler reads Terrain.activeTerrain, so a terrain must already be active when Awake
        // runs. This call covers x 34 to 44 and z 146 to 156 with a step of 5/3.
        MaxHeightDifferenceAroundPoint(new Vector3(39f, 0, 151f), 5f, 5f);

    }
    #region Ghost Building
    // Tests if the object return has enough space around it to be placed (Probally won't work with moving objects, find another method)
    bool TestCanBuild(Vector3 point, Vector3 dimensions, Vector3 normalFromGround, Quaternion rotation, LayerMask checkMask)
    {
        // Check the new box
        if (Physics.OverlapBox(point + (dimensions.y / 2) * normalFromGround, (dimensions / 2.1f), rotation, checkMask).Length == 0)
        {
            // The box is centered half its height above point along normalFromGround, so it rests
            // on point instead of straddling it. Half extents use dimensions / 2.1 instead of / 2,
            // which shrinks the box by about 5 percent so a neighbor that only touches it does not
            // block placement. A 1x1x1 object is tested with half extents of about 0.476. The
            // result is true only when no collider on checkMask overlaps.
            return true;
        }

        return false;
    }

    // Summons a ghost from the name of the item provided.
    GameObject GhostFromName(string name)
    {
        // The name argument is not read; every item gets the same default ghost object.
        return _defaultGhostCubeModel;
    }

    // Handles the ghost holder and change of ghost
    void GenerateGhost()
    {
        // Only a non-empty selection drives the preview. The else branch at the end releases the
        // ghost when the selection is cleared.
        if (_mySkillBar._selectedItem != string.Empty)
        {
            if (_cachedGhostModel == null)
            {
                _cachedGhostModel = GhostFromName(_mySkillBar._selectedItem);
            }
            else if (_mySkillBar._selectedItem != _cachedGhostModel.name)
            {
                // On switch
                _cachedGhostModel.transform.localPosition = Vector3.zero;
                // The switch test compares the item name with the ghost object's name.
                // GhostFromName always returns the same default object, so this branch repeats on
                // every call unless that object's name equals the selected item.
                _cachedGhostModel = GhostFromName(_mySkillBar._selectedItem);
            }

            // Each case either places the ghost on a valid target or resets its localPosition to
            // zero. A zero localPosition parks it at its parent's origin, or at the world origin
            // if it has no parent.
            switch (_mySkillBar._selectedItem)
            {
                // Dirt
                case "Seed":
                    RaycastHit hit;
                    // Seed previews appear only on unplanted Dirt objects within
                    // _maxBuildDistance.
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                    // Finding the point on the ground to render
                    if (Physics.Raycast(ray, out hit, _maxBuildDistance))
                    {
                        if (hit.transform.tag == "Dirt")
                        {
                            if (hit.transform.GetComponent<Dirt>().planted == false)
                            {
                                // Sets the ghost on the dirt's top face: the dirt's pivot plus
                                // half its scaled height along its up axis. Level dirt at y 10
                                // with scale y 0.2 puts the ghost at y 10.1.
                                _cachedGhostModel.transform.position = hit.transform.position + (((hit.transform.localScale.y * hit.transform.up) / 2));
                                _cachedGhostModel.transform.rotation = hit.transform.rotation;

                                // Seed has no red state; planted dirt or a miss parks the ghost
                                // instead.
                                _cachedGhostModel.GetComponent<Renderer>().material.color = Color.green;
                            }
                            else
                            {
                                _cachedGhostModel.transform.localPosition = Vector3.zero;
                            }
                        }
                        else
                        {
                            _cachedGhostModel.transform.localPosition = Vector3.zero;
                        }
                    }
                    else
                    {
                        _cachedGhostModel.transform.localPosition = Vector3.zero;
                    }




                    break;

                case "Field":
                    // Finding the point on the ground to render
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out hit, _maxBuildDistance))
                    {
                        if (hit.transform.tag == "Ground")
                        {
                            // Snaps to the grid. With grid size 1, a hit at (12.7, 5.3) yields x
                            // 12 and z 5.
                            float valX = hit.point.x - (hit.point.x % _buildGridSize);
                            float valZ = hit.point.z - (hit.point.z % _buildGridSize);

                            Vector3 point = new Vector3(valX, hit.point.y, valZ);

                            // The hit's y is replaced by the terrain height sampled at the snapped
                            // x and z, so the preview follows the ground under the grid corner
                            // rather than the original hit.
                            point.y = Terrain.activeTerrain.SampleHeight(point);

                            // Normalized terrain coordinates in the 0 to 1 range. A terrain at x 0
                            // that is 500 wide maps x 250 to 0.5.
                            float localX = (point.x - Terrain.activeTerrain.GetPosition().x) / _terrainData.size.x;
                            float localZ = (point.z - Terrain.activeTerrain.GetPosition().z) / _terrainData.size.z;

                            // Test the object can be placed there
                            Quaternion theRot = Quaternion.identity;
                            // Fields stay level: the base rotation is identity and the quarter
                            // turn is about world up, so _rotateCounter 2 gives 180 degrees of
                            // yaw.
                            Quaternion additionRot = Quaternion.AngleAxis(90.0f * _rotateCounter, Vector3.up);
                            theRot *= additionRot;

                            // Lifts the point by half the field prefab's height so the preview
                            // sits on the ground.
                            point += (Vector3.up * _field0.transform.localScale.y / 2);

                            Dictionary<float, float> minMax = MaxHeightDifferenceAroundPoint(point, _field0.transform.localScale.x, _field0.transform.localScale.z);

                            // now set the ghost at that position
                            _cachedGhostModel.transform.position = point;
                            _cachedGhostModel.transform.rotation = theRot;

                            // The ghost is green when the field's footprint is clear of colliders
                            // on _buildLayer, and red otherwise.
                            if (TestCanBuild(point, _field0.transform.localScale, Vector3.up, theRot, _buildLayer))
                            {
                                _cachedGhostModel.GetComponent<Renderer>().material.color = Color.green;
                            }
                            else
                            {
                                _cachedGhostModel.GetComponent<Renderer>().material.color = Color.red;
                            }
                        }
                        else
                        {
                            _cachedGhostModel.transform.localPosition = Vector3.zero;
                        }
                    }
                    else
                    {
                        _cachedGhostModel.transform.localPosition = Vector3.zero;
                    }

                    break;
                // Container
                case "Container":
                    // Finding the point on the ground to render
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out hit, _maxBuildDistance))
                    {
                        if (hit.transform.tag == "Ground")
                        {
                            float valX = hit.point.x - (hit.point.x % _buildGridSize);
                            float valZ = hit.point.z - (hit.point.z % _buildGridSize);

                            Vector3 point = new Vector3(valX, hit.point.y, valZ);

                            point.y = Terrain.activeTerrain.SampleHeight(point);

                            float localX = (point.x - Terrain.activeTerrain.GetPosition().x) / _terrainData.size.x;
                            float localZ = (point.z - Terrain.activeTerrain.GetPosition().z) / _terrainData.size.z;

                            // Get the normal from the ground
                            Vector3 normalFromGround = _terrainData.GetInterpolatedNormal(localX, localZ);

                            // Test the object can be placed there
                            Quaternion theRot = Quaternion.FromToRotation(Vector3.up, normalFromGround);
                            // Tilts world up onto the ground normal, then adds the quarter turn.
                            // The product applies additionRot first. On flat ground the normal is
                            // (0, 1, 0), so this reduces to a plain yaw of 90 degrees times the
                            // counter.
                            Quaternion additionRot = Quaternion.AngleAxis(90.0f * _rotateCounter, normalFromGround);
                            theRot *= additionRot;

                            point += normalFromGround * _fence.transform.localScale.y / 2;

                            // now set the ghost at that position
                            _cachedGhostModel.transform.position = point;
                            _cachedGhostModel.transform.rotation = theRot;

                            // The overlap test uses the container prefab's scale, with the box
                            // aligned to the tilted rotation.
                            if (TestCanBuild(point, _container.transform.localScale, normalFromGround, theRot, _buildLayer))
                            {
                                _cachedGhostModel.GetComponent<Renderer>().material.color = Color.green;
                            }
                            else
                            {
                                _cachedGhostModel.GetComponent<Renderer>().material.color = Color.red;
                            }
                        }
                        else
                        {
                            _cachedGhostModel.transform.localPosition = Vector3.zero;
                        }
                    }
                    else
                    {
                        _cachedGhostModel.transform.localPosition = Vector3.zero;
                    }

                    break;
                // Conveyor Tool
                case "ConveyorTool":
                    if (!_conveyorToolActive)
                    {
                        // Selecting the conveyor tool only raises the flag; no ghost is positioned
                        // for it.
                        _conveyorToolActive = true;
                    }

                    break;
                // Destroyer Tool
                case "DestroyerTool":
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                    if (Physics.Raycast(ray, out hit))
                    {
                        // This branch has no click check, so it acts whenever GenerateGhost runs.
                        // Any root whose name lacks "Ground" qualifies, and the hit's root is
                        // removed, not just the collider that was hit.
                        if (CanBeDestroyed(hit.transform.root.name))
                        {
                            // The inventory copy is made from the root's ItemTag before the root
                            // is destroyed, while that component is still reachable.
                            GameObject item = ItemFromTransform(hit.transform.root);

                            // Destroy the item
                            Destroy(hit.transform.root.gameObject);

                            // Give the item to the player
                            _invManager.AddItemToSlot(item.transform, 0);
                        }


                    }

                    break;

                default:
                    break;
            }
        }
        else
        {
            if (_cachedGhostModel != null)
            {
                // On un select
                _cachedGhostModel.transform.localPosition = Vector3.zero;
                // Dropping the reference means the next selection fetches a ghost again through
                // GhostFromName.
                _cachedGhostModel = null;
            }
        }



    }
    #endregion

    /// <summary>
    /// Input is polled in Update, so each Down event is seen once per frame.
    /// </summary>
    void Update()
    {
        // A left click acts with the selected skill bar item; an empty selection does nothing.
        if (Input.GetMouseButtonDown(0) && _mySkillBar._selectedItem != string.Empty)
        {
            ActivateItemFunction(_mySkillBar._selectedItem);
        }

        if (Input.GetMouseButtonDown(1))
        {
            // A right click works on world objects whatever item is selected.
            ActivateWorldItemFunction();
        }
        
        if (Input.GetKeyDown(_rotateButton))
        {
            // The counter runs 0, 1, 2, 3 and then wraps to 0, so four presses return to the
            // starting rotation.
            if (_rotateCounter < 3)
            {
                _rotateCounter++;
            }
            else
            {
                _rotateCounter = 0;
            }
        }

        // Container
        ContainerBehavior();

        // Fog Color
        SetFogFromTimeOfDay();

    }

    void SetFogFromTimeOfDay()
    {
        // The sky's hour is divided by 24 to index the gradient; hour 18 samples at 0.75.
        RenderSettings.fogColor = _fogColorByTime.Evaluate(_skyController.Azure_TimeOfDayByCurve / 24f);
    }

    void ContainerBehavior()
    {
        // Runs every frame but acts only while a container is selected.
        if (_selectedContainer != null)
        {
            float distance = Vector3.Distance(_selectedContainer.transform.position, this.transform.position);

            // In range means within the container's own MinDistance of this object.
            if (distance <= _selectedContainer.MinDistance)
            {
                // GetKey is true on every frame the key is held. The trigger happens only while
                // the panel has no ActiveContainer and the pickup type is Keyboard.
                if (Input.GetKey(_selectedContainer.InvManager.ActionKey) && _selectedContainer.InvManager.PickupType == InventoryManager.PickupTypes.Keyboard)
                {
                    if (_selectedContainer.Panel.ActiveContainer == null)
                    {
                        _selectedContainer.TriggerContainer();

                        // Play sound
                        if (_selectedContainer.OpenContainer)
                        {
                            // The clip's implicit bool test skips the sound when no OpenContainer
                            // clip is assigned.
                            _selectedContainer.GetComponent<AudioSource>().PlayOneShot(_selectedContainer.OpenContainer);
                        }
                    }



                }


                // The ShowInfo flag makes the info toggle appear once on entering range, not on
                // every frame.
                if (!_selectedContainer.ShowInfo)
                {
                    _selectedContainer.Panel.ShowToggleInfo();
                    _selectedContainer.ShowInfo = true;

                    // Play Sound
                    if (_selectedContainer.CloseContainer)
                    {
                        _selectedContainer.GetComponent<AudioSource>().PlayOneShot(_selectedContainer.CloseContainer);
                    }
                }

            }
            else
            {
                // Leaving range triggers the container, plays the close clip, and hides the info
                // if it is shown. It then clears the selection, so this branch runs once per
                // selection.
                _selectedContainer.TriggerContainer();
                _selectedContainer.GetComponent<AudioSource>().PlayOneShot(_selectedContainer.CloseContainer);

                if (_selectedContainer.ShowInfo)
                {
                    _selectedContainer.Panel.HideToggleInfo();
                    _selectedContainer.ShowInfo = false;
                }

                _selectedContainer = null;
            }

        }
    }


    public void ActivateWorldItemFunction()
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // This ray has no distance limit. The hit's root object and its tag decide the action.
        if (Physics.Raycast(ray, out hit))
        {
            Transform target = hit.transform.root;

            switch (target.tag)
            {
                // Plants:
                case "Plant":
                    // Harvests only once the plant has made fruit. The dirt is freed first so a
                    // seed can be planted there again. The save record is then notified and the
                    // items dropped before the object is destroyed.
                    if (target.GetComponent<Plant>()._fruitMade)
                    {
                        target.GetComponent<Plant>()._myDirt.planted = false;

                        target.GetComponent<SaveReport>().DestroyFunction();
                        target.GetComponent<DropItemsRB>().DropMyItems();
                        Destroy(target.gameObject);
                    }


                    break;

                case "Gate":
                    // Right-clicking a gate flips its state.
                    target.GetComponent<Gate>().SwitchGateState();
                    break;

                case "Container":
                    // A container handles its own activation through ContainerActivateFromPlayer.
                    target.GetComponent<Container>().ContainerActivateFromPlayer();
                    break;
                default:
                    break;
            }
        }
    }

    public void RemoveDirtFromDirtManager(GameObject dirt)
    {
        // The manager's lookup is nested three deep: item type, then collection priority, then the
        // transform's instance ID. Each level is checked with ContainsKey, so a dirt that was
        // never registered is skipped without a KeyNotFoundException.
        Dirt dirtTracker = dirt.GetComponent<Dirt>();

        GoalManager theManager = _dirtManager;
        if (theManager._bringFromTypeDict.ContainsKey(dirtTracker._singleItemType))
        {
            if (theManager._bringFromTypeDict[dirtTracker._singleItemType].ContainsKey(dirtTracker._itemCollectionPriority))
            {
                if (theManager._bringFromTypeDict[dirtTracker._singleItemType].ContainsKey(dirtTracker._itemCollectionPriority))
                {
                    if (theManager._bringFromTypeDict[dirtTracker._singleItemType][dirtTracker._itemCollectionPriority].ContainsKey(dirtTracker.transform.GetInstanceID()))
                    {
                        // Only this dirt's instance ID entry is removed. The type and priority
                        // dictionaries remain even if they are left empty.
                        theManager._bringFromTypeDict[dirtTracker._singleItemType][dirtTracker._itemCollectionPriority].Remove(dirtTracker.transform.GetInstanceID());
                    }
                }
            }
        }
    }

    public void ActivateItemFunction(string itemBeingActivated)
    {
        // Each placement case below spawns only when TestCanBuild passes. These raycasts have no
        // length limit.
        switch (itemBeingActivated)
        {
            // Hoe
            case "Ho":
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.tag == "Ground")
                    {
                        // Same grid snap as in GenerateGhost: with grid size 1, (12.7, 5.3)
                        // becomes x 12 and z 5.
                        float valX = hit.point.x - (hit.point.x % _buildGridSize);
                        float valZ = hit.point.z - (hit.point.z % _buildGridSize);

                        Vector3 point = new Vector3(valX, hit.point.y, valZ);

                        point.y = Terrain.activeTerrain.SampleHeight(point);

                        // GetInterpolatedNormal expects the normalized 0 to 1 coordinates computed
                        // here.
                        float localX = (point.x - Terrain.activeTerrain.GetPosition().x) / _terrainData.size.x;
                        float localZ = (point.z - Terrain.activeTerrain.GetPosition().z) / _terrainData.size.z;

                        // Get the normal from the ground
                        Vector3 normalFromGround = _terrainData.GetInterpolatedNormal(localX, localZ);

                        // Test the object can be placed there
                        Quaternion theRot = Quaternion.FromToRotation(Vector3.up, normalFromGround);

                        // Dirt tilts to the ground normal but ignores _rotateCounter. It is lifted
                        // half its height along that normal.
                        point += normalFromGround * _dirt.transform.localScale.y / 2;

                        if (TestCanBuild(point, _dirt.transform.localScale, normalFromGround, theRot, _buildLayer))
                        {
                            // Each new dirt gets the shared SaveLoader and a fresh ID from
                            // GenerateID. Unlike the other placements, this case does not call
                            // ActivateSkillVar.
                            GameObject newDirt = Instantiate(_dirt, point, theRot);
                            newDirt.GetComponent<SaveReport>()._saveLoader = _saveLoader;
                            newDirt.GetComponent<SaveReport>()._identifier = _saveLoader.GenerateID();
                        }
                    }
                }
                break;

            // Dirt
            case "Seed":
                // Gather point
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.tag == "Dirt")
                    {
                        // Planted is set before the plant spawns, so the same dirt cannot receive
                        // a second seed.
                        if (!hit.transform.GetComponent<Dirt>().planted)
                        {
                            hit.transform.GetComponent<Dirt>().planted = true;

                            // This is the same top-face point that the Seed preview uses.
                            Vector3 thePoint = hit.transform.position + ((hit.transform.localScale.y * hit.transform.up) / 2);
                            Quaternion theRot = hit.transform.rotation;

                            GameObject plant = Instantiate(_plant, thePoint, theRot);
                            plant.GetComponent<Plant>()._myDirt = hit.transform.GetComponent<Dirt>();
                            plant.GetComponent<SaveReport>()._saveLoader = _saveLoader;
                            plant.GetComponent<SaveReport>()._identifier = _saveLoader.GenerateID();

                            // The multiplier is the selected item's growthRate plus a random
                            // offset within plus or minus mutationRate times growthRate, floored
                            // at 0.01. With growthRate 1 and mutationRate 0.2, it lies between 0.8
                            // and 1.2. With mutationRate 1.5, the floor keeps it from reaching
                            // zero or below.
                            if (plant.GetComponent<Plant>()._mutationSizePlant == true)
                            {
                                plant.GetComponent<Plant>()._growthMultiplier = Mathf.Clamp(_mySkillBar._selectedItemTransform.GetComponent<Item>()._growthRate + Random.Range(-plant.GetComponent<Plant>()._mutationRate * _mySkillBar._selectedItemTransform.GetComponent<Item>()._growthRate, plant.GetComponent<Plant>()._mutationRate * _mySkillBar._selectedItemTransform.GetComponent<Item>()._growthRate), 0.01f, float.PositiveInfinity);
                            }

                            // Passes the slot index stored on the selection image to the skill
                            // bar.
                            _mySkillBar.ActivateSkillVar(_mySkillBar._selectionImage.GetComponent<SelectionImageSlot>()._slot);

                            // Once planted, the dirt leaves the dirt manager's lookup.
                            RemoveDirtFromDirtManager(plant.GetComponent<Plant>()._myDirt.gameObject);
                        }
                    }
                }
                break;

            //Fence
            case "Fence":
                // Finding the point on the ground to render
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.tag == "Ground")
                    {
                        float valX = hit.point.x - (hit.point.x % _buildGridSize);
                        float valZ = hit.point.z - (hit.point.z % _buildGridSize);

                        Vector3 point = new Vector3(valX, hit.point.y, valZ);

                        point.y = Terrain.activeTerrain.SampleHeight(point);

                        float localX = (point.x - Terrain.activeTerrain.GetPosition().x) / _terrainData.size.x;
                        float localZ = (point.z - Terrain.activeTerrain.GetPosition().z) / _terrainData.size.z;

                        // Get the normal from the ground
                        Vector3 normalFromGround = _terrainData.GetInterpolatedNormal(localX, localZ);

                        // Test the object can be placed there
                        Quaternion theRot = Quaternion.FromToRotation(Vector3.up, normalFromGround);
                        // Fences tilt to the normal and then turn 90 degrees per _rotateCounter
                        // step.
                        Quaternion additionRot = Quaternion.AngleAxis(90.0f * _rotateCounter, normalFromGround);
                        theRot *= additionRot;

                        point += normalFromGround * _fence.transform.localScale.y / 2;

                        if (TestCanBuild(point, _gate.transform.localScale, normalFromGround, theRot, _buildLayer))
                        {
                            // The fence is registered with the save loader, and then the selected
                            // slot is passed to ActivateSkillVar.
                            GameObject fenceBase = Instantiate(_fence, point, theRot);
                            fenceBase.GetComponent<SaveReport>()._saveLoader = _saveLoader;
                            fenceBase.GetComponent<SaveReport>()._identifier = _saveLoader.GenerateID();

                            _mySkillBar.ActivateSkillVar(_mySkillBar._selectionImage.GetComponent<SelectionImageSlot>()._slot);
                        }
                    }
                }
                break;

            //Field
            case "Field":
                // Finding the point on the ground to render
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.tag == "Ground")
                    {
                        float valX = hit.point.x - (hit.point.x % _buildGridSize);
                        float valZ = hit.point.z - (hit.point.z % _buildGridSize);

                        Vector3 point = new Vector3(valX, hit.point.y, valZ);

                        point.y = Terrain.activeTerrain.SampleHeight(point);

                        float localX = (point.x - Terrain.activeTerrain.GetPosition().x) / _terrainData.size.x;
                        float localZ = (point.z - Terrain.activeTerrain.GetPosition().z) / _terrainData.size.z;

                        // Test the object can be placed there
                        Quaternion theRot = Quaternion.identity;
                        // The field stays level and turns only about world up, as in its preview.
                        Quaternion additionRot = Quaternion.AngleAxis(90.0f * _rotateCounter, Vector3.up);
                        theRot *= additionRot;

                        point += Vector3.up * _field0.transform.localScale.y / 2;

                        Dictionary<float, float> minMax = MaxHeightDifferenceAroundPoint(point, _field0.transform.localScale.x, _field0.transform.localScale.z);

                        if (TestCanBuild(point, _field0.transform.localScale, Vector3.up, theRot, _buildLayer))
                        {
                            // This field instance gets no SaveReport setup, unlike the dirt,
                            // plants, fences, gates and containers.
                            GameObject fenceBase = Instantiate(_field0, point, theRot);

                            _mySkillBar.ActivateSkillVar(_mySkillBar._selectionImage.GetComponent<SelectionImageSlot>()._slot);
                        }
                    }
                }
                break;


            // Gate
            case "Gate":
                // Finding the point on the ground to render
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.tag == "Ground")
                    {
                        float valX = hit.point.x - (hit.point.x % _buildGridSize);
                        float valZ = hit.point.z - (hit.point.z % _buildGridSize);

                        Vector3 point = new Vector3(valX, hit.point.y, valZ);

                        point.y = Terrain.activeTerrain.SampleHeight(point);

                        float localX = (point.x - Terrain.activeTerrain.GetPosition().x) / _terrainData.size.x;
                        float localZ = (point.z - Terrain.activeTerrain.GetPosition().z) / _terrainData.size.z;

                        // Get the normal from the ground
                        Vector3 normalFromGround = _terrainData.GetInterpolatedNormal(localX, localZ);

                        // Test the object can be placed there
                        Quaternion theRot = Quaternion.FromToRotation(Vector3.up, normalFromGround);
                        Quaternion additionRot = Quaternion.AngleAxis(90.0f * _rotateCounter, normalFromGround);
                        theRot *= additionRot;

                        point += normalFromGround * _fence.transform.localScale.y / 2;

                        if (TestCanBuild(point, _fence.transform.localScale, normalFromGround, theRot, _buildLayer))
                        {
                            // Gate placement follows the same steps as fence placement.
                            GameObject gateBase = Instantiate(_gate, point, theRot);
                            gateBase.GetComponent<SaveReport>()._saveLoader = _saveLoader;
                            gateBase.GetComponent<SaveReport>()._identifier = _saveLoader.GenerateID();

                            _mySkillBar.ActivateSkillVar(_mySkillBar._selectionImage.GetComponent<SelectionImageSlot>()._slot);
                        }
                    }
                }
                break;
            // Container
            case "Container":
                // Finding the point on the ground to render
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.tag == "Ground")
                    {
                        float valX = hit.point.x - (hit.point.x % _buildGridSize);
                        float valZ = hit.point.z - (hit.point.z % _buildGridSize);

                        Vector3 point = new Vector3(valX, hit.point.y, valZ);

                        point.y = Terrain.activeTerrain.SampleHeight(point);

                        float localX = (point.x - Terrain.activeTerrain.GetPosition().x) / _terrainData.size.x;
                        float localZ = (point.z - Terrain.activeTerrain.GetPosition().z) / _terrainData.size.z;

                        // Get the normal from the ground
                        Vector3 normalFromGround = _terrainData.GetInterpolatedNormal(localX, localZ);

                        // Test the object can be placed there
                        Quaternion theRot = Quaternion.FromToRotation(Vector3.up, normalFromGround);
                        Quaternion additionRot = Quaternion.AngleAxis(90.0f * _rotateCounter, normalFromGround);
                        theRot *= additionRot;

                        point += normalFromGround * _fence.transform.localScale.y / 2;

                        if (TestCanBuild(point, _container.transform.localScale, normalFromGround, theRot, _buildLayer))
                        {
                            // Container placement follows the same steps, including save
                            // registration and the skill bar call.
                            GameObject containerBase = Instantiate(_container, point, theRot);
                            containerBase.GetComponent<SaveReport>()._saveLoader = _saveLoader;
                            containerBase.GetComponent<SaveReport>()._identifier = _saveLoader.GenerateID();


                            _mySkillBar.ActivateSkillVar(_mySkillBar._selectionImage.GetComponent<SelectionImageSlot>()._slot);
                        }
                    }
                }
                break;
            // Conveyor Tool
            case "ConveyorTool":

                if (!_conveyorToolActive)
                {
                    _conveyorToolActive = true;
                }

                break;
            // Destroyer Tool
            case "DestroyerTool":
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                    if (Physics.Raycast(ray, out hit))
                    {
                        // The && order matters: ItemFromTransform needs an ItemTag on the root, so
                        // roots without one are left alone.
                        if (CanBeDestroyed(hit.transform.root.name) && hit.transform.root.GetComponent<ItemTag>() != null)
                        {
                            // A new instance of the tagged item is created, the hit root is
                            // destroyed, and the copy is added to inventory slot 0.
                            GameObject item = ItemFromTransform(hit.transform.root);

                            // Destroy the item
                            Destroy(hit.transform.root.gameObject);

                            // Give the item to the player
                            _invManager.AddItemToSlot(item.transform, 0);
                        }
                    }


                break;

            default:
                break;
        }
    }

    bool CanBeDestroyed(string objectName)
    {
        // This is a case-sensitive substring test. Roots named "Ground" or "GroundTile" are
        // protected; "ground" is not.
        if (objectName.Contains("Ground"))
        {
            return false;
        }

        return true;
    }

    GameObject ItemFromTransform(Transform objectTransform)
    {
        // Returns a new instance of the prefab stored in the root's ItemTag. A missing ItemTag
        // throws a NullReferenceException on the field access.
        return Instantiate(objectTransform.GetComponent<ItemTag>()._item);
    }

    Dictionary<float, float> MaxHeightDifferenceAroundPoint(Vector3 point, float xAroundPoint, float zAroundPoint)
    {
        // Returns a single-entry dictionary. The key is the height spread (max minus min) over the
        // sampled area, and the value is the highest sample.
        Dictionary<float, float> max = new Dictionary<float, float>();

        // The step is a third of the smaller extent; extents 3 and 6 give a step of 1.
        float distanceBetweenPointsToTest = Mathf.Min(xAroundPoint, zAroundPoint) / 3;

        float touteHauteur = Terrain.activeTerrain.terrainData.size.y;

        // Lists for debug
        List<Vector3> pointsInMesh = new List<Vector3>();

        // The area spans the full extent on each side of point, so extents of 3 and 3 sample a 6
        // by 6 square.
        float maxX = point.x + xAroundPoint;
        float maxZ = point.z + zAroundPoint;



        float minX = point.x - xAroundPoint;
        float minZ = point.z - zAroundPoint;

        // y is zeroed because SampleHeight reads only x and z.
        point = new Vector3(minX, 0, minZ);

        // Test all points in a certain zone

        float minHeight = float.PositiveInfinity;
        float maxHeight = float.NegativeInfinity;

        // If zAroundPoint is zero while xAroundPoint is positive, the step is zero and the outer
        // loop never advances. With extents 3 and 3 the step is 1, giving about six columns of six
        // samples.
        while (point.x < maxX)
        {
            while (point.z < maxZ)
            {
                // The list serves only as a sample count.
                pointsInMesh.Add(point);

                float sampleOnGround = Terrain.activeTerrain.SampleHeight(point);
                if (sampleOnGround < minHeight)
                {
                    minHeight = sampleOnGround;
                }

                if (sampleOnGround > maxHeight)
                {
                    maxHeight = sampleOnGround;
                }

                // Moves to the next sample along z.
                point = new Vector3(point.x, 0, point.z + distanceBetweenPointsToTest);
            }

            // Starts the next column back at minZ.
            point = new Vector3(point.x + distanceBetweenPointsToTest, 0, minZ);
        }

        // With one sample or none there is no spread to report, so the entry is (0, 0).
        if (pointsInMesh.Count > 1)
        {
            max.Add(maxHeight - minHeight, maxHeight);
        }
        else
        {
            max.Add(0.0f, 0.0f);
        }

        return max;


    }

    private void LateUpdate()
    {
        // Runs after Update each frame, while a train is being followed.
        if (_followTrain != null)
        {
            // A lerp with t 0.7 from the train toward the current position keeps 70 percent of the
            // gap: 10 units behind becomes 7, so the player closes 30 percent per frame. The root
            // moves, so the whole player hierarchy follows.
            transform.root.position = Vector3.Lerp(_followTrain.transform.position, transform.root.position, 0.7f);
            // The controller's _onTrain flag is set on every following frame; nothing in this
            // class clears it.
            transform.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>()._onTrain = true;
        }
    }
}
