/*
 * Stores a GradientAlphaKey as two floats, alpha then time, and builds a key from them.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeGradientAlphaKey : SaveGameType
    {
        public SaveGameTypeGradientAlphaKey() : base(typeof(GradientAlphaKey)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            // The key starts from its default value and takes the two floats in Write's order.
            GradientAlphaKey gradinetColor = new GradientAlphaKey();
            gradinetColor.alpha = saveGameReader.Read<float>();
            gradinetColor.time = saveGameReader.Read<float>();
            return gradinetColor;
        }

        public override void Read(SaveGameReader saveGameReader, object outputObj)
        {
            GradientAlphaKey gradientAlphaKey = (GradientAlphaKey)outputObj;
            gradientAlphaKey.alpha = saveGameReader.Read<float>();
            gradientAlphaKey.time = saveGameReader.Read<float>();
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            GradientAlphaKey gradientAlphaKey = (GradientAlphaKey)data;
            // Alpha is written before time, and both Read overloads take them in that order.
            saveGameWriter.Write(gradientAlphaKey.alpha);
            saveGameWriter.Write(gradientAlphaKey.time);
        }
    }
}
