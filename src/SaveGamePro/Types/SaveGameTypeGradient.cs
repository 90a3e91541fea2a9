/*
 * Saves a Gradient's mode, alpha keys and color keys and restores them onto a new or supplied
 * gradient. Read without a target builds a Gradient directly and fills it through the two-argument
 * Read.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeGradient : SaveGameType
    {
        public SaveGameTypeGradient() : base(typeof(Gradient)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            Gradient gradient = new Gradient();
            Read(saveGameReader, gradient);
            return gradient;
        }

        public override void Read(SaveGameReader saveGameReader, object outputObj)
        {
            Gradient gradient = (Gradient)outputObj;
            // Each key array is read as a one-dimensional array, alpha keys before color keys, as
            // Write stores them.
            gradient.mode = saveGameReader.Read<GradientMode>();
            gradient.alphaKeys = saveGameReader.Read1DArray<GradientAlphaKey>();
            gradient.colorKeys = saveGameReader.Read1DArray<GradientColorKey>();
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            Gradient gradient = (Gradient)data;
            saveGameWriter.Write(gradient.mode);
            saveGameWriter.Write(gradient.alphaKeys);
            saveGameWriter.Write(gradient.colorKeys);
        }
    }
}
