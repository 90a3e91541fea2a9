// The camera, sound and tool part of the level scene: the Inspector values of
// the RTS camera and its mouse and key controls, the terrain its height check reads, the clips of
// the camera's sound effects, the audio registers of conveyors (and of claws, where the factory
// part has not added them), and the visual helpers on the pieces (supports, dirt, puffs, sign
// icons, ambient takes). Also four scenes of their own: "DeveloperTools" and
// "EditorTools", a level with the developer and trailer tools or the editor tools (their keys and
// ticks would get in the way of the player's own controls in the level scenes), the asset demos
// ("ToolsDemo") and the tile grid ("ToolsTileGrid").
using LeTai.Asset.TranslucentImage.Demo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    public const string DeveloperToolsScene = "DeveloperTools";
    public const string EditorToolsScene = "EditorTools";
    public const string ToolsDemoScene = "ToolsDemo";
    public const string ToolsTileGridScene = "ToolsTileGrid";
    // The level the developer and editor tool scenes are built on.
    public const string ToolsLevelName = "Level_Craters";

    static partial void ExtendCameraSoundTools(Level level)
    {
        ToolsCamera(level);
        ToolsSounds(level);
        ToolsAudioRegisters(level);
        ToolsAmbience(level);
        ToolsScaffolding(level);
        ToolsDirtPlanes(level);
        ToolsPuffs(level);
        ToolsSignIcons(level);
    }

    // Each audio tile of the map plays one of its two ambient takes as the camera comes near.
    private static void ToolsAmbience(Level level)
    {
        GameObject tile = level.Camera.GetComponent<AudioManager>()._audioTilePrefab;
        tile.AddComponent<AudioSource>();
        AudioClipRandomizer takes = tile.AddComponent<AudioClipRandomizer>();
        takes._audioPossibilities.Add(ToolsClip("Ambience 1"));
        takes._audioPossibilities.Add(ToolsClip("Ambience 2"));
    }

    // The supports of the dragged pieces: each piece's check box reaches from it down past the
    // ground's top (it also finds the pieces in its way with it). Pipes and mine cart tracks pick a
    // model by their height over what is under them: model 0 is the piece's own mesh, the others a
    // support for each level (pipes: 1 on an object, 2-4 levels; tracks: 1-4 levels, 5 at ground
    // level or in a factory, 6-7 on an object).
    private static void ToolsScaffolding(Level level)
    {
        foreach (GameObject prefab in level.Prefabs.Values)
        {
            ScaffoldingCheck check = prefab.GetComponent<ScaffoldingCheck>();
            TrainMeshReference reference = prefab.GetComponent<TrainMeshReference>();
            if (check == null || reference == null)
            {
                continue;
            }
            check._groundMask = 1 << GroundLayer;
            check._objectMask = 1;
            check._scaffoldingMask = 1 << ScaffoldingLayer;
            check._factoryCeilingMask = 1 << BuildingLayer;
            check._trackFactoryCeilingMask = 1 << CeilingLayer;
            GameObject box = Part("Scaffolding Check", prefab);
            box.layer = ScaffoldingLayer;
            box.transform.localPosition = new Vector3(0f, -9.5f, 0f);
            BoxCollider reach = box.AddComponent<BoxCollider>();
            reach.size = new Vector3(0.8f, 20f, 0.8f);
            reach.isTrigger = true;
            check._myScaffoldingCheckBoxes.Add(reach);
            check._scaffoldingInMyWayCheckBoxes.Add(reach);

            check._isPipe = reference._waterPipe != null;
            check._isMineCart = prefab.GetComponent<PlayerSelectionAndHover>()._myObjectType == "MineCart";
            if (!check._isPipe && !check._isMineCart)
            {
                continue;
            }
            check._iHaveScaffolding = true;
            check._modelList.Add(reference._myTrainMesh);
            for (int i = 1; i < (check._isPipe ? 5 : 8); i++)
            {
                GameObject model = Part("Support " + i, prefab);
                model.SetActive(false);
                model.AddComponent<MeshFilter>().mesh = new Mesh();
                model.AddComponent<MeshRenderer>().material = BlankMaterial();
                TrainMesh mesh = model.AddComponent<TrainMesh>();
                mesh._ceilingCastMask = 1 << BuildingLayer;
                mesh._trackCeilingCastMask = 1 << CeilingLayer;
                check._modelList.Add(mesh);
            }
            reference._myScaffoldingCheck = check;
            if (check._isPipe)
            {
                reference._waterPipe._myScaffolding = check;
            }
            else
            {
                reference._mineCartTrack._myScaffolding = check;
            }
        }
    }

    // The dirt a dragged piece leaves on the ground outdoors (the drag tool lays it where there is
    // pavement and no ceiling), and the dirt under a farm, which registers it as it starts.
    private static void ToolsDirtPlanes(Level level)
    {
        level.Drag._dirtplaneMaterialThisMap = BlankMaterial();
        level.Drag._resourceMaterialThisMap = BlankMaterial();
        foreach (GameObject prefab in level.Prefabs.Values)
        {
            TrainMeshReference reference = prefab.GetComponent<TrainMeshReference>();
            Farm farm = prefab.GetComponent<Farm>();
            if (prefab.GetComponent<ScaffoldingCheck>() != null && reference != null)
            {
                reference._dirtPlane = ToolsDirtPlane(prefab);
                reference._dirtPlane.gameObject.SetActive(false);
            }
            else if (farm != null)
            {
                farm._myDirtPlane = ToolsDirtPlane(prefab);
                farm._myDirtPlane._grabsDirtAoPlaneOnAwake = true;
            }
        }
    }

    // A square of dirt just over the ground's top under a piece built at ground level.
    private static DirtPlane ToolsDirtPlane(GameObject piece)
    {
        GameObject plane = Part("Dirt Plane", piece);
        plane.transform.localPosition = new Vector3(0f, 0.51f, 0f);
        ToolsQuad(plane);
        DirtPlane dirt = plane.AddComponent<DirtPlane>();
        dirt._isDirtPlane = true;
        dirt._combineType = "DirtPlane";
        dirt._pavementMask = 1 << GroundLayer;
        dirt._ceilingMask = 1 << BuildingLayer;
        dirt._ceilingCastMask = 1 << BuildingLayer;
        dirt._trackCeilingCastMask = 1 << CeilingLayer;
        return dirt;
    }

    // The buildings placed outdoors puff as they go up (the factory's and the drones' puffs are
    // set off by their own code).
    private static void ToolsPuffs(Level level)
    {
        string[,] puffs =
        {
            { "GreenFarm", "Farm" }, { "RedFarm", "Farm" }, { "MiningRig", "MiningRig" }, { "OilRig", "OilRig" },
            { "ResearchDome", "ResearchBay" }, { "WaterReservoir", "WaterReservoir" }, { "Rocket", "Rocket" },
            { "TrainSilo", "TrainSilo" }, { "PowerStation", "PowerStation" }, { "PowerPole", "PowerPole" }, { "DroneBay", "DroneBay" }
        };
        for (int i = 0; i < puffs.GetLength(0); i++)
        {
            level.Prefabs[puffs[i, 0]].AddComponent<PuffOutsideCreator>()._puffType = puffs[i, 1];
        }
    }

    // The factory's warning signs show as icons on the canvas at their place on the screen, hidden
    // with the factory's interior.
    private static void ToolsSignIcons(Level level)
    {
        GameObject icon = Host.Prefab("Sign Icon");
        icon.AddComponent<RectTransform>();
        icon.AddComponent<Image>();
        CenterKeeper keeper = level.Prefabs["Factory"].transform.GetComponentsInChildren<CenterKeeper>()[0];
        foreach (GameObject sign in new GameObject[] { keeper._noPowerBillboardREAL, keeper._noDoorBillboardREAL, keeper._noPowerNoDoorBillboardREAL })
        {
            ToolsQuad(sign);
            SpriteLookAtCamera look = sign.AddComponent<SpriteLookAtCamera>();
            look._testVisibilityRenderer = sign.GetComponent<MeshRenderer>();
            look._myScreenImagePrefab = icon;
            look._factoryCeilingCastMask = 1 << BuildingLayer;
        }
    }

    // The values RtsCamera, RtsCameraMouse and RtsCameraKeys get in the Inspector.
    private static void ToolsCamera(Level level)
    {
        RtsCamera rts = level.Camera.GetComponent<RtsCamera>();
        rts.Smoothing = true;
        rts.MoveDampening = 5f;
        rts.ZoomDampening = 5f;
        rts.RotationDampening = 5f;
        rts.TiltDampening = 5f;
        rts.TerrainHeightViaPhysics = true;
        rts.TerrainPhysicsLayerMask = -1;
        rts.CameraRadius = 1f;

        RtsCameraMouse mouse = level.Camera.GetComponent<RtsCameraMouse>();
        mouse.MouseOrbitButton = KeyCode.Mouse2;
        mouse.AllowScreenEdgeMove = true;
        mouse.ScreenEdgeMoveBreaksFollow = true;
        mouse.ScreenEdgeBorderWidth = 4;
        mouse.MoveSpeed = 30f;
        mouse.AllowPan = true;
        mouse.PanBreaksFollow = true;
        mouse.PanSpeed = 50f;
        mouse.AllowRotate = true;
        mouse.RotateSpeed = 360f;
        mouse.AllowTilt = true;
        mouse.TiltSpeed = 200f;
        mouse.AllowZoom = true;
        mouse.ZoomSpeed = 500f;

        RtsCameraKeys keys = level.Camera.GetComponent<RtsCameraKeys>();
        keys.MoveSpeed = 30f;
        keys.FastMoveSpeed = 90f;
        keys.RotateSpeed = 90f;
        keys.TiltSpeed = 45f;
        keys.ZoomSpeed = 30f;

        // RtsCamera.GetTerrainHeightAtWorldPos reads the active terrain.
        Child("Terrain", null).AddComponent<Terrain>();
    }

    // Short blank clips for the camera's interface and build sounds.
    private static void ToolsSounds(Level level)
    {
        CameraOrientedSoundEffects sounds = level.Camera.GetComponent<CameraOrientedSoundEffects>();
        sounds._selectionClip = ToolsClip("Selection");
        sounds._menuSelectionClip = ToolsClip("Menu Selection");
        sounds._menuCloseClip = ToolsClip("Menu Close");
        sounds._deletionClip = ToolsClip("Deletion");
        sounds._cantDoClip = ToolsClip("Can't Do");
        sounds._buildClipSmall = ToolsClip("Build Small");
        sounds._buildClipMedium = ToolsClip("Build Medium");
        sounds._buildClipLarge = ToolsClip("Build Large");
        sounds._buildClipHuge = ToolsClip("Build Huge");
    }

    // Half a second of silence.
    private static AudioClip ToolsClip(string name)
    {
        return AudioClip.Create(name, 22050, 1, 44100, false);
    }

    // A conveyor counts itself into the factory above it; a transfer claw's loop sound joins the
    // factory's audio tile. Added only where the factory's part has not added them already.
    private static void ToolsAudioRegisters(Level level)
    {
        foreach (string conveyor in new string[] { "ConveyorStraight", "ConveyorTurnLeft", "ConveyorTurnRight" })
        {
            GameObject prefab = level.Prefabs[conveyor];
            if (prefab.transform.GetComponentsInChildren<AudioRegister>().Length == 0)
            {
                ToolsAudioRegister("Conveyor Audio", prefab, "conveyor");
            }
        }
        RobotArm arm = level.Prefabs["TransferClaw"].GetComponent<RobotArm>();
        if (arm._loopAudio == null)
        {
            AudioRegister loop = ToolsAudioRegister("Claw Audio", arm.gameObject, "robotArm");
            loop._setTileAsParent = true;
            arm._loopAudio = loop.GetComponent<AudioSource>();
        }
    }

    private static AudioRegister ToolsAudioRegister(string name, GameObject parent, string audioType)
    {
        GameObject audio = Part(name, parent);
        audio.AddComponent<AudioSource>();
        AudioRegister register = audio.AddComponent<AudioRegister>();
        register._audioType = audioType;
        register._registerToFactory = true;
        register._ceilingCastMask = 1 << BuildingLayer;
        return register;
    }

    // A level as a colony started from the menu has it: the objects the start scene keeps across
    // scenes (the Steam manager with its language, the scene loader), the level, and the loader
    // reading the level's default save into it as a new colony named after the scene (a later
    // start loads that colony's save, once the game has saved it).
    private static void ToolsLevel()
    {
        GameObject steam = Child("SteamManager", null);
        steam.tag = "SteamManager";
        steam.AddComponent<SteamManager>()._currentGameLanguage = "english";
        BuildLevel();
        foreach (LevelEntry entry in s_Levels)
        {
            if (entry.Name == ToolsLevelName)
            {
                Host.Find("Main Camera").GetComponent<MarketSaturation>()._revenueGoal = entry.Revenue;
            }
        }
        GameObject loaderObject = Child("SceneLoader", null);
        loaderObject.tag = "SaveLoader";
        SceneLoader loader = loaderObject.AddComponent<SceneLoader>();
        loader._loadLevelName = ToolsLevelName;
        loader._loadFileString = SceneManager.GetActiveScene().name;
        loader.StartCoroutine(loader.LoadFromString(loader._loadLevelName, loader._loadFileString));
    }

    // "DeveloperTools": the developer rig of a trailer session on a level: TrailerCameraControls on
    // the main camera (its P key presses the level's pause button), the stop-motion rig with its
    // screenshot camera, the log writer, the time-scale and FPS tools, and a sky time slider.
    private static void BuildDeveloperTools()
    {
        ToolsLevel();
        GameObject camera = Host.Find("Main Camera");
        GameObject root = Child("Developer Tools", null);

        GameObject rig = Child("Stop Motion Rig", root.transform);
        StopMotionCamera stopMotion = rig.AddComponent<StopMotionCamera>();
        GameObject shotCamera = Child("Screenshot Camera", rig.transform);
        shotCamera.AddComponent<Camera>();
        HiResScreenshots shots = shotCamera.AddComponent<HiResScreenshots>();
        shots.resWidth = 16;
        shots.resHeight = 9;
        shotCamera.SetActive(false);
        stopMotion._screenShotCameraTransform = shotCamera.transform;

        TrailerCameraControls trailer = camera.AddComponent<TrailerCameraControls>();
        trailer._stopMotionCamera = rig;
        trailer._pauseButton = Object.FindObjectsOfType<UIPauseButton>()[0];

        root.AddComponent<DebugWriteToFile>();
        root.AddComponent<DeveloperSetTimeScale>();
        root.AddComponent<FPSCounter>();
        // Under the HUD: the loading screen stays the canvas's last child.
        Transform hud = Host.Find("HUD").transform;
        UIText("HUD FPS", hud, "").gameObject.AddComponent<HUDFPS>();

        GameObject sky = Child("Sky", root.transform);
        AzureSkyLiteController skyController = sky.AddComponent<AzureSkyLiteController>();
        GameObject time = UIChild("Time Slider", hud);
        time.AddComponent<Slider>().maxValue = 24f;
        time.AddComponent<TimeSlider>().sky = skyController;
    }

    // "EditorTools": the editor tools of a level, each with its Inspector tick off, and what they
    // work on. The host's input ticks one (set "Resource Grid" _regenerateResourcesButton true)
    // and the next frame's update runs it, as the editor's does.
    private static void BuildEditorTools()
    {
        ToolsLevel();
        Vector3 resourceArea = new Vector3(-300f, 0f, -300f);
        GameObject root = Child("Editor Tools", null);
        root.AddComponent<SetPricesEditor>();
        root.AddComponent<RemoveShadowsInEditor>();

        // Resource deposits generated in a 100 x 100 map area outlined by its edge highlight.
        GameObject master = Child("Resource Grid", root.transform);
        master.AddComponent<ResourceGridGeneratorMaster>();
        GameObject generator = Child("Resource Grid Generator", master.transform);
        ResourceGridGenerator grid = generator.AddComponent<ResourceGridGenerator>();
        GameObject edges = Child("Map Edge", null);
        edges.transform.position = resourceArea;
        MapEdgeHighlight highlight = edges.AddComponent<MapEdgeHighlight>();
        highlight._top = Child("Top", edges.transform);
        highlight._bottom = Child("Bottom", edges.transform);
        highlight._left = Child("Left", edges.transform);
        highlight._right = Child("Right", edges.transform);
        highlight._xDimension = 100;
        highlight._zDimension = 100;
        grid._mapEdgeHighlight = highlight;
        grid._validPointCheckmask = 1;
        grid._mapResource = Host.Prefab("Map Resource");
        grid._mapResource.AddComponent<BoxCollider>();
        grid._mapResource.AddComponent<Resource>()._singleItemType = "Iron Ore";

        // A group of deposits as an artist lays them out: each holds its model and its ore.
        GameObject setup = Child("Resource Setup", root.transform);
        setup.AddComponent<ResourceSetupScript>();
        GameObject group = Child("Resource Group", setup.transform);
        for (int i = 0; i < 2; i++)
        {
            GameObject deposit = Child("Deposit " + i, group.transform);
            deposit.transform.position = resourceArea + new Vector3(i * 10f, 0f, -80f);
            Child("Model", deposit.transform);
            GameObject ore = Child("Ore", deposit.transform);
            ore.AddComponent<MeshFilter>();
            ore.AddComponent<MeshRenderer>().material = BlankMaterial();
            ore.AddComponent<DirtPlane>();
            ore.AddComponent<Resource>()._singleItemType = "Coal Ore";
        }

        // Power connection effects, one nested a level deeper, and one other sound.
        GameObject wires = Child("Wire Connections", root.transform);
        wires.AddComponent<ChangeElectricConnectAudio>();
        Child("FX_WireConnect_Glow", wires.transform).AddComponent<AudioSource>();
        Child("FX_WireConnect_Glow (1)", Child("Pole", wires.transform).transform).AddComponent<AudioSource>();
        Child("Hum", wires.transform).AddComponent<AudioSource>();

        // Ravine planes laid by hand, to be replaced by the ravine plane prefab.
        GameObject ravines = Child("Ravines", root.transform);
        GameObject ravinePlane = Host.Prefab("Ravine Plane");
        ravinePlane.AddComponent<BoxCollider>();
        ravinePlane.AddComponent<RavinePlane>();
        ravines.AddComponent<RavinePlaneFix>()._ravinePlane = ravinePlane;
        for (int i = 0; i < 2; i++)
        {
            GameObject plane = Child("Ravine " + i, ravines.transform);
            plane.transform.position = resourceArea + new Vector3(i * 4f, 2f, -60f);
            plane.transform.localScale = new Vector3(4f, 1f, 2f + i);
        }

        // A HUD panel whose texts are fitted: two tagged by TextElementLoaderNoAdjust.
        GameObject panel = UIChild("Best Fit Panel", Host.Find("HUD").transform);
        panel.AddComponent<UIBestFitTextSetter>();
        panel.AddComponent<UISetAllTextBestFit>();
        for (int i = 0; i < 2; i++)
        {
            Text text = UIText("Tagged " + i, panel.transform, "Tagged");
            text.fontSize = 14 + i * 16;
            text.gameObject.AddComponent<TextElementLoaderNoAdjust>()._myTextElement = text;
        }
        UIText("Untagged", UIChild("Row", panel.transform).transform, "Untagged").fontSize = 40;

        // Switched on, it rewrites data/Languages/englishPreset.txt as it does in the editor.
        GameObject preset = Child("Preset Tool", root.transform);
        preset.SetActive(false);
        preset.AddComponent<ReplaceEnglishPreset>();
    }

    // "ToolsDemo", the asset demos: the translucent image control center (dragged by the pointer)
    // with its handle and its blur size slider and label, an FXV jet with its shield and a drone
    // bobbing beside it, a character with its reset trigger, and the wheel of the post-processing
    // example.
    private static void BuildToolsDemo()
    {
        GameObject camera = Child("Main Camera", null);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 2f, -20f);

        GameObject canvas = UIChild("Demo Canvas", null);
        canvas.AddComponent<Canvas>();
        GameObject center = UIChild("Control Center", canvas.transform);
        ((RectTransform)center.transform).sizeDelta = new Vector2(400f, 600f);
        ControlCenter control = center.AddComponent<ControlCenter>();
        GameObject handle = UIChild("Handle", center.transform);
        ((RectTransform)handle.transform).sizeDelta = new Vector2(400f, 40f);
        control.handle = (RectTransform)handle.transform;
        // The blur size slider shows its value on the label.
        SetText blurSize = UIText("Blur Size", center.transform, "").gameObject.AddComponent<SetText>();
        Slider blurSlider = UIChild("Blur Slider", center.transform).AddComponent<Slider>();
        blurSlider.maxValue = 4f;
        blurSlider.onValueChanged.AddListener(blurSize.Set);

        GameObject jet = Child("Jet", null);
        jet.AddComponent<FXVRotate>().rotationSpeed = new Vector3(0f, 90f, 0f);
        GameObject shieldObject = Child("Shield", jet.transform);
        shieldObject.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
        FXVShield shield = shieldObject.AddComponent<FXVShield>();
        shield.hitPrefab = Host.Prefab("Shield Hit");
        shield.hitPrefab.AddComponent<MeshFilter>();
        shield.hitPrefab.AddComponent<MeshRenderer>().material = BlankMaterial();
        shield.hitPrefab.AddComponent<FXVShieldHit>();
        jet.AddComponent<FXVJetWithShield>().shield = shield;
        DemoGun gun = camera.AddComponent<DemoGun>();
        gun._bulletPrefab = Host.Prefab("Bullet");
        gun._bulletPrefab.AddComponent<FXVBullet>().speed = 50f;
        GameObject drone = Child("Drone", null);
        drone.transform.position = new Vector3(10f, 0f, 0f);
        drone.AddComponent<FXVSinPos>();

        GameObject character = Child("Character", null);
        character.transform.position = new Vector3(-10f, 0f, 0f);
        character.AddComponent<Animator>();
        character.AddComponent<FXVCharacter>();
        character.AddComponent<BoxCollider>();
        character.AddComponent<Rigidbody>().isKinematic = true;
        GameObject reset = Child("Reset Trigger", null);
        reset.transform.position = new Vector3(-10f, 0f, 10f);
        reset.AddComponent<BoxCollider>().isTrigger = true;
        reset.AddComponent<FXVResetTrigger>();

        GameObject wheel = Child("Wheel", null);
        wheel.transform.position = new Vector3(0f, 0f, 10f);
        wheel.AddComponent<Rigidbody>();
        ExampleWheelController controller = wheel.AddComponent<ExampleWheelController>();
        controller.acceleration = 1f;
        GameObject blur = Child("Motion Vectors", wheel.transform);
        blur.AddComponent<MeshFilter>();
        controller.motionVectorRenderer = blur.AddComponent<MeshRenderer>();
        controller.motionVectorRenderer.material = BlankMaterial();
    }

    // The demo's gun: each click shoots a bullet from its camera along the ray through the mouse.
    private class DemoGun : MonoBehaviour
    {
        public GameObject _bulletPrefab;

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                Instantiate(_bulletPrefab, ray.origin, Quaternion.identity).GetComponent<FXVBullet>().Shoot(ray.direction);
            }
        }
    }

    // "ToolsTileGrid", a tile grid: TileMeshGenMaster lays out its blocks of tiles from the tile parent prefab, each
    // tile with a fence on every side, and builds blockers along the edges of land.
    private static void BuildToolsTileGrid()
    {
        GameObject camera = Child("Main Camera", null);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        GameObject tileParent = Host.Prefab("Tile Parent");
        GameObject tile = Part("Tile", tileParent);
        GameObject[] fences = { Part("Left Fence", tile), Part("Right Fence", tile), Part("Up Fence", tile), Part("Down Fence", tile) };
        tileParent.AddComponent<MeshFilter>();
        tileParent.AddComponent<MeshRenderer>().material = BlankMaterial();
        tileParent.AddComponent<TileMeshGen>();
        ToolsQuad(tile);
        TileToggle toggle = tile.AddComponent<TileToggle>();
        TileToggleFence[] fenceToggles = new TileToggleFence[4];
        Vector3[] sides = { Vector3.left, Vector3.right, Vector3.forward, Vector3.back };
        for (int i = 0; i < 4; i++)
        {
            fences[i].transform.localPosition = sides[i];
            fences[i].transform.localRotation = Quaternion.LookRotation(sides[i]);
            ToolsQuad(fences[i]);
            fenceToggles[i] = fences[i].AddComponent<TileToggleFence>();
            fenceToggles[i]._myCollider = fences[i].AddComponent<BoxCollider>();
            fenceToggles[i]._myCollider.enabled = false;
            fenceToggles[i]._myTile = toggle;
        }
        toggle._leftFence = fenceToggles[0];
        toggle._rightFence = fenceToggles[1];
        toggle._upFence = fenceToggles[2];
        toggle._downFence = fenceToggles[3];

        TileMeshGenMaster master = Child("Tile Grid", null).AddComponent<TileMeshGenMaster>();
        master._tileParent = tileParent;
        master._carvePrefab = Host.Prefab("Carver");
        master._carvePrefab.AddComponent<BoxCollider>();
    }

    // A four-vertex square mesh with a material.
    private static void ToolsQuad(GameObject go)
    {
        Mesh quad = new Mesh();
        quad.vertices = new Vector3[] { new Vector3(-1f, 0f, -1f), new Vector3(1f, 0f, -1f), new Vector3(-1f, 0f, 1f), new Vector3(1f, 0f, 1f) };
        quad.triangles = new int[] { 0, 2, 1, 1, 2, 3 };
        go.AddComponent<MeshFilter>().mesh = quad;
        go.AddComponent<MeshRenderer>().material = BlankMaterial();
    }
}
