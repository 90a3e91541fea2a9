/*
 * Stores a GradientColorKey as its Color followed by a time float, and builds a key from them.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeGradientColorKey : SaveGameType
    {
        public SaveGameTypeGradientColorKey() : base(typeof(GradientColorKey)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            GradientColorKey gradientColorKey = new GradientColorKey();
            // The color is read before the time, in the same order Write stores them.
            gradientColorKey.color = saveGameReader.Read<Color>();
            gradientColorKey.time = saveGameReader.Read<float>();
            return gradientColorKey;
        }

        public override void Read(SaveGameReader saveGameReader, object outputObj)
        {
            GradientColorKey gradientColorKey = (GradientColorKey)outputObj;
            gradientColorKey.color = saveGameReader.Read<Color>();
            gradientColorKey.time = saveGameReader.Read<float>();
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            GradientColorKey gradientColorKey = (GradientColorKey)data;
            // The Color is passed to the writer as a whole value, followed by the time.
            saveGameWriter.Write(gradientColorKey.color);
            saveGameWriter.Write(gradientColorKey.time);
        }
    }
}
