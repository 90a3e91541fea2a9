using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J22-J24: mine carts, claw trains, trucks and big trains, on tracks laid with the drag tools in
    // a new colony, driven through the panel that a click on the track opens.
    public class VehicleTests
    {
        // A fresh colony of Level_Craters; what is logged from here on is the vehicles' own.
        private static void LoadLevel()
        {
            GameHost.Start();
            GameHost.LoadColony("Level_Craters", "Vehicles");
            Host.Errors.Clear();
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

        // A crate of itemType, as a conveyor brings one.
        private static Box Crate(string itemType)
        {
            Box crate = Object.Instantiate(Scenes.VehicleLoader()._boxPrefab).GetComponent<Box>();
            crate._itemType = itemType;
            crate._hasItem = true;
            crate.gameObject.SetActive(true);
            return crate;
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
            LoadLevel();
            Upgrades upgrades = Camera.main.GetComponent<Upgrades>();
            upgrades._unlockedRefinerFactory = true;
            upgrades._unlockedConveyor = true;
            upgrades._unlockedClawTrain = true;
            // In a factory, an unload station to take from and a load station to put on; a claw
            // track dragged over both at the second build level.
            BuildingTests.BuildFactory();
            BuildingTests.Tool("Transport", "ConveyorUnloadingStation");
            BuildingTests.PlaceAt(-24f, -4.5f);
            BuildingTests.DragRun(-25.5f, -7.5f, -25.5f, -7.5f);
            BuildingTests.Tool("Transport", "ConveyorLoadingStation");
            BuildingTests.DragRun(-25.5f, -2.5f, -25.5f, -2.5f);
            BuildingTests.Press("Mouse 2");
            ConveyorUnloadingStation pick = BuildingTests.Placed("UnloadStation")[0].GetComponent<ConveyorUnloadingStation>();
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
            Box crate = Crate("Iron");
            pick.PlaceBoxOn(crate);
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

        // A piece where its tool doesn't build it (a station outside a factory), as a save places
        // it: its prefab at the pose, then activated.
        private static GameObject Place(GameObject prefab, float x, float y, float z)
        {
            return Scenes.VehiclePlace(prefab, new Vector3(x, y, z), 0f);
        }

        // A building placed with its tool, from its tab, then the tool put away.
        private static GameObject Build(string tab, string tool, string saveType, float x, float z)
        {
            BuildingTests.Tool(tab, tool);
            BuildingTests.PlaceAt(x, z);
            string error = Camera.main.GetComponent<DragSelecter>()._cursorSetter._attemptBuildingErrorKey;
            BuildingTests.Press("Mouse 2");
            Assert.True(BuildingTests.Placed(saveType).Count == 1, tool + ": " + error);
            return BuildingTests.Placed(saveType)[0];
        }

        [Fact]
        public void TruckIsReleasedLoadedAtThePitStopAndSellsAtTheExit()
        {
            LoadLevel();
            SceneLoader loader = Scenes.VehicleLoader();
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
            // The pit stop's claw track runs on past the exit, dragged at the claw level, over an
            // unload station where a crate waits; a pickup station built over it with its tool,
            // and the pit stop's switch on to put down into the parked truck.
            ConveyorUnloadingStation pick = Place(loader._unloadstationPrefab, -67.5f, -0.5f, 58.5f).GetComponent<ConveyorUnloadingStation>();
            Lay("ClawTrackSingle", -67.5f, 54.5f, -67.5f, 59.5f, 2);
            money = Money();
            BuildingTests.Tool("ClawTrains", "ClawTrackPickUp");
            BuildingTests.PlaceAt(-67.5f, 58.5f);
            BuildingTests.Press("Mouse 2");
            Assert.Equal(money - Scenes.ClawStationPrice, Money());
            Box crate = Crate("Iron");
            pick.PlaceBoxOn(crate);
            TruckTrack bay = pitStop.GetComponent<TruckTrack>()._myLoadStation;
            bay._currentClawTrackTrack.GetComponent<ClawTrackCollection>().SetOnOffTruckStop(true);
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
            LoadLevel();
            SceneLoader loader = Scenes.VehicleLoader();
            Upgrades upgrades = Camera.main.GetComponent<Upgrades>();
            upgrades._unlockedTrain = true;
            // A bought arrival-rate tier: a train every 2 seconds.
            upgrades._trainArrivalRate = 2f;
            // Through the canyon, a tunnel entrance and exit in its cliffs with train track dragged
            // between them; a power station beside the entrance, each built with its tool.
            int money = Money();
            GameObject entrance = Build("Trains", "TrainTunnelEntrance", "TrainTrackTunnelEntrance", -67.5f, 40.5f);
            Build("Trains", "TrainTunnelExit", "TrainTrackTunnelExit", -67.5f, 55.5f);
            Build("Utilities", "PowerStation", "PowerStation", -71.5f, 40.5f);
            Assert.Equal(money - 2 * Scenes.TunnelPrice - Scenes.PowerStationPrice, Money());
            money = Money();
            Lay("TrainTrackSingle", -67.5f, 43.5f, -67.5f, 53f);
            List<Track> line = Line(entrance.GetComponent<Track>());
            Assert.Equal(6, line.Count);
            Assert.Equal(money - 4 * Scenes.TrainTrackPrice, Money());
            // Beside the second piece laid, a silo built with its tool holds 26 coal (as a tube
            // fills it): less than two cars take.
            money = Money();
            Vector3 beside = line[2].transform.position + new Vector3(3f, 0f, 0f);
            BasicContainerStandalone store = Build("Trains", "TrainSilo", "TrainSilo", beside.x, beside.z).GetComponent<BasicContainerStandalone>();
            Assert.Equal(money - Scenes.TrainSiloPrice, Money());
            store._singleItemType = "Coal";
            store._ItemAmount = 26;
            Host.Run(3);
            BigTrainTunnelEntrance tunnel = entrance.GetComponent<BigTrainTunnelEntrance>();
            Assert.True(tunnel._myWire.DetermineConnectionActive());

            int sold = Sold("Coal");
            Assert.True(GameHost.RunUntil(() => tunnel._myTrain != null && tunnel._myTrain.gameObject.activeSelf, 600));
            BigTrain engine = tunnel._myTrain;
            Assert.True(engine.BigTrainLength() >= 3);
            // The cars stop at the silo's tube and empty it, and no further.
            Assert.True(GameHost.RunUntil(() => store._ItemAmount < 26, 1500));
            // At the exit the cars are sold and go back to the entrance.
            Assert.True(GameHost.RunUntil(() => !engine.gameObject.activeSelf && tunnel._trainFullyArrived, 3000));
            Assert.Equal(0, store._ItemAmount);
            Assert.Equal(sold + 26, Sold("Coal"));
            Assert.DoesNotContain(Host.Errors, e => e.Contains("Exception"));
        }
    }
}
