/*
 * Stores a Bounds as two Vector3 values, center then size, and rebuilds it through the
 * center-and-size constructor.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeBounds : SaveGameType
    {
        public SaveGameTypeBounds() : base(typeof(Bounds)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            // Arguments are evaluated left to right, so the first vector read is the center and
            // the second is the size.
            return new Bounds(
                saveGameReader.Read<Vector3>(),
                saveGameReader.Read<Vector3>());
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            Bounds bounds = (Bounds)data;
            saveGameWriter.Write(bounds.center);
            saveGameWriter.Write(bounds.size);
        }
    }
}
