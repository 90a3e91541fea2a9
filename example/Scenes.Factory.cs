// The running factory's part of the level scene: what conveyors, stations, box
// makers, containers, transfer tubes and claws, combiners, refiners, farms, mining rigs, power and
// water pieces reach into on their prefabs, with the Inspector values they need; the ore deposits
// the map holds; the power station and reservoir panels with their capacity text; the legacy pipe
// grid and a vertical door the map holds.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Conveyors, stations, containers, tubes, claws and pipes sit on the default layer.
    private const int FactoryPartMask = 1;
    // A factory is found by casting up to its ceiling caster, the building's root.
    private const int FactoryCeilingMask = 1 << BuildingLayer;

    // The ore deposits of the map, by item type and position: on the build grid, at the build level.
    public static readonly Vector3 IronOreDeposit = new Vector3(40.5f, -0.5f, 40.5f);
    public static readonly Vector3 CoalOreDeposit = new Vector3(40.5f, -0.5f, 20.5f);
    public static readonly Vector3 CrudeOilDeposit = new Vector3(40.5f, -0.5f, 0.5f);
    public static readonly Vector3 GoldOreDeposit = new Vector3(40.5f, -0.5f, -19.5f);

    // The legacy pipe grid's storage and the vertical door, away from where pieces are placed.
    public static readonly Vector3 LegacyPowerStorage = new Vector3(-200f, 0f, -200f);
    public static readonly Vector3 VerticalDoor = new Vector3(-200f, 0f, -180f);

    // The 18 item types and the field-name stem the game's scripts give each one.
    private static readonly string[,] FactoryItemTypes =
    {
        { "coalOre", "Coal Ore" }, { "ironOre", "Iron Ore" }, { "goldOre", "Gold Ore" }, { "crudeOre", "Crude Oil" },
        { "coal", "Coal" }, { "iron", "Iron" }, { "gold", "Gold" }, { "oil", "Oil" },
        { "steelCube", "Steel Plates" }, { "capacitor", "Capacitors" }, { "goldFuel", "Gold Fuel" },
        { "greenGrass", "Green Grass" }, { "redGrass", "Red Grass" }, { "greenGrain", "Green Grain" },
        { "redGrain", "Red Grain" }, { "grainMeal", "Grain Meal" }, { "ethanol", "Ethanol" }, { "ash", "Ash" }
    };

    static partial void ExtendFactoryRunning(Level level)
    {
        level.Camera.AddComponent<ShutDownAudioMain>()._myAudioSource = level.Camera.AddComponent<AudioSource>();
        level.Camera.GetComponent<ShutDownAudioMain>()._myAudioSource.clip = AudioClip.Create("Shut Down", 44100, 1, 44100, false);
        Host.AddResource("TrainMeshCombiner", FactoryMeshCombinerPrefab());
        level.Prefabs["Factory"].AddComponent<FactoryTransferTubes>();
        FactoryWiresIn(level.Prefabs["Factory"]);

        FactoryDeposit("Iron Ore Deposit North", "Iron Ore", IronOreDeposit);
        FactoryDeposit("Coal Ore Deposit", "Coal Ore", CoalOreDeposit);
        FactoryDeposit("Crude Oil Deposit", "Crude Oil", CrudeOilDeposit);
        FactoryDeposit("Gold Ore Deposit", "Gold Ore", GoldOreDeposit);

        FactoryBox(level.Box);
        GameObject conveyorParent = FactoryConveyorParentPrefab();
        FactoryConveyor(level.Prefabs["ConveyorStraight"], conveyorParent, 0f);
        FactoryConveyor(level.Prefabs["ConveyorTurnLeft"], conveyorParent, -90f);
        FactoryConveyor(level.Prefabs["ConveyorTurnRight"], conveyorParent, 90f);
        FactoryStation(level.Prefabs["LoadStation"], true);
        FactoryStation(level.Prefabs["UnloadStation"], false);
        FactoryBoxMaker(level, level.Prefabs["BoxCreator"]);
        FactoryClaw(level.Prefabs["TransferClaw"]);
        FactoryCombiner(level.Prefabs["Combiner"]);
        FactoryRefiner(level.Prefabs["Refiner"]);
        FactoryStorage(level.Prefabs["ContainerSmall"], 20);
        FactoryStorage(level.Prefabs["ContainerBig"], 80);
        foreach (string colour in new string[] { "Yellow", "Blue", "Green" })
        {
            FactoryStorage(level.Prefabs["ContainerUnderground" + colour], 20);
        }
        FactoryTube(level.Prefabs["TransferTubeD2D"]);
        FactoryTube(level.Prefabs["TransferTubeD2T"]);
        FactoryTube(level.Prefabs["TransferTubeT2D"]);
        FactoryTube(level.Prefabs["TransferTubeD2D3L"]);
        TransferTubeSimple longTube = level.Prefabs["TransferTubeD2D3L"].GetComponent<TransferTubeSimple>();
        longTube._inputLocationTransform.localPosition = new Vector3(0f, 0f, -1f);
        longTube._outputLocationTransform.localPosition = new Vector3(0f, 0f, 1f);
        FactoryMiningRig(level, level.Prefabs["MiningRig"]);
        FactoryMiningRig(level, level.Prefabs["OilRig"]);
        FactoryFarm(level.Prefabs["GreenFarm"], "Green Grass");
        FactoryFarm(level.Prefabs["RedFarm"], "Red Grass");
        FactoryPowerStation(level, level.Prefabs["PowerStation"]);
        FactoryPowerPole(level, level.Prefabs["PowerPole"]);
        FactoryReservoir(level.Prefabs["WaterReservoir"]);
        FactoryPipe(level.Prefabs["WaterPipeSingle"], new Vector3(0f, 0f, 1f), new Vector3(0f, 0f, -1f));
        FactoryPipe(level.Prefabs["WaterPipeTriple"], new Vector3(0f, 0f, 2f), new Vector3(0f, 0f, -2f));
        FactoryPipe(level.Prefabs["WaterPipeTurn"], new Vector3(0f, 0f, -2f), new Vector3(2f, 0f, 0f));
        FactoryCapacityPanels(level);
        FactoryLegacyPowerGrid();
        FactoryVerticalDoor();
    }

    // What StaticMeshCombineMaster loads from Resources to combine the placed pieces' meshes.
    private static GameObject FactoryMeshCombinerPrefab()
    {
        GameObject combined = Host.Prefab("Combined Mesh");
        combined.AddComponent<MeshFilter>();
        combined.AddComponent<MeshRenderer>().material = BlankMaterial();
        combined.AddComponent<StaticMeshCombine>();
        GameObject combiner = Host.Prefab("TrainMeshCombiner");
        combiner.AddComponent<TrainMeshCombiner>()._meshCombinerPrefab = combined;
        return combiner;
    }

    // The wires that come into a factory: the pole each corner shows while it is wired, and the
    // wire's faded part that shows inside.
    private static void FactoryWiresIn(GameObject factory)
    {
        GameObject fadeWire = Host.Prefab("Fade Wire");
        fadeWire.AddComponent<LineRenderer>();
        fadeWire.AddComponent<FadeLineWire>();
        FactoryBuilding building = factory.GetComponent<FactoryBuilding>();
        building._fadeWirePrefab = fadeWire;
        foreach (Transform corner in building._subPowerConsumerTransforms)
        {
            corner.GetComponent<PowerWire>()._factoryRenderPole = FactoryMesh("Outside Pole", corner.gameObject).GetComponent<MeshRenderer>();
        }
    }

    // An ore deposit of the map, found by the mining rig placed on it.
    private static void FactoryDeposit(string name, string itemType, Vector3 position)
    {
        GameObject deposit = Child(name, null);
        deposit.layer = ResourceLayer;
        deposit.transform.position = position;
        // It sits at the build level, half a unit into the ground: its box reaches above it.
        deposit.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
        deposit.AddComponent<Resource>()._singleItemType = itemType;
    }

    // A child with a blank mesh and material.
    private static GameObject FactoryMesh(string name, GameObject parent)
    {
        GameObject part = Part(name, parent);
        part.AddComponent<MeshFilter>().mesh = new Mesh();
        part.AddComponent<MeshRenderer>().material = BlankMaterial();
        return part;
    }

    // A mesh that registers with the mesh combiner of the factory above it, or the camera's.
    private static TrainMesh FactoryTrainMesh(string name, GameObject parent)
    {
        TrainMesh mesh = FactoryMesh(name, parent).AddComponent<TrainMesh>();
        mesh._ceilingCastMask = FactoryCeilingMask;
        mesh._trackCeilingCastMask = FactoryCeilingMask;
        return mesh;
    }

    private static AudioSource FactoryAudio(string name, GameObject parent)
    {
        return Part(name, parent).AddComponent<AudioSource>();
    }

    // A sound that plays from the audio tile of the factory it is in, or else of the map around it.
    private static AudioRegister FactoryAudioRegister(string name, GameObject parent, string audioType, bool inFactory)
    {
        GameObject audio = Part(name, parent);
        audio.AddComponent<AudioSource>();
        AudioRegister register = audio.AddComponent<AudioRegister>();
        register._audioType = audioType;
        register._registerToFactory = inFactory;
        register._ceilingCastMask = FactoryCeilingMask;
        return register;
    }

    // The crate: its mesh, the fill and empty planes it switches with a material per item type (named
    // by the type), the collision plane and one take and one give particle per item type, which it
    // hands to the camera's BoxParticleManager.
    private static void FactoryBox(GameObject prefab)
    {
        Box box = prefab.GetComponent<Box>();
        box._myRenderer = FactoryMesh("Crate", prefab).GetComponent<MeshRenderer>();
        box._testVisibleRenderer = box._myRenderer;
        box._factoryCeilingMask = FactoryCeilingMask;
        box._particleCollisionPlane = Part("Collision Plane", prefab).transform;
        GameObject fill = Part("Fill", prefab);
        box._fillParent = fill.transform;
        box._matPlaneRendOn = FactoryMesh("Fill Plane", fill).GetComponent<MeshRenderer>();
        box._matPlaneRendOnAnimation = box._matPlaneRendOn.gameObject.AddComponent<Animation>();
        box._matPlaneRendOnShouldEnableRenderer = box._matPlaneRendOn.gameObject.AddComponent<ShouldEnableRenderer>();
        box._matPlaneRendOnShouldEnableRenderer._myRenderer = (MeshRenderer)box._matPlaneRendOn;
        box._matPlaneRendOff = FactoryMesh("Empty Plane", fill).GetComponent<MeshRenderer>();
        box._matPlaneRendOffAnimation = box._matPlaneRendOff.gameObject.AddComponent<Animation>();
        box._matPlaneRendOffShouldEnableRenderer = box._matPlaneRendOff.gameObject.AddComponent<ShouldEnableRenderer>();
        box._matPlaneRendOffShouldEnableRenderer._myRenderer = (MeshRenderer)box._matPlaneRendOff;
        for (int i = 0; i < FactoryItemTypes.GetLength(0); i++)
        {
            Material material = BlankMaterial();
            material.name = FactoryItemTypes[i, 1];
            typeof(Box).GetField("_" + FactoryItemTypes[i, 0] + "Mat").SetValue(box, material);
        }
        foreach (string side in new string[] { "Take", "Give" })
        {
            for (int i = 0; i < FactoryItemTypes.GetLength(0); i++)
            {
                GameObject particle = Part(FactoryItemTypes[i, 1] + " " + side, prefab);
                particle.AddComponent<AudioSource>();
                BoxParticleLifeTime lifeTime = particle.AddComponent<BoxParticleLifeTime>();
                lifeTime._myParticleSystem = particle.AddComponent<ParticleSystem>();
                typeof(Box).GetField("_" + FactoryItemTypes[i, 0] + "BoxParticle" + side).SetValue(box, lifeTime);
            }
        }
    }

    // What a run of conveyors shares: the belt meshes combined, whose texture the runner scrolls.
    private static GameObject FactoryConveyorParentPrefab()
    {
        GameObject parent = Host.Prefab("Conveyor Parent");
        parent.AddComponent<MeshFilter>();
        parent.AddComponent<MeshRenderer>().material = BlankMaterial();
        parent.AddComponent<ConveyorParent>();
        return parent;
    }

    // A one-unit conveyor facing its forward axis; a turn's front end faces turn degrees aside.
    private static void FactoryConveyor(GameObject prefab, GameObject conveyorParent, float turn)
    {
        ConveyorTrigger conveyor = prefab.GetComponent<ConveyorTrigger>();
        conveyor._myItems = new List<Transform>();
        GameObject front = Part("Front", prefab);
        front.transform.localRotation = Quaternion.Euler(0f, turn, 0f);
        front.transform.localPosition = front.transform.localRotation * new Vector3(0f, 0f, 0.5f);
        conveyor._frontTransform = front.transform;
        GameObject back = Part("Back", prefab);
        back.transform.localPosition = new Vector3(0f, 0f, -0.5f);
        conveyor._backTransform = back.transform;
        conveyor._myTextureScroll = FactoryMesh("Belt", prefab).AddComponent<ConveyorTextureScroll>();
        conveyor._conveyorParentPrefab = conveyorParent;
        conveyor._myMesh = FactoryTrainMesh("Conveyor Frame", prefab);
        conveyor._ceilingCastMask = FactoryCeilingMask;
        conveyor._conveyorTriggerMask = FactoryPartMask;
        conveyor._transferTubeMask = FactoryPartMask;
        conveyor._armMask = FactoryPartMask;
        TrainMeshReference reference = prefab.GetComponent<TrainMeshReference>();
        reference._myTrainMesh = conveyor._myMesh;
        reference._conveyor = conveyor;
    }

    // A station that holds one crate at the end of a conveyor run: a loading station hands crates
    // onto the belt, an unloading station takes them off and sinks empty ones.
    private static ConveyorUnloadingStation FactoryStation(GameObject station, bool loading)
    {
        ConveyorUnloadingStation unloading = station.GetComponent<ConveyorUnloadingStation>();
        unloading._loadingStation = loading;
        unloading._canDestroyBoxes = !loading;
        unloading._ceilingCastMask = FactoryCeilingMask;
        unloading._cusMask = FactoryPartMask;
        unloading._clawTrackMask = FactoryPartMask;
        unloading._transferTubeMask = FactoryPartMask;
        unloading._armMask = FactoryPartMask;
        unloading._swapModel = FactoryMesh("End Model", station).transform;
        return unloading;
    }

    // A station that is a part of a machine: a child with its own collider.
    private static ConveyorUnloadingStation FactoryMachineStation(string name, GameObject prefab, Vector3 position, bool loading)
    {
        GameObject station = Part(name, prefab);
        station.transform.localPosition = position;
        station.AddComponent<BoxCollider>();
        station.AddComponent<ConveyorUnloadingStation>();
        return FactoryStation(station, loading);
    }

    // A container that is a part of a machine, filled and emptied by the machine itself, that evens
    // out with the containers its tubes link it to. Until its first pass it counts as a network of
    // its own size, so what a save loads into it is kept.
    private static BasicContainerStandalone FactoryMachineContainer(string name, GameObject prefab)
    {
        BasicContainerStandalone container = Part(name, prefab).AddComponent<BasicContainerStandalone>();
        container._maxItemAmount = 10;
        container._totalNetworkStorage = container._maxItemAmount;
        container._attemptsEquilibrium = true;
        container._transferTubeMask = FactoryPartMask;
        return container;
    }

    // A machine container's port: a box in the machine's middle, where a transfer tube beside the
    // machine looks, that links only the tube on the side its back faces (yaw turns it from behind).
    private static BasicContainerStandalone FactoryMachinePort(BasicContainerStandalone container, float yaw)
    {
        container.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
        container.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        container._onlyAllowConnectionsFromMyForwardVector = true;
        return container;
    }

    // What a machine inside a factory draws from the building's power.
    private static FactoryPowerConsumer FactoryMachinePower(GameObject prefab, int consumption)
    {
        FactoryPowerConsumer consumer = Part("Power Use", prefab).AddComponent<FactoryPowerConsumer>();
        consumer._factoryCeilingCastMask = FactoryCeilingMask;
        consumer._consumeAmount = consumption;
        consumer._discountedConsumeAmount = consumption / 2;
        return consumer;
    }

    // The box maker: its three input containers (tubes fill the first from its left, the second from
    // its right), the two loading stations it puts crates on, its pistons, sounds and power (the
    // building's inside a factory, its own wire outside).
    private static void FactoryBoxMaker(Level level, GameObject prefab)
    {
        BoxCreator maker = prefab.GetComponent<BoxCreator>();
        maker._backCylinder = FactoryMesh("Back Cylinder", prefab);
        maker._backCylinder.transform.localPosition = new Vector3(0f, 1f, 0f);
        maker._frontCylinder = FactoryMesh("Front Cylinder", prefab);
        maker._frontCylinderRenderer = maker._frontCylinder.GetComponent<MeshRenderer>();
        maker._loopAudio = FactoryAudio("Loop Audio", prefab);
        maker._createBoxAudio = FactoryAudio("Create Box Audio", prefab);
        maker._shutdownAudio = FactoryAudio("Shutdown Audio", prefab);
        maker._myFactoryPowerConsumer = FactoryMachinePower(prefab, 10);
        maker._powerWireNubModel = Part("Wire Nub", prefab);
        maker._myWire = FactoryWire(level, prefab, false);
        maker._myWire._isBoxStation = true;
        maker._powerWireTransform = maker._myWire.gameObject;
        maker._myMesh = FactoryTrainMesh("Crate Maker Mesh", prefab);
        prefab.GetComponent<TrainMeshReference>()._myTrainMesh = maker._myMesh;
        maker._loadStation0 = FactoryMachineStation("Load Station 0", prefab, new Vector3(0f, 0f, 1f), true);
        maker._loadStation1 = FactoryMachineStation("Load Station 1", prefab, new Vector3(0f, 0f, -1f), true);
        maker._myContainer0 = FactoryMachinePort(FactoryMachineContainer("Input 0", prefab), 90f);
        maker._myContainer1 = FactoryMachinePort(FactoryMachineContainer("Input 1", prefab), -90f);
        maker._myContainer2 = FactoryMachineContainer("Input 2", prefab);
    }

    // The transfer claw: it lifts crates from the conveyor on its right onto the conveyor on its
    // left.
    private static void FactoryClaw(GameObject prefab)
    {
        RobotArm claw = prefab.GetComponent<RobotArm>();
        claw._myAnim = prefab.AddComponent<Animation>();
        claw._loopAudio = FactoryAudioRegister("Claw Audio", prefab, "robotArm", true).GetComponent<AudioSource>();
        claw._conveyorMask = FactoryPartMask;
        claw._ceilingCastMask = FactoryCeilingMask;
        prefab.GetComponent<TrainMeshReference>()._myTrainMesh = FactoryTrainMesh("Claw Mesh", prefab);
    }

    // The combiner: two inputs, filled by tubes behind and ahead of it, one output that a tube on
    // its right takes from, its sounds, particles and power.
    private static void FactoryCombiner(GameObject prefab)
    {
        Combiner combiner = prefab.GetComponent<Combiner>();
        combiner._input1 = FactoryMachinePort(FactoryMachineContainer("Input 1", prefab), 0f);
        combiner._input2 = FactoryMachinePort(FactoryMachineContainer("Input 2", prefab), 180f);
        combiner._output = FactoryMachinePort(FactoryMachineContainer("Output", prefab), -90f);
        combiner._myConsumer = FactoryMachinePower(prefab, 20);
        combiner._loopAudio = FactoryAudio("Loop Audio", prefab);
        combiner._operationAudio = FactoryAudio("Operation Audio", prefab);
        combiner._shutdownAudio = FactoryAudio("Shutdown Audio", prefab);
        combiner._processingParticles = Part("Processing", prefab).AddComponent<ParticleSystem>();
    }

    // The refiner: a crate enters its entrance station, is refined on its work station and leaves
    // from its exit station; its sounds, fire and power.
    private static void FactoryRefiner(GameObject prefab)
    {
        Refiner refiner = prefab.GetComponent<Refiner>();
        refiner._myConsumer = FactoryMachinePower(prefab, 20);
        refiner._operatingAudio = FactoryAudio("Operating Audio", prefab);
        refiner._loopAudio = FactoryAudio("Loop Audio", prefab);
        refiner._shutdownAudio = FactoryAudio("Shutdown Audio", prefab);
        refiner._powerOnParticle = Part("Fire", prefab).AddComponent<ParticleSystem>();
        refiner._powerOnParticle2 = Part("Smoke", prefab).AddComponent<ParticleSystem>();
        refiner._fastFireParent = Part("Fast Fire", prefab);
        refiner._entranceLoadStation = FactoryRefinerStation("Entrance", prefab, -1f, refiner);
        refiner._entranceLoadStation._backMostRefinerConveyor = true;
        refiner._workLoadStation = FactoryRefinerStation("Work", prefab, 0f, refiner);
        refiner._workLoadStation._refinerWorkStation = true;
        refiner._workLoadStation._refinerAnimation = refiner._workLoadStation.gameObject.AddComponent<Animation>();
        refiner._workLoadStation._refinerTestRenderingMesh = refiner._workLoadStation._swapModel.GetComponent<MeshRenderer>();
        refiner._exitLoadStation = FactoryRefinerStation("Exit", prefab, 1f, refiner);
        refiner._exitLoadStation._frontMostRefinerConveyor = true;
    }

    private static ConveyorUnloadingStation FactoryRefinerStation(string name, GameObject prefab, float z, Refiner refiner)
    {
        ConveyorUnloadingStation station = FactoryMachineStation(name, prefab, new Vector3(0f, 0f, z), false);
        station._refinerStation = true;
        station._myRefiner = refiner;
        station._canDestroyBoxes = false;
        return station;
    }

    // A building's container: its capacity and whether it evens out with the containers its tubes
    // link it to.
    private static BasicContainerStandalone FactoryContainer(GameObject prefab, int capacity, bool evensOut)
    {
        BasicContainerStandalone container = prefab.GetComponent<BasicContainerStandalone>();
        container._maxItemAmount = capacity;
        container._attemptsEquilibrium = evensOut;
        container._transferTubeMask = FactoryPartMask;
        return container;
    }

    // A storage container: it evens out, and it shows the underground colour it joins.
    private static void FactoryStorage(GameObject prefab, int capacity)
    {
        FactoryContainer(prefab, capacity, true);
        AddContainerToUndergroundFactory underground = prefab.GetComponent<AddContainerToUndergroundFactory>();
        underground._findFactoryCeilingMask = FactoryCeilingMask;
        underground._displayUndergroundType0 = FactoryUndergroundDisplay("Yellow Display", prefab);
        underground._displayUndergroundType1 = FactoryUndergroundDisplay("Blue Display", prefab);
        underground._displayUndergroundType2 = FactoryUndergroundDisplay("Green Display", prefab);
    }

    private static Transform FactoryUndergroundDisplay(string name, GameObject prefab)
    {
        GameObject display = FactoryMesh(name, prefab);
        display.AddComponent<ShouldEnableRenderer>()._myRenderer = display.GetComponent<MeshRenderer>();
        display.SetActive(false);
        return display.transform;
    }

    // A one-unit transfer tube along its forward axis: it takes from the piece one unit behind it
    // and gives to the piece one unit ahead.
    private static void FactoryTube(GameObject prefab)
    {
        TransferTubeSimple tube = prefab.GetComponent<TransferTubeSimple>();
        GameObject input = Part("Input", prefab);
        input.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        tube._inputLocationTransform = input.transform;
        tube._outputLocationTransform = Part("Output", prefab).transform;
        tube._conveyorMask = FactoryPartMask;
        tube._containerMask = FactoryPartMask;
        tube._findFactoryCeilingMask = FactoryCeilingMask;
        tube._myAudioRegister = FactoryAudioRegister("Transfer Audio", prefab, "transferTube", true);
        prefab.AddComponent<BasicContainer>();
    }

    // A powered extractor over an ore deposit: its container, which pushes what it mines through
    // the tubes it feeds, wire, sound, animation and particles.
    private static void FactoryMiningRig(Level level, GameObject prefab)
    {
        ResourceProducer producer = prefab.AddComponent<ResourceProducer>();
        producer._myContainer = FactoryContainer(prefab, 20, false);
        producer._myContainer._resetItemTypeOnEmpty = false;
        producer._myContainer._forcesItemsToOtherContainers = true;
        producer._myWire = FactoryWire(level, prefab, false);
        producer._myWire._isMiningRig = true;
        producer._myWire._capacityRequirement = 2;
        PowerConsumer consumer = prefab.AddComponent<PowerConsumer>();
        consumer._myWire = producer._myWire;
        consumer._consumeAmount = 40;
        consumer._discountedConsumeAmount = 20;
        producer._myWire._myPowerConsumer = consumer;
        producer._myAudio = FactoryAudioRegister("Drill Audio", prefab, "miningRig", false);
        producer._myAnimation = prefab.AddComponent<Animation>();
        producer._myParticleSystem = Part("Dust", prefab).AddComponent<ParticleSystem>();
        producer._myPipes.Add(FactoryWaterInlet(prefab, consumer));
    }

    // A building's water inlet: a pipe in its middle that the player's pipes beside it link to. The
    // reservoir's network counts it as a user and re-bills the building's power once it reaches it.
    private static WaterPipe FactoryWaterInlet(GameObject prefab, PowerConsumer consumer)
    {
        GameObject inlet = Part("Water Inlet", prefab);
        inlet.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        WaterPipe pipe = inlet.AddComponent<WaterPipe>();
        pipe._waterPipeMask = FactoryPartMask;
        pipe._findWaterPipeLocations.AddRange(new Vector3[] { Vector3.forward, Vector3.back, Vector3.left, Vector3.right });
        pipe._capacityRequirement = 1;
        pipe._myPowerConsumer = consumer;
        consumer._myPipes.Add(pipe);
        return pipe;
    }

    // A power connection: the wire end other wires link to within reach.
    private static PowerWire FactoryWire(Level level, GameObject prefab, bool pole)
    {
        GameObject connection = Part("Power Connection", prefab);
        connection.AddComponent<BoxCollider>();
        PowerWire wire = connection.AddComponent<PowerWire>();
        wire._isPowerPole = pole;
        wire._wireConnectionPointTransform = connection.transform;
        wire._parabolaRendererPrefab = level.PowerLine;
        return wire;
    }

    // A farm: its growth stage meshes, harvest animation and sound, and the grass it fills its
    // container with, which pushes it through the tubes it feeds.
    private static void FactoryFarm(GameObject prefab, string grass)
    {
        BasicContainerStandalone container = FactoryContainer(prefab, 16, false);
        container._SingleItemType = grass;
        container._resetItemTypeOnEmpty = false;
        container._forcesItemsToOtherContainers = true;
        Farm farm = prefab.GetComponent<Farm>();
        farm._greenFarm = grass == "Green Grass";
        for (int i = 0; i < 3; i++)
        {
            farm._growthStages.Add(FactoryMesh("Growth Stage " + i, prefab).GetComponent<MeshRenderer>());
        }
        farm._myRenderer = farm._growthStages[0];
        GameObject harvest = FactoryMesh("Harvest", prefab);
        farm._myAnimation = harvest.AddComponent<Animation>();
        harvest.SetActive(false);
        farm._myAudioSource = FactoryAudio("Harvest Audio", prefab);
    }

    // The power station: the network's main source and its capacity.
    private static void FactoryPowerStation(Level level, GameObject prefab)
    {
        prefab.AddComponent<UtilityCapacitySupplier>()._individualCapacitySupplyPer = 10;
        PowerWire wire = FactoryWire(level, prefab, false);
        wire._immediateConnectWaterSupply = true;
        wire._mainSource = true;
    }

    private static void FactoryPowerPole(Level level, GameObject prefab)
    {
        FactoryWire(level, prefab, true);
    }

    // The water reservoir: the source of the pipe network and its capacity.
    private static void FactoryReservoir(GameObject prefab)
    {
        prefab.AddComponent<UtilityCapacitySupplier>()._individualCapacitySupplyPer = 10;
        GameObject outlet = Part("Water Outlet", prefab);
        outlet.AddComponent<BoxCollider>();
        WaterPipe pipe = outlet.AddComponent<WaterPipe>();
        pipe._immediateConnectWaterSupply = true;
        pipe._buildingPipe = true;
        pipe._waterPipeMask = FactoryPartMask;
        pipe._findWaterPipeLocations.Add(new Vector3(0f, 0f, 1f));
    }

    // A pipe that links to the pipes just past its two ends: a one-unit pipe along its forward
    // axis, a triple 3 long, a turn from its back to its right (the drag lays its neighbours 2
    // from its centre).
    private static void FactoryPipe(GameObject prefab, Vector3 end, Vector3 otherEnd)
    {
        WaterPipe pipe = prefab.GetComponent<WaterPipe>();
        pipe._buildingPipe = false;
        pipe._waterPipeMask = FactoryPartMask | 1 << IgnoreRaycastLayer;
        pipe._wallMask = 1 << WallLayer;
        pipe._findWaterPipeLocations.Add(end);
        pipe._findWaterPipeLocations.Add(otherEnd);
        prefab.GetComponent<TrainMeshReference>()._waterPipe = pipe;
    }

    // The power station and reservoir panels: the network's used and total capacity.
    private static void FactoryCapacityPanels(Level level)
    {
        PlayerSelectionUIMenus menus = level.Camera.GetComponent<PlayerSelectionUIMenus>();
        menus._powerStationMenu = FactoryCapacityPanel(level, "Power Station Panel", "PowerStation");
        menus._waterReservoirMenu = FactoryCapacityPanel(level, "Water Reservoir Panel", "WaterReservoir");
    }

    private static GameObject FactoryCapacityPanel(Level level, string name, string loadType)
    {
        GameObject panel = UIChild(name, level.Hud);
        UIAcceptedResourcesLoader loader = panel.AddComponent<UIAcceptedResourcesLoader>();
        loader._myLoadType = loadType;
        ChangeUtilityCapacityText capacity = UIChild("Capacity", panel.transform).AddComponent<ChangeUtilityCapacityText>();
        capacity._myLoader = loader;
        capacity._backgroundImage = capacity.gameObject.AddComponent<Image>();
        capacity._redSprite = new Sprite();
        capacity._redSprite.name = "Red";
        capacity._darkSprite = new Sprite();
        capacity._darkSprite.name = "Dark";
        capacity._capacityText = UIText("Capacity Label", capacity.transform, "Capacity");
        capacity._textElement = UIText("Capacity Value", capacity.transform, "");
        panel.SetActive(false);
        return panel;
    }

    // The legacy pipe grid: a storage whose gauge (its child 0) shows the net charge, a generator
    // two pipes ahead of it, one a pipe to its right, and a user a pipe behind it. Pipes find what
    // sits one unit ahead and behind them.
    private static void FactoryLegacyPowerGrid()
    {
        GameObject storage = Child("Power Storage", null);
        FactoryMesh("Charge Gauge", storage);
        storage.transform.position = LegacyPowerStorage;
        storage.AddComponent<BoxCollider>();
        storage.AddComponent<PowerStorage>();
        FactoryLegacyPiece("Generator Pipe", LegacyPowerStorage + Vector3.forward, 0f).AddComponent<PowerGeneratorPipe>()._pipeLayer = FactoryPartMask;
        FactoryLegacyPiece("Generator Pipe", LegacyPowerStorage + 2f * Vector3.forward, 0f).AddComponent<PowerGeneratorPipe>()._pipeLayer = FactoryPartMask;
        FactoryLegacyPiece("Power Generator", LegacyPowerStorage + 3f * Vector3.forward, 0f).AddComponent<PowerGenerator>();
        FactoryLegacyPiece("Generator Pipe", LegacyPowerStorage + Vector3.right, 90f).AddComponent<PowerGeneratorPipe>()._pipeLayer = FactoryPartMask;
        FactoryLegacyPiece("Power Generator", LegacyPowerStorage + 2f * Vector3.right, 0f).AddComponent<PowerGenerator>();
        FactoryLegacyPiece("User Pipe", LegacyPowerStorage + Vector3.back, 0f).AddComponent<PowerUserPipe>()._pipeLayer = FactoryPartMask;
        FactoryLegacyPiece("Power User", LegacyPowerStorage + 2f * Vector3.back, 0f).AddComponent<PowerUser>();
    }

    private static GameObject FactoryLegacyPiece(string name, Vector3 position, float yaw)
    {
        GameObject piece = Child(name, null);
        piece.transform.position = position;
        piece.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        piece.AddComponent<BoxCollider>();
        return piece;
    }

    // A door that slides up when anything enters the trigger in front of it.
    private static void FactoryVerticalDoor()
    {
        GameObject trigger = Child("Vertical Door Trigger", null);
        DoorVert door = FactoryMesh("Vertical Door", trigger).AddComponent<DoorVert>();
        trigger.transform.position = VerticalDoor;
        trigger.AddComponent<BoxCollider>().isTrigger = true;
        door._openHeight = 3f;
        door._openSpeed = 2f;
        trigger.AddComponent<VertDoorManager>().door1 = door;
    }
}
