// The level's prefab placeholders: every prefab and ghost that DragSelecter holds, which
// SceneLoader.GatherPrefabs copies for LoadFromStringArray. Each is a Host.Prefab with the project's
// components, children and colliders that the code reaches into, blank art. A placed piece carries a
// SaveGameObject with its record type; its load priority is the group it is saved and loaded in:
// 0 factories, 1 buildings, 2 tracks, conveyors and stations, 3 vehicles, 4 robots, 5 the player.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    private static Transform s_Ghosts;

    // What pieces inside a factory cast up to: the factory building's own collider.
    private const int LevelCeilingMask = 1 << BuildingLayer;

    private static void LevelPrefabs(Level level)
    {
        s_Ghosts = Child("Ghosts", null).transform;
        DragSelecter drag = level.Camera.AddComponent<DragSelecter>();
        level.Drag = drag;
        drag._myCam = level.Camera.GetComponent<Camera>();
        drag._playerMoney = level.Camera.GetComponent<PlayerMoney>();
        drag._groundMask = 1 << GroundLayer;
        drag._maxWallLength = 8;
        drag._maxWallHeight = 3;
        drag._pavementSize = 3f;
        drag._levelHeight = 0f;
        // The map is MapEdgeDisplay's 500 by 500 around the origin.
        drag._minXDimensionGridUnit = -250f;
        drag._maxXDimensionGridUnit = 250f;
        drag._minZDimensionGridUnit = -250f;
        drag._maxZDimensionGridUnit = 250f;

        level.PowerLine = Host.Prefab("Power Line");
        level.PowerLine.AddComponent<LineRenderer>();
        level.PowerLine.AddComponent<LineParabola>();
        level.Box = BoxPrefab();
        MineTrackPrefabs(level);
        TrainTrackPrefabs(level);
        TruckTrackPrefabs(level);
        ClawTrackPrefabs(level);
        ConveyorPrefabs(level);
        BuildingPrefabs(level);
        PipePrefabs(level);
        FactoryPrefabs(level);
    }

    // A placed piece: a prefab with its save record type and load group, and a collider. As the
    // game's prefabs, it is inactive: whoever places one sets its values, then activates it.
    // The root's collider is the one that the pieces around find it by (layer 0); the one that
    // the selection and deletion rays hit is its body's (PieceBodies), a child part, as the tools
    // take a click on a part for the whole piece and a click on a selectable part for that part
    // alone (DragSelecter.Selection.cs DeleteSelectionBehavior).
    private static GameObject Piece(Level level, string saveType, int loadPriority)
    {
        GameObject piece = Host.Prefab(saveType);
        piece.SetActive(false);
        SaveGameObject save = piece.AddComponent<SaveGameObject>();
        save._saveGameType = saveType;
        save._loadPriority = loadPriority;
        piece.AddComponent<BoxCollider>();
        level.Prefabs[saveType] = piece;
        return piece;
    }

    // The layer of the pieces' bodies, which the selection and deletion rays take.
    public const int SelectLayer = 17;

    // Once every area has shaped its pieces: each piece whose root collider is on layer 0 gets a
    // body, its last child, with the root's box on the select layer.
    private static void PieceBodies(Level level)
    {
        Host.SetLayerName(SelectLayer, "Select");
        foreach (GameObject piece in level.Prefabs.Values)
        {
            BoxCollider root = piece.GetComponent<BoxCollider>();
            if (root != null && piece.layer == 0)
            {
                GameObject body = Part("Body", piece);
                body.layer = SelectLayer;
                BoxCollider box = body.AddComponent<BoxCollider>();
                box.center = root.center;
                box.size = root.size;
            }
        }
    }

    // A child of a prefab (or of any object).
    private static GameObject Part(string name, GameObject parent)
    {
        GameObject part = new GameObject(name);
        part.transform.SetParent(parent.transform);
        return part;
    }

    // The ghost the building tools show for a prefab (_prefabReference is what gets built): a
    // scene object under the level's Ghosts, hidden until a tool shows it.
    private static GhostTrackInfo Ghost(GameObject prefab)
    {
        GameObject ghost = Child(prefab.name + " Ghost", s_Ghosts);
        ghost.SetActive(false);
        GhostTrackInfo info = ghost.AddComponent<GhostTrackInfo>();
        info._prefabReference = prefab;
        info._zoneMaterials = new List<Transform>();
        return info;
    }

    // What every track, pipe and conveyor piece carries.
    private static GameObject TrackPiece(Level level, string saveType, int loadPriority)
    {
        GameObject piece = Piece(level, saveType, loadPriority);
        piece.AddComponent<TrackForwardBackwardTransformHolder>();
        piece.AddComponent<TrainMeshReference>();
        return piece;
    }

    private static GameObject BoxPrefab()
    {
        GameObject box = Host.Prefab("Box");
        box.AddComponent<BoxCollider>();
        box.AddComponent<Box>();
        return box;
    }

    private static void MineTrackPrefabs(Level level)
    {
        DragSelecter drag = level.Drag;
        // Vehicles are copied onto tracks already active.
        GameObject cart = Piece(level, "MineCart", 3);
        cart.SetActive(true);
        cart.AddComponent<Train>();
        cart.AddComponent<PlayerSelectionAndHover>()._selectionObject = Part("Selection", cart);

        drag._trackUpLevelPrefab = MineTrack(level, "MineTrackLevelChange", cart);
        drag._trackSMoveRPrefabGhost = Ghost(MineTrack(level, "MineTrackSMoveR", cart)).gameObject;
        drag._trackSMoveLPrefab = MineTrack(level, "MineTrackSMoveL", cart);
        drag._trackSMoveLPrefabGhost = Ghost(drag._trackSMoveLPrefab).gameObject;
        drag._trackTurnPrefab = MineTrack(level, "MineTrackTurn", cart);
        drag._trackTurnPrefabGhost = Ghost(drag._trackTurnPrefab).gameObject;
        drag._trackTurnTinyPrefabGhost = Ghost(MineTrack(level, "MineTrackTurnTight", cart)).gameObject;
        drag._singleTrackStraightPrefab = MineTrack(level, "MineTrackSingle", cart);
        drag._singleTrackStraightPrefabGhost = Ghost(drag._singleTrackStraightPrefab).gameObject;
        drag._trackStraightPrefab = MineTrack(level, "MineTrackTriple", cart);
        drag._trackStraightPrefabGhost = Ghost(drag._trackStraightPrefab).gameObject;
        drag._trackUpLevelPrefabGhost = Ghost(drag._trackUpLevelPrefab).gameObject;
    }

    private static GameObject MineTrack(Level level, string saveType, GameObject cart)
    {
        GameObject track = TrackPiece(level, saveType, 2);
        track.AddComponent<Track>();
        track.AddComponent<TrackIDHolder>()._clawTrainPrefab = cart;
        return track;
    }

    private static void TrainTrackPrefabs(Level level)
    {
        DragSelecter drag = level.Drag;
        drag._trainTrackSRGhost = Ghost(TrainTrack(level, "TrainTrackSMoveR")).gameObject;
        drag._trainTrackSLGhost = Ghost(TrainTrack(level, "TrainTrackSMoveL")).gameObject;
        drag._trainTrackStraightPrefab = TrainTrack(level, "TrainTrackSingle");
        drag._trainTrackTurnPrefab = TrainTrack(level, "TrainTrackTurn");
        GhostTrackInfo straight = Ghost(drag._trainTrackStraightPrefab);
        straight._crossedByTrainPrefabReference = TrainTrack(level, "TrainXTrain");
        straight._crossedByTruckPrefabReference = TrainTrack(level, "TrainXTruck");
        drag._trainTrackStraightGhost = straight.gameObject;

        GameObject entrance = TrainTrack(level, "TrainTrackTunnelEntrance");
        BigTrainTunnelEntrance tunnel = entrance.AddComponent<BigTrainTunnelEntrance>();
        tunnel._enginePrefab = Piece(level, "Train", 3);
        tunnel._enginePrefab.SetActive(true);
        tunnel._enginePrefab.AddComponent<BigTrain>();
        tunnel._caboosePrefab = Host.Prefab("Train Caboose");
        tunnel._caboosePrefab.AddComponent<BigTrain>();
        drag._trainTunnelEntranceGhost = Ghost(entrance);
        drag._trainTunnelExitGhost = Ghost(TrainTrack(level, "TrainTrackTunnelExit"));
    }

    private static GameObject TrainTrack(Level level, string saveType)
    {
        GameObject track = TrackPiece(level, saveType, 2);
        track.AddComponent<Track>();
        track.AddComponent<TrackIDHolder>();
        return track;
    }

    private static void TruckTrackPrefabs(Level level)
    {
        DragSelecter drag = level.Drag;
        drag._truckTrackStraightPrefab = TruckTrack(level, "TruckTrackSingle");
        GhostTrackInfo straight = Ghost(drag._truckTrackStraightPrefab);
        straight._crossedByTrainPrefabReference = TruckTrack(level, "TruckXTrain");
        straight._crossedByTruckPrefabReference = TruckTrack(level, "TruckXTruck");
        drag._truckTrackStraightGhost = straight.gameObject;
        drag._truckSMoveRGhost = Ghost(TruckTrack(level, "TruckTrackSMoveR")).gameObject;
        drag._truckSMoveLGhost = Ghost(TruckTrack(level, "TruckTrackSMoveL")).gameObject;
        drag._truckTrackTurnPrefab = TruckTrack(level, "TruckTrackTurn");

        GameObject entrance = TruckTrack(level, "TruckTrackTunnelEntrance");
        TruckTunnelEntrance tunnel = entrance.AddComponent<TruckTunnelEntrance>();
        tunnel._truckPrefab = Piece(level, "Truck", 3);
        tunnel._truckPrefab.SetActive(true);
        tunnel._truckPrefab.AddComponent<Truck>();
        drag._truckTunnelEntranceGhost = Ghost(entrance);
        drag._truckTunnelExitGhost = Ghost(TruckTrack(level, "TruckTrackTunnelExit"));

        GameObject pitStop = TruckTrack(level, "TruckPitStopStation");
        pitStop.AddComponent<TruckPitStopTrackCollection>();
        drag._truckPitStopStraightGhost = Ghost(pitStop).gameObject;
    }

    private static GameObject TruckTrack(Level level, string saveType)
    {
        GameObject track = TrackPiece(level, saveType, 2);
        track.AddComponent<TruckTrack>();
        track.AddComponent<TrackIDHolder>()._truckTrack = true;
        return track;
    }

    private static void ClawTrackPrefabs(Level level)
    {
        DragSelecter drag = level.Drag;
        GameObject claw = Piece(level, "ClawTrain", 3);
        claw.SetActive(true);
        claw.AddComponent<ClawTrain>();
        claw.AddComponent<PlayerSelectionAndHover>()._selectionObject = Part("Selection", claw);

        drag._clawTrainSinglePrefab = ClawTrack(level, "ClawTrackSingle", claw);
        drag._clawTrainSingleGhost = Ghost(drag._clawTrainSinglePrefab).gameObject;
        drag._clawTrainTriplePrefab = ClawTrack(level, "ClawTrackTriple", claw);
        drag._clawTrainTripleGhost = Ghost(drag._clawTrainTriplePrefab).gameObject;
        drag._clawTrainUpLevelPrefab = ClawTrack(level, "ClawTrackUpLevel", claw);
        drag._clawTrainTurnPrefab = ClawTrack(level, "ClawTrackTurn", claw);
        GameObject pitStop = TrackPiece(level, "ClawTrackPitStop", 2);
        pitStop.AddComponent<ClawTrackCollection>();
        drag._truckTrackClawGhost = Ghost(pitStop);
    }

    private static GameObject ClawTrack(Level level, string saveType, GameObject claw)
    {
        GameObject track = TrackPiece(level, saveType, 2);
        track.AddComponent<ClawTrack>();
        track.AddComponent<TrackIDHolder>()._clawTrainPrefab = claw;
        return track;
    }

    private static void ConveyorPrefabs(Level level)
    {
        DragSelecter drag = level.Drag;
        drag._conveyorPrefab = Conveyor(level, "ConveyorStraight");
        drag._conveyorGhost = Ghost(drag._conveyorPrefab).gameObject;
        drag._conveyorTurnLeftPrefab = Conveyor(level, "ConveyorTurnLeft");
        drag._conveyorTurnLeftGhost = Ghost(drag._conveyorTurnLeftPrefab).gameObject;
        drag._conveyorTurnRightPrefab = Conveyor(level, "ConveyorTurnRight");
        drag._conveyorTurnRightGhost = Ghost(drag._conveyorTurnRightPrefab).gameObject;
        drag._loadStationPrefab = Station(level, "LoadStation");
        drag._loadStationPrefab.GetComponent<ConveyorUnloadingStation>()._loadingStation = true;
        drag._loadStationGhost = Ghost(drag._loadStationPrefab).gameObject;
        drag._unloadStationPrefab = Station(level, "UnloadStation");
        drag._unloadStationGhost = Ghost(drag._unloadStationPrefab).gameObject;

        GameObject claw = TrackPiece(level, "TransferClaw", 2);
        claw.AddComponent<RobotArm>()._grabberPart = Part("Grabber", claw).transform;
        drag._transfterClawGhost = Ghost(claw);
        drag._transfterTubeD2D3Ghost = Ghost(Tube(level, "TransferTubeD2D3L"));
        drag._transfterTubeD2DGhost = Ghost(Tube(level, "TransferTubeD2D"));
        drag._transfterTubeD2T = Ghost(Tube(level, "TransferTubeD2T"));
        drag._transfterTubeT2D = Ghost(Tube(level, "TransferTubeT2D"));
    }

    // A one-unit belt along its forward axis: its front and back ends, where it finds its
    // neighbours, the belt mesh that scrolls and the parent that runs a belt line inside a factory.
    private static GameObject Conveyor(Level level, string saveType)
    {
        GameObject conveyor = TrackPiece(level, saveType, 2);
        ConveyorTrigger trigger = conveyor.AddComponent<ConveyorTrigger>();
        trigger._myItems = new List<Transform>();
        trigger._frontTransform = Part("Front", conveyor).transform;
        trigger._frontTransform.localPosition = new Vector3(0f, 0f, 0.5f);
        trigger._backTransform = Part("Back", conveyor).transform;
        trigger._backTransform.localPosition = new Vector3(0f, 0f, -0.5f);
        trigger._myMesh = LevelTrainMesh("Mesh", conveyor);
        conveyor.GetComponent<TrainMeshReference>()._myTrainMesh = trigger._myMesh;
        conveyor.GetComponent<TrainMeshReference>()._conveyor = trigger;
        GameObject belt = Part("Belt", conveyor);
        belt.AddComponent<MeshFilter>().mesh = new Mesh();
        belt.AddComponent<MeshRenderer>().material = BlankMaterial();
        trigger._myTextureScroll = belt.AddComponent<ConveyorTextureScroll>();
        trigger._conveyorParentPrefab = Host.Prefab("Conveyor Line");
        trigger._conveyorParentPrefab.AddComponent<MeshFilter>();
        trigger._conveyorParentPrefab.AddComponent<MeshRenderer>().material = BlankMaterial();
        trigger._conveyorParentPrefab.AddComponent<ConveyorParent>()._ceilingCastMask = LevelCeilingMask;
        trigger._ceilingCastMask = LevelCeilingMask;
        trigger._conveyorTriggerMask = 1;
        trigger._transferTubeMask = 1;
        trigger._armMask = 1;
        return conveyor;
    }

    private static GameObject Station(Level level, string saveType)
    {
        GameObject station = TrackPiece(level, saveType, 2);
        StationPart(station);
        return station;
    }

    private static GameObject Tube(Level level, string saveType)
    {
        GameObject tube = Piece(level, saveType, 2);
        tube.AddComponent<TransferTubeSimple>();
        return tube;
    }

    private static void BuildingPrefabs(Level level)
    {
        DragSelecter drag = level.Drag;
        drag._boxMakerGhost = Ghost(BoxCreatorPrefab(level));

        drag._container1x1Ghost = Ghost(Container(level, "ContainerSmall"));
        drag._container2x2Ghost = Ghost(Container(level, "ContainerBig"));
        drag._undergroundYellowGhost = Ghost(Container(level, "ContainerUndergroundYellow"));
        drag._undergroundBlueGhost = Ghost(Container(level, "ContainerUndergroundBlue"));
        drag._undergroundGreenGhost = Ghost(Container(level, "ContainerUndergroundGreen"));
        drag._trainSiloGhost = Ghost(Container(level, "TrainSilo"));
        drag._miningRigGhost = Ghost(Container(level, "MiningRig"));
        drag._oilRigGhost = Ghost(Container(level, "OilRig"));

        GameObject greenFarm = Container(level, "GreenFarm");
        greenFarm.AddComponent<Farm>();
        drag._greenFarmGhost = Ghost(greenFarm);
        GameObject redFarm = Container(level, "RedFarm");
        redFarm.AddComponent<Farm>();
        drag._redFarmGhost = Ghost(redFarm);

        GameObject researchDome = Piece(level, "ResearchDome", 1);
        researchDome.AddComponent<ResearchDome>();
        drag._researchBayGhost = Ghost(researchDome);
        GameObject refiner = Piece(level, "Refiner", 1);
        refiner.AddComponent<Refiner>();
        drag._refinerGhost = Ghost(refiner);
        GameObject combiner = Piece(level, "Combiner", 1);
        combiner.AddComponent<Combiner>();
        drag._combinerGhost = Ghost(combiner);
        GameObject rocket = Piece(level, "Rocket", 1);
        rocket.AddComponent<RocketContainer>();
        drag._rocketGhost = Ghost(rocket);
        GameObject robot = Piece(level, "Robot", 4);
        robot.AddComponent<Robot>();
        drag._droneGhost = Ghost(robot);

        drag._powerPoleGhost = Ghost(Piece(level, "PowerPole", 1));
        drag._waterReservoirGhost = Ghost(Piece(level, "WaterReservoir", 1));
        drag._droneBayGhost = Ghost(Piece(level, "DroneBay", 1));
        drag._powerStationGhost = Ghost(Piece(level, "PowerStation", 1));
    }

    // The crate maker: its two pistons, power, the two stations it puts crates on and the three
    // containers it takes items from.
    private static GameObject BoxCreatorPrefab(Level level)
    {
        GameObject piece = Piece(level, "BoxCreator", 1);
        piece.AddComponent<TrainMeshReference>();
        BoxCreator creator = piece.AddComponent<BoxCreator>();
        creator._boxPrefab = level.Box;
        creator._frontCylinder = Part("Front Piston", piece);
        creator._backCylinder = Part("Back Piston", piece);
        creator._backCylinder.transform.localPosition = new Vector3(0f, 1f, 0f);
        creator._offModel = Part("Off Model", piece);
        creator._loopAudio = Part("Loop Audio", piece).AddComponent<AudioSource>();
        creator._createBoxAudio = Part("Create Audio", piece).AddComponent<AudioSource>();
        creator._shutdownAudio = Part("Shutdown Audio", piece).AddComponent<AudioSource>();
        creator._myFactoryPowerConsumer = piece.AddComponent<FactoryPowerConsumer>();
        creator._myFactoryPowerConsumer._factoryCeilingCastMask = LevelCeilingMask;
        creator._powerWireNubModel = Part("Power Nub", piece);
        GameObject wire = Part("Power Wire", piece);
        creator._powerWireTransform = wire;
        creator._myWire = PowerWirePart(level, wire);
        creator._loadStation0 = StationPart(Part("Load Station 0", piece));
        creator._loadStation0.transform.localPosition = new Vector3(-1f, 0f, 1f);
        creator._loadStation1 = StationPart(Part("Load Station 1", piece));
        creator._loadStation1.transform.localPosition = new Vector3(1f, 0f, 1f);
        creator._myContainer0 = Part("Container 0", piece).AddComponent<BasicContainerStandalone>();
        creator._myContainer1 = Part("Container 1", piece).AddComponent<BasicContainerStandalone>();
        creator._myContainer2 = Part("Container 2", piece).AddComponent<BasicContainerStandalone>();
        foreach (BasicContainerStandalone container in new BasicContainerStandalone[] { creator._myContainer0, creator._myContainer1, creator._myContainer2 })
        {
            container._maxItemAmount = 20;
        }
        creator._myMesh = LevelTrainMesh("Mesh", piece);
        piece.GetComponent<TrainMeshReference>()._myTrainMesh = creator._myMesh;
        return piece;
    }

    // A mesh that registers with the mesh combiner of the factory above it, or the camera's.
    private static TrainMesh LevelTrainMesh(string name, GameObject parent)
    {
        GameObject part = Part(name, parent);
        part.AddComponent<MeshFilter>().mesh = new Mesh();
        part.AddComponent<MeshRenderer>().material = BlankMaterial();
        TrainMesh mesh = part.AddComponent<TrainMesh>();
        mesh._ceilingCastMask = LevelCeilingMask;
        mesh._trackCeilingCastMask = LevelCeilingMask;
        return mesh;
    }

    // A power connection: where wires to neighbouring poles and buildings attach.
    private static PowerWire PowerWirePart(Level level, GameObject part)
    {
        part.AddComponent<BoxCollider>();
        PowerWire wire = part.AddComponent<PowerWire>();
        wire._wireConnectionPointTransform = part.transform;
        wire._parabolaRendererPrefab = level.PowerLine;
        return wire;
    }

    // A station that holds one crate: the conveyor load and unload stations and the stations of
    // the machines.
    private static ConveyorUnloadingStation StationPart(GameObject part)
    {
        ConveyorUnloadingStation station = part.AddComponent<ConveyorUnloadingStation>();
        station._ceilingCastMask = LevelCeilingMask;
        return station;
    }

    private static GameObject Container(Level level, string saveType)
    {
        GameObject container = Piece(level, saveType, 1);
        container.AddComponent<BasicContainerStandalone>();
        container.AddComponent<AddContainerToUndergroundFactory>();
        return container;
    }

    private static void PipePrefabs(Level level)
    {
        DragSelecter drag = level.Drag;
        GhostTrackInfo sMoveL = Ghost(Pipe(level, "WaterPipeSMoveL"));
        sMoveL._exchangeGhost = Ghost(Pipe(level, "WaterPipeSMoveR")).gameObject;
        drag._pipeSMoveLDragGhost = sMoveL.gameObject;
        drag._pipeStraightSinglePrefab = Pipe(level, "WaterPipeSingle");
        drag._pipeStraightSingleGhostPrefab = Ghost(drag._pipeStraightSinglePrefab).gameObject;
        drag._pipeUpLevelGhostPrefab = Ghost(Pipe(level, "WaterPipeUpLevel")).gameObject;
        drag._pipeStraightPrefab = Pipe(level, "WaterPipeTriple");
        drag._pipeStraightGhostPrefab = Ghost(drag._pipeStraightPrefab).gameObject;
        drag._pipeTurnPrefab = Pipe(level, "WaterPipeTurn");
        drag._pipeTurnGhostPrefab = Ghost(drag._pipeTurnPrefab).gameObject;
        drag._halfPipeStraightPrefab = Pipe(level, "WaterPipeHalf");
        drag._halfPipeStraightGhostPrefab = Ghost(drag._halfPipeStraightPrefab).gameObject;
    }

    private static GameObject Pipe(Level level, string saveType)
    {
        GameObject pipe = TrackPiece(level, saveType, 1);
        pipe.AddComponent<WaterPipe>();
        return pipe;
    }

    // The factory's pieces: walls, floors, ceilings, the building and its select collider.
    private static void FactoryPrefabs(Level level)
    {
        DragSelecter drag = level.Drag;
        drag._wallMask = 1 << WallLayer;
        drag._checkCanCreateFactoryMask = 1 << BuildingLayer;
        drag._everythingExceptGroundMask = ~(1 << GroundLayer);
        drag._factorySelectMask = 1 << FactoryPlayerSelectLayer;
        drag._desiredBuildingHeight = 1;
        drag._costOfBuildingFloorUnit = 100;

        drag._bottomWallPrefab = MeshPiece("Bottom Wall");
        drag._referenceTile = MeshPiece("Reference Tile");
        drag._factoryIntWallBotPrefab = Wall("Inside Wall");
        drag._factoryIntWallLeftCornerBotPrefab = Wall("Inside Wall Left Corner");
        drag._factoryIntWallRightCornerBotPrefab = Wall("Inside Wall Right Corner");
        drag._factoryIntWallTopPrefab = Wall("Inside Wall Top");
        drag._factoryIntWallLeftCornerTopPrefab = Wall("Inside Wall Top Left Corner");
        drag._factoryIntWallRightCornerTopPrefab = Wall("Inside Wall Top Right Corner");
        drag._factoryExtWallBotPrefab = Wall("Outside Wall");
        drag._factoryExtWallBotLeftCornerPrefab = Wall("Outside Wall Left Corner");
        drag._factoryExtWallBotRightCornerPrefab = Wall("Outside Wall Right Corner");
        drag._factoryExtWallBotLeftPillarPrefab = Wall("Outside Wall Left Pillar");
        drag._factoryExtWallBotRightPillarPrefab = Wall("Outside Wall Right Pillar");
        drag._factoryExtWallTopPrefab = Wall("Outside Wall Top");
        drag._factoryExtWallTopLeftCornerPrefab = Wall("Outside Wall Top Left Corner");
        drag._factoryExtWallTopRightCornerPrefab = Wall("Outside Wall Top Right Corner");
        drag._factoryExtWallTopLeftPillarPrefab = Wall("Outside Wall Top Left Pillar");
        drag._factoryExtWallTopRightPillarPrefab = Wall("Outside Wall Top Right Pillar");
        drag._factoryFloorPrefabA = MeshPiece("Floor A");
        drag._factoryFloorPrefabB = MeshPiece("Floor B");
        drag._factoryCeilingCornerPiecesPrefabs.Add(MeshPiece("Ceiling Corner"));
        drag._factoryCeilingSidePiecesPrefabs.Add(MeshPiece("Ceiling Side"));
        drag._factoryCeilingMiddlePiecesPrefabs.Add(MeshPiece("Ceiling Middle"));
        drag._factoryDirtCornerPiecesPrefabs.Add(MeshPiece("Pavement Corner"));
        drag._factoryDirtSidePiecesPrefabs.Add(MeshPiece("Pavement Side"));
        drag._factoryStretchHighlightObject = MeshPiece("Stretch Highlight");
        drag._meshCombiner = MeshPiece("Mesh Combiner");
        drag._meshCombiner.AddComponent<BuildingMeshCombiner>();

        GameObject select = Host.Prefab("Factory Select Collider");
        select.layer = FactoryPlayerSelectLayer;
        select.AddComponent<BoxCollider>();
        select.AddComponent<FactorySelectCollider>();
        drag._factorySelectCollider = select;

        // The house and pavement stretch ghosts shown while dragging out a factory; their child 0
        // carries the mesh whose material is tiled.
        drag._houseStretch = StretchGhost("House Stretch");
        drag._pavementStretch = StretchGhost("Pavement Stretch");

        drag._factoryCeilingCaster = FactoryBuildingPrefab(level);
    }

    // A piece with a mesh and material, as the factory's pieces are combined into one mesh.
    private static GameObject MeshPiece(string name)
    {
        GameObject piece = Host.Prefab(name);
        piece.AddComponent<MeshFilter>();
        piece.AddComponent<MeshRenderer>().material = BlankMaterial();
        return piece;
    }

    private static GameObject StretchGhost(string name)
    {
        GameObject ghost = Ghost(MeshPiece(name)).gameObject;
        GameObject mesh = Part("Mesh", ghost);
        mesh.AddComponent<MeshFilter>();
        mesh.AddComponent<MeshRenderer>().material = BlankMaterial();
        return ghost;
    }

    // A wall piece: its collider on the wall layer, and the edge that is moved off it when built.
    private static GameObject Wall(string name)
    {
        GameObject wall = MeshPiece(name);
        wall.layer = WallLayer;
        wall.AddComponent<BoxCollider>();
        WallTag tag = wall.AddComponent<WallTag>();
        tag._defaultEdge = Part("Edge", wall);
        return wall;
    }

    // The factory building: the ceiling caster that DragSelecter.CreateBuildingFromColliders copies.
    private static GameObject FactoryBuildingPrefab(Level level)
    {
        // DragSelecter copies it onto the map already active.
        // Pieces inside find it by casting up to its collider: the root, on the FactoryFindLayer.
        GameObject factory = Piece(level, "Factory", 0);
        factory.SetActive(true);
        factory.layer = BuildingLayer;
        // Child 0 is the ceiling that tracks inside the factory look up to, child 1 is scaled
        // like the select collider.
        GameObject ceiling = Part("Track Ceiling", factory);
        ceiling.layer = CeilingLayer;
        ceiling.AddComponent<BoxCollider>();
        Part("Select Size", factory);

        FactoryBuilding building = factory.AddComponent<FactoryBuilding>();
        PlayerSelectionAndHover selection = factory.AddComponent<PlayerSelectionAndHover>();
        selection._myObjectType = "Factory";
        selection._chargesPlayerOnCreation = false;
        selection._addsToFactory = false;

        GameObject keeper = Part("Center Keeper", factory);
        CenterKeeper centerKeeper = keeper.AddComponent<CenterKeeper>();
        centerKeeper._noPowerBillboard = Part("No Power", keeper);
        centerKeeper._noDoorBillboard = Part("No Door", keeper);
        centerKeeper._noPowerBillboardREAL = Part("No Power Sign", keeper);
        centerKeeper._noDoorBillboardREAL = Part("No Door Sign", keeper);
        centerKeeper._noPowerNoDoorBillboardREAL = Part("No Power No Door Sign", keeper);
        building._centerKeeper = keeper;
        building._noDoorBillboard = centerKeeper._noDoorBillboard;

        // One power connection at each corner of the building; the building is powered when one
        // of them is.
        PowerConsumer consumer = factory.AddComponent<PowerConsumer>();
        consumer._isMasterConsumer = true;
        for (int i = 0; i < 4; i++)
        {
            GameObject corner = Part("Power Connection " + i, factory);
            corner.AddComponent<BoxCollider>();
            PowerWire wire = corner.AddComponent<PowerWire>();
            wire._isFactoryPowerWire = true;
            wire._myFactory = factory.transform;
            wire._myFactoryBuilding = building;
            wire._wireConnectionPointTransform = corner.transform;
            wire._parabolaRendererPrefab = level.PowerLine;
            PowerConsumer sub = corner.AddComponent<PowerConsumer>();
            sub._isSubConsumer = true;
            sub._myMasterConsumer = consumer;
            sub._myWire = wire;
            wire._myPowerConsumer = sub;
            consumer._subConsumers.Add(sub);
            building._subPowerConsumerTransforms.Add(corner.transform);
        }

        // The building's water pipe fills it (DragSelecter sizes it 6 high over the floor), its box
        // reaching down to the pipes laid on the ground: the player's pipes that reach its walls find
        // it there. No ray without a mask takes it. The reservoir's network re-bills the building once
        // it reaches it.
        GameObject pipe = Part("Water Pipe", factory);
        pipe.layer = IgnoreRaycastLayer;
        pipe.AddComponent<BoxCollider>().size = new Vector3(1f, 1.25f, 1f);
        WaterPipe water = pipe.AddComponent<WaterPipe>();
        water._factoryWaterPipe = true;
        water._buildingPipe = true;
        water._waterPipeMask = 1 << 0;
        water._capacityRequirement = 1;
        water._myPowerConsumer = consumer;
        consumer._myPipes.Add(water);

        // The robot triggers fill the building; they are on the robots' layer, out of the way of
        // the tools' tests on the default layer (claw track is laid through them).
        GameObject robotTrigger = Part("Robot Trigger", factory);
        robotTrigger.layer = RobotLayer;
        robotTrigger.AddComponent<BoxCollider>().isTrigger = true;
        robotTrigger.AddComponent<RobotMeshRegisterTrigger>()._myBuilding = building;
        GameObject robotMesh = Part("Robot Mesh Trigger", robotTrigger);
        robotMesh.layer = RobotLayer;
        robotMesh.AddComponent<BoxCollider>().isTrigger = true;
        robotMesh.AddComponent<RobotMeshRegisterTrigger>()._myBuilding = building;
        building._robotFactoryMeshCollider = robotTrigger.transform;

        AudioFactory audio = factory.AddComponent<AudioFactory>();
        audio._audioTilePrefab = FactoryAudioTile();

        factory.AddComponent<StaticMeshCombineMaster>()._myBuilding = building;

        ConveyorManagerRunner runner = factory.AddComponent<ConveyorManagerRunner>();
        runner._activeFactory = audio;
        runner._emptyGO = Host.Prefab("Mover");
        runner._northTransform = Part("North Mover", factory).transform;
        runner._southTransform = Part("South Mover", factory).transform;
        runner._eastTransform = Part("East Mover", factory).transform;
        runner._westTransform = Part("West Mover", factory).transform;
        return factory;
    }

    private static GameObject FactoryAudioTile()
    {
        GameObject tile = Host.Prefab("Factory Audio Tile");
        AudioFactoryTile audio = tile.AddComponent<AudioFactoryTile>();
        audio._conveyorNoise = Part("Conveyor Noise", tile).AddComponent<AudioSource>();
        audio._transferClawPickupNoise = Part("Claw Pickup Noise", tile).AddComponent<AudioSource>();
        audio._transferClawPutdownNoise = Part("Claw Putdown Noise", tile).AddComponent<AudioSource>();
        audio._conveyorNoiseLoop = Part("Conveyor Noise Loop", tile).AddComponent<AudioSource>();
        audio._interiorNoiseLoop = Part("Interior Noise Loop", tile).AddComponent<AudioSource>();
        GameObject exterior = Part("Exterior", tile);
        exterior.AddComponent<AudioSource>();
        audio._factoryExterior = exterior.transform;
        return tile;
    }
}
