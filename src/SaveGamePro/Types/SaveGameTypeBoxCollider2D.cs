/*
 * Saves seven settings of a BoxCollider2D: auto-tiling, edge radius, trigger flag, size, offset,
 * and the composite and effector flags. The one-argument Read gets a collider through GetOrCreate
 * and hands it to the two-argument Read, which assigns the values back in the order Write emitted
 * them.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeBoxCollider2D : SaveGameType
    {
        public SaveGameTypeBoxCollider2D() : base(typeof(BoxCollider2D)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            var outputObj = GetOrCreate<BoxCollider2D>();
            Read(saveGameReader, outputObj);
            return outputObj;
        }

        public override void Read(SaveGameReader saveGameReader, object outputObj)
        {
            BoxCollider2D outColl = (BoxCollider2D)outputObj;
            // Each assignment takes the next value from the stream, so moving a line here without
            // moving its partner in Write shifts every later field onto the wrong data.
            outColl.autoTiling = saveGameReader.Read<bool>();
            outColl.edgeRadius = saveGameReader.Read<float>();
            outColl.isTrigger = saveGameReader.Read<bool>();
            outColl.size = saveGameReader.Read<Vector2>();
            outColl.offset = saveGameReader.Read<Vector2>();
            outColl.usedByComposite = saveGameReader.Read<bool>();
            outColl.usedByEffector = saveGameReader.Read<bool>();
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            BoxCollider2D boxCollider2D = (BoxCollider2D)data;
            // The sequence of writes is the stored layout for this type.
            saveGameWriter.Write(boxCollider2D.autoTiling);
            saveGameWriter.Write(boxCollider2D.edgeRadius);
            saveGameWriter.Write(boxCollider2D.isTrigger);
            saveGameWriter.Write(boxCollider2D.size);
            saveGameWriter.Write(boxCollider2D.offset);
            saveGameWriter.Write(boxCollider2D.usedByComposite);
            saveGameWriter.Write(boxCollider2D.usedByEffector);
        }
    }
}
