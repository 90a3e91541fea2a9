using System;
using System.Collections.Generic;
using System.IO;
using SaveGamePro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveGameProTests
    {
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

            Assert.True(File.Exists(Path.Combine(folder, "int")));
            Assert.Equal(42, SaveGame.Load<int>("int"));
            Assert.Equal("hello", SaveGame.Load<string>("string"));
            Vector3 vector = SaveGame.Load<Vector3>("vector");
            Assert.Equal(new[] { 1.5f, -2f, 3f }, new[] { vector.x, vector.y, vector.z });
            Assert.Equal(new List<int> { 3, 1, 2 }, SaveGame.LoadList<int>("list"));
            Assert.Equal(new Dictionary<string, bool> { { "a", true }, { "b", false } }, SaveGame.LoadDictionary<string, bool>("dictionary"));

            Directory.Delete(folder, true);
        }

        [Fact]
        public void LoadIfExistsOfAMissingIdentifierGivesTheDefault()
        {
            NewSaveFolder();

            Assert.Equal(0, SaveGame.LoadIfExists<int>("missing"));
            Assert.Null(SaveGame.LoadIfExists<string>("missing"));
        }
    }
}
