/*
 * Saves a double as eight bytes through BinaryWriter and reads it back with ReadDouble, returning
 * the value boxed as object.
 */
namespace SaveGamePro.Types
{
	public class SaveGameTypedouble : SaveGameType
	{
		public SaveGameTypedouble ()
			: base (typeof (double))
		{
		}
		
		public override object Read (SaveGameReader saveGameReader)
		{
			return saveGameReader.reader.ReadDouble ();
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			double value = (double)data;
			saveGameWriter.writer.Write (value);
		}
	}
}
