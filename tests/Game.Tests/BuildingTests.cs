using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class BuildingTests
    {
        private readonly ITestOutputHelper _out;
        public BuildingTests(ITestOutputHelper output) { _out = output; }

        [Fact]
        public void Scratch()
        {
            GameHost.Start();
            GameHost.LoadColony("Level_Craters", "Alpha");
            Host.Errors.Clear();
            DragSelecter drag = Camera.main.GetComponent<DragSelecter>();
            string[] tools = { "Container1x1", "BoxMaker", "Combiner", "Refiner", "MiningRig", "PowerPole", "TransferTubeD2D", "TransferClaw" };
            float x = -20f;
            foreach (string tool in tools)
            {
                x += 6f;
                Host.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(x, 0f, 5f)));
                drag._currentlySelectedObject = tool;
                drag._cursorSetter._attemptingBuild = true;
                Host.Run(3);
                Host.SetButton("Mouse 1", true);
                Host.Run(1);
                Host.SetButton("Mouse 1", false);
                Host.Run(3);
                _out.WriteLine(tool + ": money " + Camera.main.GetComponent<PlayerMoney>()._money + " err '" + drag._cursorSetter._attemptBuildingErrorKey + "' errors " + Host.Errors.Count);
                foreach (string e in Host.Errors) _out.WriteLine("   " + e.Split('\n')[0] + " | " + (e.Split('\n').Length > 1 ? e.Split('\n')[1] : ""));
                Host.Errors.Clear();
            }
        }
    }
}
