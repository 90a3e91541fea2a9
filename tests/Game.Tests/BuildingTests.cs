using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The building tools, driven through DragSelecter by the host's mouse, buttons,
    // keys and the build menu's UI handlers, in a loaded level.
    public class BuildingTests
    {
        private static DragSelecter Drag
        {
            get { return Camera.main.GetComponent<DragSelecter>(); }
        }

        private static int Money
        {
            get { return Camera.main.GetComponent<PlayerMoney>()._money; }
        }

        private static void StartLevel()
        {
            GameHost.Start();
            GameHost.LoadColony("Level_Craters", "Builders");
        }

        // Points the mouse at a world point and lets the tools follow it.
        internal static void MouseAt(float x, float y, float z)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(x, y, z));
            InputScript.Run("mouse", screen.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + screen.y.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Host.Run(2);
        }

        internal static void Press(string button)
        {
            InputScript.Run("button", button + " down");
            Host.Run(1);
            InputScript.Run("button", button + " up");
            Host.Run(1);
        }

        // The tab of the build menu whose panel holds a tool's button.
        internal static string TabOf(string tool)
        {
            string panel = Host.Find("Tool" + tool).transform.parent.name;
            return panel.Substring(0, panel.Length - " Menu".Length);
        }

        // Chooses a tool from its tab of the build menu.
        internal static void Tool(string tab, string tool)
        {
            if (!Host.Find(tab + " Menu").activeSelf)
            {
                InputScript.Run("click", "Tab" + tab);
            }
            InputScript.Run("click", "Tool" + tool);
            Host.Run(1);
        }

        internal static void PlaceAt(float x, float z)
        {
            MouseAt(x, 0f, z);
            Press("Mouse 1");
        }

        // The placed pieces of a save type that are in the scene and active.
        internal static List<GameObject> Placed(string saveType)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (SaveGameObject piece in Object.FindObjectsOfType<SaveGameObject>())
            {
                if (piece._saveGameType == saveType)
                {
                    found.Add(piece.gameObject);
                }
            }
            return found;
        }

        // A pole's wire, on its connection child.
        private static PowerWire Wire(GameObject pole)
        {
            foreach (Transform child in pole.transform)
            {
                if (child.GetComponent<PowerWire>() != null)
                {
                    return child.GetComponent<PowerWire>();
                }
            }
            return null;
        }

        // The cursor's hint for an error key, as the player sees it.
        private static GameObject Hint(string key)
        {
            return Drag._cursorSetter._loader._englishKeyToUIElement[key];
        }

        // A factory dragged from one corner tile to the other, 6 x 5 tiles of 3 units.
        internal static FactoryBuilding BuildFactory()
        {
            Tool("Buildings", "Factory");
            PlaceAt(-31.5f, -10.5f);
            MouseAt(-16.5f, 0f, 1.5f);
            Press("Mouse 1");
            Host.Run(1);
            return Drag._mostRecentlyCreatedFactory;
        }

        [Fact]
        public void SelectedBuildingsOpenTheirPanelsAndTheControlsChangeThem()
        {
            // A colony whose one container holds six Iron Ore (as a tube filled it).
            GameHost.Start();
            GameHost.WriteSave("Level_Craters", "Builders", "ContainerSmall~-8.5~-0.5~5.5~0~0~0~1~Iron Ore~6~True~False~0~beginAcceptedTypes~endAcceptedTypes", GameHost.ReadSave("Level_Craters", "")[0]);
            GameHost.LoadColony("Level_Craters", "Builders");
            Camera.main.GetComponent<Upgrades>()._unlockedConveyor = true;
            // The claw in a factory: the tool's first click there selects the factory.
            Camera.main.GetComponent<Upgrades>()._unlockedRefinerFactory = true;
            BuildFactory();
            Tool("Transport", "TransferClaw");
            PlaceAt(-19.5f, -7.5f);
            PlaceAt(-19.5f, -7.5f);
            Tool("Storage", "TransferTubeD2D");
            PlaceAt(-0.5f, 5.5f);
            Press("Mouse 2");
            Assert.Equal("", Drag._currentlySelectedObject);

            // Hover, then select: the container's panel shows it and sets its item type.
            GameObject container = Placed("ContainerSmall")[0];
            PlayerSelectionAndHover containerSelection = container.GetComponent<PlayerSelectionAndHover>();
            MouseAt(-8.5f, 0f, 5.5f);
            Assert.True(containerSelection._hoverObject.activeSelf);
            Press("Mouse 1");
            Assert.Same(containerSelection, Drag._currentlySelectedNonFactoryObject);
            Assert.True(containerSelection._selectionObject.activeSelf);
            GameObject containerPanel = Host.Find("Container Panel");
            Assert.True(containerPanel.activeSelf);
            Assert.Same(container, containerPanel.GetComponent<UIAcceptedResourcesLoader>()._myLoadedGO);
            InputScript.Run("click", "ContainerTypeIronOre");
            Host.Run(1);
            Assert.Equal("Iron Ore", container.GetComponent<BasicContainerStandalone>()._singleItemType);
            Assert.False(container.GetComponent<BasicContainerStandalone>()._resetItemTypeOnEmpty);
            Assert.True(Host.Find("ContainerTypeIronOre").GetComponent<UIButtonAcceptedRESOURCESelector>()._selectionHighlight.enabled);
            Assert.False(Host.Find("ContainerTypeAny").GetComponent<UIButtonAcceptedRESOURCESelector>()._selectionHighlight.enabled);
            // Its button destroys what it holds.
            InputScript.Run("click", "ContainerEmpty");
            Assert.Equal(0, container.GetComponent<BasicContainerStandalone>()._ItemAmount);

            // A click on empty ground deselects it.
            PlaceAt(-12.5f, 10.5f);
            Assert.Null(Drag._currentlySelectedNonFactoryObject);
            Assert.False(containerPanel.activeSelf);
            Assert.False(containerSelection._selectionObject.activeSelf);

            // The transfer claw: the types it moves, its skip count, off.
            RobotArm arm = Placed("TransferClaw")[0].GetComponent<RobotArm>();
            PlaceAt(-19.5f, -7.5f);
            Assert.True(Host.Find("Claw Panel").activeSelf);
            foreach (string type in new string[] { "Empty", "IronOre", "CoalOre", "Coal" })
            {
                InputScript.Run("click", "ClawType" + type + " OnMouseDown");
            }
            Host.Run(1);
            Assert.Equal(new string[] { "Iron" }, new List<string>(arm._acceptedTransferTypes.Keys).ToArray());
            InputScript.Run("click", "ClawSkipUp");
            InputScript.Run("click", "ClawSkipUp");
            Host.Run(1);
            Assert.Equal(2, arm._skipNumber);
            Assert.Equal("2", Host.Find("ClawSkipText").GetComponent<UnityEngine.UI.Text>().text);
            InputScript.Run("click", "ClawOff OnMouseDownBehave");
            Host.Run(1);
            Assert.False(arm._onValue);
            InputScript.Run("click", "ClawClose");
            Assert.False(Host.Find("Claw Panel").activeSelf);

            // The transfer tube: off.
            TransferTubeSimple tube = Placed("TransferTubeD2D")[0].GetComponent<TransferTubeSimple>();
            PlaceAt(-0.5f, 5.5f);
            Assert.True(Host.Find("Tube Panel").activeSelf);
            InputScript.Run("click", "TubeOff OnMouseDownBehave");
            Host.Run(1);
            Assert.False(tube._onValue);

            // A load station in the factory, which is still selected: its types and its priority.
            Tool("Transport", "ConveyorLoadingStation");
            DragRun(-22.5f, -7.5f, -22.5f, -5.5f);
            Press("Mouse 2");
            Press("Mouse 2");
            ConveyorUnloadingStation station = Placed("LoadStation")[0].GetComponent<ConveyorUnloadingStation>();
            PlaceAt(-22.5f, -7.5f);
            Assert.True(Host.Find("Load Panel").activeSelf);
            InputScript.Run("click", "LoadTypeCoal OnMouseDown");
            InputScript.Run("click", "LoadPriorityLow OnMouseDownBehave");
            Host.Run(1);
            Assert.Equal(1, station._reportPriority);
            Assert.False(station._acceptedResourceDict.ContainsKey("Coal"));
            Assert.True(station._acceptedResourceDict.ContainsKey("Iron"));

            // A container in the factory joins one of its underground colours and leaves it on the
            // second click.
            Camera.main.GetComponent<Upgrades>()._unlockedUnderground = true;
            Tool("Storage", "Container1x1");
            PlaceAt(-27.5f, -4.5f);
            Press("Mouse 2");
            BasicContainerStandalone store = Placed("ContainerSmall").Find(placed => placed.transform.position.x == -27.5f).GetComponent<BasicContainerStandalone>();
            AddContainerToUndergroundFactory underground = store.GetComponent<AddContainerToUndergroundFactory>();
            FactoryTransferTubes tubes = underground._currentFactoryBuilding.GetComponent<FactoryTransferTubes>();
            PlaceAt(-27.5f, -4.5f);
            Assert.Same(store.gameObject, containerPanel.GetComponent<UIAcceptedResourcesLoader>()._myLoadedGO);
            Assert.True(Host.Find("Underground Info").activeSelf);
            InputScript.Run("click", "ContainerColor1");
            Host.Run(1);
            Assert.Same(store, tubes._1typeContainer);
            Assert.True(underground._displayUndergroundType1.gameObject.activeSelf);
            Assert.True(Host.Find("ContainerColor1").GetComponent<UIContainerColorConnectButton>()._selectedImage.enabled);
            InputScript.Run("click", "ContainerColor1");
            Host.Run(1);
            Assert.Null(tubes._1typeContainer);
            Assert.False(underground._currentlyAddedToUndergroundFactory);
            Assert.False(underground._displayUndergroundType1.gameObject.activeSelf);
            Assert.False(Host.Find("ContainerColor1").GetComponent<UIContainerColorConnectButton>()._selectedImage.enabled);

            // A claw track dragged at the claw level, two pieces long, a putdown station built on
            // its far piece with its tool. Clicked, the station's panel shows and sets it.
            Camera.main.GetComponent<Upgrades>()._unlockedClawTrain = true;
            Tool("ClawTrains", "ClawTrackSingle");
            InputScript.Run("click", "Height2");
            DragRun(10.5f, 7.5f, 10.5f, 9.5f);
            Tool("ClawTrains", "ClawTrackPutDown");
            PlaceAt(10.5f, 8.5f);
            Press("Mouse 2");
            MouseAt(10.5f, 2.5f, 8f);
            Press("Mouse 1");
            GameObject putdownPanel = Host.Find("Putdown Panel");
            Assert.True(putdownPanel.activeSelf);
            GameObject putdown = putdownPanel.GetComponent<UIAcceptedResourcesLoader>()._myLoadedGO;
            ClawTrack claw = putdown.transform.root.GetComponent<ClawTrack>();
            Assert.Same(claw._middlePutdownStation, putdown);
            Assert.True(Host.Find("PutdownSwitchKnob").GetComponent<UIOnOffDrag>()._onValue);
            InputScript.Run("click", "PutdownOff OnMouseDownBehave");
            InputScript.Run("click", "PutdownSkipUp");
            Assert.False(claw._middleLoadingStationOn);
            Assert.True(claw._redPutdownMiddle.activeSelf);
            Assert.Equal(1, claw._skipNumberMiddle);
            InputScript.Run("click", "PutdownClose");
            Press("Mouse 1");
            Assert.False(Host.Find("PutdownSwitchKnob").GetComponent<UIOnOffDrag>()._onValue);

            // A bounce station built with its tool on the other piece: its panel turns it on, the
            // other way, and to turn trains that hold fewer than its minimum of crates; never and
            // the limits exclude each other.
            Camera.main.GetComponent<Upgrades>()._unlockedCrateGate = true;
            Tool("ClawTrains", "ClawTrackBounce");
            PlaceAt(10.5f, 7.5f);
            Press("Mouse 2");
            ClawTrackBounceStation bounce = Object.FindObjectsOfType<ClawTrackBounceStation>().Single();
            MouseAt(10.5f, 2.5f, 7f);
            Press("Mouse 1");
            Assert.True(Host.Find("Bounce Panel").activeSelf);
            Assert.Equal("16", Host.Find("BounceMinCountText").GetComponent<UnityEngine.UI.Text>().text);
            InputScript.Run("click", "BounceOn OnMouseDownBehave");
            InputScript.Run("click", "BounceDirection OnMouseDownBehave");
            InputScript.Run("click", "BounceNever");
            Assert.True(bounce._on);
            Assert.False(bounce._offModel.activeSelf);
            Assert.False(bounce._forwardConcerned);
            Assert.True(bounce._neverAllow);
            InputScript.Run("click", "BounceMin");
            InputScript.Run("click", "BounceMinCountUp");
            Assert.False(bounce._neverAllow);
            Assert.True(bounce._minimumConcerned);
            Assert.Equal(17, bounce._minimumNumber);
            Assert.False(Host.Find("BounceNever").GetComponent<UIMinMaxNeverButton>()._selectionHighlight.enabled);
        }

        [Fact]
        public void DeleteModeRemovesOnClickAndWhileHeldAndRefunds()
        {
            StartLevel();
            Tool("Storage", "Container1x1");
            PlaceAt(-8.5f, 5.5f);
            PlaceAt(-6.5f, 5.5f);
            Tool("Production", "BoxMaker");
            PlaceAt(-2.5f, 5.5f);
            Assert.Equal(2, Placed("ContainerSmall").Count);
            Assert.Single(Placed("BoxCreator"));

            InputScript.Run("click", "DeleteButton");
            Assert.True(Drag._cursorSetter._attemptingDelete);
            Assert.Equal("", Drag._currentlySelectedObject);

            // Hovering shows the refund; a click removes the building and pays it back.
            int money = Money;
            MouseAt(-8.5f, 0f, 5.5f);
            Assert.True(Host.Find("Cursor Delete Hover").activeSelf);
            Assert.Equal(Scenes.ContainerSmallPrice.ToString("N0"), Host.Find("Cursor Delete Hover").transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text);
            Press("Mouse 1");
            Assert.Single(Placed("ContainerSmall"));
            Assert.Equal(money + Scenes.ContainerSmallPrice, Money);

            // Held down, the button deletes what it passes over once it has been held 30 frames.
            MouseAt(-6.5f, 0f, 5.5f);
            InputScript.Run("button", "Mouse 1 down");
            Host.Run(1);
            Assert.Empty(Placed("ContainerSmall"));
            MouseAt(-2.5f, 0f, 5.5f);
            Assert.Single(Placed("BoxCreator"));
            Host.Run(30);
            Assert.Empty(Placed("BoxCreator"));
            InputScript.Run("button", "Mouse 1 up");
            Assert.Equal(money + 2 * Scenes.ContainerSmallPrice + Scenes.CrateMakerPrice, Money);

            // A right click leaves delete mode.
            Press("Mouse 2");
            Assert.False(Drag._cursorSetter._attemptingDelete);

            // A pole, a mining rig and, in a selected factory, a conveyor of 7: deleted, they are
            // gone from the next save, and the factory's conveyor count and loop with them.
            Camera.main.GetComponent<Upgrades>()._unlockedRefinerFactory = true;
            Camera.main.GetComponent<Upgrades>()._unlockedConveyor = true;
            Tool("Utilities", "PowerPole");
            PlaceAt(0.5f, 10.5f);
            Tool("Production", "MiningRig");
            PlaceAt(Scenes.IronOreDeposit.x, Scenes.IronOreDeposit.z);
            AudioFactory audio = BuildFactory().GetComponent<AudioFactory>();
            Tool("Transport", "Conveyor");
            PlaceAt(-24f, -4.5f);
            DragRun(-28.5f, -7.5f, -28.5f, -1.5f);
            Assert.Equal(7, Placed("ConveyorStraight").Count);
            Assert.Equal(7, audio._conveyorCount);
            InputScript.Run("click", "DeleteButton");
            foreach (Vector3 at in new Vector3[] { new Vector3(0.5f, 0f, 10.5f), Scenes.IronOreDeposit, new Vector3(-28.5f, 0f, -7.5f), new Vector3(-28.5f, 0f, -4.5f) })
            {
                MouseAt(at.x, 0f, at.z);
                Press("Mouse 1");
            }
            Assert.Equal(5, audio._conveyorCount);
            InputScript.Run("click", "GameMenuButton");
            InputScript.Run("click", "Save");
            List<string> types = new List<string>();
            foreach (string record in GameHost.ReadSave("Level_Craters", "Builders"))
            {
                types.Add(record.Split('~')[0]);
            }
            Assert.Equal(new[] { "Factory", "Player" }, types.FindAll(type => type != "ConveyorStraight" && type != "WAIT"));
            Assert.Equal(5, types.FindAll(type => type == "ConveyorStraight").Count);
        }

        [Fact]
        public void BuildMenuTabsToolsLocksHeightsAndFactoryColour()
        {
            StartLevel();
            Upgrades upgrades = Camera.main.GetComponent<Upgrades>();
            InputScript.Run("click", "TabBuildings");
            Host.Run(1);
            Assert.True(Host.Find("Buildings Menu").activeSelf);
            Assert.Same(Host.Find("TabBuildings").GetComponent<UIOpenMenu>(), Drag._cachedOpenMenu);

            // A tool stays locked until its upgrade is owned.
            InputScript.Run("click", "TabProduction");
            Host.Run(1);
            Assert.False(Host.Find("Buildings Menu").activeSelf);
            Assert.False(upgrades._unlockedCombiner);
            Assert.True(Host.Find("Lock Combiner").activeSelf);
            InputScript.Run("click", "ToolCombiner");
            Host.Run(1);
            Assert.Equal("", Drag._currentlySelectedObject);
            upgrades._unlockedCombiner = true;
            Host.Run(1);
            Assert.False(Host.Find("Lock Combiner").activeSelf);
            InputScript.Run("click", "ToolCombiner");
            Host.Run(1);
            Assert.Equal("Combiner", Drag._currentlySelectedObject);
            Assert.True(Drag._cursorSetter._attemptingBuild);

            // The other tab closes this one.
            InputScript.Run("click", "TabTransport");
            Host.Run(1);
            Assert.False(Host.Find("Production Menu").activeSelf);
            Assert.True(Host.Find("Transport Menu").activeSelf);

            // Height buttons set the build level, one at a time.
            InputScript.Run("click", "Height2");
            Assert.Equal(3.5f, Drag._playerSetBuildLevel);
            Assert.True(Host.Find("Height2").GetComponent<UIHeightButton>()._selectionHighlight.enabled);
            Assert.False(Host.Find("Height1").GetComponent<UIHeightButton>()._selectionHighlight.enabled);

            // The colour chosen is the colour of the next factory.
            upgrades._unlockedRefinerFactory = true;
            InputScript.Run("click", "FactoryColor1");
            Assert.Same(Host.Find("FactoryColor1").transform, Host.Find("Factory Color Marker").transform.parent);
            Assert.Equal(1, BuildFactory()._buildingColor);

            // Clicking the open tab again closes it and drops the tool.
            InputScript.Run("click", "TabBuildings");
            Host.Run(1);
            Assert.False(Host.Find("Buildings Menu").activeSelf);
            Assert.Equal("", Drag._currentlySelectedObject);

            // From the keyboard: with the modifier held the shoulder inputs step through the tabs
            // (with none open, right opens the last), without it through the open tab's unlocked
            // tools (with none chosen, right picks the last).
            Host.SetAxis("Modifier", 1f);
            Nudge("MenuToggleRight");
            Host.SetAxis("Modifier", 0f);
            Assert.True(Host.Find("Trucks Menu").activeSelf);
            Nudge("MenuToggleRight");
            Assert.Equal("TruckTunnelExit", Drag._currentlySelectedObject);
            Nudge("MenuToggleLeft");
            Nudge("MenuToggleLeft");
            Assert.Equal("PitStop", Drag._currentlySelectedObject);
            Host.SetAxis("Modifier", 1f);
            Nudge("MenuToggleRight");
            Host.SetAxis("Modifier", 0f);
            Assert.True(Host.Find("Buildings Menu").activeSelf);
            Assert.False(Host.Find("Trucks Menu").activeSelf);

            // The copy input opens the tab of what is under the cursor and picks its tool; Delete
            // is the delete button and Escape the game menu's.
            MouseAt(-24f, 0f, -4.5f);
            Nudge("CopySelect");
            Assert.Equal("Factory", Drag._currentlySelectedObject);
            Tool("Buildings", "ResearchBay");
            PlaceAt(6.5f, -2.5f);
            Tool("Utilities", "PowerStation");
            PlaceAt(12.5f, -2.5f);
            Press("Mouse 2");
            MouseAt(6.5f, 1f, -2.5f);
            Nudge("CopySelect");
            Assert.Equal("ResearchBay", Drag._currentlySelectedObject);
            Assert.True(Host.Find("Buildings Menu").activeSelf);
            MouseAt(12.5f, 1f, -2.5f);
            Nudge("CopySelect");
            Assert.Equal("PowerStation", Drag._currentlySelectedObject);
            Assert.True(Host.Find("Utilities Menu").activeSelf);
            Nudge("Delete");
            Assert.True(Drag._cursorSetter._attemptingDelete);
            InputScript.Run("key", "Escape down");
            Host.Run(1);
            InputScript.Run("key", "Escape up");
            Assert.True(Host.Find("GameMenu").activeSelf);
        }

        // An axis pressed for a frame and let go, as a key or a pad button does.
        private static void Nudge(string axis)
        {
            Host.SetAxis(axis, 1f);
            Host.Run(1);
            Host.SetAxis(axis, 0f);
            Host.Run(1);
        }

        [Fact]
        public void SingleBuildingsArePlacedChargedAndRefusedWithTheirErrors()
        {
            StartLevel();
            Upgrades upgrades = Camera.main.GetComponent<Upgrades>();
            upgrades._unlockedRefinerFactory = true;
            upgrades._unlockedCombiner = true;

            int money = Money;
            Tool("Storage", "Container1x1");
            PlaceAt(-8.5f, 5.5f);
            Assert.Single(Placed("ContainerSmall"));
            Assert.Equal(new Vector3(-8.5f, -0.5f, 5.5f), Placed("ContainerSmall")[0].transform.position);
            Assert.Equal(money - Scenes.ContainerSmallPrice, Money);

            Tool("Production", "BoxMaker");
            PlaceAt(-4.5f, 5.5f);
            Assert.Single(Placed("BoxCreator"));

            Tool("Storage", "TransferTubeD2D");
            PlaceAt(-8.5f, 6.5f);
            Assert.Single(Placed("TransferTubeD2D"));

            // A mining rig snaps onto the ore deposit under the cursor.
            Tool("Production", "MiningRig");
            PlaceAt(Scenes.IronOreDeposit.x + 0.3f, Scenes.IronOreDeposit.z - 0.3f);
            Assert.Single(Placed("MiningRig"));
            Assert.Equal(Scenes.IronOreDeposit.x, Placed("MiningRig")[0].transform.position.x);
            Assert.Equal(Scenes.IronOreDeposit.z, Placed("MiningRig")[0].transform.position.z);

            // The second pole is tethered to the first: it snaps to the 9-unit grid around it and
            // links to it.
            Tool("Utilities", "PowerPole");
            PlaceAt(0.5f, 10.5f);
            PlaceAt(10.5f, 10.5f);
            List<GameObject> poles = Placed("PowerPole");
            Assert.Equal(2, poles.Count);
            Assert.Equal(9.5f, poles[1].transform.position.x);
            Assert.Equal(10.5f, poles[1].transform.position.z);
            Assert.Contains(Wire(poles[0]), Wire(poles[1])._neighbors);

            // Combiners and refiners are built inside a factory and join it; a tool's first click
            // on a factory that is not selected selects it.
            FactoryBuilding factory = BuildFactory();
            Tool("Production", "Combiner");
            PlaceAt(-27.5f, -4.5f);
            Assert.Empty(Placed("Combiner"));
            Press("Mouse 1");
            Tool("Production", "Refiner");
            PlaceAt(-21.5f, -4.5f);
            Assert.Single(Placed("Combiner"));
            Assert.Single(Placed("Refiner"));
            Assert.Equal(2, factory.GetComponent<PlayerSelectionAndHover>()._factoryHoldingDict.Count);

            // Every other building, each from its tab, stands where the cursor is and is charged
            // its price; an oil rig snaps onto the oil deposit, tunnels are built into the
            // canyon's cliffs.
            foreach (System.Reflection.FieldInfo unlock in typeof(Upgrades).GetFields())
            {
                if (unlock.Name.StartsWith("_unlocked"))
                {
                    unlock.SetValue(upgrades, true);
                }
            }
            Camera.main.GetComponent<PlayerMoney>()._money = 1000000;
            float south = Scenes.CanyonSouth;
            float north = Scenes.CanyonNorth;
            var buildings = new (string Tab, string Tool, string SaveType, float X, float Z, int Price)[]
            {
                ("Utilities", "PowerStation", "PowerStation", -12.5f, 14.5f, Scenes.PowerStationPrice),
                ("Utilities", "WaterReservoir", "WaterReservoir", -16.5f, 14.5f, Scenes.WaterReservoirPrice),
                ("Buildings", "ResearchBay", "ResearchDome", -8.5f, 18.5f, Scenes.ResearchDomePrice),
                ("Production", "Rocket", "Rocket", 0.5f, 24.5f, Scenes.RocketPrice),
                ("Production", "OilRig", "OilRig", Scenes.CrudeOilDeposit.x + 0.3f, Scenes.CrudeOilDeposit.z - 0.3f, Scenes.OilRigPrice),
                ("Trains", "TrainSilo", "TrainSilo", 4.5f, 18.5f, Scenes.TrainSiloPrice),
                ("Farms", "GreenFarm", "GreenFarm", 8.5f, 18.5f, Scenes.GreenFarmPrice),
                ("Farms", "RedFarm", "RedFarm", 12.5f, 18.5f, Scenes.RedFarmPrice),
                ("Storage", "Container2x2", "ContainerBig", 18f, 18f, Scenes.ContainerBigPrice),
                ("Storage", "UndergroundYellow", "ContainerUndergroundYellow", 22.5f, 18.5f, Scenes.ContainerUndergroundPrice),
                ("Storage", "UndergroundBlue", "ContainerUndergroundBlue", 24.5f, 18.5f, Scenes.ContainerUndergroundPrice),
                ("Storage", "UndergroundGreen", "ContainerUndergroundGreen", 26.5f, 18.5f, Scenes.ContainerUndergroundPrice),
                ("Storage", "TransferTubeD2T", "TransferTubeD2T", -16.5f, 20.5f, Scenes.TransferTubeD2TPrice),
                ("Storage", "TransferTubeT2D", "TransferTubeT2D", -18.5f, 20.5f, Scenes.TransferTubeT2DPrice),
                ("Storage", "TransferTubeD2D3L", "TransferTubeD2D3L", -20.5f, 20.5f, Scenes.TransferTubeD2D3LPrice),
                ("Trucks", "TruckTunnelEntrance", "TruckTrackTunnelEntrance", -67.5f, south + 0.5f, Scenes.TunnelPrice),
                ("Trucks", "TruckTunnelExit", "TruckTrackTunnelExit", -67.5f, north - 0.5f, Scenes.TunnelPrice),
                ("Trains", "TrainTunnelEntrance", "TrainTrackTunnelEntrance", -60.5f, south + 0.5f, Scenes.TunnelPrice),
                ("Trains", "TrainTunnelExit", "TrainTrackTunnelExit", -60.5f, north - 0.5f, Scenes.TunnelPrice)
            };
            foreach (var building in buildings)
            {
                money = Money;
                Tool(building.Tab, building.Tool);
                PlaceAt(building.X, building.Z);
                Assert.True(Placed(building.SaveType).Count == 1, building.Tool + ": " + Drag._cursorSetter._attemptBuildingErrorKey);
                Assert.Equal(money - building.Price, Money);
            }
            Assert.Equal(Scenes.CrudeOilDeposit.x, Placed("OilRig")[0].transform.position.x);
            Assert.Equal(Scenes.CrudeOilDeposit.z, Placed("OilRig")[0].transform.position.z);

            // The greenhouse goes on a farm.
            money = Money;
            Tool("Farms", "GreenHouse");
            PlaceAt(8.5f, 18.5f);
            Assert.True(Placed("GreenFarm")[0].GetComponent<Farm>()._attachedGreenhouse.activeSelf);
            Assert.Equal(money - Scenes.GreenHousePrice, Money);

            // A bounce station on a claw track dragged at the claw level, at the track's point
            // nearest the cursor.
            Tool("ClawTrains", "ClawTrackSingle");
            InputScript.Run("click", "Height2");
            DragRun(30.5f, 40.5f, 30.5f, 44.5f);
            Press("Mouse 2");
            money = Money;
            Tool("ClawTrains", "ClawTrackBounce");
            PlaceAt(30.5f, 42.5f);
            Press("Mouse 2");
            Assert.Equal(money - Scenes.ClawBouncePrice, Money);
            Assert.Single(Object.FindObjectsOfType<ClawTrackBounceStation>());
            InputScript.Run("click", "Height1");

            // Refused, each with its message: an oil rig off the deposit, a second research bay
            // far from the first, a tunnel off the cliffs, a claw station off a claw track.
            var refusals = new (string Tab, string Tool, string SaveType, float X, float Z, string Error)[]
            {
                ("Production", "OilRig", "OilRig", 30.5f, 0.5f, "Can't build here."),
                ("Buildings", "ResearchBay", "ResearchDome", 30.5f, 30.5f, "Must have another Research Dome in proximity."),
                ("Trucks", "TruckTunnelEntrance", "TruckTrackTunnelEntrance", 30.5f, 30.5f, "Must be built into a cliffside."),
                ("ClawTrains", "ClawTrackPickUp", "", 30.5f, 30.5f, "Must be built on Claw Track.")
            };
            foreach (var refusal in refusals)
            {
                money = Money;
                Tool(refusal.Tab, refusal.Tool);
                PlaceAt(refusal.X, refusal.Z);
                Assert.Equal(refusal.Error, Drag._cursorSetter._attemptBuildingErrorKey);
                Assert.True(Hint(refusal.Error).activeSelf);
                Assert.True(refusal.SaveType == "" || Placed(refusal.SaveType).Count == 1);
                Assert.Equal(money, Money);
            }

            // A taken spot shows its error and builds nothing.
            money = Money;
            Tool("Storage", "Container1x1");
            PlaceAt(-8.5f, 5.5f);
            Assert.Single(Placed("ContainerSmall"));
            Assert.Equal(money, Money);
            Assert.True(Hint("Can't build here.").activeSelf);

            // So does a building the player can't pay for.
            Camera.main.GetComponent<PlayerMoney>()._money = 100;
            PlaceAt(-12.5f, 5.5f);
            Assert.Single(Placed("ContainerSmall"));
            Assert.Equal(100, Money);
            Assert.True(Hint("Insufficient funds.").activeSelf);
            Assert.Equal("Insufficient funds.", Hint("Insufficient funds.").GetComponent<TextElementLoader>()._myTextElement.text);
        }

        // Drags a tool's run from one point to another: the first click anchors it, the second builds.
        internal static void DragRun(float x0, float z0, float x1, float z1)
        {
            PlaceAt(x0, z0);
            MouseAt(x1, 0f, z1);
            Host.Run(2);
            Press("Mouse 1");
            Host.Run(1);
        }

        // What the pieces of the given types in the scene cost, at each piece's price.
        private static int PiecesCost(Dictionary<string, int> prices)
        {
            int cost = 0;
            foreach (KeyValuePair<string, int> price in prices)
            {
                cost += Placed(price.Key).Count * price.Value;
            }
            return cost;
        }

        [Fact]
        public void DraggedTracksRoadsClawTracksConveyorsAndStationsAreBuiltAndChargedPerPiece()
        {
            StartLevel();
            Upgrades upgrades = Camera.main.GetComponent<Upgrades>();
            upgrades._unlockedRefinerFactory = true;
            upgrades._unlockedConveyor = true;
            upgrades._unlockedClawTrain = true;
            upgrades._unlockedTrain = true;

            // Conveyors and stations go inside a factory; the tool's first click selects it.
            BuildFactory();
            int money = Money;
            Tool("Transport", "Conveyor");
            PlaceAt(-24f, -4.5f);
            DragRun(-28.5f, -7.5f, -25.5f, -1.5f);
            Assert.Single(Placed("ConveyorTurnRight"));
            Assert.Equal(9, Placed("ConveyorStraight").Count);
            Assert.Equal(money - 9 * Scenes.ConveyorPrice - Scenes.ConveyorTurnPrice, Money);
            Tool("Transport", "ConveyorLoadingStation");
            DragRun(-22.5f, -7.5f, -22.5f, -5.5f);
            Tool("Transport", "ConveyorUnloadingStation");
            DragRun(-19.5f, -7.5f, -19.5f, -5.5f);
            Assert.Single(Placed("LoadStation"));
            Assert.Single(Placed("UnloadStation"));
            Assert.Equal(money - 9 * Scenes.ConveyorPrice - Scenes.ConveyorTurnPrice - 2 * Scenes.StationPrice, Money);

            // A mine cart track, a road, a claw track and a train track, each dragged round a
            // corner: what they charge is the price of the pieces laid, as the cursor showed while
            // dragging.
            Dictionary<string, int> mine = new Dictionary<string, int> { { "MineTrackSingle", Scenes.MineTrackSinglePrice }, { "MineTrackTriple", 3 * Scenes.MineTrackSinglePrice }, { "MineTrackTurn", Scenes.MineTrackTurnPrice } };
            Dictionary<string, int> road = new Dictionary<string, int> { { "TruckTrackSingle", Scenes.RoadPrice }, { "TruckTrackTurn", Scenes.RoadTurnPrice } };
            Dictionary<string, int> claw = new Dictionary<string, int> { { "ClawTrackSingle", Scenes.ClawPrice }, { "ClawTrackTriple", 3 * Scenes.ClawPrice }, { "ClawTrackTurn", Scenes.ClawTurnPrice } };
            Dictionary<string, int> train = new Dictionary<string, int> { { "TrainTrackSingle", Scenes.TrainTrackPrice }, { "TrainTrackTurn", Scenes.TrainTrackTurnPrice } };
            string[] tabs = { "MineCarts", "Trucks", "ClawTrains", "Trains" };
            string[] tools = { "MinecartSingle", "TruckTrackSingle", "ClawTrackSingle", "TrainTrackSingle" };
            Dictionary<string, int>[] pieces = { mine, road, claw, train };
            string[] turns = { "MineTrackTurn", "TruckTrackTurn", "ClawTrackTurn", "TrainTrackTurn" };
            for (int i = 0; i < 4; i++)
            {
                money = Money;
                float z = 20.5f + 20f * i;
                // The train's turn is wider: its drag goes further.
                float far = i < 3 ? 1f : 3f;
                Tool(tabs[i], tools[i]);
                PlaceAt(0.5f, z);
                MouseAt(0.5f + 9f * far, 0f, z + 12f * far);
                Host.Run(2);
                int shown = Drag._cursorSetter._attemptBuildingCost;
                Press("Mouse 1");
                Host.Run(1);
                Assert.Single(Placed(turns[i]));
                Assert.True(PiecesCost(pieces[i]) > pieces[i][turns[i]]);
                Assert.Equal(money - PiecesCost(pieces[i]), Money);
                Assert.Equal(shown, PiecesCost(pieces[i]));
                // Every piece links to the next: only the run's two ends are open.
                int open = 0;
                foreach (string type in pieces[i].Keys)
                {
                    foreach (GameObject piece in Placed(type))
                    {
                        open += OpenEnds(piece);
                    }
                }
                Assert.Equal(2, open);
            }

            // A right click cancels a drag: nothing is built or charged.
            money = Money;
            int mineSingles = Placed("MineTrackSingle").Count;
            Tool("MineCarts", "MinecartSingle");
            PlaceAt(30.5f, 20.5f);
            MouseAt(30.5f, 0f, 28.5f);
            Press("Mouse 2");
            Host.Run(1);
            Assert.Equal(mineSingles, Placed("MineTrackSingle").Count);
            Assert.Equal(money, Money);
            Assert.DoesNotContain(Host.Errors, e => e.Contains("Exception"));
        }

        // The ends of a track piece that link to no other piece.
        private static int OpenEnds(GameObject piece)
        {
            Track track = piece.GetComponent<Track>();
            if (track != null)
            {
                return (track._forwardTrack == null ? 1 : 0) + (track._backTrack == null ? 1 : 0);
            }
            ClawTrack claw = piece.GetComponent<ClawTrack>();
            return (claw._forwardTrack == null ? 1 : 0) + (claw._backTrack == null ? 1 : 0);
        }

        // The pipe pieces in the scene, by where they lie.
        private static Dictionary<Vector3, string> Pipes()
        {
            Dictionary<Vector3, string> pipes = new Dictionary<Vector3, string>();
            foreach (WaterPipe pipe in Object.FindObjectsOfType<WaterPipe>())
            {
                if (pipe.transform.parent == null)
                {
                    pipes[pipe.transform.position] = pipe.GetComponent<SaveGameObject>()._saveGameType;
                }
            }
            return pipes;
        }

        [Fact]
        public void DraggedWaterPipesLieAlongTheDragCarryTheReservoirsWaterAndAreRefusedAcrossAPipeOrUnpaid()
        {
            // A colony with a water reservoir, its outlet to the north.
            GameHost.Start();
            GameHost.WriteSave("Level_Craters", "Water", "WaterReservoir~10.5~-0.5~0.5~0~0~0~1", GameHost.ReadSave("Level_Craters", "")[0]);
            GameHost.LoadColony("Level_Craters", "Water");
            Camera.main.GetComponent<Upgrades>()._unlockedWaterworks = true;

            // A run north from the reservoir, then an L from its end: the pieces lie on the drag up
            // to the mouse's cell, each charged, and the water reaches them all.
            int money = Money;
            Tool("Utilities", "StraightPipe");
            DragRun(10.5f, 1.5f, 10.5f, 6.5f);
            DragRun(10.5f, 7.5f, 15.5f, 10.5f);
            Host.Run(20);
            Dictionary<Vector3, string> pipes = Pipes();
            Assert.Equal(new[] { "WaterPipeSingle", "WaterPipeTriple", "WaterPipeSingle", "WaterPipeSingle", "WaterPipeSingle", "WaterPipeSingle", "WaterPipeTurn", "WaterPipeTriple", "WaterPipeSingle" }, new[]
            {
                pipes[new Vector3(10.5f, -0.5f, 1.5f)], pipes[new Vector3(10.5f, -0.5f, 3.5f)], pipes[new Vector3(10.5f, -0.5f, 5.5f)], pipes[new Vector3(10.5f, -0.5f, 6.5f)],
                pipes[new Vector3(10.5f, -0.5f, 7.5f)], pipes[new Vector3(10.5f, -0.5f, 8.5f)], pipes[new Vector3(10.5f, -0.5f, 10.5f)], pipes[new Vector3(13.5f, -0.5f, 10.5f)], pipes[new Vector3(15.5f, -0.5f, 10.5f)]
            });
            Assert.Equal(9, pipes.Count);
            Assert.Equal(money - 13 * Scenes.PipePrice, Money);
            foreach (WaterPipe pipe in Object.FindObjectsOfType<WaterPipe>())
            {
                Assert.True(pipe._connectedWaterSupply || pipe._immediateConnectWaterSupply);
            }

            // The tool goes on along the L's last leg; turned, it lays north again. A run across
            // the L is refused and costs nothing.
            money = Money;
            Host.SetAxis("RotateObject", 1f);
            Host.Run(1);
            Host.SetAxis("RotateObject", 0f);
            DragRun(13.5f, 8.5f, 13.5f, 12.5f);
            Assert.Equal(9, Pipes().Count);
            Assert.Equal(money, Money);

            // A run the player can't pay for is refused, though its first piece is affordable;
            // with less than that, the tool only shows the error.
            Camera.main.GetComponent<PlayerMoney>()._money = 50;
            PlaceAt(20.5f, 0.5f);
            MouseAt(20.5f, 0f, 8.5f);
            Assert.True(Hint("Insufficient funds.").activeSelf);
            Press("Mouse 1");
            Assert.Equal(9, Pipes().Count);
            Assert.Equal(50, Money);
            Camera.main.GetComponent<PlayerMoney>()._money = 20;
            MouseAt(22.5f, 0f, 0.5f);
            Assert.True(Hint("Insufficient funds.").activeSelf);
            Assert.DoesNotContain(Host.Errors, error => error.Contains("Exception"));
        }

        // Turned to lay east, a run fills every cell up to the mouse's, as a run north does.
        [Fact]
        public void DraggedPipeRunEastReachesTheMouse()
        {
            StartLevel();
            Camera.main.GetComponent<Upgrades>()._unlockedWaterworks = true;
            Tool("Utilities", "StraightPipe");
            Host.SetAxis("RotateObject", 1f);
            Host.Run(1);
            Host.SetAxis("RotateObject", 0f);
            DragRun(20.5f, 0.5f, 25.5f, 0.5f);
            Dictionary<Vector3, string> pipes = Pipes();
            Assert.Equal(new[] { "WaterPipeSingle", "WaterPipeTriple", "WaterPipeSingle", "WaterPipeSingle" }, new[]
            {
                pipes[new Vector3(20.5f, -0.5f, 0.5f)], pipes[new Vector3(22.5f, -0.5f, 0.5f)], pipes[new Vector3(24.5f, -0.5f, 0.5f)], pipes[new Vector3(25.5f, -0.5f, 0.5f)]
            });
            Assert.Equal(4, pipes.Count);
        }

        [Fact]
        public void FactoryIsBuiltByTwoClicksViewedInsideGivenADoorAndDemolished()
        {
            StartLevel();
            Camera.main.GetComponent<Upgrades>()._unlockedRefinerFactory = true;
            int money = Money;

            FactoryBuilding factory = BuildFactory();
            Assert.NotNull(factory);
            Assert.Equal(money - 30 * Scenes.FactoryFloorPrice, Money);
            // Each wall tile holds one piece per row inside and outside, all taken from the pools.
            int rows = Drag._desiredBuildingHeight;
            Assert.Equal(6 * rows, factory._northWallInterior.childCount);
            Assert.Equal(6 * rows, factory._southWallInterior.childCount);
            Assert.Equal(5 * rows, factory._eastWallInterior.childCount);
            Assert.Equal(5 * rows, factory._westWallInterior.childCount);
            Assert.Equal(22 * rows, factory._exterior.childCount);
            Assert.Equal(30, factory._floor.childCount);
            Assert.Equal(30, factory._ceilingParent.childCount);
            Assert.Equal(26, factory._pavement.childCount);

            // Tab shows every factory's interior while it is held.
            InputScript.Run("key", "Tab down");
            Host.Run(2);
            Assert.True(factory._renderingInterior);
            InputScript.Run("key", "Tab up");
            Host.Run(2);
            Assert.False(factory._renderingInterior);

            // Selected, the factory takes a door in its south wall: both faces of the opening.
            Press("Mouse 2");
            PlaceAt(-24f, -4.5f);
            Assert.Same(factory.GetComponent<PlayerSelectionAndHover>(), Drag._currentlySelectedFactoryObject);
            Assert.True(Host.Find("Factory Panel").activeSelf);
            money = Money;
            Tool("Buildings", "Door");
            MouseAt(-24f, 1.5f, -9f);
            Press("Mouse 1");
            Assert.True(factory._hasDoor);
            Assert.Equal(money - Scenes.DoorPrice, Money);
            Assert.Equal(2, DoorFaces());
            // The spot is taken now: a second door there is refused and costs nothing.
            Host.Run(1);
            Assert.True(Hint("Can't build here.").activeSelf);
            Press("Mouse 1");
            Assert.Equal(money - Scenes.DoorPrice, Money);
            Assert.Equal(2, DoorFaces());

            // Demolished from its open panel, it refunds its floor and is gone, and nothing fails
            // (the building logs its "A" as it goes).
            money = Money;
            int errors = Host.Errors.Count;
            InputScript.Run("click", "FactoryDemolish");
            InputScript.Run("click", "FactoryDemolishYes");
            Host.Run(2);
            Assert.Empty(Object.FindObjectsOfType<FactoryBuilding>());
            Assert.Equal(money + 30 * Scenes.FactoryFloorPrice, Money);
            Assert.Equal(new[] { "A" }, new List<string>(Host.Errors).GetRange(errors, Host.Errors.Count - errors));

            // Building near the map's top edge (z = 250) shows the seven edge pieces nearest the
            // ghost, and none once it is back inside. The keys take the camera there, three times
            // as fast with the modifier.
            Host.SetAxis("Modifier", 1f);
            Host.SetAxis("Vertical", 1f);
            Host.Run(130);
            Host.SetAxis("Vertical", 0f);
            Host.SetAxis("Modifier", 0f);
            // The camera glides to a stop.
            Host.Run(100);
            Tool("Storage", "Container1x1");
            MouseAt(0.5f, 0f, 248.5f);
            List<Vector3> shown = EdgeShown();
            Assert.Equal(7, shown.Count);
            foreach (Vector3 piece in shown)
            {
                Assert.Equal(250f, piece.z);
                Assert.True(Mathf.Abs(piece.x) <= 30f);
            }
            MouseAt(0.5f, 0f, 240.5f);
            Assert.Empty(EdgeShown());
            // Past the edge there is no ground to build on.
            PlaceAt(0.5f, 251.5f);
            Assert.Empty(Placed("ContainerSmall").FindAll(container => container.transform.position.z > 250f));
        }

        private static int DoorFaces()
        {
            int doorFaces = 0;
            foreach (WallTag wall in Object.FindObjectsOfType<WallTag>())
            {
                if (wall._isDoor)
                {
                    doorFaces++;
                }
            }
            return doorFaces;
        }

        // Where the map edge pieces that show are.
        private static List<Vector3> EdgeShown()
        {
            List<Vector3> shown = new List<Vector3>();
            foreach (Transform piece in Host.Find("Map Edge Display").transform)
            {
                if (piece.gameObject.activeSelf)
                {
                    shown.Add(piece.position);
                }
            }
            return shown;
        }
    }
}
