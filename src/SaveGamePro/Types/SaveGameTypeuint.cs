/*
 * Saves a uint as four little-endian bytes through BinaryWriter and reads them back with
 * ReadUInt32, returning the value boxed.
 */
namespace SaveGamePro.Types
{
	public class SaveGameTypeuint : SaveGameType
	{
		public SaveGameTypeuint ()
			: base (typeof (uint))
		{
		}
		
		public override object Read (SaveGameReader saveGameReader)
		{
			return saveGameReader.reader.ReadUInt32 ();
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			uint value = (uint)data;
			saveGameWriter.writer.Write (value);
		}
	}
}
