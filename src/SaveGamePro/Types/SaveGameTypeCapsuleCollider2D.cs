/*
 * Saves a CapsuleCollider2D's direction, size, offset, and its trigger, composite and effector
 * flags, and restores them onto a collider. Read without a target gets one through GetOrCreate and
 * passes it to the two-argument Read.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeCapsuleCollider2D : SaveGameType
    {
        public SaveGameTypeCapsuleCollider2D() : base(typeof(CapsuleCollider2D)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            var outputObj = GetOrCreate<CapsuleCollider2D>();
            Read(saveGameReader, outputObj);
            return outputObj;
        }

        public override void Read(SaveGameReader saveGameReader, object outputObj)
        {
            CapsuleCollider2D outColl = (CapsuleCollider2D)outputObj;
            // The direction is read back as a CapsuleDirection2D, matching the enum value Write
            // passes to the writer.
            outColl.direction = saveGameReader.Read<CapsuleDirection2D>();
            outColl.size = saveGameReader.Read<Vector2>();
            outColl.offset = saveGameReader.Read<Vector2>();
            outColl.isTrigger = saveGameReader.Read<bool>();
            outColl.usedByComposite = saveGameReader.Read<bool>();
            outColl.usedByEffector = saveGameReader.Read<bool>();
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            CapsuleCollider2D capsuleCollider2D = (CapsuleCollider2D)data;
            // Every field is written in the same order Read takes it, and any mismatch misaligns
            // all later values.
            saveGameWriter.Write(capsuleCollider2D.direction);
            saveGameWriter.Write(capsuleCollider2D.size);
            saveGameWriter.Write(capsuleCollider2D.offset);
            saveGameWriter.Write(capsuleCollider2D.isTrigger);
            saveGameWriter.Write(capsuleCollider2D.usedByComposite);
            saveGameWriter.Write(capsuleCollider2D.usedByEffector);
        }
    }
}
