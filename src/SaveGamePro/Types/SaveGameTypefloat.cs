/*
 * Saves a float as four bytes through BinaryWriter; ReadSingle reads them back, so the two sides
 * must stay paired.
 */
namespace SaveGamePro.Types
{
	public class SaveGameTypefloat : SaveGameType
	{
		public SaveGameTypefloat ()
			: base (typeof (float))
		{
		}
		
		public override object Read (SaveGameReader saveGameReader)
		{
			return saveGameReader.reader.ReadSingle ();
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			float value = (float)data;
			saveGameWriter.writer.Write (value);
		}
	}
}
