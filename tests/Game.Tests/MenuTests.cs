using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Start-up, level select and colony slots, through the host's menu scene.
    public class MenuTests
    {
        private static string TextOf(string objectName)
        {
            return Host.Find(objectName).GetComponent<Text>().text;
        }

        private static bool Active(string objectName)
        {
            return Host.Find(objectName).activeSelf;
        }

        [Fact]
        public void StartUpTranslatesTheMenuAndChoosesATip()
        {
            GameHost.Start();
            Host.Run(3);

            SteamManager steam = GameObject.FindGameObjectWithTag("SteamManager").GetComponent<SteamManager>();
            Assert.Equal("english", steam._currentGameLanguage);
            string[] tips = File.ReadAllText(Path.Combine(GameHost.DataPath, "Languages", "englishTips.txt")).Split('\n').Select(line => line.Split('~')[3].Trim()).ToArray();
            Assert.Contains(steam._currentGeneratedTip, tips);
            Assert.Equal("Play", TextOf("PlayLabel"));
            Assert.Equal("Craters", TextOf("Scenario_Level_CratersTitle"));
            Assert.Equal("1  Big Cliffs", TextOf("ScenarioTitle"));
            Assert.Equal("A high plateau cut by cliffs. Build up your output on the flat ground first.", TextOf("ScenarioDescription"));
            // Steam isn't running: its failed Init is the one error, logged by the game on purpose.
            Assert.Equal(new[] { "[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information." }, Host.Errors);
        }

        [Fact]
        public void LevelSelectUnlocksTheFirstScenariosAndShowsTheChosenOne()
        {
            GameHost.Start();
            Host.Run(3);

            Assert.True(File.Exists(Path.Combine(GameHost.DataPath, "Saves", "MiniSaveInfo.sav")));
            string[] open = Host.Find("ScreenLeft").transform.Cast<Transform>().Where(entry => entry.GetChild(4).gameObject.activeSelf).Select(entry => entry.name).ToArray();
            Assert.Equal(9, open.Length);
            Assert.DoesNotContain("Scenario_Level_Lakes", open);
            Assert.Equal("Goal:\n" + 500000.ToString("N0") + " kg\n3-month weight output record of:\n", TextOf("SingleGoal0Text"));

            InputScript.Run("click", "Play");
            InputScript.Run("click", "Select_Level_Craters");
            Assert.False(Active("MainMenuScreen"));
            Assert.Equal("2  Craters", TextOf("ScenarioTitle"));
            Assert.Equal("$" + 750000.ToString("N0") + "\nRevenue\nIn 10 months", TextOf("DoubleGoal0Text"));
            Assert.Equal("Sell 50\nCrates-worth of Iron\nIn 10 months", TextOf("DoubleGoal1Text"));
            Assert.True(GameHost.RunUntil(() => TextOf("PlanetTitle") == "Level_Craters", 600));
            Assert.True(Vector3.Distance(Camera.main.transform.position, Host.Find("Level_CratersView").transform.position) < 0.05f);

            InputScript.Run("click", "BackToMainMenu");
            Assert.True(Active("MainMenuScreen"));
        }

        [Fact]
        public void ColonySlotsDeleteASaveRefuseBadNamesAndStartANewColony()
        {
            GameHost.Start();
            // An index that already lists two starter colonies of Craters, written in one piece as
            // UILevelScenarioSelectSetup writes it; read on the first frame. Gamma's save has spent
            // money.
            string index = "B~True~False~False\nLevel_BigCliffs~True~False~False\nLevel_Craters~True~False~False~Alpha~False~False~14~True~Gamma~True~False~3~True\n";
            File.WriteAllText(Path.Combine(GameHost.DataPath, "Saves", "MiniSaveInfo.sav"), Convert.ToBase64String(Encoding.UTF8.GetBytes(index)));
            string gammaSave = Path.Combine(GameHost.DataPath, "Saves", "Level_Craters", "STARTERLevel_CratersGamma.sav");
            string starter = Encoding.UTF8.GetString(SaveGameManager.FromBase64Records(File.ReadAllText(Path.Combine(GameHost.DataPath, "Saves", "Level_Craters", "STARTERLevel_Craters.sav"))));
            File.WriteAllText(gammaSave, Convert.ToBase64String(Encoding.UTF8.GetBytes(starter.Replace("Player~200000~", "Player~180000~"))));
            // The hover hints' file ends in a blank line, as an editor may leave it.
            File.AppendAllText(Path.Combine(GameHost.DataPath, "Languages", "englishHoverGenerate.txt"), "\n");
            Host.Run(3);

            InputScript.Run("click", "Select_Level_Craters");
            InputScript.Run("click", "LoadColony");
            Assert.Equal("Alpha", TextOf("ColonyRow0Name"));
            Assert.Equal("FAILED", TextOf("ColonyRow0Mission"));
            Assert.Equal("MAR - Y2", TextOf("ColonyRow0Time"));
            InputScript.Run("click", "ColonyDown");
            Assert.Equal("COMPLETED", TextOf("ColonyRow1Mission"));
            InputScript.Run("click", "DeleteButton");
            InputScript.Run("click", "ConfirmDelete");
            Assert.False(File.Exists(gammaSave));
            Assert.False(Active("ColonyRow1"));
            Assert.False(Active("DeleteConfirm"));

            InputScript.Run("click", "NewColony");
            InputScript.Run("click", "StartColony");
            Assert.True(Active("ErrorNameEmpty"));
            InputScript.Run("type", "ColonyName a/b");
            InputScript.Run("click", "StartColony");
            Assert.True(Active("ErrorNameInvalid"));
            InputScript.Run("type", "ColonyName ALPHA");
            InputScript.Run("click", "StartColony");
            Assert.True(Active("ErrorNameUsed"));
            Host.Run(5);
            Assert.Equal("MainMenuLevelSelect", SceneManager.GetActiveScene().name);
            // Spaces around a used name make it no new one: its save would go over Alpha's.
            Host.Find("ColonyName").GetComponent<InputField>().text = " Alpha ";
            InputScript.Run("click", "StartColony");
            Host.Run(5);
            Assert.Equal("MainMenuLevelSelect", SceneManager.GetActiveScene().name);

            // A new colony of the deleted one's name starts fresh.
            InputScript.Run("type", "ColonyName Gamma");
            InputScript.Run("click", "StartColony");
            Assert.True(GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "IntermediateLoadScene", 10));
            Assert.Equal(GameObject.FindGameObjectWithTag("SteamManager").GetComponent<SteamManager>()._currentGeneratedTip, TextOf("LoadingTip"));
            Assert.True(GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "Level_Craters", 10));
            SceneLoader loader = GameObject.FindGameObjectWithTag("SaveLoader").GetComponent<SceneLoader>();
            Assert.True(loader._startLevel);
            Assert.Equal("STARTERLevel_Craters", loader._loadLevelName);
            Assert.Equal("Gamma", loader._loadFileString);
            Assert.True(GameHost.RunUntil(() => GameHost.LevelLoaded("Level_Craters"), 3000));
            Assert.Equal(200000, Camera.main.GetComponent<PlayerMoney>()._money);
            // The blank line ends no loading: the error hints that follow the hover hints are made.
            Assert.Equal(34, Camera.main.GetComponent<DragSelecter>()._cursorSetter._loader._errorGenerates.Count);
            Assert.True(File.Exists(gammaSave));
            string saved = Encoding.UTF8.GetString(SaveGameManager.FromBase64Records(File.ReadAllText(Path.Combine(GameHost.DataPath, "Saves", "MiniSaveInfo.sav"))));
            Assert.Contains("Level_Craters~True~True~False~Alpha~False~False~14~True~Gamma~False~False~0~True\n", saved);
        }
    }
}
