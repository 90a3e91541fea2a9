/*
 * These tests send values through SaveGame into a new temporary folder that
 * Host.PersistentDataPath points at, and then read them back. They cover plain values, the demo
 * scene driven frame by frame through Host and InputScript, and saves held in memory. The examples
 * test checks three kinds of saved values: those saved by button clicks, those saved when
 * Host.Quit runs, and those found on a second start in the same folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SaveGamePro;
using SaveGamePro.Examples;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SaveGameProTests
    {
        /// <summary>
        /// Each call makes a separate folder, so saves from one test never meet another's. It sets
        /// the persistent path before any Save so that files land in that folder. The "N" format
        /// gives the Guid as 32 hex digits with no hyphens.
        /// </summary>
        private static string NewSaveFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "savepro-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Host.PersistentDataPath = folder;
            return folder;
        }

        [Fact]
        public void SaveThenLoadGivesBackTheValuesFromFiles()
        {
            string folder = NewSaveFolder();

            SaveGame.Save(42, "int");
            SaveGame.Save("hello", "string");
            SaveGame.Save(new Vector3(1.5f, -2f, 3f), "vector");
            SaveGame.Save(new List<int> { 3, 1, 2 }, "list");
            SaveGame.Save(new Dictionary<string, bool> { { "a", true }, { "b", false } }, "dictionary");

            // The identifier is used as the file name, directly inside the persistent folder.
            Assert.True(File.Exists(Path.Combine(folder, "int")));
            Assert.Equal(42, SaveGame.Load<int>("int"));
            Assert.Equal("hello", SaveGame.Load<string>("string"));
            Vector3 vector = SaveGame.Load<Vector3>("vector");
            Assert.Equal(new[] { 1.5f, -2f, 3f }, new[] { vector.x, vector.y, vector.z });
            // The list must come back in its saved order, 3, 1, 2, with no sorting.
            Assert.Equal(new List<int> { 3, 1, 2 }, SaveGame.LoadList<int>("list"));
            Assert.Equal(new Dictionary<string, bool> { { "a", true }, { "b", false } }, SaveGame.LoadDictionary<string, bool>("dictionary"));

            // The recursive delete also removes every file the saves wrote.
            Directory.Delete(folder, true);
        }

        // The demo scene, started on a save folder (it reads nothing from data/).
        private static void StartExamples(string folder)
        {
            // The paths are set after Reset and before Start, so the scene starts on the save
            // folder.
            Host.Reset();
            Host.PersistentDataPath = folder;
            Host.DataPath = folder;
            Scenes.Register();
            Host.Start(Scenes.SaveGameProExamplesScene);
            // One frame runs so the scene's start-up has happened before any click.
            Host.Run(1);
        }

        /// <summary>
        /// The axis is held at 1 for the given frames and then released. Here each frame moves the
        /// cube one unit: two Horizontal frames put it at x 2.
        /// </summary>
        private static void Move(string axis, int frames)
        {
            Host.SetAxis(axis, 1f);
            Host.Run(frames);
            Host.SetAxis(axis, 0f);
        }

        private static Vector3 Position(string name)
        {
            return Host.Find(name).transform.position;
        }

        // SaveGamePro's examples round-trip through files: the cube's Transform (Example01) and
        // the three cubes as one array (Example03) come back where they were saved; the score and
        // the amount per click (Example02), the achievements dictionary (Example04) and a Toggle
        // through the example converter SaveGameTypeToggle are restored; what Example01 and
        // Example02 save when the program quits is there on the next start.
        [Fact]
        public void ExamplesSaveAndLoadTheirValuesThroughFiles()
        {
            string folder = NewSaveFolder();
            StartExamples(folder);
            Move("Horizontal", 2);
            InputScript.Run("click", "Example01 SaveCubePosition");
            InputScript.Run("click", "Example03 Save");
            Move("Vertical", 3);
            // Three Vertical frames after the save add y 3. Loading then gives back the saved (2,
            // 0, 0).
            Assert.Equal(new Vector3(2f, 3f, 0f), Position("Cube"));
            InputScript.Run("click", "Example01 LoadCubePosition");
            InputScript.Run("click", "Example03 Load");
            Assert.Equal(new Vector3(2f, 0f, 0f), Position("Cube"));
            Assert.Equal(new Vector3(8f, 0f, 5f), Position("Array Cube 2"));

            // No amount per click saved yet: it starts at the Inspector's 1 until one is typed.
            Assert.Equal("1", Host.Find("ScoreToAdd").GetComponent<InputField>().text);
            InputScript.Run("type", "ScoreToAdd 2");
            InputScript.Run("click", "Example02 AddScore");
            InputScript.Run("click", "Example02 AddScore");
            InputScript.Run("click", "Example02 SaveScore");
            InputScript.Run("type", "ScoreToAdd 5");
            InputScript.Run("click", "Example02 AddScore");
            // The score is traced as 2 + 2 = 4, which is saved, then 5 more for 9. The saved 4 is
            // what LoadScore gives after the restart.
            Assert.Equal("Score: 9", Host.Find("Score").GetComponent<Text>().text);

            InputScript.Run("click", "Example04 UnlockAchievement \"Achievement 2\"");
            InputScript.Run("click", "Example04 Save");
            InputScript.Run("click", "Example04 UnlockAchievement \"Achievement 2\"");
            // Load puts back the dictionary saved after the first unlock.
            InputScript.Run("click", "Example04 Load");
            // A frame runs before the rows' text is read.
            Host.Run(1);
            Transform rows = Host.Find("Example04").GetComponent<Example04>().achievementsContainer;
            Assert.Equal(new[] { "Achievement 1: Locked", "Achievement 2: Unlocked", "Achievement 3: Locked" },
                Enumerable.Range(0, rows.childCount).Select(i => rows.GetChild(i).GetComponent<Text>().text));

            Toggle saveOnDestroy = Host.Find("Save On Destroy").GetComponent<Toggle>();
            Assert.False(saveOnDestroy.isOn);
            InputScript.Run("toggle", "\"Save On Destroy\"");
            Assert.True(Host.Find("Example01").GetComponent<Example01>().saveOnDestroy);
            SaveGame.Save(saveOnDestroy, "toggle");
            Toggle other = Host.Find("Save On Score Changed").GetComponent<Toggle>();
            other.isOn = false;
            // The saved state of the toggle that was switched on is loaded into the other toggle,
            // which was set off.
            SaveGame.Load("toggle", other);
            Assert.True(other.isOn);
            // One more frame moves the cube to x 3. With saveOnDestroy on, Quit saves that
            // position, and LoadCubePosition gives it back after the restart.
            Move("Horizontal", 1);
            Assert.Empty(Host.Errors);
            Host.Quit();
            // Quit saved the last amount typed, 5, under this nested identifier.
            Assert.Equal(5, SaveGame.Load<int>("configurations/scoreToAdd"));

            // The second start uses the same folder, so it finds what the first run wrote.
            StartExamples(folder);
            Assert.True(Host.Find("Save On Destroy").GetComponent<Toggle>().isOn);
            Assert.Equal("5", Host.Find("ScoreToAdd").GetComponent<InputField>().text);
            InputScript.Run("click", "Example02 LoadScore");
            Assert.Equal("Score: 4", Host.Find("Score").GetComponent<Text>().text);
            InputScript.Run("click", "Example01 LoadCubePosition");
            Assert.Equal(new Vector3(3f, 0f, 0f), Position("Cube"));
            Assert.Empty(Host.Errors);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void LoadIfExistsOfAMissingIdentifierGivesTheDefault()
        {
            NewSaveFolder();

            // A missing identifier gives the type's default: 0 for int and null for string.
            Assert.Equal(0, SaveGame.LoadIfExists<int>("missing"));
            Assert.Null(SaveGame.LoadIfExists<string>("missing"));

            // A save kept in memory is found and loaded, and Delete and Clear remove it.
            SaveGameSettings memory = new SaveGameSettings(SaveGameLocation.Memory);
            SaveGame.Save(7, "kept", memory);
            Assert.Equal(7, SaveGame.LoadIfExists<int>("kept", memory));
            SaveGame.Delete("kept", memory);
            // After Delete, the memory save is gone, so the default 0 comes back.
            Assert.Equal(0, SaveGame.LoadIfExists<int>("kept", memory));
            SaveGame.Save(7, "kept", memory);
            // Clear removes the memory save as well, just as Delete did.
            SaveGame.Clear(memory);
            Assert.Equal(0, SaveGame.LoadIfExists<int>("kept", memory));
        }
    }
}
