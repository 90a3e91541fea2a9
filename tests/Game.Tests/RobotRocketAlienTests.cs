using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    // Jobs J25-J27: drones carry crates between stations, a rocket base loads and launches its
    // rocket, aliens and military robots find their targets.
    public class RobotRocketAlienTests
    {
        private readonly ITestOutputHelper _out;

        public RobotRocketAlienTests(ITestOutputHelper output)
        {
            _out = output;
        }

        private static SceneLoader Loader()
        {
            return GameObject.FindGameObjectWithTag("SaveLoader").GetComponent<SceneLoader>();
        }

        [Fact]
        public void Scratch()
        {
            GameHost.Start();
            GameHost.LoadColony("Level_Craters", "Robots");
            Host.Errors.Clear();
            GameObject rocketBase = Object.Instantiate(Loader()._rocketPrefab, new Vector3(10f, 0f, 10f), Quaternion.identity);
            rocketBase.SetActive(true);
            Host.Run(5);
            foreach (string e in Host.Errors.Distinct().Take(10))
            {
                _out.WriteLine(e);
            }
        }
    }
}
