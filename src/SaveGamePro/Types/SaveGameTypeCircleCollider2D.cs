/*
 * Saves a CircleCollider2D's radius, offset, and its trigger, composite and effector flags, and
 * restores them in the same sequence. The one-argument Read gets a collider through GetOrCreate
 * and fills it with the two-argument Read.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeCircleCollider2D : SaveGameType
    {
        public SaveGameTypeCircleCollider2D() : base(typeof(CircleCollider2D)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            var outputObj = GetOrCreate<CircleCollider2D>();
            Read(saveGameReader, outputObj);
            return outputObj;
        }

        public override void Read(SaveGameReader saveGameReader, object outputObj)
        {
            CircleCollider2D outColl = (CircleCollider2D)outputObj;
            // Radius comes first because Write emits it first, and the remaining fields follow in
            // Write's order.
            outColl.radius = saveGameReader.Read<float>();
            outColl.offset = saveGameReader.Read<Vector2>();
            outColl.isTrigger = saveGameReader.Read<bool>();
            outColl.usedByComposite = saveGameReader.Read<bool>();
            outColl.usedByEffector = saveGameReader.Read<bool>();
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            CircleCollider2D capsuleCollider2D = (CircleCollider2D)data;
            // The three flags are written last, trigger before composite before effector, and Read
            // assigns them in that order.
            saveGameWriter.Write(capsuleCollider2D.radius);
            saveGameWriter.Write(capsuleCollider2D.offset);
            saveGameWriter.Write(capsuleCollider2D.isTrigger);
            saveGameWriter.Write(capsuleCollider2D.usedByComposite);
            saveGameWriter.Write(capsuleCollider2D.usedByEffector);
        }
    }
}
