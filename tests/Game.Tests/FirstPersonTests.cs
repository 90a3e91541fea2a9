using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using S_Inventory;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    // The first-person farming layer in its own scene ("FirstPerson"): the player's
    // tools, growing and harvesting, the farm robots and machines, the legacy transfer tube, and the
    // SaveLoader that saves and reloads the placed objects.
    public class FirstPersonTests
    {
        private readonly ITestOutputHelper _out;

        public FirstPersonTests(ITestOutputHelper output)
        {
            _out = output;
        }

        // Starts the game on the first-person scene, in a temp folder (the scene reads nothing from
        // data/); a restart on the same folder keeps the saves.
        internal static void StartFarm(string folder = null)
        {
            Host.Reset();
            if (folder == null)
            {
                folder = Path.Combine(Path.GetTempPath(), "farm-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
            }
            Host.DataPath = folder;
            Host.PersistentDataPath = folder;
            Scenes.Register();
            Host.Start(Scenes.FirstPersonScene);
            Host.Run(2);
        }

        // Presses a number key: the skill bar selects that slot.
        internal static void Select(int key)
        {
            Host.SetKey(KeyCode.Alpha0 + key, true);
            Host.Run(1);
            Host.SetKey(KeyCode.Alpha0 + key, false);
            Host.Run(1);
        }

        // Points at a place and clicks: button 0 uses the selected item, button 1 what is pointed at.
        internal static void Click(int button, Vector3 at)
        {
            Host.SetMousePosition(Camera.main.WorldToScreenPoint(at));
            Host.SetMouseButton(button, true);
            Host.Run(1);
            Host.SetMouseButton(button, false);
            Host.Run(1);
        }

        internal static T[] Placed<T>() where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.transform.parent == null).ToArray();
        }

        // The one placed at that point (fails if there is none or more).
        internal static T Placed<T>(Vector3 at) where T : Component
        {
            return Placed<T>().Single(c => (c.transform.position - at).sqrMagnitude < 0.01f);
        }

        private static int Amount(InventoryManager inventory, string itemName)
        {
            return inventory.Slots.Where(i => i != null && i.Name == itemName).Sum(i => i.Amount);
        }

        // The player hoes two plots and seeds them; the fruit trees grow their stems and fruit;
        // the fruit robot harvests the first ripe tree and brings its oranges to the container, the
        // player harvests the other, whose oranges drop to the ground; each tree leaves a bush that
        // fruits once its stem has played. The player builds a fence, a gate that opens, a field and
        // a container that opens in range, and stores the rest of the seeds in it: the planting
        // robot fetches them and plants the field. The mining machine fills its container meanwhile.
        [Fact]
        public void PlayerFarmsAndBuildsWhileTheRobotHarvestsAndTheMineFills()
        {
            StartFarm();
            InventoryManager inventory = Host.Find("Player").GetComponent<InventoryManager>();

            Select(1);
            Click(0, new Vector3(-2.5f, 0f, 3.5f));
            Click(0, new Vector3(1.5f, 0f, 3.5f));
            Dirt plotA = Placed<Dirt>(new Vector3(-2f, 0.05f, 3f));
            Dirt plotB = Placed<Dirt>(new Vector3(1f, 0.05f, 3f));
            Select(2);
            Click(0, plotA.transform.position);
            Click(0, plotB.transform.position);
            Assert.True(plotA.planted && plotB.planted);
            Assert.Equal(8, Amount(inventory, "Seed"));
            PermanentPlant treeA = Placed<PermanentPlant>(new Vector3(-2f, 0.1f, 3f));
            PermanentPlant treeB = Placed<PermanentPlant>(new Vector3(1f, 0.1f, 3f));

            Select(3);
            Click(0, new Vector3(-1.5f, 0f, 6.5f));
            Select(4);
            Click(0, new Vector3(1.5f, 0f, 6.5f));
            Select(5);
            Click(0, new Vector3(3.5f, 0f, 4.5f));
            Select(6);
            Click(0, new Vector3(2.5f, 0f, 1.5f));
            Placed<FenceSaveReport>(new Vector3(-1f, 0.5f, 6f));
            Gate gate = Placed<Gate>(new Vector3(1f, 0.5f, 6f));
            Placed<Field>(new Vector3(3f, 0.05f, 4f));
            Container container = Placed<Container>(new Vector3(2f, 0.5f, 1f));
            Assert.Equal(new[] { 4, 1, 1, 1 }, new[] { Amount(inventory, "Fence"), Amount(inventory, "Gate"), Amount(inventory, "Field"), Amount(inventory, "Container") });

            // The gate swings open; the container opens while the action key is held in range.
            Quaternion closed = gate._gatePart0.transform.rotation;
            Click(1, gate.transform.position);
            Click(1, container.transform.position);
            Host.SetKey(Scenes.FirstPersonActionKey, true);
            Host.Run(80);
            Host.SetKey(Scenes.FirstPersonActionKey, false);
            Assert.True(gate._opened);
            Assert.True(Quaternion.Angle(closed, gate._gatePart0.transform.rotation) > 100f);
            ContainerUI panel = Host.Find("ContainerPanel").GetComponent<ContainerUI>();
            Assert.True(panel.gameObject.activeSelf);
            Assert.Same(container, panel.ActiveContainer);
            Assert.True(Host.Find("ToggleInfo").activeSelf);
            Select(2);
            InputScript.Run("click", "ContainerPanel StoreSelectedItem");
            Assert.Equal(0, Amount(inventory, "Seed"));
            Assert.Equal(8, container.GetTotalItemCount());

            // The trees grow: first the stem, then the fruit.
            Vector3 seedling = treeB._stem.transform.localScale;
            Assert.True(GameHost.RunUntil(() => treeA._fruitMade && treeB._fruitMade, 1000));
            Assert.True(treeB._stem.transform.localScale.x > seedling.x + 0.1f);
            Assert.True(treeB._fruit.activeSelf);

            FruitRobot robot = Host.Find("FruitRobot").GetComponent<FruitRobot>();
            Assert.True(GameHost.RunUntil(() => robot._currentCollectionCount > 0, 500));
            Assert.Equal(2, robot._storedItems["Orange"]);
            Assert.True(treeA == null);
            Assert.False(plotA.planted);

            int treeBId = treeB.transform.GetInstanceID();
            Click(1, treeB.transform.position + new Vector3(0f, 0.1f, 0f));
            Host.Run(2);
            Assert.True(treeB == null);
            // The harvested tree is no longer offered to the robots or the aliens.
            PlayerPerspective perspective = Host.Find("Player").GetComponent<PlayerPerspective>();
            GoalManager plantGoals = perspective._plantManager.GetComponent<GoalManager>();
            Assert.False(plantGoals._bringFrom.ContainsKey(treeBId));
            Assert.DoesNotContain(plantGoals._bringFromTypeDict["Seed"].Values, byId => byId.ContainsKey(treeBId));
            Assert.False(perspective._alienEatPlantManager._bringFrom.ContainsKey(treeBId));
            Assert.False(plotB.planted);
            Item[] oranges = Placed<Item>().Where(i => i.Name == "Orange").ToArray();
            Assert.Equal(2, oranges.Length);
            Assert.All(oranges, o => Assert.Null(o.GetComponent<Rigidbody>()));
            Plant[] bushes = Placed<Plant>().Where(p => p.name.StartsWith("OrangeBush")).ToArray();
            Assert.Equal(2, bushes.Length);
            Assert.True(GameHost.RunUntil(() => bushes.All(b => b._fruitMade), 100));
            Assert.All(bushes, b => Assert.True(b.transform.GetChild(3).gameObject.activeSelf));

            // The robots: the fruit robot's oranges reach the container; the planting robot plants
            // the field's plots with the seeds stored there.
            Assert.True(GameHost.RunUntil(() => robot._currentCollectionCount == 0, 500));
            Assert.Contains("Orange x2\n", Host.Find("Items").GetComponent<UnityEngine.UI.Text>().text);
            Dirt[] fieldPlots = Placed<Field>(new Vector3(3f, 0.05f, 4f)).GetComponentsInChildren<Dirt>();
            Assert.True(GameHost.RunUntil(() => fieldPlots.All(d => d.planted), 1500));
            Assert.All(fieldPlots, d => Assert.Single(Placed<PermanentPlant>(), p => p._myDirt == d));

            Assert.True(Host.Find("MiningMachine").GetComponent<Container>().GetTotalItemCount() > 10);
            Assert.Empty(Host.Errors);
        }

        // A second field, placed lower on the map than the first, widens the military robots'
        // patrol outline (the hull around the fields) to take in both fields' corners; placing it
        // does not hang the game.
        [Fact]
        public void ASecondFieldWidensThePatrolOutlineAroundBothFields()
        {
            StartFarm();
            Select(5);
            Click(0, new Vector3(3.5f, 0f, 4.5f));
            Task second = Task.Run(() => Click(0, new Vector3(-2.5f, 0f, 2.5f)));
            Assert.True(second.Wait(TimeSpan.FromSeconds(60)), "placing the second field hangs the game");
            Field[] fields = Placed<Field>();
            Assert.Equal(2, fields.Length);
            FindConvexHull hull = Host.Find("Military Convex Hull").GetComponent<FindConvexHull>();
            Vector3[] outline = hull._convexHullList.ToArray();
            Assert.True(outline.Length >= 3);
            float turn = 0f;
            for (int i = 0; i < outline.Length; i++)
            {
                turn += hull.ccw(Vector3.zero, outline[i], outline[(i + 1) % outline.Length]);
            }
            foreach (Field field in fields)
            {
                Vector3 c = field.transform.position;
                Vector3 r = field.transform.right * field.transform.localScale.x;
                Vector3 f = field.transform.forward * field.transform.localScale.z;
                foreach (Vector3 corner in new[] { c + r, c - r, c + f, c - f })
                {
                    for (int i = 0; i < outline.Length; i++)
                    {
                        Assert.True(Math.Sign(turn) * hull.ccw(outline[i], outline[(i + 1) % outline.Length], new Vector3(corner.x, 0f, corner.z)) >= 0f);
                    }
                }
            }
            Assert.Empty(Host.Errors);
        }

        // What the player placed is saved with key 8 (the SaveLoader's records, by SaveGamePro)
        // and again by the quit button; the next start loads it back on Awake: the plots (one
        // planted, with its growing tree), the bush the harvested tree left on its plot, the fence,
        // the open gate, the container with the two fields stored in it and the one fruit robot
        // with the fruit it carries, which it then delivers; the player keeps the way it faced and
        // what is left of its items.
        [Fact]
        public void SaveLoaderSavesThePlacedObjectsAndLoadsThemOnTheNextStart()
        {
            StartFarm();
            string persistent = Host.PersistentDataPath;
            Quaternion facing = Host.Find("Player").transform.rotation;
            Select(1);
            Click(0, new Vector3(-2.5f, 0f, 3.5f));
            Click(0, new Vector3(1.5f, 0f, 3.5f));
            Select(2);
            Click(0, new Vector3(-2f, 0.1f, 3f));
            Select(3);
            Click(0, new Vector3(-1.5f, 0f, 6.5f));
            Select(4);
            Click(0, new Vector3(1.5f, 0f, 6.5f));
            Select(6);
            Click(0, new Vector3(2.5f, 0f, 1.5f));
            Click(1, new Vector3(1f, 0.5f, 6f));
            Click(1, new Vector3(2f, 0.5f, 1f));
            Host.SetKey(Scenes.FirstPersonActionKey, true);
            Host.Run(2);
            Host.SetKey(Scenes.FirstPersonActionKey, false);
            Select(5);
            InputScript.Run("click", "ContainerPanel StoreSelectedItem");
            FruitRobot robot = Host.Find("FruitRobot").GetComponent<FruitRobot>();
            Assert.True(GameHost.RunUntil(() => robot._currentCollectionCount > 0, 1500));
            Select(2);
            Click(0, new Vector3(1f, 0.1f, 3f));

            Host.SetKey(KeyCode.Alpha8, true);
            Host.Run(1);
            Host.SetKey(KeyCode.Alpha8, false);
            string first = SaveGamePro.SaveGame.Load<string>("Player+1");
            string second = SaveGamePro.SaveGame.Load<string>("Player+2");
            Assert.Equal(2, first.Split(new[] { "++Dirt+" }, StringSplitOptions.None).Length - 1);
            Assert.Equal(new[] { "Plant", "Plant", "Gate", "FruitRobot", "Fence", "Container" }.OrderBy(k => k), second.Split(new[] { "++" }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Split('+')[0]).OrderBy(k => k));
            Assert.Contains("+True", second.Split(new[] { "++" }, StringSplitOptions.None).Single(r => r.StartsWith("Gate+")));
            Assert.EndsWith("+2+1+Orange+2", second.Split(new[] { "++" }, StringSplitOptions.None).Single(r => r.StartsWith("FruitRobot+")));
            Assert.Equal(8, SaveGamePro.SaveGame.LoadArray<int>("Inventory_itemAmounts")[1]);

            // The host quits again once its frames end, as example/Program.cs does.
            InputScript.Run("click", "SaveLoader QuitButton");
            Assert.False(Host.Step());
            Host.Quit();
            Assert.Empty(Host.Errors);

            StartFarm(persistent);
            Dirt plotA = Placed<Dirt>(new Vector3(-2f, 0.05f, 3f));
            Dirt plotB = Placed<Dirt>(new Vector3(1f, 0.05f, 3f));
            Assert.False(plotA.planted);
            Assert.True(plotB.planted);
            PermanentPlant tree = Placed<PermanentPlant>(new Vector3(1f, 0.1f, 3f));
            Assert.Same(plotB, tree._myDirt);
            Assert.False(tree._fruitMade);
            // The bush's record comes back as the SaveLoader's one plant, on the tree's plot.
            Assert.Same(plotA, Placed<Plant>(new Vector3(-2f, 0.1f, 3f))._myDirt);
            Placed<FenceSaveReport>(new Vector3(-1f, 0.5f, 6f));
            Assert.True(Placed<Gate>(new Vector3(1f, 0.5f, 6f))._opened);
            Container container = Placed<Container>(new Vector3(2f, 0.5f, 1f));
            FruitRobot loaded = Assert.Single(Placed<FruitRobot>());
            Assert.Equal(2, loaded._storedItems["Orange"]);
            Assert.Equal(facing, Host.Find("Player").transform.rotation);
            InventoryManager inventory = Host.Find("Player").GetComponent<InventoryManager>();
            Assert.Equal(new[] { 1, 8, 4, 1, 0, 1 }, new[] { "Ho", "Seed", "Fence", "Gate", "Field", "Container" }.Select(i => Amount(inventory, i)));

            // The loaded robot, full, takes its fruit to the container, where the player sees it by the
            // fields.
            Assert.True(GameHost.RunUntil(() => loaded._currentCollectionCount == 0, 500));
            Click(1, container.transform.position);
            Host.SetKey(Scenes.FirstPersonActionKey, true);
            Host.Run(2);
            Host.SetKey(Scenes.FirstPersonActionKey, false);
            Assert.Equal("Field x2\nOrange x2\n", Host.Find("Items").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Empty(Host.Errors);
        }

        // At 100 frames a second (a physics step every other frame) each click of a tool is taken
        // once: both plots are hoed.
        [Fact]
        public void ToolClicksAreTakenAtAHighFrameRate()
        {
            StartFarm();
            Host.FrameTime = 0.01f;
            Select(1);
            Click(0, new Vector3(-2.5f, 0f, 3.5f));
            Host.Run(1);
            Click(0, new Vector3(1.5f, 0f, 3.5f));
            Placed<Dirt>(new Vector3(-2f, 0.05f, 3f));
            Placed<Dirt>(new Vector3(1f, 0.05f, 3f));
        }

        // Without a key pressed, the SaveLoader saves on its own every 300 seconds.
        [Fact]
        public void SaveLoaderSavesEveryFiveMinutes()
        {
            StartFarm();
            Select(3);
            Click(0, new Vector3(-1.5f, 0f, 6.5f));
            Host.FrameTime = 0.5f;
            Host.Run(590);
            Assert.False(SaveGamePro.SaveGame.Exists("Player+2"));
            Host.Run(20);
            Assert.StartsWith("++Fence+-1+0.5+6+", SaveGamePro.SaveGame.Load<string>("Player+2"));
        }

        // The legacy transfer tube: the full conveyor box in its input trigger is emptied into the
        // container at its output, one item a physics step; the empty box in its output trigger is
        // filled from the container at its input. Each trigger lets its box go.
        [Fact]
        public void TransferTubeMovesOreBetweenConveyorBoxesAndContainers()
        {
            StartFarm();
            Host.Run(20);
            TransferTube tube = Host.Find("TransferTube").GetComponent<TransferTube>();
            Assert.Equal(5, Host.Find("TubeTarget").GetComponent<Container>().GetTotalItemCount());
            Assert.Equal(3, Host.Find("TubeSource").GetComponent<Container>().GetTotalItemCount());
            Assert.Equal(0, Host.Find("FullConveyorBox").GetComponent<ConveyorContainer>()._storedAmount);
            Assert.Equal(5, Host.Find("EmptyConveyorBox").GetComponent<ConveyorContainer>()._storedAmount);
            Assert.Equal(0, tube._contents["Ore"]);
            Assert.False(tube._inputTrigger._conveyorInside);
            Assert.False(tube._outputTrigger._conveyorInside);
        }
    }
}
