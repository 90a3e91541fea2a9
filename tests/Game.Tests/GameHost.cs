using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
    // Starts the game as the program does, on a fresh copy of data/, and runs frames.
    public static class GameHost
    {
        public static string DataPath;

        // Host.Reset, data/ copied to a temp folder, the scenes registered, "MainMenuLevelSelect" loaded.
        public static void Start()
        {
            Host.Reset();
            DataPath = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
            CopyFolder(Scenes.FindDataFolder(), DataPath);
            Host.DataPath = DataPath;
            Host.PersistentDataPath = Path.Combine(DataPath, "Persistent");
            Scenes.Register();
            Host.Start("MainMenuLevelSelect");
        }

        private static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string folder in Directory.GetDirectories(from))
            {
                CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
            }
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
