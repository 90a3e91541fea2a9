/*
 * Converts TimeSpan values for saving and loading; SaveGameTypeManager creates it through its
 * parameterless constructor and keys it under TimeSpan.
 */
using System;

namespace SaveGamePro.Types
{
    /// <summary>
    /// Stores a TimeSpan as its ticks, a long.
    /// </summary>
    public class SaveGameTypeTimeSpan : SaveGameType
    {
        public SaveGameTypeTimeSpan() : base(typeof(TimeSpan)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            // A tick is 100 nanoseconds, so a value such as 1.5 seconds round-trips exactly as
            // 15,000,000 ticks.
            return new TimeSpan(saveGameReader.Read<long>());
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            TimeSpan timeSpan = (TimeSpan)data;
            saveGameWriter.Write(timeSpan.Ticks);
        }
    }
}
