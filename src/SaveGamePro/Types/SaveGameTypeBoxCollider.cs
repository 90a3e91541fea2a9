/*
 * Saves a BoxCollider's center, size and trigger flag and restores them onto a collider. Read
 * without a target gets a collider through GetOrCreate and fills it with the two-argument Read, so
 * both load paths share one field order.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeBoxCollider : SaveGameType
    {
        public SaveGameTypeBoxCollider() : base(typeof(BoxCollider)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            var outputObj = GetOrCreate<BoxCollider>();
            Read(saveGameReader, outputObj);
            return outputObj;
        }

        public override void Read(SaveGameReader saveGameReader, object outputObj)
        {
            BoxCollider outColl = (BoxCollider)outputObj;
            // The order must match Write: center, size, then the trigger flag.
            outColl.center = saveGameReader.Read<Vector3>();
            outColl.size = saveGameReader.Read<Vector3>();
            outColl.isTrigger = saveGameReader.Read<bool>();
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            BoxCollider boxCollider = (BoxCollider)data;
            saveGameWriter.Write(boxCollider.center);
            saveGameWriter.Write(boxCollider.size);
            saveGameWriter.Write(boxCollider.isTrigger);
        }
    }
}
