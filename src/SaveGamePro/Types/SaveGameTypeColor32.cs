/*
 * Stores a Color32 as four single bytes in r, g, b, a order, one byte per channel, and rebuilds it
 * with the four-byte constructor.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeColor32 : SaveGameType
    {
        public SaveGameTypeColor32() : base(typeof(Color32)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            // The reads are typed as byte to match the byte channels Write passes to the writer,
            // and left-to-right evaluation keeps them in channel order.
            return new Color32(
                saveGameReader.Read<byte>(),
                saveGameReader.Read<byte>(),
                saveGameReader.Read<byte>(),
                saveGameReader.Read<byte>());
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            Color32 color = (Color32)data;
            saveGameWriter.Write(color.r);
            saveGameWriter.Write(color.g);
            saveGameWriter.Write(color.b);
            saveGameWriter.Write(color.a);
        }
    }
}
