/*
 * Saves an sbyte as one byte holding its two's-complement bits, so -1 is stored as 255 and
 * ReadSByte restores -1.
 */
namespace SaveGamePro.Types
{
	public class SaveGameTypesbyte : SaveGameType
	{
		public SaveGameTypesbyte ()
			: base (typeof (sbyte))
		{
		}
		
		public override object Read (SaveGameReader saveGameReader)
		{
			return saveGameReader.reader.ReadSByte ();
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			sbyte value = (sbyte)data;
			saveGameWriter.writer.Write (value);
		}
	}
}
