/*
 * Saves a bool as the single byte BinaryWriter writes for it and reads it back with ReadBoolean,
 * boxed as object.
 */
namespace SaveGamePro.Types
{
	public class SaveGameTypebool : SaveGameType
	{
		public SaveGameTypebool ()
			: base (typeof (bool))
		{
		}
		
		public override object Read (SaveGameReader saveGameReader)
		{
			return saveGameReader.reader.ReadBoolean ();
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			bool value = (bool)data;
			saveGameWriter.writer.Write (value);
		}
	}
}
