/*
 * Stores a DateTime as seven int components, year through millisecond, followed by its Kind, and
 * rebuilds it with the constructor that takes those same eight values.
 */
using System;

namespace SaveGamePro.Types
{
    public class SaveGameTypeDateTime : SaveGameType
    {
        public SaveGameTypeDateTime() : base(typeof(DateTime)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            // Arguments are evaluated left to right, so the reads map to year, month, day, hour,
            // minute, second, millisecond and kind.
            return new DateTime(
                saveGameReader.Read<int>(),
                saveGameReader.Read<int>(),
                saveGameReader.Read<int>(),
                saveGameReader.Read<int>(),
                saveGameReader.Read<int>(),
                saveGameReader.Read<int>(),
                saveGameReader.Read<int>(),
                saveGameReader.Read<DateTimeKind>());
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            DateTime date = (DateTime)data;
            saveGameWriter.Write(date.Year);
            saveGameWriter.Write(date.Month);
            saveGameWriter.Write(date.Day);
            saveGameWriter.Write(date.Hour);
            saveGameWriter.Write(date.Minute);
            saveGameWriter.Write(date.Second);
            // Only whole milliseconds are written, so ticks finer than a millisecond do not
            // survive a round trip.
            saveGameWriter.Write(date.Millisecond);
            saveGameWriter.Write(date.Kind);
        }
    }
}
