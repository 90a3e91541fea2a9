using System;
using System.IO;
using System.Linq;
using S_Inventory;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    // Jobs J35-J36: the first-person farming layer in its own scene ("FirstPerson"): the player's
    // tools, growing and harvesting, the farm robots and machines, the legacy transfer tube, and the
    // SaveLoader that saves and reloads the placed objects.
    public class FirstPersonTests
    {
        private readonly ITestOutputHelper _out;

        public FirstPersonTests(ITestOutputHelper output)
        {
            _out = output;
        }

        // Starts the game on the first-person scene; a restart keeps the saves (the persistent folder).
        private static void StartFarm(string persistent = null)
        {
            Host.Reset();
            if (persistent == null)
            {
                persistent = Path.Combine(Path.GetTempPath(), "farm-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(persistent);
            }
            Host.DataPath = Scenes.FindDataFolder();
            Host.PersistentDataPath = persistent;
            Scenes.Register();
            Host.RegisterScene(Scenes.FirstPersonScene, Scenes.BuildFirstPerson);
            Host.Start(Scenes.FirstPersonScene);
            Host.Run(2);
        }

        // Presses a number key: the skill bar selects that slot.
        private static void Select(int key)
        {
            Host.SetKey(KeyCode.Alpha0 + key, true);
            Host.Run(1);
            Host.SetKey(KeyCode.Alpha0 + key, false);
            Host.Run(1);
        }

        // Points at a place and clicks: button 0 uses the selected item, button 1 what is pointed at.
        private static void Click(int button, Vector3 at)
        {
            Host.SetMousePosition(Camera.main.WorldToScreenPoint(at));
            Host.SetMouseButton(button, true);
            Host.Run(1);
            Host.SetMouseButton(button, false);
            Host.Run(1);
        }

        private static T[] Placed<T>() where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.transform.parent == null).ToArray();
        }

        private static T Placed<T>(Vector3 at) where T : Component
        {
            return Placed<T>().Single(c => (c.transform.position - at).sqrMagnitude < 0.01f);
        }

        private static int Amount(InventoryManager inventory, string itemName)
        {
            return inventory.Slots.Where(i => i != null && i.Name == itemName).Sum(i => i.Amount);
        }

        // J35: the player hoes two plots and seeds them; the fruit trees grow their stems and fruit;
        // the fruit robot harvests the first ripe tree and the player the other, whose oranges drop
        // to the ground; each tree leaves a sapling. The player builds a fence, a gate that opens, a
        // field and a container that opens in range; the mining machine fills its container meanwhile.
        [Fact]
        public void PlayerFarmsAndBuildsWhileTheRobotHarvestsAndTheMineFills()
        {
            StartFarm();
            InventoryManager inventory = Host.Find("Player").GetComponent<InventoryManager>();

            Select(1);
            Click(0, new Vector3(-1.5f, 0f, 3.5f));
            Click(0, new Vector3(1.5f, 0f, 3.5f));
            foreach (Dirt d in Placed<Dirt>()) _out.WriteLine("dirt " + d.transform.position.x + " " + d.transform.position.y + " " + d.transform.position.z);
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
            Assert.Single(Placed<SaveReport>().Where(r => r is FenceSaveReport && r.transform.position == new Vector3(-2f, 0.5f, 6f)));
            Gate gate = Placed<Gate>(new Vector3(1f, 0.5f, 6f));
            Field field = Placed<Field>(new Vector3(3f, 0.05f, 4f));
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

            Click(1, treeB.transform.position + new Vector3(0f, 0.1f, 0f));
            Host.Run(2);
            Assert.True(treeB == null);
            Assert.False(plotB.planted);
            Item[] oranges = Placed<Item>().Where(i => i.Name == "Orange").ToArray();
            Assert.Equal(2, oranges.Length);
            Assert.All(oranges, o => Assert.Null(o.GetComponent<Rigidbody>()));
            Assert.Equal(2, Placed<PermanentPlant>().Count(p => p.name.StartsWith("OrangeSapling")));

            Assert.True(Host.Find("MiningMachine").GetComponent<Container>().GetTotalItemCount() > 10);
            Assert.Empty(Host.Errors);
        }
    }
}
