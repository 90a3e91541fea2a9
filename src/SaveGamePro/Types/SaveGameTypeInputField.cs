/*
 * Saves only an InputField's text and restores it onto a field obtained through GetOrCreate or
 * supplied by the caller.
 */
using UnityEngine.UI;

namespace SaveGamePro.Types
{
    public class SaveGameTypeInputField : SaveGameType
    {
        public SaveGameTypeInputField() : base(typeof(InputField)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            InputField inputField = GetOrCreate<InputField>();
            Read(saveGameReader, inputField);
            return inputField;
        }

        public override void Read(SaveGameReader saveGameReader, object outputObj)
        {
            InputField inputField = (InputField)outputObj;
            // The whole stored string replaces the field's current text.
            inputField.text = saveGameReader.Read<string>();
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            InputField inputField = (InputField)data;
            saveGameWriter.Write(inputField.text);
        }
    }
}
