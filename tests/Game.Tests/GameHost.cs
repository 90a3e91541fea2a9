using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
    // Starts the game as the program does, on a fresh copy of data/, and runs frames.
    public static class GameHost
    {
        public static string DataPath;

        // Host.Reset, data/ as the repository ships it copied to a temp folder (the language files
        // and each level's default saves: not what a run of the program left there), the scenes
        // registered, "MainMenuLevelSelect" (or the scene named) loaded.
        public static void Start(string scene = "MainMenuLevelSelect")
        {
            Host.Reset();
            // The previous test's copy is no longer used.
            if (DataPath != null && Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
            string data = Scenes.FindDataFolder();
            DataPath = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(DataPath, "Languages"));
            foreach (string file in Directory.GetFiles(Path.Combine(data, "Languages")))
            {
                File.Copy(file, Path.Combine(DataPath, "Languages", Path.GetFileName(file)));
            }
            foreach (string folder in Directory.GetDirectories(Path.Combine(data, "Saves")))
            {
                string level = Path.GetFileName(folder);
                Directory.CreateDirectory(Path.Combine(DataPath, "Saves", level));
                foreach (string name in new string[] { level, "STARTER" + level })
                {
                    File.Copy(Path.Combine(folder, name + ".sav"), Path.Combine(DataPath, "Saves", level, name + ".sav"));
                }
            }
            Host.DataPath = DataPath;
            Host.PersistentDataPath = Path.Combine(DataPath, "Persistent");
            // The pointer rests mid-screen, off the edges that pan the level's camera.
            Host.SetMousePosition(new Vector3(Host.ScreenWidth / 2f, Host.ScreenHeight / 2f, 0f));
            Scenes.Register();
            Host.Start(scene);
        }

        // Runs frames until the condition holds; false if it still doesn't after maxFrames.
        public static bool RunUntil(Func<bool> condition, int maxFrames = 2000)
        {
            for (int frame = 0; frame < maxFrames; frame++)
            {
                if (condition())
                {
                    return true;
                }
                if (!Host.Step())
                {
                    return condition();
                }
            }
            return condition();
        }

        // Writes a colony's save as SaveGameManager.SaveScene does: each record Base64-encoded on its
        // own, back to back.
        public static void WriteSave(string levelName, string colonyName, params string[] records)
        {
            StringBuilder file = new StringBuilder();
            foreach (string record in records)
            {
                file.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(record + "\n")));
            }
            File.WriteAllText(SavePath(levelName, colonyName), file.ToString());
        }

        // The records of a colony's save, in file order.
        public static string[] ReadSave(string levelName, string colonyName)
        {
            string file = Encoding.UTF8.GetString(SaveGameManager.FromBase64Records(File.ReadAllText(SavePath(levelName, colonyName))));
            return file.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static string SavePath(string levelName, string colonyName)
        {
            return Path.Combine(DataPath, "Saves", levelName, levelName + colonyName + ".sav");
        }

        // Loads a colony as the menu's load button does (UILoadColony: the level name, "STARTER" in
        // front for a starter colony, and the save name on SaveGameManager, then LoadScene), and runs
        // until SceneLoader has rebuilt the save and hidden the loading screen.
        public static void LoadColony(string levelName, string saveName, bool starter = false)
        {
            GameObject.FindGameObjectWithTag("SaveLoader").GetComponent<SceneLoader>()._startLevel = starter;
            SaveGameManager saveManager = Camera.main.GetComponent<SaveGameManager>();
            saveManager._levelName = (starter ? "STARTER" : "") + levelName;
            saveManager._saveName = saveName;
            saveManager.LoadScene();
            if (!RunUntil(() => LevelLoaded(levelName), 3000))
            {
                throw new TimeoutException("The level " + levelName + " didn't finish loading: " + string.Join("\n", Host.Errors));
            }
        }

        // The level scene is active, its loading screen (the canvas's last child) is hidden and the
        // managers run.
        public static bool LevelLoaded(string levelName)
        {
            if (SceneManager.GetActiveScene().name != levelName || Camera.main == null)
            {
                return false;
            }
            Transform canvas = Camera.main.GetComponent<CanvasReferenceWorldSprite>()._canvasReference;
            return !canvas.GetChild(canvas.childCount - 1).gameObject.activeSelf && Camera.main.GetComponent<GoalManager>().enabled;
        }
    }
}
