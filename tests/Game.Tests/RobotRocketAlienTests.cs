using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Jobs J25-J27: drones carry crates between stations, a rocket base loads and launches its
    // rocket, aliens and military robots find their targets.
    public class RobotRocketAlienTests
    {
        // Clicks the ground at a point with a build tool, as the player does.
        private static void Build(string tool, Vector3 at)
        {
            InputScript.Run("click", "Tool" + tool);
            Click("Mouse 1", at);
        }

        private static void Click(string button, Vector3 at)
        {
            Host.SetMousePosition(Camera.main.WorldToScreenPoint(at));
            Host.Run(3);
            Host.SetButton(button, true);
            Host.Run(1);
            Host.SetButton(button, false);
            Host.Run(3);
        }

        // J25: a drone bay powered by a power station (both built with their tools) raises the robot
        // cap, so a drone can be built; the drone takes the GoalManager's job (a crate of Iron
        // waiting at an unload station in the colony's factory, which the load station beside it
        // accepts once its panel gives it a priority), flies to it, carries the crate over and
        // puts it down. The stations are the saved colony's: one built with its tool lies at the
        // ground's build level (-0.5), 1.08 below the plane the drone flies on (Robot.cs, 0.5833),
        // farther than it reaches (1.07), so a drone never serves it here.
        [Fact]
        public void DroneBayLetsADroneCarryACrateBetweenStations()
        {
            GameHost.Start();
            GameHost.WriteSave("Level_Craters", "Drones", "Factory~-7.5~0~-22.5~7.5~0~-10.5~2~F1", "WAIT",
                "UnloadStation~-4.5~0~-16.5~0~0~0~1~True~Iron~none~True~2~False~401",
                "LoadStation~4.5~0~-16.5~0~0~0~1~False~noBox~none~True~0~402~Iron", GameHost.ReadSave("Level_Craters", "")[0]);
            GameHost.LoadColony("Level_Craters", "Drones");
            Host.Errors.Clear();
            RobotSupplyCapManager supply = Camera.main.GetComponent<RobotSupplyCapManager>();
            DragSelecter drag = Camera.main.GetComponent<DragSelecter>();
            InputScript.Run("click", "TabUtilities");
            Build("PowerStation", new Vector3(-6f, 0f, 0f));
            // Clicked once its tool is put away, the station opens its panel.
            Click("Mouse 2", new Vector3(-6f, 0f, 0f));
            Click("Mouse 1", new Vector3(-6f, 1f, 0f));
            Assert.True(Host.Find("Power Station Panel").activeSelf);

            InputScript.Run("click", "TabBuildings");
            Build("Drone", new Vector3(0f, 0f, -6f));
            Assert.Equal("Not enough powered drone bays.", drag._cursorSetter._attemptBuildingErrorKey);
            Assert.Empty(supply._robotDict);

            Build("DroneBay", new Vector3(0f, 0f, 0f));
            Assert.Equal(1, supply._supplyCapIncreaserCount);
            Build("Drone", new Vector3(0f, 0f, -6f));
            Robot drone = Assert.Single(supply._robotDict.Values);

            ConveyorUnloadingStation from = Object.FindObjectsOfType<ConveyorUnloadingStation>().Single(station => station._myBox != null && station.transform.parent == null);
            ConveyorUnloadingStation to = Object.FindObjectsOfType<ConveyorUnloadingStation>().Single(station => station._loadingStation && station.transform.parent == null);
            Box crate = from._myBox;
            // The tool put away, a click selects the factory, the next the load station, whose panel
            // sets it to medium priority.
            Click("Mouse 2", to.transform.position);
            Click("Mouse 1", to.transform.position);
            Click("Mouse 1", to.transform.position);
            Assert.True(Host.Find("Load Panel").activeSelf);
            InputScript.Run("click", "LoadPriorityMedium OnMouseDownBehave");
            Assert.True(GameHost.RunUntil(() => drone._bringFromTarget == from.gameObject, 200));
            Assert.True(GameHost.RunUntil(() => drone._myHeldBox == crate, 1500));
            Assert.True(GameHost.RunUntil(() => drone._bringToTarget == to.gameObject, 200));
            Assert.True(GameHost.RunUntil(() => to._myBox == crate, 1500));
            Assert.Null(from._myBox);
            Assert.Null(drone._myHeldBox);
            Assert.Empty(Host.Errors);
        }

        // J26: a colony's rocket base whose rocket holds 195 crates of Iron and its buffer 4, with
        // a fifth on its entry station (as a claw or drone put them there; fed one by one, 200
        // crates take half a minute to run): the base takes the crate and loads the batch, the
        // rocket, full at 200, launches, sells its cargo through MarketSaturation at the top and
        // lands back on its base.
        [Fact]
        public void RocketLoadsLaunchesSellsAndLands()
        {
            GameHost.Start();
            GameHost.WriteSave("Level_Craters", "Rockets", "Rocket~10.5~-0.5~10.5~0~0~0~1~True~Iron~none~False~noBox~none~False~Iron~4~break~Iron~195~break~195~0~False~False~0~4",
                GameHost.ReadSave("Level_Craters", "")[0]);
            GameHost.LoadColony("Level_Craters", "Rockets");
            Host.Errors.Clear();
            PlayerMoney money = Camera.main.GetComponent<PlayerMoney>();
            MarketSaturation market = Camera.main.GetComponent<MarketSaturation>();
            RocketContainer rocketBase = Assert.Single(Object.FindObjectsOfType<RocketContainer>());
            RocketBaseRocket rocket = rocketBase._myRocket;
            int ironPrice = market._priceDict["Iron"];
            Assert.True(GameHost.RunUntil(() => rocket._launching, 3000));
            Assert.Equal(200, rocket._totalItemsContained);
            Assert.Equal(0, rocketBase._totalItemsContained);
            Assert.Null(rocketBase._entryCLS._myBox);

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

        // J27 on the farm (the first-person scene, where the BugSpawner is): its button sends up a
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
