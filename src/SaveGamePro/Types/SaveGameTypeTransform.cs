using UnityEngine;

namespace SaveGamePro.Types
{
    /// <summary>
    /// Stores a Transform's world position, world rotation and local scale.
    /// </summary>
    public class SaveGameTypeTransform : SaveGameType
    {
        public SaveGameTypeTransform() : base(typeof(Transform)) { }

        /// <summary>
        /// Fills the Transform of a new game object.
        /// </summary>
        public override object Read(SaveGameReader saveGameReader)
        {
            var outputObj = GetOrCreate<Transform>();
            Read(saveGameReader, outputObj);
            return outputObj;
        }

        /// <summary>
        /// Reads the fields in the same order Write puts them.
        /// </summary>
        public override void Read(SaveGameReader saveGameReader, object outputObj)
        {
            Transform transform = (Transform)outputObj;
            transform.position = saveGameReader.Read<Vector3>();
            transform.rotation = saveGameReader.Read<Quaternion>();
            transform.localScale = saveGameReader.Read<Vector3>();
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            Transform transform = (Transform)data;
            saveGameWriter.Write(transform.position);
            saveGameWriter.Write(transform.rotation);
            saveGameWriter.Write(transform.localScale);
        }
    }
}
