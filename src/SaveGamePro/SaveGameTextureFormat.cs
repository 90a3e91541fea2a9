namespace SaveGamePro
{
    /// <summary>
    /// The file format that will be used to save <see cref="UnityEngine.Texture2D"/>, and  <see cref="UnityEngine.RenderTexture"/> objects. 
    /// </summary>
    public enum SaveGameTextureFormat
    {
        /// <summary>
        /// Saves images in EXR format (without alpha transparency)
        /// </summary>
        EXR,
        /// <summary>
        /// Saves images in JPG format (without alpha transparency)
        /// </summary>       
        JPG,
        /// <summary>
        /// Saves images in PNG format (with alpha transparency)
        /// </summary>
        PNG  
    }
}
