using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Mine carts, claw trains, trucks and big trains, on tracks laid with the drag tools in
    // a new colony, driven through the panel that a click on the track opens.
    public class VehicleTests
    {
        // A colony of Level_Craters with the records given (as the game saves what a player built)
        // besides the new colony's; what is logged from here on is the vehicles' own.
        private static void LoadLevel(params string[] records)
        {
            GameHost.Start();
            List<string> save = new List<string>(records);
            save.Add(GameHost.ReadSave("Level_Craters", "")[0]);
            GameHost.WriteSave("Level_Craters", "Vehicles", save.ToArray());
            GameHost.LoadColony("Level_Craters", "Vehicles");
            Host.Errors.Clear();
        }

        // A factory a player built, from one corner tile to the other, and an unload station in it
        // holding a crate of Iron that a conveyor brought, as the game saves them.
        private static string[] FactoryWithACrate(float x0, float z0, float x1, float z1, float stationX, float stationZ)
        {
            return new string[]
            {
                "Factory~" + x0 + "~0~" + z0 + "~" + x1 + "~0~" + z1 + "~3~701", "WAIT",
                "UnloadStation~" + stationX + "~-0.5~" + stationZ + "~0~0~0~1~True~Iron~none~False~0~False~702"
            };
        }

        private static int Money()
        {
            return Camera.main.GetComponent<PlayerMoney>()._money;
        }

        // A drag tool, chosen from its tab, at a build level (1 to 3, as its height buttons set it
        // once the tab is open), laid from one point of the ground to another, up or down first
        // and round a corner when both coordinates differ; then put down with a right click.
        private static void Lay(string tool, float x0, float z0, float x1, float z1, int height = 1)
        {
            BuildingTests.Tool(BuildingTests.TabOf(tool), tool);
            InputScript.Run("click", "Height" + height);
            BuildingTests.DragRun(x0, z0, x1, z1);
            BuildingTests.Press("Mouse 2");
        }

        // The line of linked pieces that holds the given one, from one end to the other (a piece
        // may be joined at either of its ends, so a forward link can lead back along the line).
        private static List<Track> Line(Track piece)
        {
            Track previous = null;
            Track track = piece;
            for (Track next = Next(track, null); next != null; next = Next(track, previous))
            {
                previous = track;
                track = next;
            }
            List<Track> line = new List<Track>();
            for (previous = null; track != null && line.Count < 1000; )
            {
                line.Add(track);
                Track next = Next(track, previous);
                previous = track;
                track = next;
            }
            return line;
        }

        // The neighbour of a piece other than the one it was reached from.
        private static Track Next(Track track, Track from)
        {
            if (track._forwardTrack != null && track._forwardTrack != from)
            {
                return track._forwardTrack;
            }
            return track._backTrack != from ? track._backTrack : null;
        }

        // A click on the point (x, y, z) where a track lies.
        private static void ClickAt(float x, float y, float z)
        {
            BuildingTests.MouseAt(x, y, z);
            BuildingTests.Press("Mouse 1");
        }

        [Fact]
        public void MineCartsRunTheLaidLineStopReverseAndAreSoldBack()
        {
            LoadLevel();
            // A mine track dragged up and round a corner: every piece links to the next.
            Lay("MinecartSingle", 0.5f, 20.5f, 9.5f, 32.5f);
            List<Track> line = Line(BuildingTests.Placed("MineTrackTurn")[0].GetComponent<Track>());
            Assert.Equal(BuildingTests.Placed("MineTrackSingle").Count + BuildingTests.Placed("MineTrackTriple").Count + 1, line.Count);
            int money = Money();

            // A click on the track opens the mine cart panel; two carts are bought onto it.
            ClickAt(0.5f, 0f, 24.5f);
            Assert.True(Host.Find("Mine Cart Menu").activeSelf);
            InputScript.Run("click", "AddMineCart");
            InputScript.Run("click", "AddMineCart");
            Host.Step();
            Assert.Equal(money - 2 * Scenes.MineCartPrice, Money());
            List<Train> carts = new List<Train>(Object.FindObjectsOfType<Train>());
            Assert.Equal(2, carts.Count);

            // The run switch starts them: they run the line to its far end and back.
            InputScript.Run("click", "MineCartRun OnMouseDownBehave");
            Assert.True(GameHost.RunUntil(() => carts.Exists(c => c._currentTrack == line[line.Count - 1]), 3000));
            Assert.True(GameHost.RunUntil(() => carts.Exists(c => c._currentTrack == line[0]), 3000));

            // The run switch stops them where they are; the reverse switch turns them round.
            InputScript.Run("click", "MineCartRun OnMouseDownBehave");
            Host.Step();
            Vector3 stopped = carts[0].transform.position;
            Host.Run(50);
            Assert.True(carts.TrueForAll(c => c._playerForceStop));
            Assert.Equal(stopped, carts[0].transform.position);
            bool forward = carts[0]._movingForward;
            InputScript.Run("click", "MineCartReverse OnMouseDownBehave");
            InputScript.Run("click", "MineCartRun OnMouseDownBehave");
            Host.Run(50);
            Assert.True(carts.TrueForAll(c => c._movingForward != forward));
            Assert.NotEqual(stopped, carts[0].transform.position);

            // Sold back: gone from every piece at once, refunded as they are destroyed.
            InputScript.Run("click", "RemoveMineCart");
            Host.Step();
            InputScript.Run("click", "RemoveMineCart");
            foreach (Track piece in line)
            {
                Assert.Empty(piece.GetComponent<TrackIDHolder>()._containedTrains);
            }
            Host.Step();
            Assert.True(carts.TrueForAll(c => c == null));
            Assert.Equal(money, Money());
            Assert.DoesNotContain(Host.Errors, e => e.Contains("Exception"));
        }

        [Fact]
        public void ClawTrainCarriesACrateFromPickupToPutdownAndIsSoldBack()
        {
            // In the colony's factory, an unload station holding a crate to take from; a load station
            // to put on built beside it (the tool's first click selects the factory); a claw track
            // dragged over both at the second build level.
            LoadLevel(FactoryWithACrate(-31.5f, -10.5f, -16.5f, 1.5f, -25.5f, -7.5f));
            Upgrades upgrades = Camera.main.GetComponent<Upgrades>();
            upgrades._unlockedConveyor = true;
            upgrades._unlockedClawTrain = true;
            BuildingTests.Tool("Transport", "ConveyorLoadingStation");
            BuildingTests.PlaceAt(-24f, -4.5f);
            BuildingTests.DragRun(-25.5f, -2.5f, -25.5f, -2.5f);
            BuildingTests.Press("Mouse 2");
            ConveyorUnloadingStation pick = BuildingTests.Placed("UnloadStation")[0].GetComponent<ConveyorUnloadingStation>();
            Box crate = pick._myBox;
            ConveyorUnloadingStation put = BuildingTests.Placed("LoadStation")[0].GetComponent<ConveyorUnloadingStation>();
            Lay("ClawTrackSingle", -25.5f, -9.5f, -25.5f, 0.5f, 2);
            Assert.NotNull(pick._myClawTrack);
            Assert.NotNull(put._myClawTrack);
            // The claw station tools build a pickup station above the unload station and a
            // putdown station above the load station, each charged its price.
            int before = Money();
            BuildingTests.Tool("ClawTrains", "ClawTrackPickUp");
            BuildingTests.PlaceAt(-25.5f, -7.5f);
            BuildingTests.Tool("ClawTrains", "ClawTrackPutDown");
            BuildingTests.PlaceAt(-25.5f, -2.5f);
            BuildingTests.Press("Mouse 2");
            Assert.Equal(before - 2 * Scenes.ClawStationPrice, Money());
            int money = Money();

            // A click on the claw track opens its panel; a claw train is bought and started.
            ClickAt(-25.5f, 3.5f, -5.5f);
            Assert.True(Host.Find("Claw Train Menu").activeSelf);
            InputScript.Run("click", "AddClawTrain");
            Host.Step();
            ClawTrain train = Object.FindObjectsOfType<ClawTrain>()[0];
            Assert.Equal(money - Scenes.ClawTrainPrice, Money());
            InputScript.Run("click", "ClawTrainRun OnMouseDownBehave");
            Assert.True(GameHost.RunUntil(() => train._myBox == crate, 600));
            Assert.Null(pick._myBox);
            Assert.True(GameHost.RunUntil(() => put._myBox == crate, 600));
            Assert.Null(train._myBox);

            // Stopped by the run switch, it holds its place; sold back, it is refunded.
            InputScript.Run("click", "ClawTrainRun OnMouseDownBehave");
            Host.Step();
            Vector3 stopped = train.transform.position;
            Host.Run(50);
            Assert.Equal(stopped, train.transform.position);
            InputScript.Run("click", "RemoveClawTrain");
            Host.Step();
            Assert.True(train == null);
            Assert.Equal(money, Money());
            Assert.DoesNotContain(Host.Errors, e => e.Contains("Exception"));
        }

        // A building placed with its tool, from its tab, then the tool put away.
        private static GameObject Build(string tab, string tool, string saveType, float x, float z)
        {
            List<GameObject> before = BuildingTests.Placed(saveType);
            BuildingTests.Tool(tab, tool);
            BuildingTests.PlaceAt(x, z);
            string error = Camera.main.GetComponent<DragSelecter>()._cursorSetter._attemptBuildingErrorKey;
            BuildingTests.Press("Mouse 2");
            List<GameObject> placed = BuildingTests.Placed(saveType).FindAll(piece => !before.Contains(piece));
            Assert.True(placed.Count == 1, tool + ": " + error);
            return placed[0];
        }

        [Fact]
        public void TruckIsReleasedLoadedAtThePitStopAndSellsAtTheExit()
        {
            // North of the canyon, under its cliff, the colony's factory with a crate waiting at an
            // unload station.
            LoadLevel(FactoryWithACrate(-73.5f, 58.5f, -61.5f, 64.5f, -67.5f, 58.5f));
            Upgrades upgrades = Camera.main.GetComponent<Upgrades>();
            upgrades._unlockedClawTrain = true;
            // A bought arrival-rate tier: a truck every 5 seconds.
            upgrades._truckArrivalRate = 5f;
            // Along z through the canyon: a tunnel entrance out of its south cliff, a pit stop (its
            // entrance and bay, laid by its tool by its middle), a tunnel exit into the north
            // cliff, each charged its price; road dragged from the entrance to the pit stop.
            int money = Money();
            GameObject entrance = Build("Trucks", "TruckTunnelEntrance", "TruckTrackTunnelEntrance", -67.5f, 40.5f);
            BuildingTests.Tool("Trucks", "PitStop");
            BuildingTests.DragRun(-67.5f, 52.5f, -67.5f, 52.5f);
            BuildingTests.Press("Mouse 2");
            GameObject pitStop = BuildingTests.Placed("TruckPitStopStation")[0];
            Assert.Equal(51f, pitStop.transform.position.z);
            Build("Trucks", "TruckTunnelExit", "TruckTrackTunnelExit", -67.5f, 55.5f);
            Assert.Equal(money - 2 * Scenes.TunnelPrice - Scenes.PitStopPrice, Money());
            Lay("TruckTrackSingle", -67.5f, 43.5f, -67.5f, 47.5f);
            Assert.Equal(6, Line(entrance.GetComponent<Track>()).Count);
            // The pit stop's claw track runs on past the exit into the factory, dragged at the claw
            // level, over the unload station; a pickup station built over it with its tool, and the
            // pit stop's switch on to put down into the parked truck.
            // The claw track tool's first click in the factory selects it.
            ConveyorUnloadingStation pick = BuildingTests.Placed("UnloadStation")[0].GetComponent<ConveyorUnloadingStation>();
            Box crate = pick._myBox;
            BuildingTests.Tool("ClawTrains", "ClawTrackSingle");
            InputScript.Run("click", "Height2");
            BuildingTests.PlaceAt(-67.5f, 61.5f);
            BuildingTests.DragRun(-67.5f, 54.5f, -67.5f, 59.5f);
            BuildingTests.Press("Mouse 2");
            money = Money();
            BuildingTests.Tool("ClawTrains", "ClawTrackPickUp");
            BuildingTests.PlaceAt(-67.5f, 58.5f);
            BuildingTests.Press("Mouse 2");
            Assert.Equal(money - Scenes.ClawStationPrice, Money());
            TruckTrack bay = pitStop.GetComponent<TruckTrack>()._myLoadStation;
            ClickAt(-67.5f, 2f, 52f);
            Assert.True(Host.Find("PitStopPutdown Panel").activeSelf);
            InputScript.Run("click", "PitStopPutdownOn OnMouseDownBehave");
            Assert.True(bay._currentClawTrackTrack.GetComponent<ClawTrackCollection>()._containedTracks[0].GetAnyPutdownStationOn());
            InputScript.Run("click", "PitStopPutdownClose");
            ClickAt(-67.5f, 3.5f, 56.5f);
            Assert.True(Host.Find("Claw Train Menu").activeSelf);
            InputScript.Run("click", "AddClawTrain");
            InputScript.Run("click", "ClawTrainRun OnMouseDownBehave");

            // Released once an exit and a free pit stop are reachable, it parks in the bay.
            Assert.True(GameHost.RunUntil(() => bay._currentlyOccupyingTruck != null, 600));
            Truck truck = bay._currentlyOccupyingTruck;
            Assert.Equal(3, entrance.GetComponent<TruckTunnelEntrance>()._availableTrucks.Count);
            ConveyorUnloadingStation slot = truck._myLoadStations[0];
            // The pit stop lists no types, so its slot takes every type.
            Assert.True(slot._acceptedResourceDict.ContainsKey("Gold Fuel"));

            money = Money();
            PowerConsumerManager power = Camera.main.GetComponent<PowerConsumerManager>();
            int sold = power._currentMonthCratesSold;
            int revenue = power._currentMonthRevenue;
            Assert.True(GameHost.RunUntil(() => slot._myBox == crate, 1500));
            // Full, it leaves and sells its crate at the exit, then waits in the entrance's pool.
            Assert.True(GameHost.RunUntil(() => !truck.gameObject.activeSelf, 600));
            Assert.Null(slot._myBox);
            Assert.True(Money() > money);
            Assert.Equal(Money() - money, power._currentMonthRevenue - revenue);
            Assert.Equal(sold + Camera.main.GetComponent<MarketSaturation>().GetWeightMultInt("Iron"), power._currentMonthCratesSold);
            Assert.Null(bay._currentlyOccupyingTruck);
            Assert.DoesNotContain(Host.Errors, e => e.Contains("Exception"));
        }

        // What the market has taken of an item type: its saturation rises by each crate sold.
        private static int Sold(string itemType)
        {
            foreach (int saturation in Camera.main.GetComponent<MarketSaturation>()._dictOfItemTypeSaturations[itemType].Values)
            {
                return saturation;
            }
            return 0;
        }

        [Fact]
        public void BigTrainIsReleasedTakesNoMoreThanTheSiloHoldsAndIsSoldAtTheExit()
        {
            // A colony with a big container of coal.
            LoadLevel("ContainerBig~-64~-0.5~52~0~0~0~1~Coal~52~False~False~0~beginAcceptedTypes~endAcceptedTypes");
            BasicContainerStandalone coal = BuildingTests.Placed("ContainerBig")[0].GetComponent<BasicContainerStandalone>();
            Upgrades upgrades = Camera.main.GetComponent<Upgrades>();
            // The research tree asks 15 Gold Ore researched for the train: a mining rig on the
            // map's gold deposit feeds a research dome by a tube, a power station powers both.
            float x = Scenes.GoldOreDeposit.x, z = Scenes.GoldOreDeposit.z;
            Build("Utilities", "PowerStation", "PowerStation", x - 4f, z + 1f);
            Build("Production", "MiningRig", "MiningRig", x, z);
            ResearchDome dome = Build("Buildings", "ResearchBay", "ResearchDome", x, z + 2f).GetComponent<ResearchDome>();
            Build("Storage", "TransferTubeD2D", "TransferTubeD2D", x, z + 1f);
            Host.FrameTime = 1f;
            Assert.True(GameHost.RunUntil(() => dome.GetResearchCount() == 15, 1500));
            Host.FrameTime = 0.02f;
            // The dome's points are claimed from its panel and spent on the train's unlock.
            ClickAt(x, 1f, z + 2f);
            Assert.True(Host.Find("ResearchBayPanel").activeSelf);
            InputScript.Run("click", "ResearchClaim");
            InputScript.Run("click", "Unlock_TrainTrackSingle");
            InputScript.Run("click", "UnlockResearch");
            Host.Step();
            Assert.True(upgrades._unlockedTrain);
            // A bought arrival-rate tier: a train every 2 seconds.
            upgrades._trainArrivalRate = 2f;
            // Through the canyon, a tunnel entrance and exit in its cliffs with train track dragged
            // between them, each built with its tool.
            int money = Money();
            GameObject entrance = Build("Trains", "TrainTunnelEntrance", "TrainTrackTunnelEntrance", -67.5f, 40.5f);
            Build("Trains", "TrainTunnelExit", "TrainTrackTunnelExit", -67.5f, 55.5f);
            Assert.Equal(money - 2 * Scenes.TunnelPrice, Money());
            money = Money();
            Lay("TrainTrackSingle", -67.5f, 43.5f, -67.5f, 53f);
            List<Track> line = Line(entrance.GetComponent<Track>());
            Assert.Equal(6, line.Count);
            Assert.Equal(money - 4 * Scenes.TrainTrackPrice, Money());
            // Beside the second piece laid, a silo built with its tool; a transfer tube from the
            // container fills it until the container and the silo are even, and its panel turns it
            // off: the silo holds less than two cars take.
            money = Money();
            Vector3 beside = line[2].transform.position + new Vector3(3f, 0f, 0f);
            BasicContainerStandalone store = Build("Trains", "TrainSilo", "TrainSilo", beside.x, beside.z).GetComponent<BasicContainerStandalone>();
            Assert.Equal(money - Scenes.TrainSiloPrice, Money());
            Build("Storage", "TransferTubeD2D", "TransferTubeD2D", beside.x, beside.z + 1f);
            Assert.True(GameHost.RunUntil(() => store._ItemAmount > 0 && store._ItemAmount == coal._ItemAmount, 300));
            ClickAt(beside.x, 0f, beside.z + 1f);
            Assert.True(Host.Find("Tube Panel").activeSelf);
            InputScript.Run("click", "TubeOff OnMouseDownBehave");
            int held = store._ItemAmount;
            Assert.Equal("Coal", store._singleItemType);
            Assert.InRange(held, 21, 39);
            // A power station beside the entrance, built with its tool, lets it release trains.
            money = Money();
            Build("Utilities", "PowerStation", "PowerStation", -71.5f, 40.5f);
            Assert.Equal(money - Scenes.PowerStationPrice, Money());
            Host.Run(3);
            BigTrainTunnelEntrance tunnel = entrance.GetComponent<BigTrainTunnelEntrance>();
            Assert.True(tunnel._myWire.DetermineConnectionActive());

            int sold = Sold("Coal");
            Assert.True(GameHost.RunUntil(() => tunnel._myTrain != null && tunnel._myTrain.gameObject.activeSelf, 600));
            BigTrain engine = tunnel._myTrain;
            Assert.True(engine.BigTrainLength() >= 3);
            // The cars stop at the silo's tube and empty it, and no further.
            Assert.True(GameHost.RunUntil(() => store._ItemAmount < held, 1500));
            // At the exit the cars are sold and go back to the entrance.
            Assert.True(GameHost.RunUntil(() => !engine.gameObject.activeSelf && tunnel._trainFullyArrived, 3000));
            Assert.Equal(0, store._ItemAmount);
            Assert.Equal(sold + held, Sold("Coal"));
            Assert.Equal(held, coal._ItemAmount);
            Assert.DoesNotContain(Host.Errors, e => e.Contains("Exception"));
        }
    }
}
