/*
 * Saves only a UI Dropdown's selected index and restores it onto a dropdown obtained through
 * GetOrCreate or supplied by the caller. The option list itself is not stored.
 */
using UnityEngine.UI;

namespace SaveGamePro.Types
{
    public class SaveGameTypeDropdown : SaveGameType
    {
        public SaveGameTypeDropdown() : base(typeof(Dropdown)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            Dropdown dropdown = GetOrCreate<Dropdown>();
            Read(saveGameReader, dropdown);
            return dropdown;
        }

        public override void Read(SaveGameReader saveGameReader, object outputObj)
        {
            Dropdown dropdown = (Dropdown)outputObj;
            // The stored index is applied to whatever options the dropdown already holds.
            dropdown.value = saveGameReader.Read<int>();
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            Dropdown dropdown = (Dropdown)data;
            saveGameWriter.Write(dropdown.value);
        }
    }
}
