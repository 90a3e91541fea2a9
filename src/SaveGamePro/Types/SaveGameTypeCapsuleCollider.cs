/*
 * Saves a CapsuleCollider's center, axis, height, radius and trigger flag and restores them onto
 * an existing or newly obtained collider. The Read that takes no target calls GetOrCreate and
 * passes the result to the two-argument Read, so both paths read the same layout.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeCapsuleCollider : SaveGameType
    {
        public SaveGameTypeCapsuleCollider() : base(typeof(CapsuleCollider)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            var outputObj = GetOrCreate<CapsuleCollider>();
            Read(saveGameReader, outputObj);
            return outputObj;
        }

        public override void Read(SaveGameReader saveGameReader, object outputObj)
        {
            CapsuleCollider outColl = (CapsuleCollider)outputObj;
            outColl.center = saveGameReader.Read<Vector3>();
            // The axis is stored as a plain int, matching the int-typed direction property.
            outColl.direction = saveGameReader.Read<int>();
            outColl.height = saveGameReader.Read<float>();
            outColl.radius = saveGameReader.Read<float>();
            outColl.isTrigger = saveGameReader.Read<bool>();
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            CapsuleCollider capsuleCollider = (CapsuleCollider)data;
            // Write order is center, direction, height, radius, then the trigger flag, and Read
            // mirrors it.
            saveGameWriter.Write(capsuleCollider.center);
            saveGameWriter.Write(capsuleCollider.direction);
            saveGameWriter.Write(capsuleCollider.height);
            saveGameWriter.Write(capsuleCollider.radius);
            saveGameWriter.Write(capsuleCollider.isTrigger);
        }
    }
}
