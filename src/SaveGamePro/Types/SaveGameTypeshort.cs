/*
 * Saves a short as two little-endian bytes, so 258 is written as 2 then 1, and ReadInt16 reverses
 * that.
 */
namespace SaveGamePro.Types
{
	public class SaveGameTypeshort : SaveGameType
	{
		public SaveGameTypeshort ()
			: base (typeof (short))
		{
		}
		
		public override object Read (SaveGameReader saveGameReader)
		{
			return saveGameReader.reader.ReadInt16 ();
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			short value = (short)data;
			saveGameWriter.writer.Write (value);
		}
	}
}
