/*
 * Saves a byte as one raw byte and returns ReadByte's result boxed; Write needs data to hold a
 * boxed byte exactly.
 */
namespace SaveGamePro.Types
{
	public class SaveGameTypebyte : SaveGameType
	{
		public SaveGameTypebyte ()
			: base (typeof (byte))
		{
		}
		
		public override object Read (SaveGameReader saveGameReader)
		{
			return saveGameReader.reader.ReadByte ();
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			byte value = (byte)data;
			saveGameWriter.writer.Write (value);
		}
	}
}
