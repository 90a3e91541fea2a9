using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Jobs J25-J27: drones carry crates between stations, a rocket base loads and launches its
    // rocket, aliens and military robots find their targets.
    public class RobotRocketAlienTests
    {
        private static SceneLoader Loader()
        {
            return GameObject.FindGameObjectWithTag("SaveLoader").GetComponent<SceneLoader>();
        }

        // Clicks the ground at a point with a build tool, as the player does.
        private static void Build(string tool, Vector3 at)
        {
            Host.SetMousePosition(Camera.main.WorldToScreenPoint(at));
            InputScript.Run("click", "Tool" + tool);
            Host.Run(3);
            Host.SetButton("Mouse 1", true);
            Host.Run(1);
            Host.SetButton("Mouse 1", false);
            Host.Run(3);
        }

        // A station placed as SceneLoader places a saved one, with its accepted types and priority
        // set as its panel sets them.
        private static ConveyorUnloadingStation PlaceStation(GameObject prefab, Vector3 at, string itemType)
        {
            GameObject placed = Object.Instantiate(prefab, at, Quaternion.identity);
            placed.SetActive(true);
            Host.Run(3);
            ConveyorUnloadingStation station = placed.GetComponent<ConveyorUnloadingStation>();
            station.SetPriorityAndType(new List<string> { itemType }, 2);
            return station;
        }

        // J25: a powered drone bay raises the robot cap, so a drone can be built; the drone takes the
        // GoalManager's job (a crate waiting at an unload station that a load station accepts), flies
        // to it, carries the crate over and puts it down.
        [Fact]
        public void DroneBayLetsADroneCarryACrateBetweenStations()
        {
            GameHost.Start();
            GameHost.LoadColony("Level_Craters", "Drones");
            Host.Errors.Clear();
            RobotSupplyCapManager supply = Camera.main.GetComponent<RobotSupplyCapManager>();
            DragSelecter drag = Camera.main.GetComponent<DragSelecter>();
            GameObject power = Object.Instantiate(Loader()._powerStationPrefab, new Vector3(-6f, -0.5f, 0f), Quaternion.identity);
            power.SetActive(true);
            InputScript.Run("click", "TabRobots");
            Build("Drone", new Vector3(0f, 0f, -6f));
            Assert.Equal("Not enough powered drone bays.", drag._cursorSetter._attemptBuildingErrorKey);
            Assert.Empty(supply._robotDict);

            Build("DroneBay", new Vector3(0f, 0f, 0f));
            Assert.Equal(1, supply._supplyCapIncreaserCount);
            Build("Drone", new Vector3(0f, 0f, -6f));
            Robot drone = Assert.Single(supply._robotDict.Values);

            ConveyorUnloadingStation from = PlaceStation(Loader()._unloadstationPrefab, new Vector3(-5f, 0f, -10f), "Iron");
            ConveyorUnloadingStation to = PlaceStation(Loader()._loadstationPrefab, new Vector3(5f, 0f, -12f), "Iron");
            Box crate = Crate("Iron");
            from.PlaceBoxOn(crate);
            Assert.True(GameHost.RunUntil(() => drone._bringFromTarget == from.gameObject, 200));
            Assert.True(GameHost.RunUntil(() => drone._myHeldBox == crate, 1500));
            Assert.True(GameHost.RunUntil(() => drone._bringToTarget == to.gameObject, 200));
            Assert.True(GameHost.RunUntil(() => to._myBox == crate, 1500));
            Assert.Null(from._myBox);
            Assert.Null(drone._myHeldBox);
            Assert.Empty(Host.Errors);
        }

        // A crate holding an item, made as SceneLoader makes a saved one.
        private static Box Crate(string itemType)
        {
            GameObject box = Object.Instantiate(Loader()._boxPrefab);
            box.SetActive(true);
            box.GetComponent<Box>().ChangeResourcePlane(true, itemType, true);
            return box.GetComponent<Box>();
        }

        // J26: crates fed one by one onto the rocket base's entry station (as a claw or drone puts
        // them there) load the rocket; full at 200 it launches, sells its cargo through
        // MarketSaturation at the top and lands back on its base.
        [Fact]
        public void RocketLoadsLaunchesSellsAndLands()
        {
            GameHost.Start();
            GameHost.LoadColony("Level_Craters", "Rockets");
            Host.Errors.Clear();
            PlayerMoney money = Camera.main.GetComponent<PlayerMoney>();
            MarketSaturation market = Camera.main.GetComponent<MarketSaturation>();
            GameObject placed = Object.Instantiate(Loader()._rocketPrefab, new Vector3(10f, -0.5f, 10f), Quaternion.identity);
            placed.SetActive(true);
            RocketContainer rocketBase = placed.GetComponent<RocketContainer>();
            RocketBaseRocket rocket = rocketBase._myRocket;
            int ironPrice = market._priceDict["Iron"];

            int fed = 0;
            Assert.True(GameHost.RunUntil(() =>
            {
                if (fed < 200 && rocketBase._entryCLS._myBox == null)
                {
                    rocketBase._entryCLS.PlaceBoxOn(Crate("Iron"));
                    fed++;
                }
                return rocket._launching;
            }, 3000));
            Assert.Equal(200, rocket._totalItemsContained);
            Assert.Equal(0, rocketBase._totalItemsContained);

            int moneyBefore = money._money;
            for (int frame = 0; frame < 3000 && !rocket._returning; frame++)
            {
                moneyBefore = money._money;
                Host.Step();
            }
            Assert.True(rocket._returning);
            Assert.True(market._priceDict["Iron"] < ironPrice);
            Assert.Equal(moneyBefore + 200 * market._priceDict["Iron"], money._money);
            Assert.Equal(0, rocket._totalItemsContained);

            Assert.True(GameHost.RunUntil(() => rocketBase._rocketLanded, 3000));
            Assert.Equal(Vector3.zero, rocket.transform.localPosition);
            Assert.Empty(Host.Errors);
        }

        // A defence piece placed in the level, from its resource.
        private static T Place<T>(string resource, Vector3 at) where T : Component
        {
            GameObject placed = (GameObject)Object.Instantiate(Resources.Load(resource, typeof(GameObject)), at, Quaternion.identity);
            return placed.GetComponent<T>();
        }

        private static bool Near(Component a, Vector3 b, float sqrDistance)
        {
            Vector3 flat = a.transform.position - b;
            flat.y = 0f;
            return flat.sqrMagnitude < sqrDistance;
        }

        // J27: a military robot patrols the outline of the fields, answers a beacon and takes the
        // alien that appears as its target; the alien finds a charging house through the alien
        // goal manager and attacks it.
        [Fact]
        public void MilitaryRobotPatrolsAnswersBeaconAndHuntsAlienThatAttacksAHouse()
        {
            GameHost.Start();
            GameHost.LoadColony("Level_Craters", "Defence");
            Host.Errors.Clear();
            GameObject field = new GameObject("Field");
            field.transform.position = new Vector3(0f, 0f, 20f);
            field.transform.localScale = new Vector3(4f, 1f, 4f);
            field.AddComponent<Field>();
            MilitaryRobot guard = Place<MilitaryRobot>("MilitaryRobot", new Vector3(0f, 0f, 10f));
            PlayerPerspective player = Camera.main.transform.parent.GetComponent<PlayerPerspective>();
            FindConvexHull hull = player._militaryRobotConvexHull;
            Assert.True(GameHost.RunUntil(() => hull._convexHullList.Any(point => Near(guard, point, 10f)), 1000));

            MilitaryBeacon beacon = Place<MilitaryBeacon>("MilitaryBeacon", guard.transform.position + new Vector3(8f, 0f, 0f));
            Assert.True(GameHost.RunUntil(() => guard._attendingMilitaryBeacon && Near(guard, beacon.transform.position, 20f), 1000));

            ChargingHouse house = Place<ChargingHouse>("ChargingHouse", guard.transform.position + new Vector3(0f, 0f, -10f));
            Alien alien = Place<Alien>("Alien", house.transform.position + new Vector3(-8f, 0f, 0f));
            Assert.True(GameHost.RunUntil(() => house._healthPoints < 100, 1000));
            Assert.True(player._houseGM._bringFrom.ContainsKey(house.transform.GetInstanceID()));
            Assert.Same(house.gameObject, alien._bringFromTarget);
            Assert.Same(alien.gameObject, guard._bringFromTarget);
            Assert.True(guard._fightingAliens);
            Assert.False(guard._attendingMilitaryBeacon);
            Assert.Empty(Host.Errors);
        }

        // J27 on the farm (the first-person scene, where the BugSpawner is): its button sends up a
        // swarm beyond the fields, three bugs and one for the one plant; the aliens reach and damage
        // their targets (the charging house, the tree they eat); the military robot leaves its
        // beacon for an alien, and when that alien is killed it leaves the managers and the robot
        // takes one of the others.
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

            InputScript.Run("click", "BugSpawner SpawnBugs");
            Assert.True(GameHost.RunUntil(() => Object.FindObjectsOfType<Alien>().Length == 4, 300));
            ChargingHouse house = Host.Find("ChargingHouse").GetComponent<ChargingHouse>();
            Assert.True(GameHost.RunUntil(() => house._healthPoints < 100 && tree == null, 1000));
            Assert.False(guard._attendingMilitaryBeacon);
            Alien hunted = guard._bringFromTarget.GetComponent<Alien>();
            Assert.NotNull(hunted);

            int id = hunted.transform.GetInstanceID();
            PlayerPerspective player = Camera.main.transform.parent.GetComponent<PlayerPerspective>();
            Object.Destroy(hunted.gameObject);
            Host.Run(1);
            Assert.False(player._alienMilitaryManager._bringFrom.ContainsKey(id));
            Assert.False(player._alienRobotManager._robotDict.ContainsKey(id));
            Assert.True(GameHost.RunUntil(() => guard._bringFromTarget != null, 50));
            Assert.NotNull(guard._bringFromTarget.GetComponent<Alien>());
            Assert.Empty(Host.Errors);
        }

        // A wall between an alien and its target is what it goes for first.
        [Fact]
        public void AlienGoesForTheWallInItsWay()
        {
            GameHost.Start();
            GameHost.LoadColony("Level_Craters", "Walls");
            Host.Errors.Clear();
            ChargingHouse house = Place<ChargingHouse>("ChargingHouse", new Vector3(-10f, 0f, -20f));
            global::Wall wall = Place<global::Wall>("AlienWall", new Vector3(-14f, 0f, -20f));
            Alien alien = Place<Alien>("Alien", new Vector3(-20f, 0f, -20f));
            Assert.True(GameHost.RunUntil(() => alien._bringFromTarget != null, 100));
            Host.Run(200);
            Assert.Same(house.gameObject, alien._bringFromTarget);
            Assert.Same(wall.gameObject, alien._goalBeforeMainTarget);
            Assert.True(alien._attackingWall);
            Assert.Equal(100, house._healthPoints);
            Assert.Empty(Host.Errors);
        }

        // An alien that digs up out of the ground (as BugSpawner starts it) joins its managers once,
        // then looks for a target.
        [Fact]
        public void AlienDugUpJoinsItsManagersOnce()
        {
            GameHost.Start();
            GameHost.LoadColony("Level_Craters", "Bugs");
            Host.Errors.Clear();
            PlayerPerspective player = Camera.main.transform.parent.GetComponent<PlayerPerspective>();
            ChargingHouse house = Place<ChargingHouse>("ChargingHouse", new Vector3(-10f, 0f, -20f));
            Alien alien = Place<Alien>("Alien", new Vector3(-14f, 0f, -20f));
            alien.StartDigUpFromGround();
            Assert.True(GameHost.RunUntil(() => alien.transform.GetChild(0).position.y >= alien._initialHeight, 200));
            Host.Run(20);
            Assert.Empty(Host.Errors);
            Assert.True(player._alienRobotManager._robotDict.ContainsKey(alien.transform.GetInstanceID()));
            Assert.True(player._alienMilitaryManager._bringFrom.ContainsKey(alien.transform.GetInstanceID()));
            Assert.Same(house.gameObject, alien._bringFromTarget);
        }

        // An alien that is destroyed leaves the alien robot manager and the alien goal manager's
        // waiting list it queued on.
        [Fact]
        public void DestroyedAlienLeavesItsManagers()
        {
            GameHost.Start();
            GameHost.LoadColony("Level_Craters", "Bugs");
            Host.Errors.Clear();
            PlayerPerspective player = Camera.main.transform.parent.GetComponent<PlayerPerspective>();
            Alien alien = Place<Alien>("Alien", new Vector3(-14f, 0f, -20f));
            int id = alien.transform.GetInstanceID();
            Assert.True(GameHost.RunUntil(() => player._alienEatPlantManager._waitingRequestBringFroms.ContainsKey(id), 100));
            Object.Destroy(alien.gameObject);
            Host.Run(10);
            Assert.False(player._alienRobotManager._robotDict.ContainsKey(id));
            Assert.False(player._alienEatPlantManager._waitingRequestBringFroms.ContainsKey(id));
            Assert.Empty(Host.Errors);
        }

        // A robot transfer tube links to the container behind it when it wakes.
        [Fact]
        public void RobotTransferTubeLinksToTheContainerBehindIt()
        {
            GameHost.Start();
            GameHost.LoadColony("Level_Craters", "Tubes");
            Host.Errors.Clear();
            GameObject container = Object.Instantiate(Loader()._smallContainer, new Vector3(6f, -0.5f, 6f), Quaternion.identity);
            container.SetActive(true);
            RobotTransferTube tube = Place<RobotTransferTube>("RobotTransferTube", new Vector3(6f, -0.5f, 7f));
            Host.Run(3);
            Assert.Same(tube, container.GetComponent<BasicContainerStandalone>()._outputTransferTube);
            Assert.Empty(Host.Errors);
        }
    }
}
