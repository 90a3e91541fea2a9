// The level's vehicles (jobs J22-J24): what the mine cart, claw train, truck and big train prefabs
// and their track pieces carry for the code that runs them, the track panels the player opens on
// a selected track, and placement of a track network as SceneLoader.LoadFromStringArray places
// saved pieces (Instantiate of its prefab at the saved pose, then the saved values).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Track pieces link to the pieces their end probes find on this mask: the default layer.
    private const int TrackMask = 1;

    public const int MineCartPrice = 2000;
    public const int ClawTrainPrice = 3000;

    static partial void ExtendVehicles(Level level)
    {
        MineCartParts(level);
        ClawTrainParts(level);
    }

    // Children 1-5 of a track piece are its arrows from start to end, each facing along the piece
    // (Track.SetUpDirectionArrows skips child 0); ahead of them a blank model as child 0.
    private static void VehicleStraightArrows(GameObject piece, float length)
    {
        Part("Model", piece);
        for (int i = 0; i < 5; i++)
        {
            Part("Arrow " + i, piece).transform.localPosition = new Vector3(0f, 0f, length * (i / 4f - 0.5f));
        }
        foreach (Transform child in piece.transform)
        {
            if (child.name.StartsWith("Arrow"))
            {
                child.gameObject.AddComponent<TrackArrow>();
            }
        }
        piece.GetComponent<BoxCollider>().size = new Vector3(1f, 0.5f, length);
    }

    // A track's sound tile, from the level's audio grid.
    private static AudioRegister VehicleTrackAudio(GameObject piece)
    {
        return piece.AddComponent<AudioRegister>();
    }

    private static void MineCartParts(Level level)
    {
        GameObject track = level.Prefabs["MineTrackSingle"];
        VehicleStraightArrows(track, 3f);
        Track mine = track.GetComponent<Track>();
        mine._trackMask = TrackMask;
        mine._myAudioRegister = VehicleTrackAudio(track);
        track.GetComponent<TrackIDHolder>()._myMineCartTrack = mine;
        PlayerSelectionAndHover select = track.AddComponent<PlayerSelectionAndHover>();
        select._myObjectType = "MineCart";
        select._trackThatSelectsTrainsToo = true;
        select._selectionObject = Part("Selection", track);
        select._selectionObject.SetActive(false);

        GameObject cart = level.Prefabs["MineCart"];
        GameObject plane = Part("Item Plane", cart);
        MeshRenderer planeRenderer = plane.AddComponent<MeshRenderer>();
        planeRenderer.material = BlankMaterial();
        BasicContainer load = cart.AddComponent<BasicContainer>();
        load._itemPlane = plane.transform;
        load._matPlaneRend = planeRenderer;
        load._maxItemAmount = 4;
        Train train = cart.GetComponent<Train>();
        train._myVariableRenderer = plane.AddComponent<ShouldEnableRenderer>();
        PlayerSelectionAndHover cartSelect = cart.GetComponent<PlayerSelectionAndHover>();
        cartSelect._purchaseAmount = MineCartPrice;
        cartSelect._myObjectSalePrice = MineCartPrice;
        cartSelect._selectionObject.SetActive(false);

        // The mine cart panel: buy, sell, reverse, and the run switch that the loader applies.
        GameObject menu = UIChild("Mine Cart Menu", level.Hud);
        UIAcceptedResourcesLoader loader = menu.AddComponent<UIAcceptedResourcesLoader>();
        loader._myLoadType = "MineCart";
        UIChild("AddMineCart", menu.transform).AddComponent<UIAddMineCart>()._loader = loader;
        UIChild("RemoveMineCart", menu.transform).AddComponent<UIRemoveMineCartButton>()._loader = loader;
        VehicleSwitch("MineCartReverse", menu.transform, "MineCartReverse", loader);
        UIOnOffButton run = VehicleSwitch("MineCartRun", menu.transform, "", loader);
        loader._onOffDragger = run._myDragger;
        loader._onButtonSet = run._onButton;
        loader._offButtonSet = run._offButton;
        menu.SetActive(false);
        level.Camera.GetComponent<PlayerSelectionUIMenus>()._minecartMenu = menu;
    }

    // The claw track turn: a quarter circle of ClawLoopRadius about the piece's origin, so four of
    // them turned by 90 degrees about one point close a loop. Children 6-8 are the back, middle and
    // front points under which a station links (ClawTrack.CheckForLoadStation).
    public const float ClawLoopRadius = 3f;

    private static void ClawTrainParts(Level level)
    {
        GameObject track = level.Prefabs["ClawTrackTurn"];
        Part("Model", track);
        for (int i = 0; i < 5; i++)
        {
            ClawQuarterPoint(Part("Arrow " + i, track), 22.5f * i);
        }
        ClawQuarterPoint(Part("Back Point", track), 90f * 0.16f);
        ClawQuarterPoint(Part("Middle Point", track), 45f);
        ClawQuarterPoint(Part("Front Point", track), 90f * 0.84f);
        for (int i = 1; i < 6; i++)
        {
            track.transform.GetChild(i).gameObject.AddComponent<TrackArrow>();
        }
        BoxCollider box = track.GetComponent<BoxCollider>();
        box.center = new Vector3(-ClawLoopRadius / 2f, 0f, ClawLoopRadius / 2f);
        box.size = new Vector3(ClawLoopRadius + 1f, 0.5f, ClawLoopRadius + 1f);
        ClawTrack claw = track.GetComponent<ClawTrack>();
        claw._trackMask = TrackMask;
        claw._loadStationMask = TrackMask;
        claw._turnOnBackLoadStation = true;
        claw._turnOnMiddleLoadStation = true;
        claw._turnOnFrontLoadStation = true;
        claw._backPickupStation = track.transform.GetChild(6).gameObject;
        claw._middlePickupStation = track.transform.GetChild(7).gameObject;
        claw._frontPickupStation = track.transform.GetChild(8).gameObject;
        claw._backPutdownStation = claw._backPickupStation;
        claw._middlePutdownStation = claw._middlePickupStation;
        claw._frontPutdownStation = claw._frontPickupStation;
        claw._redPickUpBack = Part("Red Pickup", claw._backPickupStation);
        claw._redPickUpMiddle = Part("Red Pickup", claw._middlePickupStation);
        claw._redPickUpFront = Part("Red Pickup", claw._frontPickupStation);
        claw._redPutdownBack = Part("Red Putdown", claw._backPutdownStation);
        claw._redPutdownMiddle = Part("Red Putdown", claw._middlePutdownStation);
        claw._redPutdownFront = Part("Red Putdown", claw._frontPutdownStation);
        track.GetComponent<TrackIDHolder>()._myClawTrack = claw;
        PlayerSelectionAndHover select = track.AddComponent<PlayerSelectionAndHover>();
        select._myObjectType = "ClawTrain";
        select._trackThatSelectsTrainsToo = true;
        select._selectionObject = Part("Selection", track);
        select._selectionObject.SetActive(false);

        GameObject train = level.Prefabs["ClawTrain"];
        GameObject grabber = Part("Grabber", train);
        grabber.transform.localPosition = new Vector3(0f, -0.5f, 0f);
        train.GetComponent<ClawTrain>()._grabberPart = grabber.transform;
        PlayerSelectionAndHover trainSelect = train.GetComponent<PlayerSelectionAndHover>();
        trainSelect._purchaseAmount = ClawTrainPrice;
        trainSelect._myObjectSalePrice = ClawTrainPrice;
        trainSelect._selectionObject.SetActive(false);

        // The claw train panel: buy, sell, reverse, and the run switch.
        GameObject menu = UIChild("Claw Train Menu", level.Hud);
        UIAcceptedResourcesLoader loader = menu.AddComponent<UIAcceptedResourcesLoader>();
        loader._myLoadType = "ClawTrain";
        UIChild("AddClawTrain", menu.transform).AddComponent<UIAddClawTrain>()._loader = loader;
        UIAddClawTrain sell = UIChild("RemoveClawTrain", menu.transform).AddComponent<UIAddClawTrain>();
        sell._loader = loader;
        sell._increase = false;
        VehicleSwitch("ClawTrainReverse", menu.transform, "ClawTrainReverse", loader);
        UIOnOffButton run = VehicleSwitch("ClawTrainRun", menu.transform, "", loader);
        loader._onOffDragger = run._myDragger;
        loader._onButtonSet = run._onButton;
        loader._offButtonSet = run._offButton;
        menu.SetActive(false);
        level.Camera.GetComponent<PlayerSelectionUIMenus>()._clawtrainMenu = menu;
    }

    // A point of the quarter circle at the given angle from the piece's start, facing along it.
    private static void ClawQuarterPoint(GameObject point, float angle)
    {
        double radians = angle * System.Math.PI / 180.0;
        point.transform.localPosition = new Vector3(-ClawLoopRadius * (float)System.Math.Cos(radians), 0f, ClawLoopRadius * (float)System.Math.Sin(radians));
        point.transform.localRotation = Quaternion.Euler(0f, angle, 0f);
    }

    // Four claw track turns about center, piece k turned by 90k degrees.
    public static List<GameObject> PlaceClawLoop(Vector3 center)
    {
        List<GameObject> pieces = new List<GameObject>();
        for (int k = 0; k < 4; k++)
        {
            GameObject piece = Object.Instantiate(VehicleLoader()._clawTrackTurnPrefab, center, Quaternion.Euler(0f, 90f * k, 0f));
            piece.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(center.y);
            pieces.Add(piece);
        }
        return pieces;
    }

    // An on/off switch: its knob and the two buttons that move it; a click on the switch object
    // (its On button) flips it.
    private static UIOnOffButton VehicleSwitch(string name, Transform parent, string type, UIAcceptedResourcesLoader loader)
    {
        GameObject knob = UIChild(name + " Knob", parent);
        UIOnOffDrag drag = knob.AddComponent<UIOnOffDrag>();
        UIOnOffButton on = UIChild(name, parent).AddComponent<UIOnOffButton>();
        UIOnOffButton off = UIChild(name + " Off", parent).AddComponent<UIOnOffButton>();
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

    // Places pieces of a track prefab end to end from start along +z, as saved pieces are loaded.
    public static List<GameObject> PlaceTrackLine(GameObject prefab, Vector3 start, int count, float length)
    {
        List<GameObject> pieces = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            GameObject piece = Object.Instantiate(prefab, start + Vector3.forward * (length * i), Quaternion.identity);
            piece.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(piece.transform.position.y);
            pieces.Add(piece);
        }
        return pieces;
    }

    public static SceneLoader VehicleLoader()
    {
        return GameObject.FindGameObjectWithTag("SaveLoader").GetComponent<SceneLoader>();
    }
}
