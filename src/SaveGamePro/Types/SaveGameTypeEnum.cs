/*
 * Stores any enum value as an int, and Read returns a boxed int rather than a value of the
 * original enum type.
 */
using System;

namespace SaveGamePro.Types
{
    public class SaveGameTypeEnum : SaveGameType
    {
        public SaveGameTypeEnum() : base(typeof(System.Enum)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            return saveGameReader.Read<int>();
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            saveGameWriter.Write((int)data);
        }
    }
}
