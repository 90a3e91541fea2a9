/*
 * Saves an EdgeCollider2D's edge radius, point list, offset, and its trigger, composite and
 * effector flags. The one-argument Read gets a collider through GetOrCreate and fills it with the
 * two-argument Read in Write's order.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeEdgeCollider2D : SaveGameType
    {
        public SaveGameTypeEdgeCollider2D() : base(typeof(EdgeCollider2D)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            var outputObj = GetOrCreate<EdgeCollider2D>();
            Read(saveGameReader, outputObj);
            return outputObj;
        }

        public override void Read(SaveGameReader saveGameReader, object outputObj)
        {
            EdgeCollider2D outColl = (EdgeCollider2D)outputObj;
            outColl.edgeRadius = saveGameReader.Read<float>();
            // The points come back through Read1DArray, so their stored form must be what the
            // writer produces for a Vector2 array.
            outColl.points = saveGameReader.Read1DArray<Vector2>();
            outColl.offset = saveGameReader.Read<Vector2>();
            outColl.isTrigger = saveGameReader.Read<bool>();
            outColl.usedByComposite = saveGameReader.Read<bool>();
            outColl.usedByEffector = saveGameReader.Read<bool>();
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            EdgeCollider2D edgeCollider2D = (EdgeCollider2D)data;
            saveGameWriter.Write(edgeCollider2D.edgeRadius);
            // The whole point array is handed to the writer as one value, between the edge radius
            // and the offset.
            saveGameWriter.Write(edgeCollider2D.points);
            saveGameWriter.Write(edgeCollider2D.offset);
            saveGameWriter.Write(edgeCollider2D.isTrigger);
            saveGameWriter.Write(edgeCollider2D.usedByComposite);
            saveGameWriter.Write(edgeCollider2D.usedByEffector);
        }
    }
}
