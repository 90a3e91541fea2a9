/*
 * Saves a ulong as eight little-endian bytes; ReadUInt64 restores the full range, including values
 * above long.MaxValue.
 */
namespace SaveGamePro.Types
{
	public class SaveGameTypeulong : SaveGameType
	{
		public SaveGameTypeulong ()
			: base (typeof (ulong))
		{
		}
		
		public override object Read (SaveGameReader saveGameReader)
		{
			return saveGameReader.reader.ReadUInt64 ();
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			ulong value = (ulong)data;
			saveGameWriter.writer.Write (value);
		}
	}
}
