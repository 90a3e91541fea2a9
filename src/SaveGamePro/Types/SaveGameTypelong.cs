/*
 * Saves a long as eight little-endian bytes through BinaryWriter and reads it back with ReadInt64,
 * boxed as object.
 */
namespace SaveGamePro.Types
{
	public class SaveGameTypelong : SaveGameType
	{
		public SaveGameTypelong ()
			: base (typeof (long))
		{
		}
		
		public override object Read (SaveGameReader saveGameReader)
		{
			return saveGameReader.reader.ReadInt64 ();
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			long value = (long)data;
			saveGameWriter.writer.Write (value);
		}
	}
}
