/*
 * Saves eight settings of a CompositeCollider2D: edge radius, generation type, geometry type,
 * vertex distance, offset, and the trigger, composite and effector flags. The one-argument Read
 * gets a collider through GetOrCreate and passes it to the two-argument Read, which assigns the
 * values in Write's order.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeCompositeCollider2D : SaveGameType
    {
        public SaveGameTypeCompositeCollider2D() : base(typeof(CompositeCollider2D)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            var outputObj = GetOrCreate<CompositeCollider2D>();
            Read(saveGameReader, outputObj);
            return outputObj;
        }

        public override void Read(SaveGameReader saveGameReader, object outputObj)
        {
            CompositeCollider2D outColl = (CompositeCollider2D)outputObj;
            outColl.edgeRadius = saveGameReader.Read<float>();
            // The two enum settings are read back with their own nested enum types, mirroring the
            // values Write hands to the writer.
            outColl.generationType = saveGameReader.Read<CompositeCollider2D.GenerationType>();
            outColl.geometryType = saveGameReader.Read<CompositeCollider2D.GeometryType>();
            outColl.vertexDistance = saveGameReader.Read<float>();
            outColl.offset = saveGameReader.Read<Vector2>();
            outColl.isTrigger = saveGameReader.Read<bool>();
            outColl.usedByComposite = saveGameReader.Read<bool>();
            outColl.usedByEffector = saveGameReader.Read<bool>();
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            CompositeCollider2D compositeCollider2D = (CompositeCollider2D)data;
            // This order is the stored layout, so a new field has to go at the same position in
            // both methods.
            saveGameWriter.Write(compositeCollider2D.edgeRadius);
            saveGameWriter.Write(compositeCollider2D.generationType);
            saveGameWriter.Write(compositeCollider2D.geometryType);
            saveGameWriter.Write(compositeCollider2D.vertexDistance);
            saveGameWriter.Write(compositeCollider2D.offset);
            saveGameWriter.Write(compositeCollider2D.isTrigger);
            saveGameWriter.Write(compositeCollider2D.usedByComposite);
            saveGameWriter.Write(compositeCollider2D.usedByEffector);
        }
    }
}
