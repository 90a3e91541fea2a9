// The level scenes: every level that SaveGameManager lists (SaveGameManager.cs:491-542) is built by
// this one builder (SceneLoader loads them by name; level.Name tells which one is being built).
//
// How it is organised, and how to extend it for a job:
//  - BuildLevel names the layers and makes a Level (the class below) in this order: the main camera
//    with the managers that the game looks up on Camera.main (LevelCamera), the prefab placeholders
//    (LevelPrefabs in Scenes.Level.Prefabs.cs: the DragSelecter on the camera with every prefab and
//    ghost it holds, which SceneLoader gathers), the canvas with the HUD and, as its last child, the
//    loading screen (LevelCanvas), and the ground (LevelGround).
//  - Then it calls one partial method per area, in this order:
//      ExtendBuilding, ExtendFactoryRunning, ExtendVehicles, ExtendRobots, ExtendMarketResearch,
//      ExtendCameraSoundTools, ExtendFirstPerson, ExtendInLevelMenus.
//    A helper who needs more for a job (a component, child or collider on a prefab, a manager's
//    Inspector value, a HUD element) implements its area's method in its own file
//    example/Scenes.Level.<Area>.cs as `static partial void ExtendVehicles(Level level) { ... }` and
//    reaches the objects through the Level's fields. Prefabs are Host.Prefab objects: parent a new
//    child to a prefab before adding its components.
//  - The HUD's UI objects are children of level.Hud; the loading screen must stay the canvas's
//    last child (SceneLoader.LoadFromString takes it by index).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

// What the level builder made, for the area methods that extend it.
public sealed class Level
{
    public string Name;
    public GameObject Player;
    public GameObject Camera;
    public DragSelecter Drag;
    public Transform Canvas;
    public Transform Hud;
    public GameObject LoadingScreen;
    public GameObject Options;
    public UIButtonSaveAndExit SaveAndExit;
    public UIButtonExitNoSave ExitNoSave;
    public GameObject Ground;
    public GameObject Box;
    public GameObject PowerLine;
    // Every prefab placeholder by its SaveGameObject type (the first field of its save record).
    public Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
}

public static partial class Scenes
{
    // The scene names SceneLoader loads (SaveGameManager.DeveloperWriteDefaultMiniSaveInfo).
    public static readonly string[] LevelNames =
    {
        "Level_BigCliffs", "Level_Craters", "Level_CoastLine", "Level_BigIslands", "Level_OpenSpace",
        "Level_BigLake", "Level_IslandHopper", "Level_CompactCanyon", "Level_BigCliffs_ResourceClusters",
        "Level_Lakes", "Level_CenterMesa", "Level_OpenSpaceRocketsOnly", "Level_BigLake_CenterResources"
    };

    // The project's layers (its Tags and Layers settings).
    public const int GroundLayer = 8;
    public const int FactoryPlayerSelectLayer = 9;
    public const int RobotLayer = 10;
    public const int ScaffoldingLayer = 11;
    public const int FactoryFindLayer = 12;
    // The factory building's root, which the pieces inside find by casting up (FactoryFindAwake
    // casts on "FactoryFindLayer").
    public const int BuildingLayer = FactoryFindLayer;
    public const int WallLayer = 14;
    public const int CeilingLayer = 15;
    // Unity's own layer that rays cast without a mask pass through.
    public const int IgnoreRaycastLayer = 2;

    static partial void ExtendBuilding(Level level);
    static partial void ExtendFactoryRunning(Level level);
    static partial void ExtendVehicles(Level level);
    static partial void ExtendRobots(Level level);
    static partial void ExtendMarketResearch(Level level);
    static partial void ExtendCameraSoundTools(Level level);
    static partial void ExtendFirstPerson(Level level);
    static partial void ExtendInLevelMenus(Level level);

    private static void BuildLevel()
    {
        Host.SetLayerName(GroundLayer, "Ground");
        Host.SetLayerName(FactoryPlayerSelectLayer, "FactoryPlayerSelect");
        Host.SetLayerName(RobotLayer, "Robot");
        Host.SetLayerName(ScaffoldingLayer, "Scaffolding");
        Host.SetLayerName(FactoryFindLayer, "FactoryFindLayer");
        Host.SetLayerName(WallLayer, "Wall");
        Host.SetLayerName(CeilingLayer, "Ceiling");
        Level level = new Level();
        level.Name = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        LevelCamera(level);
        LevelPrefabs(level);
        LevelCanvas(level);
        LevelGround(level);
        ExtendBuilding(level);
        ExtendFactoryRunning(level);
        ExtendVehicles(level);
        ExtendRobots(level);
        ExtendMarketResearch(level);
        ExtendCameraSoundTools(level);
        ExtendFirstPerson(level);
        ExtendInLevelMenus(level);
        PieceBodies(level);
    }

    // A scene object, under parent when one is given.
    private static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        return go;
    }

    // A UI object: a RectTransform under parent.
    private static GameObject UIChild(string name, Transform parent)
    {
        GameObject go = Child(name, parent);
        go.AddComponent<RectTransform>();
        return go;
    }

    private static Text UIText(string name, Transform parent, string text)
    {
        Text label = UIChild(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static Material BlankMaterial()
    {
        return new Material(Shader.Find("Standard"));
    }

    // The main camera and what the game looks up on it.
    private static void LevelCamera(Level level)
    {
        // The camera's parent is the player, where the first-person layer's PlayerPerspective goes
        // (Camera.main.transform.parent). It is the scene's first object, so the camera's managers
        // wake before the HUD that reads them.
        level.Player = Child("Player", null);
        GameObject camera = Child("Main Camera", level.Player.transform);
        level.Camera = camera;
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 40f, -40f);
        camera.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
        camera.AddComponent<Camera>();
        AudioMixer mixer = new AudioMixer();
        AudioSource audio = camera.AddComponent<AudioSource>();
        audio.outputAudioMixerGroup = new AudioMixerGroup(mixer);

        // Farms find their managers as the camera's children 0 (red) and 1 (green).
        Child("Red Farm Manager", camera.transform).AddComponent<FarmManager>()._farmCreateResourceTime = 10f;
        Child("Green Farm Manager", camera.transform).AddComponent<FarmManager>()._farmCreateResourceTime = 10f;

        // The player's record (money, research, month, upgrades, market): saved and loaded last.
        SaveGameObject player = camera.AddComponent<SaveGameObject>();
        player._saveGameType = "Player";
        player._loadPriority = 5;

        camera.AddComponent<Upgrades>();
        camera.AddComponent<PlayerMoney>();
        camera.AddComponent<SaveGameManager>();
        camera.AddComponent<PowerConsumerManager>();
        camera.AddComponent<MarketSaturation>();
        camera.AddComponent<GoalManager>();
        camera.AddComponent<ResearchDomeManager>();
        camera.AddComponent<RobotManager>();
        camera.AddComponent<RobotSupplyCapManager>();
        camera.AddComponent<BoxCreatorManager>();
        camera.AddComponent<CombinerManager>();
        camera.AddComponent<RocketManager>();
        camera.AddComponent<ConveyorLoadStationRunner>();
        camera.AddComponent<ConveyorManagerRunnerCollection>();
        camera.AddComponent<ContainerUpdateManager>();
        camera.AddComponent<TrainManager>();
        camera.AddComponent<ClawTrainManager>();
        camera.AddComponent<TrainTunnelEntranceManager>();
        camera.AddComponent<TruckTunnelEntranceManager>();
        camera.AddComponent<TrackDataManger>();
        camera.AddComponent<FactoryInteriorViewManager>();
        camera.AddComponent<PlayerSale>();
        camera.AddComponent<CameraSteamManagerReference>();
        camera.AddComponent<CanvasReferenceWorldSprite>();
        camera.AddComponent<AudioOptionsReference>();
        camera.AddComponent<PlayerSelectionUIMenus>();
        camera.AddComponent<BoxParticleManager>();
        camera.AddComponent<StaticMeshCombineMaster>();

        // Per ore, a manager for producers without add-ons (type 0) and one for water-fed (type 1).
        ResourceManagerDirector director = camera.AddComponent<ResourceManagerDirector>();
        director._crudeOilManager = ResourceManagers(camera);
        director._ironOreManager = ResourceManagers(camera);
        director._coalOreManager = ResourceManagers(camera);
        director._goldOreManager = ResourceManagers(camera);

        RtsCamera rts = camera.AddComponent<RtsCamera>();
        camera.AddComponent<RtsCameraMouse>();
        camera.AddComponent<RtsCameraKeys>();
        rts._followObject = Child("Camera Focus", null);
        rts.Distance = 40f;
        rts.Tilt = 45f;
        rts.MinDistance = 10f;
        rts.MaxDistance = 120f;
        rts.MinTilt = 20f;
        rts.MaxTilt = 85f;
        rts.MinBounds = new Vector3(-250f, -10f, -250f);
        rts.MaxBounds = new Vector3(250f, 100f, 250f);

        CameraOrientedSoundEffects sounds = camera.AddComponent<CameraOrientedSoundEffects>();
        sounds._myAudioSource = audio;
        sounds._myBuildAudioSource = camera.AddComponent<AudioSource>();

        PuffManager puffs = camera.AddComponent<PuffManager>();
        puffs._puffContainerBigExtPrefab = Puff("Puff Container Big");
        puffs._puffContainerSmallExtPrefab = Puff("Puff Container Small");
        puffs._puffDroneBayPrefab = Puff("Puff Drone Bay");
        puffs._puffFactoryPrefab = Puff("Puff Factory");
        puffs._puffFarmPrefab = Puff("Puff Farm");
        puffs._puffContainerBigIntPrefab = Puff("Puff Container Big Inside");
        puffs._puffContainerSmallIntPrefab = Puff("Puff Container Small Inside");
        puffs._puffMiningRigPrefab = Puff("Puff Mining Rig");
        puffs._puffOilRigPrefab = Puff("Puff Oil Rig");
        puffs._puffPowerStationPrefab = Puff("Puff Power Station");
        puffs._puffResearchBayWaterReservoirPrefab = Puff("Puff Research Bay");
        puffs._puffRocketPrefab = Puff("Puff Rocket");
        puffs._puffTrainSiloPrefab = Puff("Puff Train Silo");
        puffs._puffTunnelPrefab = Puff("Puff Tunnel");
        puffs._puffCrateMakerExtPrefab = Puff("Puff Crate Maker");
        puffs._puffCrateMakerIntPrefab = Puff("Puff Crate Maker Inside");
        puffs._puffRefinerCombinerIntPrefab = Puff("Puff Refiner");
        puffs._puffSmallSquareIntPrefab = Puff("Puff Small Square Inside");
        puffs._puffTransferTubeLongIntPrefab = Puff("Puff Transfer Tube Inside");
        puffs._puffPowerPolePrefab = Puff("Puff Power Pole");
        puffs._puffSmallSquareExtPrefab = Puff("Puff Small Square");
        puffs._puffTransferTubeLongExtPrefab = Puff("Puff Transfer Tube");
        puffs._puffSmallSquareRobotExtPrefab = Puff("Puff Robot");
        puffs._puffSmallSquareRobotIntPrefab = Puff("Puff Robot Inside");

        AudioManager audioManager = camera.AddComponent<AudioManager>();
        audioManager._audioTilePrefab = Host.Prefab("Audio Tile");
        audioManager._audioTilePrefab.AddComponent<AudioTile>();
        audioManager._mapStartX = -100;
        audioManager._mapStartZ = -100;
        audioManager._mapSizeX = 10;
        audioManager._mapSizeZ = 10;

        Child("EventSystem", null).AddComponent<UnityEngine.EventSystems.EventSystem>();
    }

    private static ResourceManager ResourceManagers(GameObject camera)
    {
        ResourceManager noAddons = camera.AddComponent<ResourceManager>();
        ResourceManager water = camera.AddComponent<ResourceManager>();
        water._myResourceManagerType = 1;
        noAddons._noAddons = noAddons;
        noAddons._water = water;
        water._noAddons = noAddons;
        water._water = water;
        return noAddons;
    }

    private static GameObject Puff(string name)
    {
        GameObject puff = Host.Prefab(name);
        puff.AddComponent<ParticleReference>()._myParticle = puff.AddComponent<ParticleSystem>();
        return puff;
    }

    // The canvas: the HUD, then the loading screen as its last child.
    private static void LevelCanvas(Level level)
    {
        GameObject canvas = UIChild("Canvas", null);
        level.Canvas = canvas.transform;
        canvas.AddComponent<Canvas>();
        CanvasLoader loader = canvas.AddComponent<CanvasLoader>();
        loader._uiHoverGeneratePrefab = Generate("Hover Generate");
        loader._uiErrorGeneratePrefab = Generate("Error Generate");
        level.Camera.GetComponent<CanvasReferenceWorldSprite>()._canvasReference = canvas.transform;

        level.Hud = UIChild("HUD", canvas.transform).transform;
        GameObject icons = UIChild("World Icons", level.Hud);
        level.Camera.GetComponent<CanvasReferenceWorldSprite>()._iconsOnCanvasTransformParent = icons.transform;
        level.Camera.GetComponent<CanvasReferenceWorldSprite>()._3dCashFlyTransformParent = UIChild("Cash Fly 3D", level.Hud).transform;
        PlayerMoney money = level.Camera.GetComponent<PlayerMoney>();
        money._cashFlyParent = UIChild("Cash Fly", level.Hud).AddComponent<UICashFlyParent>();
        money._cashFlyAtMouseParent = UIChild("Cash Fly At Mouse", level.Hud).AddComponent<UICashFlyParent>();

        // The goal bar and the mission start, success, medal and fail panels, each in the
        // one-goal layout that MarketSaturation uses.
        // The goal is the level's revenue goal that the level select shows.
        MarketSaturation market = level.Camera.GetComponent<MarketSaturation>();
        foreach (LevelEntry entry in s_Levels)
        {
            if (entry.Name == level.Name)
            {
                market._revenueGoal = entry.Revenue;
            }
        }
        market._goalSelectorTransform = GoalSelector("Goals", level.Hud, true);
        market._missionStartGoalTrasformSelector = GoalSelector("Mission Start", level.Hud, true);
        market._missionSuccessGoalTrasformSelector = GoalSelector("Mission Success", level.Hud, false);
        market._missionSuccessMedalionGoalTrasformSelector = GoalSelector("Mission Medallion", level.Hud, false);
        market._missionFailGoalTrasformSelector = GoalSelector("Mission Fail", level.Hud, false);

        // The options panel, closed; its volume slider is what AudioManager and the loader read.
        GameObject options = UIChild("Options", level.Hud);
        level.Options = options;
        options.SetActive(false);
        GameObject volume = UIChild("Volume", options.transform);
        UIOptionsAudioSlider audioSlider = volume.AddComponent<UIOptionsAudioSlider>();
        audioSlider._audioMixer = level.Camera.GetComponent<AudioSource>().outputAudioMixerGroup.audioMixer;
        audioSlider._masterAudioSlider = volume.AddComponent<Slider>();
        audioSlider._masterAudioSlider.maxValue = 100f;
        level.Camera.GetComponent<AudioOptionsReference>()._audioSliderReference = audioSlider;

        // UI buttons find these on the canvas root.
        CurosorSetter cursor = canvas.AddComponent<CurosorSetter>();
        cursor._loader = loader;
        level.Drag._cursorSetter = cursor;
        canvas.AddComponent<UIOpenMenuCache>();

        GameMenu(level);

        GameObject loading = UIChild("LoadingScreen", canvas.transform);
        level.LoadingScreen = loading;
        level.SaveAndExit._loadingScreen = loading;
        level.ExitNoSave._loadingScreen = loading;
        LoadingScreenBehavior loadingScreen = loading.AddComponent<LoadingScreenBehavior>();
        loadingScreen._loadBarShrink = (RectTransform)UIChild("Load Bar", loading.transform).transform;
        loadingScreen._myTextTip = UIText("Tip", loading.transform, "");
    }

    // The game menu: its button opens the panel with save, save and exit, exit without saving
    // and quit, and the notice a save flashes.
    private static void GameMenu(Level level)
    {
        GameObject flasher = UIChild("SaveFlasher", level.Hud);
        UISaveFlasher saveFlasher = flasher.AddComponent<UISaveFlasher>();
        saveFlasher._foreText = UIText("Saved", flasher.transform, "Saved");
        saveFlasher._backText = UIText("Saved Shadow", flasher.transform, "Saved");
        flasher.SetActive(false);

        GameObject panel = UIChild("GameMenu", level.Hud);
        panel.SetActive(false);
        UIOpenMenu opener = UIChild("GameMenuButton", level.Hud).AddComponent<UIOpenMenu>();
        opener._uiOpenObject = panel;
        opener._selectionHighlight = UIChild("Highlight", opener.transform).AddComponent<Image>();
        opener._selectionHighlight.enabled = false;

        UIButtonSave save = UIChild("Save", panel.transform).AddComponent<UIButtonSave>();
        save._myMenuOpener = opener;
        save._saveFlasher = flasher;
        level.SaveAndExit = UIChild("SaveAndExit", panel.transform).AddComponent<UIButtonSaveAndExit>();
        level.ExitNoSave = UIChild("ExitNoSave", panel.transform).AddComponent<UIButtonExitNoSave>();
        UIChild("Quit", panel.transform).AddComponent<UIQuitButton>();
    }

    // A goal panel: child 0 is the one-goal layout, whose child 1 is the goal bar.
    private static Transform GoalSelector(string name, Transform parent, bool active)
    {
        GameObject selector = UIChild(name, parent);
        selector.SetActive(active);
        GameObject oneGoal = UIChild(name + " One Goal", selector.transform);
        oneGoal.SetActive(false);
        UIChild("Back", oneGoal.transform);
        GameObject bar = UIChild(name + " Goal 1", oneGoal.transform);
        GoalBarStretch goal = bar.AddComponent<GoalBarStretch>();
        goal._goalTypeImage = UIChild("Icon", bar.transform).AddComponent<Image>();
        goal._goalDescription = UIText("Description", bar.transform, "");
        goal._textFieldUpdate = UIText("Progress", bar.transform, "");
        goal._stretchTransform = UIChild("Bar", bar.transform).transform;
        return selector.transform;
    }

    // A hover or error hint that CanvasLoader copies for each line of its language file.
    private static GameObject Generate(string name)
    {
        GameObject generate = Host.Prefab(name);
        generate.AddComponent<RectTransform>();
        TextElementLoader text = generate.AddComponent<TextElementLoader>();
        text._myTextElement = UIText("Text", generate.transform, "");
        UIText("Cost", generate.transform, "");
        text._getWidthTextElement = text._myTextElement;
        text._backImage = (RectTransform)UIChild("Back", generate.transform).transform;
        return generate;
    }

    // The ground the building tools raycast against: the map inside its edge (MapEdgeDisplay's
    // 500 by 500), its top at 0. ScaffoldingCheck takes supports only from objects whose root lies
    // below the piece's, so its root lies a unit below the top.
    private static void LevelGround(Level level)
    {
        GameObject ground = Child("Ground", null);
        level.Ground = ground;
        ground.layer = GroundLayer;
        ground.transform.position = new Vector3(0f, -1f, 0f);
        ground.transform.localScale = new Vector3(500f, 2f, 500f);
        ground.AddComponent<BoxCollider>();
    }
}
