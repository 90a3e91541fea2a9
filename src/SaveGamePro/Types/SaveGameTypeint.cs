/*
 * Saves an int as four little-endian bytes; because Write unboxes, a boxed long or short passed to
 * it throws InvalidCastException.
 */
namespace SaveGamePro.Types
{
	public class SaveGameTypeint : SaveGameType
	{
		public SaveGameTypeint()
			: base(typeof(int))
		{
		}

		public override object Read (SaveGameReader saveGameReader)
		{
			return saveGameReader.reader.ReadInt32 ();
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			int value = (int)data;
			saveGameWriter.writer.Write (value);
		}
	}
}
