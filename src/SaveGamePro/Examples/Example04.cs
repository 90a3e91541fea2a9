/*
 * Shows a list of achievements kept in a static dictionary that every instance shares, drawn as
 * one Text per entry under a container. Awake, a toggle and Load each rebuild the list by clearing
 * it and instantiating the prefab again. Save and Load use the same identifier, and Load replaces
 * the whole dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using SaveGamePro;

namespace SaveGamePro.Examples {
    public class Example04: MonoBehaviour {

        public Transform achievementsContainer;

        public Text achievementTextPrefab;

        public static Dictionary<string, bool> achievements = new Dictionary<string, bool> {
            { "Achievement 1", false },
            { "Achievement 2", false },
            { "Achievement 3", false },
        };

        void Awake() {
            SetupAchievements();
        }

        public void UnlockAchievement(string key) {
            // Flips the stored value, so a second call locks it again; a key not in the dictionary
            // throws.
            achievements[key] = !achievements[key];
            SetupAchievements();
        }

        public void Save() {
            SaveGame.Save(achievements, "achievements");
        }

        public void Load() {
            achievements = SaveGame.LoadDictionary<string, bool>("achievements");
            SetupAchievements();
        }

        public void SetupAchievements() {
            ClearAchievements();

            foreach (KeyValuePair<string, bool> achievement in achievements) {
                Text achievementText = Instantiate(achievementTextPrefab, achievementsContainer);
                string unlocked = achievement.Value ? "Unlocked" : "Locked";
                achievementText.text = string.Format("{0}: {1}", achievement.Key, unlocked);
            }
        }

        public void ClearAchievements() {
            // Destroy is deferred to the end of the frame, so childCount stays fixed and every
            // child is reached by index.
            for (int i = 0; i < achievementsContainer.childCount; i++) {
                Transform t = achievementsContainer.GetChild(i);
                Destroy(t.gameObject);
            }
        }
    }
}
