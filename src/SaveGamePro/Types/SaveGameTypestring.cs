/*
 * Saves a string as BinaryWriter's length prefix followed by its encoded bytes; Write throws
 * ArgumentNullException when data is null.
 */
namespace SaveGamePro.Types
{
	public class SaveGameTypestring : SaveGameType
	{
		public SaveGameTypestring ()
			: base (typeof (string))
		{
		}
		
		public override object Read (SaveGameReader saveGameReader)
		{
			return saveGameReader.reader.ReadString ();
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			string value = (string)data;
			saveGameWriter.writer.Write (value);
		}
	}
}
