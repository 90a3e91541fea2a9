/*
 * Saves a char with BinaryWriter, which encodes it in the writer's text encoding (UTF-8 by
 * default), and reads it back with ReadChar.
 */
namespace SaveGamePro.Types
{
	public class SaveGameTypechar : SaveGameType
	{
		public SaveGameTypechar ()
			: base (typeof (char))
		{
		}
		
		public override object Read (SaveGameReader saveGameReader)
		{
			return saveGameReader.reader.ReadChar ();
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			char value = (char)data;
			saveGameWriter.writer.Write (value);
		}
	}
}
