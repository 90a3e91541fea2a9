using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J22-J24: mine carts, claw trains, trucks and big trains, on track networks placed in a loaded
    // level as a save's pieces are loaded (Scenes.Vehicles.cs), driven through their panels.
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

        // A station as a save loads it, and a crate of itemType on it as a conveyor brings one.
        private static ConveyorUnloadingStation PlaceStation(GameObject prefab, Vector3 position)
        {
            return Scenes.VehiclePlace(prefab, position, 0f).GetComponent<ConveyorUnloadingStation>();
        }

        private static Box Crate(string itemType)
        {
            Box crate = Object.Instantiate(Scenes.VehicleLoader()._boxPrefab).GetComponent<Box>();
            crate._itemType = itemType;
            crate._hasItem = true;
            crate.gameObject.SetActive(true);
            return crate;
        }

        // A container as a save loads it (SceneLoader.2.cs, "ContainerSmall"), holding amount of
        // itemType.
        private static BasicContainerStandalone PlaceContainer(GameObject prefab, Vector3 position, string itemType, int amount)
        {
            GameObject container = Object.Instantiate(prefab, position, Quaternion.identity);
            BasicContainerStandalone store = container.GetComponent<BasicContainerStandalone>();
            store._playerMade = false;
            store._singleItemType = itemType;
            store._itemAmount = amount;
            container.SetActive(true);
            return store;
        }

        [Fact]
        public void MineCartIsBoughtLoadsUnloadsReversesStopsAndIsSoldBack()
        {
            LoadLevel();
            SceneLoader loader = Scenes.VehicleLoader();
            List<GameObject> line = Scenes.PlaceTrackLine(loader._mineTrackSinglePrefab, Vector3.zero, 4, 3f);
            // Beside the second piece a container of iron feeds the track through a tube; beside
            // the third a tube takes from the track into an empty container.
            BasicContainerStandalone source = PlaceContainer(loader._smallContainer, new Vector3(2f, 0f, 3f), "Iron", 4);
            Scenes.VehiclePlace(loader._transferTubeD2T, new Vector3(1f, 0f, 3f), -90f);
            BasicContainerStandalone target = PlaceContainer(loader._smallContainer, new Vector3(2f, 0f, 6f), "", 0);
            Scenes.VehiclePlace(loader._transferTubeT2D, new Vector3(1f, 0f, 6f), 90f);
            Host.Run(2);
            int money = Money();

            // Selecting a piece opens the mine cart panel; a cart is bought onto its middle.
            line[1].GetComponent<PlayerSelectionAndHover>().TurnOnSelection();
            InputScript.Run("click", "AddMineCart");
            Host.Step();
            Train cart = line[1].GetComponent<TrackIDHolder>().GetTrain();
            Assert.Equal(money - Scenes.MineCartPrice, Money());
            foreach (GameObject piece in line)
            {
                Assert.Single(piece.GetComponent<TrackIDHolder>()._containedTrains);
            }
            Assert.True(cart._playerForceStop);

            // The run switch starts it forward: it loads at the first tube and unloads at the next.
            InputScript.Run("click", "MineCartRun OnMouseDownBehave");
            Assert.True(GameHost.RunUntil(() => cart._myContainer._itemAmount == 4, 200));
            Assert.Equal(0, source._ItemAmount);
            Assert.True(GameHost.RunUntil(() => target._ItemAmount == 4, 1200));
            Assert.Equal(0, cart._myContainer._itemAmount);
            Assert.Same(line[2].GetComponent<Track>(), cart._currentTrack);

            // Past the unloading stop, the reverse switch turns it round.
            Assert.True(GameHost.RunUntil(() => !cart._transferStop, 600));
            float ahead = cart.transform.position.z;
            InputScript.Run("click", "MineCartReverse OnMouseDownBehave");
            Host.Run(50);
            Assert.False(cart._movingForward);
            Assert.True(cart.transform.position.z < ahead);

            InputScript.Run("click", "MineCartRun OnMouseDownBehave");
            Host.Step();
            Vector3 stopped = cart.transform.position;
            Host.Run(50);
            Assert.True(cart._playerForceStop);
            Assert.Equal(stopped, cart.transform.position);

            // Sold back: gone from every piece at once, refunded as it is destroyed.
            InputScript.Run("click", "RemoveMineCart");
            foreach (GameObject piece in line)
            {
                Assert.Empty(piece.GetComponent<TrackIDHolder>()._containedTrains);
            }
            Host.Step();
            Assert.True(cart == null);
            Assert.Equal(money, Money());
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ClawTrainCarriesACrateStopsBouncesAndIsSoldBack()
        {
            LoadLevel();
            SceneLoader loader = Scenes.VehicleLoader();
            List<GameObject> loop = Scenes.VehicleClawLoop(new Vector3(0f, 4f, 20f));
            ConveyorUnloadingStation pick = PlaceStation(loader._unloadstationPrefab, loop[0].transform.GetChild(6).position + Vector3.down * 4f);
            ConveyorUnloadingStation put = PlaceStation(loader._loadstationPrefab, loop[2].transform.GetChild(7).position + Vector3.down * 4f);
            Host.Run(3);
            Box crate = Crate("Iron");
            pick.PlaceBoxOn(crate);
            // The stations' saved switches: pickup at the first piece's back, putdown at the third's middle.
            loop[0].GetComponent<ClawTrack>().SetOnPickupStationAtPoint(loop[0].transform.GetChild(6).position, true);
            loop[2].GetComponent<ClawTrack>().SetOnPutdownStationAtPoint(loop[2].transform.GetChild(7).position, true);
            int money = Money();

            loop[3].GetComponent<PlayerSelectionAndHover>().TurnOnSelection();
            InputScript.Run("click", "AddClawTrain");
            Host.Step();
            ClawTrain train = loop[0].GetComponent<TrackIDHolder>().GetClawTrain();
            Assert.Equal(money - Scenes.ClawTrainPrice, Money());
            Assert.Single(loop[2].GetComponent<TrackIDHolder>()._containedTrains);

            InputScript.Run("click", "ClawTrainRun OnMouseDownBehave");
            Assert.True(GameHost.RunUntil(() => train._myBox == crate, 300));
            Assert.Null(pick._myBox);
            Assert.True(GameHost.RunUntil(() => put._myBox == crate, 600));
            Assert.Null(train._myBox);

            // Stopped by the run switch, it holds its place.
            InputScript.Run("click", "ClawTrainRun OnMouseDownBehave");
            Host.Step();
            Vector3 stopped = train.transform.position;
            Host.Run(50);
            Assert.Equal(stopped, train.transform.position);

            // A bounce station built at the next piece's middle point turns it round.
            ClawTrackBounceStation bounce = loop[3].GetComponent<ClawTrack>()._middleBounceStation;
            bounce.SetForwardRotation();
            bounce.gameObject.SetActive(true);
            bounce.SetForwardConcerned(true);
            bounce._neverAllow = true;
            bounce.SetOnValue(true);
            InputScript.Run("click", "ClawTrainRun OnMouseDownBehave");
            Assert.True(GameHost.RunUntil(() => !train._movingForward, 600));
            Assert.Same(loop[3].GetComponent<ClawTrack>(), train._currentTrack);

            // Sold back: gone from every piece at once, refunded as it is destroyed.
            InputScript.Run("click", "RemoveClawTrain");
            foreach (GameObject piece in loop)
            {
                Assert.Empty(piece.GetComponent<TrackIDHolder>()._containedTrains);
            }
            Host.Step();
            Assert.True(train == null);
            Assert.Equal(money, Money());
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TruckIsReleasedLoadedAtThePitStopAndSellsAtTheExit()
        {
            LoadLevel();
            SceneLoader loader = Scenes.VehicleLoader();
            // A bought arrival-rate tier: a truck every 5 seconds.
            Camera.main.GetComponent<Upgrades>()._truckArrivalRate = 5f;
            List<GameObject> road = Scenes.VehicleTruckRoad(new Vector3(0f, 0f, -6f));
            List<GameObject> loop = Scenes.VehicleClawLoopOverPitStop(road[2]);
            ConveyorUnloadingStation pick = PlaceStation(loader._unloadstationPrefab, loop[2].transform.GetChild(6).position + Vector3.down * 4f);
            Host.Run(3);
            pick.PlaceBoxOn(Crate("Iron"));
            loop[2].GetComponent<ClawTrack>().SetOnPickupStationAtPoint(loop[2].transform.GetChild(6).position, true);
            // The pit stop's claw track puts down into the parked truck (its saved switch).
            TruckTrack bay = road[2].transform.GetChild(6).GetComponent<TruckTrack>();
            bay._currentClawTrackTrack.GetComponent<ClawTrackCollection>().SetOnOffTruckStop(true);
            loop[0].GetComponent<PlayerSelectionAndHover>().TurnOnSelection();
            InputScript.Run("click", "AddClawTrain");
            InputScript.Run("click", "ClawTrainRun OnMouseDownBehave");

            // Released once an exit and a free pit stop are reachable, it parks in the bay.
            TruckTunnelEntrance entrance = road[0].GetComponent<TruckTunnelEntrance>();
            Assert.True(GameHost.RunUntil(() => bay._currentlyOccupyingTruck != null, 600));
            Truck truck = bay._currentlyOccupyingTruck;
            Assert.Equal(3, entrance._availableTrucks.Count);
            ConveyorUnloadingStation slot = truck._myLoadStations[0];
            // The pit stop lists no types, so its slot takes every type.
            Assert.True(slot._acceptedResourceDict.ContainsKey("Gold Fuel"));

            int money = Money();
            PowerConsumerManager power = Camera.main.GetComponent<PowerConsumerManager>();
            int sold = power._currentMonthCratesSold;
            int revenue = power._currentMonthRevenue;
            Assert.True(GameHost.RunUntil(() => slot._myBox != null, 1500));
            // Full, it leaves and sells its crate at the exit, then waits in the entrance's pool.
            Assert.True(GameHost.RunUntil(() => !truck.gameObject.activeSelf, 600));
            Assert.Null(slot._myBox);
            Assert.True(Money() > money);
            Assert.Equal(Money() - money, power._currentMonthRevenue - revenue);
            Assert.Equal(sold + Camera.main.GetComponent<MarketSaturation>().GetWeightMultInt("Iron"), power._currentMonthCratesSold);
            Assert.Null(bay._currentlyOccupyingTruck);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void BigTrainIsReleasedFillsAtTheSiloAndIsSoldAtTheExit()
        {
            LoadLevel();
            SceneLoader loader = Scenes.VehicleLoader();
            // A bought arrival-rate tier: a train every 2 seconds.
            Camera.main.GetComponent<Upgrades>()._trainArrivalRate = 2f;
            List<GameObject> line = Scenes.VehicleTrainLine(new Vector3(0f, 0f, -10f), 2);
            // The silo beside the first road piece holds 40 iron; a power station beside the entrance.
            BasicContainerStandalone store = PlaceContainer(loader._trainSiloPrefab, line[1].transform.position + new Vector3(3f, 0f, 0f), "Iron", 40);
            Scenes.VehiclePlace(loader._powerStationPrefab, line[0].transform.position + new Vector3(-4f, 0f, 0f), 0f);
            Host.Run(3);
            BigTrainTunnelEntrance entrance = line[0].GetComponent<BigTrainTunnelEntrance>();
            Assert.True(entrance._myWire.DetermineConnectionActive());

            int money = Money();
            Assert.True(GameHost.RunUntil(() => entrance._myTrain != null && entrance._myTrain.gameObject.activeSelf, 600));
            BigTrain engine = entrance._myTrain;
            Assert.True(engine.BigTrainLength() >= 3);
            // The cars stop at the silo's tube and fill from it.
            Assert.True(GameHost.RunUntil(() => store._ItemAmount < 40, 1500));
            // At the exit the cars are sold and go back to the entrance.
            Assert.True(GameHost.RunUntil(() => !engine.gameObject.activeSelf && entrance._trainFullyArrived, 3000));
            Assert.Equal(0, store._ItemAmount);
            Assert.True(Money() > money);
            Assert.Empty(Host.Errors);
        }
    }
}
