// The level's vehicles: what the mine cart, claw train, truck and big train prefabs
// and their track pieces carry for the code that runs them, and the track panels the player opens
// on a selected track.
using UnityEngine;

public static partial class Scenes
{
    // Track pieces, and the stations and tubes they reach, are found on the default layer.
    private const int VehicleTrackMask = 1;

    public const int MineCartPrice = 2000;
    public const int ClawTrainPrice = 3000;
    // The turns the drag tools lay (their turnSize): a turn's origin is the corner of the two runs
    // it joins, which end this far from it.
    public const float MineTrackTurnSize = 4.5f;
    public const float ClawTrackTurnSize = 0.5f;
    public const float RoadTurnSize = 4.5f;
    public const float TrainTrackTurnSize = 16.5f;
    // Train track pieces are as long as the train track tool lays them (its straightSize).
    public const float TrainTrackLength = 3f;
    public const int TrainTrackPrice = 100;
    public const int TrainTrackTurnPrice = 1000;

    static partial void ExtendVehicles(Level level)
    {
        MineCartParts(level);
        ClawTrainParts(level);
        TruckParts(level);
        BigTrainParts(level);
    }

    private static void MineCartParts(Level level)
    {
        // The pieces the mine track tool lays: singles 1 long, triples 3 long and turns.
        foreach (string type in new string[] { "MineTrackSingle", "MineTrackTriple", "MineTrackTurn" })
        {
            GameObject track = level.Prefabs[type];
            GameObject[] points = type == "MineTrackTurn" ? VehicleTurnPiece(track, MineTrackTurnSize, true) : VehicleStraightPiece(track, type == "MineTrackSingle" ? 1f : 3f, true);
            Track mine = track.GetComponent<Track>();
            mine._trackMask = VehicleTrackMask;
            mine._transferTubeMask = VehicleTrackMask;
            for (int i = 6; i < 9; i++)
            {
                mine._transferTubeCheckTransforms.Add(points[i].transform);
            }
            mine._myAudioRegister = track.AddComponent<AudioRegister>();
            track.GetComponent<TrackIDHolder>()._myMineCartTrack = mine;
            VehicleTrackSelection(track, "MineCart");
        }

        GameObject cart = level.Prefabs["MineCart"];
        BasicContainer load = VehicleLoad(cart, 4);
        Train cartTrain = cart.GetComponent<Train>();
        cartTrain._myVariableRenderer = load._itemPlane.gameObject.AddComponent<ShouldEnableRenderer>();
        VehicleParticles(cartTrain, new string[] { "Take", "Give" });
        VehiclePrice(cart, MineCartPrice);

        // The mine cart panel: buy, sell, reverse, and the run switch that the loader applies.
        UIAcceptedResourcesLoader loader = VehiclePanel(level, "Mine Cart Menu", "MineCart", "MineCartRun", "MineCartReverse");
        UIChild("AddMineCart", loader.transform).AddComponent<UIAddMineCart>()._loader = loader;
        UIChild("RemoveMineCart", loader.transform).AddComponent<UIRemoveMineCartButton>()._loader = loader;
        level.Camera.GetComponent<PlayerSelectionUIMenus>()._minecartMenu = loader.gameObject;
    }

    private static void ClawTrainParts(Level level)
    {
        // The pieces the claw track tool lays: singles 1 long, triples 3 long and turns.
        foreach (string type in new string[] { "ClawTrackSingle", "ClawTrackTriple", "ClawTrackTurn" })
        {
            GameObject piece = level.Prefabs[type];
            if (type == "ClawTrackTurn")
            {
                VehicleTurnPiece(piece, ClawTrackTurnSize, true);
            }
            else
            {
                VehicleStraightPiece(piece, type == "ClawTrackSingle" ? 1f : 3f, true);
            }
            ClawPiece(piece);
            VehicleTrackSelection(piece, "ClawTrain");
        }

        GameObject train = level.Prefabs["ClawTrain"];
        GameObject grabber = VehiclePart("Grabber", train);
        grabber.transform.localPosition = new Vector3(0f, -0.5f, 0f);
        train.GetComponent<ClawTrain>()._grabberPart = grabber.transform;
        VehiclePrice(train, ClawTrainPrice);

        // The claw train panel: buy, sell, reverse, and the run switch.
        UIAcceptedResourcesLoader loader = VehiclePanel(level, "Claw Train Menu", "ClawTrain", "ClawTrainRun", "ClawTrainReverse");
        UIChild("AddClawTrain", loader.transform).AddComponent<UIAddClawTrain>()._loader = loader;
        UIAddClawTrain sell = UIChild("RemoveClawTrain", loader.transform).AddComponent<UIAddClawTrain>();
        sell._loader = loader;
        sell._increase = false;
        level.Camera.GetComponent<PlayerSelectionUIMenus>()._clawtrainMenu = loader.gameObject;
    }

    // A claw track piece whose children 1-8 are placed: it links on the default layer, serves the
    // stations under its three points, and holds at each point the stations the player may build
    // there, inactive until then: a pickup and a putdown station, each beside its red marker (shown
    // while the station is paused) under a holder that shows once it is built, and a bounce station.
    private static void ClawPiece(GameObject piece)
    {
        ClawTrack claw = piece.GetComponent<ClawTrack>();
        claw._trackMask = VehicleTrackMask;
        claw._loadStationMask = VehicleTrackMask;
        claw._turnOnBackLoadStation = true;
        claw._turnOnMiddleLoadStation = true;
        claw._turnOnFrontLoadStation = true;
        GameObject back = piece.transform.GetChild(6).gameObject;
        GameObject middle = piece.transform.GetChild(7).gameObject;
        GameObject front = piece.transform.GetChild(8).gameObject;
        claw._backPickupStation = ClawStation(back, "ClawTrainPickup", 0, out claw._redPickUpBack);
        claw._middlePickupStation = ClawStation(middle, "ClawTrainPickup", 1, out claw._redPickUpMiddle);
        claw._frontPickupStation = ClawStation(front, "ClawTrainPickup", 2, out claw._redPickUpFront);
        claw._backPutdownStation = ClawStation(back, "ClawTrainPutdown", 0, out claw._redPutdownBack);
        claw._middlePutdownStation = ClawStation(middle, "ClawTrainPutdown", 1, out claw._redPutdownMiddle);
        claw._frontPutdownStation = ClawStation(front, "ClawTrainPutdown", 2, out claw._redPutdownFront);
        claw._backBounceStation = ClawBounceStation(back);
        claw._middleBounceStation = ClawBounceStation(middle);
        claw._frontBounceStation = ClawBounceStation(front);
        piece.GetComponent<TrackIDHolder>()._myClawTrack = claw;
    }

    // A pickup or putdown station at a point (slot 0 back, 1 middle, 2 front, which its panel's
    // skip count follows) and its red marker, under their holder.
    private static GameObject ClawStation(GameObject point, string objectType, int slot, out GameObject red)
    {
        GameObject holder = VehiclePart(objectType + " Holder", point);
        GameObject station = VehiclePart(objectType, holder);
        PlayerSelectionAndHover selection = ClawSelectable(station, objectType);
        selection._backPickup = slot == 0;
        selection._middlePickup = slot == 1;
        selection._frontPickup = slot == 2;
        red = VehiclePart("Red Marker", holder);
        holder.SetActive(false);
        return station;
    }

    // A station hangs below its point; a click on it opens its panel.
    private static PlayerSelectionAndHover ClawSelectable(GameObject station, string objectType)
    {
        station.layer = SelectLayer;
        BoxCollider box = station.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, -1f, 0f);
        box.size = new Vector3(1f, 1.5f, 1f);
        PlayerSelectionAndHover selection = station.AddComponent<PlayerSelectionAndHover>();
        selection._myObjectType = objectType;
        selection._chargesPlayerOnCreation = false;
        selection._hoverObject = VehiclePart("Hover", station);
        selection._hoverObject.SetActive(false);
        selection._selectionObject = VehiclePart("Selection", station);
        selection._selectionObject.SetActive(false);
        return selection;
    }

    private static ClawTrackBounceStation ClawBounceStation(GameObject point)
    {
        GameObject station = VehiclePart("Bounce Station", point);
        GameObject off = VehiclePart("Off Model", station);
        ClawTrackBounceStation bounce = station.AddComponent<ClawTrackBounceStation>();
        bounce._offModel = off;
        bounce._onModel = VehiclePart("On Model", station);
        ClawSelectable(station, "ClawBounce");
        station.SetActive(false);
        return bounce;
    }

    // Truck road pieces are straight, 3 long, or turns. The pit stop is its entrance piece (the prefab's
    // root) with the bay in front of it as a child piece, where the truck stops under the pit
    // stop's claw track; a claw train on it fills the truck's load slot.
    private static void TruckParts(Level level)
    {
        foreach (string type in new string[] { "TruckTrackSingle", "TruckTrackTurn", "TruckTrackTunnelEntrance", "TruckTrackTunnelExit", "TruckPitStopStation" })
        {
            TruckRoadPiece(level.Prefabs[type], type == "TruckTrackTurn");
        }
        level.Prefabs["TruckTrackTunnelExit"].GetComponent<TruckTrack>()._truckTunnelExit = true;

        GameObject entrance = level.Prefabs["TruckTrackTunnelEntrance"];
        entrance.GetComponent<TruckTrack>()._truckTunnelEntrance = true;
        TruckTunnelEntrance tunnel = entrance.GetComponent<TruckTunnelEntrance>();
        tunnel._myTrack = entrance.GetComponent<TruckTrack>();
        tunnel._castForSurroundingEntranceTunnelsTransform = VehiclePart("Entrance Cast", entrance).transform;
        tunnel._castForSurroundingEntranceTunnelsTransform.gameObject.AddComponent<BoxCollider>().enabled = false;
        tunnel._redSignObject = VehiclePart("Red Sign", entrance);
        tunnel._redSignObject.SetActive(false);

        GameObject pitStop = level.Prefabs["TruckPitStopStation"];
        // The pit stop tool places it by its middle (DragSelecter.TrackDrag.cs:205-232): the entrance
        // piece lies behind that, the bay ahead.
        for (int i = 0; i < 6; i++)
        {
            pitStop.transform.GetChild(i).localPosition += new Vector3(0f, 0f, -1.5f);
        }
        VehicleTrackBox(pitStop, new Vector3(0f, 0f, -1.5f), new Vector3(1f, 0f, 3f));
        GameObject bay = VehiclePart("Bay", pitStop);
        bay.transform.localPosition = new Vector3(0f, 0f, 1.5f);
        bay.AddComponent<BoxCollider>();
        bay.AddComponent<TrackForwardBackwardTransformHolder>();
        bay.AddComponent<TruckTrack>();
        bay.AddComponent<TrackIDHolder>()._truckTrack = true;
        TruckRoadPiece(bay, false);
        TruckTrack bayTrack = bay.GetComponent<TruckTrack>();
        bayTrack._isLoadStation = true;
        TruckTrack pitEntrance = pitStop.GetComponent<TruckTrack>();
        pitEntrance._loadStationEntrance = true;
        pitEntrance._myLoadStation = bayTrack;
        pitEntrance._trackRedirect = pitEntrance;
        TruckPitStopTrackCollection pit = pitStop.GetComponent<TruckPitStopTrackCollection>();
        pit._trackCollection.Add(pitEntrance);
        pit._trackCollection.Add(bayTrack);
        pitStop.GetComponent<TrainMeshReference>()._truckPitStopAdditionalTrack = bayTrack;

        // The pit stop's claw track, at the claw track's build level 4 above the bay, which the
        // bay detaches on Awake.
        GameObject clawStop = VehiclePart("Claw Pit Stop", bay);
        ClawTrackCollection collection = clawStop.AddComponent<ClawTrackCollection>();
        collection._redModel = VehiclePart("Red Model", clawStop);
        GameObject overBay = VehiclePart("Claw Track", clawStop);
        overBay.transform.localPosition = new Vector3(0f, 4f, 0f);
        overBay.AddComponent<BoxCollider>();
        overBay.AddComponent<TrackForwardBackwardTransformHolder>();
        ClawTrack overBayTrack = overBay.AddComponent<ClawTrack>();
        overBay.AddComponent<TrackIDHolder>()._clawTrainPrefab = level.Prefabs["ClawTrain"];
        VehicleStraightPiece(overBay, 3f, true);
        ClawPiece(overBay);
        overBayTrack._turnOnBackLoadStation = false;
        overBayTrack._turnOnMiddleLoadStation = false;
        overBayTrack._turnOnFrontLoadStation = false;
        collection._containedTracks.Add(overBayTrack);
        collection._forwardCLS1 = overBayTrack;
        bayTrack._currentClawTrackTrack = clawStop;
        // Its putdown station over the bay shows; a click on it opens the pit stop's panel, whose
        // switch turns it on.
        overBayTrack._middlePutdownStation.GetComponent<PlayerSelectionAndHover>()._myObjectType = "ClawTrainPutdownPitstop";
        overBayTrack._middlePutdownStation.transform.parent.gameObject.SetActive(true);

        // The truck: its sound, and one load slot.
        GameObject truck = level.Prefabs["Truck"];
        Truck truckScript = truck.GetComponent<Truck>();
        truckScript._myAudioSourceTransform = VehiclePart("Truck Audio", truck).transform;
        GameObject slot = VehiclePart("Load Slot", truck);
        slot.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        ConveyorUnloadingStation slotStation = slot.AddComponent<ConveyorUnloadingStation>();
        slotStation._isTruckLoadStation = true;
        slotStation._loadingStation = true;
        truckScript._myLoadStations.Add(slotStation);
    }

    // A truck road piece, straight and 3 long or a turn, with its sound tile.
    private static void TruckRoadPiece(GameObject piece, bool turn)
    {
        if (turn)
        {
            VehicleTurnPiece(piece, RoadTurnSize, false);
        }
        else
        {
            VehicleStraightPiece(piece, 3f, false);
        }
        TruckTrack road = piece.GetComponent<TruckTrack>();
        road._trackMask = VehicleTrackMask;
        road._trackTypeInt = 1;
        road._myAudioRegister = piece.AddComponent<AudioRegister>();
        piece.GetComponent<TrackIDHolder>()._myMineCartTrack = road;
    }

    // Train track pieces are straight, TrainTrackLength long, or turns, with three transfer
    // points along them where a train silo's tube feeds the train. The train track tool lays the
    // straights and turns, priced per piece. The tunnel entrance releases an engine and cabooses
    // while its power wire is connected.
    private static void BigTrainParts(Level level)
    {
        foreach (string type in new string[] { "TrainTrackSingle", "TrainTrackTurn", "TrainTrackTunnelEntrance", "TrainTrackTunnelExit" })
        {
            GameObject piece = level.Prefabs[type];
            GameObject[] points = type == "TrainTrackTurn" ? VehicleTurnPiece(piece, TrainTrackTurnSize, true) : VehicleStraightPiece(piece, TrainTrackLength, true);
            Track track = piece.GetComponent<Track>();
            track._trackMask = VehicleTrackMask;
            track._trackTypeInt = 2;
            track._transferTubeMask = VehicleTrackMask;
            for (int i = 6; i < 9; i++)
            {
                track._transferTubeCheckTransforms.Add(points[i].transform);
            }
            track._myAudioRegister = piece.AddComponent<AudioRegister>();
            piece.GetComponent<TrackIDHolder>()._myMineCartTrack = track;
        }
        DragSelecter drag = level.Drag;
        drag._trainTrackPrice = TrainTrackPrice;
        drag._trainTrackTurnPrice = TrainTrackTurnPrice;
        foreach (GameObject piece in new GameObject[] { drag._trainTrackStraightPrefab, drag._trainTrackTurnPrefab })
        {
            BuildingDragPiece(piece, "TrainTrack");
            piece.GetComponent<TrainMeshReference>()._mineCartTrack = piece.GetComponent<Track>();
        }
        BuildingDragGhost(drag._trainTrackStraightGhost, TrainTrackLength / 2f, TrainTrackPrice);
        // The turn's ghost reaches each way as far as the turn's ends lie from its corner: the
        // tool starts the run after the turn that far past it.
        drag._trainTrackTurnGhost = Ghost(drag._trainTrackTurnPrefab).gameObject;
        BuildingDragGhost(drag._trainTrackTurnGhost, TrainTrackTurnSize, TrainTrackTurnPrice);
        drag._trainTrackTurnGhost.GetComponent<GhostTrackInfo>()._isTurn = true;
        drag._trainTrackTurnGhost.GetComponent<GhostTrackInfo>()._isTrainTrackGhost = true;
        // As the other track tools' start ghosts, it lifts the run back to the build level.
        drag._trainTrackStraightGhost.GetComponent<GhostTrackInfo>()._topOrRightSideHeightModifier = 1f;
        drag._trainTrackStraightGhost.GetComponent<GhostTrackInfo>()._bottomOrLeftSideHeightModifier = 1f;

        Track exit = level.Prefabs["TrainTrackTunnelExit"].GetComponent<Track>();
        exit._bigTrainExit = true;
        exit._bigTrainExitBackTrack = exit;

        GameObject entrance = level.Prefabs["TrainTrackTunnelEntrance"];
        entrance.GetComponent<Track>()._bigTrainEntrance = true;
        BigTrainTunnelEntrance tunnel = entrance.GetComponent<BigTrainTunnelEntrance>();
        tunnel._myTrack = entrance.GetComponent<Track>();
        tunnel._castForSurroundingEntranceTunnelsTransform = VehiclePart("Entrance Cast", entrance).transform;
        tunnel._castForSurroundingEntranceTunnelsTransform.gameObject.AddComponent<BoxCollider>().enabled = false;
        tunnel._redSignObject = VehiclePart("Red Sign", entrance);
        tunnel._redSignObject.SetActive(false);
        GameObject connection = VehiclePart("Power Connection", entrance);
        connection.AddComponent<BoxCollider>();
        tunnel._myWire = connection.AddComponent<PowerWire>();
        tunnel._myWire._wireConnectionPointTransform = connection.transform;
        tunnel._myWire._parabolaRendererPrefab = level.PowerLine;

        BigTrain engine = tunnel._enginePrefab.GetComponent<BigTrain>();
        engine._engine = true;
        engine._trainEngine = true;
        BigTrainAudio(engine);
        BigTrain caboose = tunnel._caboosePrefab.GetComponent<BigTrain>();
        BigTrainAudio(caboose);
        VehicleLoad(caboose.gameObject, 20);
        caboose._maxTransferAmount = 20f;
        caboose._maxTransferStopTime = 2f;
        caboose.gameObject.AddComponent<PlayerSale>();
        VehicleParticles(caboose, new string[] { "Take" });

        // The train silo: a container whose tube feeds the track beside it.
        GameObject silo = level.Prefabs["TrainSilo"];
        BasicContainerStandalone siloStore = silo.GetComponent<BasicContainerStandalone>();
        siloStore._maxItemAmount = 40;
        // A store like the other containers: it evens out with those its tubes join, which keeps
        // the network count that its tube gives the trains up to date.
        siloStore._attemptsEquilibrium = true;
        GameObject siloTube = VehiclePart("Silo Tube", silo);
        siloTube.transform.localPosition = new Vector3(-1.5f, 0f, 0f);
        siloTube.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);
        siloTube.AddComponent<BasicContainer>();
        TransferTubeSimple tube = siloTube.AddComponent<TransferTubeSimple>();
        GameObject input = VehiclePart("Input", siloTube);
        input.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        tube._inputLocationTransform = input.transform;
        tube._outputLocationTransform = VehiclePart("Output", siloTube).transform;
        tube._containerMask = VehicleTrackMask;
        tube._trackMask = VehicleTrackMask;
        tube._desiredTrackType = 2;
    }

    // A big train car's rolling sound, which its movement parents to the track's sound tile.
    private static void BigTrainAudio(BigTrain car)
    {
        GameObject audio = VehiclePart("Train Audio", car.gameObject);
        audio.AddComponent<AudioSource>().clip = AudioClip.Create("Train Audio", 4410, 1, 44100, false);
        car._myAudioSourceTransform = audio.transform;
    }

    // The particle a car shows while it takes (or gives) each item type at a tube, one per type
    // (the Train fields _<type>BoxParticleTake/Give), and the planes the particles land on.
    private static void VehicleParticles(Train car, string[] sides)
    {
        car._collisionPlane = VehiclePart("Collision Plane", car.gameObject).transform;
        car._particleCollisionPlane = VehiclePart("Particle Collision Plane", car.gameObject);
        foreach (string side in sides)
        {
            for (int i = 0; i < FactoryItemTypes.GetLength(0); i++)
            {
                GameObject particle = VehiclePart(FactoryItemTypes[i, 1] + " " + side, car.gameObject);
                BoxParticleLifeTime lifeTime = particle.AddComponent<BoxParticleLifeTime>();
                lifeTime._myParticleSystem = particle.AddComponent<ParticleSystem>();
                typeof(Train).GetField("_" + FactoryItemTypes[i, 0] + "BoxParticle" + side).SetValue(car, lifeTime);
            }
        }
    }

    // What a vehicle carries its items in: the container and the plane that shows its level.
    private static BasicContainer VehicleLoad(GameObject vehicle, int capacity)
    {
        GameObject plane = VehiclePart("Item Plane", vehicle);
        MeshRenderer planeRenderer = plane.AddComponent<MeshRenderer>();
        planeRenderer.material = BlankMaterial();
        BasicContainer load = vehicle.AddComponent<BasicContainer>();
        load._itemPlane = plane.transform;
        load._matPlaneRend = planeRenderer;
        load._maxItemAmount = capacity;
        return load;
    }

    // A vehicle the player buys from its track's panel and sells back at the same price; it
    // lights up with the track the pointer is over.
    private static void VehiclePrice(GameObject vehicle, int price)
    {
        PlayerSelectionAndHover selection = vehicle.GetComponent<PlayerSelectionAndHover>();
        selection._purchaseAmount = price;
        selection._myObjectSalePrice = price;
        selection._selectionObject.SetActive(false);
        selection._hoverObject = VehiclePart("Hover", vehicle);
        selection._hoverObject.SetActive(false);
    }

    // Selecting a track piece opens its vehicles' panel and selects the vehicles on it too.
    private static void VehicleTrackSelection(GameObject piece, string objectType)
    {
        PlayerSelectionAndHover selection = piece.GetComponent<PlayerSelectionAndHover>();
        if (selection == null)
        {
            selection = piece.AddComponent<PlayerSelectionAndHover>();
            selection._selectionObject = VehiclePart("Selection", piece);
            selection._selectionObject.SetActive(false);
            selection._hoverObject = VehiclePart("Hover", piece);
            selection._hoverObject.SetActive(false);
        }
        selection._myObjectType = objectType;
        selection._trackThatSelectsTrainsToo = true;
    }

    // Child 0 of a track piece is its model and children 1-5 its arrows (Track and ClawTrack
    // SetUpDirectionArrows); claw and train pieces have their three station points as children
    // 6-8. They take those places before anything else the prefab holds.
    private static GameObject[] VehicleTrackChildren(GameObject piece, bool points)
    {
        GameObject[] children = new GameObject[points ? 9 : 6];
        for (int i = 0; i < children.Length; i++)
        {
            children[i] = VehiclePart(i == 0 ? "Model" : i < 6 ? "Arrow " + (i - 1) : "Point " + (i - 6), piece);
            children[i].transform.SetSiblingIndex(i);
            if (i > 0 && i < 6)
            {
                children[i].AddComponent<TrackArrow>();
            }
        }
        return children;
    }

    // A straight piece of the given length along its local z: its arrows from start to end, its
    // three station points (when it has them) at bezier times 0.16, 0.5 and 0.84, and its collider.
    private static GameObject[] VehicleStraightPiece(GameObject piece, float length, bool points)
    {
        GameObject[] children = VehicleTrackChildren(piece, points);
        for (int i = 0; i < 5; i++)
        {
            children[i + 1].transform.localPosition = new Vector3(0f, 0f, length * (i / 4f - 0.5f));
        }
        if (points)
        {
            children[6].transform.localPosition = new Vector3(0f, 0f, length * (0.16f - 0.5f));
            children[8].transform.localPosition = new Vector3(0f, 0f, length * (0.84f - 0.5f));
        }
        VehicleTrackBox(piece, Vector3.zero, new Vector3(1f, 0f, length));
        // What silos, tubes and crossings ask of a piece under them.
        Track track = piece.GetComponent<Track>();
        if (track != null)
        {
            track._isStraight = true;
        }
        return children;
    }

    // A turn as the drag tools lay it, its origin at the corner of the runs it joins: a quarter
    // circle about (-size, 0, size) from (-size, 0, 0), heading +x, to (0, 0, size), heading +z
    // (the tools' turn rotations assume this), with its points at the same bezier times. Its
    // collider is the square it takes, 2 * size wide.
    private static GameObject[] VehicleTurnPiece(GameObject piece, float size, bool points)
    {
        GameObject[] children = VehicleTrackChildren(piece, points);
        for (int i = 0; i < 5; i++)
        {
            VehicleTurnPoint(children[i + 1], size, 22.5f * i);
        }
        if (points)
        {
            VehicleTurnPoint(children[6], size, 90f * 0.16f);
            VehicleTurnPoint(children[7], size, 45f);
            VehicleTurnPoint(children[8], size, 90f * 0.84f);
        }
        VehicleTrackBox(piece, Vector3.zero, new Vector3(2f * size, 0f, 2f * size));
        return children;
    }

    private static void VehicleTurnPoint(GameObject point, float size, float angle)
    {
        double radians = angle * System.Math.PI / 180.0;
        point.transform.localPosition = new Vector3(size * ((float)System.Math.Sin(radians) - 1f), 0f, size * (1f - (float)System.Math.Cos(radians)));
        point.transform.localRotation = Quaternion.Euler(0f, 90f - angle, 0f);
    }

    // A track piece's collider, on its root where Track and ClawTrack look for their neighbours.
    // Pieces laid at the ground's build level (half a unit into the ground) reach a unit above it
    // so that a click finds them; claw track hangs in the air, half a unit thick, its stations
    // below it.
    private static void VehicleTrackBox(GameObject piece, Vector3 center, Vector3 size)
    {
        BoxCollider box = piece.GetComponent<BoxCollider>();
        if (box == null)
        {
            box = piece.AddComponent<BoxCollider>();
        }
        bool claw = piece.GetComponent<ClawTrack>() != null;
        box.center = center + new Vector3(0f, claw ? 0f : 0.25f, 0f);
        box.size = size + new Vector3(0f, claw ? 0.5f : 1.5f, 0f);
    }

    // A track panel: the loader that reads and applies the selected track, its run switch (the
    // loader's on/off), and the reverse switch.
    private static UIAcceptedResourcesLoader VehiclePanel(Level level, string name, string loadType, string run, string reverse)
    {
        GameObject menu = UIChild(name, level.Hud);
        UIAcceptedResourcesLoader loader = menu.AddComponent<UIAcceptedResourcesLoader>();
        loader._myLoadType = loadType;
        UIOnOffButton runSwitch = VehicleSwitch(run, menu.transform, "", loader);
        loader._onOffDragger = runSwitch._myDragger;
        loader._onButtonSet = runSwitch._onButton;
        loader._offButtonSet = runSwitch._offButton;
        VehicleSwitch(reverse, menu.transform, reverse, loader);
        menu.SetActive(false);
        return loader;
    }

    // An on/off switch: its knob and the two buttons that move it; a press on the switch object
    // (its On button) flips it.
    private static UIOnOffButton VehicleSwitch(string name, Transform parent, string type, UIAcceptedResourcesLoader loader)
    {
        UIOnOffDrag drag = UIChild(name + "Knob", parent).AddComponent<UIOnOffDrag>();
        UIOnOffButton on = UIChild(name, parent).AddComponent<UIOnOffButton>();
        UIOnOffButton off = UIChild(name + "Off", parent).AddComponent<UIOnOffButton>();
        foreach (UIOnOffButton button in new UIOnOffButton[] { on, off })
        {
            button._type = type;
            button._myDragger = drag;
            button._myResourceLoader = loader;
            button._onButton = on;
            button._offButton = off;
        }
        on._mySetPos = new Vector3(20f, 0f, 0f);
        off._mySetPos = new Vector3(-20f, 0f, 0f);
        return on;
    }

    // A child of a prefab at its parent's origin (Part keeps the new object's world place, the
    // origin, under a parent that may sit elsewhere).
    private static GameObject VehiclePart(string name, GameObject parent)
    {
        GameObject part = Part(name, parent);
        part.transform.localPosition = Vector3.zero;
        part.transform.localRotation = Quaternion.identity;
        return part;
    }
}
