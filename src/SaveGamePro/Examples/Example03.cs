/*
 * Saves the assigned transforms as one array under the key "transforms" with SaveGame's default
 * settings, and loads them back into those same transforms.
 */
using SaveGamePro;
using UnityEngine;
using UnityEngine.UI;

namespace SaveGamePro.Examples
{
    /// <summary>
    /// Example 03
    /// </summary>
	public class Example03 : MonoBehaviour
	{
        [Tooltip("Specify the transforms that you want to save.")]
        public Transform[] transforms;

		public void Save()
		{
			SaveGame.Save<Transform> ( transforms, "transforms");
		}

		public void Load()
		{
			SaveGame.Load1DArray<Transform>("transforms", transforms);
		}
	}
}
