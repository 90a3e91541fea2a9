using UnityEngine;

namespace SaveGamePro
{
	/// <summary>
	/// Sets the location where the data will be saved.
	/// </summary>	
	public enum SaveGameLocation
	{
        /// <summary>
        /// Saves the data in the game's File System. This is the default, and it
        /// is recommended for all platforms, except WebGL.
        /// </summary>     
		File,
        /// <summary>
        /// Saves a small amount of data in PlayerPrefs. This a limited storage and is recommended only for small amounts of data. 
        /// </summary>   
		PlayerPrefs,
        /// <summary>
        /// Saves the data in memory, so that it won't persist after the game has stopped. 
        /// This is very useful for temporary data storage, or for preview features.
        /// </summary>    
		Memory
	}
}
