/*
 * Saves a ushort as two little-endian bytes, so 65535 is written as two 255 bytes and ReadUInt16
 * restores it.
 */
namespace SaveGamePro.Types
{
	public class SaveGameTypeushort : SaveGameType
	{
		public SaveGameTypeushort ()
			: base (typeof (ushort))
		{
		}
		
		public override object Read (SaveGameReader saveGameReader)
		{
			return saveGameReader.reader.ReadUInt16 ();
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			ushort value = (ushort)data;
			saveGameWriter.writer.Write (value);
		}
	}
}
