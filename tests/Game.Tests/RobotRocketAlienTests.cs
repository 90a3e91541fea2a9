using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Drones carry crates between stations, a rocket base loads and launches its
    // rocket, aliens and military robots find their targets.
    public class RobotRocketAlienTests
    {
        // The player's chain in a new colony, built with the tools: a factory over the iron deposit
        // with its power station, the rig's ore through a tube into a box maker, whose crates of
        // ore the belt takes to an unload station, set to medium through its panel; a drone bay
        // beside the power station and a drone. The drone takes the GoalManager's job from the
        // station (standing at the tools' build level, -0.5, below the drone's flight at 0.5833).
        private static ConveyorUnloadingStation BuildChainAndDrone(out Robot drone, params string[] records)
        {
            GameHost.Start();
            GameHost.WriteSave("Level_Craters", "Drones", records.Append(GameHost.ReadSave("Level_Craters", "")[0]).ToArray());
            GameHost.LoadColony("Level_Craters", "Drones");
            Camera.main.GetComponent<Upgrades>()._unlockedRefinerFactory = true;
            Camera.main.GetComponent<Upgrades>()._unlockedConveyor = true;
            Host.Errors.Clear();
            float x = Scenes.IronOreDeposit.x, z = Scenes.IronOreDeposit.z;
            FactoryTests.BuildFactory(x - 6f, z - 6f, x + 6f, z + 6f);
            FactoryTests.Build("Production", "MiningRig", 0, x, z);
            // The box maker's first click selects the factory, the next places it.
            FactoryTests.Build("Production", "BoxMaker", 0, x + 2f, z, x + 2f, z);
            FactoryTests.Lay("Conveyor", x + 2f, z + 2f, x + 2f, z + 3f, x + 2f, z + 4f, x + 2f, z + 5f);
            FactoryTests.Lay("ConveyorUnloadingStation", x + 2f, z + 6f);
            FactoryTests.Build("Storage", "TransferTubeD2D", 1, x + 1f, z);
            RobotSupplyCapManager supply = Camera.main.GetComponent<RobotSupplyCapManager>();
            FactoryTests.Build("Buildings", "Drone", 0, x - 12f, z - 6f);
            Assert.Equal("Not enough powered drone bays.", Camera.main.GetComponent<DragSelecter>()._cursorSetter._attemptBuildingErrorKey);
            Assert.Empty(supply._robotDict);
            FactoryTests.Build("Buildings", "DroneBay", 0, x - 15f, z);
            Assert.Equal(1, supply._supplyCapIncreaserCount);
            FactoryTests.Build("Buildings", "Drone", 0, x - 12f, z - 6f);
            drone = Assert.Single(supply._robotDict.Values);

            BuildingTests.Press("Mouse 2");
            BuildingTests.Press("Mouse 2");
            ConveyorUnloadingStation from = Object.FindObjectsOfType<ConveyorUnloadingStation>().Single(station => !station._loadingStation && station.transform.parent == null);
            Select(from, "Unload Panel");
            InputScript.Run("click", "UnloadPriorityMedium OnMouseDownBehave");
            return from;
        }

        // A click on the station's top (the belt before it hides its side) selects the factory, the
        // next one the station, which opens its panel.
        private static void Select(ConveyorUnloadingStation station, string panel)
        {
            BuildingTests.MouseAt(station.transform.position.x, 0.5f, station.transform.position.z);
            BuildingTests.Press("Mouse 1");
            BuildingTests.Press("Mouse 1");
            Assert.True(Host.Find(panel).activeSelf);
        }

        // A drone bay powered by a power station raises the robot cap, so a drone can be built;
        // the drone takes a crate of Iron Ore from the player's unload station, flies it to the
        // load station beside it, once that one's panel gives it a priority, and puts it down.
        [Fact]
        public void DroneBayLetsADroneCarryACrateBetweenStations()
        {
            ConveyorUnloadingStation from = BuildChainAndDrone(out Robot drone);
            // The drone, built outside, puffs from the outdoor pool in the outdoor tint; the inside
            // pool keeps its own colour.
            ParticleReference[] puffs = Object.FindObjectsOfType<ParticleReference>();
            Assert.Single(puffs, puff => puff.name == "Puff Robot(Clone)" && puff._myParticle.isPlaying && puff._myParticle.main.startColor.color == Camera.main.GetComponent<PuffManager>()._outsidePuffColor);
            Assert.All(puffs.Where(puff => puff.name == "Puff Robot Inside(Clone)"), puff => Assert.Equal(Color.white, puff._myParticle.main.startColor.color));
            float x = Scenes.IronOreDeposit.x, z = Scenes.IronOreDeposit.z;
            FactoryTests.Lay("ConveyorLoadingStation", x - 2f, z + 6f);
            BuildingTests.Press("Mouse 2");
            ConveyorUnloadingStation to = Object.FindObjectsOfType<ConveyorUnloadingStation>().Single(station => station._loadingStation && station.transform.parent == null);
            Select(to, "Load Panel");
            InputScript.Run("click", "LoadPriorityMedium OnMouseDownBehave");

            // The rig mines one ore in 100 s: the time runs a second a frame till the first crate
            // of ore is at the station.
            Host.FrameTime = 1f;
            Assert.True(GameHost.RunUntil(() => from._myBox != null && from._myBox._itemType == "Iron Ore", 300));
            Host.FrameTime = 0.02f;
            Box crate = from._myBox;
            Assert.True(GameHost.RunUntil(() => drone._bringFromTarget == from.gameObject, 200));
            Assert.True(GameHost.RunUntil(() => drone._myHeldBox == crate, 1500));
            Assert.True(GameHost.RunUntil(() => drone._bringToTarget == to.gameObject, 200));
            Assert.True(GameHost.RunUntil(() => to._myBox == crate, 1500));
            Assert.Null(drone._myHeldBox);
            Assert.Empty(Host.Errors);
        }

        // A rocket base that a colony saved where its tool puts it, its rocket holding 195
        // crates of Iron and its buffer 4 (at an ore in 100 s, 200 crates would take hours); the
        // drone brings the fifth, of Iron Ore, from the player's chain to the base's entry station
        // (the colony saved and loaded back through the menus on its way): the base takes it and loads the batch, the rocket, full at 200, launches, sells its cargo
        // through MarketSaturation at the top and lands back on its base.
        [Fact]
        public void RocketLoadsLaunchesSellsAndLands()
        {
            ConveyorUnloadingStation from = BuildChainAndDrone(out Robot drone,
                "Rocket~42.5~-0.5~52.5~0~0~0~1~False~noBox~none~False~noBox~none~False~Iron~4~break~Iron~195~break~195~0~False~False~0~4");
            RocketContainer rocketBase = Assert.Single(Object.FindObjectsOfType<RocketContainer>());
            Host.FrameTime = 1f;
            Assert.True(GameHost.RunUntil(() => from._myBox != null && from._myBox._itemType == "Iron Ore", 300));
            Host.FrameTime = 0.02f;
            Box crate = from._myBox;
            Assert.True(GameHost.RunUntil(() => drone._myHeldBox == crate && drone._bringToTarget == rocketBase._entryCLS.gameObject, 1500));

            // Saved on the way through the game menu, and loaded back through the menu: the drone
            // goes on to the rocket's entry station with its crate.
            InputScript.Run("click", "GameMenuButton");
            InputScript.Run("click", "Save");
            InputScript.Run("click", "GameMenuButton");
            InputScript.Run("click", "ExitNoSave");
            Assert.True(GameHost.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenuLevelSelect", 100));
            SaveLoadTests.LoadFirstColonyFromTheList();
            Assert.Empty(Host.Errors);
            rocketBase = Assert.Single(Object.FindObjectsOfType<RocketContainer>());
            RocketBaseRocket rocket = rocketBase._myRocket;
            Assert.Equal(195, rocket._totalItemsContained);
            Assert.Equal(4, rocketBase._itemTypeToAmountDict["Iron"]);
            drone = Assert.Single(Camera.main.GetComponent<RobotSupplyCapManager>()._robotDict.Values);
            Assert.Equal("Iron Ore", drone._myHeldBox._itemType);
            Assert.Same(rocketBase._entryCLS.gameObject, drone._bringToTarget);
            PlayerMoney money = Camera.main.GetComponent<PlayerMoney>();
            MarketSaturation market = Camera.main.GetComponent<MarketSaturation>();
            int ironPrice = market._priceDict["Iron"];
            Assert.True(GameHost.RunUntil(() => rocket._launching, 1500));
            Assert.Equal(200, rocket._totalItemsContained);
            Assert.Equal(1, rocket._itemTypeToAmountDict["Iron Ore"]);
            Assert.Equal(0, rocketBase._totalItemsContained);

            int moneyBefore = money._money;
            for (int frame = 0; frame < 3000 && !rocket._returning; frame++)
            {
                moneyBefore = money._money;
                Host.Step();
            }
            Assert.True(rocket._returning);
            Assert.True(market._priceDict["Iron"] < ironPrice);
            Assert.Equal(moneyBefore + 199 * market._priceDict["Iron"] + market._priceDict["Iron Ore"], money._money);
            Assert.Equal(0, rocket._totalItemsContained);

            Assert.True(GameHost.RunUntil(() => rocketBase._rocketLanded, 3000));
            Assert.Equal(Vector3.zero, rocket.transform.localPosition);
            Assert.Empty(Host.Errors);
        }

        // On the farm (the first-person scene, where the BugSpawner is): its button sends up a
        // swarm beyond the fields, three bugs and one for the one plant; the aliens reach and damage
        // their targets (the charging house, the tree they eat); the military robot leaves its
        // beacon for an alien and shoots it; the killed alien leaves the managers and the robot
        // takes one of the others, and once all are killed goes back to its beacon.
        [Fact]
        public void BugSpawnerSwarmAttacksTheFarmAndTheMilitaryRobotAnswers()
        {
            FirstPersonTests.StartFarm();
            FirstPersonTests.Select(1);
            FirstPersonTests.Click(0, new Vector3(-2.5f, 0f, 3.5f));
            FirstPersonTests.Select(2);
            FirstPersonTests.Click(0, new Vector3(-2f, 0.1f, 3f));
            PermanentPlant tree = FirstPersonTests.Placed<PermanentPlant>(new Vector3(-2f, 0.1f, 3f));
            FirstPersonTests.Select(5);
            FirstPersonTests.Click(0, new Vector3(3.5f, 0f, 4.5f));
            MilitaryRobot guard = Host.Find("MilitaryRobot").GetComponent<MilitaryRobot>();
            Assert.True(GameHost.RunUntil(() => guard._attendingMilitaryBeacon, 100));

            // Dug up out of the ground, each joins the alien managers.
            InputScript.Run("click", "BugSpawner SpawnBugs");
            Assert.True(GameHost.RunUntil(() => Object.FindObjectsOfType<Alien>().Length == 4, 300));
            // The swarm comes up within the square its spot was checked clear over, 25 across.
            Alien[] swarm = Object.FindObjectsOfType<Alien>();
            Assert.InRange(swarm.Max(alien => alien.transform.position.x) - swarm.Min(alien => alien.transform.position.x), 0f, 25f);
            Assert.InRange(swarm.Max(alien => alien.transform.position.z) - swarm.Min(alien => alien.transform.position.z), 0f, 25f);
            PlayerPerspective player = Camera.main.transform.parent.GetComponent<PlayerPerspective>();
            Host.Run(20);
            Assert.All(Object.FindObjectsOfType<Alien>(), alien => Assert.True(player._alienRobotManager._robotDict.ContainsKey(alien.transform.GetInstanceID()) && player._alienMilitaryManager._bringFrom.ContainsKey(alien.transform.GetInstanceID())));
            ChargingHouse house = Host.Find("ChargingHouse").GetComponent<ChargingHouse>();
            Assert.True(GameHost.RunUntil(() => house._healthPoints < 100 && tree == null, 1000));
            Assert.False(guard._attendingMilitaryBeacon);
            Alien hunted = guard._bringFromTarget.GetComponent<Alien>();
            Assert.NotNull(hunted);

            // The robot reaches it and shoots it down; the dead alien leaves the managers and the
            // robot takes one of the others.
            int id = hunted.transform.GetInstanceID();
            Assert.True(GameHost.RunUntil(() => hunted == null, 3000));
            Assert.False(player._alienMilitaryManager._bringFrom.ContainsKey(id));
            Assert.False(player._alienRobotManager._robotDict.ContainsKey(id));
            Assert.True(GameHost.RunUntil(() => guard._bringFromTarget != null, 100));
            Assert.NotNull(guard._bringFromTarget.GetComponent<Alien>());
            // With the swarm shot down, it goes back to its beacon.
            Assert.True(GameHost.RunUntil(() => Object.FindObjectsOfType<Alien>().Length == 0 && guard._attendingMilitaryBeacon, 5000));
            Assert.Empty(Host.Errors);
        }
    }
}
