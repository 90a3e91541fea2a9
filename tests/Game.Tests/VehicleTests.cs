using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    // J22-J24: mine carts, claw trains, trucks and big trains on track networks placed in a loaded
    // level as saved pieces are loaded.
    public class VehicleTests
    {
        private readonly ITestOutputHelper _out;
        public VehicleTests(ITestOutputHelper output) { _out = output; }

        [Fact]
        public void MineCartIsBoughtRunsReversesStopsAndIsSoldBack()
        {
            GameHost.Start();
            GameHost.LoadColony("Level_Craters", "Vehicles");
            _out.WriteLine(string.Join("\n", Host.Errors));
            Host.Errors.Clear();
            List<GameObject> line = Scenes.PlaceTrackLine(Scenes.VehicleLoader()._mineTrackSinglePrefab, new Vector3(0f, 0f, 0f), 4, 3f);
            Host.Run(3);
            PlayerMoney money = Camera.main.GetComponent<PlayerMoney>();
            int before = money._money;
            line[1].GetComponent<PlayerSelectionAndHover>().TurnOnSelection();
            InputScript.Run("click", "AddMineCart");
            Host.Run(2);
            TrackIDHolder holder = line[0].GetComponent<TrackIDHolder>();
            _out.WriteLine("count " + holder._containedTrains.Count + " money " + before + " -> " + money._money);
            Train cart = holder.GetTrain();
            _out.WriteLine("cart stop " + cart._playerForceStop + " t " + cart._bezierTime + " pos " + cart.transform.position);
            InputScript.Run("click", "MineCartRun OnMouseDownBehave");
            Host.Run(50);
            _out.WriteLine("cart stop " + cart._playerForceStop + " t " + cart._bezierTime + " pos " + cart.transform.position + " fwd " + cart._movingForward);
            InputScript.Run("click", "MineCartReverse OnMouseDownBehave");
            Host.Run(50);
            _out.WriteLine("cart stop " + cart._playerForceStop + " t " + cart._bezierTime + " pos " + cart.transform.position + " fwd " + cart._movingForward);
            InputScript.Run("click", "MineCartRun OnMouseDownBehave");
            Host.Run(50);
            _out.WriteLine("cart stop " + cart._playerForceStop + " t " + cart._bezierTime + " pos " + cart.transform.position + " fwd " + cart._movingForward);
            InputScript.Run("click", "RemoveMineCart");
            _out.WriteLine("count same frame " + holder._containedTrains.Count);
            Host.Run(2);
            _out.WriteLine("count " + line[3].GetComponent<TrackIDHolder>()._containedTrains.Count + " money " + money._money + " cart " + (cart == null));
            _out.WriteLine(string.Join("\n", Host.Errors));
        }

        [Fact]
        public void ClawTrainScratch()
        {
            GameHost.Start();
            GameHost.LoadColony("Level_Craters", "Vehicles");
            Host.Errors.Clear();
            Vector3 center = new Vector3(0f, 4f, 20f);
            SceneLoader loader = Scenes.VehicleLoader();
            Transform backPoint = loader._clawTrackTurnPrefab.transform.GetChild(6);
            List<GameObject> loop = Scenes.PlaceClawLoop(center);
            ConveyorUnloadingStation pick = Object.Instantiate(loader._unloadstationPrefab, loop[0].transform.GetChild(6).position + Vector3.down * 4f, Quaternion.identity).GetComponent<ConveyorUnloadingStation>();
            ConveyorUnloadingStation put = Object.Instantiate(loader._loadstationPrefab, loop[2].transform.GetChild(7).position + Vector3.down * 4f, Quaternion.identity).GetComponent<ConveyorUnloadingStation>();
            Host.Run(5);
            _out.WriteLine(string.Join("\n", Host.Errors));
            Box crate = Object.Instantiate(loader._boxPrefab).GetComponent<Box>();
            crate._itemType = "Iron";
            crate._hasItem = true;
            pick.PlaceBoxOn(crate);
            loop[0].GetComponent<ClawTrack>().SetOnPickupStationAtPoint(loop[0].transform.GetChild(6).position, true);
            loop[2].GetComponent<ClawTrack>().SetOnPutdownStationAtPoint(loop[2].transform.GetChild(7).position, true);
            PlayerMoney money = Camera.main.GetComponent<PlayerMoney>();
            int before = money._money;
            loop[3].GetComponent<PlayerSelectionAndHover>().TurnOnSelection();
            InputScript.Run("click", "AddClawTrain");
            Host.Run(2);
            TrackIDHolder holder = loop[0].GetComponent<TrackIDHolder>();
            ClawTrain train = holder.GetClawTrain();
            _out.WriteLine("count " + holder._containedTrains.Count + " money " + before + " -> " + money._money + " stop " + train._playerForceStop);
            InputScript.Run("click", "ClawTrainRun OnMouseDownBehave");
            for (int i = 0; i < 40; i++)
            {
                Host.Run(10);
                _out.WriteLine(i + " track " + loop.IndexOf(train._currentTrack.gameObject) + " t " + train._bezierTime + " box " + (train._myBox != null) + " pick " + (pick._myBox != null) + " put " + (put._myBox != null) + " " + train._beginningPickup + train._endingPickup + train._beginningPutDown + train._endingPutDown);
            }
            _out.WriteLine(string.Join("\n", Host.Errors));
        }
    }
}
