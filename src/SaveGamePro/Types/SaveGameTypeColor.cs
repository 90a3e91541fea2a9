/*
 * Stores a Color as four floats in r, g, b, a order and rebuilds it through the four-argument
 * constructor.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeColor : SaveGameType
    {
        public SaveGameTypeColor() : base(typeof(Color)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            // Constructor arguments are evaluated left to right, so the four reads land as red,
            // green, blue and alpha.
            return new Color(
                saveGameReader.Read<float>(),
                saveGameReader.Read<float>(),
                saveGameReader.Read<float>(),
                saveGameReader.Read<float>());
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            Color color = (Color)data;
            saveGameWriter.Write(color.r);
            saveGameWriter.Write(color.g);
            saveGameWriter.Write(color.b);
            saveGameWriter.Write(color.a);
        }
    }
}
