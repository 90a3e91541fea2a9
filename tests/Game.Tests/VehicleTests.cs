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

        // The tool laid from one point of the ground to another, round a corner; the tool is put
        // down again with a right click.
        private static void Lay(string tool, float x0, float z0, float x1, float z1)
        {
            BuildingTests.Tool("Transport", tool);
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

        // A click on the ground point (x, y, z) where the track lies.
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
            InputScript.Run("click", "Height2");
            Lay("ClawTrackSingle", -25.5f, -9.5f, -25.5f, 0.5f);
            Assert.NotNull(pick._myClawTrack);
            Assert.NotNull(put._myClawTrack);
            // Their switches, as the claw station tools set them: pick up above the unload
            // station, put down above the load station.
            pick._myClawTrack.SetOnPickupStationAtPoint(pick.transform.position + Vector3.up * 4f, true);
            put._myClawTrack.SetOnPutdownStationAtPoint(put.transform.position + Vector3.up * 4f, true);
            Box crate = Object.Instantiate(Scenes.VehicleLoader()._boxPrefab).GetComponent<Box>();
            crate._itemType = "Iron";
            crate._hasItem = true;
            crate.gameObject.SetActive(true);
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
    }
}
