/*
 * Saves a decimal as the sixteen bytes BinaryWriter writes for it; unboxing in Write throws
 * InvalidCastException if data holds another numeric type.
 */
namespace SaveGamePro.Types
{
	public class SaveGameTypedecimal : SaveGameType
	{
		public SaveGameTypedecimal ()
			: base (typeof (decimal))
		{
		}
		
		public override object Read (SaveGameReader saveGameReader)
		{
			return saveGameReader.reader.ReadDecimal ();
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			decimal value = (decimal)data;
			saveGameWriter.writer.Write (value);
		}
	}
}
