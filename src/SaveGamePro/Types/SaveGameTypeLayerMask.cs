/*
 * Stores a LayerMask as its int bit mask and builds a new mask from that int.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeLayerMask : SaveGameType
    {
        public SaveGameTypeLayerMask() : base(typeof(LayerMask)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            LayerMask layerMask = new LayerMask();
            // Each bit of the int marks one layer, so a value of 5 (bits 0 and 2) selects layers 0
            // and 2.
            layerMask.value = saveGameReader.Read<int>();
            return layerMask;
        }

        public override void Read(SaveGameReader saveGameReader, object outputObj)
        {
            LayerMask layerMask = (LayerMask)outputObj;
            layerMask.value = saveGameReader.Read<int>();
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            LayerMask layerMask = (LayerMask)data;
            // Only the raw mask value is written, and no layer names are stored.
            saveGameWriter.Write(layerMask.value);
        }
    }
}
