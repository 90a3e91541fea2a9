using SaveGamePro;
using UnityEngine;
using UnityEngine.UI;

namespace SaveGamePro.Examples
{
    /// <summary>
    /// Example 01
    /// </summary>
    public class Example01 : MonoBehaviour
    {
        [Tooltip("The cube we want to save it's position")]
        public Transform cube;

        [Tooltip("The cube default position. used when the user does not have any saved position.")]
        public Transform defaultPosition;

        [Tooltip("The save on destroy boolean toggle.")]
        public Toggle toggle;

        /// <summary>
        /// The save on destroy boolean. save when the cube gets destroyed for some reason
        /// </summary>
        [HideInInspector]
        public bool saveOnDestroy;

        /// <summary>
        /// The settings used to save to a file.
        /// </summary>
        protected SaveGameSettings settings;

		/// <summary>
		/// Settings are built in Awake because OnEnable reads with them, and Awake runs before
		/// OnEnable on the same object.
		/// </summary>
		private void Awake()
		{
			settings = new SaveGameSettings( SaveGameLocation.File );
		}

        private void OnEnable()
        {
            // The toggle is set from the stored flag so the UI and the field agree.
            saveOnDestroy = SaveGame.LoadIfExists<bool>("saveondestroy",settings);
            toggle.isOn = saveOnDestroy;
        }

        private void OnDestroy()
        {
            // The position is saved before the flag, and the flag is stored on every destroy so
            // the toggle state survives either way.
            if (saveOnDestroy)
            {
                SaveCubePosition();
            }
            SaveGame.Save<bool>(saveOnDestroy, "saveondestroy", settings);
        }

        /// <summary>
        /// Saves the cube position.
        /// </summary>
        public void SaveCubePosition()
        {
            SaveGame.Save<Transform>(cube.transform, "cubePosition", settings);
        }

        /// <summary>
        /// Loads the cube position.
        /// </summary>
        public void LoadCubePosition()
        {
            if (SaveGame.Exists("cubePosition", settings))
            {
                // Loads into the existing cube transform rather than creating a new object.
                SaveGame.Load<Transform>("cubePosition", cube.transform, settings);
            }
            else
            {
                // Without a saved position the cube is moved back to the default marker.
                cube.transform.position = defaultPosition.position;
            }
        }

        /// <summary>
        /// Raises the toggle value changed event.
        /// </summary>
        /// <param name="value">If set to <c>true</c> value.</param>
        public void OnToggleValueChanged(bool value)
        {
            saveOnDestroy = value;
        }
    }
}
