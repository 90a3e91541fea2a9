// The level's building tools: DragSelecter's Inspector values for them, the cursor
// hints, the build menu (tabs, tool buttons with their locks, delete, height and factory colour
// buttons), the panels a selected building opens, and what the placed pieces and their ghosts
// carry for selecting, deleting and placing them: selection children, prices, colliders, the
// ghosts' collision-test boxes, ends and ports, the factory's wall pieces, the build menu's
// keyboard navigation, the map edge and the canyon whose cliffs the tunnels go into. Blank art.
//
// Clickable names (InputScript "click <name> [method]"): "Tab<tab>" (BuildingTabNames, e.g.
// "TabBuildings", "TabStorage", "TabTrucks"), "Tool<tool>" (the DragSelecter tool names, e.g.
// "ToolContainer1x1", "ToolConveyor"),
// "DeleteButton", "Height1".."Height3", "FactoryColor0".."FactoryColor4"; panel controls are named
// in BuildingPanels.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The ore deposits' layer: hit by the selection ray, left out of the ghosts' collision tests.
    public const int ResourceLayer = 16;

    // The prices of SetPricesEditor's defaults; roads and claw tracks have none there.
    public const int ContainerSmallPrice = 10000;
    public const int CrateMakerPrice = 20000;
    public const int CombinerPrice = 20000;
    public const int RefinerPrice = 10000;
    public const int MiningRigPrice = 15000;
    public const int PowerPolePrice = 500;
    public const int TransferTubeD2DPrice = 1000;
    public const int TransferClawPrice = 250;
    public const int FactoryFloorPrice = 500;
    public const int DoorPrice = 1000;
    public const int MineTrackSinglePrice = 25;
    public const int MineTrackTurnPrice = 200;
    public const int ConveyorPrice = 25;
    public const int ConveyorTurnPrice = 25;
    public const int RoadPrice = 50;
    public const int RoadTurnPrice = 200;
    public const int ClawPrice = 100;
    public const int ClawTurnPrice = 300;
    public const int StationPrice = 500;
    public const int PipePrice = 30;
    public const int PowerStationPrice = 25000;
    public const int WaterReservoirPrice = 20000;
    public const int ResearchDomePrice = 5000;
    public const int RocketPrice = 100000;
    public const int TrainSiloPrice = 5000;
    public const int GreenFarmPrice = 15000;
    public const int RedFarmPrice = 15000;
    public const int GreenHousePrice = 10000;
    public const int OilRigPrice = 15000;
    public const int TransferTubeD2D3LPrice = 3000;
    public const int TransferTubeD2TPrice = 1000;
    public const int TransferTubeT2DPrice = 1000;
    public const int ClawStationPrice = 1000;
    public const int TunnelPrice = 10000;
    // What SetPricesEditor has no default for: the host's own values.
    public const int ContainerBigPrice = 40000;
    public const int ContainerUndergroundPrice = 10000;
    public const int ClawBouncePrice = 1000;
    public const int PitStopPrice = 5000;

    static partial void ExtendBuilding(Level level)
    {
        Host.SetLayerName(ResourceLayer, "Resource");
        BuildingDragValues(level);
        BuildingCursor(level);
        BuildingMenu(level);
        BuildingDestroyDisplays(level);
        BuildingPanels(level);
        BuildingPlaceables(level);
        BuildingDragPieces(level);
        BuildingVehiclePieces(level);
        BuildingFactory(level);
        BuildingMapEdge();
        BuildingCanyon();
    }

    // DragSelecter's Inspector values for the tools: grid, masks, prices, ghost colours.
    private static void BuildingDragValues(Level level)
    {
        DragSelecter drag = level.Drag;
        // The factory tools count tiles as span / 3 + 1 (DragSelecter.StretchWallsAndGhostPools.cs:159), so a tile is 3.
        drag._pavementSize = 3f;
        // Build levels are 4 apart: claw track at the second hangs 4 above the conveyors' level,
        // where its stations look (ClawTrack.CheckForLoadStation).
        drag._levelChange = 4f;
        drag._desiredBuildingHeight = 3;
        drag._playerSetBuildLevel = -0.5f;
        drag._selectionRaycast = (1 << SelectLayer) | (1 << GroundLayer) | (1 << ResourceLayer) | (1 << FactoryPlayerSelectLayer);
        drag._deletionRaycast = (1 << SelectLayer) | (1 << GroundLayer);
        drag._tileMask = 1 << GroundLayer;
        drag._greenGhostColor = new Color(0f, 1f, 0f);
        drag._redGhostColor = new Color(1f, 0f, 0f);
        drag._costOfBuildingFloorUnit = FactoryFloorPrice;
        drag._factoryMaterial0 = BuildingMaterial("Factory 0");
        drag._factoryMaterial1 = BuildingMaterial("Factory 1");
        drag._factoryMaterial3 = BuildingMaterial("Factory 3");
        drag._factoryMaterial4 = BuildingMaterial("Factory 4");
        drag._factoryMaterialInt0 = BuildingMaterial("Factory Inside 0");
        drag._factoryMaterialInt1 = BuildingMaterial("Factory Inside 1");
        drag._factoryMaterialInt3 = BuildingMaterial("Factory Inside 3");
        drag._factoryMaterialInt4 = BuildingMaterial("Factory Inside 4");
        drag._mineTrackSinglePrice = MineTrackSinglePrice;
        drag._mineTrackTurnPrice = MineTrackTurnPrice;
        drag._conveyorPrice = ConveyorPrice;
        drag._conveyorTurnPrice = ConveyorTurnPrice;
        drag._roadPrice = RoadPrice;
        drag._roadTurnPrice = RoadTurnPrice;
        drag._clawPrice = ClawPrice;
        drag._clawTurnPrice = ClawTurnPrice;
        drag._clsPrice = StationPrice;
        // The drag tools lay pieces along z (up/down) or x (left/right); the turns join them.
        drag._upDownRotationStraightTrack = Quaternion.Euler(0f, 0f, 0f);
        drag._upDownRotationStraightTrackFlip = Quaternion.Euler(0f, 180f, 0f);
        drag._leftRightRotationStraightTrack = Quaternion.Euler(0f, 90f, 0f);
        drag._leftRightRotationStraightTrackFlip = Quaternion.Euler(0f, 270f, 0f);
        drag._turnRightUpORTurnDownLeftRot = Quaternion.Euler(0f, 0f, 0f);
        drag._turnLeftUpORTurnDownRightRot = Quaternion.Euler(0f, 90f, 0f);
        drag._turnLeftDownORTurnUpRight = Quaternion.Euler(0f, 180f, 0f);
        drag._turnRightDownORTurnUpLeft = Quaternion.Euler(0f, 270f, 0f);
        drag._canBuildMinecartTrackMask = 1 << 0;
        drag._shouldRenderMinecartTrackMask = 1 << 0;
        drag._mineCartTrackMask = 1 << 0;
    }

    private static Material BuildingMaterial(string name)
    {
        Material material = BlankMaterial();
        material.name = name;
        return material;
    }

    // The cursor hints: a panel (child 0) and its cost text (child 1), as CurosorSetter reads them.
    private static void BuildingCursor(Level level)
    {
        CurosorSetter cursor = level.Drag._cursorSetter;
        cursor._cursorFollowBuilding = BuildingCursorHint("Cursor Building", level.Hud);
        cursor._cursorFollowBuildingMineCart = BuildingCursorHint("Cursor Building Track", level.Hud);
        cursor._cursorFollowBuildingPole = BuildingCursorHint("Cursor Building Pole", level.Hud);
        cursor._cursorFollowBuildingCant = BuildingCursorHint("Cursor Building Cant", level.Hud);
        cursor._cursorFollowDelete = BuildingCursorHint("Cursor Delete", level.Hud);
        cursor._cursorFollowDeleteHover = BuildingCursorHint("Cursor Delete Hover", level.Hud);
    }

    private static GameObject BuildingCursorHint(string name, Transform parent)
    {
        GameObject hint = UIChild(name, parent);
        UIChild("Panel", hint.transform);
        UIText("Cost", hint.transform, "");
        hint.SetActive(false);
        return hint;
    }

    // A button's selection highlight: an image child, off until the button is chosen.
    private static Image BuildingHighlight(GameObject button)
    {
        Image highlight = UIChild("Highlight", button.transform).AddComponent<Image>();
        highlight.enabled = false;
        return highlight;
    }

    // The build menu's tabs and their tools, in the order that UIMenuToggle reads them: its copy
    // input picks a tab and a tool by position (UIMenuToggle.cs:36-400). The claw trains' sixth
    // tool, the pit stop's claw track, is bought with money (Scenes.Market.cs).
    public static readonly string[] BuildingTabNames =
    {
        "Buildings", "Storage", "Utilities", "Production", "Farms", "Transport", "MineCarts", "ClawTrains", "Trains", "Trucks"
    };

    private static readonly string[][] s_BuildingTabTools =
    {
        new string[] { "Drone", "DroneBay", "ResearchBay", "Door", "Factory" },
        new string[] { "TransferTubeT2D", "TransferTubeD2T", "TransferTubeD2D", "TransferTubeD2D3L", "Container1x1", "Container2x2", "UndergroundYellow", "UndergroundBlue", "UndergroundGreen" },
        new string[] { "PowerPole", "PowerStation", "StraightPipe", "UpLevelPipe", "WaterReservoir" },
        new string[] { "BoxMaker", "MiningRig", "Refiner", "Combiner", "OilRig", "Rocket" },
        new string[] { "GreenFarm", "RedFarm", "GreenHouse" },
        new string[] { "ConveyorLoadingStation", "ConveyorUnloadingStation", "Conveyor", "TransferClaw" },
        new string[] { "MinecartSingle", "MinecartSMove", "MinecartUpLevel" },
        new string[] { "ClawTrackSingle", "ClawTrackTurn", "ClawTrackUpLevel", "ClawTrackPutDown", "ClawTrackPickUp", "ClawTrackBounce" },
        new string[] { "TrainTrackSingle", "TrainTrackSMoveL", "TrainSilo", "TrainTunnelEntrance", "TrainTunnelExit" },
        new string[] { "TruckTrackSingle", "TruckTrackSMoveL", "PitStop", "TruckTunnelEntrance", "TruckTunnelExit" }
    };

    // The build menu: the tabs, each opening its panel of tool buttons; delete, height and colour
    // buttons beside them.
    private static void BuildingMenu(Level level)
    {
        DragSelecter drag = level.Drag;
        Upgrades upgrades = level.Camera.GetComponent<Upgrades>();

        List<UIOpenMenu> tabs = new List<UIOpenMenu>();
        for (int i = 0; i < BuildingTabNames.Length; i++)
        {
            tabs.Add(BuildingTab(BuildingTabNames[i], level.Hud, upgrades, s_BuildingTabTools[i]));
        }
        UIOpenMenu buildings = tabs[0];
        buildings._alwaysForcesUnselectOfAttemptBuild = true;

        GameObject delete = UIChild("DeleteButton", level.Hud);
        UIDeleteButton deleteButton = delete.AddComponent<UIDeleteButton>();
        deleteButton._selectionHighlight = BuildingHighlight(delete);
        drag._deleteButton = deleteButton;

        List<UIHeightButton> heights = new List<UIHeightButton>();
        for (int i = 1; i <= 3; i++)
        {
            GameObject height = UIChild("Height" + i, level.Hud);
            UIHeightButton button = height.AddComponent<UIHeightButton>();
            button._selectionHighlight = BuildingHighlight(height);
            button._myHeightLevel = -0.5f + drag._levelChange * (i - 1);
            button._heightChooseOption = i;
            button._isDefaultHeight = i == 1;
            heights.Add(button);
        }
        foreach (UIHeightButton button in heights)
        {
            button._otherHeightButtons = heights.FindAll(other => other != button);
        }
        drag._mineCartUIHeightButton2 = heights[1];
        drag._mineCartUIHeightButton3 = heights[2];

        GameObject marker = UIChild("Factory Color Marker", level.Hud);
        for (int i = 0; i < 5; i++)
        {
            UISelectFactoryColor color = UIChild("FactoryColor" + i, level.Hud).AddComponent<UISelectFactoryColor>();
            color._colorSelectNumber = i;
            color._colorSelectObject = marker;
        }

        // Keyboard navigation: the shoulder inputs step through the open tab's tools, or through
        // the tabs with the modifier held; the copy input picks the tool of what is under the
        // cursor; Delete is the delete button and Escape the game menu's.
        UIMenuToggle toggle = UIChild("Menu Toggle", level.Hud).AddComponent<UIMenuToggle>();
        toggle._uiOpenMenuList.AddRange(tabs);
        toggle._uiDeleteButton = deleteButton;
        toggle._optionsMenu = Host.Find("GameMenuButton").GetComponent<UIOpenMenu>();
    }

    // A tab and its panel of tool buttons; a tool whose upgrade is not owned shows its lock.
    private static UIOpenMenu BuildingTab(string name, Transform hud, Upgrades upgrades, string[] tools)
    {
        GameObject tab = UIChild("Tab" + name, hud);
        UIOpenMenu menu = tab.AddComponent<UIOpenMenu>();
        menu._selectionHighlight = BuildingHighlight(tab);
        GameObject panel = UIChild(name + " Menu", hud);
        menu._uiOpenObject = panel;
        foreach (string tool in tools)
        {
            GameObject button = UIChild("Tool" + tool, panel.transform);
            UISelectObjectButton select = button.AddComponent<UISelectObjectButton>();
            select._selectionHighlight = BuildingHighlight(button);
            select._mySelectedObjectName = tool;
            select._playerUpgrades = upgrades;
            GameObject lockObject = UIChild("Lock " + tool, button.transform);
            select._lockImage = lockObject.AddComponent<Image>();
            UILockSetStatus lockStatus = lockObject.AddComponent<UILockSetStatus>();
            lockStatus._mySelectedObjectName = tool;
            lockStatus._playerUpgrades = upgrades;
            menu._mySelectObjectButtons.Add(select);
        }
        panel.SetActive(false);
        return menu;
    }

    // What the delete cursor swaps: the main info and the destroy display with the refund.
    private static void BuildingDestroyDisplays(Level level)
    {
        PlayerSelectionUIMenus menus = level.Camera.GetComponent<PlayerSelectionUIMenus>();
        menus._notHoveringAnythingDestroyDisplay = UIChild("Main Info", level.Hud);
        menus._hoveringDestroyDisplay = UIChild("Destroy Display", level.Hud);
        menus._hoveringDestroyDisplay.AddComponent<PlayerSelectionDestroyHover>();
        menus._hoveringDestroyDisplay.SetActive(false);
    }

    // The item types the panels offer.
    private static readonly string[] BuildingPanelTypes = { "Iron Ore", "Coal Ore", "Iron", "Coal" };

    // The panels of the buildings the tools place. Control names start with the panel's prefix.
    private static void BuildingPanels(Level level)
    {
        PlayerSelectionUIMenus menus = level.Camera.GetComponent<PlayerSelectionUIMenus>();

        // A container: one item type, or any ("ContainerTypeAny"); what it holds.
        UIAcceptedResourcesLoader container = BuildingPanel(level, "Container", "Container");
        GameObject header = UIChild("Header", container.transform);
        header.transform.SetAsFirstSibling();
        UIBackImageSwap back = UIChild("Back", header.transform).AddComponent<UIBackImageSwap>();
        back._parentImage = header.AddComponent<Image>();
        back._myImage = back.gameObject.AddComponent<Image>();
        back._activateObject = BuildingInactivePart("Underground Row", header);
        container._undergroundInfo = BuildingInactivePart("Underground Info", container.gameObject);
        BuildingSelectors<UIButtonAcceptedRESOURCESelector>(container, "Container", "Any");
        UIResourceDisplay contents = UIChild("Contents", container.transform).AddComponent<UIResourceDisplay>();
        contents._empty = BuildingIcon("Empty", contents);
        contents._ironOre = BuildingIcon("Iron Ore", contents);
        contents._coalOre = BuildingIcon("Coal Ore", contents);
        contents._iron = BuildingIcon("Iron", contents);
        contents._coal = BuildingIcon("Coal", contents);
        container._containedResourceDisplay = contents;
        // In a factory, with the underground unlocked: the factory's three colours, each joined or
        // left by a click and shown taken while another container holds it.
        for (int i = 0; i < 3; i++)
        {
            GameObject colour = UIChild("ContainerColor" + i, container._undergroundInfo.transform);
            UIContainerColorConnectButton connect = colour.AddComponent<UIContainerColorConnectButton>();
            connect._myResourceLoader = container;
            connect._myColorType = i;
            connect._selectedImage = BuildingHighlight(colour);
            connect._unavailableImage = UIChild("Unavailable", colour.transform).AddComponent<Image>();
            connect._unavailableImage.enabled = false;
        }
        UIChild("ContainerEmpty", container.transform).AddComponent<UIDestroyContainerContentsButton>()._loader = container;
        menus._containerMenu = container.gameObject;

        // A transfer claw: the types it moves (empty crates among them), every how many crates it
        // skips, on or off.
        UIAcceptedResourcesLoader claw = BuildingPanel(level, "TransferClaw", "Claw");
        BuildingSelectors<UIButtonAcceptedResourcesSelector>(claw, "Claw", "Empty");
        BuildingSkip(claw, "Claw");
        BuildingSwitch(claw, "Claw");
        menus._transferClawMenu = claw.gameObject;

        // A transfer tube: skip count, on or off.
        UIAcceptedResourcesLoader tube = BuildingPanel(level, "TransferTube", "Tube");
        BuildingSkip(tube, "Tube");
        BuildingSwitch(tube, "Tube");
        menus._transferTubeMenu = tube.gameObject;

        // A load station: the types it takes, its priority.
        UIAcceptedResourcesLoader load = BuildingPanel(level, "LoadStation", "Load");
        BuildingSelectors<UIButtonAcceptedResourcesSelector>(load, "Load", null);
        BuildingPriority(load, "Load");
        menus._loadStationMenu = load.gameObject;

        // An unload station: its priority, and whether it destroys every crate.
        UIAcceptedResourcesLoader unload = BuildingPanel(level, "UnloadStation", "Unload");
        BuildingPriority(unload, "Unload");
        BuildingSwitch(unload, "Unload");
        menus._unloadStationMenu = unload.gameObject;

        // A claw track's pickup and putdown stations: on or off, every how many crates they skip.
        UIAcceptedResourcesLoader pickup = BuildingPanel(level, "ClawTrainPickup", "Pickup");
        BuildingSkip(pickup, "Pickup");
        BuildingSwitch(pickup, "Pickup");
        menus._clawTrainPickupMenu = pickup.gameObject;
        UIAcceptedResourcesLoader putdown = BuildingPanel(level, "ClawTrainPutdown", "Putdown");
        BuildingSkip(putdown, "Putdown");
        BuildingSwitch(putdown, "Putdown");
        menus._clawTrainPutdownMenu = putdown.gameObject;
        // A pit stop's putdown station: on or off.
        UIAcceptedResourcesLoader pitStopPutdown = BuildingPanel(level, "ClawTrainPutdownPitstop", "PitStopPutdown");
        BuildingSwitch(pitStopPutdown, "PitStopPutdown");
        menus._clawTrainPutdownPitStopMenu = pitStopPutdown.gameObject;

        // A claw bounce station: on or off, the way of the trains it turns, and when it turns
        // them: always ("BounceNever" let through), or below its minimum or above its maximum of
        // crates held.
        UIAcceptedResourcesLoader bounce = BuildingPanel(level, "ClawBounce", "Bounce");
        BuildingSwitch(bounce, "Bounce");
        VehicleSwitch("BounceDirection", bounce.transform, "ClawBounce", bounce);
        bounce._neverButton = BuildingMinMaxNever(bounce, "BounceNever");
        bounce._minButton = BuildingMinMaxNever(bounce, "BounceMin");
        bounce._maxButton = BuildingMinMaxNever(bounce, "BounceMax");
        bounce._neverButton._minReference = bounce._minButton;
        bounce._neverButton._maxReference = bounce._maxButton;
        bounce._minButton._neverReference = bounce._neverButton;
        bounce._maxButton._neverReference = bounce._neverButton;
        bounce._minCrateText = BuildingCount(bounce, "BounceMinCount");
        bounce._maxCrateText = BuildingCount(bounce, "BounceMaxCount");
        menus._clawTrainBounceMenu = bounce.gameObject;
    }

    private static UIMinMaxNeverButton BuildingMinMaxNever(UIAcceptedResourcesLoader loader, string name)
    {
        UIMinMaxNeverButton button = UIChild(name, loader.transform).AddComponent<UIMinMaxNeverButton>();
        button._selectionHighlight = BuildingHighlight(button.gameObject);
        button._myResourceLoader = loader;
        return button;
    }

    // A panel under the HUD, hidden until a building of its type is selected, with its close button.
    private static UIAcceptedResourcesLoader BuildingPanel(Level level, string loadType, string prefix)
    {
        GameObject panel = UIChild(prefix + " Panel", level.Hud);
        UIAcceptedResourcesLoader loader = panel.AddComponent<UIAcceptedResourcesLoader>();
        loader._myLoadType = loadType;
        UIChild(prefix + "Close", panel.transform).AddComponent<UIXButton>()._myCloseMenu = panel;
        panel.SetActive(false);
        return loader;
    }

    private static Image BuildingIcon(string name, UIResourceDisplay display)
    {
        GameObject icon = UIChild(name, display.transform);
        icon.SetActive(false);
        return icon.AddComponent<Image>();
    }

    // The item type buttons: one set of boxes, each with its button as child 0, named
    // prefix + "Type" + the type without spaces; the empty type, where a panel offers it, is named
    // empty: a single-type panel's "Any", a claw's "Empty" crates.
    private static void BuildingSelectors<T>(UIAcceptedResourcesLoader loader, string prefix, string empty) where T : UIButtonGeneral
    {
        GameObject collection = UIChild(prefix + " Types", loader.transform);
        GameObject set = UIChild("Set", collection.transform);
        List<string> types = new List<string>(BuildingPanelTypes);
        if (empty != null)
        {
            types.Insert(0, "");
        }
        foreach (string type in types)
        {
            string name = type == "" ? empty : type.Replace(" ", "");
            GameObject box = UIChild(prefix + "Box" + name, set.transform);
            GameObject button = UIChild(prefix + "Type" + name, box.transform);
            T selector = button.AddComponent<T>();
            selector._selectionHighlight = BuildingHighlight(button);
            UIButtonAcceptedRESOURCESelector single = selector as UIButtonAcceptedRESOURCESelector;
            if (single != null)
            {
                single._myItemType = type;
                single._acceptedResourcesLoader = loader;
            }
            UIButtonAcceptedResourcesSelector many = selector as UIButtonAcceptedResourcesSelector;
            if (many != null)
            {
                many._myItemType = type;
                many._acceptedResourcesLoader = loader;
            }
        }
        loader._selectorCollection = collection.transform;
    }

    // The skip count row: its number and the buttons that step it.
    private static void BuildingSkip(UIAcceptedResourcesLoader loader, string prefix)
    {
        loader._skipEveryText = BuildingCount(loader, prefix + "Skip");
    }

    // A count row: its number (name + "Text") and the buttons that step it (name + "Up", "Down").
    private static Text BuildingCount(UIAcceptedResourcesLoader loader, string name)
    {
        GameObject row = UIChild(name + " Row", loader.transform);
        Text count = UIText(name + "Text", row.transform, "0");
        foreach (int step in new int[] { 1, -1 })
        {
            UISkipEveryChange button = UIChild(name + (step > 0 ? "Up" : "Down"), row.transform).AddComponent<UISkipEveryChange>();
            button._changeValue = step;
            button._textField = count;
            button._loader = loader;
        }
        return count;
    }

    // The on/off switch: its knob and the two buttons that flip it.
    private static void BuildingSwitch(UIAcceptedResourcesLoader loader, string prefix)
    {
        UIOnOffDrag knob = UIChild(prefix + "SwitchKnob", loader.transform).AddComponent<UIOnOffDrag>();
        UIOnOffButton on = UIChild(prefix + "On", loader.transform).AddComponent<UIOnOffButton>();
        UIOnOffButton off = UIChild(prefix + "Off", loader.transform).AddComponent<UIOnOffButton>();
        foreach (UIOnOffButton button in new UIOnOffButton[] { on, off })
        {
            button._myDragger = knob;
            button._myResourceLoader = loader;
            button._onButton = on;
            button._offButton = off;
        }
        on._mySetPos = new Vector3(20f, 0f, 0f);
        off._mySetPos = new Vector3(-20f, 0f, 0f);
        loader._onOffDragger = knob;
        loader._onButtonSet = on;
        loader._offButtonSet = off;
    }

    // The priority slider: its knob and the off, low, medium and high steps.
    private static void BuildingPriority(UIAcceptedResourcesLoader loader, string prefix)
    {
        UIPriorityDrag knob = UIChild(prefix + "PriorityKnob", loader.transform).AddComponent<UIPriorityDrag>();
        loader._priorityDragger = knob;
        string[] names = { "Off", "Low", "Medium", "High" };
        UIPriorityButton[] steps = new UIPriorityButton[4];
        for (int i = 0; i < 4; i++)
        {
            steps[i] = UIChild(prefix + "Priority" + names[i], loader.transform).AddComponent<UIPriorityButton>();
            steps[i]._priority = i;
            steps[i]._mySetPos = new Vector3(20f * i, 0f, 0f);
            steps[i]._myDragger = knob;
            steps[i]._myResourceLoader = loader;
        }
        loader._offButton = steps[0];
        loader._lowButton = steps[1];
        loader._mediumButton = steps[2];
        loader._highButton = steps[3];
    }

    // The placed pieces and their ghosts.
    private static void BuildingPlaceables(Level level)
    {
        DragSelecter drag = level.Drag;
        BuildingSingle(drag._container1x1Ghost, "Container", ContainerSmallPrice);
        // The plane that shows the container's fill; its panel offers the underground colours only
        // to a container that has one.
        drag._container1x1Ghost._prefabReference.GetComponent<BasicContainerStandalone>()._itemPlane = Part("Item Plane", drag._container1x1Ghost._prefabReference).transform;
        BuildingSingle(drag._boxMakerGhost, "CrateMaker", CrateMakerPrice);
        drag._boxMakerGhost._isBoxMakerGhost = true;
        drag._boxMakerGhost._myPowerWireNub = Part("Wire Nub", drag._boxMakerGhost.gameObject);
        BuildingSingle(drag._combinerGhost, "Combiner", CombinerPrice);
        drag._combinerGhost._requiresInside = true;
        BuildingSingle(drag._refinerGhost, "Refiner", RefinerPrice);
        drag._refinerGhost._requiresInside = true;
        BuildingSingle(drag._miningRigGhost, "MiningRig", MiningRigPrice);
        drag._miningRigGhost._isMiningRigGhost = true;
        BuildingSingle(drag._powerPoleGhost, "PowerPole", PowerPolePrice);
        BuildingPowerPole(level, drag._powerPoleGhost);
        BuildingSingle(drag._transfterTubeD2DGhost, "TransferTubeD2D", TransferTubeD2DPrice);
        BuildingPorts(drag._transfterTubeD2DGhost, Vector3.zero);
        drag._transfterTubeD2DGhost._isTransferTube = true;
        drag._transfterTubeD2DGhost._inputPortCheckLayerMask = 1 << 0;
        drag._transfterTubeD2DGhost._outputPortCheckLayerMask = 1 << 0;
        BuildingSingle(drag._transfterClawGhost, "TransferClaw", TransferClawPrice);
        BuildingPorts(drag._transfterClawGhost, Vector3.left);
        drag._transfterClawGhost._requiresInside = true;
        drag._transfterClawGhost._isTransferClaw = true;
        drag._transfterClawGhost._transferClawCheckMask = 1 << 0;

        BuildingSingle(drag._powerStationGhost, "PowerStation", PowerStationPrice);
        BuildingSingle(drag._waterReservoirGhost, "WaterReservoir", WaterReservoirPrice);
        BuildingCapsuleTest(drag._waterReservoirGhost, 0.4f);
        drag._waterReservoirGhost._isWaterReservoir = true;
        BuildingSingle(drag._researchBayGhost, "ResearchBay", ResearchDomePrice);
        BuildingZone(drag._researchBayGhost);
        drag._researchBayGhost._isResearchDomeGhost = true;
        BuildingSingle(drag._rocketGhost, "LaunchPad", RocketPrice);
        BuildingZone(drag._rocketGhost);
        drag._rocketGhost._isRocketGhost = true;
        // The silo's tube feeds the track on its left; a turn there refuses it.
        BuildingSingle(drag._trainSiloGhost, "Train Silo", TrainSiloPrice);
        drag._trainSiloGhost._isTrainSilo = true;
        drag._trainSiloGhost._collisionFindTrackTrainSilo = Part("Track Check", drag._trainSiloGhost.gameObject).transform;
        drag._trainSiloGhost._collisionFindTrackTrainSilo.localPosition = new Vector3(-2.5f, 0f, 0f);
        BuildingSingle(drag._oilRigGhost, "OilRig", OilRigPrice);
        drag._oilRigGhost._isOilRigGhost = true;
        BuildingSingle(drag._container2x2Ghost, "BigContainer", ContainerBigPrice);
        BuildingCapsuleTest(drag._container2x2Ghost, 0.9f);
        drag._container2x2Ghost._isLargeContainer = true;
        drag._container2x2Ghost._gridSizeX = 2f;
        drag._container2x2Ghost._gridSizeZ = 2f;
        BoxCollider big = drag._container2x2Ghost._prefabReference.GetComponent<BoxCollider>();
        big.size = new Vector3(1.8f, 2f, 1.8f);
        drag._container2x2Ghost._prefabReference.GetComponent<BasicContainerStandalone>()._itemPlane = Part("Item Plane", drag._container2x2Ghost._prefabReference).transform;
        BuildingSingle(drag._undergroundYellowGhost, "ContainerUndergroundYellow", ContainerUndergroundPrice);
        BuildingSingle(drag._undergroundBlueGhost, "ContainerUndergroundBlue", ContainerUndergroundPrice);
        BuildingSingle(drag._undergroundGreenGhost, "ContainerUndergroundGreen", ContainerUndergroundPrice);
        // Each farm holds its greenhouse, hidden until the greenhouse tool switches it on.
        BuildingSingle(drag._greenFarmGhost, "FarmGreen", GreenFarmPrice);
        BuildingSingle(drag._redFarmGhost, "FarmRed", RedFarmPrice);
        foreach (GhostTrackInfo farm in new GhostTrackInfo[] { drag._greenFarmGhost, drag._redFarmGhost })
        {
            farm._prefabReference.GetComponent<Farm>()._attachedGreenhouse = BuildingInactivePart("Greenhouse", farm._prefabReference);
        }
        drag._greenHouseGhost = BuildingTurnOnGhost("Green House Ghost", GreenHousePrice);
        drag._greenHouseGhost._isGreenHouse = true;

        // The other tubes: into a mine track (D2T), out of one (T2D), and three long (D2D3L).
        BuildingSingle(drag._transfterTubeD2T, "TransferTubeD2T", TransferTubeD2TPrice);
        BuildingSingle(drag._transfterTubeT2D, "TransferTubeT2D", TransferTubeT2DPrice);
        BuildingSingle(drag._transfterTubeD2D3Ghost, "TransferTubeD2D3", TransferTubeD2D3LPrice);
        foreach (GhostTrackInfo tube in new GhostTrackInfo[] { drag._transfterTubeD2T, drag._transfterTubeT2D, drag._transfterTubeD2D3Ghost })
        {
            BuildingPorts(tube, tube == drag._transfterTubeD2D3Ghost ? Vector3.forward : Vector3.zero);
            tube._isTransferTube = true;
            tube._inputPortCheckLayerMask = 1 << 0;
            tube._outputPortCheckLayerMask = 1 << 0;
        }
        drag._transfterTubeD2T._outputForConveyorOrMineTracks = true;
        drag._transfterTubeT2D._inputForConveyorOrMineTracks = true;
        drag._transfterTubeD2D3Ghost._prefabReference.GetComponent<BoxCollider>().size = new Vector3(0.9f, 2f, 2.9f);
        drag._transfterTubeD2D3Ghost._testCollisionTransform[0].localScale = new Vector3(0.8f, 1.6f, 2.8f);

        // The claw track's stations: each switches on the one at the track's point nearest the
        // cursor.
        drag._clawPickUpGhost = BuildingTurnOnGhost("Claw Pick Up Ghost", ClawStationPrice);
        drag._clawPickUpGhost._isClawTrainPickupStation = true;
        drag._clawPutDownGhost = BuildingTurnOnGhost("Claw Put Down Ghost", ClawStationPrice);
        drag._clawPutDownGhost._isClawTrainPutdownStation = true;
        drag._bounceGhost = BuildingTurnOnGhost("Claw Bounce Ghost", ClawBouncePrice);
        drag._bounceGhost._isClawBounceStation = true;
    }

    // The tests of a ghost whose collision check is a capsule about its pivot (a large container
    // or a reservoir): its test box also carries the capsule's radius.
    private static void BuildingCapsuleTest(GhostTrackInfo ghost, float radius)
    {
        CapsuleCollider capsule = ghost._testCollisionTransform[0].gameObject.AddComponent<CapsuleCollider>();
        capsule.radius = radius;
        capsule.enabled = false;
    }

    // A building that must stand near another of its kind once one exists: the zone around it
    // where the other is looked for by its root collider (layer 0).
    private static void BuildingZone(GhostTrackInfo ghost)
    {
        ghost._zoneCheckTransform = BuildingTestBox("Zone Check", ghost.gameObject, Vector3.zero, new Vector3(40f, 4f, 40f));
        ghost._usesSpecialZoneCheckMask = true;
        ghost._specialZoneCheckMask = 1 << 0;
    }

    // A ghost that builds nothing: it switches on a part of what is under the cursor and charges
    // its price for it.
    private static GhostTrackInfo BuildingTurnOnGhost(string name, int price)
    {
        GameObject ghostObject = Child(name, s_Ghosts);
        ghostObject.SetActive(false);
        GhostTrackInfo ghost = ghostObject.AddComponent<GhostTrackInfo>();
        ghost._zoneMaterials = new List<Transform>();
        ghost._requiresTurnOnGo = true;
        ghost._requiresCollisionTest = false;
        ghost._chargesPlayerOnGhostCreation = true;
        ghost._price = price;
        return ghost;
    }

    // A single building: its prefab selectable (hover, selection and destroy-hover children,
    // charged on placement, refunded on deletion) and standing on its cell; its ghost priced, with
    // a collision-test box over the cell.
    private static void BuildingSingle(GhostTrackInfo ghost, string objectType, int price)
    {
        GameObject prefab = ghost._prefabReference;
        BoxCollider body = prefab.GetComponent<BoxCollider>();
        body.center = new Vector3(0f, 1f, 0f);
        body.size = new Vector3(0.9f, 2f, 0.9f);
        PlayerSelectionAndHover selection = prefab.AddComponent<PlayerSelectionAndHover>();
        selection._myObjectType = objectType;
        selection._hoverObject = BuildingOutline("Hover", prefab);
        selection._selectionObject = BuildingOutline("Selection", prefab);
        selection._destroyHover = BuildingOutline("Destroy Hover", prefab);
        selection._purchaseAmount = price;
        selection._myObjectSalePrice = price;
        selection._myObjectSalePriceFactoryOriginal = price;

        selection._ceilingCastMask = 1 << BuildingLayer;
        BuildingGhostBox(ghost, price);
    }

    // A single building's ghost: its price and a collision-test box over its cell.
    private static void BuildingGhostBox(GhostTrackInfo ghost, int price)
    {
        ghost._price = price;
        ghost._myCollisionTestMaskGeneral = 1 << 0;
        ghost._factoryCeilingMask = 1 << BuildingLayer;
        GameObject test = Part("Collision Test", ghost.gameObject);
        test.transform.localPosition = new Vector3(0f, 1f, 0f);
        test.transform.localScale = new Vector3(0.8f, 1.6f, 0.8f);
        // Its box gives the size that CheckInsideFactory tests; the box itself collides with nothing.
        test.AddComponent<BoxCollider>().enabled = false;
        ghost._testCollisionTransform.Add(test.transform);
    }

    private static GameObject BuildingInactivePart(string name, GameObject parent)
    {
        GameObject part = Part(name, parent);
        part.SetActive(false);
        return part;
    }

    // The ports of a transfer tube or claw, each one cell wide: a tube's input behind, output ahead,
    // at its middle, as the tube's own input and output do (the ghost checks one unit past them); a
    // claw's on the belts it reads, input on its right, output on its left.
    private static void BuildingPorts(GhostTrackInfo ghost, Vector3 ahead)
    {
        GameObject input = Part("Input Port", ghost.gameObject);
        input.transform.localPosition = new Vector3(0f, 0.5f, 0f) - ahead;
        input.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        input.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        ghost._inputPortCheck = input.transform;
        GameObject output = Part("Output Port", ghost.gameObject);
        output.transform.localPosition = new Vector3(0f, 0.5f, 0f) + ahead;
        output.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        ghost._outputPortCheck = output.transform;
    }

    // The power pole ghost shows the wires the pole would make and tethers the next pole to the
    // last one placed.
    private static void BuildingPowerPole(Level level, GhostTrackInfo ghost)
    {
        // The ghost tints the wires it shows through their first material.
        level.PowerLine.GetComponent<LineRenderer>().material = BlankMaterial();
        ghost._isPowerPole = true;
        ghost._hasPowerPole = true;
        ghost._parabolaRendererPrefab = level.PowerLine;
        GameObject ghostPoint = Part("Wire Point", ghost.gameObject);
        ghostPoint.transform.localPosition = new Vector3(0f, 3f, 0f);
        ghost._powerPoleConnectionPoints.Add(ghostPoint.transform);
    }

    // The pieces the drag tools lay: each prefab registers its mesh when built and can be selected;
    // each ghost has its length, ends, neighbour checks and collision box, and the price of one
    // piece, which is what building it charges.
    private static void BuildingDragPieces(Level level)
    {
        DragSelecter drag = level.Drag;
        // A conveyor's mesh is its ConveyorTrigger's (the level's prefab).
        foreach (GameObject conveyor in new GameObject[] { drag._conveyorPrefab, drag._conveyorTurnRightPrefab, drag._conveyorTurnLeftPrefab })
        {
            BuildingSelectable(conveyor, "Conveyor");
            conveyor.AddComponent<ScaffoldingCheck>();
            conveyor.GetComponent<TrainMeshReference>()._conveyor = conveyor.GetComponent<ConveyorTrigger>();
            BuildingAboveGround(conveyor);
        }
        BuildingDragGhost(drag._conveyorGhost, 0.5f, ConveyorPrice);
        BuildingDragGhost(drag._conveyorTurnRightGhost, 0.5f, ConveyorTurnPrice);
        BuildingDragGhost(drag._conveyorTurnLeftGhost, 0.5f, ConveyorTurnPrice);
        foreach (GameObject conveyor in new GameObject[] { drag._conveyorGhost, drag._conveyorTurnRightGhost, drag._conveyorTurnLeftGhost })
        {
            GhostTrackInfo ghost = conveyor.GetComponent<GhostTrackInfo>();
            ghost._isConveyorGhost = true;
            ghost._requiresInside = true;
            ghost._conveyorTurnRightGhost = drag._conveyorTurnRightGhost;
            ghost._conveyorTurnLeftGhost = drag._conveyorTurnLeftGhost;
        }
        drag._conveyorTurnRightGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnRightGhost = true;
        drag._conveyorTurnLeftGhost.GetComponent<GhostTrackInfo>()._isConveyorTurnLeftGhost = true;
        // A turn's two ends face along the run that leaves it on either side.
        foreach (GameObject turn in new GameObject[] { drag._conveyorTurnRightGhost, drag._conveyorTurnLeftGhost })
        {
            GhostTrackInfo ghost = turn.GetComponent<GhostTrackInfo>();
            ghost._conveyorTurnFrontOrientation = Part("Front Orientation", turn).transform;
            ghost._conveyorTurnFrontOrientation.localRotation = Quaternion.Euler(0f, 90f, 0f);
            ghost._conveyorTurnBackOrientation = Part("Back Orientation", turn).transform;
            ghost._conveyorTurnBackOrientation.localRotation = Quaternion.Euler(0f, -90f, 0f);
        }

        BuildingDragPiece(drag._loadStationPrefab, "LoadStation");
        BuildingDragPiece(drag._unloadStationPrefab, "UnloadStation");
        foreach (GameObject station in new GameObject[] { drag._loadStationPrefab, drag._unloadStationPrefab })
        {
            station.GetComponent<TrainMeshReference>()._loadStation = station.GetComponent<ConveyorUnloadingStation>();
            BuildingAboveGround(station);
        }
        foreach (GameObject station in new GameObject[] { drag._loadStationGhost, drag._unloadStationGhost })
        {
            BuildingDragGhost(station, 0.5f, StationPrice);
            GhostTrackInfo ghost = station.GetComponent<GhostTrackInfo>();
            ghost._isLoadGhost = true;
            ghost._requiresInside = true;
        }

        // Mine cart track: singles 1 long, triples 3 long, turns; roads 3 long; claw track singles
        // and triples, and the turn ghost the claw and road tools are missing.
        drag._clawTrainTurnGhost = Ghost(drag._clawTrainTurnPrefab).gameObject;
        drag._truckTrackTurnGhost = Ghost(drag._truckTrackTurnPrefab).gameObject;
        foreach (GameObject piece in new GameObject[] { drag._singleTrackStraightPrefab, drag._trackStraightPrefab, drag._trackTurnPrefab })
        {
            BuildingDragPiece(piece, "MineCart");
            piece.GetComponent<TrainMeshReference>()._mineCartTrack = piece.GetComponent<Track>();
        }
        BuildingDragGhost(drag._singleTrackStraightPrefabGhost, 0.5f, MineTrackSinglePrice);
        BuildingDragGhost(drag._trackStraightPrefabGhost, 1.5f, MineTrackSinglePrice * 3);
        BuildingDragGhost(drag._trackTurnPrefabGhost, 2.25f, MineTrackTurnPrice);
        drag._trackTurnPrefabGhost.GetComponent<GhostTrackInfo>()._isTurn = true;
        foreach (GameObject piece in new GameObject[] { drag._truckTrackStraightPrefab, drag._truckTrackTurnPrefab })
        {
            BuildingDragPiece(piece, "TruckRoad");
            piece.GetComponent<TrainMeshReference>()._mineCartTrack = piece.GetComponent<Track>();
        }
        BuildingDragGhost(drag._truckTrackStraightGhost, 1.5f, RoadPrice);
        BuildingDragGhost(drag._truckTrackTurnGhost, 2.25f, RoadTurnPrice);
        drag._truckTrackTurnGhost.GetComponent<GhostTrackInfo>()._isTurn = true;
        foreach (GameObject piece in new GameObject[] { drag._clawTrainSinglePrefab, drag._clawTrainTriplePrefab, drag._clawTrainTurnPrefab })
        {
            BuildingDragPiece(piece, "ClawTrain");
            piece.GetComponent<TrainMeshReference>()._clawTrack = piece.GetComponent<ClawTrack>();
        }
        BuildingDragGhost(drag._clawTrainSingleGhost, 0.5f, ClawPrice);
        BuildingDragGhost(drag._clawTrainTripleGhost, 1.5f, ClawPrice * 3);
        BuildingDragGhost(drag._clawTrainTurnGhost, 0.25f, ClawTurnPrice);
        drag._clawTrainTurnGhost.GetComponent<GhostTrackInfo>()._isTurn = true;
        // Water pipes: singles 1 long, triples 3 long, turns and half pipes.
        foreach (GameObject piece in new GameObject[] { drag._pipeStraightSinglePrefab, drag._pipeStraightPrefab, drag._pipeTurnPrefab, drag._halfPipeStraightPrefab })
        {
            BuildingDragPiece(piece, "WaterPipe");
            piece.GetComponent<TrainMeshReference>()._waterPipe = piece.GetComponent<WaterPipe>();
            BuildingAboveGround(piece);
        }
        drag._pipeStraightPrefab.GetComponent<BoxCollider>().size = new Vector3(1f, 1.5f, 3f);
        BuildingDragGhost(drag._pipeStraightSingleGhostPrefab, 0.5f, PipePrice);
        BuildingDragGhost(drag._pipeStraightGhostPrefab, 1.5f, PipePrice * 3);
        BuildingDragGhost(drag._pipeTurnGhostPrefab, 0.5f, PipePrice);
        BuildingDragGhost(drag._halfPipeStraightGhostPrefab, 0.25f, PipePrice);
        // The pipe tool lays the first leg of a run along x for rotation values [0] and [2]
        // (DragSelecter.PipeEvaluate.cs), where a pipe ghost turned by 1 or 3 lies; a turn once the drag
        // leaves the leg's line by half a triple.
        foreach (GameObject pipe in new GameObject[] { drag._pipeStraightSingleGhostPrefab, drag._pipeStraightGhostPrefab, drag._pipeTurnGhostPrefab, drag._halfPipeStraightGhostPrefab })
        {
            pipe.GetComponent<GhostTrackInfo>()._isPipe = true;
            pipe.GetComponent<GhostTrackInfo>()._rotationValues = new List<int> { 1, 0, 3, 2 };
        }
        drag._pipeTurnGenerosity = 1.5f;
        // A run finds the pipes and buildings in its way by their root colliders (layer 0), and
        // its pieces may not overlap what a player selects, inside a factory or out.
        drag._pipeColMask = 1 << 0;
        drag._halfPipeColMask = 1 << 0;
        drag._factoryPlayerSelectRaycast = (1 << 0) | (1 << FactoryPlayerSelectLayer);
        drag._pipeTurnGhostPrefab.GetComponent<GhostTrackInfo>()._isTurn = true;

        // The track tools lower the run by 1 (their heightBugAdjust); the start ghosts lift it back
        // to the build level.
        foreach (GameObject first in new GameObject[] { drag._singleTrackStraightPrefabGhost, drag._truckTrackStraightGhost, drag._clawTrainSingleGhost })
        {
            first.GetComponent<GhostTrackInfo>()._topOrRightSideHeightModifier = 1f;
            first.GetComponent<GhostTrackInfo>()._bottomOrLeftSideHeightModifier = 1f;
        }
    }

    // The first pieces of the track tools that lift a run a level or shift it a lane, the truck
    // pit stop, and the pieces placed one at a time at a track's ends: the tunnels into the
    // canyon's cliffs.
    private static void BuildingVehiclePieces(Level level)
    {
        DragSelecter drag = level.Drag;
        drag._clawTrainUpLevelGhost = Ghost(drag._clawTrainUpLevelPrefab).gameObject;
        BuildingDragGhost(drag._clawTrainUpLevelGhost, 1.5f, ClawPrice * 3);
        BuildingDragGhost(drag._trackUpLevelPrefabGhost, 1.5f, MineTrackSinglePrice * 3);
        BuildingDragGhost(drag._pipeUpLevelGhostPrefab, 0.5f, PipePrice);
        drag._pipeUpLevelGhostPrefab.GetComponent<GhostTrackInfo>()._isPipe = true;
        BuildingDragGhost(drag._trackSMoveLPrefabGhost, 0.5f, MineTrackSinglePrice);
        BuildingDragGhost(drag._trainTrackSLGhost, TrainTrackLength / 2f, TrainTrackPrice);
        BuildingDragGhost(drag._truckSMoveLGhost, 1.5f, RoadPrice);
        // The pit stop tool lays the pit stop (its entrance piece and its bay, Scenes.Vehicles.cs)
        // as the first piece of a road.
        GhostTrackInfo pitStop = drag._truckPitStopStraightGhost.GetComponent<GhostTrackInfo>();
        BuildingDragGhost(pitStop.gameObject, 1.5f, PitStopPrice);
        pitStop._isTruckPitStop = true;
        BuildingDragPiece(pitStop._prefabReference, "PitStop");
        pitStop._prefabReference.GetComponent<TrainMeshReference>()._mineCartTrack = pitStop._prefabReference.GetComponent<Track>();

        BuildingTunnel(drag._truckTunnelEntranceGhost, "TruckTunnelEntrance", 1.5f, true);
        BuildingTunnel(drag._truckTunnelExitGhost, "TruckTunnelExit", 1.5f, false);
        BuildingTunnel(drag._trainTunnelEntranceGhost, "TrainTunnelEntrance", TrainTrackLength / 2f, true);
        BuildingTunnel(drag._trainTunnelExitGhost, "TrainTunnelExit", TrainTrackLength / 2f, false);
        drag._truckTunnelEntranceGhost._isTruckTunnelEntrance = true;
        drag._truckTunnelExitGhost._isTruckTunnelExit = true;
        drag._trainTunnelEntranceGhost._isTrainTunnelEntrance = true;
        drag._trainTunnelExitGhost._isTrainTunnelExit = true;
    }

    // A tunnel piece halfLength long each way: charged when placed, its panel's type. Vehicles
    // leave an entrance ahead, out of the cliff behind it, and drive into the cliff ahead of an
    // exit: the tunnel's closed end lies under the cliff's overhang (the box above it must reach
    // into rock), its open end in the open (the box over it must be clear). Entrances are built
    // near each other once one exists.
    private static void BuildingTunnel(GhostTrackInfo ghost, string objectType, float halfLength, bool entrance)
    {
        BuildingSelectable(ghost._prefabReference, objectType);
        PlayerSelectionAndHover selection = ghost._prefabReference.GetComponent<PlayerSelectionAndHover>();
        selection._chargesPlayerOnCreation = true;
        selection._purchaseAmount = TunnelPrice;
        selection._myObjectSalePrice = TunnelPrice;
        selection._myObjectSalePriceFactoryOriginal = TunnelPrice;
        BuildingDragGhost(ghost.gameObject, halfLength, TunnelPrice);
        ghost._myCollisionTestMaskGeneral = 1 << 0;
        float closedEnd = entrance ? -1f : 1f;
        Transform rock = Part("Rock Test", ghost.gameObject).transform;
        rock.localPosition = new Vector3(0f, CliffBottom + 0.5f, closedEnd * (halfLength - 0.5f));
        rock.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        ghost._buildTunnelPositionTestTransforms.Add(rock);
        Transform open = Part("Open Test", ghost.gameObject).transform;
        open.localPosition = new Vector3(0f, 2f, -closedEnd * (halfLength - 0.5f));
        open.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        ghost._buildTunnelNoRockAllowedTestTransforms.Add(open);
        if (entrance)
        {
            BuildingZone(ghost);
        }
    }

    private static void BuildingSelectable(GameObject prefab, string objectType)
    {
        PlayerSelectionAndHover selection = prefab.AddComponent<PlayerSelectionAndHover>();
        selection._myObjectType = objectType;
        selection._hoverObject = BuildingOutline("Hover", prefab);
        selection._selectionObject = BuildingOutline("Selection", prefab);
        selection._destroyHover = BuildingOutline("Destroy Hover", prefab);
        selection._chargesPlayerOnCreation = false;
        selection._ceilingCastMask = 1 << BuildingLayer;
    }

    // A conveyor, station or pipe piece is built at the build level, half a unit below the ground's
    // top: its box reaches above the ground so that clicks find it.
    private static void BuildingAboveGround(GameObject prefab)
    {
        BoxCollider box = prefab.GetComponent<BoxCollider>();
        box.center = new Vector3(0f, 0.25f, 0f);
        box.size = new Vector3(1f, 1.5f, 1f);
    }

    // A dragged piece: selectable (the drag charges it), with the mesh it registers with the mesh
    // combiners.
    private static void BuildingDragPiece(GameObject prefab, string objectType)
    {
        BuildingSelectable(prefab, objectType);
        prefab.AddComponent<ScaffoldingCheck>();
        GameObject mesh = Part("Mesh", prefab);
        mesh.AddComponent<MeshFilter>().mesh = new Mesh();
        mesh.AddComponent<MeshRenderer>().material = BlankMaterial();
        TrainMesh trainMesh = mesh.AddComponent<TrainMesh>();
        trainMesh._ceilingCastMask = 1 << BuildingLayer;
        trainMesh._trackCeilingCastMask = 1 << CeilingLayer;
        prefab.GetComponent<TrainMeshReference>()._myTrainMesh = trainMesh;
    }

    // A drag ghost of a piece halfLength long each way along its local z: its end arrows, the boxes
    // just past its ends that find the pieces it joins, and its collision box.
    private static void BuildingDragGhost(GameObject ghostObject, float halfLength, int price)
    {
        GhostTrackInfo ghost = ghostObject.GetComponent<GhostTrackInfo>();
        ghost._price = price;
        ghost._lengthWiseHalfSize = halfLength;
        ghost._rotationValues = new List<int> { 0, 1, 2, 3 };
        ghost._factoryCeilingMask = 1 << BuildingLayer;
        ghost._frontArrowStandin = Part("Front Arrow", ghostObject).transform;
        ghost._frontArrowStandin.localPosition = new Vector3(0f, 0f, halfLength);
        ghost._backArrowStandin = Part("Back Arrow", ghostObject).transform;
        ghost._backArrowStandin.localPosition = new Vector3(0f, 0f, -halfLength);
        ghost._backArrowStandin.localRotation = Quaternion.Euler(0f, 180f, 0f);
        ghost._frontCheckTransform = BuildingTestBox("Front Check", ghostObject, new Vector3(0f, 0f, halfLength + 0.25f), new Vector3(0.4f, 0.4f, 0.4f));
        ghost._backCheckTransform = BuildingTestBox("Back Check", ghostObject, new Vector3(0f, 0f, -halfLength - 0.25f), new Vector3(0.4f, 0.4f, 0.4f));
        ghost._testCollisionTransform.Add(BuildingTestBox("Collision Test", ghostObject, new Vector3(0f, 0.5f, 0f), new Vector3(0.8f, 0.8f, halfLength * 2f - 0.2f)));
    }

    // A box that only gives a test its size, as its collider's size or as its scale (the tests
    // read one or the other): its collider collides with nothing.
    private static Transform BuildingTestBox(string name, GameObject parent, Vector3 position, Vector3 size)
    {
        GameObject box = Part(name, parent);
        box.transform.localPosition = position;
        box.transform.localScale = size;
        BoxCollider collider = box.AddComponent<BoxCollider>();
        collider.size = size;
        collider.enabled = false;
        return box.transform;
    }

    // The factory: charged for its floor when it starts, as its price is set when it is built
    // (DragSelecter.CreateBuilding.cs:895); its wall pieces; the door tool; the panel a selected factory opens.
    private static void BuildingFactory(Level level)
    {
        DragSelecter drag = level.Drag;
        level.Prefabs["Factory"].GetComponent<PlayerSelectionAndHover>()._chargesPlayerOnCreation = true;

        BuildingWall(drag._factoryExtWallBotPrefab, true, false);
        BuildingWall(drag._factoryExtWallBotLeftCornerPrefab, true, false);
        BuildingWall(drag._factoryExtWallBotRightCornerPrefab, true, false);
        BuildingWall(drag._factoryExtWallBotLeftPillarPrefab, true, false);
        BuildingWall(drag._factoryExtWallBotRightPillarPrefab, true, false);
        BuildingWall(drag._factoryExtWallTopPrefab, true, true);
        BuildingWall(drag._factoryExtWallTopLeftCornerPrefab, true, true);
        BuildingWall(drag._factoryExtWallTopRightCornerPrefab, true, true);
        BuildingWall(drag._factoryExtWallTopLeftPillarPrefab, true, true);
        BuildingWall(drag._factoryExtWallTopRightPillarPrefab, true, true);
        BuildingWall(drag._factoryIntWallBotPrefab, false, false);
        BuildingWall(drag._factoryIntWallLeftCornerBotPrefab, false, false);
        BuildingWall(drag._factoryIntWallRightCornerBotPrefab, false, false);
        BuildingWall(drag._factoryIntWallTopPrefab, false, true);
        BuildingWall(drag._factoryIntWallLeftCornerTopPrefab, false, true);
        BuildingWall(drag._factoryIntWallRightCornerTopPrefab, false, true);

        // The door tool turns the wall under the cursor, and its other face, into doors.
        GameObject door = Child("Door Ghost", s_Ghosts);
        door.SetActive(false);
        GhostTrackInfo doorGhost = door.AddComponent<GhostTrackInfo>();
        doorGhost._zoneMaterials = new List<Transform>();
        doorGhost._isDoorGhost = true;
        doorGhost._chargesPlayerOnGhostCreation = true;
        doorGhost._requiresCollisionTest = false;
        doorGhost._price = DoorPrice;
        Part("Model", door);
        // The second test box is where a water pipe through the wall would block the door.
        for (int i = 0; i < 2; i++)
        {
            GameObject test = Part("Collision Test " + i, door);
            test.transform.localScale = new Vector3(2.8f, 0.2f, 2.8f);
            doorGhost._testCollisionTransform.Add(test.transform);
        }
        drag._doorGhost = doorGhost;

        BuildingFactoryPanel(level);
    }

    // A wall piece. Its up axis is its face's normal, outward on outside walls and inward on inside
    // ones (local +z is outward once the pool turns the piece to its side), so a door's probe 1.5
    // along it finds both faces of one opening (DragSelecter.GhostPlacement.cs:390-406). Its box spans its row
    // (3 high, the lower or upper rows) at that probe. A lower outside wall is as thick as its tile,
    // from the probe out to the pavement, and reaches down to the pipes laid there against it
    // (WaterPipe.ReachesFactoryWall); 2 long, so that the probe at a neighbour's or corner's end
    // misses it. Unused pieces wait below the ground.
    private static void BuildingWall(GameObject wall, bool outside, bool top)
    {
        float rowHeight = top ? 4.5f : 1.5f;
        BoxCollider box = wall.GetComponent<BoxCollider>();
        box.center = outside ? new Vector3(0f, -1.5f, -rowHeight) : new Vector3(0f, 1.5f, rowHeight);
        box.size = new Vector3(3f, 0.2f, 3f);
        if (outside && !top)
        {
            box.center = new Vector3(0f, 0f, -1.25f);
            box.size = new Vector3(2f, 3f, 3.5f);
        }
        WallTag tag = wall.GetComponent<WallTag>();
        tag._isOutside = outside;
        tag._isTop = top;
        GameObject door = Part(wall.name + " Door", wall);
        door.layer = WallLayer;
        BuildingMesh(door);
        BoxCollider doorBox = door.AddComponent<BoxCollider>();
        doorBox.center = box.center;
        doorBox.size = box.size;
        WallTag doorTag = door.AddComponent<WallTag>();
        doorTag._isDoor = true;
        doorTag._isOutside = outside;
        doorTag._isTop = top;
        door.SetActive(false);
        tag._doorCounterPart = door;
        // The edges are meshes: the edge parent combines them (DragSelecter.GhostPlacement.cs:480).
        BuildingMesh(tag._defaultEdge);
        if (!outside && !top)
        {
            tag._doorEdge = BuildingInactivePart("Door Edge", wall);
            BuildingMesh(tag._doorEdge);
        }
        // Turned once its parts are on it, so that they sit where the wall is.
        wall.transform.position = new Vector3(0f, -100f, 0f);
        wall.transform.rotation = Quaternion.Euler(outside ? 90f : -90f, 0f, 0f);
    }

    private static void BuildingMesh(GameObject part)
    {
        part.AddComponent<MeshFilter>();
        part.AddComponent<MeshRenderer>().material = BlankMaterial();
    }

    // A selectable's hover, selection or destroy outline, hidden until shown: a blank renderer.
    private static GameObject BuildingOutline(string name, GameObject prefab)
    {
        GameObject outline = BuildingInactivePart(name, prefab);
        outline.AddComponent<MeshRenderer>().material = BlankMaterial();
        return outline;
    }

    // The factory panel: power (child 4) and discount (child 2) rows, the no-door image, and the
    // demolish button with its yes/no confirmation.
    private static void BuildingFactoryPanel(Level level)
    {
        GameObject panel = UIChild("Factory Panel", level.Hud);
        UIAcceptedResourcesLoader loader = panel.AddComponent<UIAcceptedResourcesLoader>();
        loader._myLoadType = "Factory";
        loader._darkSprite = new Sprite();
        loader._redSprite = new Sprite();
        UIChild("Title", panel.transform);
        UIChild("FactoryClose", panel.transform).AddComponent<UIXButton>()._myCloseMenu = panel;
        BuildingStatusRow("Discount Row", panel.transform);
        loader._noDoorFactoryImage = UIChild("No Door", panel.transform).AddComponent<Image>();
        BuildingStatusRow("Power Row", panel.transform);
        GameObject confirm = UIChild("Demolish Confirm", panel.transform);
        UIFactoryDemolishYes yes = UIChild("FactoryDemolishYes", confirm.transform).AddComponent<UIFactoryDemolishYes>();
        yes._factoryLoader = loader;
        yes._destroyOptionsGO = confirm;
        UIFactoryDemolishButton demolish = UIChild("FactoryDemolish", panel.transform).AddComponent<UIFactoryDemolishButton>();
        demolish._factoryLoader = loader;
        demolish._destroyOptionsGO = confirm;
        panel.SetActive(false);
        level.Camera.GetComponent<PlayerSelectionUIMenus>()._factoryMenu = panel;
    }

    // A YES/NO status row: an image, its label (child 0) and value (child 1).
    private static void BuildingStatusRow(string name, Transform parent)
    {
        GameObject row = UIChild(name, parent);
        row.AddComponent<Image>();
        UIText("Label", row.transform, "");
        UIText("Value", row.transform, "");
    }

    // The canyon that the tunnels are built into: south of CanyonSouth and north of CanyonNorth
    // its cliffs overhang the ground from CliffBottom up, over what reaches under them; rock that
    // nothing else is built into.
    public const float CanyonSouth = 40f;
    public const float CanyonNorth = 56f;
    public const float CanyonX = -57.5f;
    public const float CliffBottom = 5f;

    private static void BuildingCanyon()
    {
        foreach (float z in new float[] { CanyonSouth - 10f, CanyonNorth + 10f })
        {
            GameObject cliff = Child("Cliff", null);
            cliff.transform.position = new Vector3(CanyonX, CliffBottom + 5f, z);
            cliff.transform.localScale = new Vector3(25f, 10f, 20f);
            cliff.AddComponent<BoxCollider>();
            cliff.AddComponent<RockTag>();
        }
    }

    // The map edge: MapEdgeDisplay at the origin, with its Inspector sizes left at 500 by 500 and
    // its pieces 10 apart, shown near where the player builds; along each edge a no-build barrier.
    private static void BuildingMapEdge()
    {
        MapEdgeDisplay edge = Child("Map Edge Display", null).AddComponent<MapEdgeDisplay>();
        edge._myLayer = 1 << GroundLayer;
        edge._topLeftCornerPrefab = Host.Prefab("Map Edge Corner");
        edge._topLeftCornerPrefab.SetActive(false);
        edge._topSideGoPrefab = Host.Prefab("Map Edge Piece");
        edge._topSideGoPrefab.SetActive(false);
        edge._noBuildCollider = Host.Prefab("Map Edge Barrier");
        edge._noBuildCollider.AddComponent<BoxCollider>();
        edge._noBuildCollider.AddComponent<NoBuildZoneTag>();
    }
}
