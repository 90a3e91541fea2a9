/*
 * Serializes a UI Toggle as just its isOn state, written as one bool and read back into a given or
 * new Toggle.
 */
using UnityEngine.UI;

namespace SaveGamePro.Examples
{
    public class SaveGameTypeToggle : SaveGameType {

        public SaveGameTypeToggle() : base(typeof(Toggle)) {
        
        }

        public override object Read(SaveGameReader saveGameReader) {
            Toggle valueObj = GetOrCreate<Toggle>();
            Read(saveGameReader, valueObj);
            return valueObj;
        }
        /// <summary>
        /// Reads exactly the single bool that Write stores, so both must change together.
        /// </summary>
        public override void Read(SaveGameReader saveGameReader, object outputObj) {
            Toggle valueObj = (Toggle)outputObj;
            valueObj.isOn = saveGameReader.Read<bool>();
        }

        public override void Write(object data, SaveGameWriter saveGameWriter) {
            Toggle valueObj = (Toggle)data;
            saveGameWriter.Write<bool>(valueObj.isOn);
        }
    }
}
