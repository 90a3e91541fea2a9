/*
 * Stores a DateTimeOffset as seven int components, year through millisecond, then its offset from
 * UTC as a TimeSpan, and rebuilds it with the matching eight-argument constructor.
 */
using System;

namespace SaveGamePro.Types
{
    public class SaveGameTypeDateTimeOffset : SaveGameType
    {
        public SaveGameTypeDateTimeOffset() : base(typeof(DateTimeOffset)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            // The components are the clock values at that offset, so pairing them with the saved
            // offset restores the same instant.
            return new DateTimeOffset(
                saveGameReader.Read<int>(),
                saveGameReader.Read<int>(),
                saveGameReader.Read<int>(),
                saveGameReader.Read<int>(),
                saveGameReader.Read<int>(),
                saveGameReader.Read<int>(),
                saveGameReader.Read<int>(),
                saveGameReader.Read<TimeSpan>());
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            DateTimeOffset dateTimeOffset = (DateTimeOffset)data;
            saveGameWriter.Write(dateTimeOffset.Year);
            saveGameWriter.Write(dateTimeOffset.Month);
            saveGameWriter.Write(dateTimeOffset.Day);
            saveGameWriter.Write(dateTimeOffset.Hour);
            saveGameWriter.Write(dateTimeOffset.Minute);
            saveGameWriter.Write(dateTimeOffset.Second);
            saveGameWriter.Write(dateTimeOffset.Millisecond);
            // The offset is written last, after the millisecond, matching the final argument Read
            // passes to the constructor.
            saveGameWriter.Write(dateTimeOffset.Offset);
        }
    }
}
