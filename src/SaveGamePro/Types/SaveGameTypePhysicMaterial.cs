/*
 * Saves a PhysicMaterial's bounce combine mode, bounciness, dynamic friction, friction combine
 * mode and static friction, and restores them onto a new or supplied material. Read without a
 * target builds a PhysicMaterial directly and fills it with the two-argument Read.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypePhysicMaterial : SaveGameType
    {
        public SaveGameTypePhysicMaterial() : base(typeof(PhysicMaterial)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            PhysicMaterial physicMaterial = new PhysicMaterial();
            Read(saveGameReader, physicMaterial);
            return physicMaterial;
        }

        public override void Read(SaveGameReader saveGameReader, object outputObj)
        {
            PhysicMaterial physicMaterial = (PhysicMaterial)outputObj;
            // Combine modes and coefficients are interleaved in the layout, so the two enum reads
            // sit at positions one and four, matching Write.
            physicMaterial.bounceCombine = saveGameReader.Read<PhysicMaterialCombine>();
            physicMaterial.bounciness = saveGameReader.Read<float>();
            physicMaterial.dynamicFriction = saveGameReader.Read<float>();
            physicMaterial.frictionCombine = saveGameReader.Read<PhysicMaterialCombine>();
            physicMaterial.staticFriction = saveGameReader.Read<float>();
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            PhysicMaterial physicMaterial = (PhysicMaterial)data;
            // A new property has to go at the same position here and in Read.
            saveGameWriter.Write(physicMaterial.bounceCombine);
            saveGameWriter.Write(physicMaterial.bounciness);
            saveGameWriter.Write(physicMaterial.dynamicFriction);
            saveGameWriter.Write(physicMaterial.frictionCombine);
            saveGameWriter.Write(physicMaterial.staticFriction);
        }
    }
}
