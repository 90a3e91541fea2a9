/*
 * Saves and loads no material data: Write and Read only log an error, and Read returns null.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeMaterial : SaveGameType
    {
        public SaveGameTypeMaterial() : base(typeof(Material)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            Debug.LogError("SaveGamePro: Material Type removed, doe to it's unknown properties and shader, but we have plan to add it.");
            return null;
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            // Nothing is written to the stream, which matches a Read that also takes nothing from
            // it.
            Debug.LogError("SaveGamePro: Material Type removed, doe to it's unknown properties and shader, but we have plan to add it.");
        }
    }
}
