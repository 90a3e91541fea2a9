using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class ScratchLevelTests
    {
        private readonly ITestOutputHelper _out;
        public ScratchLevelTests(ITestOutputHelper output) { _out = output; }

        static string Enc(string rec) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(rec + "\n")); }

        void Dump()
        {
            System.Collections.Generic.HashSet<string> seen = new System.Collections.Generic.HashSet<string>();
            foreach (string e in Host.Errors)
            {
                string[] lines = e.Split('\n');
                string key = lines[0] + (lines.Length > 1 ? lines[1] : "");
                if (seen.Add(key)) _out.WriteLine("ERR " + string.Join("\n", lines, 0, Math.Min(lines.Length, 6)));
            }
            Host.Errors.Clear();
        }

        [Fact]
        public void Scratch()
        {
            GameHost.Start();
            string[] recs = File.ReadAllLines("/tmp/level/records.txt");
            StringBuilder sb = new StringBuilder();
            foreach (string r in recs) if (r.Trim().Length > 0 && !r.StartsWith("#")) sb.Append(Enc(r.Trim()));
            File.WriteAllText(Path.Combine(GameHost.DataPath, "Saves", "Level_Craters", "Level_CratersWorks.sav"), sb.ToString());
            Host.Run(5);
            Dump();
            try { GameHost.LoadColony("Level_Craters", "Works"); }
            catch (Exception e) { _out.WriteLine(e.Message.Split('\n')[0]); }
            _out.WriteLine("money " + (Camera.main == null ? "-" : Camera.main.GetComponent<PlayerMoney>()._money.ToString()) + " frame " + Time.frameCount + " objects " + GameObject.FindObjectsOfType<Transform>().Length);
            Dump();
            Host.Run(100);
            Dump();
            Camera.main.GetComponent<SaveGameManager>().SaveScene();
            Dump();
            string saved = File.ReadAllText(Path.Combine(GameHost.DataPath, "Saves", "Level_Craters", "Level_CratersWorks.sav"));
            _out.WriteLine(Encoding.UTF8.GetString(SaveGameManager.FromBase64Records(saved)));
        }
    }
}
