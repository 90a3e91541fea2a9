using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class BuildingScratch
    {
        private readonly ITestOutputHelper _out;
        public BuildingScratch(ITestOutputHelper output) { _out = output; }
        void Dump(string what)
        {
            _out.WriteLine(what + " errors " + Host.Errors.Count);
            int n = 0;
            System.Collections.Generic.HashSet<string> seen = new System.Collections.Generic.HashSet<string>();
            foreach (string e in Host.Errors) { string[] l = e.Split('\n'); string k = l[0] + (l.Length > 1 ? l[1] : ""); if (seen.Add(k) && n++ < 8) _out.WriteLine("   " + l[0].Substring(0, Math.Min(80, l[0].Length)) + " |" + (l.Length > 1 ? System.Text.RegularExpressions.Regex.Replace(l[1], @"\(.*\)", "()") : "") + (l.Length > 2 ? System.Text.RegularExpressions.Regex.Replace(l[2], @"\(.*\)", "()") : "")); }
            Host.Errors.Clear();
        }
        void MouseAt(float x, float z) { Host.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(x, 0f, z))); Host.Run(2); }
        void Press(string b) { Host.SetButton(b, true); Host.Run(1); Host.SetButton(b, false); Host.Run(1); }
        int Count(string t) { int c = 0; foreach (SaveGameObject s in UnityEngine.Object.FindObjectsOfType<SaveGameObject>()) if (s._saveGameType == t) c++; return c; }

        [Fact]
        public void Scratch()
        {
            GameHost.Start();
            GameHost.LoadColony("Level_Craters", "Alpha");
            Host.Errors.Clear();
            DragSelecter drag = Camera.main.GetComponent<DragSelecter>();
            Upgrades up0 = Camera.main.GetComponent<Upgrades>();
            up0._unlockedCombiner = true; up0._unlockedRefinerFactory = true; up0._unlockedConveyor = true; up0._unlockedClawTrain = true; up0._unlockedWaterworks = true; Camera.main.GetComponent<PlayerMoney>()._money = 1000000;
            InputScript.Run("click", "TabBuildings");
            InputScript.Run("click", "ToolFactory");
            MouseAt(-31.5f, -10.5f); Press("Mouse 1"); MouseAt(-16.5f, 1.5f); Press("Mouse 1"); Host.Run(1);
            Dump("factory " + (drag._mostRecentlyCreatedFactory != null));
            InputScript.Run("click", "TabTransport");
            InputScript.Run("click", "ToolConveyor");
            Host.Run(2);
            MouseAt(-24f, -4.5f); Press("Mouse 1");
            Dump("factory selected " + (drag._currentlySelectedFactoryObject != null));
            MouseAt(-28.5f, -7.5f);
            Dump("hover err '" + drag._cursorSetter._attemptBuildingErrorKey + "' ghost " + drag._conveyorGhost.transform.position + " active " + drag._conveyorGhost.activeSelf);
            Press("Mouse 1");
            Dump("first click");
            MouseAt(-25.5f, -1.5f);
            Host.Run(2);
            Dump("dragged err '" + drag._cursorSetter._attemptBuildingErrorKey + "' cost " + drag._cursorSetter._attemptBuildingCost);
            Press("Mouse 1");
            Host.Run(2);
            Dump("second click money " + Camera.main.GetComponent<PlayerMoney>()._money + " conveyors " + Count("ConveyorStraight") + " turns " + Count("ConveyorTurnRight"));
            {
                int money = Camera.main.GetComponent<PlayerMoney>()._money;
                InputScript.Run("click", "ToolStraightPipe");
                Host.Run(2);
                MouseAt(30.5f, 0.5f); Dump("pipe hover err '" + drag._cursorSetter._attemptBuildingErrorKey + "'");
                Press("Mouse 1");
                MouseAt(36.5f, 8.5f); Host.Run(2);
                Dump("pipe dragged err '" + drag._cursorSetter._attemptBuildingErrorKey + "' cost " + drag._cursorSetter._attemptBuildingCost);
                Press("Mouse 1"); Host.Run(2);
                Dump("pipe built charged " + (money - Camera.main.GetComponent<PlayerMoney>()._money));
                foreach (SaveGameObject sg in UnityEngine.Object.FindObjectsOfType<SaveGameObject>()) if (sg._saveGameType.StartsWith("WaterPipe")) _out.WriteLine("  " + sg._saveGameType + " " + sg.transform.position + " " + sg.transform.rotation.eulerAngles);
            }
            foreach (string tool in new string[] { "ConveyorLoadingStation", "ConveyorUnloadingStation" })
            {
                int money = Camera.main.GetComponent<PlayerMoney>()._money;
                InputScript.Run("click", "Tool" + tool);
                Host.Run(2);
                float x0 = tool == "ConveyorLoadingStation" ? -22.5f : -19.5f;
                MouseAt(x0, -7.5f); Dump(tool + " hover err '" + drag._cursorSetter._attemptBuildingErrorKey + "'");
                Press("Mouse 1");
                MouseAt(x0, -5.5f); Host.Run(2);
                Dump(tool + " dragged err '" + drag._cursorSetter._attemptBuildingErrorKey + "' cost " + drag._cursorSetter._attemptBuildingCost);
                Press("Mouse 1"); Host.Run(2);
                Dump(tool + " built charged " + (money - Camera.main.GetComponent<PlayerMoney>()._money) + " load " + Count("LoadStation") + " unload " + Count("UnloadStation"));
            }
            {
                int money = Camera.main.GetComponent<PlayerMoney>()._money;
                InputScript.Run("click", "ToolMinecartSingle");
                MouseAt(20.5f, 20.5f); Press("Mouse 1"); MouseAt(20.5f, 28.5f); Host.Run(2);
                Press("Mouse 2"); Host.Run(2);
                Dump("cancel: charged " + (money - Camera.main.GetComponent<PlayerMoney>()._money) + " sel '" + drag._currentlySelectedObject + "' mines " + Count("MineTrackSingle"));
                MouseAt(20.5f, 30.5f); Press("Mouse 1"); Host.Run(2);
                Dump("after cancel click: charged " + (money - Camera.main.GetComponent<PlayerMoney>()._money) + " mines " + Count("MineTrackSingle"));
                Press("Mouse 2"); Host.Run(2);
            }
            foreach (string tool in new string[] { "MinecartSingle", "TruckTrackSingle", "ClawTrackSingle" })
            {
                float z0 = tool == "MinecartSingle" ? 20.5f : tool == "TruckTrackSingle" ? 40.5f : 60.5f;
                int money = Camera.main.GetComponent<PlayerMoney>()._money;
                InputScript.Run("click", "Tool" + tool);
                Host.Run(2);
                MouseAt(0.5f, z0); Dump(tool + " hover err '" + drag._cursorSetter._attemptBuildingErrorKey + "'");
                Press("Mouse 1");
                MouseAt(9.5f, z0 + 12f); Host.Run(2);
                Dump(tool + " dragged err '" + drag._cursorSetter._attemptBuildingErrorKey + "' cost " + drag._cursorSetter._attemptBuildingCost);
                Press("Mouse 1"); Host.Run(2);
                Dump(tool + " built charged " + (money - Camera.main.GetComponent<PlayerMoney>()._money));
                foreach (SaveGameObject sg in UnityEngine.Object.FindObjectsOfType<SaveGameObject>()) if (sg.transform.position.z >= z0 - 2 && sg.transform.position.z < z0 + 18) _out.WriteLine("  " + sg._saveGameType + " " + sg.transform.position + " " + sg.transform.rotation.eulerAngles);
            }
        }
    }
}
