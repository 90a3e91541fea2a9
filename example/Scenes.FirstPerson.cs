// The first-person farming layer: a plain scene of its own, "FirstPerson", as the
// game's older first-person scene was. It is not part of the level scenes: there the tag
// "SaveLoader" names the menu's SceneLoader, which SaveReport.AwakeFunction would find instead of
// the SaveLoader, and a level has no terrain, sky or skill bar.
// The player ("Player", the camera's parent) carries PlayerPerspective, the inventory and the
// first-person controller; its skill bar holds a hoe, seeds, fences, gates, fields and containers.
// The managers the farming classes look up sit under the player; the camera carries what robots
// look up on Camera.main. The SaveLoader (tagged "SaveLoader") loads the saved objects on Awake.
// Set in the scene: a fruit robot (on a farm's first start; it is saved with the farm) and a
// planting robot, a mining machine over an ore deposit with its container, and the legacy transfer
// tube between two containers, with a full conveyor box in its input trigger and an empty one in
// its output trigger. The container panel's store button ("click ContainerPanel
// StoreSelectedItem") puts the stack selected on the skill bar into the open container. Its
// defence, the aliens' BugSpawner and what fights them, is in example/Scenes.Robots.cs.
// Prefabs are blank placeholders; the fruit "OrangeC", the ore "OreC" and the plant a planting
// robot plants, "OrangeFruitC", are resources.
// Also here: SaveGamePro's demo scene, "SaveGameProExamples".
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using S_Inventory;

public static partial class Scenes
{
    public const string FirstPersonScene = "FirstPerson";

    // Where the mine and the tube stand.
    private static readonly Vector3 FirstPersonMinePosition = new Vector3(-8f, 0f, 10f);
    private static readonly Vector3 FirstPersonTubePosition = new Vector3(20f, 0.5f, 20f);

    private const int FirstPersonOreLayer = 13;
    // The keys "E" (open a container in range) and "R" (turn what is built).
    public const KeyCode FirstPersonActionKey = KeyCode.E;
    public const KeyCode FirstPersonRotateKey = KeyCode.R;

    public static void BuildFirstPerson()
    {
        // The player starts at the origin, turned a little to the right.
        GameObject player = Child("Player", null);
        player.transform.rotation = Quaternion.Euler(0f, 10f, 0f);
        player.AddComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>();
        InventoryManager inventory = player.AddComponent<InventoryManager>();
        inventory.ActionKey = FirstPersonActionKey;
        PlayerPerspective perspective = player.AddComponent<PlayerPerspective>();

        GameObject camera = Child("Main Camera", player.transform);
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0f, 1.6f, 0f);
        camera.transform.localRotation = Quaternion.Euler(40f, 0f, 0f);
        camera.AddComponent<Camera>();
        camera.AddComponent<Upgrades>();
        camera.AddComponent<GoalManager>();
        camera.AddComponent<RobotSupplyCapManager>();
        camera.AddComponent<BackupParticleLifeTimeComputer>();
        perspective._robotManager = camera.AddComponent<RobotManager>();

        GameObject plantManager = Child("Plant Manager", player.transform);
        plantManager.AddComponent<GoalManager>();
        perspective._plantManager = plantManager.AddComponent<PlantManager>();
        perspective._dirtManager = Child("Dirt Manager", player.transform).AddComponent<GoalManager>();
        perspective._alienRobotManager = Child("Alien Robot Manager", player.transform).AddComponent<RobotManager>();
        perspective._houseGM = Child("House Goal Manager", player.transform).AddComponent<GoalManager>();
        perspective._alienEatPlantManager = Child("Alien Eat Plant Manager", player.transform).AddComponent<GoalManager>();
        perspective._alienMilitaryManager = Child("Alien Military Manager", player.transform).AddComponent<GoalManager>();
        perspective._beaconGoalManager = Child("Beacon Goal Manager", player.transform).AddComponent<BeaconGoalManager>();
        perspective._militaryRobotConvexHull = Child("Military Convex Hull", player.transform).AddComponent<FindConvexHull>();
        perspective._mineManager = Child("Mine Manager", player.transform).AddComponent<MiningMachineManager>();

        // The ground the tools cast at, and the terrain they sample.
        GameObject ground = Child("Ground", null);
        ground.tag = "Ground";
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        ground.transform.localScale = new Vector3(200f, 1f, 200f);
        ground.AddComponent<BoxCollider>();
        GameObject terrain = Child("Terrain", null);
        terrain.transform.position = new Vector3(-250f, 0f, -250f);
        perspective._terrainData = terrain.AddComponent<Terrain>().terrainData;

        AzureSkyLiteController sky = Child("Azure Sky", null).AddComponent<AzureSkyLiteController>();
        sky.Azure_TimeOfDayByCurve = 12f;
        perspective._skyController = sky;

        // The HUD: the skill bar over the inventory's first slots and the container panel.
        GameObject canvas = UIChild("Canvas", null);
        canvas.AddComponent<Canvas>();
        SkillBar skillBar = UIChild("SkillBar", canvas.transform).AddComponent<SkillBar>();
        skillBar._invManager = inventory;
        skillBar._selectionImage = UIChild("Selection", skillBar.transform).transform;
        skillBar._selectionImage.gameObject.AddComponent<SelectionImageSlot>();
        perspective._mySkillBar = skillBar;
        perspective._invManager = inventory;
        GameObject panel = UIChild("ContainerPanel", canvas.transform);
        ContainerUI containerUI = panel.AddComponent<ContainerUI>();
        containerUI.ItemsText = UIText("Items", panel.transform, "");
        containerUI.ToggleInfo = UIText("ToggleInfo", canvas.transform, "Open").gameObject;
        containerUI.ToggleInfo.SetActive(false);
        containerUI.SkillBar = skillBar;
        panel.SetActive(false);

        // Items: the fruit a plant drops and robots deliver, the seed, the ore.
        GameObject orange = FirstPersonItem("Orange", 20);
        Host.AddResource("OrangeC", orange);
        // A seed's growth rate is what the tree grown from it grows by.
        GameObject seed = FirstPersonItem("Seed", 20);
        seed.GetComponent<Item>()._growthRate = 0.05f;
        GameObject ore = FirstPersonItem("Ore", 20);
        Host.AddResource("OreC", ore);
        inventory.ItemTypes.AddRange(new[] { orange.GetComponent<Item>(), ore.GetComponent<Item>() });

        // The plant the seed grows: a fruit tree that grows its stem and then its fruit, and
        // that leaves a bush when it goes, which fruits when its stem has played.
        PermanentPlant tree = FirstPersonPlant<PermanentPlant>("OrangeTree", orange);
        tree._myReplacement = FirstPersonPlant<Plant>("OrangeBush", orange).gameObject;
        Host.AddResource("OrangeFruitC", tree.gameObject);

        GameObject dirt = Host.Prefab("Dirt");
        dirt.tag = "Dirt";
        dirt.transform.localScale = new Vector3(1f, 0.1f, 1f);
        dirt.AddComponent<BoxCollider>();
        dirt.AddComponent<Dirt>();
        // Dirt is saved in the first group: plants name their dirt.
        dirt.AddComponent<DirtSaveReport>()._priority = 1;

        GameObject fence = Host.Prefab("Fence");
        fence.transform.localScale = new Vector3(1f, 1f, 0.1f);
        fence.AddComponent<BoxCollider>();
        fence.AddComponent<FenceSaveReport>();

        GameObject gate = Host.Prefab("Gate");
        gate.tag = "Gate";
        gate.transform.localScale = new Vector3(2f, 1f, 0.1f);
        gate.AddComponent<BoxCollider>();
        Gate gateScript = gate.AddComponent<Gate>();
        gateScript._gatePart0 = Part("Leaf 0", gate);
        gateScript._gatePart0.transform.localPosition = new Vector3(-0.25f, 0f, 0f);
        gateScript._gatePart0.transform.localScale = new Vector3(0.5f, 1f, 1f);
        gateScript._gatePart1 = Part("Leaf 1", gate);
        gateScript._gatePart1.transform.localPosition = new Vector3(0.25f, 0f, 0f);
        gateScript._gatePart1.transform.localScale = new Vector3(0.5f, 1f, 1f);
        gate.AddComponent<GateSaveReport>();

        // A field: a patch of dirt plots.
        GameObject field = Host.Prefab("Field");
        field.transform.localScale = new Vector3(2f, 0.1f, 2f);
        field.AddComponent<BoxCollider>();
        for (int i = 0; i < 4; i++)
        {
            GameObject plot = Part("Plot " + i, field);
            plot.tag = "Dirt";
            plot.transform.localPosition = new Vector3(i % 2 == 0 ? -0.25f : 0.25f, 0.5f, i < 2 ? -0.25f : 0.25f);
            plot.transform.localScale = new Vector3(0.45f, 0.1f, 0.45f);
            plot.AddComponent<BoxCollider>();
            plot.AddComponent<Dirt>();
        }
        field.AddComponent<Field>();

        // A container offers itself to the robots' goal managers: for the fruit the fruit robot
        // brings and the seeds the planting robot fetches.
        List<GoalManager> bringTos = new List<GoalManager> { plantManager.GetComponent<GoalManager>(), perspective._dirtManager };
        GameObject container = FirstPersonContainer(Host.Prefab("Container"), inventory, containerUI, bringTos);
        container.tag = "Container";
        container.GetComponent<Container>()._bringToItemTypes = new List<string> { "Orange", "Seed" };
        container.AddComponent<ContainerSaveReport>();

        GameObject fruitRobot = FirstPersonRobot<FruitRobot>("FruitRobot", perspective);
        fruitRobot.GetComponent<Robot>()._maxBringFromCollectionCount = 2;
        fruitRobot.AddComponent<FruitRobotSaveReport>();

        perspective._dirt = dirt;
        perspective._plant = tree.gameObject;
        perspective._fence = fence;
        perspective._gate = gate;
        perspective._field0 = field;
        perspective._container = container;
        perspective._buildLayer = 1;
        perspective._rotateButton = FirstPersonRotateKey;

        GameObject saveLoaderObject = Child("SaveLoader", null);
        saveLoaderObject.tag = "SaveLoader";
        SaveLoader saveLoader = saveLoaderObject.AddComponent<SaveLoader>();
        saveLoader._player = player;
        saveLoader._playerIdentifier = "Player";
        saveLoader._dirt = dirt;
        saveLoader._plant = tree.gameObject;
        saveLoader._fence = fence;
        saveLoader._gate = gate;
        saveLoader._container = container;
        saveLoader._fruitRobot = fruitRobot;
        perspective._saveLoader = saveLoader;

        // What the player starts with on the skill bar: keys 1 to 6.
        FirstPersonStock(inventory, 0, FirstPersonItem("Ho", 1), 1);
        FirstPersonStock(inventory, 1, seed, 10);
        FirstPersonStock(inventory, 2, FirstPersonItem("Fence", 20), 5);
        FirstPersonStock(inventory, 3, FirstPersonItem("Gate", 20), 2);
        FirstPersonStock(inventory, 4, FirstPersonItem("Field", 20), 2);
        FirstPersonStock(inventory, 5, FirstPersonItem("Container", 20), 2);

        // The robots that work the farm. The fruit robot is saved with the farm and comes back
        // through the SaveLoader: only a farm never saved starts with a new one.
        if (!SaveGamePro.SaveGame.Exists(saveLoader._playerIdentifier + "+2"))
        {
            Object.Instantiate(fruitRobot, new Vector3(-8f, 0f, 2f), Quaternion.identity).name = "FruitRobot";
        }
        GameObject plantingRobot = FirstPersonRobot<PlantingRobot>("PlantingRobot", perspective);
        plantingRobot.GetComponent<Robot>()._maxBringFromCollectionCount = 3;
        Object.Instantiate(plantingRobot, new Vector3(8f, 0f, -4f), Quaternion.identity).name = "PlantingRobot";

        // A mining machine over an ore deposit.
        GameObject deposit = Child("Ore", null);
        deposit.layer = FirstPersonOreLayer;
        deposit.transform.position = FirstPersonMinePosition + new Vector3(0f, -0.5f, 0f);
        deposit.AddComponent<BoxCollider>();
        GameObject mine = FirstPersonContainer(Child("MiningMachine", null), inventory, containerUI, new List<GoalManager>());
        mine.transform.position = FirstPersonMinePosition + new Vector3(0f, 1f, 0f);
        mine.GetComponent<Container>()._singleItemContainer = true;
        MiningMachine miner = mine.AddComponent<MiningMachine>();
        miner._oreLayer = 1 << FirstPersonOreLayer;
        miner._myContainer = mine.GetComponent<Container>();
        miner._possibleOres.Add(ore);

        FirstPersonTransferTube(inventory, containerUI, ore);
        RobotsFarmDefence(perspective);
    }

    // An item: an inventory Item named after its type, with a collider to land with.
    private static GameObject FirstPersonItem(string name, int maxAmount)
    {
        GameObject item = Host.Prefab(name);
        item.AddComponent<BoxCollider>();
        Item theItem = item.AddComponent<Item>();
        theItem.Name = name;
        theItem.MaxAmount = maxAmount;
        return item;
    }

    // Puts amount of an item into a slot, as the Inspector fills a starting inventory; the item is
    // one of the inventory's item types.
    private static void FirstPersonStock(InventoryManager inventory, int slot, GameObject itemPrefab, int amount)
    {
        inventory.Slots[slot] = FirstPersonStack(inventory.transform, itemPrefab, amount);
        inventory.ItemTypes.Add(itemPrefab.GetComponent<Item>());
    }

    private static void FirstPersonStock(Container container, int slot, GameObject itemPrefab, int amount)
    {
        container.Slots[slot] = FirstPersonStack(container.transform, itemPrefab, amount);
    }

    private static Item FirstPersonStack(Transform holder, GameObject itemPrefab, int amount)
    {
        GameObject stack = Object.Instantiate(itemPrefab, holder);
        stack.name = itemPrefab.name;
        stack.SetActive(false);
        Item item = stack.GetComponent<Item>();
        item.Amount = amount;
        return item;
    }

    // A fruit plant: child 0 the stem, children 1 to 3 the fruit (shown once grown, each with its
    // animated fruit); it drops two of its fruit when harvested.
    private static T FirstPersonPlant<T>(string name, GameObject fruit) where T : Plant
    {
        GameObject plant = Host.Prefab(name);
        plant.tag = "Plant";
        plant.AddComponent<BoxCollider>();
        GameObject stem = Part("Stem", plant);
        stem.AddComponent<Animator>();
        for (int i = 1; i <= 3; i++)
        {
            GameObject fruitHolder = Part("Fruit " + i, plant);
            fruitHolder.SetActive(false);
            Part(fruit.name, fruitHolder).AddComponent<Animator>().enabled = false;
        }
        T grower = plant.AddComponent<T>();
        grower._stem = stem;
        grower._fruit = plant.transform.GetChild(1).gameObject;
        grower._mutationSizePlant = true;
        grower._mutationRate = 0f;
        grower._dropItem0 = fruit;
        grower._lowDropAmount0 = 2;
        grower._highDropAmount0 = 2;
        DropItemsRB drops = plant.AddComponent<DropItemsRB>();
        drops._dropItem0 = fruit;
        drops._lowDropAmount0 = 2;
        drops._highDropAmount0 = 2;
        plant.AddComponent<PlantSaveReport>();
        return grower;
    }

    // A container the player opens in range with the action key, and robots bring to. The S_Inventory
    // stand-in looks up neither its panel nor the player's inventory, so these are Inspector values,
    // on the container prefab too.
    private static GameObject FirstPersonContainer(GameObject container, InventoryManager inventory, ContainerUI panel, List<GoalManager> bringTos)
    {
        container.AddComponent<BoxCollider>();
        container.AddComponent<AudioSource>();
        Container theContainer = container.AddComponent<Container>();
        theContainer.InvManager = inventory;
        theContainer.Panel = panel;
        theContainer._bringToManagers = bringTos;
        return container;
    }

    // A robot of the farm: it walks with its agent, child 0 its model.
    private static GameObject FirstPersonRobot<T>(string name, PlayerPerspective perspective) where T : Robot
    {
        GameObject robot = Host.Prefab(name);
        robot.layer = RobotLayer;
        GameObject model = Part("Model", robot);
        GameObject explosion = Part("Explosion", robot);
        explosion.SetActive(false);
        T script = robot.AddComponent<T>();
        script._myAgent = robot.AddComponent<NavMeshAgent>();
        script._bobTransform = model.transform;
        script._myRenderers = new List<MeshRenderer>();
        script._rotatingBoxes = new List<Box>();
        script._explosionParticle = explosion.AddComponent<BoxParticleLifeTime>();
        script._houseManager = perspective._houseGM;
        return robot;
    }

    // The legacy transfer tube: its input trigger on its right, its output trigger on its left.
    // Its Inspector names the containers it feeds and takes from.
    private static void FirstPersonTransferTube(InventoryManager inventory, ContainerUI panel, GameObject ore)
    {
        GameObject tubeObject = Child("TransferTube", null);
        tubeObject.transform.position = FirstPersonTubePosition;
        TransferTube tube = tubeObject.AddComponent<TransferTube>();

        GameObject input = Child("Input", tubeObject.transform);
        input.transform.localPosition = new Vector3(1f, 0f, 0f);
        input.AddComponent<BoxCollider>().isTrigger = true;
        tube._inputTrigger = input.AddComponent<TransferTubeInputTrigger>();
        tube._inputTrigger._myTube = tube;
        GameObject output = Child("Output", tubeObject.transform);
        output.transform.localPosition = new Vector3(-1f, 0f, 0f);
        output.AddComponent<BoxCollider>().isTrigger = true;
        tube._outputTrigger = output.AddComponent<TransferTubeOutputTrigger>();
        tube._outputTrigger._myTube = tube;

        GameObject from = FirstPersonContainer(Child("TubeSource", null), inventory, panel, new List<GoalManager>());
        from.transform.position = FirstPersonTubePosition + new Vector3(0f, 0f, 4f);
        Container source = from.GetComponent<Container>();
        source._singleItemContainer = true;
        source._singleItemType = "Ore";
        FirstPersonStock(source, 0, ore, 8);
        GameObject to = FirstPersonContainer(Child("TubeTarget", null), inventory, panel, new List<GoalManager>());
        to.transform.position = FirstPersonTubePosition + new Vector3(0f, 0f, -4f);
        Container target = to.GetComponent<Container>();
        target._singleItemContainer = true;
        target._singleItemType = "Ore";
        tube._hasInputContainer = true;
        tube._inputContainer = source;
        tube._hasOutputContainer = true;
        tube._outputContainer = target;

        // The conveyor the boxes ride, stopped while a box is handed over (kept inactive: only its
        // track switch is used here).
        GameObject belt = Child("Conveyor", null);
        belt.SetActive(false);
        ConveyorTrigger conveyor = belt.AddComponent<ConveyorTrigger>();
        conveyor._forwardConveyor = conveyor;

        FirstPersonConveyorBox("FullConveyorBox", input.transform.position, conveyor, 5);
        FirstPersonConveyorBox("EmptyConveyorBox", output.transform.position, conveyor, 0);
    }

    private static void FirstPersonConveyorBox(string name, Vector3 at, ConveyorTrigger conveyor, int amount)
    {
        GameObject box = Child(name, null);
        box.transform.position = at;
        box.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        box.AddComponent<BoxCollider>();
        box.AddComponent<Rigidbody>().isKinematic = true;
        ConveyorContainer conveyorContainer = box.AddComponent<ConveyorContainer>();
        conveyorContainer._storedItemType = "Ore";
        conveyorContainer._storedAmount = amount;
        conveyorContainer._maxStoreAmount = 5;
        conveyorContainer._myConveyorTrigger = conveyor;
    }

    // SaveGamePro's demo scene, the save library the legacy SaveLoader uses: a cube the
    // axes move whose position Example01 saves and loads (and saves when the scene goes, if its
    // toggle says so), Example02's score and its amount per click, Example03's three cubes saved as
    // one array and Example04's achievements, one text row each. The buttons call the examples'
    // handlers (an achievement's button UnlockAchievement with its key: `click Example04
    // UnlockAchievement "Achievement 2"`); the toggle and the amount's input field tell theirs of
    // each change.
    public const string SaveGameProExamplesScene = "SaveGameProExamples";

    public static void BuildSaveGameProExamples()
    {
        GameObject camera = Child("Main Camera", null);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        GameObject canvas = UIChild("Canvas", null);
        canvas.AddComponent<Canvas>();

        GameObject cube = Child("Cube", null);
        cube.AddComponent<SaveGamePro.Examples.ExampleCube>();
        GameObject example01 = Child("Example01", null);
        SaveGamePro.Examples.Example01 first = example01.AddComponent<SaveGamePro.Examples.Example01>();
        first.cube = cube.transform;
        first.defaultPosition = Child("Default Position", null).transform;
        first.toggle = UIChild("Save On Destroy", canvas.transform).AddComponent<Toggle>();
        first.toggle.onValueChanged.AddListener(first.OnToggleValueChanged);

        SaveGamePro.Examples.Example02 second = Child("Example02", null).AddComponent<SaveGamePro.Examples.Example02>();
        second.scoreText = UIText("Score", canvas.transform, "Score: 0");
        second.inputField = UIChild("ScoreToAdd", canvas.transform).AddComponent<InputField>();
        second.inputField.onValueChanged.AddListener(second.OnInputFieldValueChanged);
        second.saveOnScoreChangedToggle = UIChild("Save On Score Changed", canvas.transform).AddComponent<Toggle>();

        SaveGamePro.Examples.Example03 third = Child("Example03", null).AddComponent<SaveGamePro.Examples.Example03>();
        third.transforms = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject arrayCube = Child("Array Cube " + i, null);
            arrayCube.transform.position = new Vector3(3f * i, 0f, 5f);
            arrayCube.AddComponent<SaveGamePro.Examples.ExampleCube>();
            third.transforms[i] = arrayCube.transform;
        }

        SaveGamePro.Examples.Example04 fourth = Child("Example04", null).AddComponent<SaveGamePro.Examples.Example04>();
        fourth.achievementsContainer = UIChild("Achievements", canvas.transform).transform;
        GameObject row = Host.Prefab("Achievement");
        row.AddComponent<RectTransform>();
        fourth.achievementTextPrefab = row.AddComponent<Text>();
    }
}
