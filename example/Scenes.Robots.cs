// The level's robots, rockets and defence: what the drone, drone bay and rocket
// prefabs carry for the code that runs them (Robot, PowerConsumer with RobotSupplyCapIncreaser,
// RocketContainer with its two stations and its RocketBaseRocket), blank art; the drone bay's and
// drone's ghosts, made with the building tools' helpers (example/Scenes.Building.cs), whose tools
// lead the build menu's "Buildings" tab ("ToolDrone", "ToolDroneBay"). The prefabs are kept
// inactive, as SceneLoader and DragSelecter activate what they instantiate.
// Defence: the aliens, military robots, beacons, charging houses and walls find their managers on
// PlayerPerspective on the main camera's parent ("Player"). Its first-person controls are not used in
// the level (it is disabled); its managers are. The first-person farm holds the BugSpawner, which
// loads its bugs by name from the resource "Alien", and a set of these pieces (RobotsFarmDefence).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public static partial class Scenes
{
    static partial void ExtendRobots(Level level)
    {
        // What a destroyed robot hands its explosion to (Robot.OnDestroy).
        level.Camera.AddComponent<BackupParticleLifeTimeComputer>();

        RobotsDrone(level.Prefabs["Robot"]);
        RobotsDroneBay(level, level.Prefabs["DroneBay"]);
        RobotsRocket(level.Prefabs["Rocket"]);

        // The tools: SetPricesEditor's prices; a drone needs a free place under the robot cap.
        BuildingSingle(level.Drag._droneBayGhost, "Drone Bay", 10000);
        BuildingSingle(level.Drag._droneGhost, "Robot", 5000);
        level.Drag._droneGhost._isRobotGhost = true;

        // A station reports itself to the camera's GoalManager, where drones take their jobs, only
        // with its hover objects (ConveyorUnloadingStation.ReportToGM); added unless the station
        // prefabs already carry them.
        RobotsStationHover(level.Prefabs["LoadStation"]);
        RobotsStationHover(level.Prefabs["UnloadStation"]);

        RobotsPlayerManagers(level);
    }

    // The drone: the root flies (NavMeshAgent, moved by Robot.AIManualMovement); child 0 is the
    // model that bobs, with the spinning body, the hold point, the arms and the visibility mesh.
    private static void RobotsDrone(GameObject drone)
    {
        drone.SetActive(false);
        drone.layer = RobotLayer;
        GameObject model = Part("Model", drone);
        GameObject spin = Part("Body", model);
        GameObject hold = Part("Hold Box", model);
        GameObject arms = Part("Arms", model);
        GameObject sound = Part("Sound", drone);
        GameObject explosion = Part("Explosion", drone);

        Robot robot = drone.GetComponent<Robot>();
        // Its reach, a squared distance from its root, which flies at 0.5833, to a station's, which
        // the tools set at -0.5: the script's 1.15 (about 1.07 across) plus 1.0833 squared (1.1736)
        // for the height between them.
        robot._startBringFromActionDistance = 2.32f;
        robot._startBringToActionDistance = 2.32f;
        robot._myAgent = drone.AddComponent<NavMeshAgent>();
        robot._bobTransform = model.transform;
        robot._myRotationBody = spin.transform;
        robot._holdBoxTransform = hold.transform;
        robot._testVisibilityMesh = spin.AddComponent<MeshRenderer>();
        robot._testVisibilityMesh.material = BlankMaterial();
        robot._myRenderers = new List<MeshRenderer> { robot._testVisibilityMesh };
        robot._rotatingBoxes = new List<Box>();
        robot._robotArmsAnim = arms.AddComponent<Animation>();
        robot._randomAudiosource = sound.AddComponent<AudioSource>();
        robot._explosionParticle = explosion.AddComponent<BoxParticleLifeTime>();
        explosion.SetActive(false);
    }

    private static void RobotsStationHover(GameObject station)
    {
        ConveyorUnloadingStation unloading = station.GetComponent<ConveyorUnloadingStation>();
        if (unloading._myHoverObjects == null)
        {
            unloading._myHoverObjects = Part("Hover Objects", station).AddComponent<HoverSelectObjects>();
            unloading._myHoverObjects._myLoadStation = unloading;
            unloading._mySelectObjects = Part("Select Objects", station).AddComponent<HoverSelectObjects>();
            unloading._mySelectObjects._myLoadStation = unloading;
        }
    }

    // The player (the camera's parent): PlayerPerspective with the managers the defence looks up.
    private static void RobotsPlayerManagers(Level level)
    {
        Transform player = level.Player.transform;
        PlayerPerspective perspective = level.Player.AddComponent<PlayerPerspective>();
        perspective.enabled = false;
        perspective._robotManager = level.Camera.GetComponent<RobotManager>();
        perspective._alienRobotManager = Child("Alien Robot Manager", player).AddComponent<RobotManager>();
        perspective._houseGM = Child("House Goal Manager", player).AddComponent<GoalManager>();
        perspective._alienEatPlantManager = Child("Alien Eat Plant Manager", player).AddComponent<GoalManager>();
        perspective._alienMilitaryManager = Child("Alien Military Manager", player).AddComponent<GoalManager>();
        perspective._beaconGoalManager = Child("Beacon Goal Manager", player).AddComponent<BeaconGoalManager>();
        perspective._militaryRobotConvexHull = Child("Military Convex Hull", player).AddComponent<FindConvexHull>();
    }

    // A defence piece placed in the level: a prefab with a collider.
    private static GameObject RobotsPiece(string name)
    {
        GameObject piece = Host.Prefab(name);
        piece.AddComponent<BoxCollider>();
        return piece;
    }

    // What every robot of the defence carries for Robot's own code: the agent it moves with, the
    // model (child 0) that bobs, the lists the Inspector gives, and its explosion.
    private static T RobotsWalker<T>(string name) where T : Robot
    {
        GameObject walker = RobotsPiece(name);
        walker.layer = RobotLayer;
        GameObject model = Part("Model", walker);
        GameObject explosion = Part("Explosion", walker);
        explosion.SetActive(false);
        T robot = walker.AddComponent<T>();
        robot._myAgent = walker.AddComponent<NavMeshAgent>();
        robot._bobTransform = model.transform;
        robot._myRenderers = new List<MeshRenderer>();
        robot._rotatingBoxes = new List<Box>();
        robot._explosionParticle = explosion.AddComponent<BoxParticleLifeTime>();
        return robot;
    }

    // An alien: it eats up to three plants before it looks for somewhere to bring them.
    private static GameObject RobotsAlien()
    {
        Alien alien = RobotsWalker<Alien>("Alien");
        alien.gameObject.AddComponent<Rigidbody>();
        alien.gameObject.AddComponent<CapsuleCollider>().radius = 0.5f;
        alien._maxBringFromCollectionCount = 3;
        return alien.gameObject;
    }

    private static GameObject RobotsMilitaryRobot()
    {
        return RobotsWalker<MilitaryRobot>("MilitaryRobot").gameObject;
    }

    // The first-person farm's defence. The BugSpawner ("BugSpawner") sends its swarms up
    // out of the ground beyond the outline of the fields (the military robots' hull), as many as the
    // days and the plants call for, loading the "Alien" prefab by name; nothing in the game calls
    // its SpawnBugs, so a button does ("click BugSpawner SpawnBugs"). Set in the scene: a charging
    // house with a wall piece before it, a military robot and its beacon.
    private static void RobotsFarmDefence(PlayerPerspective perspective)
    {
        Host.AddResource("Alien", RobotsAlien());
        BugSpawner spawner = Child("BugSpawner", null).AddComponent<BugSpawner>();
        spawner._thisHull = perspective._militaryRobotConvexHull;
        spawner._bug0Name = "Alien";
        spawner._bug1Name = "Alien";

        GameObject house = RobotsPiece("ChargingHouse");
        Part("Cap", house);
        house.AddComponent<ChargingHouse>();
        Object.Instantiate(house, new Vector3(-6f, 0f, -8f), Quaternion.identity).name = "ChargingHouse";
        Object.Instantiate(RobotsWall(), new Vector3(-6f, 0f, -12f), Quaternion.Euler(0f, 90f, 0f)).name = "AlienWall";
        Object.Instantiate(RobotsMilitaryRobot(), new Vector3(6f, 0f, 8f), Quaternion.identity).name = "MilitaryRobot";
        GameObject beacon = RobotsPiece("MilitaryBeacon");
        beacon.AddComponent<MilitaryBeacon>();
        Object.Instantiate(beacon, new Vector3(10f, 0f, 12f), Quaternion.identity).name = "MilitaryBeacon";
    }

    // A wall piece: it carves the walkable world and links its two sides (NavMeshLink, whose ends
    // Wall sets on the ground); 6 long along its forward axis.
    private static GameObject RobotsWall()
    {
        GameObject wall = RobotsPiece("AlienWall");
        wall.transform.localScale = new Vector3(0.5f, 2f, 6f);
        wall.AddComponent<NavMeshObstacle>();
        wall.AddComponent<NavMeshLink>();
        wall.AddComponent<global::Wall>()._groundMask = 1 << GroundLayer;
        return wall;
    }

    // The drone bay: a power user whose PowerConsumer counts the bay in the robot cap while powered.
    private static void RobotsDroneBay(Level level, GameObject bay)
    {
        bay.SetActive(false);
        GameObject wirePoint = Part("Wire Point", bay);
        wirePoint.transform.localPosition = new Vector3(0f, 2f, 0f);
        GameObject particle = Part("Particle", bay);
        GameObject sound = Part("Sound", bay);

        PowerWire wire = bay.AddComponent<PowerWire>();
        wire._wireConnectionPointTransform = wirePoint.transform;
        wire._parabolaRendererPrefab = level.PowerLine;
        RobotSupplyCapIncreaser increaser = bay.AddComponent<RobotSupplyCapIncreaser>();
        increaser._myWire = wire;
        increaser._myParticle = particle.AddComponent<ParticleSystem>();
        sound.AddComponent<AudioSource>();
        increaser._audioSource = sound;
        sound.SetActive(false);
        PowerConsumer consumer = bay.AddComponent<PowerConsumer>();
        consumer._myWire = wire;
        consumer._myRoboSupplyCap = increaser;
        wire._myPowerConsumer = consumer;
    }

    // The rocket base: crates put on its entry station roll onto its consume station, which hands
    // them to the base; the base loads its rocket (a child) in batches and launches it when full.
    private static void RobotsRocket(GameObject rocketBase)
    {
        rocketBase.SetActive(false);
        GameObject cast = Part("Neighbour Cast", rocketBase);
        GameObject entry = Part("Entry Station", rocketBase);
        entry.transform.localPosition = new Vector3(0f, 0f, -2f);
        GameObject consume = Part("Consume Station", rocketBase);
        consume.transform.localPosition = new Vector3(0f, 0f, -1f);
        GameObject openModel = Part("Rocket Open", rocketBase);
        GameObject closedModel = Part("Rocket Closed", rocketBase);
        GameObject openDoor = Part("Door Open", rocketBase);
        GameObject closedDoor = Part("Door Closed", rocketBase);
        GameObject boxes = Part("Boxes", rocketBase);
        GameObject boxes10 = Part("Boxes 10", rocketBase);
        GameObject boxParent = Part("Box Models", rocketBase);
        GameObject boxModel = Part("Box Model", boxParent);
        GameObject towerDown = Part("Tower Down", rocketBase);
        GameObject towerDownExtender = Part("Tower Down Extender", rocketBase);
        GameObject towerUp = Part("Tower Up", rocketBase);
        GameObject towerUpExtender = Part("Tower Up Extender", rocketBase);
        GameObject sound = Part("Sound", rocketBase);
        GameObject flight = Part("Rocket", rocketBase);
        GameObject selectCollider = Part("Select Collider", flight);
        GameObject rocketModel = Part("Rocket Model", flight);
        GameObject rocketDoor = Part("Rocket Door", flight);
        GameObject flightSound = Part("Rocket Sound", flight);

        cast.AddComponent<BoxCollider>().size = new Vector3(3.2f, 1f, 3.2f);
        RocketContainer container = rocketBase.GetComponent<RocketContainer>();
        container._castForSurroundingEntranceTunnelsTransform = cast.transform;
        container._consumeCrateAudio = sound.AddComponent<AudioSource>();
        container._boxElevatorAudio = sound.AddComponent<AudioSource>();
        container._towerAudio = sound.AddComponent<AudioSource>();
        container._rocketOpenAnim = RobotsAnimatedModel(openModel);
        container._rocketClosedAnim = RobotsAnimatedModel(closedModel);
        container._boxesAnim = RobotsAnimatedModel(boxes);
        container._boxesAnim10 = RobotsAnimatedModel(boxes10);
        container._launchTowerFirstFrameDownAnim = RobotsAnimatedModel(towerDown);
        container._launchTowerFirstFrameUp = RobotsAnimatedModel(towerUp);
        container._launchTowerFirstFrameDownExtender = RobotsModel(towerDownExtender);
        container._launchTowerFirstFrameUpExtender = RobotsModel(towerUpExtender);
        container._rocketOpenDoor = RobotsModel(openDoor);
        container._rocketCloseDoor = RobotsModel(closedDoor);
        RobotsModel(boxModel);
        container._boxParentTransforms.Add(boxParent.transform);

        ConveyorUnloadingStation entryStation = entry.AddComponent<ConveyorUnloadingStation>();
        ConveyorUnloadingStation consumeStation = consume.AddComponent<ConveyorUnloadingStation>();
        entryStation._loadingStation = true;
        entryStation._findOtherConveyorUnloadingStations = false;
        entryStation._forwardUnloadingStation = consumeStation;
        consumeStation._loadingStation = true;
        consumeStation._findOtherConveyorUnloadingStations = false;
        consumeStation._backwardUnloadingStation = entryStation;
        consumeStation._myRocketBase = container;
        container._entryCLS = entryStation;
        container._myConsumeStation = consumeStation;
        // Hover objects, so the entry reports to the GoalManager for drones; no panel sets the
        // base's stations and its save holds no settings, so they keep what they carry (not a new
        // chain's defaults, off and taking nothing): the entry takes what the market buys.
        RobotsStationHover(entry);
        RobotsStationHover(consume);
        entryStation._allPossibleItemTypes = new List<string>(s_MarketItems);
        entryStation._loadedFromSave = true;
        consumeStation._loadedFromSave = true;

        RocketBaseRocket rocket = flight.AddComponent<RocketBaseRocket>();
        container._myRocket = rocket;
        rocket._myBase = container;
        rocket._launchLandAudio = flightSound.AddComponent<AudioSource>();
        rocket._rocketFlameAudio = flightSound.AddComponent<AudioSource>();
        selectCollider.AddComponent<BoxCollider>();
        rocket._rocketSelectCollider = selectCollider;
        rocket._enableDisableRenderer = RobotsModel(rocketModel);
        rocket._enableDisableRendererDoor = RobotsModel(rocketDoor);
        rocket._mainRocketFlame = RobotsEffect("Main Flame", flight);
        rocket._mainRocketSmokeTrail = RobotsEffect("Main Smoke Trail", flight);
        rocket._mainRocketGroundSmokeFollowRocket = RobotsEffect("Main Ground Smoke Follow", flight);
        rocket._mainRocketGroundSmoke = RobotsEffect("Main Ground Smoke", flight);
        rocket._mainRocketLandSmoke = RobotsEffect("Main Land Smoke", flight);
        rocket._smallRocketFlame0 = RobotsEffect("Small Flame 0", flight);
        rocket._smallRocketGroundSmokeFollowRocket0 = RobotsEffect("Small Ground Smoke Follow 0", flight);
        rocket._smallRocketSmokeTrail0 = RobotsEffect("Small Smoke Trail 0", flight);
        rocket._smallRocketGroundSmoke0 = RobotsEffect("Small Ground Smoke 0", flight);
        rocket._smallRocketLight0 = rocket._smallRocketFlame0.AddComponent<Light>();
        rocket._smallRocketFlame1 = RobotsEffect("Small Flame 1", flight);
        rocket._smallRocketGroundSmokeFollowRocket1 = RobotsEffect("Small Ground Smoke Follow 1", flight);
        rocket._smallRocketSmokeTrail1 = RobotsEffect("Small Smoke Trail 1", flight);
        rocket._smallRocketGroundSmoke1 = RobotsEffect("Small Ground Smoke 1", flight);
        rocket._smallRocketLight1 = rocket._smallRocketFlame1.AddComponent<Light>();
    }

    // A blank model: a renderer with its material.
    private static MeshRenderer RobotsModel(GameObject part)
    {
        MeshRenderer renderer = part.AddComponent<MeshRenderer>();
        renderer.material = BlankMaterial();
        return renderer;
    }

    // A blank model with its animation (RocketContainer reads the renderer on the animated object).
    private static Animation RobotsAnimatedModel(GameObject part)
    {
        RobotsModel(part);
        return part.AddComponent<Animation>();
    }

    // A flame or smoke: off until launch, its particles on child 0 (RocketBaseRocket sorts their
    // renderers).
    private static GameObject RobotsEffect(string name, GameObject rocket)
    {
        GameObject effect = Part(name, rocket);
        GameObject particles = Part("Particles", effect);
        particles.AddComponent<ParticleSystem>();
        particles.AddComponent<ParticleSystemRenderer>();
        effect.SetActive(false);
        return effect;
    }
}
